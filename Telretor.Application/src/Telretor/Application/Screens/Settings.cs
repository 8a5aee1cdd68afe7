/*
 * Settings screen shown on the settings event. Each showing lays out a centred row of action
 * buttons, places the audio toggles according to vibration support, copies the stored music, sound
 * and vibration states into the toggles, and records the state to return to. Social buttons open
 * an external page; the first use of each is recorded in PlayerPrefs and opens the gift state.
 * Leaderboard, restore and purchase failures shake the pressed button. The coin text follows
 * currency change events while subscribed.
 */
using Telretor.Audio;
using Telretor.Entities;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Telretor.Managers;

namespace Telretor.Application.Screens
{
    public class Settings : Screen
    {
        [Header("Screen References")]
        public Telretor.Entities.Button returnButton;
        public Image telretorGames;
        public GameObject vibroT, musicT, soundT;
        public Image Line;
        public RewardButton facebook;
        public RewardButton twitter;
        public RewardButton instagram;
        public Toggle music;
        public Toggle sound;
        public Toggle vibration;
        public Node GDPR,noAdd,leader,restore;
        public List<Node> buttons = new List<Node>();
        /// <summary>
        /// Where the return button goes; it is set from the previous state on showing, unless that
        /// state was the gift state.
        /// </summary>
        private StatesManager.State state;
        public Telretor.Entities.Text coinsText;
        public override void Subscribe()
        {
            EventsManager.Settings += Show;
            EventsManager.CurrencyChange += OnCoinsAdded;
            Telretor.Platform.Purchases.RestoreSucceed += OnPurchaseRestoreSucceed;
        }

        public override void Unsubscribe()
        {
            EventsManager.Settings -= Show;
            EventsManager.CurrencyChange -= OnCoinsAdded;
            Telretor.Platform.Purchases.RestoreSucceed -= OnPurchaseRestoreSucceed;
        }
        /// <summary>
        /// Rebuilds the row from scratch: the leaderboard button always, and the privacy button
        /// only when privacy settings are available. The no-ads and restore buttons are always
        /// destroyed here.
        /// </summary>
        private void Buttons()
        {
            buttons.Clear();

            leader.Create();       
            buttons.Add(leader);

            if (Permissions.IsPrivacySettingsAvailable())
            {
                GDPR.Create();
                buttons.Add(GDPR);
            }
            else
            {
                GDPR.Destroy();
            }

            noAdd.Destroy();
            restore.Destroy();




            float space = 200f;
            // leftWidth is half the row width minus half a slot, so buttons sit 200 apart and
            // centred on x 0: with 2 buttons it is 100, giving -100 then 100; with 1 button it is
            // 0.
            float leftWidth = ((space * buttons.Count) / 2) - (space/2);

            for(int i = 0;i<buttons.Count;i++)
            {
                buttons[i].SetPositionX(-leftWidth);
                leftWidth -= space;
            }

        }

