/*
 * Runs the end-of-level screen raised by the Finish event: it shows the level number and coin
 * count, starts the global spine and the gift, and offers one randomly chosen social link and one
 * reward button. Each show recreates all six social and reward buttons, then after 0.1 s
 * RandomSocial and RandomRate destroy all but one of each. The stored social and rate values later
 * route OnSocialClick and OnRateClick. A coroutine pulses the social images every two seconds
 * until the screen finishes hiding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Telretor.Entities;
using Telretor.Application.Managers;
using Telretor;
using Telretor.Platform;
using UnityEngine;
using UnityEngine.UI;

namespace Telretor.Application.Screens
{
    public class Finish : Screen
    {
        public GlobalElements @global;
        [SerializeField]
        public Node[] socialImage;
        public Node socialShareButton;
        public VideoButton socialVideoButton;
        public Node socialRateButton;
        public Node socialButton1Facebook;
        public Node socialButton2Tweeter;
        public Node socialButton3Instagram;
        public Telretor.Entities.Text levelsText;
        public Telretor.Entities.Text CoinText;
        public Gift gift;
        public Node test;
        /// <summary>
        /// Picked on each show by RandomSocial; OnSocialClick reads it to choose which publisher
        /// page to open.
        /// </summary>
        Social social;
        /// <summary>
        /// Picked on each show by RandomRate; OnRateClick reads it to choose between share,
        /// rewarded video and store review.
        /// </summary>
        Rate rate;
        enum Social
        {
            FACEBOOK,
            TWITTER,
            INSTAGRAM
        }
        enum Rate
        {
            SHARE,
            VIDEO,
            RATE
        }
        public override void Subscribe()
        {
            EventsManager.Finish += Show;
            EventsManager.CurrencyChange += OnCurrencyChange;
            // A Gift event hides this screen, and square ad show and hide slide the test node;
            // these handlers stay subscribed whichever screen is visible.
            EventsManager.Gift += Hide;
            Ad.SquareShowed += OnSquareShow;
            Ad.SquareHidden += OnSquareHide;
        }
        public override void Unsubscribe()
        {

        }
        public void RandomSocial()
        {
            // Range with int arguments excludes the maximum, so this yields 0, 1 or 2, one per
            // Social value; the two buttons not picked are destroyed, leaving one visible.
            social = (Social)UnityEngine.Random.Range(0, 3);
            if (social ==  Social.FACEBOOK)
            {
                socialButton2Tweeter.Destroy(true);
                socialButton3Instagram.Destroy(true);
            }
            else if (social == Social.TWITTER)
            {
                socialButton1Facebook.Destroy(true);
                socialButton3Instagram.Destroy(true);
            }
            else if (social == Social.INSTAGRAM)
            {
                socialButton2Tweeter.Destroy(true);
                socialButton1Facebook.Destroy(true);
            }
        }
        public void RandomRate()
        {
            // Even game counts force the video button, e.g. gamesCount 4 gives VIDEO while 5 gives
            // any of the three at random; the other two buttons are then destroyed.
            if (GlobalElements.gamesCount % 2 == 0)
            {
                rate = Rate.VIDEO;
            }
            else
            {
                rate = (Rate)UnityEngine.Random.Range(0, 3);
            }
            if (rate == Rate.SHARE)
            {
                socialVideoButton.Destroy(true);
                socialRateButton.Destroy(true);
            }
            else if (rate == Rate.VIDEO)
            {
                socialShareButton.Destroy(true);
                socialRateButton.Destroy(true);
            }
            else if (rate == Rate.RATE)
            {
                socialShareButton.Destroy(true);
                socialVideoButton.Destroy(true);
            }
        }

        protected override void OnStartShowing()
        {
            // All six are recreated first because the previous show's RandomSocial and RandomRate
            // destroyed four of them.
            socialButton1Facebook.Create(true);
            socialButton2Tweeter.Create(true);
            socialButton3Instagram.Create(true);
            socialShareButton.Create(true);
            socialVideoButton.Create(true);
            socialRateButton.Create(true);
            base.OnStartShowing();
            // The random picks run after a 0.1 s delay, so all six buttons exist briefly before
            // four are destroyed.
            Sequence(
                Tweener_Delay.Delay(this, 0.1f),
                Tweener_Misc.Finish(this, () =>
                {
                    RandomSocial();
                    RandomRate();
                })
                );

            levelsText.SetData(LevelsManager.currentLevel);
            // Started by name so that OnFinishHiding can stop it with StopCoroutine using the same
            // string.
            StartCoroutine("SocialAnimation");
            if (LevelsManager.currentLevel == LevelsManager.lastAvailable)
            {
                @global.StartSpine(false, false, false , LevelsManager.currentLevel);
            }
            else
            {
                @global.StartSpine(false, false, false, LevelsManager.currentLevel);
            }
            @global.MoveBySpine(0.5f, 150);
            Node_Position.SetPositionX(levelsText, 0);
            gift.StartGift();
        }
        void OnSquareShow()
        {
            // When a square ad shows, the test node slides to x = -80 over 0.5 s; OnSquareHide
            // slides it back to 0.
            Tweener_Move.Move(test, 0.5f, -80, 0, 0);
        }
        void OnSquareHide()
        {
            Tweener_Move.Move(test, 0.5f, 0, 0, 0);
        }
        void OnCurrencyChange()
        {
            CoinText.SetData(CounterManager.values.currency);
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
            // Stops the endless pulse loop started in OnStartShowing; without this it would keep
            // running on the hidden screen.
            StopCoroutine("SocialAnimation");
            @global.StopSpine();
        }
        public void OnSettingsClick()
        {
            Hide(() =>
            {
                StatesManager.ChangeState(StatesManager.State.SETTINGS);
            });
        }
        public void OnRestartClick()
        {
        }
        public void OnStoreClick()
        {
            Hide(() =>
            {
                StatesManager.ChangeState(StatesManager.State.STORE);
            });
        }
        public void OnFacebookClick()
        {
        }
        public void OnGiftClick()
        {
        }
        public void OnLevelsClick()
        {
            Hide(() =>
            {
                StatesManager.ChangeState(StatesManager.State.LEVELS);
            });
        }
        public void OnNextLevelClick()
        {
            // Advances only while below the level count, so with 20 levels a currentLevel of 20
            // stays 20 and GAME starts on that level again.
            if (LevelsManager.currentLevel < LevelsManager.structure.levels.Count)
            {
                LevelsManager.currentLevel++;
            }

            // Reset is raised before hiding, so listeners such as the Game screen's OnRestart
            // clear progress before GAME is entered.
            EventsManager.OnReset();
            Hide(() =>
            {
                StatesManager.ChangeState(StatesManager.State.GAME);
            });
        }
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
        public void OnRateClick()
        {
            if (rate == Rate.SHARE)
            {
                // A true result opens the GIFT state with 20 after a 0.1 s delay; a false one
                // shakes the share button instead.
                ServicesManager.MakeShare((bool state) =>
                {
                    
                    if (state)
                    {
                        Sequence(Tweener_Delay.Delay(this, 0.1f), Tweener_Misc.Finish(this, () =>
                        {
                            StatesManager.ChangeState(StatesManager.State.GIFT, 20);
                            Hide();
                        }));
                    }
                    else
                    {
                        // The shake moves +20, -30 and +10, which sum to zero, so the button ends
                        // where it started.
                        socialShareButton.Sequence(
                        Tweener_Delay.Delay(socialShareButton, 0.3f),
                        Tweener_Move.MoveBy(socialShareButton, 0.1f, 20, 0, 0),
                        Tweener_Move.MoveBy(socialShareButton, 0.07f, -30, 0, 0),
                        Tweener_Move.MoveBy(socialShareButton, 0.05f, 10, 0, 0)
                        );
                    }
                });
            }
            else if (rate == Rate.VIDEO)
            {
                ServicesManager.ShowIncentivized((bool result) =>
                {
                    if (result)
                    {
                        // A completed rewarded video gives the larger GIFT value of 50 at once,
                        // without the 0.1 s delay the share path uses.
                        StatesManager.ChangeState(StatesManager.State.GIFT, 50);
                        Hide();
                    }
                    else
                    {
                        socialVideoButton.Sequence(
                        Tweener_Delay.Delay(socialVideoButton, 0.3f),
                        Tweener_Move.MoveBy(socialVideoButton, 0.1f, 20, 0, 0),
                        Tweener_Move.MoveBy(socialVideoButton, 0.07f, -30, 0, 0),
                        Tweener_Move.MoveBy(socialVideoButton, 0.05f, 10, 0, 0)
                        );
                    }
                });
            }
            else if (rate == Rate.RATE)
            {
                Media.OpenReview();
            }
        }
        /// <summary>
        /// Loops until stopped: every 2 s each social image dips to 0.9, overshoots to 1.05 and
        /// settles at 1, about 0.22 s of tweening.
        /// </summary>
        IEnumerator SocialAnimation()
        {
            while (true)
            {
                yield return new WaitForSeconds(2);
                foreach (Node image in socialImage)
                {
                    image.Sequence(
                    Tweener_Scale.Scale(image, 0.1f, 0.9f),
                    Tweener_Scale.Scale(image, 0.07f, 1.05f),
                    Tweener_Scale.Scale(image, 0.05f, 1)
                    );
                }
                
            }
        }
    }
}
