using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

using GooglePlayGames;
using Telretor.Application.Managers;
using Telretor.Platform;
using UnityEngine;
using Xunit;

namespace Telretor.Tests
{
    /// <summary>
    /// The game's jobs played through the example host: launch, a level, finish and the next level,
    /// the three losses, revive, pause, the levels grid; then the rules of LevelsManager in process.
    /// </summary>
    public class PlayTests
    {
        // Steering ------------------------------------------------------------

        // Found by experiment with the host's fixed seed: a steering program read the dash lines,
        // drops, coins and obstacles each 5 frames and chose the touch x that puts the pen on the
        // line, on a drop (away from obstacles) or on a coin. Each value is a "move X" followed by
        // "frames 5"; "540*21" repeats a value. Any change to the game's random draws or timing
        // changes the track, and then these need finding again.
        static readonly string[] LevelSteering =
        {
            "540*21 260 319 372 402 418*14 822 771 698 643 627 609 544 480 443 407 390 398 421 449 499 1088 1000 887 779 " +
            "714 681 664 350 323 322 307*2 326 348 367 391 411 415*4 629 649 664 659 644 613 586 534 517 497 482 478 480 " +
            "488 509 379 393 411 415*3 631 621 600 577 531 490 461 453 456 472 560*6 701 676 630 595 550 496*19",

            "540*13 417 136 236 326 379 406 419*4 700 693 674 661*9 873 785 719 683 666 663*3 406 393 405 435 464 510 565 " +
            "632 697 725 726 703 651*7 399 377 391 413 432 464 505 550 599 334 360 393 412 716 669 645 587 563 550 540 537 " +
            "542 553 574 596 256 697 709 689 668 657 637 623 592 532 512 489 480 487 512 549 592 643 678 704 696 669 559*7 " +
            "358 385 596*6 771 726 661 620 569 500 454*19",

            "540*14 676 674 662*7 820 753 702 675 661 361 674*2 665 632 665*3 470 451 417 371 384 382 397 405 409 413 417 " +
            "423 308 508 528 547 564 577 584 587 585 574 557 542 524 479 452 203 290 358 395 414 416*2 751 776 756 724 698 " +
            "668 644 617 590 526 462 533*3 362 406 476 529 606 679 730 718 694 659 616 568 504 450 41 139 253 337 385 409 " +
            "824 825 796 763 734 697 664 645 601 546 528 510 494 486 485 490 504 521 549 574 595 605 608 606 595 578 558 " +
            "522 473 447 428 421 431 458 490 546 775 734 694 671 661*2 504 477 395 387 403 405*17",

            "540*13 669*10 422*9 669*3 658 644 620 595 540 528 517 500 488 481 478 480 487 501 515 385 395 412 414*5 613 " +
            "597 582 545 524 482 465 207 292 359 395 414 416*3 880 828 748 693 158 239 328 379 406 419*2 631 628 649 687 " +
            "730 773 794 440 818 782 714 656 618 551 485 452 404 387 397 418 444 475 525 576 611 960 864 766 707 677 663 " +
            "233 277 327 362 392 412 423 442 466 495 512 528 538 537 530 519 499 476 430 389 388*2 410 433 465 513 551 755 " +
            "721 687 668 665*3 448 395 339 335 360 390 585*6 774 737 683 630 573 509 455 444*18",
        };

        // Follows the line, takes drops until half the level is drawn, then runs dry.
        const string DryOnTheLine =
            "540*23 516 494 460 436 422 416 417 428 447 472 508 546 584 613 642 655 665 664 648 620 604 586 521 457 420 384 " +
            "382 394 420 447 497 1086 999 885 778 714 680 664 350 323 322 307*2 326 348 367 391 411 416*4 629 649 664 659 " +
            "644 613 586 534 517 497 482 478 480 488 509 531 559 577 595 602*2 595 584 563 540";

        // Into the first obstacle, on the track of the third life of the losing run.
        const string IntoAnObstacle = "540*16 62 153 267 346 389 411 416*11";

        // Helpers -------------------------------------------------------------

        /// <summary>
        /// Commands for the host, with names for the status lines of chosen steps.
        /// </summary>
        sealed class Script : List<string>
        {
            public readonly Dictionary<string, int> at = new Dictionary<string, int>();

            public Script Do(params string[] commands)
            {
                this.AddRange(commands);
                return this;
            }

