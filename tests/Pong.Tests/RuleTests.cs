/*
 * Checks one rule at a time beneath the jobs: the half-second gate on state changes, pressed
 * versus held input, the high-score table, level files, enemy hits and movement, paddles, the
 * power meter, particles and explosions, storage and the pause triggers. Some tests drive a full
 * TestGame; others set static fields of StateManager, InputEngine or MainGame directly, or build
 * one object and call it without a game. At sets the game clock that time-based code reads, so a
 * test can jump to any moment without running frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using States = Pong.StateManager.GameStates;

namespace Pong.Tests
{
    /// <summary>
    /// The rules that the jobs rest on.
    /// </summary>
    public class RuleTests : IDisposable
    {
        /// <summary>
        /// Left null by the tests that need no running game, which is why Dispose checks it.
        /// </summary>
        TestGame game;

        public void Dispose()
        {
            game?.Dispose();
        }

        static void At(double seconds)
        {
            // The total time is the chosen moment and each frame is 1/60 s long.
            MainGame.gameTime = new GameTime(TimeSpan.FromSeconds(seconds), TimeSpan.FromSeconds(1.0 / 60));
        }

        [Fact]
        public void StateManager_TakesNoChangeWithinHalfASecondButTheFirstOutOfTheIntro()
        {
            // Starting from the intro at time 0, a change at 0.1 s is taken even though it comes
            // within half a second.
            StateManager.m_curretState = States.INTROSTATE;
            StateManager.m_timeOfLastChange = 0;
            StateManager.CurrentTime = 0.1f;
            StateManager.CurrentState = States.GUISTATE;
            Assert.Equal(States.GUISTATE, StateManager.CurrentState);

            // At 0.5 s, 0.4 s after the last change, the request is ignored; at 0.7 s, 0.6 s
            // after, it is taken and GUISTATE becomes the last state.
            StateManager.CurrentTime = 0.5f;
            StateManager.CurrentState = States.STORYSTATE;
            Assert.Equal(States.GUISTATE, StateManager.CurrentState);

            StateManager.CurrentTime = 0.7f;
            StateManager.CurrentState = States.STORYSTATE;
            Assert.Equal(States.STORYSTATE, StateManager.CurrentState);
            Assert.Equal(States.GUISTATE, StateManager.LastState);
        }

        [Fact]
        public void InputEngine_PressedIsTheFirstFrameDownAndHeldIsEveryFrame()
        {
            // The last state change is five seconds back, well past the fifth-of-a-second blackout
            // tested next, so input is read.
            StateManager.CurrentTime = 10;
            StateManager.TimeOfStateChange = 5;
            InputEngine.m_lastKeyState = new KeyboardState();
            InputEngine.m_currentKeyState = new KeyboardState(Keys.Space);
            InputEngine.m_selectLastControllerState = TestGame.Pad();
            InputEngine.m_selectCurrentControllerState = TestGame.Pad(Buttons.Start);
            // Space newly down counts as both a press and a hold, and Start newly down on the pad
            // counts as pause.
            Assert.True(InputEngine.isInputActionPressedDown());
            Assert.True(InputEngine.isInputDownAction());
            Assert.True(InputEngine.isPausedPressed());

            // Once last and current states match, the key is held but no longer newly pressed.
            InputEngine.m_lastKeyState = InputEngine.m_currentKeyState;
            InputEngine.m_selectLastControllerState = InputEngine.m_selectCurrentControllerState;
            Assert.False(InputEngine.isInputActionPressedDown());
            Assert.False(InputEngine.isPausedPressed());
            Assert.True(InputEngine.isInputDownAction());
        }

        [Fact]
        public void InputEngine_ReadsNothingForAFifthOfASecondAfterAStateChange()
        {
            game = TestGame.Start();
            // Enter on the title menu moves to the story; the two idle frames after it are still
            // inside the fifth of a second in which input is ignored.
            game.Hold(1, Keys.Enter);
            Assert.Equal(States.STORYSTATE, StateManager.CurrentState);
            game.Hold(2);
            game.Hold(1, Keys.Enter);
            Assert.False(InputEngine.isInputActionPressedDown());

            // After 0.2 s the blackout is over and Enter reads as pressed again.
            game.Wait(0.2);
            game.Hold(1, Keys.Enter);
            Assert.True(InputEngine.isInputActionPressedDown());
        }

        [Fact]
        public void HighScores_AScoreTakesItsPlaceBelowAnEqualOneAndTheTableIsSaved()
        {
            game = TestGame.Start();
            HighscoreState.setScores(new[] { 90, 70, 40, 20, 10 });
            // 50 goes in after 70, giving 90,70,50,40,20; the second 40 goes below the existing 40
            // and pushes 20 out; 20 is then below the lowest 40 and changes nothing.
            HighscoreState.tryHighScore(50, game);
            HighscoreState.tryHighScore(40, game);
            HighscoreState.tryHighScore(20, game);

            Assert.Equal(new[] { 90, 70, 50, 40, 40 }, Scores.Table);
            Assert.Equal("90\n70\n50\n40\n40\n", game.SavedFile(StorageHandler.fileScoresName));
        }

        [Fact]
        public void LevelLoader_PlacesAShipForEachCharacterOnAGridAndFailsOnAMissingFile()
        {
            game = TestGame.Start();
            Assert.True(LevelLoader.LoadLevel(game, 2));
            LevelLoader.Level level = LevelLoader.getCurrentLevel();
            EnemyShip[,] ships = level.getShips();
            // Level 2 asks for ball speeds from 3 to 5.
            Assert.Equal(3, level.MinBallSpeed);
            Assert.Equal(5, level.MaxBallSpeed);
            // The grid is 2 rows by 6 columns, and cell [1,1] has no ship.
            Assert.Equal(new[] { 2, 6 }, new[] { ships.GetLength(0), ships.GetLength(1) });
            Assert.Null(ships[1, 1]);
            Assert.Equal(new Vector2(100, 60), ships[0, 0].Position);
            // Cells are 55 pixels apart from (100, 60): row 1, column 2 gives (100 + 2 * 55, 60 +
            // 55) = (210, 115).
            Assert.Equal(new Vector2(210, 115), ships[1, 2].Position);

            Assert.True(LevelLoader.LoadLevel(game, 15));
            ships = LevelLoader.getCurrentLevel().getShips();
            // Reads the private ship type of the first column in each of the first four rows of
            // level 15.
            Assert.Equal(new[] { 3, 2, 1, 1 }, Enumerable.Range(0, 4).Select(row => (int)TestGame.Field(ships[row, 0], "m_type")));

            // There is no level 21: loading fails and the current level keeps its ships.
            Assert.False(LevelLoader.LoadLevel(game, 21));
            Assert.Same(ships, LevelLoader.getCurrentLevel().getShips());
        }

        [Theory]
        [InlineData(1, 1)]
        [InlineData(2, 2)]
        [InlineData(3, 4)]
        public void EnemyShip_TakesTheHitsOfItsType(int type, int hits)
        {
            game = TestGame.Start();
            EnemyShip ship = new EnemyShip(game, Vector2.Zero, new Rectangle(0, 0, 45, 45), 4, type);
            // takeDamage returns true while the ship survives, so a ship of this type survives
            // hits - 1 calls and falls on the last; type 3 needs 4 hits.
            for (int i = 1; i < hits; i++)
            {
                Assert.True(ship.takeDamage());
            }
            Assert.False(ship.takeDamage());
        }

        [Fact]
        public void EnemyLogic_CheckCollisionHitsOneShipAndRemovesItOnceDestroyed()
        {
            game = TestGame.Start();
            EnemyLogicClass logic = new EnemyLogicClass(game);
            EnemyShip strong = new EnemyShip(game, new Vector2(100, 60), new Rectangle(0, 0, 45, 45), 1, 2);
            logic.Ships = new EnemyShip[,] { { strong, null } };

            // A rectangle at x 200 misses the 45-pixel ship at x 100 and gives Vector2.Zero.
            Assert.Equal(Vector2.Zero, logic.CheckCollision(new Rectangle(200, 60, 10, 10), true));
            // With the flag false the hit is reported at the ship's position but deals no damage,
            // since the type-2 ship then survives one damaging hit and falls to the second.
            Assert.Equal(new Vector2(100, 60), logic.CheckCollision(new Rectangle(120, 80, 10, 10), false));
            Assert.Equal(new Vector2(100, 60), logic.CheckCollision(new Rectangle(120, 80, 10, 10), true));
            Assert.Same(strong, logic.Ships[0, 0]);
            logic.CheckCollision(new Rectangle(120, 80, 10, 10), true);
            Assert.Null(logic.Ships[0, 0]);
        }

        [Fact]
        public void EnemyBlock_MovesTurnsAndDropsAtTheEdgesAndShoots()
        {
            game = TestGame.Start();
            game.StartPlay();
            game.Lives = 99;
            EnemyShip first = game.Enemies[0, 0];
            float y = first.Position.Y;
            bool shot = false;
            // Over 360 frames the block must move and turn within x 80 to 675 (720 minus the ship
            // width of 45), drop at least once and fire a shot.
            for (int i = 0; i < 360; i++)
            {
                game.Frame();
                shot |= game.Enemies.Cast<EnemyShip>().Any(e => e != null && e.Bullet != null);
            }

            Assert.All(game.Enemies.Cast<EnemyShip>().Where(e => e != null), e => Assert.InRange(e.Position.X, 80, 720 - 45));
            Assert.True(first.Position.Y > y);
            Assert.True(shot);
        }

        [Fact]
        public void EnemyBlock_ShootsFromTheLastRowAndColumn()
        {
            game = TestGame.Start();
            EnemyLogicClass logic = new EnemyLogicClass(game);
            // Every test ship is a type-1 ship at the same place; only their grid cells differ.
            EnemyShip Ship() => new EnemyShip(game, new Vector2(300, 60), new Rectangle(0, 0, 45, 45), 1, 1);
            // Cell [0,0] is empty, so the last row and last column are the only ones holding
            // ships.
            EnemyShip[,] ships = { { null, Ship() }, { Ship(), Ship() } };
            logic.Ships = ships;
            // Sets the game clock to one second before the update that is to fire.
            At(1);
            logic.update();
            Assert.Contains(ships.Cast<EnemyShip>(), e => e != null && e.Bullet != null);
        }

        [Fact]
        public void EnemyShots_CostALifeAndFreezeTheShipOrDamageAWall()
        {
            game = TestGame.Start();
            game.StartPlay();
            EnemyShip shooter = game.Enemies[0, 0];
            PlayerShip ship = (PlayerShip)TestGame.Field(game.Main, "playerShip");
            shooter.Shoot();
            // Putting the bullet onto the player ship makes the next frame count the hit: one of
            // three lives lost and the ship frozen.
            shooter.Bullet.Position = ship.Position;
            game.Frame();
            Assert.Equal(2, game.Lives);
            Assert.True((bool)TestGame.Field(game.Main, "shipFreeze"));

            Wall wall = ((Wall[])TestGame.Field(game.Main, "walls"))[0];
            shooter.Shoot();
            // A hit on the first wall takes one point from its health, leaving 2.
            shooter.Bullet.Position = wall.Position;
            game.Frame();
            Assert.Equal(2, wall.Health);
        }

        [Fact]
        public void Paddles_BothReturnTheBall()
        {
            game = TestGame.Start();
            game.StartPlay();
            Ball ball = (Ball)TestGame.Field(game.Main, "m_ball");
            Panel left = (Panel)TestGame.Field(game.Main, "playerOne");
            game.Lives = 99;
            // The ball is placed just in front of the left paddle, at its height plus 50, moving
            // left at 4 pixels a frame.
            ball.Position = new Vector2(75, left.Position.Y + 50);
            ball.moveVector = new Vector2(-4, 0);
            game.Wait(0.2);
            Assert.True(ball.moveVector.X > 0);

            // Once returned, the ball must reach the other paddle and come back within 300 frames.
            for (int i = 0; i < 300 && ball.moveVector.X > 0; i++)
            {
                game.Frame();
            }
            Assert.True(ball.moveVector.X < 0);
        }

        [Fact]
        public void LostBall_EmptiesThePowerMeterAndFreezesTheShipForTwoSeconds()
        {
            game = TestGame.Start();
            game.StartPlay();
            Ball ball = (Ball)TestGame.Field(game.Main, "m_ball");
            PlayerShip ship = (PlayerShip)TestGame.Field(game.Main, "playerShip");
            PowerMeter meter = (PowerMeter)TestGame.Field(game.Main, "powerMeter");
            // Two seconds of play let the power meter fill somewhat before the ball is lost off
            // the left edge.
            game.Wait(2);
            ball.Position = new Vector2(-1, 300);
            float x = ship.Position.X;
            // For 100 frames Left does nothing: the meter is empty and the ship frozen; the 30
            // frames after that move it again.
            game.Hold(100, Keys.Left);
            Assert.Equal(0, (int)TestGame.Field(meter, "m_power"));
            Assert.Equal(x, ship.Position.X);

            game.Hold(30, Keys.Left);
            Assert.True(ship.Position.X < x);
        }

        [Fact]
        public void PowerMeter_FillsInTwentySecondsAndGrantsRapidFireForFour()
        {
            game = TestGame.Start();
            PowerMeter meter = new PowerMeter(game);
            for (int second = 1; second <= 20; second++)
            {
                // Calls are spaced 1.01 s apart, so the twentieth comes at 20.2 s, and the meter
                // is then full and grants rapid fire.
                At(second * 1.01);
                meter.Update(false);
            }
            Assert.Equal(PowerMeter.Powerups.RAPIDFIRE, meter.Reward());

            // Rapid fire still holds 3.9 s later and has ended 4.1 s later, so it lasts four
            // seconds.
            At(20.2 + 3.9);
            meter.Update(false);
            Assert.Equal(PowerMeter.Powerups.RAPIDFIRE, meter.Reward());
            At(20.2 + 4.1);
            meter.Update(false);
            Assert.Equal(PowerMeter.Powerups.NONE, meter.Reward());
        }

        [Fact]
        public void RapidFire_RaisesTheShotsInPlayUntilTheRewardEnds()
        {
            game = TestGame.Start();
            game.StartPlay();
            // A full meter of 100 grants rapid fire on the next frame, raising the shots allowed
            // from 3 to 20 until it ends.
            TestGame.SetField(TestGame.Field(game.Main, "powerMeter"), "m_power", 100);
            game.Frame();
            Assert.Equal(20, (int)TestGame.Field(game.Main, "maxBullets"));
            game.Wait(4.1);
            Assert.Equal(3, (int)TestGame.Field(game.Main, "maxBullets"));
        }

        [Fact]
        public void Particle_MovesAndExpiresOnlyOnceItsAgePassesItsLifeTime()
        {
            Particle2D particle = new Particle2D { IsActive = true, LifeTime = 2, Movement = new Vector2(10, 0) };
            // Two one-second updates bring the age to exactly the lifetime of 2, which still
            // leaves the particle active at (20, 0); 0.1 s more ends it.
            particle.Update(1);
            particle.Update(1);
            Assert.True(particle.IsActive);
            Assert.Equal(new Vector2(20, 0), particle.Position);
            particle.Update(0.1f);
            Assert.False(particle.IsActive);

            // A particle whose LifeTime is never set is expected to stay active however long it
            // runs.
            Particle2D forever = new Particle2D { IsActive = true };
            forever.Update(100);
            Assert.True(forever.IsActive);
        }

        [Fact]
        public void Emitter_KeepsNoMoreThanMaxParticlesAliveAndAppliesItsEnabledModifiers()
        {
            // A 1000-particle pool with at most 12 alive and 5 emitted per update; the emitter
            // rectangle has no size, so every new particle is expected to start at (100, 100) +
            // (20, 20).
            Emitter2D emitter = new Emitter2D(1000L)
            {
                ParticlesPerUpdate = 5,
                MaxParticles = 12,
                EmitterRect = new Rectangle(20, 20, 0, 0),
                RangeColor = RangedVector4.FromColors(Color.Orange, Color.Yellow),
                Position = new Vector2(100, 100)
            };
            Modifier2D gravity = new Modifier2DGravity(10000);
            emitter.AddModifier(gravity);
            Particle2D[] particles = (Particle2D[])TestGame.Field(emitter, "m_Particles");

            // The first update finds no live particles and emits 5; the second applies gravity to
            // those 5 and emits 5 more, making 10.
            emitter.Update(0.01f);
            Assert.Equal(5, particles.Count(p => p.IsActive));
            Assert.All(particles.Take(5), p => Assert.Equal(new Vector2(120, 120), p.Position));
            emitter.Update(0.1f);
            Assert.All(particles.Take(5), p => Assert.True(p.Movement.Y > 500));
            // The third update may emit only 2 before reaching 12 alive; the default lifetime of
            // one second has not run out after 0.21 s.
            emitter.Update(0.01f);
            Assert.Equal(12, particles.Count(p => p.IsActive));

            gravity.Enabled = false;
            Vector2[] movements = particles.Take(12).Select(p => p.Movement).ToArray();
            // With gravity disabled, Update skips it, and with 12 alive no particle is emitted, so
            // the first 12 movements stay as they were.
            emitter.Update(0.1f);
            Assert.Equal(movements, particles.Take(12).Select(p => p.Movement));
        }

        [Fact]
        public void Explosion_EndsAfterNineSecondsAndLeavesPlay()
        {
            game = TestGame.Start();
            game.StartPlay();
            game.Lives = 99;
            // Calls the private enemyExplosion method to add one explosion at (300, 100).
            typeof(MainState).GetMethod("enemyExplosion", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(game.Main, new object[] { new Vector2(300, 100) });
            List<ExplosionEmitter> explosions = (List<ExplosionEmitter>)TestGame.Field(game.Main, "listExplosions");
            ExplosionEmitter explosion = explosions.Last();
            // The explosion is still listed at 8.9 s and removed by 9.1 s.
            game.Wait(8.9);
            Assert.Contains(explosion, explosions);
            game.Wait(0.2);
            Assert.DoesNotContain(explosion, explosions);
        }

        [Fact]
        public void Storage_ASaveIsLoadedBack()
        {
            game = TestGame.Start(trial: false);
            StorageHandler.SaveGame(6, 80, game);
            StorageHandler.LoadGame(game);

            Assert.Equal(6, MainState.getLevel());
            Assert.Equal(80, MainState.getScore());
        }

        [Fact]
        public void Storage_WithNoValidDeviceSelectsOneAndAsksToSaveAgain()
        {
            game = TestGame.Start();
            // A new device has no valid storage yet, so the save only asks to try again and the
            // device is selected on the next frame's Update.
            StorageHandler.sharedSaveDevice = new EasyStorage.SharedSaveDevice();
            StorageHandler.SaveGame(6, 80, game);
            Assert.Equal("Please try saving again", Menu.Report);

            game.Frame();
            StorageHandler.SaveGame(6, 80, game);
            Assert.Equal("6\n80\n", game.SavedFile(StorageHandler.fileName_game));
        }

        [Fact]
        public void Storage_AFailedPromptIsRetriedWithOneDeviceInPlay()
        {
            game = TestGame.Start();
            // After a failed selection the retry must still leave a single SharedSaveDevice among
            // the game's components.
            StorageHandler.failedToSelectDevice = true;
            StorageHandler.SaveGame(6, 80, game);
            game.Frame();
            StorageHandler.SaveGame(6, 80, game);

            Assert.Equal("6\n80\n", game.SavedFile(StorageHandler.fileName_game));
            Assert.Single(game.Components.OfType<EasyStorage.SharedSaveDevice>());
        }

        [Fact]
        public void Pause_WhenTheControllerIsDisconnectedButNotWhenThereIsNone()
        {
            game = TestGame.Start();
            // With no pad connected when play starts, play goes on; only a pad that was connected
            // and is then lost pauses.
            game.PadConnected = false;
            game.StartPlay();
            Assert.Equal(States.MAINSTATE, StateManager.CurrentState);

            game.PadConnected = true;
            game.Frame();
            game.PadConnected = false;
            game.Frame();
            Assert.Equal(States.PAUSESTATE, StateManager.CurrentState);
        }

        [Fact]
        public void Pause_WhenThePlayerSignsOut()
        {
            game = TestGame.Start();
            SignedInGamer.SignedInGamers[PlayerIndex.One] = new SignedInGamer();
            game.StartPlay();
            // Emptying the slot raises SignedOut at once, and the pause menu is up without another
            // frame.
            SignedInGamer.SignedInGamers[PlayerIndex.One] = null;
            Assert.Equal(States.GUISTATE, StateManager.CurrentState);
            Assert.Equal("Resume Game", Menu.Rows[0]);
        }

        [Fact]
        public void Pause_WhenTheSaveDeviceIsRemovedThenANewOneIsSelected()
        {
            game = TestGame.Start();
            game.StartPlay();
            // Deleting the save folder makes the device's next Update report it removed; the
            // following frame selects a device again, which the device does only after
            // PromptForDevice.
            System.IO.Directory.Delete(game.SaveFolder, true);
            game.Frame();
            Assert.Equal(States.GUISTATE, StateManager.CurrentState);
            Assert.StartsWith("Storage Removed", Menu.Report);

            game.Frame();
            Assert.True(StorageHandler.sharedSaveDevice.HasValidStorageDevice);
            Assert.StartsWith("Different storage", Menu.Report);
        }

        [Theory]
        [InlineData(true, "Purchase Game")]
        [InlineData(false, "Save")]
        public void Menu_OffersPurchaseInTrialWhereTheFullGameSaves(bool trial, string row)
        {
            game = TestGame.Start(trial);
            // The third pause row and the second game-over row offer purchase in a trial and
            // saving in the full game.
            GUIState.setPause();
            Assert.Equal(row, Menu.Rows[2]);
            GUIState.setGameOver();
            Assert.Equal(row, Menu.Rows[1]);
            GUIState.setStartup();
            Assert.Equal(trial ? "Purchase Game" : "Load Game", Menu.Rows[1]);
        }
    }
}
