/*
 * Models one particle that moves at a constant velocity scaled by frame time and deactivates once
 * its age passes a nonzero lifetime. Draw renders it only while active, using its colour,
 * rotation, scale and depth.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Pong
{
    public class Particle2D
    {
        protected bool m_IsActive;
        protected double m_Age;
        protected double m_LifeTime;
        protected float m_Opacity = 1.0f;
        protected float m_Scale = 1.0f;
        protected Vector2 m_Position;
        protected Vector2 m_Movement;
        /// <summary>
        /// RGBA components in 0..1, converted to a Color when drawn.
        /// </summary>
        protected Vector4 m_Color;
        protected float m_Rotation;
        protected float m_Depth;

        /// <summary>
        /// Setting this either way resets Age to 0, so a reactivated particle starts a fresh
        /// lifetime.
        /// </summary>
        public bool IsActive
        {
            set
            {
                m_Age = 0.0;
                m_IsActive = value;
            }
            get
            {
                return m_IsActive;
            }
        }

        public double Age
        {
            set
            {
                m_Age = value;
            }
            get
            {
                return m_Age;
            }
        }

        public double LifeTime
        {
            set
            {
                m_LifeTime = value;
            }
            get
            {
                return m_LifeTime;
            }
        }

        public Vector2 Position
        {
            set
            {
                m_Position = value;
            }
            get
            {
                return m_Position;
            }
        }

        public Vector2 Movement
        {
            set
            {
                m_Movement = value;
            }
            get
            {
                return m_Movement;
            }
        }

        public Vector4 Color
        {
            set
            {
                m_Color = value;
            }
            get
            {
                return m_Color;
            }
        }

        public float Rotation
        {
            set
            {
                m_Rotation = value;
            }
            get
            {
                return m_Rotation;
            }
        }

        public float Opacity
        {
            set
            {
                m_Opacity = value;
            }
            get
            {
                return m_Opacity;
            }
        }

        public float Scale
        {
            set
            {
                m_Scale = value;
            }
            get
            {
                return m_Scale;
            }
        }

        public float Depth
        {
            set
            {
                m_Depth = value;
            }
            get
            {
                return m_Depth;
            }
        }

        /// <summary>
        /// A LifeTime of 0 means the particle never expires. Expiry needs Age strictly greater than
        /// LifeTime: with LifeTime 2 and elapsed 0.5, Age reaches 2.0 on the fourth call and the
        /// particle deactivates on the fifth, still moving during that call.
        /// </summary>
        public void Update(float elapsed)
        {
            if (IsActive)
            {
                Position += Movement * elapsed;

                if (LifeTime != 0.0)
                {
                    Age += elapsed;

                    if (Age > LifeTime)
                    {
                        IsActive = false;
                    }
                }
            }
        }

        public void Draw(SpriteBatch batch, Texture2D texture, Rectangle clipRect)
        {
            if (IsActive)
            {
                // clipRect selects the source region of the texture; the zero origin makes
                // rotation and scaling pivot on the top-left corner.
                batch.Draw(texture, Position, clipRect, new Color(Color), Rotation, Vector2.Zero, Scale, SpriteEffects.None, Depth);

            }
        }
    }
}
