/*
 * Holds a position, a movement vector, a size rectangle and a speed for a game entity, and moves
 * the entity on each update while bouncing it between the left and right screen edges.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Pong
{
    public class GameObject
    {     
        protected Vector2 m_loc;
        protected Vector2 m_move;
        protected Rectangle m_rect;
        protected int m_speed;
        
        /// <summary>
        /// Whatever represents the object on screen; it is typed as object, so callers must cast
        /// it.
        /// </summary>
        protected object m_visual;

        protected MainGame game;

        public GameObject(MainGame game)
        {
            this.game = game;
        }

        public GameObject(MainGame game, Vector2 pos, Rectangle rec)
        {
            this.game = game;
            m_loc = pos;
            m_rect = rec;
        }
        public GameObject(MainGame game, Vector2 pos)
        {
            this.game = game;
            m_loc = pos;
        }

        public GameObject(MainGame game, Vector2 p, Rectangle rec, int speed)
        {
            this.game = game;
            m_loc = p;
            m_rect = rec;
            m_speed = speed;
        }

        public Vector2 Position { get { return m_loc; } set { m_loc = value; } }
        public Rectangle Rect { get { return m_rect; } set { m_rect = value; } }
        public Vector2 MoveVector { get { return m_move; } set { m_move = value; } }
        public int Speed { get { return m_speed; } set { m_speed = value; } }
        public object Visual { get { return m_visual; } set { m_visual = value; } }
 
        /// <summary>
        /// At the right edge, where X plus width reaches the screen width, speed is subtracted from
        /// the X movement; at the left edge it is added. With m_move.X at 0 and speed 4 at the
        /// right edge, the object moves 4 left. Y is never bounded.
        /// </summary>
        public void update()
        {
            if ( m_loc.X + m_rect.Width >= game.getScreenSize().X)
            {
                m_move.X -= m_speed;
            } else if ( m_loc.X <= 0)
            {
                m_move.X += m_speed;
            }

            m_loc.X += m_move.X;
            m_loc.Y += m_move.Y;
        }



    }
}
