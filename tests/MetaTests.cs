using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

using Telretor.Application.Managers;
using Telretor.Application.Screens;
using UnityEngine;
using Xunit;

using Object = UnityEngine.Object;
using State = StatesManager.State;

namespace Telretor.Tests
{
    /// <summary>
    /// The game's jobs around play: settings, store, gift, share, ads, music and sounds, and the
    /// rewarded video. Whole-game jobs run the example host as a child process; what the status
    /// line can't show (audio sources, ad state, stand-in answers) runs in process, in a game of
    /// its own (see Isolated).
    /// </summary>
    public class MetaTests
    {
        // Helpers -------------------------------------------------------------

        const string ToMenu = "frames 300";

        /// <summary>A game whose saved prefs hold the given "key value" ints, as on a device that played before.</summary>
        static Game Saved(params string[] prefs)
        {
            var game = new Game();
            Directory.CreateDirectory(Path.Combine(game.home, ".telretor"));
            File.WriteAllLines(Path.Combine(game.home, ".telretor", "prefs.txt"), prefs.Select(p => "int " + p));
            return game;
        }

        /// <summary>Runs a launch; returns one status line a command. No exception may be logged.</summary>
        static List<string> Run(Game game, params string[] commands)
        {
            game.Run(commands);
            Assert.DoesNotContain("Exception", game.errors);
            List<string> status = game.lines.Where(l => l.StartsWith("state=")).ToList();
            Assert.Equal(commands.Length, status.Count);
            return status;
        }

        static List<string> Errors(Game game) => game.lines.Where(l => l.StartsWith("error:")).ToList();

        static string StateOf(string line) => Game.Field(line, "state");

        static int Coins(string line) => int.Parse(Game.Field(line, "coins"));

        static string Pref(Game game, string key) => game.Prefs().TryGetValue(key, out string value) ? value : null;

        // Settings ------------------------------------------------------------

        [Fact]
        public void Settings_Switches_AreSavedAndReadBackOnNextLaunch()
        {
            Game game = new Game();
            string[] flip = { ToMenu, "click Menu OnSettingsClick", "frames 30", "click Settings OnMusicToggleClick", "click Settings OnSoundToggleClick", "click Settings OnVibrationToggleClick", "frames 60" };
            Assert.Equal("SETTINGS", StateOf(Run(game, flip).Last()));
            Assert.Empty(Errors(game));
            foreach (string key in new[] { "states.music", "states.sound", "states.vibration" })
            {
                Assert.Equal("1", Pref(game, key));
            }

            // The next launch starts from the saved switches: one more flip turns each back on.
            Run(game, flip);
            Assert.Empty(Errors(game));
            foreach (string key in new[] { "states.music", "states.sound", "states.vibration" })
            {
                Assert.Equal("0", Pref(game, key));
            }
        }

        [Fact]
        public void Settings_EachSocialLink_Pays20CoinsOnce_EvenAfterRelaunch()
        {
            Game game = new Game();
            string[] links = { ToMenu, "click Menu OnSettingsClick", "frames 30",
                "click Settings OnFaceBookClick", "frames 30", "frames 300", "click Settings OnTwitterClick", "frames 30", "frames 300",
                "click Settings OnInstagramClick", "frames 30", "frames 300", "click Settings OnReturnButton", "frames 30" };
            List<string> status = Run(game, links);
            Assert.Empty(Errors(game));
            // Each claim goes through the gift screen and back to the settings, then to the menu.
            Assert.Equal(new[] { "MENU", "SETTINGS", "GIFT", "SETTINGS", "GIFT", "SETTINGS", "GIFT", "SETTINGS", "MENU" }, game.States());
            Assert.Equal(new[] { 20, 40, 60 }, new[] { Coins(status[5]), Coins(status[8]), Coins(status[11]) });

            status = Run(game, links);
            Assert.Equal(60, Coins(status.Last()));
            Assert.DoesNotContain("GIFT", game.States());
        }

