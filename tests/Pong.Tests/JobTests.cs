/*
 * Drives a whole game through TestGame, one test per job, by pressing keys and pad buttons,
 * holding them for a number of frames or waiting seconds, and then reading the game's static state
 * (StateManager, Menu, MainState, Scores, SoundEngine, StorageHandler) and the files it saved.
 * Each test starts its own game with TestGame.Start, choosing trial mode and the high-score and
 * progress files it begins with, and Dispose disposes that game afterwards. TestGame.Field reads
 * private fields by reflection, such as the player ship and the explosion list. A default start is
 * a trial, so play begins at level 3.
 */
using System;
using System.Collections;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using States = Pong.StateManager.GameStates;

namespace Pong.Tests
{
    /// <summary>
    /// One test for each job of the game, in the order of JOBS.md.
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// The startup rows of a fresh start, which the menu shows again after the game is unlocked
        /// or the ending is left.
        /// </summary>
        static readonly string[] startupRows = { "New Game", "Load Game", "Controls & Credits", "High Scores", "Exit" };
        TestGame game;

        public void Dispose()
        {
            // Every test assigns game before its first step, so no null check is needed here.
            game.Dispose();
        }

        [Fact]
        public void J01_StartShowsTheTitleMenuAndLoadsTheHighScores()
        {
            // The score file is given in descending order, one score per line, and the test
            // expects it to load unchanged into Scores.Table.
            game = TestGame.Start(highScores: "90\n70\n40\n20\n10\n");
            game.Frame();

            Assert.Equal(800, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(600, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            Assert.Equal(States.GUISTATE, StateManager.CurrentState);
            Assert.Equal(startupRows, Menu.Rows);
            // Element 10 of the screen's pixels must have this colour in the title menu; J06
            // expects a different colour there on the level-advancement screen.
            Assert.Equal(new Color(0x1c, 0x2a, 0x48), game.Screen()[10]);
            Assert.Equal("startup", SoundEngine.shuffleCue.Name);
            Assert.True(SoundEngine.shuffleCue.IsPlaying);
            Assert.True(StorageHandler.sharedSaveDevice.HasValidStorageDevice);
            Assert.Equal(new[] { 90, 70, 40, 20, 10 }, Scores.Table);
        }

        [Fact]
        public void J02_MenuHighlightMovesAndWrapsAndTheReportLineLastsThreeSeconds()
        {
            game = TestGame.Start();
            // Up from the first row wraps to the last, Down wraps back to the first, and S then
            // moves down one row, so Enter picks the second row, which in a trial leads to the
            // purchase screen.
            game.Press(Keys.Up);
            game.Press(Keys.Down);
            game.Press(Keys.S);
            game.Press(Keys.Enter);
            Assert.Equal(States.BUYSTATE, StateManager.CurrentState);

            // B leaves the purchase screen before the report line is set, so the timing below
            // starts from setReportString.
            game.PressOnPad(Buttons.B);
            GUIState.setReportString("Game Saved!");
            // After 2.8 s the line is still shown and after 3.1 s it is gone, which places its
            // lifetime between those two marks at three seconds.
            game.Wait(2.8);
            Assert.Equal("Game Saved!", Menu.Report);
            game.Wait(0.3);
            Assert.Equal("", Menu.Report);
        }

        [Fact]
        public void J03_ControlsAndCreditsShowTheirTextAndReturn()
        {
            game = TestGame.Start();
            // Two rows down is "Controls & Credits"; Space selects it just as Enter does.
            game.Press(Keys.Down);
            game.Press(Keys.Down);
            game.Press(Keys.Space);
            Assert.Equal(States.CONTROLS, StateManager.CurrentState);
            Assert.Contains("Move Player Ship", Controls.Text);

            game.Press(Keys.Enter);
            Assert.Equal(States.GUISTATE, StateManager.CurrentState);
        }

        [Theory]
        [InlineData(true, 3)]
        [InlineData(false, 1)]
        public void J04_NewGameTypesTheStoryThenPlaysFromTheFirstLevelAllowed(bool trial, int level)
        {
            // A trial begins at level 3 and the full game at level 1, as the two data rows expect.
            game = TestGame.Start(trial);
            game.Press(Keys.Enter);
            Assert.Equal(States.STORYSTATE, StateManager.CurrentState);
            // After one second the story is still being typed; its shown part is read from the
            // private displayedText field.
            game.Wait(1);
            Assert.StartsWith("These past", (string)TestGame.Field(game.Story, "displayedText"));

            // Enter skips the rest of the story and starts play with the looping shuffle music.
            game.Press(Keys.Enter);
            Assert.Equal(States.MAINSTATE, StateManager.CurrentState);
            Assert.Equal(level, MainState.getLevel());
            Assert.Equal("ShuffleMusicCue", SoundEngine.shuffleCue.Name);
            Assert.True(SoundEngine.loop);
        }

        [Fact]
        public void J05_TheShipMovesAndABulletThatHitsAnEnemyScoresAndExplodes()
        {
            game = TestGame.Start();
            game.StartPlay();
            PlayerShip ship = (PlayerShip)TestGame.Field(game.Main, "playerShip");
            float x = ship.Position.X;
            // Twenty frames of Left move the ship 100 pixels, 5 per frame.
            game.Hold(20, Keys.Left);
            Assert.Equal(x - 100, ship.Position.X);

            // Fire one frame at a time for up to 600 frames until the first enemy is hit; that
            // first hit is expected to be worth 5 points.
            for (int i = 0; i < 600 && MainState.getScore() == 0; i++)
            {
                game.Hold(1, Keys.Space);
            }
            Assert.Equal(5, MainState.getScore());
            Assert.NotEmpty((IList)TestGame.Field(game.Main, "listExplosions"));
            Assert.Contains(new Color(0x40, 0xc0, 0x40), game.Screen());
        }

        [Fact]
        public void J06_ClearingALevelSavesAndGoesOnToTheNextWithTheLivesLeft()
        {
            game = TestGame.Start();
            game.StartPlay();
            // Lives are set below the starting 3 so that the next level can be seen to keep them.
            game.Lives = 2;
            game.ClearLevel();
            Assert.Equal(States.LEVELADVANCEMENT, StateManager.CurrentState);
            // Clearing level 3 saves the next level, 4, with the score, 0, one per line.
            Assert.Equal("4\n0\n", game.SavedFile(StorageHandler.fileName_game));
            Assert.Equal(new Color(0x1c, 0x48, 0x30), game.Screen()[10]);

            game.Press(Keys.Enter);
            Assert.Equal(States.MAINSTATE, StateManager.CurrentState);
            Assert.Equal(4, MainState.getLevel());
            // Level 4 places 12 ships; empty grid cells are null and are not counted.
            Assert.Equal(12, game.Enemies.Cast<EnemyShip>().Count(e => e != null));
            Assert.Equal(2, game.Lives);
        }

        [Fact]
        public void J07_ClearingLevelSevenInTrialLeadsToThePurchaseScreen()
        {
            game = TestGame.Start();
            game.StartPlay();
            // Level 7 is the last level a trial may clear before it must buy.
            MainState.setLevelNumber(7);
            game.ClearLevel();
            Assert.Equal(States.BUYSTATE, StateManager.CurrentState);
        }

        [Fact]
        public void J08_GameOverTriesAndSavesTheScoreAndShowsTheGameOverMenu()
        {
            game = TestGame.Start(highScores: "90\n70\n40\n20\n10\n");
            game.StartPlay();
            // A score of 5 is below the table's lowest entry of 10, so the saved file is rewritten
            // with the table unchanged.
            MainState.setScore(5);
            game.Lives = 0;
            game.Frame();
            // The game-over menu appears once the second has passed after the last life is gone.
            game.Wait(1);

            Assert.Equal(States.GUISTATE, StateManager.CurrentState);
            Assert.Equal(new[] { "Restart level", "Purchase Game", "Controls & Credits", "High Scores", "Exit To Menu" }, Menu.Rows);
            Assert.Equal("Game Over!", Menu.Report);
            Assert.Equal("90\n70\n40\n20\n10\n", game.SavedFile(StorageHandler.fileScoresName));

            // Enter on the first row restarts the level; losing every life again must bring back
            // the same game-over menu.
            game.Hold(1, Keys.Enter);
            game.Lives = 0;
            game.Wait(1);
            Assert.Equal(States.GUISTATE, StateManager.CurrentState);
            Assert.Equal("Restart level", Menu.Rows[0]);
        }

        [Fact]
        public void J09_PauseShowsThePauseMenuAndResumeGoesOnWithTheSameLevel()
        {
            game = TestGame.Start();
            game.StartPlay();
            EnemyShip[,] enemies = game.Enemies;
            // Escape pauses; Resume must hand back the very same enemy array, not a freshly loaded
            // level.
            game.Press(Keys.Escape);
            Assert.Equal(States.PAUSESTATE, StateManager.CurrentState);
            Assert.Equal(new[] { "Resume Game", "Controls & Credits", "Purchase Game", "High Scores", "Exit To Menu" }, Menu.Rows);

            game.Press(Keys.Enter);
            Assert.Equal(States.MAINSTATE, StateManager.CurrentState);
            Assert.Same(enemies, game.Enemies);
            Assert.Equal(3, MainState.getLevel());
        }

        [Fact]
        public void J10_RestartLevelPlaysTheSameLevelAgainFromScratch()
        {
            game = TestGame.Start();
            game.StartPlay();
            MainState.setScore(25);
            game.Lives = 0;
            game.Frame();
            // Waiting 0.6 s lets the half-second gate on state changes pass before Enter picks
            // "Restart level".
            game.Wait(0.6);

            game.Press(Keys.Enter);
            Assert.Equal(States.MAINSTATE, StateManager.CurrentState);
            Assert.Equal(3, MainState.getLevel());
            Assert.Equal(0, MainState.getScore());
            Assert.Equal(3, game.Lives);
            // Restarting rebuilds every wall, so none of them is left null.
            Assert.All((Wall[])TestGame.Field(game.Main, "walls"), Assert.NotNull);
        }

        [Fact]
        public void J11_ExitToMenuGoesBackToLevelOneAndTheStartupMenu()
        {
            game = TestGame.Start();
            game.StartPlay();
            game.Press(Keys.P);
            // From the pause menu's first row, Up wraps to "Exit To Menu".
            game.Press(Keys.Up);
            game.Press(Keys.Enter);

            Assert.Equal(1, MainState.getLevel());
            // Going back from play in a trial shows the startup rows with "Purchase Game" in
            // second place, unlike a fresh start.
            Assert.Equal(new[] { "New Game", "Purchase Game", "Controls & Credits", "High Scores", "Exit" }, Menu.Rows);
            Assert.Equal("startup", SoundEngine.shuffleCue.Name);
            Assert.False(SoundEngine.loop);
        }

        [Fact]
        public void J12_SaveWritesTheLevelAndScore()
        {
            game = TestGame.Start(trial: false);
            game.StartPlay();
            MainState.setScore(35);
            game.Press(Keys.Escape);
            // In the full game the third pause row is "Save".
            game.Press(Keys.Down);
            game.Press(Keys.Down);
            // The first save is made to fail as if no device had been chosen, so the menu asks for
            // a retry; the second Enter then saves.
            StorageHandler.failedToSelectDevice = true;
            game.Press(Keys.Enter);
            Assert.Equal("Please try saving again", Menu.Report);

            game.Press(Keys.Enter);
            // The save holds the level, then the score: level 1 and score 35.
            Assert.Equal("1\n35\n", game.SavedFile(StorageHandler.fileName_game));
            Assert.Equal("Game Saved!", Menu.Report);
        }

        [Fact]
        public void J13_LoadGamePlaysOnFromTheSavedLevelAndScore()
        {
            // The progress file holds level 5 and score 120, which Load Game must restore.
            game = TestGame.Start(trial: false, progress: "5\n120\n");
            game.Press(Keys.Down);
            game.Press(Keys.Enter);

            Assert.Equal(States.MAINSTATE, StateManager.CurrentState);
            Assert.Equal(5, MainState.getLevel());
            Assert.Equal(120, MainState.getScore());
            Assert.Equal(18, game.Enemies.Cast<EnemyShip>().Count(e => e != null));
        }

        [Fact]
        public void J14_HighScoresShowTheSavedTable()
        {
            game = TestGame.Start(trial: false, highScores: "90\n70\n40\n20\n10\n");
            // Two presses of Up from the first row wrap to "Exit" and then reach "High Scores".
            game.Press(Keys.Up);
            game.Press(Keys.Up);
            game.Press(Keys.Enter);

            Assert.Equal(States.HIGHSCORESTATE, StateManager.CurrentState);
            Assert.Equal(new[] { 90, 70, 40, 20, 10 }, Scores.Table);
            game.Press(Keys.Enter);
            Assert.Equal(States.GUISTATE, StateManager.CurrentState);
        }

        [Fact]
        public void J15_PurchaseAsksForSignInThenBuysWithAGamerAllowedTo()
        {
            game = TestGame.Start();
            game.Press(Keys.Down);
            game.Press(Keys.Enter);
            Assert.Equal(States.BUYSTATE, StateManager.CurrentState);
            // With nobody signed in, A leaves the game on the purchase screen.
            game.PressOnPad(Buttons.A);
            Assert.Equal(States.BUYSTATE, StateManager.CurrentState);
            game.PressOnPad(Buttons.B);
            Assert.Equal(States.GUISTATE, StateManager.CurrentState);

            game.Press(Keys.Enter);
            SignedInGamer gamer = new SignedInGamer();
            gamer.Privileges.AllowPurchaseContent = true;
            // Putting a gamer in slot One signs it in; its privilege to buy content lets A unlock
            // the full game.
            SignedInGamer.SignedInGamers[PlayerIndex.One] = gamer;
            game.PressOnPad(Buttons.A);
            Assert.Equal(States.GUISTATE, StateManager.CurrentState);
            Assert.Equal(startupRows, Menu.Rows);
            Assert.Equal("Full game \nnow unlocked!", Menu.Report);
        }

        [Fact]
        public void J16_ClearingTheLastLevelShowsTheEndingThenTheMenu()
        {
            game = TestGame.Start(trial: false);
            game.StartPlay();
            // Level 20 is the last level, so clearing it shows the congratulations text on the
            // controls screen instead of a next level.
            MainState.setLevelNumber(20);
            game.ClearLevel();
            Assert.Equal(States.CONTROLS, StateManager.CurrentState);
            Assert.StartsWith("Congratulations!", Controls.Text);

            game.Press(Keys.Enter);
            Assert.Equal(States.GUISTATE, StateManager.CurrentState);
            Assert.Equal(startupRows, Menu.Rows);
            Assert.Equal("startup", SoundEngine.shuffleCue.Name);
        }

        [Fact]
        public void J17_ExitClosesTheProgram()
        {
            game = TestGame.Start();
            bool exited = false;
            game.Exiting += (sender, args) => exited = true;
            game.Press(Keys.Up);
            game.Press(Keys.Enter);
            // Choosing Exit only sets the state; the program exits on the next frame, when the
            // Exiting event is raised.
            Assert.Equal(States.EXIT, StateManager.CurrentState);

            game.RunOneFrame();
            Assert.True(exited);
        }
    }
}