            /// <summary>Names the status line of the last command.</summary>
            public Script Mark(string name)
            {
                this.at[name] = this.Count - 1;
                return this;
            }

            /// <summary>Each value moved by offset pixels, to run beside the track.</summary>
            public Script Steer(string values, int offset = 0)
            {
                foreach (string value in values.Split(' '))
                {
                    string[] parts = value.Split('*');
                    for (int i = parts.Length > 1 ? int.Parse(parts[1]) : 1; i > 0; i--)
                    {
                        this.Do("move " + (int.Parse(parts[0]) + offset), "frames 5");
                    }
                }
                return this;
            }

            /// <summary>Launch, start from the menu and tap the field.</summary>
            public static Script Started()
            {
                return new Script().Do("frames 300").Mark("menu").Do("click Menu OnStartClick", "frames 30").Mark("tutorial").Do("down 540").Mark("tap");
            }
        }

        /// <summary>
        /// Runs the script; every command must be answered by a status line (no refused click) and
        /// the engine must log no exception.
        /// </summary>
        static Game Play(Script script, Game game = null)
        {
            game = (game ?? new Game()).Run(script.ToArray());
            Assert.DoesNotContain("Exception", game.errors);
            Assert.DoesNotContain(game.lines, line => !line.StartsWith("state="));
            Assert.Equal(script.Count, game.lines.Count);
            return game;
        }

        static string Field(Game game, Script script, string mark, string field)
        {
            return Game.Field(game.lines[script.at[mark]], field);
        }

        static float Number(string line, string field)
        {
            return float.Parse(Game.Field(line, field), CultureInfo.InvariantCulture);
        }

        static float Number(Game game, Script script, string mark, string field)
        {
            return Number(game.lines[script.at[mark]], field);
        }

        /// <summary>
        /// Levels 1 to 4 played to the finish in one launch, each followed by complete -> finish ->
        /// next level; run once for the tests that read it.
        /// </summary>
        static readonly Lazy<(Game game, Script script)> FourLevels = new Lazy<(Game, Script)>(() =>
        {
            Script script = Script.Started();
            for (int level = 1; level <= 4; level++)
            {
                if (level > 1)
                {
                    script.Do("down 540");
                }
                script.Steer(LevelSteering[level - 1]).Mark("steered" + level).Do("frames 100").Mark("complete" + level);
                script.Do("up", "click Complete OnContinueClick", "frames 60").Mark("finish" + level);
                script.Do("click Finish OnNextLevelClick", "frames 30").Mark("next" + level);
            }
            return (Play(script), script);
        });

        // Launch --------------------------------------------------------------

        [Fact]
        public void Launch_ReachesTheMenuOnTheFirstLevel()
        {
            Game game = Play(new Script().Do("frames 300"));

            Assert.Equal(new[] { "MENU" }, game.States());
            Assert.Equal("1/1", game.Last("level"));
            Assert.Equal("0", game.Last("coins"));
            Assert.Equal("1.00", game.Last("ink"));
        }

        // Play ----------------------------------------------------------------

        [Fact]
        public void Play_TapStartsThePen_ItRunsDrainsRefillsTakesCoinsAndDrawsTheLine_TheTrackGoesOn()
        {
            (Game game, Script script) = FourLevels.Value;

            Assert.Equal("TUTORIAL", Field(game, script, "tutorial", "state"));
            Assert.Equal("GAME", Field(game, script, "tap", "state"));

            List<string> level = game.lines.Skip(script.at["tap"]).Take(script.at["steered1"] - script.at["tap"] + 1).ToList();
            List<float> progress = level.Select(line => Number(line, "progress")).ToList();
            List<float> ink = level.Select(line => Number(line, "ink")).ToList();
            // The pen runs to the finish line without stopping on the way.
            Assert.True(progress.Zip(progress.Skip(1), (a, b) => b >= a).All(up => up));
            Assert.Equal(1f, progress.Last());
            Assert.True(ink.Min() < 0.6f);
            Assert.Contains(ink.Zip(ink.Skip(1), (a, b) => b - a), rise => rise > 0.1f);
            Assert.True(Number(level.Last(), "coins") >= 1);

            // Most of the level was drawn on the dash lines: three stars.
            Assert.Equal("3", game.Prefs()["Stars1"]);
            // The fourth level ends at z 180, past the ground and points built at the start.
            Assert.Equal("COMPLETE", Field(game, script, "complete4", "state"));
        }

