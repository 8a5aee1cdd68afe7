/*
 * Runs the platform layer in process as xUnit facts, each starting from freshly reset static
 * state. Launch resets the player loop, clears the Settings singleton by reflection and empties
 * the recorded vendor call lists, then wakes a configured Settings object. ReloadPrefs drops
 * PlayerPrefs' cached values so that later reads come from saved data. Purchase, service and share
 * answers arrive only on later frames, so tests step time with PlayerLoop.Frames. Results are
 * checked through recorded calls, counters, stored prefs and written files, and handlers or flags
 * a test changes are put back in finally blocks because that state is static and shared between
 * facts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

using GooglePlayGames;
using Heyzap;
using Telretor.Platform;
using UnityEngine;
using Xunit;

namespace Telretor.Tests
{
    /// <summary>
    /// The framework's platform jobs, in process: storage, the platform start in Settings.Awake,
    /// remote parameters, the ad schedule, purchases, services, media, share and vibration.
    /// </summary>
    public class PlatformTests
    {
        // Helpers -------------------------------------------------------------

        /// <summary>
        /// A clean engine and a Settings object with plain values, woken as a scene would wake it.
        /// </summary>
        static Settings Launch(Action<Settings> configure = null)
        {
            // Each launch starts from a reset player loop, so frames queued by earlier facts
            // cannot answer in this one.
            PlayerLoop.Reset();
            // The singleton is never cleared by the framework; a new launch starts without it.
            typeof(Settings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The recorded call lists are static and accumulate across facts, so they are emptied
            // here. Assertions on them then see only the calls made by this launch.
            Ad.OnEnable();
            HeyzapAds.calls.Clear();
            BaseTenjin.calls.Clear();

            GameObject host = new GameObject("Settings");
            // Unity defers Awake for a component added to an inactive object, so the host stays
            // inactive until configure has run. Otherwise Settings.Awake would read the defaults
            // instead of the test's values.
            host.SetActive(false);
            Settings settings = host.AddComponent<Settings>();
            settings.publisher = Settings.Publisher.TELRETOR;
            settings.vendor = Settings.Vendor.HEYZAP;
            // A frequency of 3 means an interstitial is due on every third finish. The Ad facts
            // below count toward that value.
            settings.ad.interstitial = new Ad.InterstitialSettings { display = Ad.InterstitialDisplaySettings.STATIC, fetch = Ad.FetchSettings.FETCH_STATIC, frequency = 3 };
            settings.ad.incentivized = new Ad.IncentivizedSettings { display = Ad.DisplaySettings.DISPLAY, fetch = Ad.FetchSettings.FETCH_STATIC };
            settings.services.leaderboards.android = new List<string> { "board.levels" };
            // Starts with an empty defaults list so a configure callback can add its own remote
            // parameters before Awake reads them.
            settings.firebase.defaultValues = new List<Platform.Firebase.ParametersValue>();
            configure?.Invoke(settings);
            // Activation runs Settings.Awake with the configured values.
            host.SetActive(true);
            return settings;
        }

        /// <summary>
        /// PlayerPrefs keeps what it read; dropping its copy makes the next read come from the
        /// file, as on the next launch.
        /// </summary>
        static void ReloadPrefs()
        {
            // Setting the private cache to null makes the next Storage read go back to what Save
            // wrote. Values that were set but never saved are therefore lost, as they would be
            // after a restart.
            typeof(PlayerPrefs).GetField("values", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// Path of the PNG written by Media.SaveScreenshot; Share.Picture succeeds only when it
        /// exists.
        /// </summary>
        static string PicturePath
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, "share.picture.png"); }
        }

        static void SaveScreenshot(List<string> steps)
        {
            // An 8x4 texture keeps the file small, and its width and height are checked in the PNG
            // header later. The three callbacks record the order in which the screenshot steps
            // run.
            Media.MakeScreenshot(new RenderTexture(8, 4, 24), () => steps.Add("prepare"), () => steps.Add("render"), () => steps.Add("finish"), 0, 0);
            Media.SaveScreenshot();
        }

        // Storage -------------------------------------------------------------

        [Fact]
        public void Storage_SavedValuesAreReadBackAfterReload_UnsavedAreLost()
        {
            PlayerLoop.Reset();
            Storage.Clear();
            Storage.SetInt("test.int", 42);
            Storage.SetBool("test.bool", true);
            // IncreaseInt by 5 and then DecreaseInt by the default step give 5 - 1 = 4, which is
            // read back after the reload.
            Storage.IncreaseInt("test.count", 5);
            Storage.DecreaseInt("test.count");
            Storage.Save();
            // Written after Save, so it is dropped by ReloadPrefs.
            Storage.SetInt("test.unsaved", 7);

            ReloadPrefs();

            Assert.Equal(42, Storage.GetInt("test.int"));
            Assert.True(Storage.GetBool("test.bool"));
            Assert.Equal(4, Storage.GetInt("test.count"));
            // The default of -1 proves the key is absent. A stored 0 would read as 0.
            Assert.Equal(-1, Storage.GetInt("test.unsaved", -1));
        }

        // Settings ------------------------------------------------------------

        [Fact]
        public void SettingsAwake_AppliesSwitches_AndConnectsThePlatform()
        {
            // Set before launch so that the disableStorage switch can be seen clearing it during
            // Awake.
            Storage.SetInt("test.stale", 1);
            // Starts at -1 so that reading 60 proves Awake set the frame rate.
            UnityEngine.Application.targetFrameRate = -1;
            // The connect counter is static and grows across facts, so only the increase caused by
            // this launch is checked.
            int connects = com.telretor.purchase.Purchase.connects;

            try
            {
                Settings settings = Launch(s => { s.disableStorage = true; s.disableMultitouch = true; });

                Assert.Same(settings, Settings.GetInstance());
                Assert.Equal(60, UnityEngine.Application.targetFrameRate);
                Assert.False(Input.multiTouchEnabled);
                // disableStorage wiped the stale key during Awake, so it reads the default 0.
                Assert.Equal(0, Storage.GetInt("test.stale"));

                Assert.Equal(connects + 1, com.telretor.purchase.Purchase.connects);
                // The local publisher enum is published as a remote parameter under "publisher".
                Assert.Equal("TELRETOR", Platform.Firebase.Parameters.GetString("publisher"));
                // Tenjin's key follows the remote publisher, so Firebase was connected first.
                Assert.Equal(new[] { "Connect TENJIN_STUDIO_API_KEY" }, BaseTenjin.calls);
                // Static fetch of interstitial and rewarded ads starts at launch.
                Assert.Equal(new[] { "HeyzapAds.Start ? 1", "HeyzapAds.SetGdprConsent False", "HZInterstitialAd.Fetch", "HZIncentivizedAd.Fetch" }, HeyzapAds.calls);

                // A second Settings is refused; the first stays.
                new GameObject("Second").AddComponent<Settings>();
                // Awake of the second component leaves the registered instance unchanged.
                Assert.Same(settings, Settings.GetInstance());
            }
            finally
            {
                // Input is shared static state, and disableMultitouch would otherwise leak into
                // later facts.
                Input.multiTouchEnabled = true;
            }
        }

        [Fact]
        public void Parameters_FollowTheRemoteValues_AnUnknownValueReadsNone()
        {
            Settings settings = Launch(s =>
            {
                s.publisher = Settings.Publisher.TELBETOR;
                s.ad.promotion.display = Ad.DisplaySettings.CUSTOM;
                // Remote defaults are strings; GetInt parses "5" as 5 below.
                s.firebase.defaultValues.Add(new Platform.Firebase.ParametersValue { key = "bonus", value = "5" });
            });

            Assert.Equal(Settings.Publisher.TELBETOR, settings.GetPublisher());
            Assert.Equal(Settings.Vendor.HEYZAP, settings.GetVendor());
            // The Heyzap ID is chosen from the publisher, here TELBETOR.
            Assert.Equal("HEYZAP_PUBLISHER_ID", settings.GetHeyzapID());
            Assert.Equal(Ad.FetchSettings.FETCH_STATIC, settings.GetInterstitialFetch());
            Assert.Equal(3, settings.GetInterstitialFrequency());
            Assert.Equal(Ad.DisplaySettings.CUSTOM, settings.GetPromotionDisplay());
            Assert.Equal(5, Platform.Firebase.Parameters.GetInt("bonus"));

            // Called without arguments, Default starts an empty default set. Only the four keys
            // below are defined, and Update applies them to the settings getters.
            Platform.Firebase.Parameters.Default();
            Platform.Firebase.Parameters.Default("publisher", "telbetor");
            Platform.Firebase.Parameters.Default("ad_interstitial_display", "DYNAMIC");
            Platform.Firebase.Parameters.Default("ad_banner_display", "STATIC_FINISH");
            Platform.Firebase.Parameters.Default("ad_incentivized_display", "CUSTOM");
            Platform.Firebase.Parameters.Update();

            // The lowercase "telbetor" matches no publisher and reads NONE. The Tenjin ID keyed on
            // the publisher is then empty.
            Assert.Equal(Settings.Publisher.NONE, settings.GetPublisher());
            Assert.Equal(string.Empty, settings.GetTenjinID());
            // No vendor key is given after the reset, and the vendor reads NONE.
            Assert.Equal(Settings.Vendor.NONE, settings.GetVendor());
            Assert.Equal(Ad.InterstitialDisplaySettings.DYNAMIC, settings.GetInterstitialDisplay());
            Assert.Equal(Ad.BannerDisplaySettings.STATIC_FINISH, settings.GetBannerDisplay());
            // "CUSTOM" is not accepted for rewarded ads and reads NONE, unlike promotion, which
            // took CUSTOM above.
            Assert.Equal(Ad.DisplaySettings.NONE, settings.GetIncentivizedDisplay());
        }

        // Ad ------------------------------------------------------------------

        [Fact]
        public void Ad_MenuGameAndFinish_AnswerAtOnce_WhenNoInterstitialIsSet()
        {
            Launch(s =>
            {
                s.ad.interstitial.display = Ad.InterstitialDisplaySettings.NONE;
                s.ad.banner.display = Ad.BannerDisplaySettings.STATIC;
                s.ad.promotion.display = Ad.DisplaySettings.DISPLAY;
            });
            var results = new List<Ad.EventType>();

            Ad.OnMenu(results.Add);
            Ad.OnGame(results.Add);
            Ad.OnFinish(results.Add);

            // With no interstitial, menu and game report SUCCESS at once. Finish reports FAIL.
            Assert.Equal(new[] { Ad.EventType.SUCCESS, Ad.EventType.SUCCESS, Ad.EventType.FAIL }, results);
        }

        [Fact]
        public void AdOnFinish_StaticFetch_WaitsForFrequencyAndCooldown()
        {
            Launch();
            var results = new List<Ad.EventType>();
            // The launch stamp is over 30 seconds old.
            Ad.times.interstitial = Times.Now() - 31;
            // Drops the launch's Start and fetch calls so that only fetches caused by OnFinish are
            // counted.
            HeyzapAds.calls.Clear();

            Ad.OnFinish(results.Add);
            Ad.OnFinish(results.Add);
            // Finishes one and two are below the frequency of 3, so nothing is fetched.
            Assert.Empty(HeyzapAds.calls);

            // Due on the third finish; nothing is loaded, so it is fetched and the counter waits.
            Ad.OnFinish(results.Add);
            Assert.Equal(new[] { "HZInterstitialAd.Fetch" }, HeyzapAds.calls);
            // The counter stays at 3 instead of resetting, so the next finish tries again.
            Assert.Equal(3, Ad.counters.interstitial);

            // The vendor reports an interstitial closed: the cooldown starts again, the next is fetched.
            HZInterstitialAd.Listener("hide", "");
            // A hide event restarts the cooldown stamp and immediately fetches the next
            // interstitial, which is the second recorded call.
            Assert.Equal(2, HeyzapAds.calls.Count);

            Ad.OnFinish(results.Add);
            // The fourth finish falls inside the fresh cooldown, so no further call is made. Every
            // finish answers FAIL because no ad is shown.
            Assert.Equal(2, HeyzapAds.calls.Count);
            Assert.Equal(Enumerable.Repeat(Ad.EventType.FAIL, 4), results);
        }

        [Fact]
        public void AdOnFinish_DynamicFetch_StartsTheShowWhenDue()
        {
            // A frequency of 2 makes the second finish due.
            Launch(s => { s.ad.interstitial.fetch = Ad.FetchSettings.FETCH_DYNAMIC; s.ad.interstitial.frequency = 2; });
            var results = new List<Ad.EventType>();
            Ad.times.interstitial = Times.Now() - 31;

            Ad.OnFinish(results.Add);
            Assert.Equal(1, Ad.counters.interstitial);

            // No availability check: the show starts and the counter begins again.
            Ad.OnFinish(results.Add);
            // Dynamic fetch resets the counter to 0 when the show starts, whether or not an ad was
            // available.
            Assert.Equal(0, Ad.counters.interstitial);
            Assert.Equal(new[] { Ad.EventType.FAIL, Ad.EventType.FAIL }, results);
        }

        [Fact]
        public void AdState_ChangeAndToggle_AreSaved_DisabledSkipsTheInterstitial()
        {
            Launch();
            Ad.times.interstitial = Times.Now() - 31;
            // The counter is set past the frequency and the cooldown has passed, so only the
            // disabled state can stop the interstitial.
            Ad.counters.interstitial = 5;
            HeyzapAds.calls.Clear();
            var results = new List<Ad.EventType>();

            Assert.Equal(Ad.State.DISABLE, Ad.ChangeState(Ad.State.DISABLE));
            // Disabling ads hides the banner at once.
            Assert.Equal(new[] { "HZBannerAd.Hide" }, HeyzapAds.calls);
            ReloadPrefs();
            // The state is stored under "states.ad" and survives the reload.
            Assert.Equal((int) Ad.State.DISABLE, Storage.GetInt("states.ad"));

            Ad.OnFinish(results.Add);
            Assert.Equal(new[] { Ad.EventType.FAIL }, results);
            // While disabled, OnFinish fails without fetching.
            Assert.DoesNotContain("HZInterstitialAd.Fetch", HeyzapAds.calls);

            Assert.Equal(Ad.State.ENABLE, Ad.ToogleState());
            ReloadPrefs();
            // The default of -1 proves ENABLE was actually written rather than read back as a
            // missing key's 0.
            Assert.Equal((int) Ad.State.ENABLE, Storage.GetInt("states.ad", -1));
        }

        // Purchases -----------------------------------------------------------

        [Fact]
        public void PurchaseAndRestore_AnswerUnpaid_OnTheNextFrame()
        {
            Launch();
            // Clears the recorded product requests so the single purchase below is the only entry.
            com.telretor.purchases.Purchase.products.Clear();
            var results = new List<Purchases.State>();
            int failed = 0, restoreFailed = 0;
            Action onFailed = () => failed++;
            Action onRestoreFailed = () => restoreFailed++;
            Purchases.PurchaseFailed += onFailed;
            Purchases.RestoreFailed += onRestoreFailed;

            try
            {
                Purchases.Purchase("no_ads", results.Add);
                // The short product name is prefixed with the application identifier and a dot.
                Assert.Equal(new[] { UnityEngine.Application.identifier + ".no_ads" }, com.telretor.purchases.Purchase.products);
                // The answer is not given synchronously.
                Assert.Empty(results);

                PlayerLoop.Frames(1);
                Assert.Equal(new[] { Purchases.State.FAIL }, results);
                // The unpaid store result raises PurchaseFailed once, on the next frame.
                Assert.Equal(1, failed);

                Purchases.Restore(results.Add);
                PlayerLoop.Frames(2);
                Assert.Equal(new[] { Purchases.State.FAIL, Purchases.State.FAIL }, results);
                Assert.Equal(1, restoreFailed);
                // A failed restore raises only RestoreFailed. The purchase failure count stays 1.
                Assert.Equal(1, failed);
            }
            finally
            {
                Purchases.PurchaseFailed -= onFailed;
                Purchases.RestoreFailed -= onRestoreFailed;
            }
        }

        [Fact]
        public void PurchaseAndRestore_Succeed_WhenTheStoreSaysPaid()
        {
            Launch();
            var results = new List<Purchases.State>();
            var restored = new List<string>();
            int succeeded = 0;
            Action onSucceed = () => succeeded++;
            Action<string> onRestored = restored.Add;
            Purchases.PurchaseSucceed += onSucceed;
            Purchases.RestoreSucceed += onRestored;
            // The store reports the purchase as paid and restores "no_ads". Both flags are static
            // and are put back in finally.
            com.telretor.purchases.Purchase.paid = true;
            com.telretor.purchases.Purchase.restored = "no_ads";

            try
            {
                Purchases.Purchase("no_ads", results.Add);
                Purchases.Restore(results.Add);
                PlayerLoop.Frames(1);

                Assert.Equal(new[] { Purchases.State.SUCCESS, Purchases.State.SUCCESS }, results);
                // Restore reports success through RestoreSucceed with the product name, not
                // through PurchaseSucceed.
                Assert.Equal(1, succeeded);
                Assert.Equal(new[] { "no_ads" }, restored);
            }
            finally
            {
                com.telretor.purchases.Purchase.paid = false;
                com.telretor.purchases.Purchase.restored = null;
                Purchases.PurchaseSucceed -= onSucceed;
                Purchases.RestoreSucceed -= onRestored;
            }
        }

        // Services ------------------------------------------------------------

        [Fact]
        public void Services_SignIn_ThenScoreAndAchievementAreReported()
        {
            Launch();
            FieldInfo connections = typeof(Services).GetField("connections", BindingFlags.NonPublic | BindingFlags.Static);
            var answers = new List<bool>();

            // Automatic sign-in is tried once a session; the second report reuses the signed-in player.
            connections.SetValue(null, false);
            Services.UpdateLeaderboard(0, 12, answers.Add);
            PlayerLoop.Frames(2);
            Assert.True(Services.State());
            // Leaderboard index 0 resolves to the first Android ID, "board.levels", set in Launch.
            Assert.Equal(12, PlayGamesPlatform.Instance.scores["board.levels"]);

            Services.UpdateAchievement("achievement.first", 100, answers.Add);
            PlayerLoop.Frames(2);
            Assert.Equal(100.0, PlayGamesPlatform.Instance.progress["achievement.first"]);

            int requests = PlayGamesPlatform.Instance.leaderboardUIRequests;
            Services.ShowLeaderboards(answers.Add);
            // Showing leaderboards issues one UI request and answers true synchronously. That is
            // the third entry in answers.
            Assert.Equal(requests + 1, PlayGamesPlatform.Instance.leaderboardUIRequests);
            Assert.Equal(new[] { true, true, true }, answers);
        }

        // Media ---------------------------------------------------------------

        [Fact]
        public void Media_OpenReview_OpensTheStoreAndKeepsTheFlag()
        {
            // The Android application ID is part of the recorded store entry.
            Launch(s => s.applicationIDAndroid = "1234");
            Storage.SetBool("media.review", false);
            com.telretor.media.Media.opened.Clear();

            Media.OpenReview();
            ReloadPrefs();
            // OpenReview saves the review flag, so it is still true after a reload.
            Assert.True(Storage.GetBool("media.review"));

            // A second call still opens the store even though the flag is already set.
            Media.OpenReview();
            Media.OpenLink("https://example.com/privacy");

            string store = "OpenStore 1234 " + UnityEngine.Application.identifier;
            Assert.Equal(new[] { store, store, "OpenLink https://example.com/privacy" }, com.telretor.media.Media.opened);
        }

        [Fact]
        public void Media_Screenshot_RunsTheStepsAndSavesAPng()
        {
            PlayerLoop.Reset();
            // Removes any earlier screenshot so that the file read below must come from this save.
            File.Delete(PicturePath);
            var steps = new List<string>();

            SaveScreenshot(steps);

            Assert.Equal(new[] { "prepare", "render", "finish" }, steps);
            byte[] png = File.ReadAllBytes(PicturePath);
            // The first eight bytes must be the PNG file signature.
            Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
            Assert.Equal("IHDR", Encoding.ASCII.GetString(png, 12, 4));
            // Width and height are big-endian 32-bit values at byte offsets 16 and 20 inside the
            // IHDR chunk. They must equal the 8x4 render texture.
            Assert.Equal(8, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
            Assert.Equal(4, (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);
        }

        // Share ---------------------------------------------------------------

        [Fact]
        public void Share_Picture_SucceedsWithTheSavedPng_ElseFails()
        {
            PlayerLoop.Reset();
            // Without the saved PNG, the first Share.Picture answers NONE on the next frame.
            File.Delete(PicturePath);
            var results = new List<Share.State>();

            Share.Picture("text", (state, service) => results.Add(state));
            PlayerLoop.Frames(1);

            // After a screenshot has written the PNG, the same call answers SUCCESS.
            SaveScreenshot(new List<string>());
            Share.Picture("text", (state, service) => results.Add(state));
            PlayerLoop.Frames(1);

            Assert.Equal(new[] { Share.State.NONE, Share.State.SUCCESS }, results);
        }

        // Vibration -----------------------------------------------------------

        [Fact]
        public void Vibration_ChangeState_FlipsAndIsKept()
        {
            PlayerLoop.Reset();
            // OnEnable loads the vibration state, so ChangeState flips from a known starting
            // point.
            Vibration.OnEnable();

            Assert.Equal(Vibration.State.DISABLE, Vibration.ChangeState());
            ReloadPrefs();
            // Each change is saved under "states.vibration".
            Assert.Equal((int) Vibration.State.DISABLE, Storage.GetInt("states.vibration"));

            Assert.Equal(Vibration.State.ENABLE, Vibration.ChangeState());
            ReloadPrefs();
            // The default of -1 proves ENABLE was written and not read back from a missing key.
            Assert.Equal((int) Vibration.State.ENABLE, Storage.GetInt("states.vibration", -1));
        }
    }
}
