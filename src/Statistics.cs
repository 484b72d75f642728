/*
 * Holds the game's statistics and settings in static fields, and updates the high-score table and
 * best level for the current mode and difficulty. Both methods pick the stored entry from
 * Game1.gameState and Game1.normalModeDifficulty, change it, and write it back.
 */
using Microsoft.Xna.Framework;

namespace PuzzleBlockEnrage
{
    static class Statistics
    {
        static public bool isStatisticsOn = true;

        //high score
        static public int[] highScoreNormalModeEasy = new int[3];
        /// <summary>
        /// Each table has three slots ordered highest first, all starting at zero.
        /// </summary>
        static public int[] highScoreNormalModeMedium = new int[3];
        static public int[] highScoreNormalModeHard = new int[3];
        static public int[] highScoreClassicMode = new int[3];

        //time statistics
        static public double totalTimePlayedHoursInGame;

        static public bool dotConquered = false;
        static public bool creditsViewed = false;
        static public bool twoPlayerTryed = false;

        //lines
        static public double totalLinesDeleted;
        static public double maxLevelNormalModeEasy;
        static public double maxLevelNormalModeMedium;
        static public double maxLevelNormalModeHard;
        static public double maxLevelClassic;

        static public bool isMusicOn = true;
        static public bool isSoundEffectsOn = true;
        /// <summary>
        /// Inserts score into the table for the current mode, keeping it sorted highest first and
        /// dropping the lowest entry. Example with [50, 30, 10] and 40: index 0 is kept; at index
        /// 1, 40 replaces 30, which is carried down; at index 2, 30 replaces 10, giving [50, 40,
        /// 30]. A score equal to or below every entry, including zero on an all-zero table, changes
        /// nothing.
        /// </summary>
        static public void setHighScore(int score)
        {
            // Arrays are references, so the shift below edits the stored table in place, and the
            // write-back at the end assigns the same array. In states other than normal and
            // classic, this new ten-slot array is edited instead and no stored table changes.
            int[] highScore = new int[10];
            if (Game1.gameState == Game1.GameState.NormalGame)
            {
                if (Game1.normalModeDifficulty == Game1.NormalModeDifficulty.Easy)
                    highScore = highScoreNormalModeEasy;
                if (Game1.normalModeDifficulty == Game1.NormalModeDifficulty.Medium)
                    highScore = highScoreNormalModeMedium;
                if (Game1.normalModeDifficulty == Game1.NormalModeDifficulty.Hard)
                    highScore = highScoreNormalModeHard;
            }
            if (Game1.gameState == Game1.GameState.ClassicGame)
                highScore = highScoreClassicMode;

            {
                int temp = 0;
                int temp1 = 0;
                bool shifted = false;
                for (int i = 0; i < highScore.Length; i++)
                {
                    // The carry step runs before the insertion test, so nothing shifts on the
                    // index where the score goes in. From the next index on, each entry takes the
                    // carried value and passes its own old value down.
                    if (shifted)
                    {
                        temp1 = highScore[i];
                        highScore[i] = temp;
                        temp = temp1;
                    }
                    if (shifted == false)
                    {
                        if (score > highScore[i])
                        {
                            temp = highScore[i];
                            highScore[i] = score;
                            shifted = true;
                        }
                    }
                }
            }
            if (Game1.gameState == Game1.GameState.NormalGame)
            {
                if (Game1.normalModeDifficulty == Game1.NormalModeDifficulty.Easy)
                    highScoreNormalModeEasy = highScore;
                if (Game1.normalModeDifficulty == Game1.NormalModeDifficulty.Medium)
                    highScoreNormalModeMedium = highScore;
                if (Game1.normalModeDifficulty == Game1.NormalModeDifficulty.Hard)
                    highScoreNormalModeHard = highScore;
            }
            if (Game1.gameState == Game1.GameState.ClassicGame)
                highScoreClassicMode = highScore;
        }

        /// <summary>
        /// Keeps the highest level reached for the current mode and difficulty; a lower or equal
        /// level leaves the stored value as it is.
        /// </summary>
        static public void setMaxLevelReached(int level)
        {
            double maxLevel = 0;
            if (Game1.gameState == Game1.GameState.NormalGame)
            {
                if (Game1.normalModeDifficulty == Game1.NormalModeDifficulty.Easy)
                    maxLevel = maxLevelNormalModeEasy;
                if (Game1.normalModeDifficulty == Game1.NormalModeDifficulty.Medium)
                    maxLevel = maxLevelNormalModeMedium;
                if (Game1.normalModeDifficulty == Game1.NormalModeDifficulty.Hard)
                    maxLevel = maxLevelNormalModeHard;
            }
            if (Game1.gameState == Game1.GameState.ClassicGame)
                maxLevel = maxLevelClassic;
            

            if (maxLevel < level)
                maxLevel = level;
            if (Game1.gameState == Game1.GameState.NormalGame)
            {
                if (Game1.normalModeDifficulty == Game1.NormalModeDifficulty.Easy)
                    maxLevelNormalModeEasy = maxLevel;
                if (Game1.normalModeDifficulty == Game1.NormalModeDifficulty.Medium)
                    maxLevelNormalModeMedium = maxLevel;
                if (Game1.normalModeDifficulty == Game1.NormalModeDifficulty.Hard)
                    maxLevelNormalModeHard = maxLevel;
            }
            if (Game1.gameState == Game1.GameState.ClassicGame)
                maxLevelClassic = maxLevel;
            
        }
    }
}