        // Finish --------------------------------------------------------------

        [Fact]
        public void Finish_SavesStarsUnlocksTheNext_CompleteFinishNextLevelPlays()
        {
            (Game game, Script script) = FourLevels.Value;
            Dictionary<string, string> prefs = game.Prefs();

            for (int level = 1; level <= 4; level++)
            {
                Assert.Equal("COMPLETE", Field(game, script, "complete" + level, "state"));
                Assert.Equal(level + "/" + (level + 1), Field(game, script, "complete" + level, "level"));
                Assert.Equal("FINISH", Field(game, script, "finish" + level, "state"));
                Assert.Equal("GAME", Field(game, script, "next" + level, "state"));
                Assert.Equal((level + 1) + "/" + (level + 1), Field(game, script, "next" + level, "level"));
                Assert.Equal("0.00", Field(game, script, "next" + level, "progress"));
                Assert.Equal("3", prefs["Stars" + level]);
                Assert.Equal("1", prefs[(level + 1).ToString()]);
            }
        }

        // Lose ----------------------------------------------------------------

        [Fact]
        public void Lose_ByNoInkByFallAndByObstacle_EachEndsInGameOver_RestartPlaysAgain()
        {
            Script script = Script.Started();
            // Left straight on, the pen runs dry.
            script.Do("frames 340").Mark("dry").Do("frames 100").Mark("over1");
            script.Do("up", "click GameOver OnRestartClick", "frames 30").Mark("restart1");
            // Swiped hard right, it leaves the table before any obstacle stands in its way.
            script.Do("down 540", "move 1080", "frames 30").Mark("fall").Do("frames 100").Mark("over2");
            script.Do("up", "click GameOver OnRestartClick", "frames 30").Mark("restart2");
            script.Do("down 540").Steer(IntoAnObstacle).Mark("hit").Do("frames 100").Mark("over3");
            Game game = Play(script);

            Assert.Equal(new[] { "MENU", "TUTORIAL", "GAME", "LOSE", "GAMEOVER", "GAME", "LOSE", "GAMEOVER", "GAME", "LOSE", "GAMEOVER" }, game.States());
            Assert.Equal("LOSE", Field(game, script, "dry", "state"));
            Assert.Equal("0.00", Field(game, script, "dry", "ink"));

            Assert.Equal("LOSE", Field(game, script, "fall", "state"));
            Assert.True(Number(game, script, "fall", "ink") > 0.8f);
            Assert.Equal("0.00", Field(game, script, "fall", "progress"));

            Assert.Equal("LOSE", Field(game, script, "hit", "state"));
            Assert.True(Number(game, script, "hit", "ink") > 0.3f);
            Assert.True(Number(game, script, "hit", "progress") > 0);

            foreach (string restart in new[] { "restart1", "restart2" })
            {
                Assert.Equal("GAME", Field(game, script, restart, "state"));
                Assert.Equal("1/1", Field(game, script, restart, "level"));
                Assert.Equal("0.00", Field(game, script, restart, "progress"));
                Assert.True(Number(game, script, restart, "ink") > 0.9f);
            }
        }

        // Revive --------------------------------------------------------------

        [Fact]
        public void Revive_OnceByVideo_TheSecondLossEndsTheGame_RestartBeginsAgain()
        {
            Script script = Script.Started().Steer(DryOnTheLine).Mark("dry").Do("up", "frames 100").Mark("offer");
            script.Do("click Revive OnContinueClick", "frames 60").Mark("revived");
            script.Do("down 540", "frames 30").Mark("again").Do("move 1080", "frames 60").Mark("fall").Do("frames 100").Mark("over");
            script.Do("up", "click GameOver OnRestartClick", "frames 60").Mark("restart");
            Game game = Play(script);

            Assert.Equal(new[] { "MENU", "TUTORIAL", "GAME", "LOSE", "REVIVE", "TUTORIAL", "GAME", "LOSE", "GAMEOVER", "GAME" }, game.States());
            Assert.Equal("0.00", Field(game, script, "dry", "ink"));
            Assert.Equal("REVIVE", Field(game, script, "offer", "state"));
            // The video brings the pen back full, where its run was, not at the start.
            Assert.Equal("TUTORIAL", Field(game, script, "revived", "state"));
            Assert.Equal("1.00", Field(game, script, "revived", "ink"));
            Assert.True(Number(game, script, "revived", "progress") > 0.5f);
            Assert.Equal("GAME", Field(game, script, "again", "state"));
            Assert.Equal("GAMEOVER", Field(game, script, "over", "state"));
            Assert.Equal("0.00", Field(game, script, "restart", "progress"));
            Assert.Equal("1/1", Field(game, script, "restart", "level"));
        }