        private void ArrangeToggles()
        {
            // With vibration, the backing line is 450 tall and music and sound sit at -100 and
            // -210; without it, the line shrinks to 300 and they move to -160 and -260.
            if(Vibration.Support() == true)
            {
                vibroT.SetActive(true);
                this.Line.GetComponent<RectTransform>().sizeDelta = new Vector2(910, 450);
                this.musicT.transform.localPosition = new Vector3(0f, -100f, 0f);
                this.soundT.transform.localPosition = new Vector3(0f, -210f, 0f);
            }
            else
            {
                vibroT.SetActive(false);
                this.Line.GetComponent<RectTransform>().sizeDelta = new Vector2(910, 300);
                this.musicT.transform.localPosition = new Vector3(0f, -160f, 0f);
                this.soundT.transform.localPosition = new Vector3(0f, -260f, 0f);
            }
        }
        protected override void OnStartShowing()
        {
            // The button row is laid out before the inherited show step runs.
            Buttons();

            base.OnStartShowing();
            ArrangeToggles();
            coinsText.SetData(Managers.CounterManager.values.currency);


            // Skipping the gift state keeps the earlier return target when this screen is shown
            // again after the gift state.
            if(StatesManager.previousState != StatesManager.State.GIFT)
            {
                state = StatesManager.previousState;
            }

            Social();

            // Only DISABLE turns the toggle off; any other vibration state shows it on, and the
            // music and sound checks below work the same way.
            if (Vibration.state == Vibration.State.DISABLE)
            {
                vibration.SetState(false);
            }
            else
            {
                vibration.SetState(true);
            }

            if(Music.state == Music.State.DISABLED)
            {
                music.SetState(false);
            }
            else
            {
                music.SetState(true);
            }

            if(Sound.state == Sound.State.DISABLED)
            {
                sound.SetState(false);
            }
            else
            {
                sound.SetState(true);
            }

            // The promoted app icon is assigned 0.2 s after showing starts.
            this.Sequence(
                this.Delay(0.2f),
                this.Finish(() =>
                {
                    telretorGames.sprite = Managers.TelretorAppsManager.GetTelretorAppData().icon;

                })
            );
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
        protected void OnCoinsAdded()
        {
            coinsText.SetData(Managers.CounterManager.values.currency);
        }
        public void OnMusicToggleClick()
        {
            // The toggle flips first, then the stored state; the music manager is set from the new
            // stored state, not from the toggle.
            music.Switch();
            Telretor.Audio.Music.ChangeState();

            if (Music.state == Music.State.ENABLED)
            {
                MusicManager.OnMusicSetActive(true);
            }
            else
            {
                MusicManager.OnMusicSetActive(false);
            }

        }
        public void OnSoundToggleClick()
        {
            Telretor.Audio.Sound.ChangeState();
            sound.Switch();
        }
        public void OnVibrationToggleClick()
        {
            vibration.Switch();
            Vibration.ChangeState();
            // A heavy vibration plays only when this change has just turned vibration on.
            if(Vibration.state == Vibration.State.ENABLE)
            {
                Vibration.Vibrate(Vibration.Style.HEAVY);
            }
            
        }

        public void OnLeaderClick()
        {

            ServicesManager.ShowLeaderboards(delegate (bool state)
            {
                // Only a failed leaderboard call reacts, using the same +20, -30, +10 sideways
                // shake as the other buttons, which ends where it started.
                if (state == false)
                {
                    leader.Sequence(
                    leader.Delay(0.3f),
                    leader.MoveBy(0.1f, 20f, 0f),
                    leader.MoveBy(0.07f, -30f, 0f),
                    leader.MoveBy(0.05f, +10f, 0f));
                }

            });
        }

        public void OnTwitterClick()
        {
            Platform.Media.OpenTwitter();
            // The gift is given once: the key is set to 0 and the button state to true, so
            // Social() shows the button as used on later showings and this branch is skipped. The
            // gift state change and the hide run 0.1 s later.
            if(twitter.state == false)
            {
                twitter.ChangeState(true);
                PlayerPrefs.SetInt("TwitterButton", 0);
                this.Sequence(
                this.Delay(0.1f),
                this.Finish(() =>
                {
                    StatesManager.ChangeState(StatesManager.State.GIFT, 20);
                    Hide();

                })
                );
            }

        }

        public void OnFaceBookClick()
        {
            Platform.Media.OpenFacebook();
            if (facebook.state == false)
            {
                facebook.ChangeState(true);
                PlayerPrefs.SetInt("FaceBookButton", 0);
                this.Sequence(
                this.Delay(0.1f),
                this.Finish(() =>
                {
                    StatesManager.ChangeState(StatesManager.State.GIFT, 20);
                    Hide();
                })
                 );
            }


        }

        public void OnInstagramClick()
        {
            Platform.Media.OpenInstagram();
            if (instagram.state == false)
            {
                instagram.ChangeState(true);
                PlayerPrefs.SetInt("InstagramButon", 0);
                this.Sequence(
                    this.Delay(0.1f),
                    this.Finish(() =>
                    {
                        StatesManager.ChangeState(StatesManager.State.GIFT, 20);
                        Hide();
                    })
                );
            }

        }

        /// <summary>
        /// A key still at its default of 1 means the button has not been used. These key strings
        /// must match the ones written in the click handlers exactly.
        /// </summary>
        public void Social()
        {
            if (PlayerPrefs.GetInt("TwitterButton", 1) == 1)
            {
                twitter.ChangeState(false);
            }
            else
            {
                twitter.ChangeState(true);
            }

            if (PlayerPrefs.GetInt("FaceBookButton", 1) == 1)
            {
                facebook.ChangeState(false);
            }
            else
            {
                facebook.ChangeState(true);
            }

            if (PlayerPrefs.GetInt("InstagramButon", 1) == 1)
            {
                instagram.ChangeState(false);
            }
            else
            {
                instagram.ChangeState(true);
            }

        }
        public void OnRstoreClick()
        {
            // A failed restore shakes the restore button; a successful one does nothing here.
            ServicesManager.Restore(delegate (bool state)
            {
                if (state == false)
                {
                    restore.Sequence(
                    restore.Delay(0.3f),
                    restore.MoveBy(0.1f, 20f, 0f),
                    restore.MoveBy(0.07f, -30f, 0f),
                    restore.MoveBy(0.05f, +10f, 0f));
                }


            });
        }

        public void OnNoADClick()
        {
            // Success removes ads at once; any failure shakes the no-ads button.
            ServicesManager.Purchase("noads", delegate (bool state)
            {
                if (state == true)
                {
                    NoAd();
                }
                else
                {
                    noAdd.Sequence(
                    noAdd.Delay(0.3f),
                    noAdd.MoveBy(0.1f, 20f, 0f),
                    noAdd.MoveBy(0.07f, -30f, 0f),
                    noAdd.MoveBy(0.05f, +10f, 0f));
                }


            });
        }
        /// <summary>
        /// Disables ads, removes the no-ads button from the scene and from the list, then lays out
        /// the row again.
        /// </summary>
        public void NoAd()
        {
            Telretor.Platform.Ad.ChangeState(Telretor.Platform.Ad.State.DISABLE);
            noAdd.Destroy();
            buttons.Remove(noAdd);
            Buttons();
        }
        /// <summary>
        /// Only the "noads" product id is handled; any other restored id is ignored.
        /// </summary>
        protected virtual void OnPurchaseRestoreSucceed(string index)
        {
            switch (index)
            {
                case "noads":  NoAd();   break;
            }
        }

      
        public void OnTelretorClick()
        {
            Platform.Media.OpenApplication(Managers.TelretorAppsManager.GetTelretorAppData().id, Managers.TelretorAppsManager.GetTelretorAppData().bundle);
        }
        public void OnReturnButton()
        {
            StatesManager.ChangeState(state);
            Hide();
        }
        public void OnGDPRClick()
        {
            Permissions.ShowPrivacySettings();
        }
        /// <summary>
        /// Locking also disables the return button, and unlocking enables it again.
        /// </summary>
        protected override void LockContent()
        {
            base.LockContent();
            returnButton.SetInteractions(false);
        }

        protected override void UnlockContent()
        {
            base.UnlockContent();
            returnButton.SetInteractions(true);
        }
    }
}
