/*
 * Holds a pong paddle's position, size, textures and motion, and moves it vertically in update.
 * Velocity, set from outside, is added to Y on each update after a correction step that pushes the
 * paddle back by PanelSpeed when it is within PanelSpeed of the top or bottom bound given by
 * MainState's offset. Only the MainGame constructor stores game; the others leave it null and set
 * position and Rect, with PanelSpeed 1 unless given.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Pong
{
   public class Panel
    {
       protected int m_velocity;
        protected Vector2 m_loc= Vector2.Zero;
        protected Texture2D m_mainTex;
        protected Texture2D m_attactedTex;
        protected Rectangle m_rect = new Rectangle();
        protected object visual;
        protected int panelSpeed = 1;
        protected MainGame game;
        /// <summary>
        /// Constructor for the panel
        /// </summary>
        /// <param name="game"></param>
        public Panel(MainGame game)
        {
           
            this.game = game;
        }
       /// <summary>
       /// construct for panel
       /// </summary>
       /// <param name="pos"></param>
       /// <param name="size"></param>
       public Panel(Vector2 pos, Rectangle size)
        {
            m_loc = pos;
            m_rect = size;

        }
       /// <summary>
       /// construct for panel 
       /// </summary>
       /// <param name="pos"></param>
       /// <param name="size"></param>
       /// <param name="speed"></param>
       public Panel(Vector2 pos, Rectangle size, int speed)
       {
           m_loc = pos;
           m_rect = size;
           panelSpeed = speed;
       }
        /// <summary>
        /// MainTexture
        /// </summary>
        public Texture2D MainTexture
        {
            get { return m_mainTex; }
            set { m_mainTex = value; }
        }
        /// <summary>
        /// attatched Texture.
        /// </summary>
        public Texture2D AttatchedTexture
        {
            get { return m_attactedTex; }
            set { m_attactedTex = value; }
        }
        /// <summary>
        /// Panel Speed.
        /// </summary>
        public int PanelSpeed
        {
            get { return panelSpeed; }
            set { panelSpeed = value; }
        }
        /// <summary>
        /// Loc
        /// </summary>
        public Vector2 Position
        {
            get { return m_loc; }
            set { m_loc = value; }
        }
        public Rectangle Rect
        {
            get { return m_rect; }
            set { m_rect = value; }
        }

        public int Velocity
        {
            get { return m_velocity; }
            set { m_velocity = value; }
        }

        public object Visual
        {
            get { return visual; }
            set { visual = value; }
        }
        /// <summary>
        /// Draw
        /// </summary>
        /// <param name="spriteBatch"></param>
        public void Draw(SpriteBatch spriteBatch)
        {
        }
        public void update()
        {
            // At most one correction applies per call, and the bottom test uses the lower edge, Y
            // plus Rect.Height; e.g. with an offset of 20 and speed 5, a paddle at Y 24 moves to
            // 29, then Velocity is added regardless, so a velocity of -8 leaves it at 21.
            if (m_loc.Y <= MainState.ScreenVerticalBoundOffset + panelSpeed)
            {
                m_loc.Y += panelSpeed;
            }
            else if (m_loc.Y + m_rect.Height >= MainGame.SCREEN_HEIGHT - MainState.ScreenVerticalBoundOffset - panelSpeed)
            {
                m_loc.Y -= panelSpeed;
            }
            m_loc.Y += m_velocity;
        }
    }
}