        // Pause ---------------------------------------------------------------

        [Fact]
        public void Pause_HoldsThePen_ContinuePlaysOn()
        {
            Script script = Script.Started().Do("frames 240").Mark("playing").Do("pause").Mark("paused").Do("frames 60").Mark("held");
            script.Do("click Pause OnContinueClick").Mark("continued").Do("frames 30").Mark("after");
            Game game = Play(script);

            Assert.Equal("PAUSE", Field(game, script, "paused", "state"));
            Assert.Equal("PAUSE", Field(game, script, "held", "state"));
            Assert.Equal(Field(game, script, "playing", "ink"), Field(game, script, "held", "ink"));
            Assert.Equal(Field(game, script, "playing", "progress"), Field(game, script, "held", "progress"));
            Assert.True(Number(game, script, "playing", "progress") > 0);

            Assert.Equal("GAME", Field(game, script, "continued", "state"));
            Assert.True(Number(game, script, "after", "ink") < Number(game, script, "held", "ink"));
            Assert.True(Number(game, script, "after", "progress") > Number(game, script, "held", "progress"));
        }

        // Levels --------------------------------------------------------------

        [Fact]
        public void Levels_TheNewestLevelPlaysFromTheGrid()
        {
            Script script = new Script().Do("frames 300", "click Menu OnLevelsClick", "frames 30").Mark("grid");
            script.Do("click Level OnClick", "frames 30").Mark("tapped").Do("down 540", "frames 30").Mark("playing");
            Game game = Play(script);

            Assert.Equal("LEVELS", Field(game, script, "grid", "state"));
            Assert.Equal("TUTORIAL", Field(game, script, "tapped", "state"));
            Assert.Equal("1/1", Field(game, script, "tapped", "level"));
            Assert.Equal("GAME", Field(game, script, "playing", "state"));
        }

        [Fact]
        public void Levels_AFinishedLevelIsPreviewed_ThenReplayed_AfterARelaunch()
        {
            // A second launch on the saves of the four finished levels.
            Game game = new Game();
            Directory.CreateDirectory(Path.Combine(game.home, ".telretor"));
            File.Copy(Path.Combine(FourLevels.Value.game.home, ".telretor", "prefs.txt"), Path.Combine(game.home, ".telretor", "prefs.txt"));
            Script script = new Script().Do("frames 300").Mark("menu").Do("click Menu OnLevelsClick", "frames 30");
            script.Do("click Level OnClick", "frames 60").Mark("preview");
            script.Do("click SpineScreen OnPlayClick", "frames 30").Mark("replay").Do("down 540", "frames 30").Mark("playing");
            Play(script, game);

            Assert.Equal("5/5", Field(game, script, "menu", "level"));
            // Level 1 is older than the newest: its picture is shown, nothing starts.
            Assert.Equal("LEVELS", Field(game, script, "preview", "state"));
            Assert.Equal("5/5", Field(game, script, "preview", "level"));
            Assert.Equal("TUTORIAL", Field(game, script, "replay", "state"));
            Assert.Equal("1/5", Field(game, script, "replay", "level"));
            Assert.Equal("GAME", Field(game, script, "playing", "state"));
        }

        // Faults --------------------------------------------------------------

        [Fact]
        public void Relaunch_AfterTheLastLevel_ReachesTheMenuAndPlays()
        {
            // The saves of a completed game, as LevelsManager.OnLevelComplete writes them.
            Game game = new Game();
            Directory.CreateDirectory(Path.Combine(game.home, ".telretor"));
            File.WriteAllLines(Path.Combine(game.home, ".telretor", "prefs.txt"),
                Enumerable.Range(2, 9).Select(level => "int " + level + " 1").Append("int GameCompleted 1"));
            Script script = Script.Started().Do("frames 30");
            Play(script, game);

            Assert.Equal("MENU", Field(game, script, "menu", "state"));
            Assert.Equal("GAME", game.Last("state"));
            Assert.StartsWith("10/", game.Last("level"));
        }

