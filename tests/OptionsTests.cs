/*
 * Drives a running game through the pause menu and the Options screens with iterator scripts. The
 * scripts yield GameRun steps such as presses, stick moves and waits, and place assertions between
 * those steps. Each assertion runs when the script resumes after the previous step. The checks
 * read static game state such as Game1.gameState, Game1.titleSafeRectangle and the Statistics
 * flags, along with MediaPlayer. Private fields are reached by name through Field.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using PuzzleBlockEnrage;
using Xunit;
using static PuzzleBlockEnrage.Tests.GameRun;

namespace PuzzleBlockEnrage.Tests
{
    public class OptionsTests
    {
        [Fact]
        public void StartPausesAndMutesAClassicGameResumeGoesBackToItQuitToTheMainMenu()
        {
            Play(Pause);
        }

        static IEnumerable<object> Pause(Game1 game)
        {
            yield return ToMainMenu();
            yield return Press(Pad.Down);
            yield return Press(Pad.A);
            yield return 2;
            // The grid is kept so later checks can compare the same instance and its piece cells
            // across pause and resume.
            Square[,] grid = ClassicGrid(game);
            yield return Press(Pad.Start);
            Assert.Equal(Game1.GameState.PauseMenu, Game1.gameState);
            Assert.True(MediaPlayer.IsMuted);
            // Snapshot of the piece cells as text. Identical text after 1.5 seconds shows that
            // pausing froze the fall.
            string piece = string.Join(" ", Cells(grid, true));
            yield return Seconds(1.5);
            Assert.Equal(piece, string.Join(" ", Cells(grid, true)));

            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.ClassicGame, Game1.gameState);
            Assert.False(MediaPlayer.IsMuted);
            // The same instance shows that resuming continued the existing game rather than
            // building a new grid.
            Assert.Same(grid, ClassicGrid(game));
            // Unlike the paused wait, the piece must now move within 1.5 seconds.
            yield return Until(() => string.Join(" ", Cells(grid, true)) != piece, 1.5, "piece falls again");

            // Start reopens the pause menu and the entry below Resume quits to the main menu.
            // Music must stay unmuted after leaving.
            yield return Press(Pad.Start);
            yield return Press(Pad.Down);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.MainMenu, Game1.gameState);
            Assert.False(MediaPlayer.IsMuted);
        }

        [Fact]
        public void HowToPlayFromOptionsGoesBackToOptionsOnceFirstPlayIsSaved()
        {
            Run(NewGame(false), HowToPlay());
        }

        static IEnumerable<object> HowToPlay()
        {
            yield return Seconds(0.2);
            yield return Press(Pad.Start);
            // On a first play, Start opens How to Play and A leaves it for the main menu.
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.MainMenu, Game1.gameState);
            yield return Presses(Pad.Down, 3);
            yield return Press(Pad.A);
            // The second A opens How to Play from Options. Leaving it now returns to Options,
            // because first play has already been recorded.
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.Options_HowToPlay, Game1.gameState);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.Options, Game1.gameState);
        }

        [Fact]
        public void CreditsLeftEarlyAreNotMarkedLeftAloneTheyCloseAfter48Seconds()
        {
            Play(game => Credits());
        }

        static IEnumerable<object> Credits()
        {
            yield return ToOptions(3);
            Assert.Equal(Game1.GameState.Credits, Game1.gameState);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.Options, Game1.gameState);
            // Leaving the credits with A before they finish must not set creditsViewed.
            Assert.False(Statistics.creditsViewed);

            yield return Presses(Pad.Down, 3);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.Credits, Game1.gameState);
            // The credits still show at 46 seconds, and the Until allows 4 more. So they must
            // close between 46 and 50 seconds.
            yield return Seconds(46);
            Assert.Equal(Game1.GameState.Credits, Game1.gameState);
            yield return Until(() => Game1.gameState == Game1.GameState.Options, 4, "credits close");
            Assert.True(Statistics.creditsViewed);
        }

        [Fact]
        public void AudioTogglesFlipMusicAndEffectsKeepTheCursorAndMusicFollows()
        {
            Play(Audio);
        }

        static IEnumerable<object> Audio(Game1 game)
        {
            yield return ToOptions(4);
            Assert.Equal(Game1.GameState.Options_Audio, Game1.gameState);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            // Turning music off stops playback, and the cursor stays on entry 0.
            yield return Press(Pad.A);
            Assert.False(Statistics.isMusicOn);
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);
            Assert.Equal(0, Field<int>(game, "menuOptionSelect"));
            // The second entry toggles sound effects. Two presses restore them while the cursor
            // stays on 1.
            yield return Press(Pad.Down);
            yield return Press(Pad.A);
            Assert.False(Statistics.isSoundEffectsOn);
            Assert.Equal(1, Field<int>(game, "menuOptionSelect"));
            yield return Press(Pad.A);
            Assert.True(Statistics.isSoundEffectsOn);
            yield return Press(Pad.Up);
            // Turning music back on restarts playback with the song named "0".
            yield return Press(Pad.A);
            Assert.True(Statistics.isMusicOn);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.Equal("0", MediaPlayer.Queue.ActiveSong.Name);
            // The third entry leaves Audio for Options.
            yield return Press(Pad.Down);
            yield return Press(Pad.Down);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.Options, Game1.gameState);

            // Backing out to the main menu must not interrupt the song.
            yield return Press(Pad.B);
            Assert.Equal(Game1.GameState.MainMenu, Game1.gameState);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.Equal("0", MediaPlayer.Queue.ActiveSong.Name);
        }

        [Fact]
        public void ScreenSizeGrowsMovesResetsCancelsAndKeeps()
        {
            Play(ScreenSize);
        }

        static IEnumerable<object> ScreenSize(Game1 game)
        {
            yield return ToOptions(5);
            Assert.Equal(Game1.GameState.Options_ScreenSize, Game1.gameState);
            // Baseline: the screen-size editor starts from the viewport's title-safe area.
            Rectangle device = game.GraphicsDevice.Viewport.TitleSafeArea;
            Assert.Equal(device, Game1.titleSafeRectangle);

            // Stick(-1) grows the area by 11 wide and 5 high without moving it. The ratio is width
            // over 1280, so a 1280-wide area becomes 1291 wide with a ratio of about 1.0086.
            yield return Stick(-1);
            Assert.Equal(new Rectangle(device.X, device.Y, device.Width + 11, device.Height + 5), Game1.titleSafeRectangle);
            Assert.Equal((device.Width + 11) / 1280f, Game1.titleSafeRatio);
            // Right and Down each shift the location by 5, and titleSafeVector2 follows the
            // rectangle.
            yield return Press(Pad.Right);
            yield return Press(Pad.Down);
            Assert.Equal(new Point(device.X + 5, device.Y + 5), Game1.titleSafeRectangle.Location);
            Assert.Equal(new Vector2(device.X + 5, device.Y + 5), Game1.titleSafeVector2);
            // X resets to the viewport area without leaving the editor.
            yield return Press(Pad.X);
            Assert.Equal(device, Game1.titleSafeRectangle);
            Assert.Equal(Game1.GameState.Options_ScreenSize, Game1.gameState);

            // B after growing cancels the change, so the area and ratio return to the baseline.
            yield return Stick(-1);
            yield return Press(Pad.B);
            Assert.Equal(Game1.GameState.Options, Game1.gameState);
            Assert.Equal(device, Game1.titleSafeRectangle);
            Assert.Equal(device.Width / 1280f, Game1.titleSafeRatio);

            // Reopen the editor, shrink with Stick(1) and move Left, then keep the result with A.
            // The expected area is X minus 5, width minus 11 and height minus 5.
            yield return Presses(Pad.Down, 5);
            yield return Press(Pad.A);
            yield return Stick(1);
            yield return Press(Pad.Left);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.Options, Game1.gameState);
            Assert.Equal(new Rectangle(device.X - 5, device.Y, device.Width - 11, device.Height - 5), Game1.titleSafeRectangle);
        }
    }
}
