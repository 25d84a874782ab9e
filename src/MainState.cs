/*
 * Runs the main play screen, in which a pong ball bounces between a player paddle and a
 * ball-following paddle while the player's ship shoots enemy ships from behind destructible walls.
 * Each call to update reads input, advances every object, then runs collision checks, prunes
 * finished explosions and broken walls, and finally tests for game over and for a cleared level.
 * Draw renders the same objects in layers, but only while neither gameLost nor gameWon is set.
 * Level and score are static, so they survive state changes and are read and written by other
 * screens. init and setLevel rebuild the ball, paddles and ship, and onEndGame sets them to null,
 * so LoadContent must run first to supply the textures that resetVisuals reattaches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Pong
{
	/// <summary>
	/// Other game states reach this class through its static level and score members. The
	/// per-instance objects are torn down by onEndGame and rebuilt by setLevel.
	/// </summary>
	public class MainState : GameState
	{
		public static bool blockOffScreen = false;
        /// <summary>
        /// Thickness in pixels of the top and bottom boundary strips. It also enters the upper
        /// limit that the right-hand paddle is kept below.
        /// </summary>
        protected static int m_ScreenVerticalBoundHeight = 3;
        /// <summary>
        /// Distance of the top and bottom boundary lines from the screen edges. Draw, the paddle
        /// clamp in updatePlayerTwoAI, drawLives and the ship spawn height in setLevel all measure
        /// from this value.
        /// </summary>
        protected static int m_screenVerticalOffset = 50; // Arbitrary offset

        /// <summary>
        /// Static so it persists across MainState instances and state switches.
        /// checkLevelCompletion increments it before the save, so the stored value is the next
        /// level to play.
        /// </summary>
        protected static int level = 1;
        protected static int score = 0;
        /// <summary>
        /// Compared against the time elapsed since timeOfPongLoss. That timer is set both when the
        /// ball is lost and when an enemy bullet hits the ship, so both freezes last this long.
        /// </summary>
        protected const int lostRecoveryTime = 2; // seconds it takes to recover from losing the game/pong ball

        /// <summary>
        /// Sizes the walls array and therefore the number of walls setLevel builds.
        /// </summary>
        protected const int numberOfWalls = 3;
        /// <summary>
        /// Set when the ball passes the left edge. While set, the ball is hidden and parked, and
        /// the ship is stopped and blinks until the recovery time has passed.
        /// </summary>
        protected bool pongLost;

        /// <summary>
        /// Lost by enemy bullet hits and by touching an enemy. It is reset to 3 in setLevel only
        /// when gameLost is set, so lives carry over between levels.
        /// </summary>
        protected int lives = 3;

        //The law of demeter, The gamestates start to talk to each other at this point.
        private Ball m_ball;
        private Panel playerOne, playerTwo;
        /// <summary>
        /// Fifty slots, but shots are placed only at bulletIndex, which wraps at maxBullets. That
        /// gives 3 usable slots normally and 20 while a power-up is active.
        /// </summary>
        private Bullet[] m_bullets = new Bullet[50];

        /// <summary>
        /// Used by resetGameBall. panelCollisionDetection makes its own time-seeded Random instead.
        /// </summary>
        private Random rand = new Random();

        protected SpriteFont fontNeuro;
        protected SpriteFont fontQuartz;
        /// <summary>
        /// Accumulated elapsed time. drawPlayerShip uses it as the phase of the blink.
        /// </summary>
        protected double m_TotalSeconds;

        private PlayerShip playerShip;

        /// <summary>
        /// Slot for the next shot. It advances after each shot and wraps to 0 once it reaches
        /// maxBullets.
        /// </summary>
        protected int bulletIndex; // The index of the bullet that is being spawned atm
        /// <summary>
        /// Raised to 20 by givePowerup and restored from maxBulletsConst by takePowerups on every
        /// update without a reward.
        /// </summary>
        protected int maxBullets = 3;  // The temporary max number of bullets a player is allowed to have on screen at once
        protected int maxBulletsConst = 3;  // The constant number of bullets a player is allowed to have on screen at once
        protected double timeOfLastShot;
        protected double bulletDelayConst = 0.4; // seconds before the player can shoot again
        /// <summary>
        /// Minimum gap in seconds between shots. givePowerup sets it to 0 and takePowerups restores
        /// bulletDelayConst.
        /// </summary>
        protected double bulletDelay = 0.4;
        /// <summary>
        /// Start time of the current recovery period. The recovery check in update compares against
        /// it every frame.
        /// </summary>
        protected double timeOfPongLoss;

        protected Vector2 currentBallPos;
        protected Vector2 lastBallPos;

        protected Texture2D m_ScreenVerticalBoundTex;
        protected Texture2D bigExplosionTex;
        protected Texture2D smallExplosionTex;
        protected Texture2D ballTex;
        protected Texture2D rigVisual;
        protected Texture2D panel1Visual;
        protected Texture2D panel2Visual;
        protected Texture2D playerBulletTex;
        protected Texture2D pongBallTex;
        protected Texture2D gameBackground;
        /// <summary>
        /// init branches on this flag and on gameWon and running. setLevel resets lives, the power
        /// meter and the walls only while it is true.
        /// </summary>
        protected bool gameLost;
        protected bool gameWon;
        protected bool running;

        private EnemyLogicClass enemyLogic;

        /// <summary>
        /// Set when an enemy bullet hits the ship. It blocks ship movement and firing until the
        /// recovery time has elapsed, unless a power-up reward is active.
        /// </summary>
        protected bool shipFreeze;
        private PowerMeter powerMeter;

        /// <summary>
        /// A null slot is a destroyed wall. Every loop over walls skips null entries.
        /// </summary>
        protected Wall[] walls = new Wall[numberOfWalls];

        /// <summary>
        /// Bounds passed to Random.Next, whose upper bound is exclusive. setLevel overwrites both
        /// from the loaded level.
        /// </summary>
        protected int m_minBallSpeed = 3;
        protected int m_maxBallSpeed = 5;

        protected List<ExplosionEmitter> listExplosions = new List<ExplosionEmitter>();

        /// <summary>
        /// Levels above this count end the run in the CONTROLS state. That happens when not in
        /// trial mode.
        /// </summary>
        protected int totalLevels = 20;

        /// <summary>
        /// Builds a ball with move vector (5, 3), both paddles and the ship, plus the enemy logic
        /// and power meter. Textures are attached later, by LoadContent.
        /// </summary>
        public MainState(MainGame game)
            : base(game)
        {
            m_ball = new Ball(game, 300, 300, 25, 25);
            m_ball.moveVector = new Vector2(5.0f, 3.0f);

            playerOne = new Panel(new Vector2(25, 300), new Rectangle(0, 0, 40, 150), 7);
            playerTwo = new Panel(new Vector2(740+25, 300), new Rectangle(0, 0, 40, 150));
            playerShip = new PlayerShip( game, new Vector2(MainGame.SCREEN_WIDTH / 2, MainGame.SCREEN_HEIGHT - 50), new Rectangle(0, 0, 35, 40), 5);
            enemyLogic = new EnemyLogicClass(game);
            powerMeter = new PowerMeter(game);
        }

        public static int getLevel(){return level;}

        public static int getScore(){return score;}

        public static void setScore(int value) { score = value; }

        /// <summary>
        /// Lets other states choose the level that the next init or setLevel call will build.
        /// </summary>
        public static void setLevelNumber( int l)
        {
            level = l;
        }

        /// <summary>
        /// Rebuilds the level through setLevel after a loss or a win. On a first start none of the
        /// flags is set, so it marks gameLost, which makes setLevel also restore lives, the power
        /// meter and the walls. If the game is running and neither lost nor won, it does nothing.
        /// </summary>
        public void init()
        {
            if (gameLost == true)
            {
                setLevel(level);
            }
            else if (gameWon == true)
            {
                setLevel(level);
            }
            else if (running == false)
            {
                gameLost = true;
                setLevel(level);
            }
        }

        /// <summary>
        /// Exposes the boundary offset that every vertical layout calculation here measures from.
        /// </summary>
        public static int ScreenVerticalBoundOffset
        {
            get { return m_screenVerticalOffset; }
            set { m_screenVerticalOffset = value; }
        }

        public static int ScreenVerticalBoundTextureHeight
        {
            get { return m_ScreenVerticalBoundHeight; }
        }

        /// <summary>
        /// Loads every texture and font, and hands the ball, paddle and ship textures to the
        /// objects built in the constructor. The textures are kept in fields so resetVisuals can
        /// reattach them to the objects setLevel creates.
        /// </summary>
        public void LoadContent()
        {
            rigVisual     = game.Content.Load<Texture2D>("Sprites/player-ship-animation");
            pongBallTex   = game.Content.Load<Texture2D>("Sprites/pong_ball_sheet");
            m_ball.Visual = pongBallTex;
            panel1Visual  = game.Content.Load<Texture2D>("Sprites/pong_panel1_pixelart");
            playerOne.Visual = panel1Visual;
            panel2Visual  = game.Content.Load<Texture2D>("Sprites/pong_panel2_pixelart");
            playerTwo.Visual = panel2Visual;
            playerShip.Visual = rigVisual;
            m_ScreenVerticalBoundTex = game.Content.Load<Texture2D>("Sprites/lowerbound_pixelart");
            bigExplosionTex = game.Content.Load<Texture2D>("Particle");
            smallExplosionTex = game.Content.Load<Texture2D>("16x16Particle");
            //Load Bullet Texture
            playerBulletTex = game.Content.Load<Texture2D>("Sprites/player_bullet_pixelart");
            //Load Enemy Ship
            EnemyShip.LoadContent(game.Content);

            Wall.LoadContent(game.Content);


            
            fontNeuro = game.Content.Load<SpriteFont>("Fonts/neuropolitical");
            fontQuartz = game.Content.Load<SpriteFont>("MSQuartz");
            powerMeter.LoadContent();
            gameBackground = game.Content.Load<Texture2D>("Backgrounds/Background_game");

        }

        /// <summary>
        /// Reattaches the stored textures to the ball, paddles and ship. These objects are
        /// recreated by setLevel and carry no visual of their own.
        /// </summary>
        public void resetVisuals()
        {
            m_ball.Visual = pongBallTex;
            playerOne.Visual = panel1Visual;
            playerTwo.Visual = panel2Visual;
            playerShip.Visual = rigVisual;
        }

        public void update()
        {
            // After a game over the objects stay null until setLevel rebuilds them; the change to
            // the menu, refused within half a second of the last change, is asked for again.
            if (m_ball == null)
            {
                StateManager.CurrentState = StateManager.GameStates.GUISTATE;
                return;
            }
            // The power meter is told whether the ball was lost in this round.
            powerMeter.Update(pongLost);

            // Checked every update, so the faster firing lasts exactly as long as the meter
            // reports a reward. When no reward is reported, the normal limits come back at once.
            if (powerMeter.Reward() != PowerMeter.Powerups.NONE)
            {
                givePowerup();
            }

            else
            {
                takePowerups();
            }
            
            // The state switch does not return, so the rest of this update still runs once before
            // the pause takes effect.
            if (InputEngine.isPausedPressed())
            {
                GUIState.setPause();
                StateManager.CurrentState = StateManager.GameStates.PAUSESTATE;
            }

            // Reset the game if the ball goes past the right hand border
            if (m_ball.Position.X >= MainGame.SCREEN_WIDTH - m_ball.Rect.Width)
            {
                resetGameBall();
            }
            // Player has let the ball past their border
            if (m_ball.Position.X <= 0)
            {
                // The ball is parked at (300, 300) with a zero move vector, and Draw hides it
                // while pongLost is set. The recovery check below serves it again later.
                pongLost = true;
                timeOfPongLoss = MainGame.gameTime.TotalGameTime.TotalSeconds;
                playerShip.MoveVector = Vector2.Zero;
                m_ball.Position = new Vector2(300, 300);
                m_ball.moveVector = new Vector2(0.0f, 0.0f);
            }

            //Freeze the player and reset ball
            if (MainGame.gameTime.TotalGameTime.TotalSeconds - timeOfPongLoss >= lostRecoveryTime)
            {
                if (pongLost == true)
                {
                    resetGameBall();
                }
                shipFreeze = false;
                pongLost = false;
            }

            // Down takes priority over up. With neither pressed, the paddle stops.
            if (InputEngine.isInputDowndown())
            {
                playerOne.Velocity = playerOne.PanelSpeed;

            }
            else if(InputEngine.isInputDownUp())
            {
                playerOne.Velocity = -playerOne.PanelSpeed;
            }
            else
            {
                playerOne.Velocity = 0;
            }

            // The && binds tighter than ||. The ship can therefore move and fire when it is
            // neither in a lost round nor frozen, and also whenever a power-up reward is active,
            // even during recovery.
            if (!pongLost && !shipFreeze || powerMeter.Reward() != PowerMeter.Powerups.NONE)
            {
                //Reset the players movement speed
                playerShip.MoveVector = Vector2.Zero;
                // Handle player ship movement
                if (InputEngine.isInputDownRight())
                {
                    playerShip.MoveVector = new Vector2((float)playerShip.Speed, playerShip.MoveVector.Y);
                }
                else if (InputEngine.isInputDownLeft())
                {
                    playerShip.MoveVector = new Vector2(-(float)playerShip.Speed, playerShip.MoveVector.Y);
                }
                else
                {
                    playerShip.MoveVector = new Vector2(0.0f, playerShip.MoveVector.Y);
                }
                // If they're pressing the bullet button throw a new bullet in to the mix
                if (InputEngine.isInputDownAction() && m_bullets[bulletIndex] == null)
                {
                    // Example: with a 0.4 s delay, a shot at 5.0 s blocks the next one until the
                    // time passes 5.4 s. During a power-up the delay is 0, so only the free-slot
                    // rule limits firing.
                    if (MainGame.gameTime.TotalGameTime.TotalSeconds - timeOfLastShot > bulletDelay)
                    {
                        m_bullets[bulletIndex] = new Bullet(game, playerShip.Position, new Rectangle(0, 0, Bullet.sizeX, Bullet.sizeY), 5, playerBulletTex);
                        bulletIndex++;
                        timeOfLastShot = MainGame.gameTime.TotalGameTime.TotalSeconds;
                        SoundEngine.PlaySound("lazer");

                        // Wraps the slot index. If a power-up ends while the index is above 3, one
                        // more shot uses the high slot before the index wraps.
                        if (bulletIndex >= maxBullets)
                        {
                            bulletIndex = 0;
                        }
                    }
                }
            }
            else
            {
                playerShip.MoveVector = Vector2.Zero;
            }

            // Update the ball
            m_ball.update();
            // Update the player pc
            playerOne.update();
            // Update the other pc because AI... we hope
            updatePlayerTwoAI();
            // Track bullets
            m_TotalSeconds += MainGame.gameTime.ElapsedGameTime.TotalSeconds;

            foreach (Bullet b in m_bullets)
            {
                if (b != null)
                {
                    b.update();
                }
            }

            // Ship and bullets are moved before off-screen bullets are removed and collisions run.
            // The checks therefore see this update's positions.
            playerShip.update();
            destroyOffScreenBullets();

            runCollisionChecks();

            enemyLogic.update();
            
            // Update explosions
            int expIndex = -1;
            for (int i = 0; i < listExplosions.Count; i++)
            {
                listExplosions[i].Update((float)MainGame.gameTime.ElapsedGameTime.TotalSeconds);
                if (listExplosions[i].Active == false)
                {
                    expIndex = i;
                }
            }

            if (expIndex > -1)
            {
                listExplosions.RemoveAt(expIndex); // This seems like a hack
            }

            // Update destroyed walls
            int wallIndex = -1;
            for (int i = 0; i < walls.Count(); i++)
            {
                if (walls[i] != null && walls[i].Health <= 0)
                {
                    wallIndex = i;
                }
            }

            if (wallIndex > -1)
            {
                walls[wallIndex] = null;
            }

            foreach (Wall w in walls)
            {
                if (w != null)
                {
                    w.update();
                }
            }

            // Player has lost so fuck they shit up
            if (lives <= 0)
            {
                gameLost = true;
                onEndGame();
            }

            // This still runs after a game over because enemyLogic is not set to null.
            checkLevelCompletion();
        }

        /// <summary>
        /// Nothing is drawn once the game is lost or won. Items drawn later appear on top:
        /// background, boundaries, level number, enemies, explosions, score, ball, paddles, lives,
        /// ship, bullets, walls, and finally the power meter.
        /// </summary>
        public void Draw()
        {
            if (!gameLost && !gameWon){
                // Vector4 components above 1 are clamped, so this gives full colour channels with
                // an alpha of 0.7.
                Color tintedWhite = new Color(new Vector4(255, 255, 255, 0.7f));
                SpriteBatch spriteBatch = game.spriteBatch;
                //Draw background
                spriteBatch.Draw(
                    gameBackground,
                    new Rectangle(0,0,MainGame.SCREEN_WIDTH,MainGame.SCREEN_HEIGHT),
                    Color.White);
                // Draw bottom boundary
                spriteBatch.Draw(
                    m_ScreenVerticalBoundTex,
                    new Vector2(0, (MainGame.SCREEN_HEIGHT) - m_screenVerticalOffset),
                    new Rectangle(0, 0, MainGame.SCREEN_WIDTH, m_ScreenVerticalBoundHeight),
                    Color.White);
                // Draw top boundary
                spriteBatch.Draw(
                    m_ScreenVerticalBoundTex,
                    new Vector2(0, m_screenVerticalOffset),
                    new Rectangle(0, 0, MainGame.SCREEN_WIDTH, m_ScreenVerticalBoundHeight),
                    Color.White);
                //Draw the level
                game.spriteBatch.DrawString(
                    fontQuartz,
                    "" + level,
                    new Vector2((MainGame.SCREEN_WIDTH/2), ((m_screenVerticalOffset + 10))),
                    Color.White);
                //Draw enemy
                enemyLogic.Draw();
                // Draw our explosions
                foreach (ExplosionEmitter e in listExplosions)
                {
                    e.Draw(spriteBatch);
                }
               game.spriteBatch.DrawString(fontNeuro,
                    score.ToString(),
                    new Vector2(75,(ScreenVerticalBoundOffset)+10),
                    Color.YellowGreen);

                // Draw our pong ball but make it invisible if the player has lost that round
                if (pongLost == false)
                {
                    // The ball is drawn from its own source rectangle on the ball sprite sheet.
                    spriteBatch.Draw(
                        (Texture2D)m_ball.Visual,
                        m_ball.Position,
                        m_ball.Rect,
                        tintedWhite);
                }

                drawDebug();

                spriteBatch.Draw(
                    (Texture2D)playerOne.Visual,
                    playerOne.Position,
                    playerOne.Rect,
                    tintedWhite);
                // Draw our second pc

                spriteBatch.Draw(
                        (Texture2D)playerTwo.Visual,
                        playerTwo.Position,
                        playerTwo.Rect,
                        tintedWhite);
                // Draw our player ship
                drawLives();
                drawPlayerShip();

                foreach (Bullet b in m_bullets)
                {
                    if (b != null)
                    {
                        spriteBatch.Draw(playerBulletTex, b.Position, b.Rect, Color.White);
                    }
                }

                drawWalls();

                powerMeter.Draw();
            }
        }


        protected void DrawAnimatedObjects()
        {

        }

        /// <summary>
        /// Draws one scaled ship icon per remaining life, moving right from the lower-right corner.
        /// Example: with a ship 34 wide, the first icon sits at SCREEN_WIDTH − 115.6, and each
        /// later icon sits 39 pixels further right. Only the first 35×40 frame of the sheet is
        /// used, drawn at 0.6 scale.
        /// </summary>
        protected void drawLives()
        {
            //Draw the remaining lives in the lower right corner

            Vector2 shipPositon = new Vector2(MainGame.SCREEN_WIDTH - 3.4f * playerShip.Rect.Width, MainGame.SCREEN_HEIGHT - ScreenVerticalBoundOffset + 5);
            for (int i = 1; i <= lives; i++)
            {
                //Draw the live
                game.spriteBatch.Draw(
                (Texture2D)playerShip.Visual,
                shipPositon,
                new Rectangle(0, 0, 35, 40),
                Color.White,
                0,
                new Vector2(0, 0),
                new Vector2(.6f),
                SpriteEffects.None,
                0);
                //Offset for the next live
                shipPositon.X = shipPositon.X + (playerShip.Rect.Width + 5);

            }
        }

        /// <summary>
        /// While the ball is lost or the ship is frozen, the tint follows a sine of m_TotalSeconds
        /// × 360 degrees, one full cycle per second, mapped from −1..1 into 0..1. Example: at 0.25
        /// s the sine is 1 and the ship is white; at 0.75 s it is 0, giving pure red. It fades
        /// toward blue instead while a power-up reward is active.
        /// </summary>
        protected void drawPlayerShip()
        {
            Vector3 spriteColor = new Vector3(1, 1, 1);
            Color tintedColor = new Color(spriteColor);
            
            //Tint the player shield blink red
            if (pongLost == true || shipFreeze == true)
            {
                //Blinking Red
                double blinkTime = m_TotalSeconds * 360;

                double rads = (MathHelper.ToRadians((float)blinkTime));
                float fadeColor = (float)Math.Sin(rads);
                //Convert it to positive range 
                fadeColor = (fadeColor + 1) / 2;

                if (powerMeter.Reward() == PowerMeter.Powerups.NONE)
                {
                    spriteColor = new Vector3(1f, fadeColor, fadeColor);
                }
                else
                {
                    spriteColor = new Vector3(fadeColor, fadeColor, 1f);
                }
                
                tintedColor = new Color(spriteColor);
            }

            //Draw the player
            game.spriteBatch.Draw(
                (Texture2D)playerShip.Visual,
                playerShip.Position,
                playerShip.Rect,
                tintedColor);
        }

        protected void drawDebug()
        {
        }
        /// <summary>
        /// Aims the paddle's top at the ball's Y minus half the paddle height, using integer
        /// division (75 for a 150-high paddle). If that target lies within the boundary lines, the
        /// paddle jumps straight to it. If the target is below the upper limit but the paddle's
        /// bottom would pass the lower line, Y grows by one pixel. Otherwise Y shrinks by one.
        /// Example: ball Y 80 gives a target of 5, which is above the upper limit of 58, so Y drops
        /// by 1.
        /// </summary>
        protected void updatePlayerTwoAI()
        {
            // Check our boundaries to make sure we don't drag the panel offscreen
            float playerCenter = m_ball.Position.Y - playerTwo.Rect.Height / 2;
            if (playerCenter >= m_screenVerticalOffset + (m_ScreenVerticalBoundHeight + 5) && playerCenter + playerTwo.Rect.Height <= (MainGame.SCREEN_HEIGHT) - m_screenVerticalOffset)
            {
                playerTwo.Position = new Vector2(playerTwo.Position.X, playerCenter);
            }
            else if (playerCenter >= m_screenVerticalOffset + (m_ScreenVerticalBoundHeight + 5))
            {
                playerTwo.Position = new Vector2(playerTwo.Position.X, playerTwo.Position.Y + 1);
            }
            else
            {
                playerTwo.Position = new Vector2(playerTwo.Position.X, playerTwo.Position.Y - 1);
            }
            playerTwo.update();
        }

        /// <summary>
        /// Wall checks run before bulletEnemyCollisionDetection, so a player bullet removed by a
        /// wall cannot also hit an enemy in the same update. The bool from
        /// playerEnemyCollisionDetection is ignored here.
        /// </summary>
        protected void runCollisionChecks()
        {
            panelCollisionDetection();
            playerBulletCollisionDetection();
            wallBulletCollisionDetection();
            wallEnemyCollisionDetection();
            bulletEnemyCollisionDetection();
            playerEnemyCollisionDetection();
        }

        /// <summary>
        /// Tests each enemy ship's bullet against the player ship's rectangle. Each hit costs a
        /// life, freezes the ship and restarts the recovery timer, so several hits in one update
        /// cost several lives.
        /// </summary>
        protected void playerBulletCollisionDetection()
        {
            // First component of collision detect
            bool collided = false;
            //Makign the enemyShip into a 2D array so that we can get each boss component seperately.
            EnemyShip enemyShip;
            EnemyShip[,] ships = enemyLogic.Ships;

                //Fancy for loop
                int i0 = ships.GetUpperBound(0);
                int i1 = ships.GetUpperBound(1);

                for (int i = ships.GetLowerBound(0); i <= i0; i++)
                {
                    for (int j = ships.GetLowerBound(1); j <= i1; j++)
                    {
                        enemyShip = ships[i, j];

                        if (enemyShip != null)
                        {
                            collided = enemyShip.checkPlayerBulletCollision(new Rectangle(
                                (int)playerShip.Position.X,
                                (int)playerShip.Position.Y,
                                playerShip.Rect.Width,
                                playerShip.Rect.Height));
                        }
                        if (collided == true)
                        {
                            playerShip.takeDamage();
                            lives--;
                            shipFreeze = true;
                            timeOfPongLoss = MainGame.gameTime.TotalGameTime.TotalSeconds;
                            // Cleared so the result for this ship does not carry over to the next
                            // grid cell.
                            collided = false;
                        }
                    }
                }
        }

        /// <summary>
        /// CheckCollision returns Vector2.Zero for no hit, or the point of impact otherwise. A hit
        /// removes the bullet, spawns an explosion there and adds 5 points.
        /// </summary>
        protected void bulletEnemyCollisionDetection()
        {
            for (int i = 0; i < m_bullets.Count(); i++)
            {
                Bullet b = m_bullets[i];
                if (b != null)
                {
                    Vector2 epicenter = enemyLogic.CheckCollision(new Rectangle( // Too lazy to make better passing
                            (int)b.Position.X,
                            (int)b.Position.Y,
                            b.Rect.Width,
                            b.Rect.Height), true);
                    if(epicenter != Vector2.Zero)
                    {
                        m_bullets[i] = null;
                        enemyExplosion(epicenter);
                        score += 5;
                    }
                    
                }
            }
        }

        /// <summary>
        /// Bounces the ball off both paddles with a freshly drawn random speed. The generator is
        /// seeded from the seconds component of the total game time, so all calls within the same
        /// second draw the same pair of speeds.
        /// </summary>
        protected void panelCollisionDetection()
        {
            Random rand = new Random(MainGame.gameTime.TotalGameTime.Seconds);
            Rectangle ballRect = new Rectangle((int)m_ball.Position.X,
                                 (int)m_ball.Position.Y,
                                 m_ball.Rect.Width,
                                 m_ball.Rect.Height);

            // The player's hit box skips the paddle's first 40 pixels. For the 40-wide rectangle
            // the panels are built with, this leaves a zero-width box on the paddle's right edge,
            // which still intersects a ball that straddles that line.
            Rectangle playerPanelRect = new Rectangle((int)playerOne.Position.X+40,
                                        (int)playerOne.Position.Y,
                                        playerOne.Rect.Width - 40,
                                        playerOne.Rect.Height);

            int horizontalSpeed = 1;
            int verticalSpeed = 1;

            do
            {
                // With the default bounds, Next(3, 5) yields 3 or 4. The loop only matters if a
                // level sets the minimum to 0 or below.
                horizontalSpeed = rand.Next(m_minBallSpeed, m_maxBallSpeed);
            } while (horizontalSpeed == 0);
            
            do
            {
                // Next(−5, 5) yields −5 to 4, and zero is redrawn so the ball never moves purely
                // sideways.
                verticalSpeed = rand.Next(-m_maxBallSpeed, m_maxBallSpeed);
            } while (verticalSpeed == 0);

            if (playerPanelRect.Intersects(ballRect))
            {
                m_ball.moveVector = new Vector2(horizontalSpeed, verticalSpeed);
                SoundEngine.PlaySound("bounce");

            }

            // Only the ball's top edge is compared against the paddle's vertical span. Any overlap
            // at or past the paddle's left side sends the ball back to the left.
            if (m_ball.Position.Y >= playerTwo.Position.Y && m_ball.Position.Y <= playerTwo.Position.Y + playerTwo.Rect.Height)
            {
                if (m_ball.Position.X + m_ball.Rect.Width >= playerTwo.Position.X)
                {
                    m_ball.moveVector = new Vector2(-1 * horizontalSpeed, verticalSpeed);
                    SoundEngine.PlaySound("bounce");
                }
            }
        }

        /// <summary>
        /// Adds an explosion to listExplosions, which update advances and prunes and Draw renders.
        /// It also plays the explosion sound.
        /// </summary>
        protected void enemyExplosion(Vector2 pos)
        {
            // Add a new animation!
            ExplosionEmitter newExp = new ExplosionEmitter();
            newExp.Texture = bigExplosionTex;

            newExp.ParticlesPerUpdate = 5;
            newExp.MaxParticles = 20;
            newExp.EmitterRect = new Rectangle(20, 20, 0, 0);
            newExp.RangeColor = RangedVector4.FromColors(Color.Orange, Color.Yellow);
            newExp.Position = pos;
            listExplosions.Add(newExp);
            SoundEngine.PlaySound("explosion");
        }

        /// <summary>
        /// A smaller, silent explosion whose particles are pulled down by a gravity modifier of
        /// 200.
        /// </summary>
        protected void wallExplosion(Vector2 pos, int intensity)
        {
            ExplosionEmitter newExp = new ExplosionEmitter();
            Modifier2D gravModifier = new Modifier2DGravity(200.0f);
            newExp.Texture = smallExplosionTex;
            newExp.ParticlesPerUpdate = 2;
            newExp.MaxParticles = 10;
            newExp.EmitterRect = new Rectangle(20, 20, 0, 0);
            newExp.RangeColor = RangedVector4.FromColors(Color.Orange, Color.Yellow);
            newExp.AddModifier(gravModifier);
            gravModifier.Enabled = true;
            newExp.Position = pos;
            listExplosions.Add(newExp);
        }
        
        /// <summary>
        /// Touching an enemy costs a life and spawns an explosion. Unlike a bullet hit, it neither
        /// freezes the ship nor restarts the recovery timer.
        /// </summary>
        protected bool playerEnemyCollisionDetection()
        {
            Rectangle playerRect = new Rectangle(
                           (int)playerShip.Position.X,
                           (int)playerShip.Position.Y,
                           playerShip.Rect.Width,
                           playerShip.Rect.Height);

            Vector2 epicenter = enemyLogic.CheckCollision(playerRect, true);

            if ( epicenter != Vector2.Zero)
            {
                lives--;
                enemyExplosion(epicenter);
                return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// Every wall touched by an enemy spawns an explosion. Only the last such wall in the array
        /// is removed in this update.
        /// </summary>
        protected void wallEnemyCollisionDetection()
        {
            Vector2 epicenter = Vector2.Zero;
            int remIndex = -1;
            for (int i = 0; i < walls.Count(); i++)
            {
                if (walls[i] != null)
                {
                    epicenter = enemyLogic.CheckCollision(new Rectangle(
                        (int)walls[i].Position.X,
                        (int)walls[i].Position.Y,
                        walls[i].Rect.Width,
                        walls[i].Rect.Height),true);
                    if(epicenter != Vector2.Zero)
                    {
                        remIndex = i;
                        enemyExplosion(epicenter);
                    }
                }
            }
            if (remIndex > -1)
            {
                walls[remIndex] = null;
            }
        }

        /// <summary>
        /// Player bullets against walls, then enemy bullets against walls. Every overlap spawns a
        /// small explosion. Per pass, only the last bullet–wall pair found is resolved: that bullet
        /// is removed and that wall takes damage.
        /// </summary>
        protected void wallBulletCollisionDetection()
        {
            int bulletIndex = -1;
            int wallIndex = -1;

            for (int i = 0; i < m_bullets.Count(); i++)
            {
                if (m_bullets[i] != null)
                {
                    for (int j = 0; j < walls.Count(); j++)
                    {
                        if (walls[j] != null)
                        {
                            Rectangle bulletRect = new Rectangle(
                                (int)m_bullets[i].Position.X,
                                (int)m_bullets[i].Position.Y,
                                m_bullets[i].Rect.Width,
                                m_bullets[i].Rect.Height);
                            if (bulletRect.Intersects(new Rectangle(
                                (int)walls[j].Position.X,
                           (int)walls[j].Position.Y,
                           walls[j].Rect.Width,
                           walls[j].Rect.Height)))
                            {
                                bulletIndex = i;
                                wallIndex = j;
                                wallExplosion(m_bullets[i].Position, 1);
                            }
                        }
                        
                    }
                }
            }
            if (bulletIndex > -1 && wallIndex > -1)
            {
                m_bullets[bulletIndex] = null;
                walls[wallIndex].takeDamage();
            }


            EnemyShip[,] ships = enemyLogic.Ships;
            // Reset so that a hit from the first pass is not mistaken for an enemy-bullet hit in
            // this pass.
            wallIndex = -1;
            int shipRow = -1;
            int shipCol = -1;

            for (int row = 0; row <= ships.GetUpperBound(0); row++)
            {
                for (int col = 0; col <= ships.GetUpperBound(1); col++)
                {
                    if (ships[row,col] != null && ships[row, col].Bullet != null)
                    {
                        for (int i = 0; i < walls.Count(); i++)
                        {
                            if (walls[i] != null){
                                Rectangle wallRect = new Rectangle(
                                    (int)walls[i].Position.X,
                                    (int)walls[i].Position.Y,
                                    walls[i].Rect.Width,
                                    walls[i].Rect.Height);

                                Rectangle bulletRect = new Rectangle(
                                    (int)ships[row, col].Bullet.Position.X,
                                    (int)ships[row, col].Bullet.Position.Y,
                                    ships[row, col].Bullet.Rect.Width,
                                    ships[row, col].Bullet.Rect.Height);

                                if (wallRect.Intersects(bulletRect))
                                {
                                    shipRow = row;
                                    shipCol = col;
                                    wallIndex = i;
                                    wallExplosion(ships[row, col].Bullet.Position, 1);
                                }
                            }
                        }
                    }
                }
            }
            if (wallIndex > -1)
            {
                // Clearing the ship's Bullet removes the enemy shot.
                enemyLogic.Ships[shipRow,shipCol].Bullet = null;
                walls[wallIndex].takeDamage();
            }
        }

        /// <summary>
        /// Bullet.Remove decides when a bullet has left play, and its slot is then freed for
        /// firing.
        /// </summary>
        protected void destroyOffScreenBullets()
        {
            for(int i = 0; i < m_bullets.Length; i++)
            {
                if (m_bullets[i] != null && m_bullets[i].Remove())
                {
                    m_bullets[i] = null;
                }
            }
        }

        /// <summary>
        /// Twenty slots and no delay give rapid fire. It is called on each update while the power
        /// meter reports a reward.
        /// </summary>
        protected void givePowerup()
        {
            maxBullets = 20;
            bulletDelay = 0;
        }

        protected void takePowerups()
        {
            maxBullets = maxBulletsConst;
            bulletDelay = bulletDelayConst;
        }

        /// <summary>
        /// Treats the level as cleared when every cell of the enemy grid is null; the scan stops at
        /// the first ship found. On a clear, all bullets are removed and the level is incremented.
        /// The game then moves to level advancement, or to the buy screen in trial mode past level
        /// 7, or to the controls screen past totalLevels. Example: clearing level 7 in trial mode
        /// makes level 8, which leads to BUYSTATE.
        /// </summary>
        protected void checkLevelCompletion()
        {
            bool levelComplete = true;
            
            EnemyShip enemyShip;
            EnemyShip[,] ships = enemyLogic.Ships;

            //Fancy for loop
            int i0 = ships.GetUpperBound(0);
            int i1 = ships.GetUpperBound(1);

            for (int i = ships.GetLowerBound(0); i <= i0 && levelComplete; i++)
            {
                for (int j = ships.GetLowerBound(1); j <= i1 && levelComplete; j++)
                {
                    enemyShip = ships[i, j];
                    if (enemyShip != null)
                    {
                        levelComplete = false;
                    }
                    
                }
            }

            if (levelComplete)
            {
                for (int k = 0; k < m_bullets.Count(); k++)
                {
                    m_bullets[k] = null;
                }

                level++;
                if (Guide.IsTrialMode == true)
                {
                    if (level <= 7)
                    {
                        StateManager.CurrentState = StateManager.GameStates.LEVELADVANCEMENT;
                    }
                    else
                    {
                        SoundEngine.StopShuffleSongs();
                        SoundEngine.PlaySong("startup");
                        StateManager.CurrentState = StateManager.GameStates.BUYSTATE;
                    }
                }
                else
                {
                    if (level <= totalLevels)
                    {
                        StateManager.CurrentState = StateManager.GameStates.LEVELADVANCEMENT;
                    }
                    else
                    {
                        ControlsState.setType(2);
                        SoundEngine.StopShuffleSongs();
                        SoundEngine.PlaySong("startup");
                        StateManager.CurrentState = StateManager.GameStates.CONTROLS;
                    }
                }
                // Runs after the state change, and passes the already incremented level to the
                // save.
                onWinGame();
                gameWon = true;
            }
        }

        /// <summary>
        /// Serves the ball from the screen centre with speeds drawn from the shared generator,
        /// using the same bounds and zero-rejection as the paddle bounce.
        /// </summary>
        protected void resetGameBall()
        {
            int horizontalSpeed = 1;
            int verticalSpeed = 1;

            do
            {
                horizontalSpeed = rand.Next(m_minBallSpeed, m_maxBallSpeed);
            } while (horizontalSpeed == 0);

            do
            {
                verticalSpeed = rand.Next(-m_maxBallSpeed, m_maxBallSpeed);
            } while (verticalSpeed == 0);

            m_ball.Position = new Vector2((MainGame.SCREEN_WIDTH / 2), ((MainGame.SCREEN_HEIGHT / 2)));
            m_ball.moveVector = new Vector2(horizontalSpeed, verticalSpeed);
        }

        /// <summary>
        /// Stops the running flag, clears explosions and bullets, and passes the level and score to
        /// StorageHandler.SaveGame.
        /// </summary>
        protected void onWinGame()
        {
            running = false;
            listExplosions.Clear();
            for (int i = 0; i < m_bullets.Count(); i++)
            {
                m_bullets[i] = null;
            }
            gameWon = true;
            StorageHandler.SaveGame(level, score, game);
        }

        /// <summary>
        /// With full set, this is treated as a lost game: score is zeroed and shuffled songs stop.
        /// Explosions, bullets and walls are always cleared. init then chooses how setLevel
        /// rebuilds, and walls come back only through the gameLost branch of setLevel.
        /// </summary>
        public void resetMainState(bool full)
        {
            gameLost = full;
            //If lost the game is reset
            if (full)
            {
                score = 0;
                SoundEngine.StopShuffleSongs();
            }

            listExplosions.Clear();
            for (int i = 0; i < m_bullets.Count(); i++)
            {
                m_bullets[i] = null;
            }
            for (int i = 0; i < walls.Count(); i++)
            {
                walls[i] = null;
            }
            
            init();
        }

        /// <summary>
        /// Called when lives reach zero. It reports the score to the high-score state before
        /// zeroing it, and switches to the menu. It sets the ball, paddles and ship to null, which
        /// the null check at the top of update depends on until setLevel rebuilds them.
        /// </summary>
        protected void onEndGame()
        {
            GUIState.setGameOver();
            HighscoreState.tryHighScore(score, game);
            score = 0;
            StateManager.CurrentState = StateManager.GameStates.GUISTATE;
            gameLost = true;
            listExplosions.Clear();
            for (int i = 0; i < m_bullets.Count(); i++)
            {
                m_bullets[i] = null;
            }
            for (int i = 0; i < walls.Count(); i++)
            {
                walls[i] = null;
            }
            m_ball = null;
            playerOne = null;
            playerTwo = null;
            playerShip = null;

            SoundEngine.StopShuffleSongs();
        }

        /// <summary>
        /// The parameter shadows the static level field. In trial mode, any level above 7 switches
        /// to BUYSTATE and returns false without rebuilding anything. Otherwise it builds fresh
        /// ball, paddles and ship and initialises the enemy logic. If LevelLoader.LoadLevel
        /// succeeds, it takes the ball speed range and enemy grid from the loaded level; if it
        /// fails, it switches to the controls screen.
        /// </summary>
        protected bool setLevel(int level)
        {
            if (Guide.IsTrialMode == true && level > 7)
            {
                StateManager.CurrentState = StateManager.GameStates.BUYSTATE;
                return false;
            }
            pongLost = false;
            shipFreeze = false;
            m_ball = new Ball(game, 300, 300, 25, 25);
            m_ball.moveVector = new Vector2(5.0f, 3.0f);

            playerOne = new Panel(new Vector2(25, 300), new Rectangle(0, 0, 40, 150), 7);
            //Player two, the Mighty AI
            playerTwo = new Panel(new Vector2(740, 300), new Rectangle(0, 0, 40, 150));
            enemyLogic.init(level);

            if (LevelLoader.LoadLevel(game, level))
            {
                m_minBallSpeed = LevelLoader.getCurrentLevel().MinBallSpeed;
                m_maxBallSpeed = LevelLoader.getCurrentLevel().MaxBallSpeed;
                enemyLogic.Ships = LevelLoader.getCurrentLevel().getShips();
            }
            else
            {

                ControlsState.setType(2);
                SoundEngine.StopShuffleSongs();
                SoundEngine.PlaySong("startup");
                StateManager.CurrentState = StateManager.GameStates.CONTROLS;
            }

            //Player ship
            playerShip = new PlayerShip(game, new Vector2(MainGame.SCREEN_WIDTH / 2, MainGame.SCREEN_HEIGHT - ScreenVerticalBoundOffset -30 ),
                new Rectangle(0, 0, 34, 40), 5);

            //Make sure the visuals are right after loading
            resetVisuals();


            // Lives and the power meter are restored only after a loss, so progress between levels
            // keeps them.
            if (gameLost)
            {
                lives = 3;
                powerMeter.reset();
            }
            if (gameLost)
            {
                // Places the walls a quarter of the screen width apart, starting at one quarter.
                // Example: with a width of 800 they sit at x = 200, 400 and 600. They sit four
                // ship heights above the bottom. Wall damage persists between levels, because
                // walls are rebuilt only after a loss.
                Vector2 wallPos = new Vector2((MainGame.SCREEN_WIDTH/2)/2, MainGame.SCREEN_HEIGHT - (playerShip.Rect.Height * 4));
                int wallSize = 3;
                int wallOffset = (MainGame.SCREEN_WIDTH / 2) / 2;
                for (int i = 0; i < walls.Count(); i++)
                {
                    walls[i] = new Wall(game, wallPos, wallSize);
                    wallPos.X += wallOffset;
                }
            }

            // Clearing these after the rebuild lets init and Draw treat the level as in play.
            gameLost = false;
            gameWon = false;
            running = true;
            return true;
        }

        /// <summary>
        /// Advances the static level and builds it, subject to the same trial-mode limit as
        /// setLevel.
        /// </summary>
        protected void nextLevel()
        {
            level++;
            setLevel(level);
        }

        /// <summary>
        /// Skips destroyed walls and walls without a visual, and draws the rest with a PeachPuff
        /// tint.
        /// </summary>
        protected void drawWalls()
        {
            for (int i = 0; i < walls.Count(); i++)
            {
                if(walls[i] != null && walls[i].Visual != null)
                {
                    game.spriteBatch.Draw(
                        (Texture2D)walls[i].Visual,
                        walls[i].Position,
                        walls[i].Rect,
                        Color.PeachPuff);
                }
            }
        }
	}
}
