/*
 * Defines a base for particle modifiers and random ranges. RangedValue keeps a min and a max, and
 * its subclasses draw uniform random vectors between them, with one independent draw per
 * component. Helpers build ranges from a rectangle or from a pair of colours.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Pong
{
    
    /// <summary>
    /// Subclasses change a particle each frame in Update; Enabled lets a modifier be switched off
    /// and starts true.
    /// </summary>
    public abstract class Modifier2D
    {
        public abstract void Update(Particle2D particle, float elapsed);

        protected bool m_Enabled = true;
        public bool Enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public abstract class RangedValue<T>
    {
        protected T m_Min;
        protected T m_Max;
        /// <summary>
        /// Each range owns its own generator, created with the default seed.
        /// </summary>
        protected Random m_rand = new Random();
        protected T m_Value;

        public T Min { get { return m_Min; } set { m_Min = value; } }
        public T Max { get { return m_Max; } set { m_Max = value; } }
        public T Value { get { return m_Value; } set { m_Value = value; } }

        public RangedValue() { }
        public RangedValue(T min, T max)
        {
            Min = min;
            Max = max;
        }


        public abstract T RandomValue();

    }

    public class RangedVector2 : RangedValue<Vector2>
    {
        public RangedVector2() { }
        public RangedVector2(Vector2 min, Vector2 max)
            : base(min, max)
        { }

        /// <summary>
        /// NextDouble lies in [0, 1), so each component lands between its Min and Max, and the
        /// result is also stored as Value.
        /// </summary>
        public override Vector2 RandomValue()
        {
            m_Value.X = MathHelper.Lerp(Min.X, Max.X, (float)m_rand.NextDouble());
            m_Value.Y = MathHelper.Lerp(Min.Y, Max.Y, (float)m_rand.NextDouble());
            return Value;
        }

        /// <summary>
        /// The top-left corner becomes Min and the bottom-right corner becomes Max: a rectangle at
        /// (10, 20) sized 100 by 50 gives Min (10, 20) and Max (110, 70).
        /// </summary>
        public static RangedVector2 FromRectangle(Rectangle rect)
        {
            Vector2 min = Vector2.Zero;
            min.X = rect.Left;
            min.Y = rect.Top;

            Vector2 max = Vector2.Zero;
            max.X = rect.Left + rect.Width;
            max.Y = rect.Top + rect.Height;

            return new RangedVector2 { Min = min, Max = max };
        }

    }

    public class RangedVector4 : RangedValue<Vector4>
    {
        public RangedVector4() { }
        public RangedVector4(Vector4 min, Vector4 max)
            : base(min, max)
        { }

        public override Vector4 RandomValue()
        {
            m_Value.X = MathHelper.Lerp(Min.X, Max.X, (float)m_rand.NextDouble());
            m_Value.Y = MathHelper.Lerp(Min.Y, Max.Y, (float)m_rand.NextDouble());

            m_Value.Z = MathHelper.Lerp(Min.Z, Max.Z, (float)m_rand.NextDouble());
            m_Value.W = MathHelper.Lerp(Min.W, Max.W, (float)m_rand.NextDouble());

            return Value;
        }


        /// <summary>
        /// Each channel byte is divided by 255 into 0..1, matching the Vector4 colours that
        /// particles use; a red channel of 51 becomes 0.2.
        /// </summary>
        public static RangedVector4 FromColors( Color min , Color max)
        {
            Vector4 minVec = Vector4.Zero;
            minVec.X = (float)min.R / 255;
            minVec.Y = (float)min.G / 255;
            minVec.Z = (float)min.B / 255;
            minVec.W = (float)min.A / 255;

            Vector4 maxVec = Vector4.Zero;
            maxVec.X = (float)max.R / 255;
            maxVec.Y = (float)max.G / 255;
            maxVec.Z = (float)max.B / 255;
            maxVec.W = (float)max.A / 255;

            return new RangedVector4 { Min = minVec, Max = maxVec };

        }
    }
}
