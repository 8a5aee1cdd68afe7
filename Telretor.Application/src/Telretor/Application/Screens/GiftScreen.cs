/*
 * Coin reward screen, opened by the Gift event or by the Reward event with a fixed amount.
 * StartAnimation works out the payout, adds it to the currency and saves, animates the amount
 * text, and plays the gift skeleton. The reward flag chooses a fixed amount over a random one. The
 * bonus flag decides what happens 4 s later: either the "show" then looping "idle" skeletons, or
 * an automatic hide and return to the previous state. A watched bonus video runs StartAnimation
 * again with bonus set, so a second payout is granted.
 */
using System.Collections;
using DG.Tweening;
using Esoteric.Spine.Unity;
using Telretor.Application.Managers;
using Telretor.Entities;
using UnityEngine;
using Random = UnityEngine.Random;
using Vector3 = UnityEngine.Vector3;

namespace Telretor.Application.Screens
{
    public class GiftScreen : Screen
    {
        public ParticleSystem particle;
        public GameObject noThanks;
        public BGAnimate bG;
        public Spine gift;
        public Spine show;
        public Spine idle;
        public Node coin;
        public Text text;
      
        //Bonus
        public VideoButton BonusButton;
        /// <summary>
        /// Set by the Reward event or by a successful bonus video. StartAnimation clears it in its
        /// bonus branch.
        /// </summary>
        private bool bonus = false;

        /// <summary>
        /// Cleared in OnFinishHiding, so a later plain Gift event uses a random amount again.
        /// </summary>
        private bool reward = false;
        private int rewardCount;
        private int coins;
        
        public override void Subscribe()
        {
            EventsManager.Gift                += Show;
            EventsManager.Reward              += OnRewardShow;
        }

        public override void Unsubscribe()
        {
        }

        /// <summary>
        /// Setting both flags means a rewarded payout skips the idle gift and returns to the
        /// previous state on its own.
        /// </summary>
        void OnRewardShow(int count)
        {
            reward = true;
            bonus = true;
            rewardCount = count;
            Show();
        }
        protected override void OnStartShowing()
        {
            base.OnStartShowing();
            StartAnimation();
        }

        public void StartAnimation()
        {
            // The 1.1 s coin-sound tween is named so that OnStartHiding can cancel it.
            Sequence(Tweener.Delay(this,1.1f),Tweener.Finish(this, ()=>EventsManager.OnGiftCoinAnimation()),Tweener.Name(this,"coins-sound-delay"));
            idle.Destroy();
            particle.Play();
            bG.StartAnimation();
            BonusButton.Create();
            StartCoroutine("Coin");
            if (!reward)
            {
                // The int range leaves out 6, so the multiplier is 2 to 5 and the payout is 40,
                // 60, 80 or 100.
                coins = Random.Range(2, 6) * 20;
            }
            else
            {
                coins = rewardCount;
            }
            
            
            
            text.SetData(coins);
            // The currency is added and saved before any animation, so the payout does not depend
            // on the animation finishing.
            CounterManager.AddCurrency(coins);
            CounterManager.Save();
            // The amount starts at scale 0 at (-30, 0, 0). One sequence moves it up 400 and back
            // after 1 s; the other scales it to 1, then 2, then 0.
            text.SetScale(0);
            text.SetPosition(new Vector3(-30,0,0));
            
            text.Sequence(Tweener.Delay(text,1),Tweener.MoveBy(text,1,0,400).SetEase(Ease.InOutQuart),Tweener.MoveBy(text,1,0,-400).SetEase(Ease.InOutQuart));
            text.Sequence(Tweener.Scale(text,2,1),Tweener.Scale(text,1,2).SetEase(Ease.InOutQuart),Tweener.Scale(text,1,0).SetEase(Ease.InOutQuart));
            
            gift.Create();
            gift.Reset();
            gift.StartAnimation("gift");
            
            // The skeleton keeps its handlers across shows and bonus runs, so the one added before
            // is taken off first.
            gift.GetComponent<SkeletonAnimation>().AnimationState.Event -= OnGiftEvent;
            gift.GetComponent<SkeletonAnimation>().AnimationState.Event += OnGiftEvent;
            
            // Without the bonus flag the gift gives way to "show" after 4 s, then to a looping
            // "idle". With it, the bonus button goes away and the screen hides after 4 s.
            if (!bonus)
            {
                Sequence(Tweener.Delay(this, 4), Tweener.Finish(this,
                    () =>
                    {
                        gift.Destroy();
                        show.Create();
                        show.Reset();
                        show.StartAnimation("show",
                            () =>
                            {
                                show.Sequence(Tweener.Finish(show,()=>show.Destroy()));
                                idle.Reset();
                                idle.Create();
                                idle.StartAnimation("idle", true);
                            });
                    }));
            }
            else
            {
                bonus = false;
                BonusButton.Destroy();
                Sequence(Tweener.Delay(this,4),Tweener.Finish(this,HideAndContinue));
            }
            
           
        }
        /// <summary>
        /// On success bonus is set before StartAnimation, so the rerun pays out again and returns
        /// on its own. A failure shakes the button by +20, -30 and +10, a net move of 0, then
        /// pauses 0.4 s.
        /// </summary>
        public void OnBonusClick()
        {
            ServicesManager.ShowIncentivized((result) =>
            {
                if (result)
                {
                    bonus = true;
                    StartAnimation();
                    noThanks.SetActive(false);
                    bG.StopAnimation();
                }
                else
                {
                    BonusButton.Sequence(Tweener.Delay(BonusButton,0.3f),
                        Tweener.MoveBy(BonusButton,0.1f,20,0,0),
                        Tweener.MoveBy(BonusButton,0.07f,-30,0,0),
                        Tweener.MoveBy(BonusButton,0.05f,10,0,0),
                        Tweener.Delay(BonusButton,0.4f));
                }
            });
           
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
            noThanks.SetActive(true);
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();
            bG.StopAnimation();
            StopCoroutine("Coin");
            StopCoroutine("Video");
            // Stops the named coroutines and the coin-sound tween that StartAnimation started.
            this.StopTween("coins-sound-delay");
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
            gift.Destroy();
            show.Destroy();
            idle.Destroy();
            reward = false;
        }

        public void OnContinueClick()
        {
            StatesManager.ChangeState(StatesManager.previousState);
            Hide();
        }

        /// <summary>
        /// Turns the coin by 2 about z on every frame until the coroutine is stopped by name.
        /// </summary>
        IEnumerator Coin()
        {
            while (true)
            {
                coin.RotateBy(0, 0, 2);
                yield return null;
            }
        }


        void HideAndContinue()
        {
            Hide(() => { StatesManager.ChangeState(StatesManager.previousState); });
        }

        void OnGiftEvent(Esoteric.Spine.TrackEntry trackEntry, Esoteric.Spine.Event e)
        {
            EventsManager.OnSpineEvent(e.ToString());
        }
        
    }
}
