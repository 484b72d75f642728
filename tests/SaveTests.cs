/*
 * Checks that a game's statistics and settings persist through a temporary save root. One game
 * clears a line, turns music off and resizes the screen, and a second game built on the same root
 * must load those values. A trial game must write no save file and show zeroed statistics in
 * Options. Another test writes Statistics fields directly and reads the AchievementHandler flags
 * to see which awards follow.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using PuzzleBlockEnrage;
using Xunit;
using static PuzzleBlockEnrage.Tests.GameRun;

namespace PuzzleBlockEnrage.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// Relative path, joined to each test's save root, that locates the XML save.
        /// </summary>
        const string SaveFile = "Block Puzzle's Revenge/BPRSave.XML";

        [Fact]
        public void StatisticsSettingsFirstPlayAndScreenAreaAreSavedAndLoadedAtTheNextStart()
        {
            string saveRoot = TempFolder();
            Game1 game = NewGame(false, saveRoot);
            Run(game, FirstRun(game, saveRoot));
            // Read after the first game finishes, so it holds the grown and moved area kept on the
            // Options screen.
            Rectangle savedArea = Game1.titleSafeRectangle;

            Run(NewGame(false, saveRoot), NextRun(savedArea));
        }

        static IEnumerable<object> FirstRun(Game1 game, string saveRoot)
        {
            yield return Seconds(0.2);
            yield return Press(Pad.Start);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.MainMenu, Game1.gameState);
            // Leaving the first-play How to Play has already written firstPlay as false to disk.
            Assert.Contains("<firstPlay>false</firstPlay>", File.ReadAllText(Path.Combine(saveRoot, SaveFile)));

            yield return Press(Pad.Down);
            yield return Press(Pad.A);
            yield return 2;
            Assert.Equal(Game1.GameState.ClassicGame, Game1.gameState);
            // Filling the bottom row before hard dropping supplies the single deleted line and the
            // 1000 score that the next run expects.
            for (int x = 0; x < 10; x++)
                ClassicGrid(game)[x, 19].FillCheck = Square.FILLED;
            yield return HardDropUntil(Game1.GameState.GameOver);
            yield return Press(Pad.Down);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.MainMenu, Game1.gameState);

            yield return Presses(Pad.Down, 3);
            yield return Press(Pad.A);
            Assert.Equal(1000, Statistics.highScoreClassicMode[0]);
            // A on entry 4, Audio, then A toggles music off, which the next run expects. Down 2
            // and A leave Audio.
            yield return Presses(Pad.Down, 4);
            yield return Press(Pad.A);
            yield return Press(Pad.A);
            yield return Presses(Pad.Down, 2);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.Options, Game1.gameState);

            // Grow the area and move it right, then keep it with A, so the saved area differs from
            // the viewport.
            yield return Presses(Pad.Down, 5);
            yield return Press(Pad.A);
            yield return Stick(-1);
            yield return Press(Pad.Right);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.Options, Game1.gameState);
        }

        static IEnumerable<object> NextRun(Rectangle savedArea)
        {
            yield return Seconds(0.2);
            // These values are loaded from the first game's save before any input.
            Assert.Equal(new[] { 1000, 0, 0 }, Statistics.highScoreClassicMode);
            Assert.Equal(1, Statistics.totalLinesDeleted);
            Assert.Equal(1, Statistics.maxLevelClassic);
            Assert.False(Statistics.isMusicOn);
            Assert.True(Statistics.isSoundEffectsOn);
            Assert.False(Game1.firstPlay);
            Assert.Equal(savedArea, Game1.titleSafeRectangle);
            Assert.Equal(savedArea.Width / 1280f, Game1.titleSafeRatio);

            // With firstPlay loaded as false, Start goes straight to the main menu.
            yield return Press(Pad.Start);
            Assert.Equal(Game1.GameState.MainMenu, Game1.gameState);
            yield return Presses(Pad.Down, 3);
            yield return Press(Pad.A);
            yield return Press(Pad.Down);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.Options_Statistics, Game1.gameState);
            Assert.Equal(1000, Statistics.highScoreClassicMode[0]);
        }

        [Fact]
        public void InTrialNothingIsWrittenAndOptionsStartFromBlankStatistics()
        {
            string saveRoot = TempFolder();
            Run(NewGame(true, saveRoot), Trial(saveRoot));
        }

        static IEnumerable<object> Trial(string saveRoot)
        {
            yield return Seconds(0.2);
            // Set before Options is opened. In trial mode Options shows them back at zero.
            Statistics.totalLinesDeleted = 7;
            Statistics.highScoreClassicMode[0] = 5000;
            yield return Press(Pad.Start);
            yield return Press(Pad.A);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.MainMenu, Game1.gameState);
            yield return Presses(Pad.Down, 3);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.Options, Game1.gameState);
            Assert.Equal(0, Statistics.totalLinesDeleted);
            Assert.Equal(0, Statistics.highScoreClassicMode[0]);
            Assert.False(File.Exists(Path.Combine(saveRoot, SaveFile)));
        }

        [Fact]
        public void AwardsAreEarnedFromTheStatistics()
        {
            Play(Awards);
        }

        static IEnumerable<object> Awards(Game1 game)
        {
            yield return ToOptions(2);
            Assert.Equal(Game1.GameState.Options_Awards, Game1.gameState);
            AchievementHandler awards = Field<AchievementHandler>(game, "achievementHandler");
            // The flags change with no yield after the Statistics writes, so they are derived when
            // read.
            bool[] Flags() => new[] { awards.OneHoursPlayed, awards.FiveHoursPlayed, awards.FiveHundredLines, awards.TwoThousandLines,
                awards.LevelTenCompleted, awards.LevelFiftyCompleted, awards.LevelFiftyClassicCompleted, awards.LevelFiftyHardCompleted,
                awards.FiveHundredThousander, awards.ConquerDot, awards.TryedOutTwoPlayer, awards.WatchedTheCredits };
            Assert.DoesNotContain(true, Flags());

            Statistics.totalTimePlayedHoursInGame = 1;
            Statistics.totalLinesDeleted = 500;
            Statistics.maxLevelClassic = 50;
            Statistics.highScoreNormalModeEasy[0] = 500000;
            Statistics.dotConquered = true;
            // One hour, 500 lines, classic level 50, a 500000 easy score and the dot earn their
            // awards. Level fifty overall, hard mode, five hours, 2000 lines, two player and
            // credits stay false.
            Assert.Equal(new[] { true, false, true, false, true, false, true, false, true, true, false, false }, Flags());

            Statistics.totalTimePlayedHoursInGame = 5;
            Statistics.totalLinesDeleted = 2000;
            Statistics.maxLevelNormalModeHard = 50;
            Statistics.twoPlayerTryed = true;
            Statistics.creditsViewed = true;
            Assert.DoesNotContain(false, Flags());
            yield return Press(Pad.B);
            Assert.Equal(Game1.GameState.Options, Game1.gameState);
        }
    }
}
