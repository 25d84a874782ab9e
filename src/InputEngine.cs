/*
 * Polls the keyboard and gamepads once per frame and keeps the current and previous snapshot of
 * each. This lets queries tell a held input (isKeyDown and the isInputDown methods) from a fresh
 * press (isKeyPressed and the isInputPressed methods), which is true only on the frame an input
 * goes from up to down. update must run once per frame before any query; a second call in the same
 * frame would make current equal previous and hide presses. Every query returns false until
 * m_transitionWaitTime has passed since StateManager's last state change, so an input that caused
 * a transition cannot also act in the next state. Gamepad queries read only the controller
 * selected by playerIndex.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace Pong
{
    //Class to handle input
    public static class InputEngine
    {
        /// <summary>
        /// Compared against StateManager.CurrentTime minus TimeOfStateChange in every query;
        /// raising it lengthens the dead period after each state switch.
        /// </summary>
        public static float m_transitionWaitTime = 0.2f; //state transtion latency

        //Keyboard input data members
        public static KeyboardState m_currentKeyState;
        public static KeyboardState m_lastKeyState;

        //contoller data members
        public static PlayerIndex playerIndex = PlayerIndex.One;
        /// <summary>
        /// Indexed by player number 0 to 3, which the casts to PlayerIndex rely on.
        /// </summary>
        public static GamePadState[] m_currentControllerState = new GamePadState[4];
        public static GamePadState[] m_lastControllerState = new GamePadState[4];
        private static readonly PlayerIndex[] playerIndices =
        {
            PlayerIndex.One,
            PlayerIndex.Two,
            PlayerIndex.Three,
            PlayerIndex.Four
        };

        //select controller
        public static GamePadState m_selectCurrentControllerState = new GamePadState();
        /// <summary>
        /// Snapshots of only the selected controller; all button queries read these, not the
        /// per-player arrays.
        /// </summary>
        public static GamePadState m_selectLastControllerState = new GamePadState();


        //update every frame
        public static void update()
        {
            //keyboard
            m_lastKeyState = m_currentKeyState;
            // Shifting current into last before reading keeps exactly one frame of history.
            m_currentKeyState = Keyboard.GetState();

            //controller
            if (StateManager.CurrentState != StateManager.GameStates.MAINSTATE)
            {
                // Outside gameplay, any pad whose two stored snapshots differ becomes the selected
                // controller. The comparison runs before the refresh, so it sees the previous two
                // polls, and when several pads changed the highest index wins.
                for (int i = 0; i <= 3; i++)
                {
                    // Comparing whole states catches any button, stick or trigger movement, and
                    // also a connect or disconnect.
                    if (m_lastControllerState[i] != m_currentControllerState[i])
                    {
                        playerIndex = (PlayerIndex)i;
                    }

                    m_lastControllerState[i] = m_currentControllerState[i];
                    m_currentControllerState[i] = GamePad.GetState((PlayerIndex)i);
                }
            }
            else if (m_selectLastControllerState.IsConnected && !m_selectCurrentControllerState.IsConnected)
            {
                // During play, losing the selected controller's connection forces the pause
                // screen; playing without a controller does not.
                GUIState.setPause();
                StateManager.CurrentState = StateManager.GameStates.PAUSESTATE;
            }
            // Refreshed in every state and after playerIndex may have changed, so the current
            // snapshot belongs to the selected pad.
            m_selectLastControllerState = m_selectCurrentControllerState;
            m_selectCurrentControllerState = GamePad.GetState(playerIndex);
        }

        public static PlayerIndex getPlayerIndex()
        {
            return playerIndex;
        }

        //tries to find if key is down. 
        //Important! - Used for other key input functions.
        public static bool isKeyDown(Keys key)
        {
            // Level-triggered: true on every frame the key is held once the wait has passed.
            if ((StateManager.CurrentTime - StateManager.TimeOfStateChange) > m_transitionWaitTime)
            {
                if (m_currentKeyState.IsKeyDown(key))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static bool isKeyDown(Buttons button)
        {
            if ((StateManager.CurrentTime - StateManager.TimeOfStateChange) > m_transitionWaitTime)
            {
                if (m_selectCurrentControllerState.IsButtonDown(button))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        //determines if input action is down
        public static bool isInputDownAction()
        {
            // Any one of the listed keys or buttons is enough; the keyboard and the selected pad
            // count equally.
            if ((isKeyDown(Keys.Space)) ||
                (isKeyDown(Keys.Enter)) ||
                (isKeyDown(Buttons.RightTrigger)) ||
                (isKeyDown(Buttons.A)) ||
                (isKeyDown(Buttons.LeftTrigger)))
            {
                return true;
            }
            return false;
        }
        public static bool isInputDownUp()
        {
            if ((isKeyDown(Keys.W)) ||
                (isKeyDown(Buttons.DPadUp)) ||
                (isKeyDown(Buttons.LeftThumbstickUp)))
            {
                return true;
            }
            return false;
        }
        public static bool isInputDowndown()
        {
            if ((isKeyDown(Keys.S)) ||
                (isKeyDown(Buttons.DPadDown)) ||
                (isKeyDown(Buttons.LeftThumbstickDown)))
            {
                return true;
            }
            return false;
        }
        public static bool isInputDownLeft()
        {
            // Left and right read the right thumbstick, while up and down read the left one.
            if ((isKeyDown(Keys.Left)) ||
                (isKeyDown(Buttons.DPadLeft)) ||
                (isKeyDown(Buttons.RightThumbstickLeft)))
            {
                return true;
            }
            return false;
        }
        public static bool isInputDownRight()
        {
            if ((isKeyDown(Keys.Right)) ||
                (isKeyDown(Buttons.DPadRight)) ||
                (isKeyDown(Buttons.RightThumbstickRight)))
            {
                return true;
            }
            return false;
        }
        public static bool isInputPressedUp()
        {
            if ((StateManager.CurrentTime - StateManager.TimeOfStateChange) > m_transitionWaitTime)
            {
                // Up also accepts the arrow key here, unlike isInputDownUp, which checks only W.
                if ((isKeyPressed(Keys.Up)) ||
                    (isKeyPressed(Keys.W)) ||
                    (isKeyPressed(Buttons.DPadUp)) ||
                    (isKeyPressed(Buttons.LeftThumbstickUp)))
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        public static bool isInputPressedDown()
        {
            if ((StateManager.CurrentTime - StateManager.TimeOfStateChange) > m_transitionWaitTime)
            {
                if ((isKeyPressed(Keys.Down)) ||
                    (isKeyPressed(Keys.S)) ||
                    (isKeyPressed(Buttons.DPadDown)) ||
                    (isKeyPressed(Buttons.LeftThumbstickDown)))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static bool isInputActionPressedDown()
        {
            if ((StateManager.CurrentTime - StateManager.TimeOfStateChange) > m_transitionWaitTime)
            {
                // B and Start count as confirm here, along with A, Enter and Space.
                if ((isKeyPressed(Keys.Enter)) ||
                    (isKeyPressed(Keys.Space)) ||
                    (isKeyPressed(Buttons.A)) ||
                    (isKeyPressed(Buttons.B)) ||
                    (isKeyPressed(Buttons.Start)))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static bool isPausedPressed()
        {
            if ((StateManager.CurrentTime - StateManager.TimeOfStateChange) > m_transitionWaitTime)
            {
                // Start appears here and in isInputActionPressedDown, so one Start press can
                // satisfy both queries on the same frame.
                if ((isKeyPressed(Keys.Escape)) ||
                    (isKeyPressed(Keys.P)) ||
                    (isKeyPressed(Buttons.Start)) ||
                    (isKeyPressed(Buttons.Back)))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        //handles input on key
        public static bool isKeyPressed(Keys key)
        {
            if ((StateManager.CurrentTime - StateManager.TimeOfStateChange) > m_transitionWaitTime)
            {
                // Edge-triggered: the key must be down now and up in the previous snapshot, so
                // holding it yields true on one frame only.
                if (m_currentKeyState.IsKeyDown(key) && m_lastKeyState.IsKeyUp(key))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static bool isKeyPressed(Buttons button)
        {
            if ((StateManager.CurrentTime - StateManager.TimeOfStateChange) > m_transitionWaitTime)
            {
                // Same edge test on the selected controller's two latest snapshots.
                if (m_selectCurrentControllerState.IsButtonDown(button) && m_selectLastControllerState.IsButtonUp(button))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

    }

}
