/*
 * Moves a pong ball and animates its sprite. Each update first reverses the vertical direction
 * when the ball has reached the top or bottom bound built from MainState's offset and
 * bound-texture height. It then adds moveVector to Position, so the step right after a bounce
 * already goes the new way. It also steps through four animation frames, one every 0.10 seconds of
 * MainGame.gameTime, and rebuilds Rect as the source rectangle of the current frame in a
 * horizontal strip of square frames as tall as the texture. Visual has to hold a Texture2D before
 * update is first called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Pong
{
   public class Ball
    {
        private int m_width;
        private int m_height;
        protected const double m_AnimFrameDelay = 0.10;
        protected int mball_AnimFrameNum;
        protected double m_AnimFrameElapsed;
        protected Vector2 m_loc= new Vector2(0, 0);
        private Vector2 m_moveVector = new Vector2(0, 0);
        protected object visual;
        MainGame game;
        private double speed = 5;
        private Rectangle m_rect = new Rectangle();

        public Ball()
        { }

        /// <summary>
        /// Ball for the pong game...
        /// </summary>
        /// <param name="game"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        public Ball(MainGame game, int x, int y, int w, int h)
        {
            this.game = game;
            m_loc = new Vector2(x, y);
            m_width = w;
            m_height = h;
            m_rect = new Rectangle(x, y, w, h);  
        }


        #region Getter/Setter

        public Vector2 Position
        {
            get { return m_loc; }
            set { m_loc = value; }
        }

        public int Height
        {
            get { return m_height; }
            set { m_height = value; }
        }

        public int Width
        {
            get { return m_width; }
            set { m_width = value; }
        }

        public Rectangle Rect
        {
            get { return m_rect; }
            set { m_rect = value; }
        }
        public Vector2 moveVector
        {
            get { return m_moveVector; }
            set { m_moveVector = value; }
        }

        public object Visual
        {
            get { return visual; }
            set { visual = value; }
        }
        #endregion
        /// <summary>
        /// This method updates the ball and hadles the boundary collision.
        /// </summary>
        public void update()
        {


            // The bottom check uses the ball's top edge, so the ball height is subtracted; e.g.
            // with a 720-pixel screen and 40 for offset plus bound texture, a ball 16 high turns
            // once its Y reaches 664.
            if (m_loc.Y >= MainGame.SCREEN_HEIGHT - (MainState.ScreenVerticalBoundOffset + MainState.ScreenVerticalBoundTextureHeight) - m_height)
            {
                m_moveVector.Y = m_moveVector.Y * -1;
            }

            if (m_loc.Y <= MainState.ScreenVerticalBoundOffset + MainState.ScreenVerticalBoundTextureHeight)
            {
                m_moveVector.Y = m_moveVector.Y * -1;
            }

            m_loc.X = m_loc.X + m_moveVector.X;
            m_loc.Y = m_loc.Y + m_moveVector.Y;


            // Elapsed time is reset to zero rather than reduced by the delay, so any time past
            // 0.10 seconds is dropped and frames change roughly every 6 or 7 updates at 60 per
            // second.
            m_AnimFrameElapsed += MainGame.gameTime.ElapsedGameTime.TotalSeconds;


            if (m_AnimFrameElapsed >= m_AnimFrameDelay)
            {
                int numFrames = 4;
                mball_AnimFrameNum = (mball_AnimFrameNum + 1) % numFrames;
                m_AnimFrameElapsed = 0;
            }



            // Frame n starts at n times the texture height, so a texture 32 high on frame 2 gives
            // Rectangle(64, 0, 32, 32); this replaces the on-screen rectangle the constructor
            // stored.
            m_rect = new Rectangle(mball_AnimFrameNum * ((Texture2D)visual).Height, 0, ((Texture2D)visual).Height, ((Texture2D)visual).Height);

        }

    }
}
