/*
 * Shows a background image with a block of text over it, and leaves for the GUI state when the
 * input action is pressed. The text and menu type are static, so setType changes what every
 * ControlsState shows: type 2 switches to an ending message with credits, and any other type
 * restores the controls help. LoadContent has to run before Draw, which draws into
 * game.spriteBatch and so must be called while that batch is begun.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Pong
{
    public class ControlsState : GameState
    {
        protected Texture2D m_backgroundTexture;
        protected SpriteFont font;
        protected static int menuType = 1;
        protected static string controlsStr = "Move Pong Panel: (Left Analog) or \n(Up and Down direction pad)\n\nMove Player Ship: (Right Analog) or \n(Left and Right direction pad)\n\nFire: (Right Trigger) or\n(A)\n\n\nLead Developer: Alex Marlow\nLead Artist: Jordan Hale\n\nMusic:\nSong: Bye(Outro) Artist: 2Inventions";

        public ControlsState(MainGame game) : base(game) 
        {
        }
        /// <summary>
        /// Initialize
        /// </summary>
        public void init()
        { }
        /// <summary>
        /// Sets the menu type and the text shown for it.
        /// </summary>
        /// <param name="type"></param>
        public static void setType(int type)
        {
            menuType = type;
            if (type == 2)
            {
                controlsStr = "Congratulations! You have saved NExidus from \nthe alien invaders. Great work soldier. \nYou can now return to your day job.\n\n\nCredits\nLead Developer: Alex Marlow\nLead Artist: Jordan Hale\n\nMusic:\nArtist: \n2Inventions\nZero Project";
            }
            else controlsStr = "Move Pong Panel: (Left Analog) or \n(Up and Down direction pad)\n\nMove Player Ship: (Right Analog) or \n(Left and Right direction pad)\n\nFire: (Right Trigger) or\n(A)\n\n\nLead Developer: Alex Marlow\nLead Artist: Jordan Hale\n\nMusic:\nArtist: \n2Inventions\nZero Project";
        }

        public void LoadContent()
        {
            m_backgroundTexture = game.Content.Load<Texture2D>("Backgrounds/Background_story");
            font = game.Content.Load<SpriteFont>("Fonts/neuropoliticalSmall");
        }
        public void Draw()
        {
            game.spriteBatch.Draw(m_backgroundTexture, Vector2.Zero, Color.White);
            Color color = new Color(new Vector4(90, 101, 117, .7f));
            game.spriteBatch.DrawString(font, controlsStr, new Vector2(150, 140), color);

        }
        public void update()
        {
            if (InputEngine.isInputActionPressedDown())
            {
                // For type 2 the GUI is reset to its startup screen before the switch; if
                // StateManager ignores the switch because of its delay, setStartup has still run.
                if (menuType == 2)
                {
                    GUIState.setStartup();
                }
                StateManager.CurrentState = StateManager.GameStates.GUISTATE;
            }
        }
    }
}
