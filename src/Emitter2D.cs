using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Pong
{
    /// <summary>
    /// Emits particles from a fixed pool at Position plus a random point of EmitterRect, with a
    /// random movement and a colour from RangeColor, and runs its modifiers over the live ones.
    /// Draw must be called inside a sprite batch that is already begun.
    /// </summary>
    public class Emitter2D
    {
        protected Particle2D[] m_Particles;
        protected List<Modifier2D> m_Modifiers = new List<Modifier2D>();
        protected bool m_Active = true;
        protected Texture2D m_Texture;
        protected int m_ParticlesPerUpdate;
        protected int m_MaxParticles;
        protected Rectangle m_EmitterRect;
        protected RangedVector4 m_RangeColor;
        protected RangedVector2 m_RangeMovement = new RangedVector2(new Vector2(-100, -100), new Vector2(100, 100));
        protected double m_ParticleLifeTime = 1.0;
        protected Vector2 m_Position;

        /// <summary>
        /// The pool holds poolSize particles; MaxParticles may not usefully exceed it.
        /// </summary>
        public Emitter2D(long poolSize)
        {
            m_Particles = new Particle2D[poolSize];
            for (long i = 0; i < poolSize; i++)
            {
                m_Particles[i] = new Particle2D();
            }
        }

        public bool Active { get { return m_Active; } set { m_Active = value; } }
        public Texture2D Texture { get { return m_Texture; } set { m_Texture = value; } }
        public int ParticlesPerUpdate { get { return m_ParticlesPerUpdate; } set { m_ParticlesPerUpdate = value; } }
        public int MaxParticles { get { return m_MaxParticles; } set { m_MaxParticles = value; } }
        public Rectangle EmitterRect { get { return m_EmitterRect; } set { m_EmitterRect = value; } }
        public RangedVector4 RangeColor { get { return m_RangeColor; } set { m_RangeColor = value; } }
        public Vector2 Position { get { return m_Position; } set { m_Position = value; } }

        public void AddModifier(Modifier2D modifier)
        {
            m_Modifiers.Add(modifier);
        }

        public void Update(float elapsed)
        {
            if (!m_Active)
            {
                return;
            }

            // Modifiers change movement first, then each particle moves and ages.
            int alive = 0;
            foreach (Particle2D particle in m_Particles)
            {
                if (particle.IsActive)
                {
                    foreach (Modifier2D modifier in m_Modifiers)
                    {
                        if (modifier.Enabled)
                        {
                            modifier.Update(particle, elapsed);
                        }
                    }
                    particle.Update(elapsed);
                    if (particle.IsActive)
                    {
                        alive++;
                    }
                }
            }

            // Free particles are reused for new ones, never more than MaxParticles alive at once.
            RangedVector2 startRange = RangedVector2.FromRectangle(m_EmitterRect);
            int emitted = 0;
            for (int i = 0; i < m_Particles.Length && emitted < m_ParticlesPerUpdate && alive < m_MaxParticles; i++)
            {
                Particle2D particle = m_Particles[i];
                if (!particle.IsActive)
                {
                    particle.IsActive = true;
                    particle.LifeTime = m_ParticleLifeTime;
                    particle.Position = m_Position + startRange.RandomValue();
                    particle.Movement = m_RangeMovement.RandomValue();
                    particle.Color = m_RangeColor.RandomValue();
                    emitted++;
                    alive++;
                }
            }
        }

        public void Draw(SpriteBatch batch)
        {
            foreach (Particle2D particle in m_Particles)
            {
                particle.Draw(batch, m_Texture, m_Texture.Bounds);
            }
        }
    }
}
