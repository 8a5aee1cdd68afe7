/*
 * Revive offer shown on the revive event: it plays the Revive animation once, raises three bubble
 * events and runs an eight-tick countdown that ends in game over. A rewarded video revives the
 * player and moves to the tutorial state, while declining goes straight to game over. While a
 * loading overlay is shown, the stop flag freezes both the countdown and the spine animation.
 */
using System.Collections;
using Telretor.Audio;
using Telretor.Managers;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Screens
{
    public class Revive : Screen
    {
        public ReviveTimer timer;
        public Esoteric.Spine.Unity.SkeletonAnimation spine;
        public VideoButton video;
        /// <summary>
        /// Set by the loading events; while it is true the countdown holds its current tick.
        /// </summary>
        bool stop = false;

        public override void Subscribe()
        {
            EventsManager.Revive += Show;

            EventsManager.ShowLoading += OnShowLoading;
            EventsManager.HideLoading += OnHideLoading;
        }

        public override void Unsubscribe()
        {
        }

        protected override void OnStartShowing()
        {
            base.OnStartShowing();

            spine.AnimationState.ClearTracks();
            spine.AnimationState.SetAnimation(0, "Revive", false);

			StartCoroutine("BubblesCoroutine");

			StartCoroutine("Timer");
            timer.StartTimer();
        }
        IEnumerator BubblesCoroutine()
        {
            // The bubble events fire 1.2, 2.4 and 3.6 s after showing begins.
            yield return new WaitForSeconds(1.2f);
            EventsManager.OnReviveBubbles();
            yield return new WaitForSeconds(1.2f);
            EventsManager.OnReviveBubbles();
            yield return new WaitForSeconds(1.2f);
            EventsManager.OnReviveBubbles();
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();
            // A countdown that ends while the screen fades out must not overrule the way it left.
            StopCoroutine("Timer");
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
        }
        public void OnShowLoading(System.Action action)
        {
            stop = true;
            spine.timeScale = 0f;
        }

        public void OnHideLoading(System.Action action)
        {
            stop = false;
            spine.timeScale = 1f;
        }


        public void OnContinueClick()
        {
            ServicesManager.ShowIncentivized(delegate(bool result)
            {
                if (result)
                {
                    EventsManager.OnReviveSuccess();
                    Hide(() => StatesManager.ChangeState(StatesManager.State.TUTORIAL));
                }
                else
                {
                    // When the video fails or is skipped, the button shakes sideways by +20, -30
                    // and +10, ending where it started.
                    video.Sequence(
                        video.Delay(0.3f),
                        video.MoveBy(0.1f, 20f, 0f),
                        video.MoveBy(0.07f, -30f, 0f),
                        video.MoveBy(0.05f, +10f, 0f),
                        video.Delay(0.5f)
                    );
                }
            });

		}

		public void OnNoThanksClick()
		{
			Hide(() => StatesManager.ChangeState(StatesManager.State.GAMEOVER));
		}

		public IEnumerator Timer()
		{
			// Each pass waits 1 s. Ticks 8 to 2 raise the default timer event seven times and tick
			// 1 raises the final one, so without pauses game over follows about 8 s after showing.
			for (int i = 8; i > 0; i--)
			{
				if (stop)
				{
					// Paired with the loop's decrement, this keeps i unchanged, so a paused second
					// raises no event and does not count down.
					i++;
				}
				else if (i > 1)
				{
					EventsManager.OnReviveDefaultTimer();
				}
				else if (i == 1)
				{
					EventsManager.OnReviveFinalTimer();
				}

				yield return new WaitForSeconds(1f);
			}

			Hide(() => StatesManager.ChangeState(StatesManager.State.GAMEOVER));
		}
	}
}
