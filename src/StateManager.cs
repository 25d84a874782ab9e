/*
 * Keeps the game's current and previous state and a clock as static values shared by all screens.
 * CurrentTime has to be advanced from outside. The CurrentState setter compares it with the time
 * of the last accepted change and silently drops any change that comes within
 * m_delayBetweenStateChanges seconds, except while the current state is INTROSTATE.
 */
namespace Pong
{
    public static class StateManager
    {
        public enum GameStates { INTROSTATE, GUISTATE, STORYSTATE, MAINSTATE, PAUSESTATE, LEVELADVANCEMENT, CONTROLS, BUYSTATE, HIGHSCORESTATE, EXIT };
        public static StateManager.GameStates m_curretState = GameStates.INTROSTATE;
        public static StateManager.GameStates m_lastState = GameStates.INTROSTATE;
        public static float m_currentTime = 0;
        public static float m_lastStateChange = 0;
        //used to prevent overlapping state changes with gui menus
        public static double m_timeOfLastChange = 0;
        public static double m_delayBetweenStateChanges = 0.5;
        public static StateManager.GameStates CurrentState
        {
            get
            {
                return m_curretState;
            }
            set
            {
                // Accepted changes need strictly more than 0.5 seconds: after a change at 10.0, a
                // request at 10.5 is dropped and one at 10.6 goes through, recording the old state
                // in LastState.
                if (StateManager.CurrentTime - m_timeOfLastChange > m_delayBetweenStateChanges || m_curretState == GameStates.INTROSTATE)
                {
                    m_lastState = m_curretState;
                    m_curretState = value;
                    m_timeOfLastChange = StateManager.CurrentTime;
                }
            }
        }
        public static StateManager.GameStates LastState
        {
            get
            {
                return m_lastState;
            }
            set
            {
                m_lastState = m_curretState;
            }
        }
        public static float CurrentTime
        {
            get
            {
                return m_currentTime;
            }
            set
            {
                m_currentTime = value;
            }
        }
        public static float TimeOfStateChange
        {
            get
            {
                return m_lastStateChange;
            }
            set
            {
                m_lastStateChange = value;
            }
        }
    }
}