        [Fact]
        public void NextLevel_PlayedBesideItsLine_IsLostWithoutAnException()
        {
            Script script = Script.Started().Steer(LevelSteering[0]).Do("frames 100", "up", "click Complete OnContinueClick", "frames 60");
            // Level 2 steered 35 pixels left of its track: the pen touches none of its lines.
            script.Do("click Finish OnNextLevelClick", "frames 30", "down 540").Steer(LevelSteering[1], -35).Do("frames 300");
            Game game = Play(script);

            Assert.Equal(new[] { "GAME", "LOSE", "GAMEOVER" }, game.States().Skip(game.States().LastIndexOf("FINISH") + 1));
            Assert.Equal("2/2", game.Last("level"));
        }

        // Level rules (in process) --------------------------------------------

        /// <summary>
        /// Three levels, the first open, and a Settings naming one leaderboard; the statics and
        /// saves touched are put back after.
        /// </summary>
        static void WithThreeLevels(Action<string> test)
        {
            LevelsManager.Structure structure = LevelsManager.structure;
            int last = LevelsManager.lastAvailable, current = LevelsManager.currentLevel;
            try
            {
                PlayerLoop.Reset();
                typeof(Settings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                GameObject host = new GameObject("Settings");
                host.SetActive(false);
                Settings settings = host.AddComponent<Settings>();
                settings.services.leaderboards.android = new List<string> { "leaderboard.play" };
                settings.firebase.defaultValues = new List<Platform.Firebase.ParametersValue>();
                host.SetActive(true);
                PlayGamesPlatform.Instance.scores.Remove("leaderboard.play");
                // A new session: automatic sign-in not tried yet.
                typeof(Services).GetField("connections", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);

                LevelsManager.structure = new LevelsManager.Structure
                {
                    levels = Enumerable.Range(1, 3).Select(i => new LevelsManager.DBLevel
                    {
                        index = i, distance = 100, state = i == 1 ? LevelsManager.LevelState.UNLOCKED : LevelsManager.LevelState.LOCKED,
                    }).ToList(),
                };
                LevelsManager.lastAvailable = LevelsManager.currentLevel = 1;
                test("leaderboard.play");
            }
            finally
            {
                LevelsManager.structure = structure;
                LevelsManager.lastAvailable = last;
                LevelsManager.currentLevel = current;
                foreach (string key in new[] { "Stars1", "Stars2", "Stars3", "2", "3", "GameCompleted" })
                {
                    PlayerPrefs.SetInt(key, 0);
                }
            }
        }

        static void Beat(int level, int stars)
        {
            LevelsManager.currentLevel = level;
            LevelsManager.OnLevelComplete(stars, stars * 30);
            PlayerLoop.Frames(2);
        }

        [Fact]
        public void LevelComplete_ReportsTheScore_KeepsTheBestStars_OnlyTheNewestUnlocks_TheLastCompletesTheGame()
        {
            WithThreeLevels(board =>
            {
                Beat(1, 2);
                Assert.Equal(2, LevelsManager.lastAvailable);
                Assert.Equal(2, PlayGamesPlatform.Instance.scores[board]);
                Assert.Equal(1, PlayerPrefs.GetInt("2"));
                Assert.Equal(LevelsManager.LevelState.UNLOCKED, LevelsManager.structure.levels[1].state);

                // A worse replay of an older level keeps its stars and unlocks nothing.
                Beat(1, 1);
                Assert.Equal(2, PlayerPrefs.GetInt("Stars1"));
                Assert.Equal(2, LevelsManager.structure.levels[0].stars);
                Assert.Equal(2, LevelsManager.lastAvailable);
                Assert.Equal(0, PlayerPrefs.GetInt("3"));

                // No stars is no win.
                Beat(2, 0);
                Assert.Equal(2, LevelsManager.lastAvailable);
                Assert.Equal(0, PlayerPrefs.GetInt("Stars2"));

                Beat(2, 3);
                Beat(3, 1);
                Assert.Equal(4, LevelsManager.lastAvailable);
                Assert.Equal(1, PlayerPrefs.GetInt("3"));
                Assert.Equal(1, PlayerPrefs.GetInt("GameCompleted"));
            });
        }

        [Fact]
        public void LevelComplete_EveryNewLevelOfASessionReachesTheLeaderboard()
        {
            WithThreeLevels(board =>
            {
                Beat(1, 3);
                Beat(2, 3);
                Assert.Equal(3, PlayGamesPlatform.Instance.scores[board]);
            });
        }
    }
}
