/*
 * Player ship that keeps a health count and, after the base movement in update, steps through a
 * 14-frame sprite strip every 0.1 seconds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Pong
{
    public class PlayerShip : GameObject
    {

        protected const double m_AnimFrameDelay = 0.1;
        protected int mship_AnimFrameNum;
        protected double m_AnimFrameElapsed;
        private int health = 3;

        public PlayerShip(MainGame game)
            : base(game)
        {

        }

        public PlayerShip(MainGame game, Vector2 p, Rectangle rec, int speed)
            : base(game, p, rec, speed)
        {
        }

        public int Health
        {
            set { health = value; }
            get { return health; }
        }

        public void takeDamage()
        {
            // There is no lower bound, so health drops below zero if hits keep coming. The Health
            // setter can set it again.
            health--;
        }

        public void update()
        {

            base.update();

            m_AnimFrameElapsed += MainGame.gameTime.ElapsedGameTime.TotalSeconds;
            if (m_AnimFrameElapsed >= m_AnimFrameDelay)
            {
                int spriteNum = 14;

                 mship_AnimFrameNum = (mship_AnimFrameNum + 1) % spriteNum;

                // reset the timer
                m_AnimFrameElapsed = 0;
            }
            // Frames are 35 pixels wide at the texture's full height, so frame 13 starts at x =
            // 455 before wrapping to 0. m_visual must hold a Texture2D for this cast.
            m_rect = new Rectangle(mship_AnimFrameNum * 35, 0, 35, ((Texture2D)m_visual).Height);

        }


    }
}