        [Fact]
        public void Settings_FirstOpening_ShowsOnlyTheButtonsItCreates()
        {
            Isolated.Run(nameof(Probes.SettingsButtons), Isolated.Home());
        }

        [Fact]
        public void Settings_NoAds_UnpaidPurchase_LeavesAdsOn()
        {
            Game game = new Game();
            Assert.Equal("SETTINGS", StateOf(Run(game, ToMenu, "click Menu OnSettingsClick", "frames 30", "click Settings OnNoADClick", "frames 60").Last()));
            Assert.Empty(Errors(game));
            Assert.Null(Pref(game, "states.ad"));
            // Ads on: the next launch still waits for the promotion before the menu ...
            Assert.Equal("LOADING", StateOf(Run(game, "frames 10").Last()));
            // ... which a device with no-ads saved skips.
            Assert.Equal("MENU", StateOf(Run(Saved("states.ad 1"), "frames 10").Last()));
        }

        // Store ---------------------------------------------------------------

        [Fact]
        public void Store_SelectingAnOwnedPen_MakesItCurrent_AndReturnsToMenu()
        {
            Game game = Saved("17 1", "StoreCurrent 8", "values.currency 5");
            List<string> status = Run(game, ToMenu, "click Menu OnStoreClick", "frames 60", "click Store OnBuyClick", "frames 60");
            Assert.Empty(Errors(game));
            Assert.Equal(new[] { "MENU", "STORE", "MENU" }, game.States());
            Assert.Equal("17", Pref(game, "currentItem"));
            Assert.Equal(5, Coins(status.Last()));
        }

        [Fact]
        public void Store_BuyingWithCoins_PaysTheCost_OwnsAndSelectsThePen_ForGood()
        {
            Game game = Saved("StoreCurrent 8", "values.currency 60");
            List<string> status = Run(game, ToMenu, "click Menu OnStoreClick", "frames 60", "click Store OnBuyClick", "frames 60");
            Assert.Empty(Errors(game));
            Assert.Equal(10, Coins(status.Last()));
            Assert.Equal("1", Pref(game, "17"));
            Assert.Equal("17", Pref(game, "currentItem"));
            // The payment was saved: the next launch's menu (which reloads the coins) shows 10.
            Assert.Equal(10, Coins(Run(game, ToMenu).Last()));
        }

        [Fact]
        public void Store_BuyingWithoutEnoughCoins_TakesNothing_AndKeepsThePenLocked()
        {
            Game game = Saved("StoreCurrent 9", "values.currency 60");
            List<string> status = Run(game, ToMenu, "click Menu OnStoreClick", "frames 60", "click Store OnBuyClick", "frames 60", "click NewMarker OnReturnClick");
            Assert.Equal(60, Coins(status.Last()));
            Assert.Null(Pref(game, "18"));
            Assert.Null(Pref(game, "currentItem"));
            // No new-pen screen came up.
            Assert.Single(Errors(game));
            Assert.Equal("STORE", StateOf(status.Last()));
        }

        [Fact]
        public void Store_NewPenScreen_ComesAfterABuy_AndLeadsBackToTheStore()
        {
            Game game = Saved("StoreCurrent 8", "values.currency 50");
            Run(game, ToMenu, "click Menu OnStoreClick", "frames 60", "click Store OnBuyClick", "frames 60",
                "click NewMarker OnReturnClick", "frames 60", "click Store OnReturnClick", "frames 30");
            Assert.Empty(Errors(game));
            Assert.Equal(new[] { "MENU", "STORE", "MENU" }, game.States());
        }

        [Fact]
        public void Store_SocialPen_UnlocksThroughItsLink()
        {
            Game game = Saved("StoreCurrent 2");
            List<string> status = Run(game, ToMenu, "click Menu OnStoreClick", "frames 60", "click Store OnBuyClick", "frames 60");
            Assert.Empty(Errors(game));
            Assert.Equal("1", Pref(game, "11"));
            Assert.Equal("11", Pref(game, "currentItem"));
            Assert.Equal(0, Coins(status.Last()));
        }

