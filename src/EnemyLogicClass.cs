using System;
using Microsoft.Xna.Framework;

namespace Pong
{
    public class EnemyLogicClass
    {
        protected MainGame game;
        protected EnemyBlock enemyBlock;

        //Constructor
        public EnemyLogicClass(MainGame game)
        {
            this.game = game;

            enemyBlock = new EnemyBlock(game);
        }

        public void LoadContent()
        {

        }

        public void init(int level)
        {
            // The level argument is not used; the block always gets width 5, height 3 and level 1,
            // and init does not use its width and height either.
            enemyBlock.init(5, 3, 1);
        }

        public void update()
        {
            enemyBlock.update();
        }

        public void Draw()
        {
            enemyBlock.Draw();
        }

        //Checks if ball has collided with certain enemies...
        public Vector2 CheckCollision(Rectangle ObjRect, bool destroyable)
        {
            // Returns the position of the first ship hit, scanning rows then columns, and
            // Vector2.Zero when none is hit, so a ship at exactly (0,0) reads as a miss.
            for (int row = 0; row <= enemyBlock.Ships.GetUpperBound(0); row++)
            {
                for (int col = 0; col <= enemyBlock.Ships.GetUpperBound(1); col++)
                {
                    if (enemyBlock.Ships[row, col] != null)
                    {
                        // The hit box is the ship's position combined with its Rect size; the
                        // Rect's own X and Y are ignored.
                        if (ObjRect.Intersects(new Rectangle((int)enemyBlock.Ships[row, col].Position.X, (int)enemyBlock.Ships[row, col].Position.Y, enemyBlock.Ships[row, col].Rect.Width, enemyBlock.Ships[row, col].Rect.Height)))
                        {
                            Vector2 position = enemyBlock.Ships[row, col].Position;
                            if (destroyable)
                            {
                                // A ship whose takeDamage returns false is removed from the grid;
                                // the position was copied first so it can still be returned.
                                if (!enemyBlock.Ships[row, col].takeDamage())
                                {
                                    enemyBlock.Ships[row, col] = null;
                                }
                            }
                            // Stops after the first hit, so at most one ship is hit per call, even
                            // when the object overlaps several.
                            return position;
                        }
                    }
                }
            }

            return Vector2.Zero;
        }

        //Property used to set new enemies from new level
        public EnemyShip[,] Ships
        {
            get
            {
                return enemyBlock.Ships;
            }
            set
            {
                enemyBlock.Ships = value;
            }
        }

        //class which manages the enemies.
        public class EnemyBlock
        {
            public static int m_spacing = 10;
            protected MainGame game;


            protected int m_width = 0;
            protected int m_height = 0;

            protected int level = 1;

            protected Vector2 m_startingPosition = new Vector2(50, 50);
            /// <summary>
            /// Starts empty so update and Draw loop over nothing until a level assigns Ships.
            /// </summary>
            protected EnemyShip[,] enemyShips = new EnemyShip[0, 0];

            protected System.Random rand = new System.Random();

            protected float m_timeBetweenShots = 0.8f;
            /// <summary>
            /// Shot interval restored by init; shootAI shortens m_timeBetweenShots at run time.
            /// </summary>
            protected float m_timeBetweenShotsConst = 0.8f;
            protected float m_timeOfLastEnemyShot = 0;

            protected float m_cycleTime = 10f;  //cycle time for enemie shotting
            protected float m_timeOfLastDirectionChange = 0;

            //movement variables
            protected int m_direction = 1; //all enemies will change to left or right, 0 for stopped. 
            protected Vector2 m_Velocity = Vector2.Zero;

            /// <summary>
            /// Horizontal margin in pixels on each side of the screen; a ship touching it turns the
            /// whole block around.
            /// </summary>
            protected int xScreenBounds = 85;

            protected int m_speed = 2;

            protected float m_timeBetweenAttacks = 5f;
            protected float m_timeOfLastAttack = 5f;

            public EnemyBlock(MainGame game)
            {
                this.game = game;
            }

            public void init(int width, int height, int level)
            {
                m_timeBetweenShots = m_timeBetweenShotsConst;

                this.level = level;

                //move blocks in the direction specified
                if (m_direction > 0)
                {
                    // m_direction is fixed at 1, so the block always starts moving right at
                    // m_speed pixels per frame.
                    m_Velocity = new Vector2(m_speed, 0);
                }
                else if (m_direction < 0)
                {
                    m_Velocity = new Vector2(-m_speed, 0);
                }
            }

            public void Draw()
            {
                if (enemyShips != null)
                {

                    foreach (EnemyShip enemy in enemyShips)
                    {
                        if (enemy != null)
                        {
                            enemy.Draw();
                        }
                    }
                }
            }

