/*
 * Runs the menu screen used at startup, pause and game over. Five buttons are laid out once, and
 * the static set methods rewrite their labels for each situation. update moves a wrapping
 * selection and acts on the selected label's text. Because the buttons, titles and report notice
 * are static, a label change made by any set call is seen by every GUIState. Draw renders the
 * background, the labels with the selection highlighted, and a timed red notice that
 * setReportString starts and update later clears. LoadContent must run before Draw, because it
 * loads the texture and font that Draw uses.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using System;
using System.Linq;
using EasyStorage;

namespace Pong
{
    public class GUIState : GameState
    {
        #region Fields
        /// <summary>
        /// Shared by all instances and filled by the constructor or init, so the static set methods
        /// need a GUIState to have been constructed first or they dereference empty entries.
        /// </summary>
        protected static GUIButton[] buttons = new GUIButton[5];
        /// <summary>
        /// Startup labels in slot order; they are copied into the buttons at construction, and
        /// after that only the button texts change.
        /// </summary>
        protected static string[] titles = new string[5];

        protected static string newGameStr = "New Game";
        protected static string loadStr = "Load Game";
        protected static string controlsStr = "Controls & Credits";
        protected static string exitStr = "Exit";
        protected static string exitToMenu = "Exit To Menu";
        protected static string resumeGameStr = "Resume Game";
        protected static string saveStr = "Save";
        protected static string highScoresStr = "High Scores";
        protected static string buyString = "Purchase Game";
		protected static string restartStr = "Restart level";
        /// <summary>
        /// Text of the red notice drawn above the buttons; an empty string shows nothing.
        /// </summary>
        protected static string reportInformation = "";
		/// <summary>
		/// Total game seconds at which the notice was set, compared with reportNoticeLifeSpan in
		/// update.
		/// </summary>
		protected static float timeOfReportNotice;
		/// <summary>
		/// Seconds a notice stays visible before update clears it.
		/// </summary>
		protected float reportNoticeLifeSpan = 3f;

		/// <summary>
		/// Every button's X ends up at half the screen width minus this value.
		/// </summary>
		protected static int buttonOffsetsX = 50;
		protected static int buttonCount = 4;

        protected Texture2D m_backgroundTexture;
        protected Texture2D m_logoTexture;

        protected SpriteFont font;
		/// <summary>
		/// Rotated on each update, so the previous frame's keyboard snapshot stays available beside
		/// the current one.
		/// </summary>
		protected KeyboardState LastKeyState = new KeyboardState();
		protected KeyboardState CurrentKeyState = new KeyboardState();
        /// <summary>
        /// Index into buttons of the highlighted entry, kept in 0..buttons.Length-1 by the
        /// wrap-around in update.
        /// </summary>
        protected int selectedIndex = 0;

        /// <summary>
        /// When Active, update hands control to this menu instead of handling navigation, and Draw
        /// draws it after the buttons.
        /// </summary>
        protected ControlsMenu controlsMenu;
		#endregion


		#region SubClasses
		public class ControlsMenu {


			protected MainGame game;
            protected Texture2D controlsBackTexture;

            public ControlsMenu(MainGame game)
            {
                this.game = game;
            }


            protected bool m_activated = false;
             public bool Active {get { return m_activated; } set { m_activated = value; } }
            
             public void LoadContent()
            {
                // The texture is 80 pixels narrower and 50 shorter than the screen, and it is
                // created blank, with nothing loaded into it.
                int backWidth = MainGame.SCREEN_WIDTH - 80;
                int backHeight = MainGame.SCREEN_HEIGHT - 50;
                controlsBackTexture = new Texture2D(game.GraphicsDevice, backWidth, backHeight, false, SurfaceFormat.Color);
            }


             public void update() { }

             public void Draw() { }  
        }

        public class GUIButton
        {
            /// <summary>
            /// Size shared by all buttons: the layout steps rows by height plus 10, and Draw
            /// centres text on height.
            /// </summary>
            public static int height = 25;
            public static int width = 200;
            /// <summary>
            /// Built at 0,0 with only the button size; screen placement comes from m_pos.
            /// </summary>
            protected Rectangle m_rect;
            protected Vector2 m_pos;
            protected string m_text = "";

            public GUIButton( string title, Rectangle rect, Vector2 position )
	        {
                m_text = title;
                m_rect = rect;
                m_pos = position;
	        }

            public string Text { get { return m_text; } set { m_text = value; } }
            public Vector2 Position { get { return m_pos; } set { m_pos = value; } }
            public Rectangle Rect { get { return m_rect; } set { m_rect = value; } }
        }
		#endregion

        public GUIState( MainGame game) : base(game)
        {
            controlsMenu = new ControlsMenu(game);

			// Rows are 35 pixels apart, so the five buttons sit at Y 300, 335, 370, 405 and 440.
			int buttonHeight = GUIButton.height + 10;
			int buttonPos = 300;
			// The two half-width terms cancel, so every button's X is SCREEN_WIDTH / 2 - 50.
			int xPos = (MainGame.SCREEN_WIDTH / 2)- (GUIButton.width / 2) + (GUIButton.width / 2) - buttonOffsetsX;
            Vector2 buttonVector = new Vector2(xPos, buttonPos);

            //Newgame/Resume game, Load/Save, Controls and Credits, High Scores, Exit/Exit to Menu
            titles[0] = newGameStr;
            titles[1] = loadStr;
            titles[2] = controlsStr;
            titles[3] = highScoresStr;
            titles[4] = exitStr;
            

            // Set up all the buttons.
            for (int i = 0; i < titles.Length; i++)
            {
                // Vector2 is a struct, so each button gets its own copy of buttonVector, and
                // advancing Y afterwards moves only the next button.
                buttons[i] = new GUIButton(titles[i], new Rectangle(0, 0, GUIButton.width, GUIButton.height), buttonVector);
                buttonVector.Y += buttonHeight;
            }
        }

        /// <summary>
        /// Relabels the shared buttons for the pause menu; in trial mode slot 2 offers a purchase
        /// instead of saving. Slot order does not change what a button does, because update
        /// dispatches on the label text.
        /// </summary>
        public static void setPause()
        {
            if (Guide.IsTrialMode)
            {
                buttons[0].Text = resumeGameStr;
                buttons[1].Text = controlsStr;
                buttons[2].Text = buyString;
                buttons[3].Text = highScoresStr;
                buttons[4].Text = exitToMenu;
            }
            else
            {
                buttons[0].Text = resumeGameStr;
                buttons[1].Text = controlsStr;
                buttons[2].Text = saveStr;
                buttons[3].Text = highScoresStr;
                buttons[4].Text = exitToMenu;
            }
        }

        /// <summary>
        /// Rebuilds the buttons with the same layout and startup labels as the constructor; it
        /// replaces the button objects, so labels set by earlier set calls are lost.
        /// </summary>
        public void init()
        {
            int buttonHeight = GUIButton.height + 10;
            int buttonPos = 300;
            int xPos = (MainGame.SCREEN_WIDTH / 2) - (GUIButton.width / 2) + (GUIButton.width / 2) - buttonOffsetsX;
            Vector2 buttonVector = new Vector2(xPos, buttonPos);

            //Newgame/Resume game, Load/Save, Controls and Credits, High Scores, Exit/Exit to Menu
            titles[0] = newGameStr;
            titles[1] = loadStr;
            titles[2] = controlsStr;
            titles[3] = highScoresStr;
            titles[4] = exitStr;
            
            

            // Set up all the buttons.
            for (int i = 0; i < titles.Length; i++)
            {
                buttons[i] = new GUIButton(titles[i], new Rectangle(0, 0, GUIButton.width, GUIButton.height), buttonVector);
                buttonVector.Y += buttonHeight;
            }
        }

		/// <summary>
		/// Switches the music to the startup song and restores the startup labels; in trial mode
		/// the purchase option takes the slot that loading would use.
		/// </summary>
		public static void setStartup()
		{
            SoundEngine.StopShuffleSongs();
            SoundEngine.PlaySong("startup");
            if (Guide.IsTrialMode)
            {
                buttons[0].Text = newGameStr;
                buttons[1].Text = buyString;
                buttons[2].Text = controlsStr;
                buttons[3].Text = highScoresStr;
                buttons[4].Text = exitStr;
            }
            else
            {
                buttons[0].Text = newGameStr;
                buttons[1].Text = loadStr;
                buttons[2].Text = controlsStr;
                buttons[3].Text = highScoresStr;
                buttons[4].Text = exitStr;
            }

		}

        /// <summary>
        /// Same labels and music as the full-version branch of setStartup, without the trial-mode
        /// check.
        /// </summary>
        public static void setStartupAfterPurchase()
        {

            SoundEngine.StopShuffleSongs();
            SoundEngine.PlaySong("startup");
            buttons[0].Text = newGameStr;
            buttons[1].Text = loadStr;
            buttons[2].Text = controlsStr;
            buttons[3].Text = highScoresStr;
            buttons[4].Text = exitStr;

        }
        
        /// <summary>
        /// Game-over labels put a level restart in slot 0, and the notice "Game Over!" is started
        /// at the current time.
        /// </summary>
        public static void setGameOver()
        {
            if (Guide.IsTrialMode)
            {
                buttons[0].Text = restartStr;
                buttons[1].Text = buyString;
                buttons[2].Text = controlsStr;
                buttons[3].Text = highScoresStr;
                buttons[4].Text = exitToMenu;
            }
            else
            {
                buttons[0].Text = restartStr;
                buttons[1].Text = saveStr;
                buttons[2].Text = controlsStr;
                buttons[3].Text = highScoresStr;
                buttons[4].Text = exitToMenu;
            }
            setReportString("Game Over!");
        }

		public static void setControls()
		{
		}

        /// <summary>
        /// Starts a notice that update clears once more than reportNoticeLifeSpan seconds have
        /// passed; one set at 10.0 s disappears on the first update after 13.0 s.
        /// </summary>
        public static void setReportString(string str)
        {
            reportInformation = str;
            timeOfReportNotice = (float)MainGame.gameTime.TotalGameTime.TotalSeconds;
        }

 
        public void LoadContent()
        {
            m_backgroundTexture = game.Content.Load<Texture2D>("Backgrounds/Background_menu");
            font = game.Content.Load<SpriteFont>("Fonts/neuropolitical");
            controlsMenu.LoadContent();
        }

        public void Draw()
        {
            // Background
            game.spriteBatch.Draw(m_backgroundTexture, new Vector2(0, 0), new Rectangle(0, 0, MainGame.SCREEN_WIDTH, MainGame.SCREEN_HEIGHT), Color.White);

			// Label colours given as RGBA in 0..1; the highlight is more transparent, with alpha
			// 0.30 against 0.7 for the normal labels.
			Color standardColor = new Color( new Vector4(90 / 255f, 101 / 255f, 117 / 255f, 0.7f));
			Color highlightColor = new Color( new Vector4(0, 185 / 255f, 250 / 255f, 0.30f));

            for (int i = 0; i < buttons.Count<GUIButton>(); i++)
			{
                if ( i == selectedIndex)
                {
                    // Vertical centring uses the integer half of the button height: with height 25
                    // and text 20 pixels tall, Y is Position.Y + 12 - 10 = Position.Y + 2.
                    game.spriteBatch.DrawString(font, buttons[i].Text, new Vector2(buttons[i].Position.X, buttons[i].Position.Y + (GUIButton.height/2 - font.MeasureString(buttons[i].Text).Y/2)), highlightColor);
					
                } else {
                    game.spriteBatch.DrawString(font, buttons[i].Text, new Vector2(buttons[i].Position.X, buttons[i].Position.Y + (GUIButton.height / 2 - font.MeasureString(buttons[i].Text).Y / 2)), standardColor);
				}
			}
            
            // The width terms cancel, which places the notice at X SCREEN_WIDTH / 2 - 100, Y 220,
            // above the first button at 300.
            game.spriteBatch.DrawString(font, reportInformation, new Vector2((MainGame.SCREEN_WIDTH/2) - (GUIButton.width / 2) + (GUIButton.width / 2) - 100, 220), Color.Red);

            if (controlsMenu.Active)
            {
                controlsMenu.Draw();
            }
        }

        public void update()
        {
            // Runs on every update, even while the controls menu is active, so a notice still
            // expires on time.
            if( MainGame.gameTime.TotalGameTime.TotalSeconds - timeOfReportNotice > reportNoticeLifeSpan )
            {
                reportInformation = "";
            }
                
        
            LastKeyState = CurrentKeyState;
            CurrentKeyState = Keyboard.GetState();

			// While the controls menu is active, navigation and selection are skipped and only its
			// update runs.
			if ( ! controlsMenu.Active )
			{	
				if ( InputEngine.isInputPressedDown() ) {
							
					// Selection wraps: with five buttons, down from index 4 returns to 0, and up
					// from 0 goes to 4.
					if ( selectedIndex < buttons.Length - 1 ) {
						selectedIndex += 1;
					} else if ( selectedIndex == buttons.Length - 1 ) {
						selectedIndex = 0;
					}
				
				} else if ( InputEngine.isInputPressedUp() ) {
					if ( selectedIndex == 0 ) {
						selectedIndex = buttons.Length - 1;
					} else {
						selectedIndex -= 1;
					}
				}

				// The action is chosen by comparing the selected label with the label strings, so
				// whichever set method last relabelled the buttons decides what each slot does;
				// every branch returns, so one press runs one action.
				if ( InputEngine.isInputActionPressedDown()) {
					if ( buttons[selectedIndex].Text.Equals( newGameStr )) {
						StateManager.CurrentState = StateManager.GameStates.STORYSTATE;
						return;
					} else if ( buttons[selectedIndex].Text.Equals( exitStr ) ) {
						StateManager.CurrentState = StateManager.GameStates.EXIT;
						return;
					} else if (buttons[selectedIndex].Text.Equals(controlsStr)) {
                        ControlsState.setType(1);
						StateManager.CurrentState = StateManager.GameStates.CONTROLS;
						return;
					} else if (buttons[selectedIndex].Text.Equals(restartStr)) {
						// Resets the main state, restarts the shuffled music and returns to play
						// with the notice cleared.
						game.resetMainState( true);
                        SoundEngine.PlayShuffleSongs();
                        StateManager.CurrentState = StateManager.GameStates.MAINSTATE;
						reportInformation = "";
						return;
					} else if (buttons[selectedIndex].Text.Equals(saveStr)) {
                        // In trial mode, saving leads to the purchase screen instead.
                        if ( Guide.IsTrialMode )
                        {
                            StateManager.CurrentState = StateManager.GameStates.BUYSTATE;
                            return;
                        }
						// The state is not changed, so the menu stays up and shows the saved
						// notice for the notice lifespan; a failed save then sets its own notice.
						reportInformation = "Game Saved!";
						timeOfReportNotice = (float)MainGame.gameTime.TotalGameTime.TotalSeconds;
						StorageHandler.SaveGame(MainState.getLevel(), MainState.getScore(),game);
                        
						return;
					} else if (buttons[selectedIndex].Text.Equals(loadStr)) {
                        if (Guide.IsTrialMode)
                        {
                            StateManager.CurrentState = StateManager.GameStates.BUYSTATE;
                            return;
                        }
                        // Music stops before loading, and this branch does not set the current
                        // state itself.
                        SoundEngine.StopSongs();
                        StorageHandler.LoadGame( game);
						return;
					} else if (buttons[selectedIndex].Text.Equals(resumeGameStr)) {
						StateManager.CurrentState = StateManager.GameStates.MAINSTATE;
						reportInformation = "";
						return;
					} else if (buttons[selectedIndex].Text.Equals(highScoresStr)) {
                        // In trial mode, high scores lead to the purchase screen instead.
                        if (Guide.IsTrialMode)
                        {
                            StateManager.CurrentState = StateManager.GameStates.BUYSTATE;
                            return;
                        }
                        StateManager.CurrentState = StateManager.GameStates.HIGHSCORESTATE;
						return;
					} else if (buttons[selectedIndex].Text.Equals(exitToMenu)) {
                        // Going back to the menu stops the in-game music and resets to level 1
                        // with a fresh main state; setStartup then relabels the buttons and starts
                        // the startup song, and the current state is not set here.
                        SoundEngine.StopShuffleSongs();
						MainState.setLevelNumber(1);
						game.resetMainState(true);
						setStartup();
                        
						return;
                    }
                    else if (buttons[selectedIndex].Text.Equals(buyString))
                    {
                        StateManager.CurrentState = StateManager.GameStates.BUYSTATE;
                        return;
                    }
				}
			} else {
				controlsMenu.update();
			}
        }

    }
}