        [Fact]
        public void Store_VideoPen_UnlocksAfterItsViews_CountedAcrossLaunches()
        {
            // Pen 15 needs two views.
            Game game = Saved("StoreCurrent 6");
            string[] view = { ToMenu, "click Menu OnStoreClick", "frames 60", "click Store OnBuyClick", "frames 60" };
            Run(game, view);
            Assert.Empty(Errors(game));
            Assert.Equal("1", Pref(game, "15Cost"));
            Assert.NotEqual("1", Pref(game, "15"));

            Run(game, view);
            Assert.Empty(Errors(game));
            Assert.Equal("1", Pref(game, "15"));
            Assert.Equal("15", Pref(game, "currentItem"));
        }

        [Fact]
        public void Store_RandomPen_TurnsRandomSkinsOn()
        {
            Game game = Saved("StoreCurrent 0");
            Run(game, ToMenu, "click Menu OnStoreClick", "frames 60", "click Store OnBuyClick", "frames 60");
            Assert.Empty(Errors(game));
            Assert.Equal(new[] { "MENU", "STORE", "MENU" }, game.States());
            Assert.Equal("0", Pref(game, "currentItem"));
            // The pen rebuilt for the menu took one of the owned skins (only the default one here).
            Assert.Equal("0", Pref(game, "RandomMarker"));
        }

        // Gift ----------------------------------------------------------------

        [Fact]
        public void Gift_Collect_Pays40To100Coins_SavesThem_AndReturnsToMenu()
        {
            Game game = new Game();
            List<string> status = Run(game, ToMenu, "click Gift GiftCollect", "frames 300", "click GiftScreen OnContinueClick", "frames 30");
            Assert.Empty(Errors(game));
            Assert.Equal(new[] { "MENU", "GIFT", "MENU" }, game.States());
            int coins = Coins(status.Last());
            Assert.Contains(coins, new[] { 40, 60, 80, 100 });
            Assert.Equal(coins.ToString(), Pref(game, "values.currency"));
        }

        [Fact]
        public void Gift_Timer_NextGiftOnlyAfter15Minutes()
        {
            Game game = new Game();
            Run(game, ToMenu, "click Gift GiftCollect", "frames 300", "click GiftScreen OnContinueClick", "frames 30");
            int opened = int.Parse(Pref(game, "GiftOpenTime"));
            Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - opened, 0, 60);

            // Just opened: the next launch has no gift.
            List<string> status = Run(game, ToMenu, "click Gift GiftCollect", "frames 30");
            Assert.DoesNotContain("GIFT", game.States());
            Assert.Equal(Pref(game, "values.currency"), Game.Field(status.Last(), "coins"));

            // Opened 10 minutes ago: still none; over 15 minutes ago: ready.
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Game early = Saved("GiftOpenTime " + (now - 600));
            Run(early, ToMenu, "click Gift GiftCollect", "frames 30");
            Assert.DoesNotContain("GIFT", early.States());
            Game late = Saved("GiftOpenTime " + (now - 1000));
            Run(late, ToMenu, "click Gift GiftCollect", "frames 30");
            Assert.Contains("GIFT", late.States());
        }

        [Fact]
        public void Gift_Bonus_VideoPaysASecondBatch_ThenLeavesByItself()
        {
            Game game = new Game();
            List<string> status = Run(game, ToMenu, "click Gift GiftCollect", "frames 300", "click GiftScreen OnBonusClick", "frames 10", "frames 400");
            Assert.Empty(Errors(game));
            int first = Coins(status[2]), both = Coins(status[4]);
            Assert.Contains(both - first, new[] { 40, 60, 80, 100 });
            Assert.Equal(new[] { "MENU", "GIFT", "MENU" }, game.States());
            Assert.Equal(both.ToString(), Pref(game, "values.currency"));

            Isolated.Run(nameof(Probes.GiftZipperOncePerRun), Isolated.Home());
        }

