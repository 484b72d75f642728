// Runs the real Game1 headless and drives it with SDL's virtual game controller (see
// ../shared/NOTES.md). A test script is an iterator run by a component inside the game loop: it
// yields a number of frames to wait, or another script to run first.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using PuzzleBlockEnrage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PuzzleBlockEnrage.Tests
{
    enum Pad { A = 0, B = 1, X = 2, Y = 3, Start = 6, Up = 11, Down = 12, Left = 13, Right = 14 }

    static class GameRun
    {
        const string SDL = "libSDL2-2.0.so.0";
        [DllImport(SDL)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(SDL)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(SDL)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(SDL)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        static readonly List<IntPtr> pads = new List<IntPtr>();
        /// <summary>
        /// Every game stays referenced: a finalized game tears down its window and GL context
        /// under the next one.
        /// </summary>
        static readonly List<Game1> games = new List<Game1>();

        /// <summary>
        /// A new Game1 with the statics it relies on set back, in trial unless trial is false, saving
        /// into its own temporary folder.
        /// </summary>
        public static Game1 NewGame(bool trial = true, string saveRoot = null)
        {
            Guide.IsTrialMode = trial;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", saveRoot ?? TempFolder());
            new Achievements().copyToStatistics();
            Game1.gameState = Game1.GameState.StartMenu;
            Game1.normalModeDifficulty = Game1.NormalModeDifficulty.Medium;
            Game1.globalPlayerOne = PlayerIndex.One;
            Game1 game = new Game1();
            games.Add(game);
            UsePads(1);
            return game;
        }

        public static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "pbe-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Attaches virtual pads up to count (they stay for the whole run) and releases everything.
        /// </summary>
        public static void UsePads(int count)
        {
            while (pads.Count < count)
                pads.Add(SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0)));
            foreach (IntPtr pad in pads)
            {
                for (int button = 0; button < 15; button++)
                    SDL_JoystickSetVirtualButton(pad, button, 0);
                SDL_JoystickSetVirtualAxis(pad, 1, 0);
            }
        }

        public static void Run(Game1 game, IEnumerable<object> script)
        {
            game.Components.Add(new Driver(game, script));
            game.Run();
        }

        public static void Play(Func<Game1, IEnumerable<object>> script)
        {
            Game1 game = NewGame();
            Run(game, script(game));
        }

        /// <summary>
        /// Holds a button for two frames on the pad of that player (0 is pad one), then leaves it
        /// released for two.
        /// </summary>
        public static IEnumerable<object> Press(Pad button, int pad = 0)
        {
            SDL_JoystickSetVirtualButton(pads[pad], (int)button, 1);
            yield return 2;
            SDL_JoystickSetVirtualButton(pads[pad], (int)button, 0);
            yield return 2;
        }

        public static IEnumerable<object> Presses(Pad button, int count)
        {
            for (int i = 0; i < count; i++)
                yield return Press(button);
        }

        public static IEnumerable<object> ToMainMenu()
        {
            Game1.firstPlay = false;
            yield return Seconds(0.2);
            yield return Press(Pad.Start);
            Assert.Equal(Game1.GameState.MainMenu, Game1.gameState);
        }

        /// <summary>
        /// From the start to Options, then A on the entry (0 How to Play ... 5 Screen size).
        /// </summary>
        public static IEnumerable<object> ToOptions(int entry)
        {
            yield return ToMainMenu();
            yield return Presses(Pad.Down, 3);
            yield return Press(Pad.A);
            Assert.Equal(Game1.GameState.Options, Game1.gameState);
            yield return Presses(Pad.Down, entry);
            yield return Press(Pad.A);
        }

        public static IEnumerable<object> HardDropUntil(Game1.GameState state, int pad = 0)
        {
            for (int i = 0; i < 200 && Game1.gameState != state; i++)
                yield return Press(Pad.Y, pad);
            yield return Until(() => Game1.gameState == state, 8, state.ToString());
        }

        public static IEnumerable<object> Hold(Pad button, bool down)
        {
            SDL_JoystickSetVirtualButton(pads[0], (int)button, (byte)(down ? 1 : 0));
            yield return 2;
        }

        /// <summary>
        /// Pushes the left stick of pad one fully up (-1) or down (1) for two frames.
        /// </summary>
        public static IEnumerable<object> Stick(int direction)
        {
            SDL_JoystickSetVirtualAxis(pads[0], 1, (short)(direction * 32767));
            yield return 2;
            SDL_JoystickSetVirtualAxis(pads[0], 1, 0);
            yield return 2;
        }

        public static IEnumerable<object> Until(Func<bool> condition, double seconds, string what)
        {
            for (int frame = 0; !condition(); frame++)
            {
                if (frame > seconds * 60)
                    throw new TimeoutException("Not reached in " + seconds + " s: " + what);
                yield return 1;
            }
        }

        public static IEnumerable<object> Seconds(double seconds)
        {
            yield return (int)(seconds * 60);
        }

        public static Square[,] SharedGrid(Game1 game)
        {
            return Field<Square[,]>(Field<FieldHandlerComponent>(game, "fieldHandlerComponent"), "gameField");
        }

        public static Square[,] ClassicGrid(Game1 game)
        {
            object classic = Field<SinglePlayerGameField>(Field<FieldHandlerComponent>(game, "fieldHandlerComponent"), "singlePlayerGameField");
            return Field<Square[,]>(classic, "gameField");
        }

        /// <summary>
        /// The squares of the falling piece (controlled) or the filled ones, column by column.
        /// </summary>
        public static List<Point> Cells(Square[,] grid, bool controlled)
        {
            List<Point> cells = new List<Point>();
            for (int x = 0; x < grid.GetLength(0); x++)
                for (int y = 0; y < grid.GetLength(1); y++)
                    if (controlled ? grid[x, y].ControlCheck == Square.CONTROLLED : grid[x, y].FillCheck == Square.FILLED)
                        cells.Add(new Point(x, y));
            return cells;
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        class Driver : DrawableGameComponent
        {
            readonly Stack<IEnumerator<object>> scripts = new Stack<IEnumerator<object>>();
            int frames;
            int resumeAt;

            public Driver(Game game, IEnumerable<object> script) : base(game)
            {
                scripts.Push(script.GetEnumerator());
            }

            public override void Update(GameTime gameTime)
            {
                while (frames >= resumeAt && scripts.Count > 0)
                {
                    IEnumerator<object> script = scripts.Peek();
                    if (!script.MoveNext())
                        scripts.Pop();
                    else if (script.Current is int wait)
                        resumeAt = frames + wait;
                    else
                        scripts.Push(((IEnumerable<object>)script.Current).GetEnumerator());
                }
                if (scripts.Count == 0)
                    Game.Exit();
            }

            /// <summary>
            /// Frames are counted in draws: each comes after an event pump, which is when the
            /// pad's state reaches GamePad.GetState.
            /// </summary>
            public override void Draw(GameTime gameTime)
            {
                frames++;
            }
        }
    }
}
