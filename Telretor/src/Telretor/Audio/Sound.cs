namespace Telretor.Audio
{
    /// <summary>
    /// A static sound switch persisted under "states.sound".
    /// </summary>
    public class Sound
    {
        // Enums ---------------------------------------------------------------

        public enum State
        {
            /// <summary>
            /// ENABLED must keep value 0. A missing preference reads as 0, so sound starts
            /// enabled.
            /// </summary>
            ENABLED,
            DISABLED
        }

        // Variables -----------------------------------------------------------

        static public State state = (State)Storage.GetInt("states.sound");

        // Control -------------------------------------------------------------

        static public State ChangeState()
        {
            state = state == State.ENABLED ? State.DISABLED : State.ENABLED;

            // Saved at once, so the choice is kept even if the app is killed.
            Storage.SetInt("states.sound", (int)state);
            Storage.Save();

            return state;
        }
    }
}
