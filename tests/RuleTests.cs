/*
 * Checks single rules of the game against Game1 directly: comma grouping, which pad owns each
 * input key, the combo multiplier, easing a revived fish onto its path, demo level picks, set
 * order, and parsing of font descriptions and string widths. Pure functions are called directly;
 * members that need game content run inside GameHost.Play with an iterator that yields nothing and
 * only asserts. GetUninitializedObject builds a GameBoard without running its constructor when
 * only one field is needed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Xunit;

namespace FishieVsNORSAZA.Tests
{
    /// <summary>The rules the jobs rest on.</summary>
    public class RuleTests
    {
        [Theory]
        [InlineData(999, "999")]
        [InlineData(1234, "1,234")]
        [InlineData(123456, "123,456")]
        [InlineData(1234567, "1,234,567")]
        public void TheCommaScoreGroupsDigitsInThrees(int score, string shown)
        {
            Assert.Equal(shown, Game1.getCommaScore(score));
        }

        [Fact]
        public void EachOfTheFiftyTwoKeysBelongsToItsPad()
        {
            // Resets the player lists; the list read below must have an entry for each of the 52
            // keys.
            Game1.initPlayers();
            var confirmed = (List<bool>)Peek.Get(null, "playersConfirmedActive");
            for (int key = 0; key < 52; key++)
            {
                // 8 buttons a pad, then 2 triggers a pad, 1 d-pad a pad and 2 sticks a pad.
                int pad = key < 32 ? key / 8 : key < 40 ? (key - 32) / 2 : key < 44 ? key - 40 : (key - 44) / 2;
                // Only one key is confirmed at a time, and it is cleared again before the next, so
                // each pass tests that key alone.
                confirmed[key] = true;
                for (int p = 0; p < 4; p++)
                    Assert.Equal(p == pad, Game1.padHasPlayers((PlayerIndex)p));
                confirmed[key] = false;
            }
        }

        [Fact]
        public void ThePauseRequestIsNoPlayersKey()
        {
            Game1.initPlayers();
            // -1 is the key value for the pause request, and it must confirm no player.
            Game1.keydown(-1);
            Assert.DoesNotContain(true, (List<bool>)Peek.Get(null, "playersConfirmedActive"));
        }

        [Theory]
        [InlineData(9, 1)]
        [InlineData(10, 2)]
        [InlineData(89, 9)]
        [InlineData(90, 10)]
        public void TheMultiplierRisesEveryTenPreyInARowUpToTen(int combo, int multiplier)
        {
            // Only foodComboCount is set, so getMultiplier must need no other field.
            object board = RuntimeHelpers.GetUninitializedObject(Peek.Type("GameBoard"));
            Peek.Set(board, "foodComboCount", combo);
            // The rows fit combo / 10 + 1 capped at 10: 9 gives 1, 10 gives 2, 89 gives 9 and 90
            // gives 10.
            Assert.Equal(multiplier, Peek.Call(board, "getMultiplier"));
        }

        [Fact]
        public void ARevivedFishEasesFromTheRevivePointOntoItsPath()
        {
            Assert.True(GameHost.Play(Revive).finished);

            static IEnumerable<Func<bool>> Revive()
            {
                // A path that holds still at (300, 400); the fish revives at (0, 0).
                object path = Activator.CreateInstance(Peek.Type("CentredEllipsis"), 300f, 300f, 100f, 100f, 0f, 0f);
                object fish = Activator.CreateInstance(Peek.Type("GameBoard").GetNestedType("Fishie"), path, false, Vector3.One, 0, 0, 0);
                Peek.Call(fish, "revive", 0f, 0f);
                Peek.Call(fish, "update", 25f);
                Peek.Call(fish, "update", 25f);
                // Halfway through the revive the fish is three quarters of the way onto its path.
                Assert.Equal(225f, (float)Peek.Get(fish, "positionx"), 3);
                Assert.Equal(300f, (float)Peek.Get(fish, "positiony"), 3);
                yield break;
            }
        }

        [Fact]
        public void TheDemoPicksAnotherLevelAndADemoSet()
        {
            var demoSets = (int[])Peek.Get("levels", "validDemoSets");
            for (int level = 0; level < 5; level++)
            {
                for (int i = 0; i < 20; i++)
                {
                    // currentLevel is reset before each try, so every try starts from the same
                    // level.
                    Peek.Set("levels", "currentLevel", level);
                    Peek.Call("levels", "demoGame");
                    // makeLevel steps one level on before it builds.
                    int next = (int)Peek.Get("levels", "currentLevel") + 1;
                    // Because of that step, next is the level the demo will build, and it must
                    // differ from the one just played.
                    Assert.InRange(next, 0, 4);
                    Assert.NotEqual(level, next);
                    Assert.Contains((int)Peek.Get("levels", "currentSet"), demoSets);
                }
            }
        }

        [Fact]
        public void AGameRunsThroughAllTenSetsInOrderAndEveryLevelBuilds()
        {
            Assert.True(GameHost.Play(Levels).finished);

            static IEnumerable<Func<bool>> Levels()
            {
                Peek.Call("levels", "newGame");
                // A non-demo board for makeLevel to fill.
                object board = Activator.CreateInstance(Peek.Type("GameBoard"), new object[] { false });
                for (int i = 0; i < 50; i++)
                {
                    if (i > 0)
                    {
                        ((IList)Peek.Get(board, "food")).Clear();
                        ((IList)Peek.Get(board, "threats")).Clear();
                        // Food, threats, title and tune are emptied before each build, so the
                        // checks below prove makeLevel filled them again.
                        Peek.Set(board, "title", null);
                        Peek.Set(board, "tune", null);
                        Peek.Call("levels", "makeLevel", board);
                    }
                    // Fifty builds run through ten sets of five levels: for example, i = 23 gives
                    // set 4 and level 3.
                    Assert.Equal((i / 5, i % 5), ((int)Peek.Get("levels", "currentSet"), (int)Peek.Get("levels", "currentLevel")));
                    Assert.NotEqual(0, ((IList)Peek.Get(board, "food")).Count + ((IList)Peek.Get(board, "threats")).Count);
                    Assert.NotEmpty((string[])Peek.Get(board, "title"));
                    Assert.NotNull(Peek.Get(board, "tune"));
                    // The game counts as finished only on the last level of the last set.
                    Assert.Equal(i == 49, (bool)Peek.Call("levels", "isFinished"));
                }
                // Past the last set, every set is queued again, each once.
                Peek.Call("levels", "makeLevel", board);
                var queued = (List<int>)Peek.Get("levels", "setsRemaining");
                // The set now being played plus the queued sets make up 0 to 9, each exactly once.
                Assert.Equal(Enumerable.Range(0, 10), queued.Append((int)Peek.Get("levels", "currentSet")).OrderBy(s => s));
                yield break;
            }
        }

        [Fact]
        public void TheFontDescriptionGivesEachCharacterItsWidthRectangleAndOffset()
        {
            Assert.True(GameHost.Play(Font).finished);

            static IEnumerable<Func<bool>> Font()
            {
                // Single and double quotes mix in the character list; rectangles past x 1024 wrap.
                object font = Peek.Call("PCR", "loadFont", "Res\\Fonts\\ParserTest");
                var chars = ((IList)Peek.Get(font, "chars")).Cast<object>().ToList();
                Assert.Equal("a'\" ", new string(chars.Select(c => (char)Peek.Get(c, "character")).ToArray()));
                // These per-character widths, with the missing '?' counted as 0, feed the
                // stringWidth check below.
                Assert.Equal(new[] { 5, 6, 7, 3 }, chars.Select(c => (int)Peek.Get(c, "width")));
                Assert.Equal(new[] { new Rectangle(0, 0, 4, 8), new Rectangle(100, 10, 40, 10), new Rectangle(200, 16, 30, 8), Rectangle.Empty },
                    chars.Select(c => (Rectangle)Peek.Get(c, "rect")));
                Assert.Equal(new[] { new Vector2(1, 2), new Vector2(3, 4), new Vector2(5, 6), Vector2.Zero }, chars.Select(c => (Vector2)Peek.Get(c, "offset")));
                Assert.Equal(9, Peek.Get(font, "ascent"));
                Assert.Equal(11, Peek.Get(font, "pointSize"));
                // Characters the font lacks add nothing; the scaled width is truncated.
                Peek.Call("PCR", "setFontScale", font, 1.5f);
                // a, ', a and space give 5 + 6 + 5 + 3 = 19, and 19 × 1.5 = 28.5, which truncates
                // to 28.
                Assert.Equal(28, Peek.Call("PCR", "stringWidth", "a'a ?", font));
                yield break;
            }
        }
    }
}