            public void update()
            {
                foreach (EnemyShip enemy in enemyShips)
                {
                    if (enemy != null)
                    {
                        enemy.update();
                    }
                }

                //
                //handle movement
                //
                movementAI();

                //handle shooting
                if ((MainGame.gameTime.TotalGameTime.TotalSeconds - m_timeOfLastEnemyShot) > m_timeBetweenShots)
                {

                    shootAI();
                    m_timeOfLastEnemyShot = (float)MainGame.gameTime.TotalGameTime.TotalSeconds;
                }

                //
                //Determine if movement outside of the bounds.            
                //
                foreach (EnemyShip enemy in enemyShips)
                {
                    if (enemy != null)
                    {
                        // The check runs once per ship, so if two ships are past the edge in the
                        // same frame the velocity flips twice and the block keeps its old
                        // direction.
                        if ((enemy.Position.X <= xScreenBounds) || (enemy.Position.X + enemy.Rect.Width >= MainGame.SCREEN_WIDTH - xScreenBounds))
                        {
                            //force the block to be within bounds
                            pushBlockInBounds();

                            //switch direction of movement
                            m_Velocity *= -1;
                        }
                    }
                }
            }

            //corrects block so it stays in the screen after changing directions
            protected void pushBlockInBounds()
            {
                // move the enemies until all are in bounds
                foreach (EnemyShip enemy in enemyShips)
                {
                    if (enemy != null)
                    {
                        // Moves each ship back by one step of the current velocity, before it is
                        // reversed, and down 2 pixels; this is the only place the block descends.
                        enemy.Position = new Vector2(enemy.Position.X - m_Velocity.X, enemy.Position.Y + 2);
                    }
                }
            }

            //Property
            public EnemyShip[,] Ships
            {
                get
                {
                    return enemyShips;
                }
                set
                {
                    enemyShips = value;
                }
            }

            protected int getLowestRow()
            {
                int row = -1;

                // locate the bottom-left alien
                for (int y = enemyShips.GetUpperBound(1); y >= 0; y--)
                {
                    // The inner loop uses < GetUpperBound, so the last index of dimension 0 is
                    // never checked; an empty grid returns -1.
                    for (int x = 0; x < enemyShips.GetUpperBound(0); x++)
                    {
                        if (enemyShips[x, y] != null)
                        {
                            row = y;

                            break;
                        }
                    }

                    if (row == y)
                    {
                        break;
                    }
                }

                return row;
            }

            //move enemies
            protected void movementAI()
            {
                // move the enemies
                foreach (EnemyShip enemy in enemyShips)
                {
                    if (enemy != null)
                    {
                        enemy.Position += m_Velocity;
                    }
                }
                // Vertical movement is applied only in pushBlockInBounds, so per-frame motion
                // stays horizontal.
                m_Velocity.Y = 0; // zero out y force, so the alien times only falls dwon when it hits an edge
            }

            //shoot as enemy
            protected void shootAI()
            {
                // Random.Next excludes its upper bound, so the lengths let every row and column be
                // chosen.
                int row = rand.Next(0, enemyShips.GetLength(0));
                int col = rand.Next(0, enemyShips.GetLength(1));

                int counter = 0;
                int checkInitialSearch = 20;
                //Even if row 0 and col 0 is off, 
                //there might be some other that i sin the array
                while (enemyShips[row, col] == null || enemyShips[row, col].Bullet != null)
                {
                    row = rand.Next(0, enemyShips.GetLength(0));
                    col = rand.Next(0, enemyShips.GetLength(1));
                    counter++;
                    // After 21 failed picks no shot is fired and the interval shrinks by 0.1s, but
                    // never below 0.2s, e.g. 0.8 becomes 0.7.
                    if (counter > checkInitialSearch)
                    {
                        if (m_timeBetweenShots - 0.1f > 0.2f)
                            m_timeBetweenShots -= 0.1f;
                        break;
                    }
                }

                // After the loop gives up, the last pick may still be a ship with a live bullet,
                // which is left to fly.
                if (enemyShips[row, col] != null && enemyShips[row, col].Bullet == null)
                {
                    enemyShips[row, col].Shoot();
                }
            }

            //handle shooting for enemies in the specified row
            protected void enemyShoot(int row)
            {
                if (enemyShips.GetUpperBound(0) > 0)
                {
                    // Picks an index in dimension 0 from 0 up to but not including its upper
                    // bound, so the last index is never chosen.
                    int col = rand.Next(0, enemyShips.GetUpperBound(0)); // random alien in that row
                    // shoot in that row
                    if (row > -1)
                    {
                        if (enemyShips[col, row] != null)
                        {
                            enemyShips[col, row].Shoot();
                        }
                        else
                        {
                            // Retries with a new random pick until an existing ship is found; with
                            // no reachable ship in that row this recursion does not end.
                            enemyShoot(row);
                        }
                    }
                }
            }

            //handle shooting for enemies in the specified row - attack on certain row
            protected void findEnemyAttack(int row)
            {
                int col = rand.Next(0, enemyShips.GetUpperBound(0)); // random alien in that row
                                                                     // shoot in that row
                if (row > -1)
                {
                    if (enemyShips[col, row] != null)
                    {
                        enemyShips[col, row].Shoot();
                    }
                    else
                    {
                        enemyShoot(row);
                    }
                }
            }
        }
    }
}
