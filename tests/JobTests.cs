/*
 * Drives the whole game through scripted runs: each test hands GameHost.Play an iterator of steps,
 * and each step is either a condition to wait for or a pad action from Pad. BootToTitle, StartGame
 * and GetCaught are shared step sequences that tests splice in with foreach, and NextLevelUntil
 * pushes level timers forward. State is read and changed through Peek, so the assertions placed
 * between yields run at that exact point of play. Play returns whether the script reached its end
 * and, in the trial-gate test, the text the game printed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Xunit;

namespace FishieVsNORSAZA.Tests
{
    /// <summary>The game's jobs, each run from Game1 as Program starts it and driven by pad buttons.</summary>
    public class JobTests
    {
        /// <summary>
        /// The cast hands back the game's own list, so writing Scores[0] changes the live score.
        /// </summary>
        static List<int> Scores => (List<int>)Peek.Get(null, "scores");

        /// <summary>
        /// The non-demo GameBoard, or null when only the demo board or no board is open.
        /// </summary>
        static object RealBoard => Peek.GameBoard(false);

        static int Level => (int)Peek.Get("levels", "currentLevel");

        static int Set => (int)Peek.Get("levels", "currentSet");

        /// <summary>
        /// Returns the board's own list, so Clear and Add here act on the game's state.
        /// </summary>
        static IList List(object board, string field) => (IList)Peek.Get(board, field);

        /// <summary>Skips the seven splash images and the storage prompt with the A button.</summary>
        static IEnumerable<Func<bool>> BootToTitle()
        {
            for (int i = 0; i < 7; i++)
            {
                // Copied per pass so each condition keeps its own splash index after the loop
                // moves on.
                int index = i;
                // Waits for splash image number index before tapping A to skip it.
                yield return () => Peek.Board("MultiSplashBoard") is object board && (int)Peek.Get(board, "index") == index;
                yield return Pad.Tap(0, Pad.A);
            }
            yield return () => Peek.Board("StorageSelectionBoard") != null;
            yield return Pad.Tap(0, Pad.A);
            // The title counts as reached only once its state is 2 and a demo board is running
            // behind it.
            yield return () => Peek.Board("SplashBoard") is object title && (int)Peek.Get(title, "state") == 2 && Peek.GameBoard(true) != null;
        }

        /// <summary>From the title to a real game board in play, through the intro and the instructions page.</summary>
        static IEnumerable<Func<bool>> StartGame()
        {
            foreach (var step in BootToTitle())
                yield return step;
            yield return Pad.Tap(0, Pad.A);
            yield return () => Peek.Board("LevelIntroBoard") is object intro && (int)Peek.Get(intro, "state") == 1;
            yield return Pad.Tap(0, Pad.A);
            // The A taps alternate with waits on the intro board's state, so no press lands before
            // the board can take it.
            yield return () => Peek.Board("LevelIntroBoard") is object intro && (int)Peek.Get(intro, "state") == 4;
            yield return Pad.Tap(0, Pad.A);
            // Play has begun once a real, non-demo board reports state 1.
            yield return () => RealBoard is object board && (int)Peek.Get(board, "state") == 1;
        }

        /// <summary>Runs the level timer out until the game reaches the given level of the given set.</summary>
        static Func<bool> NextLevelUntil(int set, int level) => () =>
        {
            // Checked before the timer is pushed, so the run stops exactly on the target and is
            // not pushed past it.
            if (Set == set && Level == level)
                return true;
            // Setting spawnCooldown to 1 on each poll runs the level timer out until the level
            // advances.
            Peek.Set(RealBoard, "spawnCooldown", 1f);
            return false;
        };

        /// <summary>
        /// The first threat in state 0, or null when none is swimming yet.
        /// </summary>
        static object SwimmingThreat(object board) => List(board, "threats").Cast<object>().FirstOrDefault(t => (int)Peek.Get(t, "state") == 0);

        /// <summary>Moves the first player fish onto a swimming threat until it is caught.</summary>
        static IEnumerable<Func<bool>> GetCaught()
        {
            yield return NextLevelUntil(0, 2);
            // Captured once, because the test waiting on this sequence can see the real board
            // close when the last fish is gone.
            object board = RealBoard;
            yield return () =>
            {
                object threat = SwimmingThreat(board);
                // Finishes as soon as no player fish remain, whether or not a threat was found on
                // this poll.
                if (List(board, "playerFishies").Count == 0)
                    return true;
                // With no swimming threat yet, the poll just waits for the next frame.
                if (threat != null)
                {
                    object fish = List(board, "playerFishies")[0];
                    Peek.Set(fish, "positionx", Peek.Get(threat, "positionx"));
                    Peek.Set(fish, "positiony", Peek.Get(threat, "positiony"));
                }
                return false;
            };
        }

        [Fact]
        public void BootSequenceReachesTheTitleWithADemoBoard()
        {
            Assert.True(GameHost.Play(Boot).finished);

            static IEnumerable<Func<bool>> Boot()
            {
                // The first splash board must appear before the seven images that BootToTitle
                // skips.
                yield return () => Peek.Board("PriretraSplashBoard") != null;
                foreach (var step in BootToTitle())
                    yield return step;
                // With no save file, the high score starts at 0 and the title scroller begins with
                // it.
                Assert.Equal(0, (int)Peek.Get(null, "highScore"));
                Assert.StartsWith("HIGHSCORE: 0 ", (string)Peek.Get(Peek.Board("SplashBoard"), "scrollerText"));
            }
        }

        [Fact]
        public void AButtonAtTheStoragePromptLoadsTheSavedHighScore()
        {
            Assert.True(GameHost.Play(Load).finished);

            static IEnumerable<Func<bool>> Load()
            {
                // The save is written before boot, so the storage prompt has a file to load.
                Directory.CreateDirectory(GameHost.SaveFolder);
                using (var file = File.Create(Path.Combine(GameHost.SaveFolder, "highscore.xml")))
                    new XmlSerializer(typeof(int)).Serialize(file, 1234);
                foreach (var step in BootToTitle())
                    yield return step;
                // 1234 comes back through the comma grouping as 1,234.
                Assert.StartsWith("HIGHSCORE: 1,234 ", (string)Peek.Get(Peek.Board("SplashBoard"), "scrollerText"));
            }
        }

        [Fact]
        public void ButtonsPressedWhileJoiningSpawnTheirPlayersFish()
        {
            // Three pads are attached, so pads 0 and 2 can both join.
            Assert.True(GameHost.Play(Join, pads: 3).finished);

            static IEnumerable<Func<bool>> Join()
            {
                foreach (var step in BootToTitle())
                    yield return step;
                yield return Pad.Tap(0, Pad.A);
                yield return () => Peek.Board("LevelIntroBoard") != null;
                // Pad 2's B and pad 0's left trigger join during the intro, next to pad 0's A that
                // started it.
                yield return Pad.Tap(2, Pad.B);
                yield return Pad.PullLeftTrigger(0);
                yield return () => (int)Peek.Get(Peek.Board("LevelIntroBoard"), "state") == 1;
                yield return Pad.Tap(0, Pad.A);
                yield return () => (int)Peek.Get(Peek.Board("LevelIntroBoard"), "state") == 4;
                // Three entries, matching the three keys that joined.
                Assert.Equal(3, ((string[])Peek.Get(RealBoard, "instructions")).Length);
                yield return Pad.Tap(2, Pad.B);
                yield return () => (int)Peek.Get(RealBoard, "state") == 1;
                var players = List(RealBoard, "playerFishies").Cast<object>().Select(f => (int)Peek.Get(f, "playerNum"));
                // These are key indexes in the 52-key layout RuleTests checks: 0 and 17 fall in
                // the button ranges of pads 0 and 2, and 32 in pad 0's trigger range.
                Assert.Equal(new[] { 0, 17, 32 }, players.OrderBy(p => p));
                // Play started with pad 2's B, so pad 0's A, pressed and let go on the intro page,
                // has reached its fish as let go.
                Assert.DoesNotContain(true, List(RealBoard, "playerFishies").Cast<object>().Select(f => (bool)Peek.Get(f, "button")));
            }
        }

        [Fact]
        public void PlayingScoresTheComboAndMovesThroughLevelsAndSets()
        {
            Assert.True(GameHost.Play(Play).finished);

            static IEnumerable<Func<bool>> Play()
            {
                foreach (var step in StartGame())
                    yield return step;
                // Board and fish are held so they stay reachable while RealBoard is looked up
                // again in the waits.
                object board = RealBoard;
                object fish = List(board, "playerFishies")[0];

                // Eating prey adds the multiplier of the combo: 26 to 29 prey in a row give 3.
                Peek.Set(board, "foodComboCount", 25);
                object prey = List(board, "food")[0];
                yield return () =>
                {
                    Peek.Set(fish, "positionx", Peek.Get(prey, "positionx"));
                    Peek.Set(fish, "positiony", Peek.Get(prey, "positiony"));
                    return !List(board, "food").Contains(prey);
                };
                // Counts every prey eaten while the fish chased this one, which can be more than
                // one.
                int eaten = (int)Peek.Get(board, "foodComboCount") - 25;
                // Keeping eaten between 1 and 4 keeps the combo between 26 and 29, so every prey
                // scored with a multiplier of 3.
                Assert.InRange(eaten, 1, 4);
                Assert.Equal(3 * eaten, Scores[0]);

                // Clearing every prey and threat gives each living fish 1000 and the next level.
                List(board, "food").Clear();
                // With no prey left, the level is cleared and Level moves from 0 to 1.
                yield return () => Level == 1;
                Assert.Equal(3 * eaten + 1000, Scores[0]);

                // The level timer moves on too; a bullet that hits a threat resets the combo.
                yield return NextLevelUntil(0, 2);
                object threat = null;
                yield return () => (threat = SwimmingThreat(board)) != null;
                // The combo is raised first so that its drop to 0 proves the hit reset it.
                Peek.Set(board, "foodComboCount", 15);
                // The bullet is built at the threat's own position, so it hits on the next update.
                List(board, "playerBullets").Add(Activator.CreateInstance(Peek.Type("GameBoard").GetNestedType("PlayerBullet"),
                    Peek.Get(threat, "positionx"), Peek.Get(threat, "positiony"), 0f, 0f, 0f, 0f, 0, 255, 255, 255));
                yield return () => !List(board, "threats").Contains(threat);
                Assert.Equal(0, (int)Peek.Get(board, "foodComboCount"));

                // After level 4 the set changes.
                yield return NextLevelUntil(0, 4);
                // Level 4 of set 0 is followed by level 0 of set 1.
                yield return NextLevelUntil(1, 0);
            }
        }

        [Fact]
        public void LosingTheLastFishBringsTheTitleBack()
        {
            Assert.True(GameHost.Play(Lose).finished);

            static IEnumerable<Func<bool>> Lose()
            {
                foreach (var step in StartGame())
                    yield return step;
                // A high score that the fish cannot beat.
                Peek.Set(null, "highScore", 1000000);
                // Getting caught with the only fish ends the game.
                foreach (var step in GetCaught())
                    yield return step;
                yield return () => RealBoard == null && Peek.Board("SplashBoard") != null;
                // One million cannot be beaten, so no high-score board appears and nothing is
                // saved.
                Assert.Null(Peek.Board("NewHighScoreBoard"));
                Assert.False(File.Exists(Path.Combine(GameHost.SaveFolder, "highscore.xml")));
            }
        }

        [Fact]
        public void ANewHighScoreIsSavedAndAButtonBringsTheTitleBack()
        {
            Assert.True(GameHost.Play(HighScore).finished);

            static IEnumerable<Func<bool>> HighScore()
            {
                foreach (var step in StartGame())
                    yield return step;
                // 5000 beats the starting high score of 0.
                Scores[0] = 5000;
                foreach (var step in GetCaught())
                    yield return step;
                yield return () => Peek.Board("NewHighScoreBoard") != null;
                int highScore = (int)Peek.Get(null, "highScore");
                // The upper bound leaves room for points earned between this assignment and the
                // catch.
                Assert.InRange(highScore, 5000, 6000);
                // The saved file must hold the same integer the game now shows as its high score.
                using (var file = File.OpenRead(Path.Combine(GameHost.SaveFolder, "highscore.xml")))
                    Assert.Equal(highScore, new XmlSerializer(typeof(int)).Deserialize(file));
                // A is pressed only after alpha reaches 1, and the title stays closed until then.
                yield return () => (float)Peek.Get(Peek.Board("NewHighScoreBoard"), "alpha") >= 1;
                Assert.Null(Peek.Board("SplashBoard"));
                yield return Pad.Tap(0, Pad.A);
                yield return () => Peek.Board("SplashBoard") != null;
            }
        }

        [Fact]
        public void FinishingTheLastSetPlaysTheGameOverSequence()
        {
            // Running through a whole last level and the game-over sequence needs more than the
            // default time.
            Assert.True(GameHost.Play(Finish, maxSeconds: 90).finished);

            static IEnumerable<Func<bool>> Finish()
            {
                foreach (var step in StartGame())
                    yield return step;
                // Behind the trial gate: the test moves the game to the last set itself.
                Peek.Set("levels", "currentSet", 9);
                // Starting on level 3 leaves a single level change before the last level, 4, of
                // set 9.
                Peek.Set("levels", "currentLevel", 3);
                yield return NextLevelUntil(9, 4);
                // One more timer push ends the last level of the last set.
                Peek.Set(RealBoard, "spawnCooldown", 1f);
                yield return () => Peek.Board("GameOverBoard") != null;
                yield return () => Peek.Board("SplashBoard") != null;
                // Level is -1 rather than 0, since makeLevel steps one level on before it builds,
                // as RuleTests shows.
                Assert.Equal(-1, Level);
                Assert.Equal(0, Set);
                Assert.DoesNotContain(true, (List<bool>)Peek.Get(null, "playersActive"));
            }
        }

        [Fact]
        public void TheTrialGateAtTheFifthSetShowsTheUpsellAndExits()
        {
            var (finished, output) = GameHost.Play(Gate);
            // The game exits by itself, so the script never reaches its end.
            Assert.False(finished);
            Assert.Contains("You need to purchase the game", output);

            static IEnumerable<Func<bool>> Gate()
            {
                foreach (var step in StartGame())
                    yield return step;
                // Set 4 is the fifth set, where the gate appears.
                yield return NextLevelUntil(4, 0);
                // A step that never holds, so only the game's own exit can end the run.
                yield return () => false;
            }
        }

        [Fact]
        public void TheIdleTitleReplacesItsDemoBoard()
        {
            Assert.True(GameHost.Play(Demo).finished);

            static IEnumerable<Func<bool>> Demo()
            {
                foreach (var step in BootToTitle())
                    yield return step;
                // The demo board that was shown behind the title at the start.
                object first = Peek.GameBoard(true);
                object second = null;
                // Waits for any GameBoard other than the first, checked against the first by
                // reference.
                yield return () => (second = Peek.Boards.FirstOrDefault(b => b.GetType().Name == "GameBoard" && b != first)) != null;
                Assert.True((bool)Peek.Get(second, "demo"));
                // The old demo board reports state 2 and the new one state 1.
                Assert.Equal(2, (int)Peek.Get(first, "state"));
                Assert.Equal(1, (int)Peek.Get(second, "state"));
                Assert.Empty(List(second, "playerFishies"));
                Assert.InRange((float)Peek.Get(Peek.Board("SplashBoard"), "stateTime"), 0f, 10f);
            }
        }
    }
}
