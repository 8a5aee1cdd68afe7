/*
 * Ties ad display to app events and state changes. Store, settings, levels, gift, reward and
 * loading events only hide the banner. Entering MENU, GAME, FINISH or GAMEOVER hides the banner or
 * hands Ad a callback that raises the matching event, together with ApplicationManager.ToogleGame.
 * OnStateChanged is the only entry point to the per-state handlers.
 */
using Telretor.Platform;
using static StatesManager;

namespace Telretor.Application.Managers
{
    public static class AdManager
    {
        public static void Initialize()
        {
            EventsManager.Store += OnStore;
            EventsManager.Settings += OnSettings;
            EventsManager.Levels += OnLevels;
            EventsManager.Gift += OnGift;
            EventsManager.Reward += OnReward;
            EventsManager.ShowLoading += OnShowLoading;
            EventsManager.HideLoading += OnHideLoading;
            EventsManager.StateChanged += OnStateChanged;
        }

        static void OnMenu()
        {
            Ad.Hide(Ad.Type.BANNER); //просмотр меню
            // Ad receives the Menu event as a callback plus ToogleGame, so the Menu event is
            // raised through Ad rather than here.
            Ad.OnMenu(action => EventsManager.OnMenu(), ApplicationManager.ToogleGame);
        }

        static void OnGame()
        {
            Ad.Hide(Ad.Type.BANNER); //просмотр игры
            Ad.OnGame(action => EventsManager.OnGame(), ApplicationManager.ToogleGame);
        }

        static void OnFinish()
        {
            //win ad
            switch (previousState)
            {
                case State.GAME:
                case State.REVIVE:
                    Ad.OnFinish(action => EventsManager.OnFinish(), ApplicationManager.ToogleGame); //запускаем перевод в самом конце, чтобы была пауза для смены окон
                    break;

                default:
                    EventsManager.OnFinish();
                    break;
            }
        }

        static void OnGameOver()
        {
            //lose ad
            switch (previousState)
            {
                case State.GAME:
                case State.REVIVE:
                case State.LOSE:
                    Ad.OnFinish(action => EventsManager.OnGameOver(), ApplicationManager.ToogleGame); //запускаем перевод в самом конце, чтобы была пауза для смены окон
                    break;

                default:
                    EventsManager.OnGameOver();
                    break;
            }
        }

        static void OnStore() => Ad.Hide(Ad.Type.BANNER);

        static void OnSettings() => Ad.Hide(Ad.Type.BANNER);

        static void OnLevels() => Ad.Hide(Ad.Type.BANNER);

        static void OnGift() => Ad.Hide(Ad.Type.BANNER);

        static void OnReward(int reward) => Ad.Hide(Ad.Type.BANNER);

        static void OnShowLoading(System.Action action) => Ad.Hide(Ad.Type.BANNER);

        static void OnHideLoading(System.Action action) => Ad.Hide(Ad.Type.BANNER);

        /// <summary>
        /// Any state not listed takes no ad action here.
        /// </summary>
        static void OnStateChanged(StatesManager.State state, StatesManager.State previousState)
        {
            switch (state)
            {
                case State.MENU: OnMenu(); break;
                case State.GAME: OnGame(); break;
                case State.FINISH: OnFinish(); break;
                case State.GAMEOVER: OnGameOver(); break;
            }
        }
    }
}
