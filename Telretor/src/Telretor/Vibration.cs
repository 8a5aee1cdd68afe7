/*
 * Keeps an enable and disable switch for haptics that is loaded from and saved to Storage, and
 * forwards vibration requests to the platform layer only while enabled.
 */
namespace Telretor
{
    public class Vibration
    {
        // Enums ---------------------------------------------------------------

        public enum State
        {
            /// <summary>
            /// ENABLE is 0, so when no value has been saved, the state field, loaded by casting
            /// Storage's default of 0, starts as enabled.
            /// </summary>
            ENABLE,
            DISABLE
        }

        public enum Style
        {
            NONE,

            LIGHT,
            MEDIUM,
            HEAVY
        }

        // Variables -----------------------------------------------------------

        static public State state = (State)Storage.GetInt("states.vibration");

        // Commands ------------------------------------------------------------

        static public void OnEnable()
        {
            // Sets only the in-memory state; nothing is saved unless ChangeState runs.
            state = State.ENABLE;
        }

        static public void OnDisable()
        {
            state = State.DISABLE;
        }

        // Control -------------------------------------------------------------

        static public State ChangeState()
        {
            // A state other than ENABLE or DISABLE, such as a stored 5 cast to State, matches no
            // case, so it stays unchanged and is still saved and returned.
            switch (state)
            {
                case State.ENABLE:
                    OnDisable();
                    break;

                case State.DISABLE:
                    OnEnable();
                    break;
            }

            Storage.SetInt("states.vibration", (int)state);
            Storage.Save();

            return state;
        }

        static public void Vibrate(Style style)
        {
            switch (state)
            {
                case State.ENABLE:
                    Platform.Vibration.Vibrate(style);
                    break;

                case State.DISABLE:
                    break;
            }
        }

        // Queries -------------------------------------------------------------

        static public bool Support()
        {
            // Answers regardless of state, so support is still reported while vibration is
            // disabled.
            return Platform.Vibration.Support();
        }
    }
}
