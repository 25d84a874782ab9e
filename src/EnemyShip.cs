/*
 * Enemy ship that animates through a horizontal sprite strip and holds at most one bullet at a
 * time. Textures are static and must be loaded once through LoadContent before typed ships are
 * built, because the constructor copies the chosen texture into the instance. Each update advances
 * the bullet, drops it once it reports removal, and steps the animation. Callers test hits with
 * checkPlayerBulletCollision and apply them with takeDamage.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
namespace Pong
{
    public class EnemyShip : GameObject
    {

        protected static int enemyHeight = 45;
        protected static int enemyWidth = 45;

        protected const double m_AnimFrameDelay = 0.1;
        protected const int bossAnimationNum = 8;
        
        protected static Texture2D m_textureLow;
        protected static Texture2D m_textureMid;
        protected static Texture2D m_textureBoss;
        protected Texture2D m_texture;
        protected static Texture2D m_bulletTex;
        protected Bullet m_bullet;
        protected int mbullet_AnimFrameNum;
        protected int menemy_AnimFrameNum;
        protected double m_AnimFrameElapsed;
        protected int health = 1;
        protected Vector2 m_startPos;
        protected int m_type = 1;
        /// <summary>
        /// Frame counts per type, indexed by m_type - 1: type 1 has 6 frames, and types 2 and 3
        /// have 8.
        /// </summary>
        protected int[] animationNumbers = { 6, 8, 8 };

        public EnemyShip(MainGame game)
            : base(game)
        {
            m_move = new Vector2(0, m_speed);
        }

        public EnemyShip(MainGame game, Vector2 p, Rectangle rec, int health, int type)
            : base(game, p, rec)
        {
            this.health = health;
            m_startPos = p;
            // Type 1 ignores the health argument and uses 1, type 2 forces 2, and type 3 keeps the
            // health passed in. Types 2 and 3 share the mid texture.
            if (type == 1)
            {
                m_texture = m_textureLow;
                this.health = 1;
            }

            if (type == 2)
            {
                m_texture = m_textureMid;
                this.health = 2;
            }
            else if (type == 3)
            {
                m_texture = m_textureMid;
            }


            m_type = type;
        }

        public Vector2 StartPosition
        {
            set { m_startPos = value; }
            get { return m_startPos; }
        }
        public static void LoadContent(ContentManager content)
        {
            m_textureLow = content.Load<Texture2D>("Sprites/alien01_move_animation");
            m_textureMid = content.Load<Texture2D>("Sprites/alien02_move_animation");
            m_bulletTex = content.Load<Texture2D>("Sprites/alien_bullet_sheet");
        }

        public static int EnemyWidth
        {
            get { return enemyWidth; }
            set { enemyWidth = value; }
        }
        public static int EnemyHeight
        {
            get { return enemyHeight; }
            set { enemyHeight = value; }
        }

        public void Shoot()
        {
            // Replaces any bullet already in flight. The new one starts at the horizontal centre
            // of the current frame's bottom edge, using the frame size held in m_rect.
            m_bullet = new Bullet(game, new Vector2(m_loc.X + m_rect.Width / 2, m_loc.Y + m_rect.Height), new Rectangle(0, 0, 5, 5), -5, m_bulletTex, 4);
        }

        protected void checkEnemyBulletsOnScreen()
        {
            if (m_bullet != null && m_bullet.Remove())
            {
                m_bullet = null;
            }
        }
        public Bullet Bullet
        {
            set{
                m_bullet = value;
            }
            get
            {
                return m_bullet;
            }
        }

        public bool checkPlayerBulletCollision(Rectangle playerRect)
        {
            Rectangle bullRect;
            if (m_bullet != null)
            {
                bullRect = new Rectangle((int)m_bullet.Position.X, (int)m_bullet.Position.Y, m_bullet.Rect.Width, m_bullet.Rect.Height);

                if (playerRect.Intersects(bullRect))
                {
                    // Clearing the bullet on a hit stops the same bullet from counting again on
                    // later frames.
                    m_bullet = null;
                    return true;
                }
            }
            return false;
        }

        public void Draw()
        {
            game.spriteBatch.Draw(m_texture, m_loc, m_rect, Color.White);
            DrawBullet();
        }

        public void DrawBullet()
        {
            if (m_bullet != null)
            {
                game.spriteBatch.Draw(m_bulletTex, m_bullet.Position, m_bullet.Rect, Color.Salmon);
            }
        }

        public void update()
        {

            if (m_bullet != null)
            {
                m_bullet.update();
            }
            checkEnemyBulletsOnScreen();
            

            m_AnimFrameElapsed += MainGame.gameTime.ElapsedGameTime.TotalSeconds;


            //spin enemy

            int spriteWidth = m_texture.Width/animationNumbers[m_type-1];

            if (m_AnimFrameElapsed >= m_AnimFrameDelay)
            {
                // animation
                menemy_AnimFrameNum = (menemy_AnimFrameNum + 1) % animationNumbers[m_type-1];
                // reset the timer
                m_AnimFrameElapsed = 0;
            }
            // Draw uses m_rect as its source rectangle, and it is rebuilt on every update even
            // when the frame stays the same.
            m_rect = new Rectangle(menemy_AnimFrameNum * spriteWidth, 0, spriteWidth, m_texture.Height);

        }

        public bool takeDamage()
        {
            // Returns false once health reaches zero or below. A type 2 ship goes from 2 to 1
            // (true), then from 1 to 0 (false).
            health--;
            if(health <=0){
                return false;
            }
            return true;
        }
    }
}
