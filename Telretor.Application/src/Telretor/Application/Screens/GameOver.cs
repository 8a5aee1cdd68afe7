/*
 * Game-over screen. It opens on the GameOver event, closes on the Gift event and keeps the coin
 * label current. Every show first calls Create on all six buttons, then after 0.1 s picks one
 * social button and one action button at random and destroys the rest. The choices are stored in
 * social and rate, and the click handlers branch on them. While the screen is visible, a named
 * coroutine pulses the socialImage nodes, and square-ad events move the test node back and forth.
 */
using System.Collections;
using DG.Tweening;
using Telretor.Application.Managers;
using Telretor.Platform;
using Telretor.Entities;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Telretor.Application.Screens
{
    public class GameOver : Screen
    {
        /// <summary>
        /// The order matters: RandomSocial casts a random 0–2 straight into this enum.
        /// </summary>
        private enum Social
        {
            FACEBOOK,
            TWITTER,
            INSTAGRAM
        }

        /// <summary>
        /// Also cast from a random 0–2, so the member order sets which button a number keeps.
        /// </summary>
        private enum Rate
        {
            SHARE,
            VIDEO,
            RATE
        }

        /// <summary>
        /// Nodes pulsed by SocialAnimation every 1.5 s.
        /// </summary>
        [SerializeField] public Node[] socialImage;

        public Node socialShareButton;
        public VideoButton socialVideoButton;
        public Node socialRateButton;
        public Node socialButton1Facebook;
        public Node socialButton2Tweeter;
        public Node socialButton3Instagram;

        private Social social;
        private Rate rate;
        public Text levelsText;
        public Text CoinText;
        public Text gameOverText;

        public MarkerManager markerManager;
        public Gift gift;
        public Node test;
        public override void Subscribe()
        {
            EventsManager.GameOver            += Show;
            EventsManager.CurrencyChange      += OnCurrencyChange;
            EventsManager.Gift                += Hide;
            Ad.SquareShowed                   += OnSquareShow;
            Ad.SquareHidden                   += OnSquareHide;
        }

        public override void Unsubscribe()
        {
        }

        public void RandomSocial()
        {
            // Random.Range with int bounds leaves out the maximum, so the result is 0, 1 or 2, and
            // all three platforms can come up.
            social = (Social) Random.Range(0, 3);

            if (social == Social.FACEBOOK)
            {
                socialButton2Tweeter.Destroy();
                socialButton3Instagram.Destroy();
            }
            else if (social == Social.TWITTER)
            {
                socialButton1Facebook.Destroy();
                socialButton3Instagram.Destroy();
            }
            else if (social == Social.INSTAGRAM)
            {
                socialButton2Tweeter.Destroy();
                socialButton1Facebook.Destroy();
            }
        }
        public void RandomRate()
        {
            
            // Even counts always give VIDEO. Odd counts pick from all three, so VIDEO still has a
            // 1 in 3 chance there. For example, 4 gives VIDEO and 5 is random.
            if (GlobalElements.gamesCount % 2 == 0)
            {
                rate = Rate.VIDEO;
            }
            else
            {
                rate = (Rate) Random.Range(0, 3);
            }

            if (rate == Rate.SHARE)
            {
                socialVideoButton.Destroy();
                socialRateButton.Destroy();
            }
            else if (rate == Rate.VIDEO)
            {
                socialShareButton.Destroy();
                socialRateButton.Destroy();
            }
            else if (rate == Rate.RATE)
            {
                socialShareButton.Destroy();
                socialVideoButton.Destroy();
            }
        }

        void OnCurrencyChange()
        {
            CoinText.SetData(CounterManager.values.currency);
        }
        /// <summary>
        /// All buttons are created again first, because the previous show destroyed the ones that
        /// were not picked.
        /// </summary>
        protected override void OnStartShowing()
        {
            socialButton1Facebook.Create();
            socialButton2Tweeter.Create();
            socialButton3Instagram.Create();
            socialShareButton.Create();
            socialVideoButton.Create();
            socialRateButton.Create();
            base.OnStartShowing();
            Sequence(Tweener.Delay(this, 0.1f), Tweener.Finish(this, () =>
            {
                RandomSocial();
                RandomRate();
            }));
            CoinText.SetData(CounterManager.values.currency);
            levelsText.SetData(LevelsManager.currentLevel);
            // Started by name so that OnFinishHiding can stop it with the same string.
            StartCoroutine("SocialAnimation");
            // A marker fill of 0.05 or less counts as out of ink and changes the heading.
            if (markerManager.currentMarkerFillAmount <= 0.05)
            {
                gameOverText.SetData("YOU LOSE \nNO INK");
            }
            else
            {
                gameOverText.SetData("GAME OVER");
            }

            gift.StartGift();
        }

        /// <summary>
        /// Tweens the test node to a -80 offset over 0.5; OnSquareHide tweens it back to 0.
        /// </summary>
        void OnSquareShow()
        {
            Tweener.Move(test,0.5,-80,0,0);
        }
        
        void OnSquareHide()
        {
            Tweener.Move(test,0.5,0,0,0);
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
            StopCoroutine("SocialAnimation");
        }

        public void OnSettingsClick()
        {
            Hide(() => { StatesManager.ChangeState(StatesManager.State.SETTINGS); });
        }

        public void OnRestartClick()
        {
            // The reset event is raised before hiding, and the switch to GAME runs as the Hide
            // callback.
            EventsManager.OnReset();
            Hide(() => { StatesManager.ChangeState(StatesManager.State.GAME); });
        }

        public void OnStoreClick()
        {
            Hide(() => { StatesManager.ChangeState(StatesManager.State.STORE); });
        }

        /// <summary>
        /// Opens the publisher page of whichever platform RandomSocial kept.
        /// </summary>
        public void OnSocialClick()
        {
            if (social == Social.FACEBOOK)
            {
                Media.OpenPublisherFacebook();
            }
            else if (social == Social.TWITTER)
            {
                Media.OpenPublisherTwitter();
            }
            else if (social == Social.INSTAGRAM)
            {
                Media.OpenPublisherInstagram();
            }
        }

        /// <summary>
        /// The GIFT state gets a coin amount: 20 for SHARE, and 50 after a successfully watched
        /// video. A failed video shakes the button after 0.3 s by +20, -30 and +10, a net move of
        /// 0, so it ends where it began.
        /// </summary>
        public void OnRateClick()
        {
            RewardClass.init();
            if (rate == Rate.SHARE)
            {
                Sequence(Tweener.Delay(this, 0.1f), Tweener.Finish(this, () =>
                {
                    StatesManager.ChangeState(StatesManager.State.GIFT, 20);
                    Hide();
                }));  
                StatesManager.ChangeState(StatesManager.State.GIFT, 20);
                Hide(); 

                RewardClass.showRewardVideo();
            }
            else if (rate == Rate.VIDEO)
            {
                ServicesManager.ShowIncentivized((result) =>
                {
                    if (result)
                    {
                        StatesManager.ChangeState(StatesManager.State.GIFT, 50);
                        Hide();
                    }
                    else
                    {
                        socialVideoButton.Sequence(Tweener.Delay(socialVideoButton, 0.3f),
                            Tweener.MoveBy(socialVideoButton, 0.1f, 20, 0, 0),
                            Tweener.MoveBy(socialVideoButton, 0.07f, -30, 0, 0),
                            Tweener.MoveBy(socialVideoButton, 0.05f, 10, 0, 0));
                    }
                });
            }
            else if (rate == Rate.RATE)
            {
                Media.OpenReview();
            }
        }

        public void OnLevelsClick()
        {
            StatesManager.ChangeState(StatesManager.State.LEVELS);
            Hide();
        }

        /// <summary>
        /// Runs until stopped. Each cycle waits 1.5 s, then scales every node to 1, 1.35 and 1.2
        /// over 0.1, 0.07 and 0.05 s. It ends at 1.2, so the next cycle starts by going back to 1.
        /// </summary>
        IEnumerator SocialAnimation()
        {
            while (true)
            {
                yield return new WaitForSeconds(1.5f);
            
                foreach (Node node in socialImage)
                {
                    node.Sequence(Tweener.Scale(node, 0.1f, 1),
                        Tweener.Scale(node, 0.07f, 1.35f),
                        Tweener.Scale(node, 0.05f, 1.2f));
                }
            }
        }
    }
}