        // Share ---------------------------------------------------------------

        [Fact]
        public void Share_LevelPicture_Gives20Coins_AndReturnsToLevels()
        {
            // Level 2 open: level 1's finished picture can be shared.
            Game game = Saved("2 1");
            List<string> status = Run(game, ToMenu, "click Menu OnLevelsClick", "frames 60", "click Level OnClick", "frames 60",
                "click SpineScreen OnShareClick", "frames 180", "frames 300");
            Assert.Empty(Errors(game));
            Assert.Equal(new[] { "MENU", "LEVELS", "GIFT", "LEVELS" }, game.States());
            Assert.Equal(20, Coins(status.Last()));
            Assert.True(File.Exists(Path.Combine(game.home, ".telretor", "share.picture.png")));
        }

        // Ads -----------------------------------------------------------------

        [Fact]
        public void Ads_AroundPlay_NoAdEverLoads_YetEveryScreenComes()
        {
            // Three lost games: the third reaches the interstitial's frequency; with no ad loaded the
            // game-over screen must come all the same.
            Game game = new Game();
            var commands = new List<string> { ToMenu, "click Menu OnStartClick", "frames 30", "down 540", "up" };
            for (int i = 0; i < 3; i++)
            {
                commands.AddRange(new[] { "frames 900", "click GameOver OnRestartClick", "frames 5" });
            }
            List<string> status = Run(game, commands.ToArray());
            Assert.Empty(Errors(game));
            Assert.Equal(new[] { "MENU", "TUTORIAL", "GAME", "GAMEOVER", "GAME", "GAMEOVER", "GAME", "GAMEOVER", "GAME" }, game.States());
            Assert.Equal("GAME", StateOf(status.Last()));
        }

        // Rewarded video ------------------------------------------------------

        [Fact]
        public void RewardedVideo_PaysOnlyTheCallerThatAskedForIt()
        {
            Game game = new Game();
            List<string> status = Run(game, ToMenu, "click Gift GiftCollect", "frames 300", "click GiftScreen OnBonusClick", "frames 400",
                "click Menu OnSettingsClick", "frames 30", "click Settings OnFaceBookClick", "frames 400", "click Settings OnFaceBookClick", "frames 400");
            int before = Coins(status[4]);
            // The first click claims the link's 20; the second (claimed) link pays nothing.
            Assert.Equal(before + 20, Coins(status.Last()));
        }

        [Fact]
        public void RewardedVideo_ReachesItsCaller_OnceWithTheOutcome()
        {
            Isolated.Run(nameof(Probes.RewardedVideo), Isolated.Home());
        }

        // No-ads, paid ---------------------------------------------------------

        [Fact]
        public void NoAds_PaidPurchaseOrRestore_TurnsAdsOff_AndTheNextLaunchSkipsThePromotion()
        {
            string home = Isolated.Home();
            Isolated.Run(nameof(Probes.NoAdsPaid), home);
            Isolated.Run(nameof(Probes.NoAdsKept), home);
            Isolated.Run(nameof(Probes.NoAdsRestored), Isolated.Home());
        }

        // Music and sounds ----------------------------------------------------

        [Fact]
        public void Music_CrossFadesToTheGameTheme()
        {
            Isolated.Run(nameof(Probes.MusicThemes), Isolated.Home());
        }

        [Fact]
        public void Music_SwitchedOff_IsSilent_AlsoOnNextLaunch_UntilSwitchedOn()
        {
            string home = Isolated.Home();
            Isolated.Run(nameof(Probes.MusicOff), home);
            Isolated.Run(nameof(Probes.MusicOffKept), home);
        }

        [Fact]
        public void Sounds_PlayOnEvents_AndNoneWhileSoundIsOff()
        {
            Isolated.Run(nameof(Probes.SoundEvents), Isolated.Home());
        }

