namespace Telretor.Audio
{
    /// <summary>
    /// A static music switch persisted under "states.music".
    /// </summary>
    public class Music
    {
        // Enums ---------------------------------------------------------------

        public enum State
        {
            /// <summary>
            /// ENABLED must keep value 0. A missing preference reads as 0, so music starts
            /// enabled.
            /// </summary>
            ENABLED,
            DISABLED
        }

        // Variables -----------------------------------------------------------

        static public State state = (State)Storage.GetInt("states.music");

        // Control -------------------------------------------------------------

        static public State ChangeState()
        {
            state = state == State.ENABLED ? State.DISABLED : State.ENABLED;

            // Saved at once, so the choice is kept even if the app is killed.
            Storage.SetInt("states.music", (int)state);
            Storage.Save();

            return state;
        }
    }
}
