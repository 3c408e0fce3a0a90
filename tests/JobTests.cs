using System;
using System.Collections.Generic;
using Xunit;

namespace FishieVsNORSAZA.Tests
{
    public class JobTests
    {
        /// <summary>Skips the seven splash images and the storage prompt with the A button.</summary>
        static IEnumerable<Func<bool>> BootToTitle()
        {
            for (int i = 0; i < 7; i++)
            {
                int index = i;
                yield return () => Peek.Board("MultiSplashBoard") is object board && (int)Peek.Get(board, "index") == index;
                yield return Pad.Tap(0, Pad.A);
            }
            yield return () => Peek.Board("StorageSelectionBoard") != null;
            yield return Pad.Tap(0, Pad.A);
            yield return () => Peek.Board("SplashBoard") != null && Peek.GameBoard(true) != null;
        }

        [Fact]
        public void BootSequenceReachesTheTitleWithADemoBoard()
        {
            GameHost.Play(game => BootToTitle());
        }
    }
}
