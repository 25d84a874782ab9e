/*
 * An emitter that, after the base emitter update, measures game time since construction and clears
 * m_Active once that reaches lifeSpan, 9 seconds by default.
 */
using Microsoft.Xna.Framework;

namespace Pong
{
    //class which manages the explosion when an enemy is destroyed.
    public class ExplosionEmitter : Emitter2D
    {
        protected float timeOfCreation;
        protected float timeSinceCreation;

        protected float lifeSpan = 9.0f;

        public ExplosionEmitter()
            : base(1000L)
        {
            // The lifespan is measured on the shared game clock, not by summing the elapsed
            // arguments.
            timeOfCreation = (float)MainGame.gameTime.TotalGameTime.TotalSeconds;
        }

        public virtual void Update(float elapsed)
        {
            base.Update(elapsed);
            timeSinceCreation = (float)(MainGame.gameTime.TotalGameTime.TotalSeconds) - timeOfCreation;

            if (timeSinceCreation >= lifeSpan)
            {
                m_Active = false;
            }
        }
    }

}
