/*
 * Plays each mode in the real game: Normal on Hard, Classic, two-player score attack, line
 * clearing and the lock delay. Scripts read private fields through Field and set squares or static
 * scores directly, then wait two frames so the game's Update sees the change before the asserts.
 * Grids are indexed [x, y] with row 19 at the bottom. Normal mode's shared grid holds fields ten
 * columns wide side by side; in two-player, x / 20 tells the two players' halves apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using PuzzleBlockEnrage;
using Xunit;
using static PuzzleBlockEnrage.Tests.GameRun;

namespace PuzzleBlockEnrage.Tests
{
    public class ModeTests
    {
        /// <summary>
        /// One Down from the first main-menu entry selects Classic.
        /// </summary>
        static IEnumerable<object> StartClassic()
        {
            yield return ToMainMenu();
            yield return Press(Pad.Down);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.ClassicGame, Game1.gameState);
            // Two frames let the game spawn the first piece before callers look at the grid.
            yield return 2;
        }

        [Fact]
        public void NormalModeSharesOnePieceAcrossFourFieldsUntilGameOverThenRetries()
        {
            Play(NormalMode);
        }

        static IEnumerable<object> NormalMode(Game1 game)
        {
            yield return ToMainMenu();
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.Options_Difficulty, Game1.gameState);
            yield return Press(Pad.Down);
            yield return Press(Pad.Down);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.NormalGame, Game1.gameState);
            Assert.Equal(Game1.NormalModeDifficulty.Hard, Game1.normalModeDifficulty);
            yield return 2;
            // The first piece starts in the leftmost field, columns 0 to 9.
            Assert.All(Cells(SharedGrid(game), true), cell => Assert.InRange(cell.X, 0, 9));

            // After a hard drop the locked squares stay in the first field while the next piece
            // appears in columns 10 to 19, so play moves from field to field.
            yield return Press(Pad.Y);
            Assert.All(Cells(SharedGrid(game), false), cell => Assert.InRange(cell.X, 0, 9));
            Assert.All(Cells(SharedGrid(game), true), cell => Assert.InRange(cell.X, 10, 19));

            // Drops continue, at most 200, only while gameStatus is GAME_GOING; a topped-out game
            // then shows the animation state.
            for (int i = 0; i < 200 && GameField.gameStatus == GameField.GAME_GOING; i++)
                yield return Press(Pad.Y);
            Assert.Equal(GameField.GAME_OVER_ANIMATION, GameField.gameStatus);
            // x / 10 gives the field index, so four distinct values mean squares were locked in
            // four fields.
            Assert.Equal(4, Cells(SharedGrid(game), false).Select(cell => cell.X / 10).Distinct().Count());
            // Three seconds into the animation the state is still NormalGame; the game-over screen
            // follows within four more.
            yield return Seconds(3);
            Assert.Equal(Game1.GameState.NormalGame, Game1.gameState);
            yield return Until(() => Game1.gameState == Game1.GameState.GameOver, 4, "game-over screen");
            // Only the Hard maximum is recorded, at level 1; Medium keeps its reset value 0.
            Assert.Equal(1, Statistics.maxLevelNormalModeHard);
            Assert.Equal(0, Statistics.maxLevelNormalModeMedium);

            // A on the game-over screen retries with an empty grid and the same difficulty.
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.NormalGame, Game1.gameState);
            yield return 2;
            Assert.Equal(GameField.GAME_GOING, GameField.gameStatus);
            Assert.Empty(Cells(SharedGrid(game), false));
            Assert.Equal(Game1.NormalModeDifficulty.Hard, Game1.normalModeDifficulty);
        }

        [Fact]
        public void ClassicPieceLandsWhereItWasMovedAndToppingOutEntersTheHighScores()
        {
            Play(Classic);
        }

        static IEnumerable<object> Classic(Game1 game)
        {
            yield return StartClassic();
            // Songs are named after their index, and Classic plays level song 1.
            Assert.Equal("1", MediaPlayer.Queue.ActiveSong.Name);
            Square[,] grid = ClassicGrid(game);
            // One Left moves the piece one column from its start, and two Rights then leave it one
            // column right of the start.
            int left = Cells(grid, true).Min(cell => cell.X);
            yield return Press(Pad.Left);
            Assert.Equal(left - 1, Cells(grid, true).Min(cell => cell.X));
            yield return Press(Pad.Right);
            yield return Press(Pad.Right);
            Assert.Equal(left + 1, Cells(grid, true).Min(cell => cell.X));

            List<Point> before = Cells(grid, true);
            yield return Press(Pad.A);
            // Mapping (x, y) to (-y, x) turns the cells a quarter turn; Shape moves both sets to
            // the origin, so only the shape is compared. B turns the piece back.
            Assert.Equal(Shape(before.Select(cell => new Point(-cell.Y, cell.X))), Shape(Cells(grid, true)));
            yield return Press(Pad.B);
            Assert.Equal(Shape(before), Shape(Cells(grid, true)));

            List<Point> piece = Cells(grid, true);
            // On an empty grid the hard drop lands the piece with its lowest square in row 19, so
            // each square moves down by fall and becomes filled.
            int fall = 19 - piece.Max(cell => cell.Y);
            yield return Press(Pad.Y);
            // Sorting both lists by Key puts them in the same order before comparing.
            Assert.Equal(piece.Select(cell => new Point(cell.X, cell.Y + fall)).OrderBy(Key), Cells(grid, false).OrderBy(Key));

            // Filling the whole of row 19 by hand completes it around the dropped piece.
            for (int x = 0; x < 10; x++)
                grid[x, 19].FillCheck = Square.FILLED;
            yield return 2;
            // One line gives 1 squared times 1000.
            Assert.Equal(1000, SinglePlayerGameField.score);

            yield return HardDropUntil(Game1.GameState.GameOver);
            // Over one second on the game-over screen, at most four media state changes show the
            // music is not restarted each frame, and song 0 is then playing.
            int musicChanges = 0;
            EventHandler<EventArgs> countChange = (sender, args) => musicChanges++;
            MediaPlayer.MediaStateChanged += countChange;
            yield return Seconds(1);
            MediaPlayer.MediaStateChanged -= countChange;
            Assert.InRange(musicChanges, 0, 4);
            Assert.Equal("0", MediaPlayer.Queue.ActiveSong.Name);
            // The Classic table holds the 1000 in first place, and the Normal tables stay at zero.
            Assert.Equal(new[] { 1000, 0, 0 }, Statistics.highScoreClassicMode);
            Assert.Equal(1, Statistics.maxLevelClassic);
            Assert.Equal(new[] { 0, 0, 0 }, Statistics.highScoreNormalModeMedium);
        }

        static int Key(Point cell)
        {
            // Unique while y stays below 100: cell (3, 19) gives 319.
            return cell.X * 100 + cell.Y;
        }

        static string Shape(IEnumerable<Point> cells)
        {
            // Example: cells (4, 2) and (5, 2) give "0,0 1,0"; sorting the text makes the result
            // independent of the input order.
            int minX = cells.Min(cell => cell.X);
            int minY = cells.Min(cell => cell.Y);
            return string.Join(" ", cells.Select(cell => (cell.X - minX) + "," + (cell.Y - minY)).OrderBy(text => text));
        }

        [Fact]
        public void TwoPlayersFallInTheirOwnHalvesTheClockAndABlockedSpawnDecideTheWinner()
        {
            Play(TwoPlayer);
        }

        static IEnumerable<object> TwoPlayer(Game1 game)
        {
            // A second pad is attached first, so player two can press A to join.
            UsePads(2);
            yield return ToMainMenu();
            yield return Press(Pad.Down);
            yield return Press(Pad.Down);
            yield return Press(Pad.A);
            // Two Downs reach two-player; the second A confirms the mode, which the assertion
            // shows is FiveMinute.
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.Player2PressStart, Game1.gameState);
            Assert.Equal(Game1.TwoPlayerMode.FiveMinute, Game1.twoPlayerMode);
            yield return Press(Pad.A, 1);
            Assert.Equal(Game1.GameState.TwoPlayer_ScoreAttack, Game1.gameState);
            Assert.Equal(PlayerIndex.Two, Game1.globalPlayerTwo);
            yield return 2;

            Square[,] grid = SharedGrid(game);
            // One controlled piece in each half shows that both players spawn at once.
            Assert.Equal(2, Cells(grid, true).Select(cell => cell.X / 20).Distinct().Count());
            // Player one's drop lands only in the left half; player two's then lands in the right.
            yield return Press(Pad.Y);
            Assert.All(Cells(grid, false), cell => Assert.InRange(cell.X, 0, 19));
            yield return Press(Pad.Y, 1);
            Assert.Equal(2, Cells(grid, false).Select(cell => cell.X / 20).Distinct().Count());

            // With the timer set to 4.99 the result screen is expected within eight seconds, and a
            // score2 of 4000 makes player two the winner.
            TwoPlayerGameField.score2 = 4000;
            TwoPlayerGameField.scoreAttackEndTimer = 4.99;
            yield return Until(() => Game1.gameState == Game1.GameState.TwoPlayerGameOver, 8, "result screen");
            Assert.Equal(TwoPlayerGameField.WinnerStatus.Player2Wins, TwoPlayerGameField.winnerOfGame);
            Assert.True(Statistics.twoPlayerTryed);

            // A on the result screen restarts the match, and score2 starts again from 0.
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.TwoPlayer_ScoreAttack, Game1.gameState);
            yield return 2;
            Assert.Equal(0, TwoPlayerGameField.score2);
            // Player two drops until topped out, and the blocked spawn in that half makes player
            // one the winner.
            yield return HardDropUntil(Game1.GameState.TwoPlayerGameOver, 1);
            Assert.Equal(TwoPlayerGameField.WinnerStatus.Player1Wins, TwoPlayerGameField.winnerOfGame);
            // Down then A picks the second result entry, which returns to the main menu.
            yield return Press(Pad.Down);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.MainMenu, Game1.gameState);
        }

        [Fact]
        public void ClearingOneAndFourRowsScoresTheSquareOfTheLinesTimesAThousand()
        {
            Play(Clearing);
        }

        static IEnumerable<object> Clearing(Game1 game)
        {
            yield return StartClassic();
            Square[,] grid = ClassicGrid(game);
            // Row 19 is full plus one square at (3, 18); clearing the row moves that square down
            // to (3, 19).
            for (int x = 0; x < 10; x++)
                grid[x, 19].FillCheck = Square.FILLED;
            grid[3, 18].FillCheck = Square.FILLED;
            yield return 2;
            Assert.Equal(1000, SinglePlayerGameField.score);
            Assert.Equal(1, SinglePlayerGameField.linesDeleted);
            Assert.Equal(new[] { new Point(3, 19) }, Cells(grid, false));

            // Rows 15 to 18 are full above the moved square: four lines score 4 squared times 1000
            // = 16000, the total becomes 17000 and (3, 19) is left alone.
            for (int y = 15; y < 19; y++)
                for (int x = 0; x < 10; x++)
                    grid[x, y].FillCheck = Square.FILLED;
            yield return 2;
            Assert.Equal(1000 + 16000, SinglePlayerGameField.score);
            Assert.Equal(5, SinglePlayerGameField.linesDeleted);
            Assert.Equal(new[] { new Point(3, 19) }, Cells(grid, false));
            // Statistics counts all five cleared lines, starting from its reset value of 0.
            Assert.Equal(5, Statistics.totalLinesDeleted);
        }

        [Fact]
        public void APieceThatCannotFallLocksOnlyAfterASecond()
        {
            Play(LockDelay);
        }

        static IEnumerable<object> LockDelay(Game1 game)
        {
            yield return StartClassic();
            Square[,] grid = ClassicGrid(game);
            // Holding Down makes the piece fall quickly until one of its squares reaches row 19.
            yield return Hold(Pad.Down, true);
            yield return Until(() => Cells(grid, true).Any(cell => cell.Y == 19), 5, "piece at the bottom");
            yield return Hold(Pad.Down, false);
            // 0.8 seconds after reaching the bottom nothing has locked yet; the piece must lock
            // within three more seconds.
            yield return Seconds(0.8);
            Assert.Empty(Cells(grid, false));
            yield return Until(() => Cells(grid, false).Count > 0, 3, "piece locked");
        }
    }
}
