/*
 * Fills a bar over time and turns a full bar into a timed reward. Update adds m_growthRate power
 * at most once per m_growthInterval of game time and zeroes power whenever the ball is lost. Once
 * power reaches 100, Reward grants RAPIDFIRE, empties the bar and starts the reward clock, and
 * Update calls reset after m_lifeSpan seconds, which clears both the reward and the bar.
 * currentReward is static, so every meter and every reader shares it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Pong
{
    //class to handle the power meter on the mainstate
    public class PowerMeter
    {
        public enum Powerups
        {
            NONE,
            RAPIDFIRE
        }

        protected MainGame game;

        protected Texture2D m_emptyTexture;
        protected Texture2D m_fullTexture;

        protected Vector2 m_pos;
        protected Rectangle m_filledRectangle;

        protected int m_textureWidth = 85;
        protected int m_textureHeight = 20;
        protected float m_timeOfLastGrowth;
        protected float m_growthInterval = 1;
        protected int m_growthRate = 5;
        protected int m_power;
        protected bool full = false;
        protected float m_timeOfLastPowerup = 0;
        protected float m_lifeSpan = 4f;

        public static PowerMeter.Powerups currentReward;


        public PowerMeter(MainGame game)
        {
            this.game = game;

            // Centers the bar: 85 / 2 is 42 in integer math, so the bar starts 42 pixels left of
            // screen center.
            m_pos = new Vector2(MainGame.SCREEN_WIDTH / 2 - m_textureWidth / 2, MainState.ScreenVerticalBoundOffset - 5);
            init();
        }

        public void LoadContent()
        {
            m_emptyTexture = game.Content.Load<Texture2D>("Sprites/empity_power_bar_pixelart");
            m_fullTexture = game.Content.Load<Texture2D>("Sprites/power_bar_pixelart");
        }

        public void init()
        {
            reset();
        }

        public void reset()
        {
            m_power = 0;
            currentReward = Powerups.NONE;
            full = false; 
        }

        public PowerMeter.Powerups Reward()
        {
            // Power reaches 100 only after 20 growth steps of 5, so at least 20 seconds, and it
            // can pass 100 if Reward is not called.
            if (m_power >= 100)
            {
                if (currentReward == Powerups.NONE)
                {
                    currentReward = Powerups.RAPIDFIRE;
                }
                m_timeOfLastPowerup = (float)MainGame.gameTime.TotalGameTime.TotalSeconds;
                m_power = 0;
                full = true;
            }

            return currentReward;
        }

        public void Draw()
        {
            // While the bar is neither full nor at 100, draws the empty bar and then a slice of
            // the full one; power 40 gives a width of 40 * 85 / 100 = 34 pixels.
            if (m_power < 100 && !full)
            {
                game.spriteBatch.Draw(m_emptyTexture, m_pos, new Rectangle(0, 0, m_textureWidth, m_textureHeight), Color.White);
                int width = m_power * m_textureWidth/100;
                game.spriteBatch.Draw(m_fullTexture, m_pos, new Rectangle(0, 0, width, m_textureHeight), Color.White);
            }
            else
            {
                // Color fading between red and white
                double degrees = MainGame.gameTime.TotalGameTime.TotalSeconds * 360;
                // Seconds times 360 degrees gives one sine cycle per second; mapping the sine from
                // -1..1 to 0..1 makes the tint swing between red (1,0,0) and white (1,1,1).
                double radians = MathHelper.ToRadians((float)degrees);
                float fadeColor = (float)Math.Sin(radians);
                fadeColor = (fadeColor + 1) / 2;
                Vector3 colorVec3 = new Vector3(1, fadeColor, fadeColor);
                Color color = new Color(colorVec3);
                game.spriteBatch.Draw(m_fullTexture, m_pos, new Rectangle(0, 0, m_textureWidth, m_textureHeight), color);
            }
        }

        public void Update(bool pongLost)
        {
            //Lose power if ball goes out of bounds
            if (pongLost)
            {
                // Zeroed on every frame the ball is reported lost, not only once.
                m_power = 0;
            }
            else
            {
                //slowly increases power over time
                if (MainGame.gameTime.TotalGameTime.TotalSeconds - m_timeOfLastGrowth > m_growthInterval)
                {
                    m_power += m_growthRate;
                    m_timeOfLastGrowth = (float)MainGame.gameTime.TotalGameTime.TotalSeconds;
                }
            }

            //RAPIDFIRE
            if (currentReward != Powerups.NONE)
            {
                // Power gained during the reward period is discarded too, because reset zeroes it
                // along with the reward.
                if (MainGame.gameTime.TotalGameTime.TotalSeconds - m_timeOfLastPowerup >= m_lifeSpan)
                {
                    m_timeOfLastPowerup = (float)MainGame.gameTime.TotalGameTime.TotalSeconds;

                    reset();
                }
            }
        }
    }
}
