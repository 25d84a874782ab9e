using System;
using Microsoft.Xna.Framework;

namespace Pong
{
    /// <summary>
    /// This class handles ball's bullets.
    /// </summary>
    public class Bullet : GameObject
    {
        protected const double m_AnimFrameDelay = 0.10;
        //used for the bullet animation frames
        protected int mbullet_AnimFrameNum;
        protected double m_AnimFrameElapsed;
        protected int numFrames;
        //slash ball size
        public static int sizeX = 11;
        public static int sizeY = 26;
        /// <summary>
        /// This constructor only has one frame for the bullet.
        /// </summary>
        /// <param name="game"></param>
        /// <param name="p"></param>
        /// <param name="rec"></param>
        /// <param name="speed"></param>
        /// <param name="visual"></param>
        public Bullet(MainGame game, Vector2 p, Rectangle rec, int speed,Object visual) : base(game,p,rec,speed)
        {
            m_visual = visual;
            //sets the vertical speed of the bullet
            m_move.Y = -speed;
            // Single-frame bullets draw only this fixed region of the texture; the multi-frame
            // constructor keeps the rectangle passed in until the first update.
            m_rect = new Rectangle(0, 0, sizeX, sizeY);
            //a bullet has one frame
            numFrames = 1;
        
        }
        /// <summary>
        /// costructor for when the bullet has more frames than one.
        /// </summary>
        /// <param name="game"></param>
        /// <param name="p"></param>
        /// <param name="rec"></param>
        /// <param name="speed"></param>
        /// <param name="visual"></param>
        /// <param name="frames"></param>
        public Bullet(MainGame game, Vector2 p, Rectangle rec, int speed, Object visual,int frames)
            : base(game, p, rec, speed)
        {
            m_visual = visual;
            //sets the vertical speed of the bullet
            m_move.Y = -speed;
            numFrames = frames;

        }
        /// <summary>
        /// This method is used to check if the bullet is out of the screen bounds.
        /// </summary>
        /// <returns>true if it's far down/top of the screen</returns>
        public bool Remove()
        {
            // A bullet is due for removal once its top leaves the screen above or reaches the
            // bottom edge; horizontal position is never checked.
            if (m_loc.Y < 0)
            {
                return true;
            }
            else if (m_loc.Y >= MainGame.SCREEN_HEIGHT)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// update bullet
        /// </summary>
        public void update()
        {
            base.update();
            // Single-frame bullets skip animation so their fixed source rectangle is kept.
            if (numFrames>1)
	        {
            m_AnimFrameElapsed += MainGame.gameTime.ElapsedGameTime.TotalSeconds;
            //updates the animation of the bullet.
            if (m_AnimFrameElapsed >= m_AnimFrameDelay)
            {
            
                mbullet_AnimFrameNum = (mbullet_AnimFrameNum + 1) % numFrames;
                m_AnimFrameElapsed = 0;
            }
            // Like the ball, frames are square cells along a strip whose height sets the cell
            // size; the visual must be a Texture2D.
            m_rect = new Rectangle(mbullet_AnimFrameNum * ((Microsoft.Xna.Framework.Graphics.Texture2D)m_visual).Height, 0, ((Microsoft.Xna.Framework.Graphics.Texture2D)m_visual).Height, ((Microsoft.Xna.Framework.Graphics.Texture2D)m_visual).Height);
        
		 
	}
            
    }
}
}
