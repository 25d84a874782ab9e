/*
 * A destructible wall whose health, 3 by default or set through the constructor or Health, picks
 * one of three shared textures in update. takeDamage only lowers health; the texture changes on
 * the next update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Pong
{
    //class for walls to protect player, or stop enemies
    public class Wall : GameObject
    {
        protected const int m_width = 70;
        protected const int m_height = 30;

        /// <summary>
        /// Static, so all walls share one loaded copy; LoadContent must run before any wall updates
        /// with health 1 to 3.
        /// </summary>
        protected static Texture2D fullTex;
        protected static Texture2D halfTex;
        protected static Texture2D lowTex;
        protected int m_health = 3;

        //constructor
        public Wall(MainGame game)
            : base(game)
        {
        }

        public Wall(MainGame game, Vector2 pos, int health)
            : base(game, pos)
        {
            m_health = health;
        }

        public static void LoadContent(ContentManager content)
        {
            fullTex = content.Load<Texture2D>("Sprites/wall_full_pixelart");
            halfTex = content.Load<Texture2D>("Sprites/wall_half_pixelart");
            lowTex = content.Load<Texture2D>("Sprites/wall_critical_pixelart");
        }

        //Property
        public int Health
        {
            get
            {
                return m_health;
            }
            set
            {
                m_health = value;
            }
        }

        //Taking damage
        public void takeDamage()
        {
            // No lower bound is applied, so repeated hits push health below zero.
            m_health--;
        }

        //Update state of wall
        public void update()
        {
            // Only health 3, 2 and 1 are mapped; any other value, such as 0 after a third hit,
            // leaves the previous texture and rectangle in place.
            if (m_health == 3)
            {
                m_visual = fullTex;
                m_rect = new Rectangle(0, 0, m_width, m_height);
            }
            if (m_health == 2)
            {
                m_visual = halfTex;
                m_rect = new Rectangle(0, 0, m_width, m_height);
            }
            if (m_health == 1)
            {
                m_visual = lowTex;
                m_rect = new Rectangle(0, 0, m_width, m_height);
            }
        }
    }
}
