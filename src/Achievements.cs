/*
 * Carries a snapshot of the saved values between the live statics and the save. copyFromStatistics
 * fills it from Statistics and Game1 before writing, and copyToStatistics puts a loaded snapshot
 * back field by field, so a new saved value needs a field here and a line in both methods. Only
 * primitive fields and int arrays are kept: the screen rectangle and vector are split into their
 * parts. A new object copied back resets every statistic to its default, which the tests use to
 * start each game clean.
 */
using Microsoft.Xna.Framework;

namespace PuzzleBlockEnrage
{
    /// <summary>
    /// Everything the save keeps (BPRSave.XML): the statistics, the settings, firstPlay and the
    /// screen area. A new object holds the same defaults as the statics; a screen height of 0 means
    /// that no screen area was saved.
    /// </summary>
    public class Achievements
    {
        /// <summary>
        /// A new object holds three zero scores per table; copied back, these reset the live tables
        /// to three zeros.
        /// </summary>
        public int[] highScoreNormalModeEasy = new int[3];
        public int[] highScoreNormalModeMedium = new int[3];
        public int[] highScoreNormalModeHard = new int[3];
        public int[] highScoreClassicMode = new int[3];

        /// <summary>
        /// The six counters default to 0, so a new object copied back clears playing time, lines
        /// and every best level.
        /// </summary>
        public double totalTimePlayedHoursInGame;
        public double totalLinesDeleted;
        public double maxLevelNormalModeEasy;
        public double maxLevelNormalModeMedium;
        public double maxLevelNormalModeHard;
        public double maxLevelClassic;

        public bool dotConquered = false;
        public bool creditsViewed = false;
        public bool twoPlayerTryed = false;
        /// <summary>
        /// Music and sound effects default to on, and firstPlay to true, so a reset game behaves as
        /// a first start.
        /// </summary>
        public bool isMusicOn = true;
        public bool isSoundEffectsOn = true;

        public bool firstPlay = true;

        /// <summary>
        /// The rectangle is split into four ints and the vector into two floats; a height of 0, the
        /// default, marks that no screen area was taken.
        /// </summary>
        public int titleSafeRectangleX;
        public int titleSafeRectangleY;
        public int titleSafeRectangleWidth;
        public int titleSafeRectangleHeight;
        public float titleSafeVectorX;
        public float titleSafeVectorY;
        public float titleSafeRatio;

        /// <summary>
        /// Takes the live values of Statistics and Game1 into this object before it is written.
        /// </summary>
        public void copyFromStatistics()
        {
            // Clone gives the snapshot its own arrays, so scores added in the game before the
            // write cannot alter it.
            highScoreNormalModeEasy = (int[])Statistics.highScoreNormalModeEasy.Clone();
            highScoreNormalModeMedium = (int[])Statistics.highScoreNormalModeMedium.Clone();
            highScoreNormalModeHard = (int[])Statistics.highScoreNormalModeHard.Clone();
            highScoreClassicMode = (int[])Statistics.highScoreClassicMode.Clone();

            totalTimePlayedHoursInGame = Statistics.totalTimePlayedHoursInGame;
            totalLinesDeleted = Statistics.totalLinesDeleted;
            maxLevelNormalModeEasy = Statistics.maxLevelNormalModeEasy;
            maxLevelNormalModeMedium = Statistics.maxLevelNormalModeMedium;
            maxLevelNormalModeHard = Statistics.maxLevelNormalModeHard;
            maxLevelClassic = Statistics.maxLevelClassic;

            dotConquered = Statistics.dotConquered;
            creditsViewed = Statistics.creditsViewed;
            twoPlayerTryed = Statistics.twoPlayerTryed;
            isMusicOn = Statistics.isMusicOn;
            isSoundEffectsOn = Statistics.isSoundEffectsOn;

            // firstPlay and the screen area live in Game1, not in Statistics, yet travel in the
            // same save.
            firstPlay = Game1.firstPlay;

            // If Game1's rectangle has height 0 at this point, the snapshot records no area and
            // copyToStatistics will later leave Game1's area untouched.
            titleSafeRectangleX = Game1.titleSafeRectangle.X;
            titleSafeRectangleY = Game1.titleSafeRectangle.Y;
            titleSafeRectangleWidth = Game1.titleSafeRectangle.Width;
            titleSafeRectangleHeight = Game1.titleSafeRectangle.Height;
            titleSafeVectorX = Game1.titleSafeVector2.X;
            titleSafeVectorY = Game1.titleSafeVector2.Y;
            titleSafeRatio = Game1.titleSafeRatio;
        }

        /// <summary>
        /// Puts the saved values back into Statistics and Game1; the screen area only when one was
        /// saved.
        /// </summary>
        public void copyToStatistics()
        {
            // Cloning again keeps the live tables apart from this object, so changes in play do
            // not write back into a loaded snapshot.
            Statistics.highScoreNormalModeEasy = (int[])highScoreNormalModeEasy.Clone();
            Statistics.highScoreNormalModeMedium = (int[])highScoreNormalModeMedium.Clone();
            Statistics.highScoreNormalModeHard = (int[])highScoreNormalModeHard.Clone();
            Statistics.highScoreClassicMode = (int[])highScoreClassicMode.Clone();

            Statistics.totalTimePlayedHoursInGame = totalTimePlayedHoursInGame;
            Statistics.totalLinesDeleted = totalLinesDeleted;
            Statistics.maxLevelNormalModeEasy = maxLevelNormalModeEasy;
            Statistics.maxLevelNormalModeMedium = maxLevelNormalModeMedium;
            Statistics.maxLevelNormalModeHard = maxLevelNormalModeHard;
            Statistics.maxLevelClassic = maxLevelClassic;

            Statistics.dotConquered = dotConquered;
            Statistics.creditsViewed = creditsViewed;
            Statistics.twoPlayerTryed = twoPlayerTryed;
            Statistics.isMusicOn = isMusicOn;
            Statistics.isSoundEffectsOn = isSoundEffectsOn;

            Game1.firstPlay = firstPlay;

            // With height 0 the rectangle, vector and ratio in Game1 all keep their current values
            // instead of becoming an empty area; a new Achievements copied back therefore resets
            // the statistics but not the screen area.
            if (titleSafeRectangleHeight != 0)
            {
                Game1.titleSafeRectangle = new Rectangle(titleSafeRectangleX, titleSafeRectangleY,
                    titleSafeRectangleWidth, titleSafeRectangleHeight);
                Game1.titleSafeVector2 = new Vector2(titleSafeVectorX, titleSafeVectorY);
                Game1.titleSafeRatio = titleSafeRatio;
            }
        }
    }
}
