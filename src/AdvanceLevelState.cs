/*
 * Shows the stage-clear screen between levels and waits for the input action. When the action
 * comes, the main state gets a partial reset and play resumes there.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Pong
{
    public class AdvanceLevelState : GameState
    {

        protected Texture2D background;

        public AdvanceLevelState(MainGame game)
            : base(game)
        {

        }

        public void update()
        {
            if (InputEngine.isInputActionPressedDown())
            {
                // The reset runs before the switch. On the next update, MainGame.StateChangeAlert
                // sees the change to MAINSTATE and calls mainState.init().
                game.resetMainState(false);
                StateManager.CurrentState = StateManager.GameStates.MAINSTATE;
            }
        }

        public void init()
        {
        }

        public void LoadContent()
        {
            background = game.Content.Load<Texture2D>("Backgrounds/Background_StageClear");
        }

        public void Draw()
        {
            // Stretched to the back buffer size set up in MainGame.
            game.spriteBatch.Draw(background, new Microsoft.Xna.Framework.Rectangle(0, 0, MainGame.SCREEN_WIDTH, MainGame.SCREEN_HEIGHT), Microsoft.Xna.Framework.Color.White);
        }
    }
}
