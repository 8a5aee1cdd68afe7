/*
 * A Unity component that starts every manager in Awake and then reacts to level results and state
 * changes. The order of the Initialize calls matters: ItemsManager must run before ColorsManager,
 * which reads its item list. Start moves the app to LOADING, and Update forwards each frame to
 * EventsManager.OnUpdate. After a level ends or is lost, the component waits 1.5 seconds before
 * choosing COMPLETE, REVIVE or GAMEOVER. wasReviveOnSession allows one revive until a Finish or
 * GameOver event clears it.
 */
using Telretor.Application.Entities;
using Telretor.Managers;
using UnityEngine;
using DG.Tweening;
using static ApplicationSettings;
using static StatesManager;
using static SoundSettings;

namespace Telretor.Application.Managers
{
    public class ApplicationManager : MonoBehaviour
    {
        [Header("ApplicationManager references")]
        public ApplicationSettings applicationSettings;
        public SoundSettings soundSettings;

        public GameObject lineRendererPrefab;
        public Camera cameraMain;

        bool wasReviveOnSession;

        protected virtual void Awake()
        {
            SubscriptionsManager.SubscribeHandlers();
            CounterManager.Initialize();
            Entities.LinesManager.Initialize(lineRendererPrefab);
            SettingsManager.Initialize(applicationSettings, soundSettings);
            PoolsManager.Initialize();
            ElementsManager.Initialize();
            TelretorAppsManager.Initialize();
            AdManager.Initialize();
            ServicesManager.Initialize();
            StatesManager.Initialize();
            SoundManager.Initialize(soundSettings);
            VibrationManager.Initialize();
            LevelsManager.Initialize();
            ItemsManager.Initialize();
            TableGenerator.Initialize();
            PointGenerator.Initialize();
            RoomGenerator.Initialize();
            ItemGenerator.Initialize();
            MusicManager.Initialize(soundSettings);
            ColorsManager.Initialize();
            GiftManager.Initialize();

            EventsManager.GameOver += OnGameOver;
            EventsManager.Finish += OnFinish;
            EventsManager.Lose += OnLose;
            EventsManager.PlayerFinishedLevel += OnPlayerFinishedLevel;
            EventsManager.StateChanged += OnStateChanged;
        }

        private void OnPlayerFinishedLevel(int stars, int progressPercents)
        {
            // LevelComplete fires before the state change, and zero stars sends the player to
            // GAMEOVER instead of COMPLETE.
            DOTween.Sequence()
                .AppendInterval(1.5f)
                .AppendCallback(() =>
                {
                    EventsManager.OnLevelComplete(stars, progressPercents);
                    if (stars > 0) {
                        StatesManager.ChangeState(State.COMPLETE);
                    } else {
                        StatesManager.ChangeState(State.GAMEOVER);
                    }
                });
        }

        private void OnFinish() {
            wasReviveOnSession = false;
        }

        private void OnGameOver() {
            wasReviveOnSession = false;
        }

        private void OnLose() {
            DOTween.Sequence()
            .AppendInterval(1.5f)
            .AppendCallback(() =>
            {
                // A revive is offered once per session, and only when progress times ten exceeds
                // 5, so progress must be above 0.5. A second loss, or lower progress, leads to
                // game over.
                if (!wasReviveOnSession && LevelsManager.GetLevelDashLineProgress() * 10 > 5)
                {
                    wasReviveOnSession = true;
                    StatesManager.ChangeState(State.REVIVE);
                }
                else
                {
                    StatesManager.ChangeState(State.GAMEOVER);
                }
            });
            // The game count goes up at once, not inside the delayed callback.
            GlobalElements.gamesCount++;
        }

        void OnApplicationQuit()
        {
            SettingsManager.application.markerSpeed = 0;
        }

        protected void Start()
        {
            StatesManager.ChangeState(State.LOADING);
        }

        protected virtual void OnApplicationFocus()
        {
        }

        protected virtual void OnApplicationPause() {
            switch (StatesManager.currentState) {
                case State.GAME: StatesManager.ChangeState(State.PAUSE); break;
            }
        }

        protected virtual void OnStateChanged(StatesManager.State state, StatesManager.State previousState) {
            // Switches on StatesManager.currentState, not on the state parameter.
            switch (StatesManager.currentState) {
                case State.LOADING: break;
                case State.MENU:
                    switch (StatesManager.previousState) {
                        // Reset fires only when arriving from start-up, loading, pause, finish or
                        // game over; coming back from settings, store, levels or gift skips it.
                        case State.NONE: case State.LOADING: case State.PAUSE: case State.FINISH: case State.GAMEOVER: EventsManager.OnReset(); break;
                    }
                    EventsManager.OnGameShow(); break;
                // Coming back from PAUSE raises Resume before GameShow.
                case State.GAME: if (StatesManager.previousState == State.PAUSE) { EventsManager.OnResume(); } EventsManager.OnGameShow(); break;
                case State.TUTORIAL: EventsManager.OnGameShow(); break;
                case State.FINISH: EventsManager.OnGameShow(); break;
                case State.SETTINGS: EventsManager.OnGameHide(); break;
                // Line colours go back to their defaults before the revive screen shows.
                case State.REVIVE: LinesManager.SetDefaultColors(); EventsManager.OnGameShow(); break;
                case State.LOSE: EventsManager.OnGameShow(); break;
                case State.STORE: EventsManager.OnGameHide(); break;
                case State.PAUSE: EventsManager.OnGameShow(); break;
                case State.LEVELS: EventsManager.OnGameHide(); break;
                case State.GIFT: EventsManager.OnGameHide(); break;
                case State.GAMEOVER: EventsManager.OnGameShow(); break;
            }
        }

        public static void ToogleGame(bool state, System.Action action)
        {
            if (state)
            {
                EventsManager.OnShowLoading(action);
            }
            else
            {
                EventsManager.OnHideLoading(action);
            }
        }

        /// <summary>
        /// Same as the overload above, but passes an empty action for callers with nothing to run.
        /// </summary>
        public static void ToogleGame(bool state)
        {
            if (state) {
                EventsManager.OnShowLoading(() => { });
            }
           else {
                EventsManager.OnHideLoading(() => { });
            }
        }

        protected virtual void Update() {
            // Drives every EventsManager.Update subscriber, such as GiftManager's timer.
            EventsManager.OnUpdate();
        }
    }
}
