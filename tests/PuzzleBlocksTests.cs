/*
 * Checks that PuzzleBlocks deals a boss piece (more than four filled squares) on every fifteenth
 * call from a BossCounter of 0 while BossBlocksOn is set, and only four-square pieces once it is
 * cleared.
 */
using System.Linq;
using PuzzleBlockEnrage;
using Xunit;

namespace PuzzleBlockEnrage.Tests
{
    public class PuzzleBlocksTests
    {
        /// <summary>
        /// Counts filled squares by summing every cell, after checking the first dimension is 1 to
        /// 6.
        /// </summary>
        static int Squares(int[,] block)
        {
            Assert.InRange(block.GetLength(0), 1, 6);
            return block.Cast<int>().Sum();
        }

        [Fact]
        public void EveryFifteenthPieceIsABossPieceOnlyWhileBossBlocksAreOn()
        {
            PuzzleBlocks puzzleBlocks = new PuzzleBlocks();
            puzzleBlocks.BossCounter = 0;
            puzzleBlocks.BossBlocksOn = true;
            for (int piece = 1; piece <= 45; piece++)
                Assert.Equal(piece % 15 == 0, Squares(puzzleBlocks.getBlock()) > 4);

            puzzleBlocks.BossBlocksOn = false;
            for (int piece = 1; piece <= 100; piece++)
                Assert.Equal(4, Squares(puzzleBlocks.getBlock()));
        }
    }
}
