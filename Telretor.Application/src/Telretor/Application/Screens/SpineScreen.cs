/*
 * Level preview screen opened by the spine-screen event with a level index. It shows itself,
 * remembers the index, starts the shared spine display for that level and moves the stars. From
 * here the player can play that level, share for a gift, or return to the levels list. The coin
 * label follows currency changes, the gift event hides the screen, and once hiding completes the
 * background, spine and light are stopped.
 */
using Telretor.Entities;
using Esoteric.Spine.Unity;
using UnityEngine;

namespace Telretor.Application.Screens
{
    public class SpineScreen : Screen
    {
        public Text coinText;
        public GlobalElements global;
        public BGAnimate bG;
        public Node share;
        /// <summary>
        /// Level index from the last spine-screen event; OnPlayClick makes it the current level.
        /// </summary>
        int index;
        public override void Subscribe()
        {
            EventsManager.SpineScreen += OnSpineScreen;
            EventsManager.CurrencyChange += OnCoinsAdded;
            EventsManager.Gift += Hide;
        }

        public override void Unsubscribe()
        {
            EventsManager.SpineScreen -= OnSpineScreen;
            EventsManager.CurrencyChange -= OnCoinsAdded;
            EventsManager.Gift -= Hide;
        }
        protected override void OnStartShowing()
        {
            base.OnStartShowing();
            coinText.SetData(Managers.CounterManager.values.currency);
            bG.StartAnimation();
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
            bG.StopAnimation();
            global.StopSpine();
            global.StopLight();
        }   
        protected void OnCoinsAdded()
        {
            coinText.SetData(Managers.CounterManager.values.currency);
        }

        public void OnSpineScreen(int index)
        {
            // Showing starts before the index is stored, and nothing in this screen's show step
            // reads it.
            Show();
            this.index = index;
            global.StartSpine(false, false, true, index);

            global.MoveByStars(0.5f, 100f);

        }


        public void OnReturnClick()
        {
            Hide(() => EventsManager.OnLevels());
        }

        public void OnPlayClick()
        {
            // The reset event is raised after the level is set and before hiding; the tutorial
            // state follows only when hiding completes.
            Managers.LevelsManager.currentLevel = index;
            EventsManager.OnReset();
            Hide(() => StatesManager.ChangeState(StatesManager.State.TUTORIAL));
        }
        public void OnShareClick()
        {
            EventsManager.OnLevelShare();
            ServicesManager.MakeShare(delegate (bool state)
            {
                // A successful share opens the gift state 0.1 s later and hides the screen. A
                // failed one shakes the share button by +20, -30 and +10, ending in place.
                if (state == true)
                {
                    this.Sequence(
                    this.Delay(0.1f),
                    this.Finish(() =>
                    {
                        StatesManager.ChangeState(StatesManager.State.GIFT, 20);
                        Hide();
                    }));
                }
                else
                {
                    share.Sequence(
                    share.Delay(0.3f),
                    share.MoveBy(0.1f, 20f, 0f),
                    share.MoveBy(0.07f, -30f, 0f),
                    share.MoveBy(0.05f, +10f, 0f));
                }


            });
        }
    }
}
