/*
 * Runs one ten-column slice of a shared 40-by-20 falling-block grid. Each instance owns columns
 * fieldNumber*10 to fieldNumber*10+9, while most state is static and shared by every instance,
 * including the falling piece's origin, spawn offset, score, level, drop speed and game status.
 * Every slice clears its own full rows and builds up its own timed handicaps each frame, but only
 * the slice whose columns contain the piece's origin applies gravity, reads the gamepad and
 * handles level changes. When the piece locks, the spawn offset moves ten columns, so the next
 * piece starts in the next slice. startNewGame must run before Update or Draw, because it creates
 * every Square.
 */
using System.Collections.Generic;
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace PuzzleBlockEnrage
{
    /// <summary>
    /// Instances cooperate on a single falling piece because origin, newBlockOffset, the input
    /// timers and the drop timers are static. Instance fields hold only this slice's handicap slots
    /// and labels, its handicap and death timers, its field number and its references to the grid,
    /// textures and piece source.
    /// </summary>
    class GameField
    {
        #region FIELDS AND PROPERTIES
            #region CONSTANTS
                //CONSTANTS-------------------
                public const int GAME_GOING = 0; //NORMAL GAME
                /// <summary>
                /// Set by giveNewBlock when a new piece would overlap FILLED squares, and by
                /// negativeEffectHandler on an instant death; from then on Update runs the end
                /// animation instead of play.
                /// </summary>
                public const int GAME_OVER_ANIMATION = 1; //BLOCK GAME OVER ANIMATION BEFORE GAME OVER SCREEN
                /// <summary>
                /// Set by gameOverAnimation after its twentieth 250 ms step, once the whole grid
                /// has been covered.
                /// </summary>
                public const int GAME_OVER = 2; //GAME IS OVER AND SHOW GAME OVER SCREEN

                //DIRECTION CONSTANTS----------
                private const int LEFT = 0; //MAY OVERLAP
                /// <summary>
                /// LEFT and RIGHT are also the rotation directions that moveControlledBlock passes
                /// to rotateBlock, which treats RIGHT as one quarter turn and any other value as
                /// the opposite turn.
                /// </summary>
                private const int RIGHT = 1; //MAY OVERLAP
                private const int UP = 2;
                private const int DOWN = 3;
                /// <summary>
                /// Passed as rotationDirection to moveControlledBlock to mean a plain translation
                /// with no rotation.
                /// </summary>
                private const int NONE = 4;

                //CRIPPLE CONSTANTS------------
                private const int NO_CRIPPLE = 0;
                /// <summary>
                /// Handicap values belong to their own slot: cripple1 is compared only with C1
                /// constants, cripple2 only with C2 constants, and so on, so the values 1 and 2
                /// repeat across slots without clashing.
                /// </summary>
                private const int C1DISABLEDOWN = 1;
                /// <summary>
                /// Draw hides rows 0 to 4 of this slice, the top quarter of its 20 rows.
                /// </summary>
                private const int C1QUARTERSCREEN = 2;

                /// <summary>
                /// Draw hides the slice's leftmost and rightmost columns across all 20 rows.
                /// </summary>
                private const int C2SIDEINVISIBLE = 1;
                /// <summary>
                /// Update halves the gravity interval while this is active; for example, 960 ms
                /// becomes 480 ms.
                /// </summary>
                private const int C2SPEEDDOUBLE = 2;

                /// <summary>
                /// inputDetection skips all left-move handling, both new presses and held repeats.
                /// </summary>
                private const int C3STOPLEFT = 1;
                /// <summary>
                /// inputDetection ignores the A and B rotation buttons.
                /// </summary>
                private const int C3DISABLEROTATION = 2;

                /// <summary>
                /// Draw hides all 200 squares of the slice. In this file it is the only handicap
                /// that hides the bottom-middle square, which drives the instant-death timer and
                /// makes giveNewBlock skip the slice.
                /// </summary>
                private const int C4FIELDINVISIBLE = 1;
                //-----------------------------
            #endregion
            #region SERIALIZED VARIABLES
                //BASE VARIABLES--------------------------------
                /*MAY BE REFERENCED TO BY ANY CLASS*/
                public bool disableCripple = false;
                /// <summary>
                /// Set to true when a single deleteLines pass removes more than three rows; in this
                /// file it is cleared again only by startNewGame.
                /// </summary>
                public static bool resetCrippleTimer = false;
                /// <summary>
                /// One status for the whole game; every slice reads and writes the same value.
                /// </summary>
                public static int gameStatus = GAME_GOING;
                /// <summary>
                /// Shared by all slices; deleteLines adds 1000 times the square of the number of
                /// rows it cleared in one pass.
                /// </summary>
                public static int score;
                /// <summary>
                /// Shared level counter, raised by levelHandler every 15 cleared lines.
                /// </summary>
                public static int level;
                /// <summary>
                /// Static, so every instance's deleteLines adds to it; levelHandler and
                /// statisticsHandler both read this shared total.
                /// </summary>
                public static int linesDeleted; //THIS VALUE IS SPECIFIC TO ONLY SIDE A, NOT B
                /// <summary>
                /// Read-only access to the shared gravity interval in milliseconds.
                /// </summary>
                public double BaseTimeToDrop
                {
                    get { return baseTimeToDrop; }
                }

                /// <summary>
                /// First column of the slice where the next piece spawns: 0, 10, 20 or 30.
                /// dropCheck and giveNewBlock advance it by 10 and wrap 40 back to 0.
                /// </summary>
                private static int newBlockOffset = 0;
                /// <summary>
                /// Value of linesDeleted at the previous statisticsHandler call, so that only newly
                /// cleared lines are added to the totals.
                /// </summary>
                private static int oldLinesDeleted = 0; //FOR STATISTICS

                //FOR ANIMATION PURPOSES--------------------
                private static int gameOverAnimationCounter = 0;
                /// <summary>
                /// Number of grid columns already restyled in the level-change sweep; it runs from
                /// 0 to 40 and is reset when the sweep ends.
                /// </summary>
                private static int fieldChangeAnimationCounter = 0;

                /// <summary>
                /// Gravity interval in milliseconds. It starts at 1000 and is multiplied by 0.96 at
                /// each level-up, with a floor of 300.
                /// </summary>
                private static double baseTimeToDrop;
                /// <summary>
                /// Interval actually compared with moveBlockDownTimer; Update recomputes it from
                /// baseTimeToDrop every frame, halving it under the speed handicap.
                /// </summary>
                private double currentTimeToDrop = 1000;
                /// <summary>
                /// Seconds between handicap stages. It is set to 50 times the difficulty's integer
                /// value, then shrinks by 0.96 per level down to a floor that depends on the
                /// difficulty.
                /// </summary>
                private static double baseTimeToCripple;

                //INPUT TIMERS------------------------
                private static double leftInputTimer = 0;
                /// <summary>
                /// leftInputTimer measures how long left has been held, up to the 300 ms delay
                /// before auto-repeat; leftHoldTimer then counts the 100 ms gaps between repeats.
                /// The right and down pairs work the same way.
                /// </summary>
                private static double leftHoldTimer = 0;
                private static double rightInputTimer = 0;
                private static double rightHoldTimer = 0;
                private static double downInputTimer = 0;
                private static double downHoldTimer = 0;

                /// <summary>
                /// Milliseconds since the last gravity step; it is reset by each step and by
                /// giveNewBlock.
                /// </summary>
                private static double moveBlockDownTimer = 0;
                /// <summary>
                /// Lock delay: milliseconds since a downward move was refused. Once it passes 1000,
                /// dropCheck decides whether the piece locks.
                /// </summary>
                private static double dropCheckTimer = 0;

                //FOR ANIMATION PURPOSES-----------------------
                private static double gameOverAnimationTimer = 0;
                /// <summary>
                /// Milliseconds toward the next 250 ms step of the level-change sweep.
                /// </summary>
                private static double fieldChangeTimer = 0;

                /// <summary>
                /// True while the level-change sweep is restyling columns; levelHandler clears it
                /// after the fortieth column.
                /// </summary>
                private static bool manipulatingField = false; //FOR FIELD CHANGE ANIMATION
                /// <summary>
                /// Set when a gravity or down-button move is refused, which starts the lock delay.
                /// </summary>
                private static bool timeToDropCheck = false;

                private static KeyboardState oldKeyBoardState = Keyboard.GetState();
                /// <summary>
                /// The previous frame's gamepad state. inputDetection compares it with the current
                /// state to tell a fresh press from a hold, and startNewGame refreshes it so that
                /// buttons held across games don't count as new presses.
                /// </summary>
                public static GamePadState oldGamePadState = GamePad.GetState(Game1.globalPlayerOne);

                /// <summary>
                /// Unfilled-square texture that the level sweep applies to each column; when it is
                /// null, only the rotation is applied.
                /// </summary>
                private static Texture2D fieldImage = null;
                /// <summary>
                /// Angle in degrees given to every swept square, converted to radians when applied.
                /// </summary>
                private static int fieldRotationDegrees;

                /// <summary>
                /// Top-left corner of the falling piece's bounding box: the leftmost column and the
                /// topmost row that hold a CONTROLLED square. It is not always a square of the
                /// piece itself. Because it is shared, it decides which slice's Update drives play.
                /// </summary>
                private static Point origin = new Point(0, 0);
                /// <summary>
                /// Chooses between the two possible handicaps of slots 1 to 3, with even odds.
                /// </summary>
                private static Random randNum = new Random();

                /// <summary>
                /// Indexed [column, row] as 40 by 20, with row 0 at the top. Squares carry
                /// FillCheck for settled blocks, ControlCheck for the falling piece, IsMarked for
                /// the landing marker, and an invisible flag.
                /// </summary>
                private Square[,] gameField;
                //CRIPPLE----------------------------
                private int cripple1 = NO_CRIPPLE;
                /// <summary>
                /// Handicap slots of this slice, where NO_CRIPPLE means inactive.
                /// negativeEffectHandler fills them in order as crippleTimer passes 1, 2, 3 and 4
                /// times baseTimeToCripple. A cleared row, or disableCripple, empties all four at
                /// once.
                /// </summary>
                private int cripple2 = NO_CRIPPLE;
                private int cripple3 = NO_CRIPPLE;
                private int cripple4 = NO_CRIPPLE;

                /// <summary>
                /// Seconds since this slice last cleared a row, or since the game started. It
                /// advances in every slice while the game is running, whichever slice holds the
                /// piece.
                /// </summary>
                private double crippleTimer = 0; //RANDOMIZER FOR MIST CRIPPLES

                /// <summary>
                /// Seconds the slice's bottom-middle square has stayed hidden; it drops back to 0
                /// as soon as that square is visible again, and reaching 120 ends the game.
                /// </summary>
                private double instantDeathTimer = 0; //FOR INSTANT 120 SECOND DEATH

                /// <summary>
                /// Label shown by Draw for each handicap slot; negativeEffectHandler empties a
                /// label whenever its slot is NO_CRIPPLE.
                /// </summary>
                private string cripple1String = "";
                private string cripple2String = "";
                private string cripple3String = "";
                private string cripple4String = "";
                //-----------------------
                #endregion
            #region NON-SERIALIZED VARIABLES
                //RENDERING VARIABLES-------------------------------
                private SpriteFont spriteFont;
                private string debugText2 = "";
                private string debugText = "";
                //--------------------------------------------------
                //OTHER VARIABLES----------------------------------
                private PuzzleBlocks puzzleBlocks;
                /// <summary>
                /// Textures indexed by FieldHandlerComponent constants. The BLOCK texture's width
                /// and height also set the spacing of squares on screen.
                /// </summary>
                private List<Texture2D> blockImages;

                /// <summary>
                /// Slice index. This instance owns columns fieldNumber*10 to fieldNumber*10+9, so
                /// values 0 to 3 cover the 40 columns.
                /// </summary>
                private int fieldNumber;

                #endregion
            #endregion
        #region METHODS
            #region RELATED TO OBJECT INITIALIZATION
                //CONSTRUCTOR------------------------------------------------------------------------
                public GameField(List<Texture2D> blockImages, SpriteFont spriteFont, int fieldNumber,
                    Square[,] gameField, PuzzleBlocks puzzleBlocks)
                {
                    // The constructor only stores references; startNewGame later fills gameField
                    // with new Squares.
                    this.blockImages = blockImages;
                    this.spriteFont = spriteFont;
                    this.fieldNumber = fieldNumber;
                    this.gameField = gameField;
                    this.puzzleBlocks = puzzleBlocks;
                }
                //USER DEFINED, CALLED ONLY ONCE AT GAME INITIALIZATION ONLY NOT NEW GAME---------------------
                public void startNewGame()
                {
                    // Resets this slice's handicaps and the shared static state, such as score,
                    // level, speed, spawn offset, timers and status, then creates all 40 by 20
                    // Squares and spawns the first piece.
                    disableCripple = false;

                    resetCrippleTimer = false;

                    oldKeyBoardState = Keyboard.GetState();
                    oldGamePadState = GamePad.GetState(Game1.globalPlayerOne);

                    //CRIPPLE----
                    cripple1 = cripple2 = cripple3 = cripple4 = NO_CRIPPLE;

                    cripple1String = cripple2String = cripple3String = cripple4String = "";

                    //---------
                    currentTimeToDrop = 1000;
                    baseTimeToDrop = 1000;
                    // The difficulty enum is cast to int; for example, an integer value of 2 would
                    // give 100 seconds per handicap stage.
                    baseTimeToCripple = 50 * (int)Game1.normalModeDifficulty;

                    // Resetting the offset and origin first makes the first piece spawn in slice
                    // 0.
                    newBlockOffset = 0;

                    gameOverAnimationCounter = 0;
                    gameOverAnimationTimer = 0;
                    fieldChangeAnimationCounter = 0;

                    // Restoring GAME_GOING lets Update return to normal play after a finished
                    // game.
                    gameStatus = GAME_GOING;
                    linesDeleted = 0;
                    level = 0;

                    origin = Point.Zero;
                    score = 0;
                    oldLinesDeleted = 0;

                    // Clearing these flags stops any level sweep or pending lock delay carried
                    // over from a previous game.
                    manipulatingField = false;
                    timeToDropCheck = false;
                    dropCheckTimer = 0;

                    crippleTimer = 0;
                    instantDeathTimer = 0;

                    // Extra horizontal gap added before each slice's columns, so that the four
                    // slices are drawn apart.
                    float sidebarWidth = 0;

                    //INITIAL BLOCK POSITION--
                    for (int i = 0; i < 40; i++)
                    {
                        // Trace: at i = 0 the gap becomes 18, and the next check replaces it with
                        // 9. Each later multiple of 10 adds 18, so columns 0-9 get 9, columns
                        // 10-19 get 27, columns 20-29 get 45 and columns 30-39 get 63, all before
                        // scaling.
                        if ((i % 10) == 0)
                            sidebarWidth += 18;

                        if (i == 40)
                            sidebarWidth = 250;

                        if (i == 0)
                            sidebarWidth = 9;

                        for (int j = 0; j < 20; j++)
                        {
                            // x = safe-area left + (column * texture width + gap) *
                            // titleSafeRatio. y = safe-area top + row * texture height *
                            // titleSafeRatio + 5% of the safe height. Every Square starts with
                            // rotation 0.
                            gameField[i, j] = new Square(blockImages[FieldHandlerComponent.BLOCK], new Vector2(
                                Game1.titleSafeRectangle.Left + (i * blockImages[FieldHandlerComponent.BLOCK].Width
                                + sidebarWidth) * Game1.titleSafeRatio, j * blockImages[FieldHandlerComponent.BLOCK].Height * Game1.titleSafeRatio +
                                Game1.titleSafeRectangle.Top + Game1.titleSafeRectangle.Height * 0.05f), 0);
                        }
                    }
                    // Spawns the first piece at offset 0, which also sets origin and the landing
                    // marker.
                    giveNewBlock();
                }
            #endregion
            #region RELATED TO UPDATES AND METHOD CALLS
                //UPDATE METHODS-------------------------------------------------------------------
                public void Update(GameTime gameTime)
                {
                    // Row clearing and handicap timing run for every slice each frame. Gravity,
                    // input, levels and statistics run only in the slice whose range contains
                    // origin.X, and because the four ranges don't overlap, they run once per frame
                    // in total.
                    if (gameStatus == GAME_GOING)
                    {
                        deleteLines();

                        crippleTimer += gameTime.ElapsedGameTime.TotalSeconds;

                        negativeEffectHandler(gameTime);

                        //BOUNDARIES OF SIDE A AND B-------
                        if (origin.X >= (10 * fieldNumber) && origin.X < ((10 * fieldNumber) + 10))
                        {
                            // For example, slice 2 handles play only while origin.X is between 20
                            // and 29; a sideways move past its edge hands play to the neighbouring
                            // slice.
                            levelHandler(gameTime);
                            //FAST SPEED CRIPPLE-----------------
                            if (cripple2 == C2SPEEDDOUBLE)
                                currentTimeToDrop = baseTimeToDrop / 2;
                            else
                                currentTimeToDrop = baseTimeToDrop;
                            //-----------------------------------

                            if (moveBlockDownTimer > currentTimeToDrop)
                            {
                                // Gravity step: once the accumulated milliseconds exceed the
                                // interval, the piece tries to move down one row. A refusal
                                // (return value 1) starts the lock delay instead of locking the
                                // piece at once.
                                moveBlockDownTimer = 0;
                                if (moveControlledBlock(0, 1, NONE, false) == 1)
                                    timeToDropCheck = true;
                            }

                            // After 1000 ms, dropCheck locks the piece only if it still rests on
                            // the floor or on a FILLED square. Sliding it off a ledge during the
                            // delay lets it keep falling.
                            if (timeToDropCheck)
                            {
                                dropCheckTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                                if (dropCheckTimer > 1000)
                                {
                                    dropCheckTimer = 0;
                                    timeToDropCheck = false;
                                    dropCheck();
                                }
                            }

                            // The timer is advanced after the check, so a new piece waits a full
                            // interval before its first gravity step.
                            moveBlockDownTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                            inputDetection(gameTime);
                            // Running statistics only in the active slice adds each frame's time
                            // just once.
                            if (Statistics.isStatisticsOn)
                                statisticsHandler(gameTime);
                        }
                    }
                    else
                    {
                        // Only slice 1 runs the end animation, because its timer and counter are
                        // static; letting every slice run it would advance the animation several
                        // times per frame.
                        if (fieldNumber == 1)
                            gameOverAnimation(gameTime);
                    }
                }
                //DRAW METHOD------------------------------------------------------
                public void Draw(SpriteBatch spriteBatch)
                {
                    // Hidden flags set here stay set after the frame. negativeEffectHandler clears
                    // them once no hiding handicap is active, and the branch below unhides the
                    // slice when the game is no longer running, so the end animation is fully
                    // shown.
                    if (gameStatus == GAME_GOING)
                    {
                        #region CRIPPLE APPLICATIONS
                        //CRIPPLE C2 LEFT SIDE------------------------------
                        if (cripple2 == C2SIDEINVISIBLE)
                        {
                            // This range covers exactly one column, fieldNumber*10, which is the
                            // slice's leftmost.
                            for (int i = (fieldNumber * 10); i < ((fieldNumber * 10) + 1); i++)
                            {
                                for (int j = 0; j < 20; j++)
                                {
                                    gameField[i, j].invisible = true;
                                }
                            }
                        }
                        //CRIPPLE C2 RIGHT SIDE------------------------------
                        if (cripple2 == C2SIDEINVISIBLE)
                        {
                            // This range covers exactly one column, fieldNumber*10+9, which is the
                            // slice's rightmost.
                            for (int i = ((10 + (fieldNumber * 10)) - 1); i < (10 + (fieldNumber * 10)); i++)
                            {
                                for (int j = 0; j < 20; j++)
                                {
                                    gameField[i, j].invisible = true;
                                }
                            }
                        }

                        //CRIPPLE C1------------------------------
                        if (cripple1 == C1QUARTERSCREEN)
                        {
                            // Rows 0 to 4 across the slice's ten columns.
                            for (int i = (fieldNumber * 10); i < (10 + fieldNumber * 10); i++)
                            {
                                for (int j = 0; j < 5; j++)
                                {
                                    gameField[i, j].invisible = true;
                                }
                            }
                        }
                        //CRIPPLE C4-------------------------------
                        if (cripple4 == C4FIELDINVISIBLE)
                        {
                            for (int i = (fieldNumber * 10); i < (10 + fieldNumber * 10); i++)
                            {
                                for (int j = 0; j < 20; j++)
                                {
                                    gameField[i, j].invisible = true;
                                }
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        // Outside normal play, every square of the slice is made visible again
                        // before drawing.
                        for (int i = (fieldNumber * 10); i < (10 + fieldNumber * 10); i++)
                        {
                            for (int j = 0; j < 20; j++)
                            {
                                gameField[i, j].invisible = false;
                            }
                        }
                    }

                    // Draws all 200 squares of this slice; each Square draws itself according to
                    // its own flags.
                    for (int i = (fieldNumber * 10); i < (10 + fieldNumber * 10); i++)
                    {
                        for (int j = 0; j < 20; j++)
                        {
                            gameField[i, j].Draw(spriteBatch);
                        }
                    }
                    // Handicap labels are stacked 20 scaled units apart at heights 565 to 625, and
                    // each slice's labels are moved 268 scaled units to the right; slot 4 is drawn
                    // in red.
                    spriteBatch.DrawString(spriteFont, cripple1String, new Vector2(Game1.titleSafeRectangle.Left
                        + (fieldNumber * 268 * Game1.titleSafeRatio + 18), Game1.titleSafeRectangle.Top + 565 * Game1.titleSafeRatio),
                        Color.Black, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0);
                    spriteBatch.DrawString(spriteFont, cripple2String, new Vector2(Game1.titleSafeRectangle.Left
                        + (fieldNumber * 268 * Game1.titleSafeRatio + 18), Game1.titleSafeRectangle.Top + 585 * Game1.titleSafeRatio),
                        Color.Black, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0);
                    spriteBatch.DrawString(spriteFont, cripple3String, new Vector2(Game1.titleSafeRectangle.Left
                        + (fieldNumber * 268 * Game1.titleSafeRatio + 18), Game1.titleSafeRectangle.Top + 605 * Game1.titleSafeRatio),
                        Color.Black, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0);
                    spriteBatch.DrawString(spriteFont, cripple4String, new Vector2(Game1.titleSafeRectangle.Left
                        + (fieldNumber * 268 * Game1.titleSafeRatio + 18), Game1.titleSafeRectangle.Top + 625 * Game1.titleSafeRatio),
                        Color.Red, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0);

                    // Countdown to the next handicap stage: baseTimeToCripple minus (crippleTimer
                    // modulo baseTimeToCripple), rounded. For example, with a base of 100 and a
                    // crippleTimer of 130, it shows 70. It keeps cycling after the fourth stage
                    // until a row is cleared.
                    spriteBatch.DrawString(spriteFont, (Math.Round((baseTimeToCripple - crippleTimer % baseTimeToCripple))).ToString(),
                        new Vector2(Game1.titleSafeRectangle.Left + (fieldNumber * 275 + 105) * Game1.titleSafeRatio,
                        Game1.titleSafeRectangle.Top + 0 * Game1.titleSafeRatio),
                        Color.Black, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0);

                    //DEATH IN 120 SECONDS---------------------
                    if (instantDeathTimer > 0 && gameStatus == GAME_GOING)
                    {
                        // Shows the seconds left out of 120, rounded; for example, an
                        // instantDeathTimer of 44.6 shows 75.
                        spriteBatch.DrawString(spriteFont, "Game Over In: " + (Math.Round((120 - instantDeathTimer), 0)).ToString(), new Vector2(Game1.titleSafeRectangle.Left
                            + (fieldNumber * 275 + 40) * Game1.titleSafeRatio, Game1.titleSafeRectangle.Top + 300 * Game1.titleSafeRatio),
                                Color.Red, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0);
                    }
                    //---------------------------------------

                    //DEBUG PURPOSES ONLY-----------------------------------------------------------------------------------------------
                    if (fieldNumber == 0)
                    {
                        // Debug strings are drawn at fixed positions that aren't scaled, for slice
                        // 0 here and for slice 3 below.
                        spriteBatch.DrawString(spriteFont, debugText, Vector2.Zero, Color.Red);
                        spriteBatch.DrawString(spriteFont, debugText2, new Vector2(900, 100), Color.Red);
                    }

                    if (fieldNumber == 3)
                    {
                        spriteBatch.DrawString(spriteFont, debugText2, new Vector2(660, 600), Color.Red);
                    }
                    //---------------------------------------------------------------------------------------------------------
                }
            #endregion
            #region RELATED TO GAMEPLAY MECHANICS
                //INPUT AND OUTPUT --------------------------------
                private void inputDetection(GameTime gameTime)
                {
                    // Reads player one's pad with a circular dead zone, and treats a button as
                    // newly pressed only when it is down now but was up in oldGamePadState; the
                    // current state is saved at the end for the next frame. Every move goes
                    // through moveControlledBlock, and the sound plays even when the move is
                    // refused.
                    GamePadState currentState = GamePad.GetState(Game1.globalPlayerOne, GamePadDeadZone.Circular);
                    //FALSE FOR LEFT CRIPPLE------
                    if (cripple3 != C3STOPLEFT)
                    {
                        //IGNORE LEFT WHILE RIGHT IS HELD--
                        if (!currentState.IsButtonDown(Buttons.LeftThumbstickRight) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickRight)
                            && !currentState.IsButtonDown(Buttons.DPadRight) && !oldGamePadState.IsButtonDown(Buttons.DPadRight))
                        {
                            // Left is skipped while right is down in this frame or the last. A
                            // fresh press moves once and restarts both repeat timers. While held,
                            // movement repeats after 300 ms and then every 100 ms; at about 16.7
                            // ms per frame, that is a first repeat about 25 frames after the press
                            // and another every 7 frames after that.
                            if (currentState.IsButtonDown(Buttons.DPadLeft) && !oldGamePadState.IsButtonDown(Buttons.DPadLeft)
                                || currentState.IsButtonDown(Buttons.LeftThumbstickLeft) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickLeft))
                            {
                                moveControlledBlock(-1, 0, NONE, false);
                                AudioHandler.playSoundEffect("blockLeftRight");
                                leftInputTimer = 0;
                                leftHoldTimer = 0;
                            }
                            else if (oldGamePadState.IsButtonDown(Buttons.DPadLeft) || oldGamePadState.IsButtonDown(Buttons.LeftThumbstickLeft))
                            {
                                // The held branch keys on the previous frame's state, so the frame
                                // on which the button is released still adds time to the timers.
                                leftInputTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                                if (leftInputTimer > 300)
                                {
                                    leftHoldTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                                    if (leftHoldTimer > 100)
                                    {
                                        moveControlledBlock(-1, 0, NONE, false);
                                        AudioHandler.playSoundEffect("blockLeftRight");
                                        leftHoldTimer = 0;
                                    }
                                }
                            }
                        }
                    }
                    //IGNORE RIGHT WHILE LEFT IS HELD--
                    if (!currentState.IsButtonDown(Buttons.LeftThumbstickLeft) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickLeft)
                        && !currentState.IsButtonDown(Buttons.DPadLeft) && !oldGamePadState.IsButtonDown(Buttons.DPadLeft))
                    {
                        // Right mirrors the left handling, including the delay and repeat timing,
                        // but no handicap blocks it.
                        if (currentState.IsButtonDown(Buttons.DPadRight) && !oldGamePadState.IsButtonDown(Buttons.DPadRight)
                            || currentState.IsButtonDown(Buttons.LeftThumbstickRight) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickRight))
                        {
                            moveControlledBlock(1, 0, NONE, false);
                            AudioHandler.playSoundEffect("blockLeftRight");
                            rightInputTimer = 0;
                            rightHoldTimer = 0;
                        }
                        else if (oldGamePadState.IsButtonDown(Buttons.DPadRight) || oldGamePadState.IsButtonDown(Buttons.LeftThumbstickRight))
                        {
                            rightInputTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                            if (rightInputTimer > 300)
                            {
                                rightHoldTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                                if (rightHoldTimer > 100)
                                {
                                    moveControlledBlock(1, 0, NONE, false);
                                    AudioHandler.playSoundEffect("blockLeftRight");
                                    rightHoldTimer = 0;
                                }
                            }
                        }
                    }

                    //CAN CRIPPLE-------------------
                    if (cripple1 != C1DISABLEDOWN)
                    {
                        // Down is blocked by the disable-down handicap. A refused down move sets
                        // timeToDropCheck just like gravity does, so the piece still gets the 1000
                        // ms lock delay.
                        if (currentState.IsButtonDown(Buttons.DPadDown) && !oldGamePadState.IsButtonDown(Buttons.DPadDown)
                            || currentState.IsButtonDown(Buttons.LeftThumbstickDown) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickDown))
                        {
                            currentTimeToDrop = 0;
                            if (moveControlledBlock(0, 1, NONE, false) == 1)
                                timeToDropCheck = true;
                            AudioHandler.playSoundEffect("blockDown");
                            downInputTimer = 0;
                            downHoldTimer = 0;
                        }
                        else if (oldGamePadState.IsButtonDown(Buttons.DPadDown) || oldGamePadState.IsButtonDown(Buttons.LeftThumbstickDown))
                        {
                            currentTimeToDrop = 0;
                            downInputTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                            if (downInputTimer > 300)
                            {
                                downHoldTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                                if (downHoldTimer > 100)
                                {
                                    if (moveControlledBlock(0, 1, NONE, false) == 1)
                                        timeToDropCheck = true;
                                    AudioHandler.playSoundEffect("blockDown");
                                    downHoldTimer = 0;
                                }
                            }
                        }
                    }

                    //INSTANT DROP-------------------------------
                    if (currentState.IsButtonDown(Buttons.Y) && !oldGamePadState.IsButtonDown(Buttons.Y))
                    {
                        // Instant drop: 20 one-row moves are enough to cover the full grid height.
                        // Once the piece is blocked, each further call returns 1 and leaves it in
                        // place, and dropCheck then locks it at once without the lock delay. No
                        // handicap blocks this.
                        for (int i = 0; i < 20; i++)
                        {
                            moveControlledBlock(0, 1, NONE, false);
                        }
                        AudioHandler.playSoundEffect("blockInstantDrop");
                        dropCheck();
                    }

                    //ROTATION INPUT--------------------------------    
                    //FALSE FOR ROTATION CRIPPLE-
                    if (cripple3 != C3DISABLEROTATION)
                    {
                        // A passes LEFT and B passes RIGHT; rotateBlock turns the piece a quarter
                        // turn in opposite directions for the two, and both go through the same
                        // validity check as a move.
                        if (currentState.IsButtonDown(Buttons.A) && !oldGamePadState.IsButtonDown(Buttons.A))
                        {
                            moveControlledBlock(0, 0, LEFT, true);
                            AudioHandler.playSoundEffect("blockRotate");
                        }

                        if (currentState.IsButtonDown(Buttons.B) && !oldGamePadState.IsButtonDown(Buttons.B))
                        {
                            moveControlledBlock(0, 0, RIGHT, true);
                            AudioHandler.playSoundEffect("blockRotate");
                        }
                    }



                    //-----------------
                    oldGamePadState = currentState;
                }

                //DROP CHECK----MAY BE CALLED AT ANY POINT-------
                private void dropCheck()
                {
                    // Scans the whole grid. If any CONTROLLED square is in row 19 or sits directly
                    // above a FILLED square, the whole piece becomes FILLED and uncontrolled, the
                    // spawn offset moves to the next slice, and a new piece spawns. If the piece
                    // can still fall, nothing changes.
                    for (int i = 0; i < 40; i++)
                    {
                        for (int j = 0; j < 20; j++)
                        {
                            if (gameField[i, j].ControlCheck == Square.CONTROLLED)
                            {
                                // j == 19 is tested first, so the row below is read only when it
                                // exists.
                                if (j == 19 || gameField[i, j + 1].FillCheck == Square.FILLED)
                                {
                                    for (int k = 0; k < 40; k++)
                                    {
                                        for (int l = 0; l < 20; l++)
                                        {
                                            if (gameField[k, l].ControlCheck == Square.CONTROLLED)
                                            {
                                                gameField[k, l].ControlCheck = Square.NOT_CONTROLLED;
                                                gameField[k, l].FillCheck = Square.FILLED;
                                            }
                                        }
                                    }
                                    // For example, an offset of 20 becomes 30, and 30 becomes 40,
                                    // which wraps to 0.
                                    newBlockOffset += 10;
                                    if (newBlockOffset >= 40)
                                        newBlockOffset = 0;

                                    giveNewBlock();
                                }
                            }
                        }
                    }
                }

                //BLOCK GENERATION-------------------------------------------
                private void giveNewBlock()
                {
                    //CHECK IF NEXT NEW BLOCK IS IN A FILLED INVISIBLE AREA----------
                    for (int i = 0; i < 4; i++)
                    {
                        // Skips any slice whose bottom-middle square is hidden, which in this file
                        // happens only under the field-invisible handicap. Each pass tests the
                        // current offset and moves ten columns if it is hidden: an offset of 10
                        // with slice 1 hidden and slice 2 visible ends at 20. If all four slices
                        // are hidden, negativeEffectHandler ends the game.
                        if (gameField[newBlockOffset + 5, 19].invisible)
                        {
                            newBlockOffset += 10;
                            if (newBlockOffset >= 40)
                                newBlockOffset = 0;
                        }
                    }
                    //--------------------------------------------------------------
                    int[,] generatedBlock = puzzleBlocks.getBlock();

                    // getBlock returns an array in which 1 marks a piece square, with the first
                    // index as the column. Cell [i, j] spawns at column newBlockOffset+4+i and row
                    // j; for example, offset 20 puts [0, 0] at column 24, row 0. Every cell is
                    // checked before any is placed, so a blocked spawn leaves the grid unchanged
                    // and ends the game.
                    for (int i = 0; i < generatedBlock.GetLength(0); i++)
                    {
                        for (int j = 0; j < generatedBlock.GetLength(1); j++)
                        {
                            if (generatedBlock[i, j] == 1)
                            {
                                if (gameField[i + 4 + newBlockOffset, j].FillCheck == Square.FILLED)
                                {
                                    // The new piece would overlap settled blocks, so play stops
                                    // and Update switches to the end animation.
                                    gameStatus = GAME_OVER_ANIMATION;
                                    return;
                                }
                            }
                        }
                    }

                    // Placement: origin is recomputed right after this loop, because
                    // createInstantDropMirror and every later move read the static origin.
                    for (int i = 0; i < generatedBlock.GetLength(0); i++)
                    {
                        for (int j = 0; j < generatedBlock.GetLength(1); j++)
                        {
                            if (generatedBlock[i, j] == 1)
                            {
                                gameField[i + 4 + newBlockOffset, j].ControlCheck = Square.CONTROLLED;
                            }
                        }
                    }

                    //SET ORIGIN------------------------
                    origin = calculateOrigin();
                    //----------------------------------
                    createInstantDropMirror();
                    // Resetting the timer gives the new piece a full gravity interval before its
                    // first drop.
                    moveBlockDownTimer = 0;
                }
            #endregion
                #region LINE DELETION AND FIELD MOVEMENT
                //LINE DELETION---------------------------------------
                private void deleteLines()
                {
                    // Scans this slice's rows from the top. A row with all ten squares FILLED is
                    // emptied, the rows above it are shifted down one, and this slice's handicaps
                    // and handicap timer are reset.
                    int countRow = 0;
                    // Counts the rows cleared in this call; the score then gains that count
                    // squared times 1000, so 1 row gives 1000, 2 rows give 4000 and 4 rows give
                    // 16000.
                    int linesDeletedLocal = 0;
                    //CHECK FOR FILL-------------------------
                    for (int j = 0; j < 20; j++)
                    {
                        countRow = 0;
                        for (int i = fieldNumber * 10; i < (fieldNumber * 10) + 10; i++)
                        {
                            if (gameField[i, j].FillCheck == Square.FILLED)
                                countRow++;
                        }
                        // Clearing a row is what removes this slice's handicaps; the labels are
                        // emptied on the next negativeEffectHandler call.
                        if (countRow == 10)
                        {
                            //----RESET CRIPPLES-----------
                            crippleTimer = 0;
                            cripple1 = cripple2 = cripple3 = cripple4 = NO_CRIPPLE;
                            //---------------------
                            for (int i = fieldNumber * 10; i < (fieldNumber * 10) + 10; i++)
                            {
                                gameField[i, j].FillCheck = Square.NOT_FILLED;
                            }

                            AudioHandler.playSoundEffect("blockLineDelete");

                            // After the shift, row j holds what used to be above it. That row was
                            // already found not full earlier in this pass, so the scan can safely
                            // continue at j+1.
                            moveFillBlocksDown(j);
                            linesDeletedLocal++;
                            linesDeleted++;       //ONLY ONE PLAYER
                            // Raised only when one pass clears more than three rows, which means
                            // four.
                            if (linesDeletedLocal > 3)
                                resetCrippleTimer = true;
                        }
                    }

                    //SCORE CALCULATION-------------
                    score += (linesDeletedLocal * linesDeletedLocal) * 1000;
                }

                //FIELD MOVE DOWN---------------------------------------
                private void moveFillBlocksDown(int collOffset)
                {
                    // Moves every FILLED square in rows 0 to collOffset of this slice down one
                    // row. Walking upward from the cleared row means each square moves into a cell
                    // already handled, so no square moves twice, and row 0 ends up empty. The
                    // precondition is that row collOffset was just emptied. Only FillCheck moves;
                    // the falling piece is not touched.
                    for (int i = fieldNumber * 10; i < (fieldNumber * 10) + 10; i++)
                    {
                        for (int j = collOffset; j >= 0; j--)
                        {
                            if (gameField[i, j].FillCheck == Square.FILLED)
                            {
                                gameField[i, j].FillCheck = Square.NOT_FILLED;
                                gameField[i, j + 1].FillCheck = Square.FILLED;
                            }
                        }
                    }
                }
                #endregion
            #region BLOCK MANIPULATION AND MOVEMENT
                //BLOCK MOVEMENT-------------------------------
                private int moveControlledBlock(int xOffset, int yOffset, int rotationDirection, bool firstRotation)
                {
                    // Tries to shift the piece by (xOffset, yOffset), rotating it first when a
                    // direction is given. It returns 1 and leaves the grid unchanged when the
                    // target is blocked, and 0 on success. temp saves the origin before any
                    // change, so that a rotated piece can be moved back to it.
                    Point temp = calculateOrigin();
                    // The array size is taken from the current static origin, so origin must
                    // already match the piece; giveNewBlock and this method both keep it up to
                    // date.
                    int[,] intTemp = getControlledBlockArraySize();
                    //FILL DATA TO ARRAY FROM FIELD
                    for (int j = 0; j < intTemp.GetLength(1); j++)
                    {
                        for (int i = 0; i < intTemp.GetLength(0); i++)
                        {
                            // Copies the piece's squares from the bounding box at origin into the
                            // local array.
                            if (i + origin.X >= 0 && j + origin.Y >= 0 && i + origin.X < 40 && j + origin.Y < 20)
                            {
                                if (gameField[i + origin.X, j + origin.Y].ControlCheck == Square.CONTROLLED)
                                {
                                    intTemp[i, j] = 1;
                                }
                            }
                        }
                    }
                    //rotate if necessary
                    if (rotationDirection != NONE)
                        intTemp = rotateBlock(intTemp, intTemp.GetLength(0), rotationDirection);

                    //CEHCK IF CAN--------------------------
                    int blockSideBoundary = 0;

                    // Every piece square's target must lie inside the 40 by 20 grid and must not
                    // be FILLED. The limit is the whole grid, not the slice, so sideways moves can
                    // carry the piece into a neighbouring slice. A rotation is checked where it
                    // lands inside the array, before the shift back.
                    for (int j = 0; j < intTemp.GetLength(1); j++)
                    {
                        for (int i = 0; i < intTemp.GetLength(0); i++)
                        {
                            if (intTemp[i, j] == 1)
                            {
                                if (i + origin.X + xOffset < 0 || j + origin.Y + yOffset < 0 ||
                                    i + origin.X + xOffset >= 40 || j + origin.Y + yOffset >= 20)
                                {
                                    blockSideBoundary = 1;
                                }

                                if (i + origin.X + xOffset < 0 || j + origin.Y + yOffset < 0 || i + origin.X + xOffset >= 40
                                    || j + origin.Y + yOffset >= 20) { } //DO NOT CHECK
                                else
                                {
                                    if (gameField[i + origin.X + xOffset, j + origin.Y + yOffset].FillCheck == Square.FILLED)
                                    {
                                        blockSideBoundary = 1;
                                    }
                                }
                            }
                        }
                    }

                    //IF CANNOT MOVE, THEN RETURN A 1 == CANNOT MOVE
                    if (blockSideBoundary == 1)
                        return 1;
                    //-----------------------------------

                    //NORMAL MOVE-----------------------
                    //RESET CONTROLED BLOCKS--
                    for (int i = 0; i < 40; i++)
                    {
                        // All CONTROLLED flags are cleared before the shape is written at its new
                        // position. Writing first and clearing afterwards would erase squares
                        // shared by the old and new positions.
                        for (int j = 0; j < 20; j++)
                        {
                            if (gameField[i, j].ControlCheck == Square.CONTROLLED)
                                gameField[i, j].ControlCheck = Square.NOT_CONTROLLED;
                        }
                    }
                    //INSERT AGAIN--
                    for (int j = 0; j < intTemp.GetLength(1); j++)
                    {
                        for (int i = 0; i < intTemp.GetLength(0); i++)
                        {
                            if (intTemp[i, j] == 1)
                            {
                                gameField[i + origin.X + xOffset, j + origin.Y + yOffset].ControlCheck = Square.CONTROLLED;
                            }
                        }
                    }
                    //----------------
                    origin = calculateOrigin();

                    //MOVE ROTATED BLOCK BACK TO ITS PREVIOUS ORIGIN
                    if (rotationDirection != NONE)
                    {
                        // Rotating inside the square array can move the shape's top-left corner.
                        // For example, a horizontal four-square bar in a 4 by 4 array turned LEFT
                        // ends up in array column 3, so origin.X grows by 3; this translation by
                        // temp minus origin, here (-3, 0), puts the bounding box back where it
                        // was.
                        moveControlledBlock(temp.X - origin.X, temp.Y - origin.Y, NONE, false);
                    }

                    // The landing marker is refreshed after every successful move.
                    createInstantDropMirror();
                    return 0;
                }
            #endregion
            #region RELATED TO PREDICTION MARKER
                //CREATE INSTANT DROP MIRROR
                private void createInstantDropMirror()
                {
                    // Marks with IsMarked the squares the piece would fill if it were dropped
                    // straight down. duplicate holds the piece's shape, copied from the bounding
                    // box at origin.
                    int[,] duplicate = getControlledBlockArraySize();

                    for (int j = 0; j < duplicate.GetLength(1); j++)
                    {
                        for (int i = 0; i < duplicate.GetLength(0); i++)
                        {
                            if (i + origin.X >= 0 && j + origin.Y >= 0 && i + origin.X < 40 && j + origin.Y < 20)
                            {
                                if (gameField[i + origin.X, j + origin.Y].ControlCheck == Square.CONTROLLED)
                                {
                                    duplicate[i, j] = 1;
                                }
                            }
                        }
                    }

                    int offset = 0;
                    // Tries larger and larger downward offsets, up to 30. For each piece square it
                    // checks the cell just below the shifted square, and the first offset where
                    // any square would leave the grid or meet a FILLED square is the landing
                    // offset. For example, if the lowest square is at row 10 over an empty column,
                    // the search stops at offset 9, which is row 19.
                    for (int counter = 0; counter < 30; counter++) //THE ADDITONAL 10 COUNTERS MAY BE USEFUL FOR INSTANT DROP PREDICTOR
                    {
                        int movable = 0;
                        for (int j = 0; j < duplicate.GetLength(1); j++)
                        {
                            for (int i = 0; i < duplicate.GetLength(0); i++)
                            {
                                if (duplicate[i, j] == 1)
                                {
                                    if (j + origin.Y + offset + 1 >= 20) { movable = 1; }
                                    if (j + origin.Y + offset + 1 < 20)              //DO NOT CHECK
                                    {
                                        if (gameField[i + origin.X, j + offset + origin.Y + 1].FillCheck == Square.FILLED)
                                        //some blocks may cause the current origin of control plus the offset greater than the offseted origin   
                                        //causing errors. VERY IMPORTANT PIECE OF CODE FOR
                                        //J + OFFSET + ORIGIN. PLEASE DO NOT BREAK
                                        {
                                            if (j + offset + origin.Y + 1 >= origin.Y)
                                                movable = 1;
                                        }
                                    }
                                }

                            }
                            // Once one square is blocked, the remaining squares are not checked
                            // and the offset stays where it is.
                            if (movable == 1)
                                break;
                        }
                        if (movable == 1)
                            break;
                        offset++;
                    }

                    // Clears the old marker everywhere on the grid before the new one is drawn.
                    for (int i = 0; i < 40; i++)
                    {
                        for (int j = 0; j < 20; j++)
                        {
                            if (gameField[i, j].IsMarked)
                                gameField[i, j].IsMarked = false;
                        }
                    }

                    for (int j = 0; j < duplicate.GetLength(1); j++)
                    {
                        for (int i = 0; i < duplicate.GetLength(0); i++)
                        {
                            if (duplicate[i, j] == 1)
                            {
                                // The range check keeps marked rows within 0 to 19.
                                if (j + origin.Y + offset >= origin.Y && j + origin.Y + offset < 20) //not null, avoid err
                                    gameField[i + origin.X, j + origin.Y + offset].IsMarked = true;
                            }
                        }
                    }
                }
            #endregion
            #region METHODS CALLED AT THE ONSET OF THE GAME OVER ANIMATION
            //COMPLEMENTARY NEGATIVE FEATURES--
            private void negativeEffectHandler(GameTime gameTime)
            {
                // disableCripple is an outside request that clears all of this slice's handicaps
                // and restarts its timer, the same reset that a cleared row gives.
                if (disableCripple)
                {
                    disableCripple = false;
                    cripple1 = cripple2 = cripple3 = cripple4 = NO_CRIPPLE;
                    crippleTimer = 0;
                }

                // Staged handicaps: with a base of 100 seconds, slot 1 fills after 100 s, slot 2
                // after 200 s, slot 3 after 300 s and slot 4 after 400 s, because each comparison
                // is a strict greater-than. A slot is filled only while it is empty, so its random
                // choice holds until the slot is cleared. Next(2) returns 0 or 1.
                if (crippleTimer > baseTimeToCripple && cripple1 == NO_CRIPPLE)
                {
                    if (randNum.Next(2) == 1)
                        cripple1 = C1DISABLEDOWN;
                    else
                        cripple1 = C1QUARTERSCREEN;

                    if (cripple1 == C1DISABLEDOWN)
                        cripple1String = "Cannot Press Down";
                    else
                        cripple1String = "1/4 Screen";
                }

                if (crippleTimer > (baseTimeToCripple * 2) && cripple2 == NO_CRIPPLE)
                {
                    if (randNum.Next(2) == 1)
                        cripple2 = C2SIDEINVISIBLE;
                    else
                        cripple2 = C2SPEEDDOUBLE;

                    if (cripple2 == C2SIDEINVISIBLE)
                        cripple2String = "Invisible Sides";
                    else
                        cripple2String = "Forced Double Speed";
                }

                if (crippleTimer > (baseTimeToCripple * 3) && cripple3 == NO_CRIPPLE)
                {
                    if (randNum.Next(2) == 1)
                        cripple3 = C3DISABLEROTATION;
                    else
                        cripple3 = C3STOPLEFT;

                    if (cripple3 == C3DISABLEROTATION)
                        cripple3String = "Disable Rotation";
                    else
                        cripple3String = "Cannot Move Left";
                }

                if (crippleTimer > (baseTimeToCripple * 4) && cripple4 == NO_CRIPPLE)
                {
                    cripple4 = C4FIELDINVISIBLE;
                    cripple4String = "Field Invisible";
                }



                //RESET WHEN EXPIRED--
                if (cripple1 == NO_CRIPPLE)
                    cripple1String = "";
                // Emptying labels here also covers slots that deleteLines cleared earlier in the
                // same frame.
                if (cripple2 == NO_CRIPPLE)
                    cripple2String = "";
                if (cripple3 == NO_CRIPPLE)
                    cripple3String = "";
                if (cripple4 == NO_CRIPPLE)
                    cripple4String = "";

                //CRIPPLE1 AND 2 OVERLAP HERE. CANNOT HAVE BOTH-------
                if (cripple1 != C1QUARTERSCREEN && cripple2 != C2SIDEINVISIBLE && cripple4 != C4FIELDINVISIBLE)
                {
                    // The slice is unhidden only when none of the three hiding handicaps is
                    // active; while any of them is active, Draw hides the affected squares again
                    // every frame.
                    for (int i = (fieldNumber * 10); i < (10 + fieldNumber * 10); i++)
                    {
                        for (int j = 0; j < 20; j++)
                        {
                            gameField[i, j].invisible = false;
                        }
                    }
                }

                //PERMA DEATH BLOCK----------------------
                if (gameField[fieldNumber * 10 + 5, 19].invisible)
                {
                    // The bottom-middle square is slice column 5, row 19. Its hidden state, set by
                    // Draw, is read here on the next Update. The timer adds seconds while the
                    // square stays hidden, so a field hidden from the 400 s stage ends the game
                    // 120 s later unless a row is cleared first.
                    instantDeathTimer += gameTime.ElapsedGameTime.TotalSeconds;
                    if (instantDeathTimer >= 120)
                        gameStatus = GAME_OVER_ANIMATION;
                }
                else
                    instantDeathTimer = 0;

                // If the bottom-middle square of all four slices is hidden, no slice is left for
                // spawning, so the game ends at once.
                if (gameField[5, 19].invisible && gameField[15, 19].invisible && gameField[25, 19].invisible && gameField[35, 19].invisible)
                {
                    gameStatus = GAME_OVER_ANIMATION;
                }

            }

            //GAME OVER ANIMATION-------------------
            private void gameOverAnimation(GameTime gameTime)
            {
                // This runs every frame of the animation, so the music is stopped each frame; the
                // sound plays once a step.
                AudioHandler.stopBG();

                // Every 250 ms, one more row from the top, across all 40 columns, is set to
                // CONTROLLED; at step 3, for example, rows 0 to 2 are covered. After 20 steps,
                // which is 5 seconds, the whole grid is covered, level and score go to Statistics
                // if it is enabled, and the status becomes GAME_OVER.
                gameOverAnimationTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                if (gameOverAnimationTimer > 250)
                {
                    AudioHandler.playSoundEffect("blockDown");
                    gameOverAnimationTimer = 0;
                    gameOverAnimationCounter++;
                    if (gameOverAnimationCounter <= 20)
                    {
                        //FILL ROWS WITH CONTROL BLOCKS----
                        for (int i = 0; i < gameField.GetLength(0); i++)
                        {
                            for (int j = 0; j < gameOverAnimationCounter; j++)
                            {
                                gameField[i, j].ControlCheck = Square.CONTROLLED;
                            }
                        }
                    }
                    if (gameOverAnimationCounter == 20)
                    {
                        if (Statistics.isStatisticsOn)
                        {
                            // The counter reaches exactly 20 only once, so the statistics are
                            // recorded once per game.
                            Statistics.setMaxLevelReached(level);
                            Statistics.setHighScore(score);
                        }
                        gameStatus = GAME_OVER;
                    }
                }
            }

            #endregion
            #region RELATED TO CHANGING LEVEL AND BACKGROUND GAMEPLAY MUSIC

                //LEVEL INCREASE, MUSIC AND FIELD CHANGE-------
                private void levelHandler(GameTime gameTime)
                {
                    // Runs ten windows of linesDeleted modulo 150, each paired with one value of
                    // level modulo 10, so that each window fires once per cycle of 150 lines. A
                    // window that fires switches the music to track window+1, picks a texture and
                    // angle for the sweep, starts the sweep and raises the level.
                    bool levelReached = false;

                    // Each window is four lines wide because one pass can clear up to four rows;
                    // going from 14 to 18 lines, for example, still lands in 15-18. At the start
                    // of the game, below 150 lines, this window only moves the level from 0 to 1
                    // with no speed-up. At 150 lines and level 10 it counts as a normal level-up,
                    // and the level becomes 11.
                    if (linesDeleted % 150 >= 0 && linesDeleted % 150 <= 3 && level % 10 == 0)
                    {
                        AudioHandler.stopBG();
                        AudioHandler.playBG(1);
                        fieldImage = blockImages[FieldHandlerComponent.BLOCK];
                        fieldRotationDegrees = 10;
                        manipulatingField = true;
                        if (linesDeleted >= 150)
                            levelReached = true;
                        else
                            level++;
                    }
                    // Fires between 15 and 18 lines of each cycle at levels 1, 11, 21 and so on;
                    // the later windows follow the same 15-line pattern.
                    if (linesDeleted % 150 >= 15 && linesDeleted % 150 <= 18 && level % 10 == 1)
                    {
                        AudioHandler.stopBG();
                        AudioHandler.playBG(2);
                        fieldImage = blockImages[FieldHandlerComponent.RECTANGLE];
                        fieldRotationDegrees = 45;
                        manipulatingField = true;
                        levelReached = true;
                    }
                    if (linesDeleted % 150 >= 30 && linesDeleted % 150 <= 33 && level % 10 == 2)
                    {
                        AudioHandler.stopBG();
                        AudioHandler.playBG(3);
                        fieldImage = blockImages[FieldHandlerComponent.CROSS];
                        fieldRotationDegrees = 0;
                        manipulatingField = true;
                        levelReached = true;
                    }
                    if (linesDeleted % 150 >= 45 && linesDeleted % 150 <= 48 && level % 10 == 3)
                    {
                        AudioHandler.stopBG();
                        AudioHandler.playBG(4);
                        fieldImage = blockImages[FieldHandlerComponent.BLOCK];
                        fieldRotationDegrees = 0;
                        manipulatingField = true;
                        levelReached = true;
                    }
                    if (linesDeleted % 150 >= 60 && linesDeleted % 150 <= 63 && level % 10 == 4)
                    {
                        AudioHandler.stopBG();
                        AudioHandler.playBG(5);
                        fieldImage = blockImages[FieldHandlerComponent.RECTANGLE];
                        fieldRotationDegrees = 90;
                        manipulatingField = true;
                        levelReached = true;
                    }
                    if (linesDeleted % 150 >= 75 && linesDeleted % 150 <= 78 && level % 10 == 5)
                    {
                        AudioHandler.stopBG();
                        AudioHandler.playBG(6);
                        fieldImage = blockImages[FieldHandlerComponent.CIRCLE];
                        fieldRotationDegrees = 0;
                        manipulatingField = true;
                        levelReached = true;
                    }
                    if (linesDeleted % 150 >= 90 && linesDeleted % 150 <= 93 && level % 10 == 6)
                    {
                        AudioHandler.stopBG();
                        AudioHandler.playBG(7);
                        fieldImage = blockImages[FieldHandlerComponent.EXCLAMATION];
                        fieldRotationDegrees = 0;
                        manipulatingField = true;
                        levelReached = true;
                    }
                    if (linesDeleted % 150 >= 105 && linesDeleted % 150 <= 108 && level % 10 == 7)
                    {
                        AudioHandler.stopBG();
                        AudioHandler.playBG(8);
                        fieldImage = blockImages[FieldHandlerComponent.RECTANGLE];
                        fieldRotationDegrees = 0;
                        manipulatingField = true;
                        levelReached = true;
                    }
                    if (linesDeleted % 150 >= 120 && linesDeleted % 150 <= 123 && level % 10 == 8)
                    {
                        AudioHandler.stopBG();
                        AudioHandler.playBG(9);
                        fieldImage = blockImages[FieldHandlerComponent.CROSS];
                        fieldRotationDegrees = 45;
                        manipulatingField = true;
                        levelReached = true;
                    }
                    if (linesDeleted % 150 >= 135 && linesDeleted % 150 <= 138 && level % 10 == 9)
                    {
                        AudioHandler.stopBG();
                        AudioHandler.playBG(10);
                        fieldImage = blockImages[FieldHandlerComponent.HOLEBLOCK];
                        fieldRotationDegrees = 0;
                        manipulatingField = true;
                        levelReached = true;
                    }

                    if (levelReached)
                    {
                        // Speed-up: 1000 becomes 960, then 921.6. The thirtieth speed-up would
                        // give about 294, so the interval is held at 300 from then on.
                        baseTimeToDrop *= 0.96;
                        if (baseTimeToDrop < 300) //MINIMUM
                            baseTimeToDrop = 300;
                        // The handicap stage length shrinks the same way, with floors of 40, 30
                        // and 20 seconds for Easy, Medium and Hard.
                        baseTimeToCripple *= 0.96;

                        //MINIMUMS FOR EACH DIFFICULTY- NORMAL MINIMUM     
                        if (Game1.normalModeDifficulty == Game1.NormalModeDifficulty.Easy && baseTimeToCripple < 40)
                            baseTimeToCripple = 40;
                        if (Game1.normalModeDifficulty == Game1.NormalModeDifficulty.Medium && baseTimeToCripple < 30)
                            baseTimeToCripple = 30;
                        if (Game1.normalModeDifficulty == Game1.NormalModeDifficulty.Hard && baseTimeToCripple < 20)
                            baseTimeToCripple = 20;
                        

                        level++;
                        levelReached = false;
                    }
                    if (manipulatingField)
                    {
                        // Level sweep: every 250 ms the counter grows, and columns 0 to counter-1
                        // in all 20 rows get the new rotation and texture. Earlier columns are
                        // simply set again with the same values. After 40 steps, which is 10
                        // seconds, every column is done and the sweep stops. The timer advances
                        // only in the active slice's levelHandler.
                        fieldChangeTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (fieldChangeTimer > 250)
                        {
                            fieldChangeTimer = 0;
                            fieldChangeAnimationCounter++;
                            if (fieldChangeAnimationCounter <= 40)
                            {

                                for (int i = 0; i < gameField.GetLength(1); i++)
                                {
                                    for (int j = 0; j < fieldChangeAnimationCounter; j++)
                                    {
                                        // In this loop, j is the column and i is the row, the
                                        // reverse of most loops in this class.
                                        gameField[j, i].Rotation = MathHelper.ToRadians(fieldRotationDegrees);
                                        if (fieldImage != null)
                                            gameField[j, i].UnfilledBlock = fieldImage;
                                    }
                                }
                            }
                            if (fieldChangeAnimationCounter == 40)
                            {
                                fieldChangeTimer = 0;
                                fieldChangeAnimationCounter = 0;
                                manipulatingField = false;
                            }
                        }
                    }
                }

            

            #endregion
            #region SUPPLEMENTARY METHODS AND FUNCTIONS FOR METHODS
            //GET SIZE OF ARRAY----------------------------
            private int[,] getControlledBlockArraySize()
            {
                // Within a 10 by 10 window starting at origin, counts the columns that hold any
                // CONTROLLED square (the width) and the rows that do (the height). It returns a
                // zeroed square array of the larger count, so a rotated shape still fits: a T
                // spanning 3 columns and 2 rows gives 3 by 3, and a four-square bar gives 4 by 4.
                int counterWidth = 0;
                int counterHeight = 0;

                for (int j = 0; j < 10; j++)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        if (j + origin.X >= 0 && i + origin.Y >= 0 && j + origin.X < 40 && i + origin.Y < 20)
                        {
                            if (gameField[j + origin.X, i + origin.Y].ControlCheck == Square.CONTROLLED)
                            {
                                counterWidth++;
                                break;
                            }
                        }
                    }
                }

                // Same scan with the loops swapped: i is the row and j is the column, and each row
                // that holds a piece square is counted once.
                for (int i = 0; i < 10; i++)
                {
                    for (int j = 0; j < 10; j++)
                    {
                        if (j + origin.X >= 0 && i + origin.Y >= 0 && j + origin.X < 40 && i + origin.Y < 20)
                        {
                            if (gameField[j + origin.X, i + origin.Y].ControlCheck == Square.CONTROLLED)
                            {
                                counterHeight++;
                                break;
                            }
                        }
                    }
                }

                int max;
                if (counterWidth > counterHeight)
                    max = counterWidth;
                else
                    max = counterHeight;
                return new int[max, max];
            }

            //CALCULATE ORIGIN OF THE BLOCK-----------------
            private Point calculateOrigin()
            {
                // X is the first column, scanning left to right, that holds any CONTROLLED square;
                // Y is the first row from the top that does. Squares at (5,0), (6,0), (4,1) and
                // (5,1), for example, give (4,0), which is not itself a piece square. With no
                // controlled squares, the result is (0,0).
                Point temp = new Point();
                int flagFound = 0;
                for (int i = 0; i < gameField.GetLength(0); i++)
                {
                    if (flagFound == 1)
                        break;
                    for (int j = 0; j < gameField.GetLength(1); j++)
                    {
                        if (gameField[i, j].ControlCheck == Square.CONTROLLED)
                        {
                            temp.X = i;
                            flagFound = 1;
                            break;
                        }
                    }
                }

                flagFound = 0;
                for (int j = 0; j < gameField.GetLength(1); j++)
                {
                    if (flagFound == 1)
                        break;
                    for (int i = 0; i < gameField.GetLength(0); i++)
                    {
                        if (gameField[i, j].ControlCheck == Square.CONTROLLED)
                        {
                            temp.Y = j;
                            flagFound = 1;
                            break;
                        }
                    }
                }
                return temp;
            }

            //ROTATION GRID CALCULATION------------------
            public static int[,] rotateBlock(int[,] temp, int size, int direction)
            {
                // RIGHT maps cell (x, y) of temp to (y, size-1-x) in the result. With x as the
                // column and rows growing downward, that is a quarter turn counterclockwise on
                // screen; any other direction maps (x, y) to (size-1-y, x), the opposite turn. For
                // example, with size 4, temp[3,0] becomes [0,0] for RIGHT. temp must be at least
                // size by size.
                int[,] retArray = new int[size, size];
                for (int i = 0; i < size; i++)
                {
                    for (int j = 0; j < size; j++)
                    {
                        if (direction == RIGHT)
                            retArray[i, j] = temp[size - 1 - j, i];
                        else
                            retArray[i, j] = temp[j, size - 1 - i];
                    }
                }
                return retArray;
            }
            #endregion
            #region RELATED TO METHOD HANDLING STATISTICS
            //STATISTICS RELATED METHODS-----------------------------
            private void statisticsHandler(GameTime gameTime)
            {
                // Adds the elapsed game time of this frame.
                Statistics.totalTimePlayedHoursInGame += gameTime.ElapsedGameTime.TotalHours;
                // Runs only in the active slice, so the time and lines are added once per frame.
                // Lines are added as the increase since the previous call, and because
                // oldLinesDeleted is updated on every call, no cleared line is counted twice.
                if (linesDeleted > oldLinesDeleted)
                {
                    Statistics.totalLinesDeleted += (linesDeleted - oldLinesDeleted);
                }
                oldLinesDeleted = linesDeleted;
            }
            //-------------------------------------------------------
            #endregion
        #endregion
    }
}
