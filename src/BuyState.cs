/*
 * Trial purchase screen: it draws a story background under the purchase text and checks the A and
 * B buttons on each update. A opens the marketplace for the game's player if their signed-in
 * profile may buy content, and otherwise asks them to sign in. B goes back to the GUI state.
 * canPlayerBuyGame chooses between the two A paths.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Pong
{
    public class BuyState : GameState
    {
        protected Texture2D m_backgroundTexture;
        protected SpriteFont font;
        /// <summary>
        /// The text is static, so every instance shares it, and it carries its own line breaks
        /// because DrawString does not wrap text.
        /// </summary>
        protected static string purchaseStr = "Purchase Information:\n\n" 
                                        + "Thank you for playing the trial version\n"
                                        + "of this game.The trial version is limited\n"
                                        + "to levels 3 through 7. Highscores are\n"
                                        + "also locked. If you would like to unlock\n"
                                        + "the other features press A\n"
                                        + "Press B to return to the game menu.";

        public BuyState(MainGame game)
            : base(game)
        {
        }

        public void init()
        { }

        public void LoadContent()
        {
            m_backgroundTexture = game.Content.Load<Texture2D>("Backgrounds/Background_story");
            font = game.Content.Load<SpriteFont>("Fonts/neuropoliticalSmall");
        }

        public void Draw()
        {
            game.spriteBatch.Draw(m_backgroundTexture, Vector2.Zero, Color.White);
            Color color = new Color(new Vector4(90.0f, 101.0f, 117.0f, 0.7f));
            game.spriteBatch.DrawString(font, purchaseStr, new Vector2(150, 140), color);
        }

        public void update()
        {
            if (InputEngine.isKeyPressed(Buttons.A))
            {
                if (canPlayerBuyGame())
                {
                    // if player can buy game, show the marketplace
                    Guide.ShowMarketplace(InputEngine.getPlayerIndex());
                    // Once the marketplace is shown, songs stop and GUIState gets its
                    // post-purchase startup flag and report text before control returns to the GUI
                    // state.
                    SoundEngine.StopSongs();
                    GUIState.setStartupAfterPurchase();
                    GUIState.setReportString("Full game \nnow unlocked!");
                    StateManager.CurrentState = StateManager.GameStates.GUISTATE;

                }
                else
                {
                    // if player can't buy, they need to sign in
                    Guide.ShowSignIn(1, false);
                }
            }
            else if (InputEngine.isKeyPressed(Buttons.B))
            {
                // if player decides not to buy, take them back to the title screen
                StateManager.CurrentState = StateManager.GameStates.GUISTATE;
            }
        }

        /// <summary>
        /// Looks up the signed-in gamer at the game's player index. A null entry means that
        /// controller has no signed-in profile, so the answer is false and privileges are never
        /// read.
        /// </summary>
        protected bool canPlayerBuyGame()
        {
            SignedInGamer gamer = SignedInGamer.SignedInGamers[InputEngine.getPlayerIndex()];
            if (gamer == null)
            {
                // if the gamer is null, player is not signed in
                return false;
            }
            return gamer.Privileges.AllowPurchaseContent;
        }
    }
}
