/*
 * Main menu screen: it shows on the menu event and hides itself on the tutorial, game and gift
 * events. Each time it shows, it starts the gift and, after a short delay, fills the coin and
 * level labels from the counter and levels managers. Some buttons hide first and switch state in
 * the hide callback; others switch state and hide at once.
 */
using Telretor.Entities;

namespace Telretor.Application.Screens
{
    public class Menu : Screen
    {
        public Text levelsText;
        public Text GiftTime;
        public Text CoinText;
        public Gift gift;
        public override void Subscribe()
        {
            EventsManager.Menu += Show;
            EventsManager.Tutorial += Hide;
            EventsManager.Game += Hide;
            EventsManager.Gift += Hide;
        }

        public override void Unsubscribe()
        {
        }

        protected override void OnStartShowing()
        {
            base.OnStartShowing();

            // The coin and level values are read 0.1 s after showing starts, so they reflect the
            // managers at that moment.
            this.Sequence(
                this.Delay(0.1f),
                this.Finish(() =>
                {
                    CoinText.SetData(Managers.CounterManager.values.currency);
                    levelsText.SetData(Managers.LevelsManager.lastAvailable);
                })
            );

            gift.StartGift();
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
        }
        public void OnSettingsClick()
        {
            Hide(() => StatesManager.ChangeState(StatesManager.State.SETTINGS));
        }

        public void OnStoreClick()
        {
            StatesManager.ChangeState(StatesManager.State.STORE);
            Hide();
        }

        public void OnLeaderClick()
        {
            // The leaderboard result is ignored, so nothing happens when the call fails.
            ServicesManager.ShowLeaderboards(delegate (bool state)
            {

            });
        }

        public void OnDebugClick()
        {
            Telretor.Platform.Ad.Show(Telretor.Platform.Ad.Type.INTERSTITIAL);
        }

        public void OnRateClick()
        {
            Platform.Media.OpenReview();
        }

        public void OnStartClick()
        {
            // lastAvailable is clamped into 0..levels.Count before it becomes the current level:
            // -1 becomes 0, and with 10 levels a value of 12 becomes 10.
            Managers.LevelsManager.currentLevel = UnityEngine.Mathf.Clamp(Managers.LevelsManager.lastAvailable, 0, Managers.LevelsManager.structure.levels.Count);
            Hide(() => StatesManager.ChangeState(StatesManager.State.TUTORIAL));
        }
        public void OnLevelsClick()
        {
            StatesManager.ChangeState(StatesManager.State.LEVELS);
            Hide();
        }
    }
}
