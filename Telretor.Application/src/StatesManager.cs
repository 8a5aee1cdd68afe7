/*
 * Static app state machine: ChangeState records the current and previous states, broadcasts a
 * generic change event, then raises the event for the new state, passing an int parameter through
 * to the LOSE and GIFT handlers.
 */
using UnityEngine;

using Telretor.Application;
using Telretor.Application.Managers;
using Telretor.Application.Entities;

public class StatesManager
{
    public static State currentState;
    public static State previousState;

    public enum State { NONE, TUTORIAL, LOADING, MENU, PAUSE, GAME, FINISH, REVIVE, SETTINGS, STORE, LEVELS, GAMEOVER, COMPLETE, GIFT, LOSE }

    public static void Initialize()
    {
        Subscribe();
    }

    static void Subscribe()
    {
    }

    static void Unsubscribe()
    {
    }

    /// <summary>
    /// NONE means go back: after GAME then PAUSE the previous state is GAME, so ChangeState()
    /// returns to GAME and previous becomes PAUSE, and a second call would return to PAUSE.
    /// </summary>
    public static void ChangeState(State state = State.NONE, int parameter = 0)
    {
        if (state == State.NONE)
        {
            state = previousState;
        }

        // Asking for the current state fires no events.
        if (currentState != state)
        {
            // Both fields are set before any event is raised, so listeners read the new state.
            previousState = currentState;
            currentState = state;

            Telretor.Application.EventsManager.OnStateChanged(currentState, previousState);

            switch (currentState)
            {
                // These states get only the generic change event.
                case State.MENU:
                    break;
                case State.GAME:
                    break;
                case State.FINISH:
                    break;
                case State.GAMEOVER:
                    break;
                case State.LOADING:
                    Telretor.Application.EventsManager.OnLoading();
                    break;
                case State.SETTINGS:
                    Telretor.Application.EventsManager.OnSettings();
                    break;
                case State.REVIVE:
                    Telretor.Application.EventsManager.OnRevive();
                    break;
                case State.LOSE:
                    Telretor.Application.EventsManager.OnLose();
                    // parameter is read as a Marker.LoseReason.
                    Telretor.Application.EventsManager.OnPlayerLose((Marker.LoseReason)parameter);
                    break;
                case State.STORE:
                    Telretor.Application.EventsManager.OnStore();
                    break;
                case State.PAUSE:
                    Telretor.Application.EventsManager.OnPause();
                    break;
                case State.LEVELS:
                    Telretor.Application.EventsManager.OnLevels();
                    break;
                case State.TUTORIAL:
                    Telretor.Application.EventsManager.OnTutorial();
                    break;
                case State.COMPLETE:
                    Telretor.Application.EventsManager.OnComplete();
                    break;
                case State.GIFT:
                    // Zero opens the gift; any other value is passed to OnReward.
                    if (parameter == 0)
                    {
                        Telretor.Application.EventsManager.OnGift();
                    }
                    else
                    {
                        Telretor.Application.EventsManager.OnReward(parameter);
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
