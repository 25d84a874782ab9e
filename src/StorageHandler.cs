/*
 * Keeps save and high-score data on an EasyStorage SharedSaveDevice registered as a game
 * component, with all status held in static flags. SaveGame, SaveHighScores, LoadGame and
 * LoadHighScores only touch storage when no selection has failed, the device reports valid storage
 * and none was removed; otherwise they prompt for a new device and return without retrying. Device
 * events feed back in: a selection loads the high scores, and a disconnect pauses a running game
 * and prompts again. The game file holds the level then the score on two lines, and the score file
 * holds one score per line.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using EasyStorage;

/// <summary>
/// This class is the core of the storage class. This class is the only one that the game will access to keep track of the storage. The game included, 1.Save, 2.Load, 3.Event handler when detecting a new storage device, and remove the container.
/// </summary>
namespace Pong
{
    public static class StorageHandler
    {
        /// <summary>
        /// Save and Load go through this reference while the guards test sharedSaveDevice; it is
        /// assigned only after a prompt call returns without throwing.
        /// </summary>
        public static ISaveDevice SaveDevice = null;
        public static string fileName_game = "CurrentGameStatus.sav";
        public static string fileScoresName = "HighScoreStatus.sav";
        public static string containerName = "Insanity_Take2SaveData";
        /// <summary>
        /// Starts at 1 and keeps the last loaded level; LoadGame returns it even when nothing was
        /// loaded.
        /// </summary>
        public static int loadedLevel = 1;
        public static bool ranOnSelect = false;
        public static bool levelSelected = false;
        public static bool deviceSelected = false;
        public static bool failedToSelectDevice = false;
        public static bool deviceRemoved = false;
        public static SharedSaveDevice sharedSaveDevice = new SharedSaveDevice();

        /// <summary>
        /// Runs from the DeviceSelected event; high scores are read at once when the device is
        /// usable, so the table fills without a separate load call.
        /// </summary>
        public static void DeviceSelected()
        {
            deviceSelected = true;
            if (deviceRemoved)
            {
                deviceRemoved = false;
                GUIState.setReportString("Different storage\ndevice selected");
            }

            if (failedToSelectDevice == false && sharedSaveDevice.HasValidStorageDevice == true)
            {
                LoadHigh();
            }
        }

        public static void DeviceRemoved(MainGame game)
        {
            // Only a running game is paused and sent to the GUI; if StateManager ignores the
            // switch because of its delay, the pause and message are still set.
            if (StateManager.CurrentState == StateManager.GameStates.MAINSTATE)
            {
                GUIState.setPause();
                StateManager.CurrentState = StateManager.GameStates.GUISTATE;
                GUIState.setReportString("Storage Removed. \nGame data will \nmay be lost");
            }
            // This flag blocks all saves and loads until DeviceSelected clears it.
            deviceRemoved = true;
            game.Components.Remove(sharedSaveDevice);
            sharedSaveDevice = null;
            SelectStorageDevice(game);
        }


        public static void SelectStorageDevice(MainGame game)
        {
            // A new device replaces the current one on every call, including retries from save and
            // load; the old component is dropped first, so only the new one raises events.
            game.Components.Remove(sharedSaveDevice);
            sharedSaveDevice = new SharedSaveDevice();
            try
            {
                game.Components.Add(sharedSaveDevice);
                sharedSaveDevice.DeviceSelected +=
                    new EventHandler((object s, EventArgs e) =>
                    {
                        DeviceSelected();
                    });
                sharedSaveDevice.DeviceDisconnected +=
                    new EventHandler<SaveDeviceEventArgs>((object s, SaveDeviceEventArgs e) =>
                    {
                        DeviceRemoved(game);
                    });

                // Cancelling the selector and disconnecting are both answered with Force, so the
                // user is asked again for a device; disconnect has two handlers, and the one
                // calling DeviceRemoved was added first.
                sharedSaveDevice.DeviceSelectorCanceled +=
                    new EventHandler<SaveDeviceEventArgs>((object s, SaveDeviceEventArgs e) =>
                    {
                        e.Response = SaveDeviceEventResponse.Force;
                    });
                sharedSaveDevice.DeviceDisconnected +=
                    new EventHandler<SaveDeviceEventArgs>((object s, SaveDeviceEventArgs e) =>
                    {
                        e.Response = SaveDeviceEventResponse.Force;
                    });

                sharedSaveDevice.PromptForDevice();
                // SaveDevice is set only if prompting does not throw; a failure sets
                // failedToSelectDevice until a later prompt succeeds.
                SaveDevice = sharedSaveDevice;
                failedToSelectDevice = false;
            }
            catch
            {
                failedToSelectDevice = true;
            }
        }


        public static void SaveGame(int level, int score, MainGame game)
        {
            // A request made while storage is unusable is not kept: the player is prompted for a
            // device and told to save again.
            if (failedToSelectDevice == false && sharedSaveDevice.HasValidStorageDevice == true && deviceRemoved == false)
            {
                Save(game, level, score);

            }
            else
            {
                SelectStorageDevice(game);
                GUIState.setReportString("Please try saving again");
            }
        }

        public static void SaveHighScores(int[] scores, MainGame game)
        {
            // Unlike SaveGame, a failed guard here shows no message.
            if (failedToSelectDevice == false && sharedSaveDevice.HasValidStorageDevice == true && deviceRemoved == false)
            {
                SaveHigh(scores, game);

            }
            else
            {
                SelectStorageDevice(game);
            }
        }

        public static void SaveHigh(int[] scores, MainGame game)
        {
            try
            {
                SaveDevice.Save(containerName, fileScoresName, (stream) =>
                  {
                      using (StreamWriter writer = new StreamWriter(stream))
                      {
                          {
                              // Scores go in array order, one per line, and LoadHigh reads back
                              // exactly five, so five entries are needed to load back: with three
                              // saved, the fourth line read is null, int.Parse throws and the
                              // error message is shown.
                              for (int i = 0; i < scores.Length; i++)
                              {
                                  writer.WriteLine(scores[i].ToString());
                              }
                          }
                      }
                  });
            }
            catch
            {
                GUIState.setReportString("There was an error\n while saving");
            }
        }

        public static void Save(MainGame game, int level, int score)
        {
            try
            {
                SaveDevice.Save(containerName, fileName_game, (stream) =>
                {
                    using (StreamWriter writer = new StreamWriter(stream))
                    {

                        // Load reads these two lines back in the same order.
                        writer.WriteLine(level);
                        writer.WriteLine(score);
                    }
                });
                ranOnSelect = true;
            }
            catch
            {
                GUIState.setReportString("There was an error\nwhile saving");
            }
        }




        public static void Load(MainGame game)
        {
            try
            {
                int score = 0;
                // With no saved file the score stays 0 and the level stays at loadedLevel, so a
                // game still starts.
                if (SaveDevice.FileExists(containerName, fileName_game))
                {
                    SaveDevice.Load(containerName, fileName_game, (stream) =>
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            // A non-numeric or missing line makes int.Parse throw an exception
                            // that is not an IOException, so it leaves Load uncaught.
                            loadedLevel = int.Parse(reader.ReadLine());
                            levelSelected = true;
                            score = int.Parse(reader.ReadLine());
                        }
                    });
                }


                // resetMainState runs after the level number is set and before the score is set,
                // so the loaded score replaces any score the reset leaves.
                MainState.setLevelNumber(loadedLevel);
                game.resetMainState(true);
                MainState.setScore(score);
                SoundEngine.StopSongs();
                SoundEngine.PlayShuffleSongs();
                // StateManager may drop this switch if another one happened within its delay; the
                // level, score and music are set either way.
                StateManager.CurrentState = StateManager.GameStates.MAINSTATE;
                ranOnSelect = true;
            }
            catch (IOException)
            {
                GUIState.setReportString("There was a\nloading error");
            }
        }

        public static int LoadGame(MainGame game)
        {
            if (failedToSelectDevice == false && sharedSaveDevice.HasValidStorageDevice == true && deviceRemoved == false)
            {
                Load(game);
            }
            else
            {
                SelectStorageDevice(game);
            }
            // When a prompt is shown instead of loading, the returned level is the last loaded one
            // or 1.
            return loadedLevel;
        }

        public static void LoadHigh()
        {
            try
            {
                // Scores default to 0, so a missing file or a removed device gives a table of
                // zeros.
                int[] scores = new int[5];

                if (deviceRemoved == false)
                {
                    if (SaveDevice.FileExists(containerName, fileScoresName))
                    {
                        SaveDevice.Load(containerName, fileScoresName, (stream) =>
                        {
                            using (StreamReader reader = new StreamReader(stream))
                            {
                                for (int i = 0; i < scores.Length; i++)
                                {
                                    // The table is filled in order and handed on only after all
                                    // five lines parse; a short or non-numeric file leaves
                                    // HighscoreState unchanged and shows the error.
                                    scores[i] = int.Parse(reader.ReadLine());
                                }
                            }

                            stream.Close();
                            stream.Dispose(); 
                            stream = null;
                        });


                    }
                }
                else
                {
                    for (int i = 0; i < scores.Length; i++)
                    {
                        scores[i] = 0;
                    }
                }
                HighscoreState.setScores(scores);

            }
            catch
            {
                GUIState.setReportString("Error loading\nhigh scores");
            }
        }

        public static void LoadHighScores(MainGame game)
        {
            if (failedToSelectDevice == false && sharedSaveDevice.HasValidStorageDevice == true && deviceRemoved == false)
            {
                LoadHigh();
            }
            else
            {
                SelectStorageDevice(game);
            }
        }

        public static void update(GameTime time)
        {


        }


    }
}