        [Fact]
        public void PerfectMode_LeftThroughPauseForTheMenu_Ends_AndTheMusicFadesToTheMenu()
        {
            Isolated.Run(nameof(Probes.PerfectModeToMenu), Isolated.Home());
        }

        [Fact]
        public void PerfectMode_ALineMissedAfterALongStreak_EndsIt_TheRebuiltFieldListsOnlyItsBlocks()
        {
            Isolated.Run(nameof(Probes.StreakMissed), Isolated.Home());
        }
    }

    /// <summary>
    /// Runs a probe (a public static method of Probes) in a load context of its own: the game, the
    /// engine stand-in and the plugins are loaded afresh, so their statics start clean and no other
    /// test's game is touched. HOME points at the given folder, where PlayerPrefs live, so a second
    /// run on the same folder is the next launch. Logged exceptions fail the run.
    /// </summary>
    static class Isolated
    {
        static readonly string[] Own = { "Stubs", "Telretor", "Telretor.Application", "Android", "Tests" };

        sealed class Context : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                return Own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
            }
        }

        public static string Home()
        {
            string home = Path.Combine(Path.GetTempPath(), "telretor-meta-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            return home;
        }

        public static void Run(string probe, string home)
        {
            string previous = Environment.GetEnvironmentVariable("HOME");
            TextWriter error = Console.Error;
            var log = new StringWriter();
            Console.SetError(log);
            try
            {
                Type probes = new Context().LoadFromAssemblyName(new AssemblyName("Tests")).GetType(typeof(Probes).FullName);
                // The copy's module start gives HOME a folder of its own; the given one comes after.
                RuntimeHelpers.RunModuleConstructor(probes.Module.ModuleHandle);
                Environment.SetEnvironmentVariable("HOME", home);
                probes.GetMethod(probe).Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                Console.SetError(error);
                Environment.SetEnvironmentVariable("HOME", previous);
            }
            Assert.DoesNotContain("Exception", log.ToString());
        }
    }

    /// <summary>
    /// Probes run inside Isolated: each starts the game as the example host does and plays its part
    /// through the screens' own methods.
    /// </summary>
    public static class Probes
    {
        static void Launch(int frames = 300)
        {
            UnityEngine.Random.InitState(1);
            foreach (KeyValuePair<string, Object> prefab in Telretor.Application.Start.Prefabs())
            {
                Resources.Register(prefab.Key, prefab.Value);
            }
            Resources.SetFolder(Path.Combine(AppContext.BaseDirectory, "Resources"));
            Telretor.Application.Start.Scene();
            Frames(frames);
            Assert.Equal(State.MENU, StatesManager.currentState);
        }

        static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                PlayerLoop.Frame();
            }
        }

        static T Live<T>() where T : Component
        {
            return Object.FindObjectsOfType<T>().First(c => c.gameObject.activeInHierarchy);
        }

        static void Play()
        {
            Live<Menu>().OnStartClick();
            Frames(30);
            Input.mousePosition = new Vector3(540, 960, 0);
            Live<Telretor.Application.Control>().OnPointerDown();
            Live<Telretor.Application.Control>().OnPointerUp();
            Frames(60);
            Assert.Equal(State.GAME, StatesManager.currentState);
        }

        static void OpenSettings()
        {
            Live<Menu>().OnSettingsClick();
            Frames(30);
        }

        static IEnumerable<AudioSource> Sources() => Resources.FindObjectsOfTypeAll(typeof(AudioSource)).Cast<AudioSource>().Where(s => s.isPlaying);

        /// <summary>Looping sources heard: the music themes and the pen's drawing sound.</summary>
        static List<AudioSource> Loud() => Sources().Where(s => s.loop && s.volume > 0).ToList();

        /// <summary>Names of the one-shot sounds playing.</summary>
        static List<string> Sounds() => Sources().Where(s => !s.loop).Select(s => s.clip.name).ToList();

        public static void SettingsButtons()
        {
            Launch();
            OpenSettings();
            var settings = Live<Telretor.Application.Screens.Settings>();
            Assert.False(settings.noAdd.gameObject.activeSelf);
            Assert.False(settings.restore.gameObject.activeSelf);
            Assert.Equal(Permissions.IsPrivacySettingsAvailable(), settings.GDPR.gameObject.activeSelf);
            Assert.True(settings.leader.gameObject.activeSelf);
        }

        // Rewarded video and no-ads -------------------------------------------

        public static void RewardedVideo()
        {
            Launch();
            var answers = new List<bool>();
            ServicesManager.ShowIncentivized(answers.Add);
            Frames(60);
            Assert.Equal(new[] { true }, answers);

            com.google.littleDog.ReviewGuide.rewarded = false;
            var second = new List<bool>();
            ServicesManager.ShowIncentivized(second.Add);
            Frames(60);
            Assert.Equal(new[] { false }, second);
            Assert.Equal(new[] { true }, answers);
        }

        public static void NoAdsPaid()
        {
            Launch();
            OpenSettings();
            // The test's own purchase: the buyer paid.
            com.telretor.purchases.Purchase.paid = true;
            Live<Telretor.Application.Screens.Settings>().OnNoADClick();
            Frames(30);
            Assert.Equal(Telretor.Platform.Ad.State.DISABLE, Telretor.Platform.Ad.state);
            Assert.Contains(com.telretor.purchases.Purchase.products, p => p.EndsWith(".noads"));
        }

        public static void NoAdsKept()
        {
            // No promotion wait: the menu comes within a few frames.
            Launch(10);
            Assert.Equal(Telretor.Platform.Ad.State.DISABLE, Telretor.Platform.Ad.state);
        }

        public static void NoAdsRestored()
        {
            Launch();
            OpenSettings();
            // Nothing to restore: ads stay on.
            Live<Telretor.Application.Screens.Settings>().OnRstoreClick();
            Frames(30);
            Assert.Equal(Telretor.Platform.Ad.State.ENABLE, Telretor.Platform.Ad.state);
            // The store restores the no-ads purchase.
            com.telretor.purchases.Purchase.restored = "noads";
            Live<Telretor.Application.Screens.Settings>().OnRstoreClick();
            Frames(30);
            Assert.Equal(Telretor.Platform.Ad.State.DISABLE, Telretor.Platform.Ad.state);
            Assert.Equal(1, PlayerPrefs.GetInt("states.ad"));
        }

        // Music and sounds ----------------------------------------------------

        public static void MusicThemes()
        {
            Launch();
            // At the menu only the menu theme is heard.
            AudioSource menu = Loud().Single();
            Assert.Equal(SettingsManager.sound.menuTheme.volume, menu.volume);
            SettingsManager.sound.gameTheme.volume = 0.7f;
            SettingsManager.sound.markerTexture.volume = 0;

            Play();
            AudioSource game = Loud().Single();
            Assert.NotSame(menu, game);
            Assert.Equal(0.7f, game.volume, 3);
            Assert.Equal(0f, menu.volume);
        }

        public static void MusicOff()
        {
            Launch();
            OpenSettings();
            Assert.True(Live<Telretor.Application.Screens.Settings>().music.value);
            Live<Telretor.Application.Screens.Settings>().OnMusicToggleClick();
            Frames(30);
            Assert.Empty(Loud());
            Assert.False(Live<Telretor.Application.Screens.Settings>().music.value);
        }

        public static void MusicOffKept()
        {
            Launch();
            Assert.Empty(Loud());
            OpenSettings();
            Assert.False(Live<Telretor.Application.Screens.Settings>().music.value);
            Live<Telretor.Application.Screens.Settings>().OnMusicToggleClick();
            Frames(30);
            Assert.Equal(SettingsManager.sound.menuTheme.volume, Loud().Single().volume);
        }

        public static void SoundEvents()
        {
            Launch();
            // Each sound gets a clip of its own name, so the sources tell which one plays.
            foreach (FieldInfo field in typeof(SoundSettings).GetFields().Where(f => f.FieldType == typeof(Telretor.Audio.Reference)))
            {
                ((Telretor.Audio.Reference)field.GetValue(SettingsManager.sound)).clip = AudioClip.Create(field.Name, 44100, 1, 44100, false);
            }

            // Store: the slot coming under the centre, then choosing it.
            Live<Menu>().OnStoreClick();
            Frames(40);
            Assert.Contains("storeSelect", Sounds());
            Live<Store>().OnBuyClick();
            Assert.Contains("storeItemSelect", Sounds());
            Frames(90);

            // Switching sound off makes no sound; switching it on clicks.
            OpenSettings();
            Live<Telretor.Application.Screens.Settings>().OnSoundToggleClick();
            Assert.Empty(Sounds());
            Frames(90);
            Live<Telretor.Application.Screens.Settings>().OnSoundToggleClick();
            Assert.Equal(new[] { "switchOn" }, Sounds());
            Live<Telretor.Application.Screens.Settings>().OnReturnButton();
            Frames(90);

            // In play the game theme and the pen's drawing are heard, a streak of dash lines pulses
            // the lines ahead, and the lost pen cries out.
            Play();
            Assert.Equal(2, Loud().Count);
            Until(State.LOSE);
            Assert.Contains("levelItemSpawn", Sounds());
            Assert.Contains(Sounds(), name => name.EndsWith("Death"));

            // Sound off: the pen draws and falls silently.
            Until(State.GAMEOVER);
            Frames(30);
            Live<GameOver>().OnSettingsClick();
            Frames(30);
            Live<Telretor.Application.Screens.Settings>().OnSoundToggleClick();
            Live<Telretor.Application.Screens.Settings>().OnReturnButton();
            Frames(90);
            Live<GameOver>().OnRestartClick();
            Frames(60);
            Assert.Equal(State.GAME, StatesManager.currentState);
            Assert.Single(Loud());
            // Pulses near the pen play at a low pitch, so some of the first run's still ring.
            List<AudioSource> ringing = Sources().ToList();
            Until(State.LOSE);
            Assert.DoesNotContain(Sources().Except(ringing), s => !s.loop);
        }

        public static void PerfectModeToMenu()
        {
            Launch();
            for (int run = 0; run < 2; run++)
            {
                // Straight on, the pen runs a streak of dash lines: its colour cycles.
                Play();
                Node cap = MarkerManager.Instance.marker.capRenderer;
                Color start = cap.GetColor();
                for (int i = 0; i < 600 && cap.GetColor().Equals(start); i++)
                {
                    PlayerLoop.Frame();
                }
                Assert.NotEqual(start, cap.GetColor());

                StatesManager.ChangeState(State.PAUSE);
                Frames(30);
                Live<Pause>().OnMenuClick();
                Frames(90);
                Assert.Equal(State.MENU, StatesManager.currentState);
                Assert.False((bool)typeof(MusicManager).GetField("isThemeChanging", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            }
        }

        public static void StreakMissed()
        {
            Launch();
            List<Node> ground = Telretor.Application.Entities.TableGenerator.groundElements;
            int blocks = ground.Count;
            Live<Menu>().OnStartClick();
            Frames(30);
            // Steered along level 1's line as the play tests steer it, to z 104, where the lines
            // behind the pen have been culled and the pool's slots are no longer in track order.
            var control = Live<Telretor.Application.Control>();
            Input.mousePosition = new Vector3(540, 960, 0);
            control.OnPointerDown();
            foreach (string[] parts in PlayTests.LevelSteering[0].Split(' ').Take(80).Select(value => value.Split('*')))
            {
                for (int i = parts.Length > 1 ? int.Parse(parts[1]) : 1; i > 0; i--)
                {
                    // As the host plays "move X", "frames 5": a move, then a move before each frame.
                    Input.mousePosition = new Vector3(int.Parse(parts[0]), 960, 0);
                    for (int frame = 0; frame < 6; frame++)
                    {
                        control.OnPointerMove();
                        if (frame > 0) PlayerLoop.Frame();
                    }
                }
            }
            Func<FieldInfo, object, bool> on = (field, owner) => (bool)field.GetValue(owner);
            FieldInfo pen = typeof(MarkerManager).GetField("inPerfectMode", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo colour = typeof(ColorsManager).GetField("inPerfectMode", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.True(on(pen, MarkerManager.Instance) && on(colour, null));

            // Let go, the pen misses the next line: the streak of more than three lines ends.
            control.OnPointerUp();
            Frames(30);
            Assert.Equal(State.GAME, StatesManager.currentState);
            Assert.False(on(pen, MarkerManager.Instance) || on(colour, null));
            // The ground blocks behind the pen were culled; each block listed is live and listed once.
            Assert.Equal(ground.Count, ground.Distinct().Count(block => block.states.create));

            // The field rebuilt for the menu lists its own blocks only.
            StatesManager.ChangeState(State.PAUSE);
            Frames(30);
            Live<Pause>().OnMenuClick();
            Frames(90);
            Assert.Equal(blocks, ground.Count);
            Assert.Equal(blocks, ground.Distinct().Count(block => block.states.create));
        }

        // Gift, revive and level preview --------------------------------------

        public static void GiftZipperOncePerRun()
        {
            Launch();
            var events = new List<string>();
            Telretor.Application.EventsManager.SpineEvent += events.Add;
            Live<Gift>().GiftCollect();
            Frames(120);
            Live<GiftScreen>().OnBonusClick();
            Frames(120);
            // The gift opens once on the show and once on the bonus run.
            Assert.Equal(new[] { "Zipper", "Zipper" }, events);
        }

        public static void ReviveAtTheLastSecond()
        {
            Launch();
            Play();
            Until(State.LOSE);
            // Most of the line drawn: the loss offers a revive.
            LevelsManager.currentLevelProgress = 100;
            Until(State.REVIVE);
            // The screen fades out for half a second, and the video is watched as the countdown's
            // last second runs out.
            Live<Revive>().hidingAnimationTime = 0.5f;
            Frames(470);
            Live<Revive>().OnContinueClick();
            Frames(60);
            Assert.Equal(State.TUTORIAL, StatesManager.currentState);
        }

        public static void PreviewTwice()
        {
            // Level 1 finished with three stars.
            PlayerPrefs.SetInt("2", 1);
            PlayerPrefs.SetInt("Stars1", 3);
            Launch();
            var events = new List<string>();
            Telretor.Application.EventsManager.SpineEvent += events.Add;
            Live<Menu>().OnLevelsClick();
            Frames(60);
            for (int shown = 1; shown <= 2; shown++)
            {
                Object.FindObjectsOfType<Level>().First(level => level.index == 1).OnClick();
                Frames(120);
                // Each showing lights the three stars once.
                Assert.Equal(3 * shown, events.Count(name => name == "Star"));
                Live<SpineScreen>().OnReturnClick();
                Frames(60);
            }

            // Index 0 is the current level's picture.
            var global = Live<GlobalElements>();
            global.StartSpine();
            Frames(12);
            Assert.Same(Resources.Load<Esoteric.Spine.Unity.SkeletonDataAsset>("Finish/Levels.2/Levels_SkeletonData"), global.spine.skeletonDataAsset);
        }

        static void Until(State state)
        {
            for (int i = 0; i < 1200 && StatesManager.currentState != state; i++)
            {
                PlayerLoop.Frame();
            }
            Assert.Equal(state, StatesManager.currentState);
        }
    }
}
