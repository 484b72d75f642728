/*
 * Drives the real game through the start, first-play and main menus with pad presses and checks
 * the game state after each press. Each test starts from a reset game, so firstPlay is true and
 * trial mode is on.
 */
using System.Collections.Generic;
using PuzzleBlockEnrage;
using Xunit;
using static PuzzleBlockEnrage.Tests.GameRun;

namespace PuzzleBlockEnrage.Tests
{
    public class MenuTests
    {
        [Fact]
        public void FirstPlayInTrialGoesThroughHowToPlayAndTheBuyScreen()
        {
            Play(game => FirstPlay());
        }

        static IEnumerable<object> FirstPlay()
        {
            yield return Seconds(0.2);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.Options_HowToPlay, Game1.gameState);
            yield return Press(Pad.A);
            // Leaving How to Play clears firstPlay, and in trial the buy screen comes before the
            // main menu.
            Assert.False(Game1.firstPlay);
            Assert.Equal(Game1.GameState.BuyMe, Game1.gameState);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.MainMenu, Game1.gameState);
        }

        [Fact]
        public void MainMenuMovesClampAndBDoesNothingYGoesBackXShowsThePurchaseError()
        {
            Play(MainMenu);
        }

        static IEnumerable<object> MainMenu(Game1 game)
        {
            yield return ToMainMenu();
            // Five Downs from entry 0 stop at 3, so the selection clamps at the last entry instead
            // of wrapping.
            yield return Presses(Pad.Down, 5);
            Assert.Equal(3, Field<int>(game, "menuOptionSelect"));
            // Pushing the stick up moves the selection just like the Up button.
            yield return Stick(-1);
            Assert.Equal(2, Field<int>(game, "menuOptionSelect"));
            // Three Ups from 2 would give -1, so ending at 0 shows that the top clamps too.
            yield return Presses(Pad.Up, 3);
            Assert.Equal(0, Field<int>(game, "menuOptionSelect"));
            yield return Press(Pad.B);
            Assert.Equal(Game1.GameState.MainMenu, Game1.gameState);
            Assert.Equal(0, Field<int>(game, "menuOptionSelect"));

            // X on the main menu opens the purchase error screen, and A returns from it.
            yield return Press(Pad.X);
            Assert.Equal(Game1.GameState.PurchaseError, Game1.gameState);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.MainMenu, Game1.gameState);

            yield return Press(Pad.Y);
            Assert.Equal(Game1.GameState.StartMenu, Game1.gameState);
        }
    }
}
