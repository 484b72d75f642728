/*
 * Checks the first half second of a new game: gameHasStarted is false before it runs, then the
 * start menu shows with the song named "0" playing. On first play, Start opens How to Play.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Media;
using PuzzleBlockEnrage;
using Xunit;
using static PuzzleBlockEnrage.Tests.GameRun;

namespace PuzzleBlockEnrage.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoadingGivesWayToPressStartAndStartOpensHowToPlayOnFirstPlay()
        {
            Game1 game = NewGame();
            Assert.False(Field<bool>(game, "gameHasStarted"));
            Run(game, Script(game));
        }

        static IEnumerable<object> Script(Game1 game)
        {
            yield return Seconds(0.5);
            Assert.True(Field<bool>(game, "gameHasStarted"));
            Assert.Equal(Game1.GameState.StartMenu, Game1.gameState);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.Equal("0", MediaPlayer.Queue.ActiveSong.Name);
            yield return Press(Pad.Start);
            Assert.Equal(Game1.GameState.Options_HowToPlay, Game1.gameState);
        }
    }
}
