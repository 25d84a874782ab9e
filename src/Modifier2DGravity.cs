/*
 * Pulls a particle down with constant acceleration: each Update adds gravity times elapsed seconds
 * to its Y movement, e.g. 200 × 0.5 = 100 per half second.
 */
using Microsoft.Xna.Framework;

namespace Pong
{
    public class Modifier2DGravity : Modifier2D
    {
        protected float m_Gravity = 200.0f;

        public Modifier2DGravity()
        {
        }

        public Modifier2DGravity(float gravity)
        {
            m_Gravity = gravity;
        }

        public override void Update(Particle2D particle, float elapsed)
        {
            Vector2 vMovement = particle.Movement;
            vMovement.Y += m_Gravity * elapsed;
            particle.Movement = vMovement;
        }
    }
}
