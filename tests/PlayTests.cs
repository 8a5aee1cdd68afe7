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
            "540*23 537 504 474 450 432 420 291 475 487 660 539 574 613 650 681 693 686 672 657 642 619 589 " +
            "552 499 447 404 380 389 406 428 461 510 572 638 699 728 724 700 666 638 597 542 479 436 401 386 " +
            "392 410 432 445*2 446 601 637 745 628 619 596 562 545 546 548 544 443 441 447 461 482 507 531 " +
            "550 562 371 575 565 548 430*2 432 417 398 406 428 453 498 542 558 555 554 667 662 643 612 571 " +
            "513 473*18",

            "540*18 510 480 455 435 422 416 418 428 448 497 510 547 557 558 556*2 665 662 650 630*2 570 527 " +
            "472 469 389 377 390 414 437 518 527 579 578 580*2 778 740 687 640 600 547 486 444 410 384 389 " +
            "405 427 451 487 532 580 621 650 665 584 586 588 583 543 519 501 703 470*2 478 494 516 627 564 " +
            "582 629 631 587 775 513 490 447 409 380 386 470 468 471 492 747 563 600 622 627 618 596 686 " +
            "434*2 385 358 363 388 427 468 471 469 677 735*2 709 669 630 582 518 459 433*18",

            "540*18 510 480 455 273 336 522 523 426 553 580 614 652 689 684 714 703 642 640*2 643 629 597 560 " +
            "542 526 513 504 499*2 504 515 531 550 571 591 607 617 623 622 616 606 591 573 575 574 570 575 " +
            "438 437 449 473 509 554 599 639 667 683 718 629 607 574 532 471 412 367 365 121 502 541 598 670 " +
            "744 767 757 710 679 653 652 651*2 435 401 386 445*3 460 507 660 600 376 671 669 670 666 498*2 " +
            "497 485 473 467 469 479 496 519 582*3 866 511 504 491 472 449 403 373 371 385 408 435 468 464 " +
            "563 608 643 661 464 652 627 591 546 478 466*18",

            "540*18 510 480 309 479 466 460 461 472 490 518 659*2 657 658 683 686 677 943 551 534 509 479 442 " +
            "422 406 401 405 412 411 415 424 438 457 477 497 514 527 534 535 532 523 511 494 475 436 434 375 " +
            "379 394 416 431 459 497 541 584 621 647 660*2 648 847 516 476 417 338 352 359 385 410 420 422 " +
            "563 635 420 750 753 631 630 633 608 541 435 439 421 404 255 571 567*2 578 583 582 724 706 670 " +
            "641 607 564 531 511 496 686 479 485 498 519 543 567 684 594 598 676 672 555 535 498 457 425 404 " +
            "407 130 553 592 640 689 715 698 702 738 703 674 506 450 385 351 336 381 405 420 519 591 665 686 " +
            "671 770 718 659 613 554 488 452*18",
        };

        // Follows the line, takes drops until half the level is drawn, then runs dry.
        const string DryOnTheLine =
            "540*23 537 504 474 450 432 420 415 419 432 605 483 519 557 594 625 648 661 665 658 643 621 590 " +
            "554 501 448 406 379 388 406 428 461 510 572 638 699 728 724 700 666 638 596 542 479 436 401 386 " +
            "392 410 432 445*2 446 601 637 659 665 655 714 486*2 487 477 463 454 452 458 472 492 517 541 560 " +
            "572 576 573 562 546 428";

        // Into the first obstacle, on the track of the third life of the losing run.
        const string IntoAnObstacle = "540*18 542 539 541 543 540*2 542*2 540 541 539*2 911 842 804 752";

        // Level 2 after level 1, steered beside its track, touching none of its lines, to z 60 where
        // its first lines are culled.
        const string BesideTheLine =
            "281 374 405 419*15 389 377 375 381 391 404 419 429 449 476 511 549 586 483 481 724 707 683 665 623 381 387 " +
            "407 423 404 377 376 389 414 437 475 528 590 653 737 718 711 690 660 634 594 541 323 358 393 412 415";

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

            public Script Steer(string values)
            {
                foreach (string value in values.Split(' '))
                {
                    string[] parts = value.Split('*');
                    for (int i = parts.Length > 1 ? int.Parse(parts[1]) : 1; i > 0; i--)
                    {
                        this.Do("move " + parts[0], "frames 5");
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

            // A revive as the countdown ends, while the screen fades out, is not overtaken by it.
            Isolated.Run(nameof(Probes.ReviveAtTheLastSecond), Isolated.Home());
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

            // Previewed twice in one launch, the picture and its stars come each time, once.
            Isolated.Run(nameof(Probes.PreviewTwice), Isolated.Home());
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
            script.Do("click Finish OnNextLevelClick", "frames 30", "down 540").Steer(BesideTheLine).Do("frames 300");
            Game game = Play(script);

            Assert.Equal("GAMEOVER", game.Last("state"));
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
