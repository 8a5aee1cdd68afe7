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
        internal static readonly string[] LevelSteering =
        {
            "540*23 537 504 474 450 432 420 291 475 487 660 539 574 613 650 681 693 686 672 657 642 619 589 " +
            "552 499 447 404 380 389 406 428 461 510 572 638 699 728 724 700 666 638 597 542 479 436 401 386 " +
            "392 410 432 445*2 446 601 637 745 628 619 596 562 545 546 548 544 443 441 447 461 482 507 531 " +
            "550 562 371 575 565 548 430*2 432 417 398 406 428 453 498 542 558 555 554 667 662 643 612 571 " +
            "513 473*18",

            "540*18 526 494 466 443 427 417 416 422 438 462 495 531 569 605 633 528 663 664 655 638 614 583 " +
            "545 490 440 401 381 387 406 435 467 516 576 641 700 535 759 736 691 647 611 561 500 453 416 " +
            "388*2 401 422 745 454 498 546 589 621 639 642 631 606 518 528 499 711 452 444 443 450 465 486 " +
            "511 534 553 564 567 563 779 491 469 429 389 375 382 401 426 453 522 544 592 631 655 664 657 637 " +
            "605 563 475 440 393 374 390 423 460 519 440 665 727 736 712 676 634 587 527 464*4",

            "540*18 526 494 466 444 244 489 488 494 509 533 565 601 639 674 698*2 687 670 656 640 590 314 584 " +
            "558 542 528 517 511 509 512 521 535 554 575 595 612 625 632 633 629 620 606 589 565 525 491 613 " +
            "451 447 455 476 510 553 599 640 672 688 677 655 634 603 563 506 445 398 69 463 477 509 563 633 " +
            "708 751 753 728 636 666 625 567 693 445 409 385 392 414 435 496 515 565 610 642 659 660 646 620 " +
            "583 537 514 495 482 475 476 484 500 522 547 570 588 903 505 499 487 469 446 403 371 369 381 84 " +
            "520 550 593 643 690 711 705 685 658 635 601 557 493*4",

            "540*18 526 494 466 278 485 475 473 479 494 518 549 585 623 658 714 681 676 666 659 645 623 594 " +
            "559 532 515 500 489 482 479 481 489 501 518 826 499 518 532 541 545 543 536 524 509 490 456 421 " +
            "391 387 739 378 396 437 473 516 560 599 628 645 648 864 535 505 467 413 352 337 344 368 401 442 " +
            "488 552 624 692 731 729 702 663 629 552 515 457 417 386*2 402 426 453 548 542 591 485 656 665 " +
            "659 639 607 566 529 508 492 704 467 471 483 503 527 551 572 586 592 589 376 576 556 524 481 447 " +
            "425 416 422 444 481 528 578 620 650 664 661 646 757 536 484 418 365 355 373 405 449 501 571 646 " +
            "712 735 722 689 647 607 551 482*4",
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
