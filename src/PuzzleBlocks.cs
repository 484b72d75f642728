using System;

namespace PuzzleBlockEnrage
{
    /// <summary>
    /// Deals the pieces for every field: the seven four-square pieces at random and, while
    /// BossBlocksOn is set, a larger boss piece as every 15th piece. Shapes are [column, row], 1 for
    /// a square.
    /// </summary>
    class PuzzleBlocks
    {
        public bool BossBlocksOn;
        /// <summary>
        /// Pieces dealt since the last boss piece.
        /// </summary>
        public int BossCounter;

        const int BOSS_EVERY = 15;

        /// <summary>
        /// The first seven names are the normal pieces, the rest the boss pieces; each name has a
        /// preview image under Images/blocks.
        /// </summary>
        static readonly string[] names = { "I", "O", "T", "S", "Z", "J", "L", "Plus", "U", "LongI" };
        const int NORMAL_COUNT = 7;
        static readonly int[][,] blocks =
        {
            shape("1111"),
            shape("11", "11"),
            shape("111", "010"),
            shape("011", "110"),
            shape("110", "011"),
            shape("100", "111"),
            shape("001", "111"),
            shape("010", "111", "010"),
            shape("101", "111"),
            shape("11111"),
        };

        Random random = new Random();
        int next;

        public PuzzleBlocks()
        {
            next = chooseNext();
        }

        /// <summary>
        /// Returns the piece to spawn and deals the one after it.
        /// </summary>
        public int[,] getBlock()
        {
            if (next >= NORMAL_COUNT && !BossBlocksOn)
                next = random.Next(NORMAL_COUNT);

            int dealt = next;
            if (dealt >= NORMAL_COUNT)
                BossCounter = 0;
            else if (BossBlocksOn)
                BossCounter++;

            next = chooseNext();
            return blocks[dealt];
        }

        public string getNextBlockName()
        {
            return names[next];
        }

        private int chooseNext()
        {
            if (BossBlocksOn && BossCounter >= BOSS_EVERY - 1)
                return NORMAL_COUNT + random.Next(names.Length - NORMAL_COUNT);
            return random.Next(NORMAL_COUNT);
        }

        /// <summary>
        /// Builds a shape from its rows as drawn, top row first.
        /// </summary>
        private static int[,] shape(params string[] rows)
        {
            int[,] block = new int[rows[0].Length, rows.Length];
            for (int row = 0; row < rows.Length; row++)
                for (int column = 0; column < rows[row].Length; column++)
                    block[column, row] = rows[row][column] == '1' ? 1 : 0;
            return block;
        }
    }
}
