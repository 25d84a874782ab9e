using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using EasyStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Pong.Tests
{
    /// <summary>
    /// The real MainGame, started as Program.Main starts it, with a save folder of its own, then
    /// run one frame at a time through its own Update. The keys a test holds stand in for the
    /// keyboard, and a connected pad with nothing pressed stands in for the controller unless a
    /// test unplugs it.
    /// </summary>
    public class TestGame : MainGame
    {
        static readonly TimeSpan frameTime = TimeSpan.FromSeconds(1.0 / 60);
        public readonly List<Keys> HeldKeys = new List<Keys>();
        public bool PadConnected = true;
        public string SaveFolder;
        TimeSpan total = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Puts the game's static state back as a fresh process has it, with the given save files
        /// on the save device, then builds the game and runs its first frame: Initialize,
        /// LoadContent, Update and Draw.
        /// </summary>
        public static TestGame Start(bool trial = true, string highScores = null, string progress = null)
        {
            StateManager.m_curretState = StateManager.GameStates.INTROSTATE;
            StateManager.m_lastState = StateManager.GameStates.INTROSTATE;
            StateManager.m_currentTime = 0;
            StateManager.m_lastStateChange = 0;
            StateManager.m_timeOfLastChange = 0;
            MainState.setLevelNumber(1);
            MainState.setScore(0);
            ControlsState.setType(1);
            Menu.ClearReport();
            SoundEngine.loop = false;
            StorageHandler.sharedSaveDevice = new SharedSaveDevice();
            StorageHandler.failedToSelectDevice = false;
            StorageHandler.deviceRemoved = false;
            StorageHandler.loadedLevel = 1;
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                SignedInGamer.SignedInGamers[i] = null;
            }
            Guide.IsTrialMode = trial;
            SharedSaveDevice.RootFolder = Path.Combine(Path.GetTempPath(), "pong-tests", Guid.NewGuid().ToString());
            string container = Path.Combine(SharedSaveDevice.RootFolder, StorageHandler.containerName);
            Directory.CreateDirectory(container);
            if (highScores != null)
            {
                File.WriteAllText(Path.Combine(container, StorageHandler.fileScoresName), highScores);
            }
            if (progress != null)
            {
                File.WriteAllText(Path.Combine(container, StorageHandler.fileName_game), progress);
            }

            TestGame game = new TestGame();
            game.SaveFolder = SharedSaveDevice.RootFolder;
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { game.HeldKeys });
            game.RunOneFrame();
            return game;
        }

        public MainState Main { get { return mainState; } }
        public StoryState Story { get { return storyState; } }

        public EnemyShip[,] Enemies
        {
            get { return ((EnemyLogicClass)Field(mainState, "enemyLogic")).Ships; }
        }

        public int Lives
        {
            get { return (int)Field(mainState, "lives"); }
            set { SetField(mainState, "lives", value); }
        }

        /// <summary>
        /// Plays on from the story screen after choosing New Game.
        /// </summary>
        public void StartPlay()
        {
            Press(Keys.Enter);
            Press(Keys.Enter);
        }

        /// <summary>
        /// Shoots down every enemy of the level at once, then plays on for as long as a player
        /// takes to react.
        /// </summary>
        public void ClearLevel()
        {
            Array.Clear(Enemies);
            Wait(0.6);
        }

        public static GamePadState Pad(params Buttons[] buttons)
        {
            return new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons);
        }

        public string SavedFile(string name)
        {
            return File.ReadAllText(Path.Combine(SaveFolder, StorageHandler.containerName, name));
        }

        /// <summary>
        /// One frame of MainGame.Update, at 60 frames a second.
        /// </summary>
        public void Frame()
        {
            if (PadConnected)
            {
                InputEngine.m_selectCurrentControllerState = Pad();
            }
            total += frameTime;
            Update(new GameTime(total, frameTime));
        }

        public void Wait(double seconds)
        {
            for (int i = 0; i < seconds * 60; i++)
            {
                Frame();
            }
        }

        public void Hold(int frames, params Keys[] keys)
        {
            HeldKeys.AddRange(keys);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
            HeldKeys.Clear();
        }

        /// <summary>
        /// Holds the keys for one frame, then lets go and waits out the half second in which the
        /// state manager takes no new change.
        /// </summary>
        public void Press(params Keys[] keys)
        {
            Hold(1, keys);
            Wait(0.6);
        }

        /// <summary>
        /// The purchase screen reads only the pad, which no device here can press: the pad is set
        /// as InputEngine.update leaves it, and the state's update runs as MainGame.Update runs it.
        /// </summary>
        public void PressOnPad(Buttons button)
        {
            InputEngine.m_selectLastControllerState = Pad();
            InputEngine.m_selectCurrentControllerState = Pad(button);
            buyState.update();
            Wait(0.6);
        }

        /// <summary>
        /// What Draw puts on the screen.
        /// </summary>
        public Color[] Screen()
        {
            using (RenderTarget2D target = new RenderTarget2D(GraphicsDevice, SCREEN_WIDTH, SCREEN_HEIGHT))
            {
                GraphicsDevice.SetRenderTarget(target);
                Draw(new GameTime(total, frameTime));
                GraphicsDevice.SetRenderTarget(null);
                Color[] pixels = new Color[SCREEN_WIDTH * SCREEN_HEIGHT];
                target.GetData(pixels);
                return pixels;
            }
        }

        public static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        public static void SetField(object owner, string name, object value)
        {
            owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(owner, value);
        }

        /// <summary>
        /// MonoGame shuts OpenAL down with a game but leaves it marked as started, so the next
        /// game's sounds would find no device: it is marked as not started.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            FieldInfo soundState = typeof(Microsoft.Xna.Framework.Audio.SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static);
            soundState.SetValue(null, Enum.ToObject(soundState.FieldType, 0));
            if (Directory.Exists(SaveFolder))
            {
                Directory.Delete(SaveFolder, true);
            }
        }
    }

    /// <summary>
    /// Reads the menu's rows and report line, which GUIState keeps in protected statics.
    /// </summary>
    public class Menu : GUIState
    {
        private Menu() : base(null) { }

        public static string[] Rows { get { return Array.ConvertAll(buttons, b => b.Text); } }
        public static string Report { get { return reportInformation; } }

        public static void ClearReport()
        {
            reportInformation = "";
            timeOfReportNotice = 0;
        }
    }

    public class Controls : ControlsState
    {
        private Controls() : base(null) { }

        public static string Text { get { return controlsStr; } }
    }

    public class Scores : HighscoreState
    {
        private Scores() : base(null) { }

        public static int[] Table { get { return scores; } }
    }
}
