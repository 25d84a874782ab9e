using System;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace Pong
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class MainGame : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        public SpriteBatch spriteBatch;
        protected SpriteFont font;
        public static int SCREEN_HEIGHT = 600;
        public static int SCREEN_WIDTH = 800;

        public static GameTime gameTime = null;
        protected MainState mainState;
        protected AdvanceLevelState advanceLevelState;
        protected GUIState guiState;
        protected ControlsState controlsState;
        protected StoryState storyState;
        protected BuyState buyState;
        protected HighscoreState highscoreState;

        protected int waitCounter;
        protected int waitCounterPass = 10;




        public MainGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferHeight = SCREEN_HEIGHT;
            graphics.PreferredBackBufferWidth = SCREEN_WIDTH;
            graphics.IsFullScreen = false;
            Content.RootDirectory = "Content";
            // The gamer services component is required before Guide, SignedInGamer and the
            // marketplace calls can be used.
            Components.Add(new GamerServicesComponent(this));
            StateManager.CurrentState = StateManager.GameStates.GUISTATE;
            mainState = new MainState(this);
            advanceLevelState = new AdvanceLevelState(this);
            controlsState = new ControlsState(this);
            storyState = new StoryState(this);
            buyState = new BuyState(this);
            highscoreState = new HighscoreState(this);
            EasyStorage.EasyStorageSettings.SetSupportedLanguages(EasyStorage.Language.English);
            // Sign-in events are raised by gamer services; the sign-out handler pauses play when
            // the active player leaves.
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignInHandler);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignOutHandler);
            guiState = new GUIState(this);
            
        }


        /// <summary>
        /// Records when the state changed and re-initialises the main state on each entry into it.
        /// LastState is updated every call, so init runs once per transition.
        /// </summary>
        public void StateChangeAlert()
        {
            if (StateManager.CurrentState != StateManager.LastState)
            {
                // Needs gameTime, which is only set in Update, so this must not run before the
                // first update.
                StateManager.TimeOfStateChange = (float)gameTime.TotalGameTime.TotalSeconds;
                if (StateManager.CurrentState == StateManager.GameStates.MAINSTATE)
                {
                    mainState.init();
                }
            }
            StateManager.LastState = StateManager.CurrentState;
        }

        public Vector2 getScreenSize()
        {
            return new Vector2(SCREEN_WIDTH, SCREEN_HEIGHT);
        }

        public void resetMainState(bool full)
        {
            mainState.resetMainState(full);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        protected int myInitBcMicrosoftSucks()
        {
            guiState.init();
            return 1;
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            SoundEngine.LoadContent(Content);

            mainState.LoadContent();
            advanceLevelState.LoadContent();
            guiState.LoadContent();
            storyState.LoadContent();
            controlsState.LoadContent();
            buyState.LoadContent();
            highscoreState.LoadContent();
            // Scores are loaded after the highscore state's own content.
            highscoreState.LoadScores();

            SoundEngine.PlaySong("startup");


        }


        public void SignInHandler(object obj, SignedInEventArgs arg)
        {
            if (arg.Gamer != null)
            {
                PlayerIndex signedInPlayerIndex = arg.Gamer.PlayerIndex;
                PlayerIndex gameIndex = InputEngine.getPlayerIndex();
            }
        }

        public void SignOutHandler(object obj, SignedOutEventArgs arg)
        {
            if(arg.Gamer != null)
            {
                // Only the player on the active controller matters; other profiles signing out are
                // ignored.
                if (arg.Gamer.PlayerIndex ==  InputEngine.getPlayerIndex() )
                {
                    // if player signs out during the game, send them back to title screen
                    if (StateManager.CurrentState == StateManager.GameStates.MAINSTATE)
                    {
                        StateManager.CurrentState = StateManager.GameStates.GUISTATE;
                        GUIState.setPause();
                    }
                }
            }
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="time">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime time)
        {
            
            // Stored statically so states and objects can read the frame time through
            // MainGame.gameTime.
            gameTime = time;
            StateChangeAlert();
            StorageHandler.update(time);
            StateManager.CurrentTime = (float)gameTime.TotalGameTime.TotalSeconds;
            // Input is polled before the state update so the current frame's presses are seen.
            InputEngine.update();
            SoundEngine.update();
            if (StateManager.CurrentState == StateManager.GameStates.MAINSTATE)
            {
                mainState.update();
                // Checked after the update, so the game frame still runs on the frame the guide
                // appears, then the game pauses.
                if(Guide.IsVisible){
                    GUIState.setPause();
                    StateManager.CurrentState = StateManager.GameStates.GUISTATE; // if they open the guide, pause game
                }
            }
            else if(StateManager.CurrentState == StateManager.GameStates.LEVELADVANCEMENT)
            {
                advanceLevelState.update();
            }
            else if (StateManager.CurrentState == StateManager.GameStates.GUISTATE)
            {
                guiState.update();
            }
            else if (StateManager.CurrentState == StateManager.GameStates.STORYSTATE)
            {
                storyState.update();
            }
            else if (StateManager.CurrentState == StateManager.GameStates.CONTROLS)
            {
                controlsState.update();
            }
            else if (StateManager.CurrentState == StateManager.GameStates.PAUSESTATE)
            {
                // The pause state shares the GUI state's update and draw.
                guiState.update();
            }
            else if (StateManager.CurrentState == StateManager.GameStates.BUYSTATE)
            {
                buyState.update();
            }
            else if (StateManager.CurrentState == StateManager.GameStates.HIGHSCORESTATE)
            {
                highscoreState.update();
            }
            else if (StateManager.CurrentState == StateManager.GameStates.EXIT)
            {
                // There is no Draw branch for EXIT, so that frame draws only the cleared screen.
                this.Exit();
            }



            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            // One sprite batch covers the whole frame; state Draw methods must not call Begin or
            // End themselves.
            spriteBatch.Begin();
            if (StateManager.CurrentState == StateManager.GameStates.MAINSTATE)
            {
                mainState.Draw();
            }
            else if(StateManager.CurrentState == StateManager.GameStates.GUISTATE)
            {
                guiState.Draw();
            }
            else if (StateManager.CurrentState == StateManager.GameStates.STORYSTATE)
            {
                storyState.Draw();
            }
            else if (StateManager.CurrentState == StateManager.GameStates.LEVELADVANCEMENT)
            {
                advanceLevelState.Draw();
            }
            else if (StateManager.CurrentState == StateManager.GameStates.PAUSESTATE)
            {
                guiState.Draw();
            }
            else if (StateManager.CurrentState == StateManager.GameStates.CONTROLS)
            {
                controlsState.Draw();
            }
            else if (StateManager.CurrentState == StateManager.GameStates.BUYSTATE)
            {
                buyState.Draw();
            }
            else if (StateManager.CurrentState == StateManager.GameStates.HIGHSCORESTATE)
            {
                highscoreState.Draw();
            }
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
