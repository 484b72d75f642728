/*
 * Answers twelve yes/no award questions by reading the static Statistics at each call, so nothing
 * is cached: an award turns true as soon as its counter reaches the threshold, and false again if
 * Statistics is reset. None of the properties reads the achievements field, so saved values count
 * only after copyToStatistics has put them back into Statistics.
 */
using Microsoft.Xna.Framework;

namespace PuzzleBlockEnrage
{
    /// <summary>
    /// Holds the saved Achievements object and works out the twelve awards from the live
    /// Statistics.
    /// </summary>
    class AchievementHandler : DrawableGameComponent
    {
        public Achievements achievements = new Achievements();

        public AchievementHandler(Game game) : base(game)
        {
        }

        /// <summary>
        /// Every threshold here is inclusive: exactly 1.0 hours already counts.
        /// </summary>
        public bool OneHoursPlayed
        {
            get { return Statistics.totalTimePlayedHoursInGame >= 1; }
        }

        public bool FiveHoursPlayed
        {
            get { return Statistics.totalTimePlayedHoursInGame >= 5; }
        }

        public bool FiveHundredLines
        {
            get { return Statistics.totalLinesDeleted >= 500; }
        }

        public bool TwoThousandLines
        {
            get { return Statistics.totalLinesDeleted >= 2000; }
        }

        public bool LevelTenCompleted
        {
            get
            {
                // Any one of the four modes is enough, so level 10 reached in Classic alone makes
                // this true.
                return Statistics.maxLevelNormalModeEasy >= 10 || Statistics.maxLevelNormalModeMedium >= 10
                    || Statistics.maxLevelNormalModeHard >= 10 || Statistics.maxLevelClassic >= 10;
            }
        }

        public bool LevelFiftyCompleted
        {
            get
            {
                // Classic is left out here and is covered by LevelFiftyClassicCompleted, so a Hard
                // level of 50 makes both this and LevelFiftyHardCompleted true.
                return Statistics.maxLevelNormalModeEasy >= 50 || Statistics.maxLevelNormalModeMedium >= 50
                    || Statistics.maxLevelNormalModeHard >= 50;
            }
        }

        public bool LevelFiftyClassicCompleted
        {
            get { return Statistics.maxLevelClassic >= 50; }
        }

        public bool LevelFiftyHardCompleted
        {
            get { return Statistics.maxLevelNormalModeHard >= 50; }
        }

        /// <summary>
        /// Reading entry 0 needs each table to have at least one entry; a new Achievements copied
        /// back gives each table three, and a score of exactly 500000 counts.
        /// </summary>
        public bool FiveHundredThousander
        {
            get
            {
                // Each table is kept highest first, so its first entry is its best score.
                return Statistics.highScoreNormalModeEasy[0] >= 500000 || Statistics.highScoreNormalModeMedium[0] >= 500000
                    || Statistics.highScoreNormalModeHard[0] >= 500000 || Statistics.highScoreClassicMode[0] >= 500000;
            }
        }

        public bool ConquerDot
        {
            get { return Statistics.dotConquered; }
        }

        public bool TryedOutTwoPlayer
        {
            get { return Statistics.twoPlayerTryed; }
        }

        public bool WatchedTheCredits
        {
            get { return Statistics.creditsViewed; }
        }
    }
}
