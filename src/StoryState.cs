/*
 * Shows the story text one character at a time over a red-tinted background and starts play on an
 * action press. On that press it stops the music, sets the starting level, resets the main state,
 * starts shuffled songs and switches to MAINSTATE. update checks input before advancing the text,
 * so a press works at any point of the reveal.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Microsoft.Xna.Framework.GamerServices;


namespace Pong
{
    public class StoryState : GameState
    {
        private Texture2D m_backgroundTex;
        private SpriteFont m_storyFont;
        private string storyText = "These past few years our home planet, NExidus, has been\npreparing for the arrival of an expected attack from" +
            "\nan alien species. Their arrival on another human planet " +
            "\nleft total destruction. Since then researchers and scientists on " +
            "\nNExidus have developed the Rig, a machine built to battle " +
            "\nthe aliens as they attempt to enter the atmosphere. It is up to " +
            "\nyou and the other trained soldiers to operate the rigs and " +
            "\nsave the planet." +
            "We expect their forces to come in twenty waves.\nPlease soldier, the planet is in your hands.\n(Press start to enter your rig)";

        private string displayedText = "";
        protected float charUpdateInterval = 0.065f;
        protected int charIndex = 0;
        protected float lastCharUpdate = 0;

        public StoryState(MainGame game) : base(game)
        {
        }

        public void init()
        {
        }

        public void LoadContent()
        {
            m_backgroundTex = game.Content.Load<Texture2D>("Backgrounds/Background_story");
            m_storyFont = game.Content.Load<SpriteFont>("MSQuartz");
        }

        public void Draw()
        {
            // The background is stretched to the whole screen and tinted red by the draw color.
            game.spriteBatch.Draw(m_backgroundTex, new Rectangle(0, 0, MainGame.SCREEN_WIDTH, MainGame.SCREEN_HEIGHT), Color.Red);
            game.spriteBatch.DrawString(m_storyFont, displayedText, new Vector2(150, 140), Color.White);
        }

        public void update()
        {
            if (InputEngine.isInputActionPressedDown())
            {

                SoundEngine.StopSongs();

                // Trial mode starts at level 3, the full game at level 1.
                if (Guide.IsTrialMode)
                {
                    MainState.setLevelNumber(3);//lvl 3
                }
                else
                {
                    MainState.setLevelNumber(1);//lvl 1
                }

                game.resetMainState(true);

                SoundEngine.PlayShuffleSongs();
                StateManager.CurrentState = StateManager.GameStates.MAINSTATE;
            }

            UpdateStoryText();
        }

        protected void UpdateStoryText()
        {
            // One more character appears each time more than 0.065 seconds of game time has
            // passed, so the full reveal takes about the text length times that interval.
            if (MainGame.gameTime.TotalGameTime.TotalSeconds - lastCharUpdate > charUpdateInterval)
            {
                try
                {
                    
                    charIndex++;
                    // Once charIndex passes the text length, Substring throws and the empty catch
                    // keeps the full text shown. lastCharUpdate then stays old, so the attempt
                    // repeats on later frames.
                    displayedText = storyText.Substring(0, charIndex);
                    lastCharUpdate = (float)MainGame.gameTime.TotalGameTime.TotalSeconds;
                }
                catch { }
            }
        }
    }

}
