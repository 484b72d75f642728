/*
 * Runs one ten-column slice of a shared 40-by-20 block grid for a two-player falling-block game,
 * where columns 0 to 19 belong to player one and 20 to 39 to player two, and every instance shares
 * the grid and all static state. Each Update clears full rows and times handicaps for its own
 * slice, but drives a player's gravity, pad input and landing marker only when that player's piece
 * has its top-left corner inside this slice. A piece is a set of CONTROLLED squares:
 * moveControlledBlock moves or turns it through a small square array, dropCheck turns it into
 * FILLED squares once it rests, and giveNewBlock spawns the next one in the player's other slice.
 * startNewGame has to run before Update or Draw, since it builds every square and resets the
 * shared timers, scores and origins. Play ends on a blocked spawn, a hidden-field rule or the
 * score-attack time limit, after which the fieldNumber 1 instance plays the closing animation.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace PuzzleBlockEnrage
{
    /// <summary>
    /// Most movement timers, origins and input states are static, so every instance reads and
    /// writes the same per-player state; the handicap slots, crippleTimer, instantDeathTimer and
    /// currentTimeToDrop are kept per instance.
    /// </summary>
    class TwoPlayerGameField
    {
        public enum WinnerStatus { Player1Wins, Player2Wins, Tie, GameInProgress };
        /// <summary>
        /// Written by giveNewBlock, negativeEffectHandler and endGameTimer at the moment they
        /// switch gameStatus to GAME_OVER_ANIMATION.
        /// </summary>
        public static WinnerStatus winnerOfGame = WinnerStatus.GameInProgress;
        /// <summary>
        /// Counted in minutes by endGameTimer and compared with the integer value of
        /// Game1.twoPlayerMode.
        /// </summary>
        public static double scoreAttackEndTimer = 0;

        /// <summary>
        /// Shared by all instances: GAME_GOING runs play, GAME_OVER_ANIMATION runs the closing fill
        /// in the fieldNumber 1 instance, and that fill sets GAME_OVER after its twentieth step.
        /// </summary>
        public const int GAME_GOING = 0;
        public const int GAME_OVER_ANIMATION = 1;
        public const int GAME_OVER = 2;
        public static int gameStatus = GAME_GOING;

        /// <summary>
        /// Direction codes passed to moveControlledBlock and rotateBlock; NONE means move without
        /// turning, and rotateBlock treats any value other than RIGHT as a left turn.
        /// </summary>
        const int LEFT = 0;
        const int RIGHT = 1;
        const int UP = 2;
        const int DOWN = 3;
        const int NONE = 4;

        /// <summary>
        /// Read by negativeEffectHandler, which clears it together with all four handicaps and the
        /// cripple timer on the next Update.
        /// </summary>
        public bool disableCripple = false;

        /// <summary>
        /// Each handicap slot, cripple1 to cripple4, has its own code set, and codes repeat across
        /// slots (C1DISABLEDOWN, C2SIDEINVISIBLE, C3STOPLEFT and C4FIELDINVISIBLE are all 1), so a
        /// slot must only be compared with its own constants.
        /// </summary>
        const int NO_CRIPPLE = 0;
        //must rotate 90 degrees to restore.
        const int C1DISABLEDOWN = 1;
        //must rotate 90 degrees to restore.
        const int C1QUARTERSCREEN = 2;
        //must move one block to restore.
        const int C2SIDEINVISIBLE = 1;
        //must move one block to restore.
        const int C2SPEEDDOUBLE = 2;
        //must move one block to restore.
        const int C3STOPLEFT = 1;
        //must move one block to restore.
        const int C3DISABLEROTATION = 2;
        //must move one block to restore.
        const int C4FIELDINVISIBLE = 1;

        /// <summary>
        /// Set by deleteLines when a fourth row clears in one update, and cleared by startNewGame.
        /// </summary>
        public static bool resetCrippleTimer = false;

        /// <summary>
        /// Indexed [column, row] with 40 columns and 20 rows, row 0 at the top and gravity moving
        /// pieces to higher rows; this instance only clears, hides and draws columns fieldNumber*10
        /// to fieldNumber*10+9.
        /// </summary>
        private Square[,] gameField;
        private SpriteFont spriteFont;
        /// <summary>
        /// Source of new piece shapes; getBlock returns a 0/1 array indexed [column, row] that
        /// giveNewBlock places near the top of a slice.
        /// </summary>
        private PuzzleBlocks puzzleBlocks;

        /// <summary>
        /// Player one's points from slices 0 and 1; score2 holds player two's points from slices 2
        /// and 3.
        /// </summary>
        public static int score = 0;
        public static int score2 = 0;
        /// <summary>
        /// Stage counter advanced by levelHandler; level % 10 picks which linesDeleted window can
        /// fire next.
        /// </summary>
        public static int level = 0;
        

        /// <summary>
        /// Total rows cleared by every slice of both players, so either player's clears advance the
        /// shared stage and speed.
        /// </summary>
        public static int linesDeleted = 0;
        private double currentTimeToDrop; //in milliseconds
        /// <summary>
        /// Picks the slice fieldNumber*10 to fieldNumber*10+9; deleteLines and
        /// negativeEffectHandler treat 0 and 1 as player one's slices and 2 and 3 as player two's.
        /// </summary>
        private int fieldNumber; //1 or 2 - current field.
        private static KeyboardState oldKeyBoardState;
        private static KeyboardState oldKeyBoardState2;
        /// <summary>
        /// Previous-frame pad state for player one; comparing it with the current state separates a
        /// new press from a held button.
        /// </summary>
        public static GamePadState oldGamePadState;
        private static GamePadState oldGamePadState2;
        /// <summary>
        /// Top-left corner of the bounding box of player one's CONTROLLED squares, refreshed by
        /// calculateOrigin after each spawn and move; origin2 is the same for player two, and
        /// Update uses both to pick the instance that drives each player.
        /// </summary>
        private static Point origin = new Point();
        private static Point origin2 = new Point();
        /// <summary>
        /// Column where player one's next piece is based, toggled between 0 and 10 by dropCheck;
        /// newBlockOffset2 toggles between 20 and 30 and gets its first value in startNewGame.
        /// </summary>
        private static int newBlockOffset1 = 0;
        private static int newBlockOffset2;
        /// <summary>
        /// Last linesDeleted value seen by statisticsHandler, so only the increase since then is
        /// added to the totals.
        /// </summary>
        private static int oldLinesDeleted = 0; //for statistics
        /// <summary>
        /// Closing-animation step count; each step fills one more grid row from the top.
        /// </summary>
        private static int gameOverAnimationCounter = 0;
        /// <summary>
        /// Counts the 250 ms steps of the level-change sweep, which runs to 40, one grid column per
        /// step.
        /// </summary>
        private static int fieldChangeAnimationCounter = 0;
        /// <summary>
        /// Rotation in degrees given to every square reached by the level-change sweep.
        /// </summary>
        private static int fieldRotationDegrees = 0;
        /// <summary>
        /// Gravity interval shared by both players, starting at 1000 and cut by 4% per speed step
        /// down to 300.
        /// </summary>
        private static double baseTimeToDrop; //in milliseconds
        /// <summary>
        /// Seconds between handicaps: slot n switches on once crippleTimer passes n times this
        /// value; starts at 40 and shrinks 4% per speed step down to 30.
        /// </summary>
        private static double baseTimeToCripple; //seconds
        /// <summary>
        /// Auto-repeat for a held left: leftInputTimer waits out 300 ms after the first move, then
        /// leftHoldTimer repeats the move every 100 ms; the right and down pairs work the same way.
        /// </summary>
        private static double leftInputTimer = 0;
        private static double leftHoldTimer = 0;
        private static double rightInputTimer = 0;
        private static double rightHoldTimer = 0;
        private static double downInputTimer = 0;
        private static double downHoldTimer = 0;
        /// <summary>
        /// Milliseconds since player one's piece last fell a row; reset on each gravity step and on
        /// each spawn.
        /// </summary>
        private static double moveBlockDownTimer = 0;
        /// <summary>
        /// Lock delay: once a downward move is blocked, timeToDropCheck is set and this counts up
        /// to 1000 ms before dropCheck runs.
        /// </summary>
        private static double dropCheckTimer = 0;
        /// <summary>
        /// Gathers frame time up to 250 ms per closing-animation step.
        /// </summary>
        private static double gameOverAnimationTimer = 0;
        /// <summary>
        /// Gathers frame time up to 250 ms per level-change sweep step.
        /// </summary>
        private static double fieldChangeTimer = 0;

        /// <summary>
        /// Player two's copies of the repeat, gravity and lock-delay timers above, used by
        /// inputDetection2 and the player-two part of Update.
        /// </summary>
        private static double leftInputTimer2 = 0;
        private static double leftHoldTimer2 = 0;
        private static double rightInputTimer2 = 0;
        private static double rightHoldTimer2 = 0;
        private static double downInputTimer2 = 0;
        private static double downHoldTimer2 = 0;
        private static double moveBlockDownTimer2 = 0;
        private static double dropCheckTimer2 = 0;

        /// <summary>
        /// Labels of this instance's active handicaps, drawn under its slice; negativeEffectHandler
        /// empties each one when its slot returns to NO_CRIPPLE.
        /// </summary>
        private string cripple1String = "";
        private string cripple2String = "";
        private string cripple3String = "";
        private string cripple4String = "";
        private string debugText2 = "";
        private string debugText = "";

        private List<Texture2D> blockImages;
        /// <summary>
        /// Handicap slots of this instance, cleared only when this slice completes a row, by
        /// disableCripple or by startNewGame. When this instance drives a piece, cripple1 and
        /// cripple3 limit that player's input and cripple2 halves the gravity interval; Draw
        /// applies the hiding effects to this slice.
        /// </summary>
        private int cripple1 = NO_CRIPPLE;
        private int cripple2 = NO_CRIPPLE;
        private int cripple3 = NO_CRIPPLE;
        private int cripple4 = NO_CRIPPLE;
        private static Random randNum = new Random();
        /// <summary>
        /// Seconds since this slice last cleared a row; negativeEffectHandler compares it with
        /// multiples of baseTimeToCripple.
        /// </summary>
        private double crippleTimer = 0;
        /// <summary>
        /// Seconds the bottom-middle square of this slice has stayed hidden; reaching 60 ends the
        /// game against the slice's player.
        /// </summary>
        private double instantDeathTimer = 0;
        /// <summary>
        /// Lock-delay flags, set when a downward move for that player is blocked and cleared when
        /// the 1000 ms wait ends and dropCheck runs.
        /// </summary>
        private static bool timeToDropCheck = false;
        private static bool timeToDropCheck2 = false;
        /// <summary>
        /// True while the level-change sweep runs; levelHandler advances it on each call until its
        /// 40 steps are done.
        /// </summary>
        private static bool manipulatingField = false;
        /// <summary>
        /// Texture set as the unfilled image of swept squares; the sweep leaves the image alone
        /// when this is null.
        /// </summary>
        private static Texture2D fieldImage;

        /// <summary>
        /// Current gravity interval in milliseconds, shared by every instance.
        /// </summary>
        public double BaseTimeToDrop
        {
            get { return baseTimeToDrop; }
        }

        /// <summary>
        /// Stores references only; the squares, origins, timers and scores are set up by
        /// startNewGame, which has to run before Update or Draw.
        /// </summary>
        public TwoPlayerGameField(List<Texture2D> blockImages, SpriteFont spriteFont, int fieldNumber, Square[,] gameField, 
            PuzzleBlocks puzzleBlocks)
        {
            this.blockImages = blockImages;
            this.spriteFont = spriteFont;
            this.fieldNumber = fieldNumber;
            this.gameField = gameField;
            this.puzzleBlocks = puzzleBlocks;
        }

        /// <summary>
        /// Row clearing and handicap timing run for this slice on every call, but a player's
        /// gravity, lock delay, input and landing marker run only in the instance whose slice holds
        /// that player's origin, so each piece moves once per frame however many instances call
        /// Update. Outside GAME_GOING only fieldNumber 1 runs the closing animation.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (gameStatus == GAME_GOING)
            {
                // Clearing rows first means a row completed since the last call resets
                // crippleTimer and the handicaps before negativeEffectHandler checks them.
                deleteLines();
                crippleTimer += gameTime.ElapsedGameTime.TotalSeconds;
                negativeEffectHandler(gameTime);

                //for field 2
                if (origin2.X >= fieldNumber * 10 && origin2.X < fieldNumber * 10 + 10 && //current field
                    origin2.X >= 20 && origin2.X < 40) //field 2
                {

                        // Forced double speed in this instance halves the interval; it is
                        // recomputed on every call, so the normal speed returns as soon as the
                        // slot clears.
                        if (cripple2 == C2SPEEDDOUBLE)
                        {
                            currentTimeToDrop = baseTimeToDrop / 2;
                        }
                        else
                        {
                            currentTimeToDrop = baseTimeToDrop;
                        }

                        // Gravity step: at the 1000 ms base the piece falls one row per second, or
                        // every 500 ms under forced double speed. A blocked fall returns 1 and
                        // arms the lock delay instead of locking at once.
                        if (moveBlockDownTimer2 > currentTimeToDrop)
                        {
                            moveBlockDownTimer2 = 0;
                            if (moveControlledBlock(0, 1, NONE, false,20,40) == 1)
                            {
                                timeToDropCheck2 = true;
                            }
                            // Refreshed after the fall so the landing marker follows the new
                            // position.
                            createInstantDropMirror(20,40);
                        }

                        // The piece locks 1000 ms after the delay was armed; dropCheck only locks
                        // it if it still rests on row 19 or a FILLED square, otherwise nothing
                        // changes until a later blocked move arms it again.
                        if (timeToDropCheck2)
                        {
                            dropCheckTimer2 += gameTime.ElapsedGameTime.TotalMilliseconds;
                            if (dropCheckTimer2 > 1000)
                            {
                                dropCheckTimer2 = 0;
                                timeToDropCheck2 = false;
                                dropCheck(20,40);
                            }
                        }

                        moveBlockDownTimer2 += gameTime.ElapsedGameTime.TotalMilliseconds;

                        // Pad input is read after gravity, so a press acts on the piece's position
                        // after this frame's fall.
                        inputDetection2(gameTime, Game1.globalPlayerTwo);

                        // Recomputed again because input may have moved, turned, dropped or
                        // replaced the piece.
                        createInstantDropMirror(20,40);

                        // Runs only in the instance driving player two, so the score-attack clock
                        // advances once per frame.
                        endGameTimer(gameTime);

                    // Also tied to player two's driving instance, so statistics are gathered once
                    // per frame.
                    if (Statistics.isStatisticsOn)
                    {
                        statisticsHandler(gameTime);
                    }
                }

                //for field 1
                if (origin.X >= fieldNumber * 10 && origin.X < fieldNumber * 10 + 10 && //current field
                    origin.X >= 0 && origin.X < 20) //field 1
                {

                    
                    //level setter
                    levelHandler(gameTime);

                    // Player one's copy of the same steps on columns 0 to 19, preceded by
                    // levelHandler so stages and speed are updated once per frame by the instance
                    // driving player one.
                    if (cripple2 == C2SPEEDDOUBLE)
                    {
                        currentTimeToDrop = baseTimeToDrop/2;
                    }
                    else
                    {
                        currentTimeToDrop = baseTimeToDrop;
                    }

                    if (moveBlockDownTimer > currentTimeToDrop)
                    {
                        moveBlockDownTimer = 0;
                        if (moveControlledBlock(0, 1, NONE, false, 0, 20) == 1)
                        {
                            timeToDropCheck = true;
                        }
                        createInstantDropMirror(0,20);
                    }

                    if (timeToDropCheck)
                    {
                        dropCheckTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (dropCheckTimer > 1000)
                        {
                            dropCheckTimer = 0;
                            timeToDropCheck = false;
                            dropCheck(0, 20);
                        }

                    }

                    moveBlockDownTimer += gameTime.ElapsedGameTime.TotalMilliseconds;

                    inputDetection(gameTime, Game1.globalPlayerOne);

                    createInstantDropMirror(0,20);
                }
            }
            else //set to GAME_OVER_ANIMATION
            {
                // Only one instance runs the closing fill, since it covers all 40 columns of the
                // shared grid and its timers are static.
                if (fieldNumber == 1)
                {

                    gameOverAnimation(gameTime);
                }
            }
        }



        /// <summary>
        /// Hides squares according to this instance's handicaps, then draws the slice, its labels
        /// and countdowns. During play Draw only sets invisible to true; negativeEffectHandler
        /// clears the flags once no hiding effect remains, and outside play every square of the
        /// slice is shown.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            if (gameStatus == GAME_GOING)
            {
                // Invisible sides hides the first and last column of the slice in all 20 rows; for
                // slice 1 that is columns 10 and 19.
                if (cripple2 == C2SIDEINVISIBLE)
                {
                    for (int i = fieldNumber * 10; i < fieldNumber * 10 + 1; i++)
                    {
                        for (int j = 0; j < 20; j++)
                        {
                            gameField[i, j].invisible = true;
                        }
                    }
                }
                if (cripple2 == C2SIDEINVISIBLE)
                {
                    for (int i = fieldNumber * 10 + 10 - 1; i < fieldNumber * 10 + 10; i++)
                    {
                        for (int j = 0; j < 20; j++)
                        {
                            gameField[i, j].invisible = true;
                        }
                    }
                }
                // Quarter screen hides the top 5 of the 20 rows.
                if (cripple1 == C1QUARTERSCREEN)
                {
                    for (int i = fieldNumber * 10; i < fieldNumber * 10 + 10; i++)
                    {
                        for (int j = 0; j < 5; j++)
                        {
                            gameField[i, j].invisible = true;
                        }
                    }
                }
                // Field invisible hides the whole slice, including the bottom-middle square
                // (fieldNumber*10+5, 19) that giveNewBlock and negativeEffectHandler watch.
                if (cripple4 == C4FIELDINVISIBLE)
                {
                    for (int i = fieldNumber * 10; i < fieldNumber * 10 + 10; i++)
                    {
                        for (int j = 0; j < 20; j++)
                        {
                            gameField[i, j].invisible = true;
                        }
                    }
                }
            }
            else
            {
                // Once play stops every square of the slice is shown again, so the closing fill
                // can be seen.
                for (int i = fieldNumber * 10; i < fieldNumber * 10 + 10; i++)
                {
                    for (int j = 0; j < 20; j++)
                    {
                        gameField[i, j].invisible = false;
                    }
                }
            }

            for (int i = fieldNumber * 10; i < fieldNumber * 10 + 10; i++)
            {
                for (int j = 0; j < 20; j++)
                {
                    gameField[i, j].Draw(spriteBatch);
                }
            }


            //dynamic text
            spriteBatch.DrawString(spriteFont, cripple1String, new Vector2(Game1.titleSafeRectangle.Left + ((fieldNumber * 268) * Game1.titleSafeRatio + 18), Game1.titleSafeRectangle.Top + 565 * Game1.titleSafeRatio), Color.Black, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0f);
            // The four labels stack at 565, 585, 605 and 625 scaled pixels down, shifted 268
            // scaled pixels right per slice; the fourth, field invisible, is drawn in red.
            spriteBatch.DrawString(spriteFont, cripple2String, new Vector2(Game1.titleSafeRectangle.Left + ((fieldNumber * 268) * Game1.titleSafeRatio + 18), Game1.titleSafeRectangle.Top + 585 * Game1.titleSafeRatio), Color.Black, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0f);
            spriteBatch.DrawString(spriteFont, cripple3String, new Vector2(Game1.titleSafeRectangle.Left + ((fieldNumber * 268) * Game1.titleSafeRatio + 18), Game1.titleSafeRectangle.Top + 605 * Game1.titleSafeRatio), Color.Black, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0f);
            spriteBatch.DrawString(spriteFont, cripple4String, new Vector2(Game1.titleSafeRectangle.Left + ((fieldNumber * 268) * Game1.titleSafeRatio + 18), Game1.titleSafeRectangle.Top + 625 * Game1.titleSafeRatio), Color.Red, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0f);
            // Seconds until the next handicap step: with baseTimeToCripple 40 and crippleTimer 53,
            // 53 % 40 is 13 and 40 - 13 shows 27.
            spriteBatch.DrawString(spriteFont, (Math.Round(baseTimeToCripple - (crippleTimer % baseTimeToCripple))).ToString(), new Vector2(Game1.titleSafeRectangle.Left + ((fieldNumber * 275) + 105) * Game1.titleSafeRatio, Game1.titleSafeRectangle.Top + 0 * Game1.titleSafeRatio), Color.Black, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0f);
            
            // Countdown to the sixty-second hidden-field loss, shown only while it runs: after
            // 42.4 s it shows 18.
            if (instantDeathTimer > 0 && gameStatus == GAME_GOING) {
                spriteBatch.DrawString(spriteFont, "Game Over In: " + Math.Round(60 - instantDeathTimer, 0).ToString(), new Vector2(Game1.titleSafeRectangle.Left + ((fieldNumber * 275) + 40) * Game1.titleSafeRatio, Game1.titleSafeRectangle.Top + 300 * Game1.titleSafeRatio), Color.Red, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0f);
            }

            //debug text
            if (fieldNumber == 0)
            {
                // These strings appear only for slices 0 and 3, at unscaled positions.
                spriteBatch.DrawString(spriteFont, debugText, Vector2.Zero, Color.Red);
                spriteBatch.DrawString(spriteFont, debugText2, new Vector2(900,100), Color.Red);
            }
            
            if (fieldNumber == 3)
            {
                spriteBatch.DrawString(spriteFont, debugText2, new Vector2(660, 600), Color.Red);
            }
        }

        /// <summary>
        /// Resets shared and per-instance values, rebuilds all 40 by 20 squares, and spawns one
        /// piece per player, player one's in columns 0 to 9 and player two's in 20 to 29. Only this
        /// instance's handicap slots and timers are cleared; other instances keep theirs until
        /// their own startNewGame.
        /// </summary>
        public void startNewGame()
        {
            
            disableCripple = false;
            resetCrippleTimer = false;

            // Taking the current pad states keeps a button held during the start from counting as
            // a fresh press on the first frame.
            oldKeyBoardState = Keyboard.GetState();
            oldKeyBoardState2 = Keyboard.GetState();
            oldGamePadState = GamePad.GetState(Game1.globalPlayerOne);
            oldGamePadState2 = GamePad.GetState(Game1.globalPlayerTwo);
            
            cripple1 = cripple2 = cripple3 = cripple4 = NO_CRIPPLE;
            cripple1String = cripple2String = cripple3String = cripple4String = "";
            currentTimeToDrop = 1000;
            baseTimeToDrop = 1000;
            baseTimeToCripple = 40;
            newBlockOffset1 = 0;
            // Player two's spawn base starts at column 20, the first of its slices.
            newBlockOffset2 = 20;
            gameOverAnimationCounter = 0;
            gameOverAnimationTimer = 0;
            fieldChangeAnimationCounter = 0;
            gameStatus = GAME_GOING;
            
            linesDeleted = 0;
            level = 0;
            
            origin = Point.Zero; //0,0
            origin2 = Point.Zero;
            
            
            score = 0;
            score2 = 0;
            oldLinesDeleted = 0;
            manipulatingField = false;
            timeToDropCheck = false;
            timeToDropCheck2 = false;
            crippleTimer = 0;
            instantDeathTimer = 0;
            scoreAttackEndTimer = 0;
            moveBlockDownTimer2 = 0;
            dropCheckTimer2 = 0;
            dropCheckTimer = 0;

            // Horizontal gap before each slice's columns: 9 pixels for columns 0 to 9, then 18
            // more at each slice start, giving 27, 45 and 63, so the slices are drawn apart.
            float sidebarWidth = 0f;

            for (int i = 0; i < 40; i++)
            {

                //adjust sidebar width
                if (i % 10 == 0)
                {
                    sidebarWidth += 18;
                }
                if (i == 40)
                {
                    sidebarWidth = 250;
                }
                if (i == 0)
                {
                    sidebarWidth = 9;
                }

                for (int j = 0; j < 20; j++)
                {
                    // Each square's x is (column * block width + gap) scaled plus the safe-area
                    // left edge, and y is row * block height scaled plus the safe-area top plus 5%
                    // of its height.
                    gameField[i, j] = new Square(blockImages[FieldHandlerComponent.BLOCK], new Vector2(Game1.titleSafeRectangle.Left + ((i * blockImages[FieldHandlerComponent.BLOCK].Width + sidebarWidth) * Game1.titleSafeRatio),
                        (j * (blockImages[FieldHandlerComponent.BLOCK].Height) * Game1.titleSafeRatio) + Game1.titleSafeRectangle.Top + Game1.titleSafeRectangle.Height * .05f),
                        0);
                }
            }
            
            // Spawning also sets origin and origin2, which decide which instance drives each
            // player from the first Update on.
            giveNewBlock(0,20);
            giveNewBlock(20,40);
        }

        /// <summary>
        /// Reads player one's pad and moves the piece in columns 0 to 19. A new press acts at once;
        /// a held direction moves again after roughly 400 ms and then every 100 ms. Left and right
        /// are each ignored while the other is down now or was down last frame, and the handicaps
        /// checked are those of the instance whose slice holds player one's piece.
        /// </summary>
        private void inputDetection(GameTime gameTime, PlayerIndex index)
        {
            GamePadState currentGamePadState_one = GamePad.GetState(index, GamePadDeadZone.Circular);

            // Cannot Move Left skips all left handling, both new presses and repeats.
            if (cripple3 != C3STOPLEFT)
            {
                if (!currentGamePadState_one.IsButtonDown(Buttons.LeftThumbstickRight) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickRight) &&
                    !currentGamePadState_one.IsButtonDown(Buttons.DPadRight) && !oldGamePadState.IsButtonDown(Buttons.DPadRight))
                {
                    if (currentGamePadState_one.IsButtonDown(Buttons.LeftThumbstickLeft) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickLeft) || 
                        currentGamePadState_one.IsButtonDown(Buttons.DPadLeft) && !oldGamePadState.IsButtonDown(Buttons.DPadLeft))
                    {
                        moveControlledBlock(-1, 0, NONE, false, 0, 20);
                        AudioHandler.playSoundEffect("blockLeftRight");
                        leftInputTimer = 0;
                        leftHoldTimer = 0;
                    }
                    else if (oldGamePadState.IsButtonDown(Buttons.LeftThumbstickLeft) || oldGamePadState.IsButtonDown(Buttons.DPadLeft))
                    {
                        // The hold branch keys on last frame's state: leftInputTimer must pass 300
                        // ms, then leftHoldTimer fires a move each time it passes 100 ms and
                        // restarts.
                        leftInputTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (leftInputTimer > 300)
                        {
                            leftHoldTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                            if (leftHoldTimer > 100)
                            {
                                moveControlledBlock(-1, 0, NONE, false, 0, 20);
                                AudioHandler.playSoundEffect("blockLeftRight");
                                leftHoldTimer = 0;
                            }
                        }
                    }
                }
            }

            // Right mirrors left and has no handicap that blocks it.
            if (!currentGamePadState_one.IsButtonDown(Buttons.LeftThumbstickLeft) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickLeft) &&
                !currentGamePadState_one.IsButtonDown(Buttons.DPadLeft) && !oldGamePadState.IsButtonDown(Buttons.DPadLeft))
            {
                if (currentGamePadState_one.IsButtonDown(Buttons.LeftThumbstickRight) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickRight) || 
                    currentGamePadState_one.IsButtonDown(Buttons.DPadRight) && !oldGamePadState.IsButtonDown(Buttons.DPadRight))
                {
                    moveControlledBlock(1, 0, NONE, false, 0, 20);
                    AudioHandler.playSoundEffect("blockLeftRight");
                    rightInputTimer = 0;
                    rightHoldTimer = 0;
                }

                else if (oldGamePadState.IsButtonDown(Buttons.LeftThumbstickRight) || oldGamePadState.IsButtonDown(Buttons.DPadRight))
                {
                    rightInputTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (rightInputTimer > 300)
                    {
                        rightHoldTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (rightHoldTimer > 100)
                        {
                            moveControlledBlock(1, 0, NONE, false, 0, 20);
                            AudioHandler.playSoundEffect("blockLeftRight");
                            rightHoldTimer = 0;
                        }
                    }
                }
            }

            // Cannot Press Down disables both the single step and the held repeat.
            if (cripple1 != C1DISABLEDOWN)
            {
                if (currentGamePadState_one.IsButtonDown(Buttons.LeftThumbstickDown) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickDown) || 
                    currentGamePadState_one.IsButtonDown(Buttons.DPadDown) && !oldGamePadState.IsButtonDown(Buttons.DPadDown))
                {
                    currentTimeToDrop = 0;
                    // A blocked soft drop arms the same 1000 ms lock delay as a blocked gravity
                    // step.
                    if (moveControlledBlock(0, 1, NONE, false,0,20) == 1)
                    {
                        timeToDropCheck = true;
                    }
                    AudioHandler.playSoundEffect("blockDown");
                    downInputTimer = 0;
                    downHoldTimer = 0;
                }
                else if (oldGamePadState.IsButtonDown(Buttons.LeftThumbstickDown) || oldGamePadState.IsButtonDown(Buttons.DPadDown))
                {
                    currentTimeToDrop = 0;
                    downInputTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (downInputTimer > 300)
                    {
                        downHoldTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (downHoldTimer > 100)
                        {
                            if (moveControlledBlock(0, 1, NONE, false,0,20) == 1)
                            {
                                timeToDropCheck = true;
                            }
                            AudioHandler.playSoundEffect("blockDown");
                            downHoldTimer = 0;
                        }
                    }
                }
            }

            // Hard drop: twenty single-row moves reach the floor from any row, blocked moves
            // change nothing, and dropCheck then locks the piece at once and spawns the next,
            // skipping the lock delay.
            if (currentGamePadState_one.IsButtonDown(Buttons.Y) && !oldGamePadState.IsButtonDown(Buttons.Y))
            {
                for (int i = 0; i < 20; i++)
                {
                    moveControlledBlock(0, 1, NONE, false,0,20);
                }
                AudioHandler.playSoundEffect("blockInstantDrop");
                dropCheck(0,20);
            }

            // Disable Rotation blocks both turns; A turns left and B turns right.
            if (cripple3 != C3DISABLEROTATION)
            {
                if (currentGamePadState_one.IsButtonDown(Buttons.A) && !oldGamePadState.IsButtonDown(Buttons.A))
                {
                    moveControlledBlock(0, 0, LEFT, true,0,20);
                    AudioHandler.playSoundEffect("blockRotate");
                }
                if (currentGamePadState_one.IsButtonDown(Buttons.B) && !oldGamePadState.IsButtonDown(Buttons.B))
                {
                    moveControlledBlock(0, 0, RIGHT, true,0,20);
                    AudioHandler.playSoundEffect("blockRotate");
                }
            }
            // Saved last so every check in this call compared against the previous frame's state.
            oldGamePadState = currentGamePadState_one;
        }

        /// <summary>
        /// Same handling for player two on columns 20 to 39, with its own previous pad state and
        /// repeat timers; the handicaps checked are those of the instance whose slice holds player
        /// two's piece.
        /// </summary>
        private void inputDetection2(GameTime gameTime, PlayerIndex index)
        {
            GamePadState currentGamePadState_two = GamePad.GetState(index, GamePadDeadZone.Circular);

            if (cripple3 != C3STOPLEFT)
            {
                if (!currentGamePadState_two.IsButtonDown(Buttons.LeftThumbstickRight) && !oldGamePadState2.IsButtonDown(Buttons.LeftThumbstickRight) &&
                    !currentGamePadState_two.IsButtonDown(Buttons.DPadRight) && !oldGamePadState2.IsButtonDown(Buttons.DPadRight))
                {
                    if (currentGamePadState_two.IsButtonDown(Buttons.LeftThumbstickLeft) && !oldGamePadState2.IsButtonDown(Buttons.LeftThumbstickLeft) ||
                        currentGamePadState_two.IsButtonDown(Buttons.DPadLeft) && !oldGamePadState2.IsButtonDown(Buttons.DPadLeft))
                    {
                        moveControlledBlock(-1, 0, NONE, false, 20, 40);
                        AudioHandler.playSoundEffect("blockLeftRight");
                        leftInputTimer2 = 0;
                        leftHoldTimer2 = 0;
                    }
                    else if (oldGamePadState2.IsButtonDown(Buttons.LeftThumbstickLeft) || oldGamePadState2.IsButtonDown(Buttons.DPadLeft))
                    {
                        leftInputTimer2 += gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (leftInputTimer2 > 300)
                        {
                            leftHoldTimer2 += gameTime.ElapsedGameTime.TotalMilliseconds;
                            if (leftHoldTimer2 > 100)
                            {
                                moveControlledBlock(-1, 0, NONE, false, 20, 40);
                                AudioHandler.playSoundEffect("blockLeftRight");
                                leftHoldTimer2 = 0;
                            }
                        }
                    }
                }
            }

            if (!currentGamePadState_two.IsButtonDown(Buttons.LeftThumbstickLeft) && !oldGamePadState2.IsButtonDown(Buttons.LeftThumbstickLeft) &&
                !currentGamePadState_two.IsButtonDown(Buttons.DPadLeft) && !oldGamePadState2.IsButtonDown(Buttons.DPadLeft))
            {
                if (currentGamePadState_two.IsButtonDown(Buttons.LeftThumbstickRight) && !oldGamePadState2.IsButtonDown(Buttons.LeftThumbstickRight) ||
                    currentGamePadState_two.IsButtonDown(Buttons.DPadRight) && !oldGamePadState2.IsButtonDown(Buttons.DPadRight))
                {
                    moveControlledBlock(1, 0, NONE, false, 20, 40);
                    AudioHandler.playSoundEffect("blockLeftRight");
                    rightInputTimer2 = 0;
                    rightHoldTimer2 = 0;
                }

                else if (oldGamePadState2.IsButtonDown(Buttons.LeftThumbstickRight) || oldGamePadState2.IsButtonDown(Buttons.DPadRight))
                {
                    rightInputTimer2 += gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (rightInputTimer2 > 300)
                    {
                        rightHoldTimer2 += gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (rightHoldTimer2 > 100)
                        {
                            moveControlledBlock(1, 0, NONE, false, 20, 40);
                            AudioHandler.playSoundEffect("blockLeftRight");
                            rightHoldTimer2 = 0;
                        }
                    }
                }
            }

            if (cripple1 != C1DISABLEDOWN)
            {
                if (currentGamePadState_two.IsButtonDown(Buttons.LeftThumbstickDown) && !oldGamePadState2.IsButtonDown(Buttons.LeftThumbstickDown) ||
                    currentGamePadState_two.IsButtonDown(Buttons.DPadDown) && !oldGamePadState2.IsButtonDown(Buttons.DPadDown))
                {
                    currentTimeToDrop = 0;
                    if (moveControlledBlock(0, 1, NONE, false, 20, 40) == 1)
                    {
                        timeToDropCheck2 = true;
                    }
                    AudioHandler.playSoundEffect("blockDown");
                    downInputTimer2 = 0;
                    downHoldTimer2 = 0;
                }
                else if (oldGamePadState2.IsButtonDown(Buttons.LeftThumbstickDown) || oldGamePadState2.IsButtonDown(Buttons.DPadDown))
                {
                    currentTimeToDrop = 0;
                    downInputTimer2 += gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (downInputTimer2 > 300)
                    {
                        downHoldTimer2 += gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (downHoldTimer2 > 100)
                        {
                            if (moveControlledBlock(0, 1, NONE, false, 20, 40) == 1)
                            {
                                timeToDropCheck2 = true;
                            }
                            AudioHandler.playSoundEffect("blockDown");
                            downHoldTimer2 = 0;
                        }
                    }
                }
            }

            if (currentGamePadState_two.IsButtonDown(Buttons.Y) && !oldGamePadState2.IsButtonDown(Buttons.Y))
            {
                for (int i = 0; i < 20; i++)
                {
                    moveControlledBlock(0, 1, NONE, false, 20, 40);
                }
                AudioHandler.playSoundEffect("blockInstantDrop");
                dropCheck(20, 40);
            }

            if (cripple3 != C3DISABLEROTATION)
            {
                if (currentGamePadState_two.IsButtonDown(Buttons.A) && !oldGamePadState2.IsButtonDown(Buttons.A))
                {
                    moveControlledBlock(0, 0, LEFT, true, 20, 40);
                    AudioHandler.playSoundEffect("blockRotate");
                }
                if (currentGamePadState_two.IsButtonDown(Buttons.B) && !oldGamePadState2.IsButtonDown(Buttons.B))
                {
                    moveControlledBlock(0, 0, RIGHT, true, 20, 40);
                    AudioHandler.playSoundEffect("blockRotate");
                }
            }
            oldGamePadState2 = currentGamePadState_two;
        }

        /// <summary>
        /// Locks the piece if any of its squares sits on row 19 or directly above a FILLED square:
        /// every CONTROLLED square in the player's columns becomes FILLED, the spawn base flips to
        /// the player's other slice, and the next piece is spawned. A piece that can still fall is
        /// left as it is.
        /// </summary>
        private void dropCheck(int begin, int end)
        {
            for (int i = begin; i < end; i++)
            {
                for (int j = 0; j < 20; j++)
                {
                    if (gameField[i, j].ControlCheck == Square.CONTROLLED)
                    {
                        if (j == 19 || gameField[i, j + 1].FillCheck == Square.FILLED)
                        {
                            // All controlled squares convert together, so the piece locks whole
                            // even though one square triggered it.
                            for (int k = begin; k < end; k++)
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
                            // Each lock flips the spawn slice: player one alternates between 0 and
                            // 10, player two between 20 and 30, so successive pieces appear in
                            // alternate halves.
                            if (end == 20)
                            {
                                if (newBlockOffset1 == 0)
                                {
                                    newBlockOffset1 = 10;
                                }
                                else
                                {
                                    newBlockOffset1 = 0;
                                }
                            }
                            if (end == 40)
                            {
                                if (newBlockOffset2 == 20)
                                {
                                    newBlockOffset2 = 30;
                                }
                                else
                                {
                                    newBlockOffset2 = 20;
                                }
                            }
                            giveNewBlock(begin,end);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Spawns a piece for the player owning columns begin to end-1, with the shape's left edge
        /// at offset+4 and its top at row 0. If any shape square would land on a FILLED square,
        /// that player loses and nothing is placed; otherwise the player's gravity timer restarts
        /// and its origin is recomputed.
        /// </summary>
        private void giveNewBlock(int begin, int end)
        {
            int offset = 0;
            if (end == 20)
            {
                offset = newBlockOffset1;
            }
            if (end == 40)
            {
                offset = newBlockOffset2;
            }

            // Skips a slice whose bottom-middle square is hidden, with four checks that each move
            // 10 columns and wrap to begin. For player one from 0 with only slice 0 hidden the
            // offset becomes 10 and stays; with both hidden it goes 0, 10, 0, 10, 0 and ends at 0.
            for (int i = 0; i < 4; i++)
            {
                if (gameField[offset + 5, 19].invisible == true)
                {
                    offset += 10;
                    if (offset >= end)
                    {
                        offset = begin;
                    }
                }
            }

            // The shape's first dimension has to be at most 6 so that column offset+4+i stays
            // within the slice's columns offset to offset+9.
            int[ , ] temp = puzzleBlocks.getBlock();
            for (int i = 0; i < temp.GetLength(0); i++)
            {
                for (int j = 0; j < temp.GetLength(1); j++)
                {
                    if (temp[i, j] == 1 && gameField[i + 4 + offset, j].FillCheck == Square.FILLED) // blocks already there, game over
                    {
                        // A blocked spawn in columns 20 to 39 means player two loses, so player
                        // one wins, and the other way round.
                        if (end == 40)
                        {
                            winnerOfGame = WinnerStatus.Player1Wins;
                        }
                        if (end == 20)
                        {
                            winnerOfGame = WinnerStatus.Player2Wins;
                        }
                        gameStatus = GAME_OVER_ANIMATION;
                        return;
                    }
                }
            }

            // Placement starts only after the whole shape passed the overlap test, so a failed
            // spawn leaves no partial piece.
            for (int i = 0; i < temp.GetLength(0); i++)
            {
                for (int j = 0; j < temp.GetLength(1); j++)
                {
                    if (temp[i, j] == 1)
                    {
                        gameField[i + 4 + offset, j].ControlCheck = Square.CONTROLLED;
                    }
                }
            }

            if (end == 20)
            {
                moveBlockDownTimer = 0;
                origin = calculateOrigin(begin, end);
            }
            if (end == 40)
            {
                moveBlockDownTimer2 = 0;
                origin2 = calculateOrigin(begin, end);
            }
        }

        /// <summary>
        /// Clears full rows in this slice only, where all 10 columns are FILLED. Each clear resets
        /// this instance's cripple timer and handicaps, shifts the rows above down and adds to
        /// linesDeleted; points for the call are rows squared times 1000, so one row gives 1000,
        /// two give 4000 and four give 16000.
        /// </summary>
        private void deleteLines()
        {
            //check fill count
            int collCount = 0;
            int linesDeletedThisUpdate = 0;
            // Scanning top to bottom is enough: rows above the current one were already found not
            // full, and the shift only moves them into rows already checked.
            for (int j = 0; j < 20; j++)
            {
                collCount = 0;
                for (int i = fieldNumber * 10; i < fieldNumber * 10 + 10; i++)
                {
                    if (gameField[i, j].FillCheck == Square.FILLED)
                    {
                        collCount++;
                    }
                }
                if (collCount == 10)
                {
                    crippleTimer = 0;

                    cripple1 = cripple2 = cripple3 = cripple4 = NO_CRIPPLE;

                    for (int i = fieldNumber * 10; i < fieldNumber * 10 + 10; i++)
                    {
                        // Only FillCheck is cleared; CONTROLLED marks of a falling piece in this
                        // row stay where they are.
                        gameField[i, j].FillCheck = Square.NOT_FILLED;
                    }

                    AudioHandler.playSoundEffect("blockLineDelete");
                    moveFillBlocksDown(j);
                    linesDeletedThisUpdate++;
                    //for speed increment
                    linesDeleted++;

                    //for cripple reset
                    if (linesDeletedThisUpdate > 3)
                    {
                        // Reached only on a fourth row in the same call.
                        resetCrippleTimer = true;
                    }
                }
            }

            //score calculator
            //"0" - left field
            //"1" - Right field

            if (fieldNumber == 0 || fieldNumber == 1)
            {
                // Rows cleared in one call count as one combo, so clearing them together scores
                // more than clearing them apart.
                score += linesDeletedThisUpdate * linesDeletedThisUpdate * 1000;
            }
            if (fieldNumber == 2 || fieldNumber == 3)
            {
                score2 += linesDeletedThisUpdate * linesDeletedThisUpdate * 1000;
            }
            
        }

        /// <summary>
        /// Shifts every filled square of this slice above the cleared row down by one row.
        /// </summary>
        /// <param name="collOffset">The row that was just cleared.</param>
        private void moveFillBlocksDown(int collOffset)
        {
            for (int i = fieldNumber * 10; i < fieldNumber * 10 + 10; i++)
            {
                // Walking each column upward from the cleared row moves every filled square
                // exactly once; the cleared row is empty, so nothing is written below it, and row
                // 0 ends empty.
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

        /// <summary>
        /// Tries to shift the player's piece by (xOffset, yOffset) and optionally turn it; returns
        /// 1 and changes nothing if any resulting square would leave columns begin to end-1 or rows
        /// 0 to 19 or hit a FILLED square, else returns 0. The piece is copied into a square array
        /// anchored at the stored origin, turned there if asked, tested, then stamped back in place
        /// of the old CONTROLLED squares.
        /// </summary>
        private int moveControlledBlock(int xOffset, int yOffset, int rotationDirection, bool firstRotation, int begin, int end)
        {
            //origin = gameField[begin -> end, 0->20]
            Point originPrimeOnTopLeft = calculateOrigin(begin, end);
            // originPrimeOnTopLeft comes from a grid scan before any change and is the corner a
            // turn is pulled back to; originPrime is the stored origin used to copy the piece out.
            Point originPrime = Point.Zero;
            if (end == 20)
            {
                originPrime = origin;
            }
            if (end == 40)
            {
                originPrime = origin2;
            }

            // Square array sized by the larger of the piece's column and row counts, so any
            // quarter turn still fits: a 1-by-4 bar gets a 4-by-4 array.
            int[,] temp = getControlledBlockArraySize(begin,end);

            for (int j = 0; j < temp.GetLength(1); j++)
            {
                for (int i = 0; i < temp.GetLength(0); i++)
                {
                    if ((i + originPrime.X) >= begin && (j + originPrime.Y) >= 0 && 
                        (i + originPrime.X) < end && (j + originPrime.Y) < 20 && 
                        gameField[i + originPrime.X, j + originPrime.Y].ControlCheck == Square.CONTROLLED)
                    {
                        temp[i, j] = 1;
                    }
                }
            }

            // Turning inside the array pivots the piece about the array's own square, which can
            // move its bounding box; the correction at the end puts the corner back.
            if (rotationDirection != NONE)
            {
                temp = rotateBlock(temp, temp.GetLength(0), rotationDirection);
            }

            // Every square is tested before anything changes, so a failed move or turn leaves the
            // grid as it was.
            int cantMove = 0;
            for (int j = 0; j < temp.GetLength(1); j++)
            {
                for (int i = 0; i < temp.GetLength(0); i++)
                {
                    if (temp[i, j] == 1)
                    {
                        if ((i + originPrime.X + xOffset) < begin || (j + originPrime.Y + yOffset) < 0 ||
                            (i + originPrime.X + xOffset) >= end || (j + originPrime.Y+ yOffset) >= 20)
                        {
                            cantMove = 1;
                        }
                        if ((i + originPrime.X + xOffset) >= begin && (j + originPrime.Y + yOffset) >= 0 &&
                            (i + originPrime.X + xOffset) < end && (j + originPrime.Y + yOffset) < 20 &&
                            gameField[i + originPrime.X + xOffset, j + originPrime.Y + yOffset].FillCheck == Square.FILLED)
                        {
                            cantMove = 1;
                        }
                    }
                }
            }

            if (cantMove == 1)
            {
                return 1;
            }

            // All CONTROLLED marks in the player's columns are cleared before stamping, since the
            // old and new positions may overlap.
            for (int i = begin; i < end; i++)
            {
                for (int j = 0; j < 20; j++)
                {
                    if (gameField[i, j].ControlCheck == Square.CONTROLLED)
                    {
                        gameField[i, j].ControlCheck = Square.NOT_CONTROLLED;
                    }
                }
            }

            for (int j = 0; j < temp.GetLength(1); j++)
            {
                for (int i = 0; i < temp.GetLength(0); i++)
                {
                    if (temp[i,j] == 1)
                    {
                        gameField[i + originPrime.X + xOffset, j + originPrime.Y + yOffset].ControlCheck = Square.CONTROLLED;
                    }
                }
            }

            if (end == 20)
            {
                origin = calculateOrigin(begin, end);
            }
            if (end == 40)
            {
                origin2 = calculateOrigin(begin, end);
            }


            originPrime = calculateOrigin(begin, end); 
            // After a turn the top-left can move: a vertical bar in column 0 of its 4-by-4 array,
            // turned RIGHT, lands on array row 3, three rows lower. This second call shifts it
            // back by the difference, with NONE so it does not recurse; its result is not checked,
            // so if that shift is blocked the turned piece stays where the turn put it.
            if (rotationDirection != NONE) //no need to fix origin if run twice
            {
                moveControlledBlock(originPrimeOnTopLeft.X - originPrime.X, originPrimeOnTopLeft.Y - originPrime.Y, NONE, false,begin,end);
            }


            
            return 0;
        }

        /// <summary>
        /// Marks with IsMarked the squares where the player's piece would land if dropped straight
        /// down, after clearing all earlier marks in the player's columns.
        /// </summary>
        private void createInstantDropMirror(int begin, int end)
        {
            Point originPrime = Point.Zero; //0,0
            if (end == 20)
            {
                originPrime = origin;
            }
            if (end == 40)
            {
                originPrime = origin2;
            }

            int[, ] temp = getControlledBlockArraySize(begin,end);

            for (int j = 0; j < temp.GetLength(1); j++)
            {
                for (int i = 0; i < temp.GetLength(0); i++)
                {
                    if ((i + originPrime.X) >= begin && (j + originPrime.Y) >= 0 &&
                        (i + originPrime.X) < end && (j + originPrime.Y) < 20 &&
                        gameField[i + originPrime.X, j + originPrime.Y].ControlCheck == Square.CONTROLLED)
                    {
                        temp[i, j] = 1;
                    }
                }
            }

            int cantMove = 0;
            int stopAt = 0;

            // stopAt counts rows the whole piece can still fall; each pass tests the row below
            // every square at the current drop. A piece whose lowest square is on row 17 over an
            // empty column passes at stopAt 0 and 1, then stops because row 20 is off the grid, so
            // it is marked two rows lower, touching row 19. Thirty passes exceed the 20 rows.
            for (int k = 0; k < 30; k++)
            {
                cantMove = 0;
                for (int j = 0; j < temp.GetLength(1); j++)
                {
                    for (int i = 0; i < temp.GetLength(0); i++)
                    {
                        if (temp[i, j] == 1)
                        {

                            if ((j + originPrime.Y + stopAt + 1) >= 20) //added one because j+1 is the block we check if it is filled
                            {
                                cantMove = 1;
                            }
                            if ((j + originPrime.Y + stopAt + 1) < 20 && gameField[i + originPrime.X, j + stopAt + originPrime.Y + 1].FillCheck == Square.FILLED && (j + stopAt + originPrime.Y + 1) >= originPrime.Y)
                            {
                                cantMove = 1;
                            }
                        }
                    }
                    if (cantMove == 1)
                    {
                        break;
                    }
                }
                if (cantMove == 1)
                {
                    break;
                }
                else
                {
                    stopAt += 1;
                }
            }


            // Clearing first leaves only the current landing spot marked.
            for (int i = begin; i < end; i++)
            {
                for (int j = 0; j < 20; j++)
                {
                    if (gameField[i, j].IsMarked == true)
                    {
                        gameField[i, j].IsMarked = false;
                    }
                }
            }

            for (int j = 0; j < temp.GetLength(1); j++)
            {
                for (int i = 0; i < temp.GetLength(0); i++)
                {
                    if (temp[i, j] == 1 && (j + originPrime.Y + stopAt) >= originPrime.Y && (j + originPrime.Y + stopAt) < 20)
                    {
                        gameField[i + originPrime.X, j + originPrime.Y + stopAt].IsMarked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Switches on this slice's handicaps as crippleTimer grows and decides the hidden-field
        /// losses. With baseTimeToCripple 40, slot 1 turns on after 40 s without a cleared row,
        /// slot 2 after 80, slot 3 after 120 and slot 4 after 160; a slot already set is not rolled
        /// again.
        /// </summary>
        private void negativeEffectHandler(GameTime gameTime)
        {
            //DEBUG
            if (disableCripple)
            {
                disableCripple = false;
                cripple1 = cripple2 = cripple3 = cripple4 = NO_CRIPPLE;
                crippleTimer = 0;
            }

            if (crippleTimer > baseTimeToCripple && cripple1 == NO_CRIPPLE)
            {
                // Slots 1 to 3 pick one of two effects with equal chance; slot 4 always hides the
                // whole field.
                cripple1 = randNum.Next(2) == 1 ? C1DISABLEDOWN : C1QUARTERSCREEN;

                if (cripple1 == C1DISABLEDOWN)
                {
                    cripple1String = "Cannot Press Down";
                } else
                {
                    cripple1String = "1/4 Screen";
                }
            }
            if (crippleTimer > baseTimeToCripple * 2 && cripple2 == NO_CRIPPLE)
            {
                cripple2 = randNum.Next(2) == 1 ? C2SIDEINVISIBLE : C2SPEEDDOUBLE;

                if (cripple2 == C2SIDEINVISIBLE)
                {
                    cripple2String = "Invisible Sides";
                } else
                {
                    cripple2String = "Forced Double Speed";
                }
            }
            if (crippleTimer > baseTimeToCripple * 3 && cripple3 == NO_CRIPPLE)
            {
                cripple3 = randNum.Next(2) == 1 ? C3DISABLEROTATION : C3STOPLEFT;

                if (cripple3 == C3DISABLEROTATION)
                {
                    cripple3String = "Disable Rotation";
                }
                else
                {
                    cripple3String = "Cannot Move Left";
                }
            }
            if (crippleTimer > baseTimeToCripple * 4 && cripple4 == NO_CRIPPLE)
            {
                cripple4 = C4FIELDINVISIBLE;
                cripple4String = "Field Invisible";
            }

            // Empties labels of slots cleared by deleteLines or disableCripple.
            if (cripple1 == NO_CRIPPLE)
            {
                cripple1String = "";
            }
            if (cripple2 == NO_CRIPPLE)
            {
                cripple2String = "";
            }
            if (cripple3 == NO_CRIPPLE)
            {
                cripple3String = "";
            }
            if (cripple4 == NO_CRIPPLE)
            {
                cripple4String = "";
            }

            // Draw only ever sets invisible, so the flags of this slice are reset here once none
            // of the three hiding effects is active.
            if (cripple1 != C1QUARTERSCREEN && cripple2 != C2SIDEINVISIBLE && cripple4 != C4FIELDINVISIBLE)
            {
                for (int i = fieldNumber * 10; i < fieldNumber * 10 + 10; i++)
                {
                    for (int j = 0; j < 20; j++)
                    {
                        gameField[i, j].invisible = false;
                    }
                }
            }





            //if block is at top
            if (gameField[fieldNumber * 10 + 5, 19].invisible == true)
            {
                // Of the hiding effects only Field invisible covers the bottom-middle square, so
                // this times how long it has been on; the timer restarts whenever the square is
                // shown again.
                instantDeathTimer += gameTime.ElapsedGameTime.TotalSeconds;
                if (instantDeathTimer >= 60)
                {

                    // Sixty seconds of it ends the game against the player who owns this slice.
                    if (fieldNumber == 0 || fieldNumber == 1)
                    {
                        winnerOfGame = WinnerStatus.Player2Wins;
                    }
                    if (fieldNumber == 2 || fieldNumber == 3)
                    {
                        winnerOfGame = WinnerStatus.Player1Wins;
                    }
                    gameStatus = GAME_OVER_ANIMATION;
                }
            } else
            {
                instantDeathTimer = 0;
            }

            //if left-right invisible platforms are at top
            if (gameField[5, 19].invisible == true && gameField[15, 19].invisible == true && gameField[25, 19].invisible == true && gameField[35, 19].invisible == true)
            {
                // These read the flags of all four slices from the shared grid, as set by each
                // instance's Draw. Both of one player's slices hidden at once loses for that
                // player, and all four hidden gives a tie.
                winnerOfGame = WinnerStatus.Tie;
                gameStatus = GAME_OVER_ANIMATION;
            }
            else if (gameField[5, 19].invisible == true && gameField[15, 19].invisible == true)
            {
                winnerOfGame = WinnerStatus.Player2Wins;
                gameStatus = GAME_OVER_ANIMATION;
            }
            else if (gameField[25, 19].invisible == true && gameField[35, 19].invisible == true)
            {
                winnerOfGame = WinnerStatus.Player1Wins;
                gameStatus = GAME_OVER_ANIMATION;
            }
        }

        /// <summary>
        /// Fills the grid from the top by marking squares CONTROLLED across all 40 columns, one
        /// more row every 250 ms; after 20 steps, 5 seconds, every row is covered and gameStatus
        /// becomes GAME_OVER. Background music is stopped on each call.
        /// </summary>
        private void gameOverAnimation(GameTime gameTime)
        {
            AudioHandler.stopBG();
            gameOverAnimationTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
            if (gameOverAnimationTimer > 250)
            {
                AudioHandler.playSoundEffect("blockDown");
                gameOverAnimationTimer = 0;
                gameOverAnimationCounter++;
                if (gameOverAnimationCounter <= 20)
                {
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
                    gameStatus = GAME_OVER;
                }
            }
        }

        /// <summary>
        /// Stage k, for k 0 to 9, fires when linesDeleted % 150 is between 15k and 15k+3 and level
        /// % 10 equals k. Each stage changes the music track, starts the field sweep with a new
        /// square image and rotation, and increments level, so one stage fires per window.
        /// </summary>
        private void levelHandler(GameTime gameTime)
        {
            bool speedIncrement = false;

            // At a new game linesDeleted and level are both 0, so stage 0 fires at once: track 1
            // starts and level becomes 1 with no speed step. It fires again at 150 lines with
            // level 10, this time with a speed step, starting the next round of ten stages.
            if (linesDeleted % 150 >= 0 && linesDeleted % 150 <= 3 && level % 10 == 0)
            {
                AudioHandler.stopBG();
                AudioHandler.playBG(1);
                fieldImage = blockImages[FieldHandlerComponent.BLOCK];
                fieldRotationDegrees = 10;
                manipulatingField = true;
                if (linesDeleted >= 150)
                {
                    speedIncrement = true;
                }
                else
                {
                    level++;
                }
            }
            // The four-line window lets a clear that jumps past 15, such as 13 to 17, still reach
            // this stage.
            if (linesDeleted % 150 >= 15 && linesDeleted % 150 <= 18 && level % 10 == 1)
            {
                AudioHandler.stopBG();
                AudioHandler.playBG(2);

                fieldImage = blockImages[FieldHandlerComponent.RECTANGLE];
                fieldRotationDegrees = 45;
                manipulatingField = true;
                speedIncrement = true;
            }
            if (linesDeleted % 150 >= 30 && linesDeleted % 150 <= 33 && level % 10 == 2)
            {
                AudioHandler.stopBG();
                AudioHandler.playBG(3);
                fieldImage = blockImages[FieldHandlerComponent.CROSS];
                fieldRotationDegrees = 0;
                manipulatingField = true;
                speedIncrement = true;
            }
            if (linesDeleted % 150 >= 45 && linesDeleted % 150 <= 48 && level % 10 == 3)
            {
                AudioHandler.stopBG();
                AudioHandler.playBG(4);
                fieldImage = blockImages[FieldHandlerComponent.BLOCK];
                fieldRotationDegrees = 0;
                manipulatingField = true;
                speedIncrement = true;
            }
            if (linesDeleted % 150 >= 60 && linesDeleted % 150 <= 63 && level % 10 == 4)
            {
                AudioHandler.stopBG();
                AudioHandler.playBG(5);
                fieldImage = blockImages[FieldHandlerComponent.RECTANGLE];
                fieldRotationDegrees = 90;
                manipulatingField = true;
                speedIncrement = true;
            }
            if (linesDeleted % 150 >= 75 && linesDeleted % 150 <= 78 && level % 10 == 5)
            {
                AudioHandler.stopBG();
                AudioHandler.playBG(6);
                fieldImage = blockImages[FieldHandlerComponent.CIRCLE];
                fieldRotationDegrees = 0;
                manipulatingField = true;
                speedIncrement = true;
            }
            if (linesDeleted % 150 >= 90 && linesDeleted % 150 <= 93 && level % 10 == 6)
            {
                AudioHandler.stopBG();
                AudioHandler.playBG(7);
                fieldImage = blockImages[FieldHandlerComponent.EXCLAMATION];
                fieldRotationDegrees = 0;
                manipulatingField = true;
                speedIncrement = true;
            }
            if (linesDeleted % 150 >= 105 && linesDeleted % 150 <= 108 && level % 10 == 7)
            {
                AudioHandler.stopBG();
                AudioHandler.playBG(8);
                fieldImage = blockImages[FieldHandlerComponent.RECTANGLE];
                fieldRotationDegrees = 0;
                manipulatingField = true;
                speedIncrement = true;
            }
            if (linesDeleted % 150 >= 120 && linesDeleted % 150 <= 123 && level % 10 == 8)
            {
                AudioHandler.stopBG();
                AudioHandler.playBG(9);
                fieldImage = blockImages[FieldHandlerComponent.CROSS];
                fieldRotationDegrees = 45;
                manipulatingField = true;
                speedIncrement = true;
            }
            if (linesDeleted % 150 >= 135 && linesDeleted % 150 <= 138 && level % 10 == 9)
            {
                AudioHandler.stopBG();
                AudioHandler.playBG(10);
                fieldImage = blockImages[FieldHandlerComponent.HOLEBLOCK];
                fieldRotationDegrees = 0;
                manipulatingField = true;
                speedIncrement = true;
            }


            // Each speed step shortens both intervals by 4%: gravity goes 1000, 960, 921.6 ms and
            // reaches the 300 ms floor on the thirtieth step; the handicap interval goes 40, 38.4
            // s and reaches the 30 s floor on the eighth.
            if (speedIncrement)
            {
                baseTimeToDrop *= (1 - .04);
                if (baseTimeToDrop < 300)
                {
                    baseTimeToDrop = 300;
                }

                baseTimeToCripple *= (1 - .04);
                if (baseTimeToCripple < 30)
                {
                    baseTimeToCripple = 30;
                }

                level++;
                speedIncrement = false;
            }

            //field manipulation
            if (manipulatingField == true)
            {
                // The sweep gives the stage's rotation and image to one more column every 250 ms
                // across all 40 columns, taking 10 seconds, then resets for the next stage.
                fieldChangeTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                if (fieldChangeTimer > 250)
                {
                    fieldChangeTimer = 0;
                    fieldChangeAnimationCounter++;

                    if (fieldChangeAnimationCounter <= 40)
                    {
                        // Here i walks rows and j walks columns, the reverse of the rest of the
                        // class.
                        for (int i = 0; i < gameField.GetLength(1); i++)
                        {
                            for (int j = 0; j < fieldChangeAnimationCounter; j++)
                            {
                                gameField[j, i].Rotation = MathHelper.ToRadians(fieldRotationDegrees);
                                if (fieldImage != null)
                                {
                                    gameField[j, i].UnfilledBlock = fieldImage;
                                }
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
        
        /// <summary>
        /// Counts columns and rows that hold a CONTROLLED square within a 10-by-10 window from the
        /// stored origin, inside columns begin to end-1 and rows 0 to 19, and returns a zeroed
        /// square array of the larger count. An L piece spanning 2 columns and 3 rows gets 3-by-3.
        /// </summary>
        private int[,] getControlledBlockArraySize(int begin, int end)
        {
            //origin = top left of box
            Point originPrime = Point.Zero;
            if (end == 20)
            {
                originPrime = origin;
            }
            if (end == 40)
            {
                originPrime = origin2;
            }

            //Y axis
            int counterWidth = 0;
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    if (i + originPrime.X >= begin && j + originPrime.Y >= 0 && i + originPrime.X < end && 
                        j + originPrime.Y < 20 && gameField[i + originPrime.X, j + originPrime.Y].ControlCheck == Square.CONTROLLED)
                    {
                        counterWidth++;
                        break;
                    }
                }
            }

            //X axis
            int counterHeight = 0;
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    if (j + originPrime.X >= begin && i + originPrime.Y >= 0 && j + originPrime.X < end &&
                        i + originPrime.Y < 20 && gameField[j + originPrime.X, i + originPrime.Y].ControlCheck == Square.CONTROLLED)
                    {
                        counterHeight++;
                        break;
                    }
                }
            }

            int max;
            if (counterWidth > counterHeight)
            {
                max = counterWidth;
            } else
            {
                max = counterHeight;
            }
            return new int[max,max];
        }

        /// <summary>
        /// Finds the top-left of the bounding box of CONTROLLED squares in columns begin to end-1:
        /// X is the leftmost column holding one and Y the topmost row holding one, found
        /// separately, so the point need not be a square of the piece. With none present it returns
        /// (0,0).
        /// </summary>
        private Point calculateOrigin(int begin, int end)
        {
            Point originPrime = new Point();
            int stop = 0;
            for (int i = begin; i < end; i++)
            {
                if (stop == 1)
                {
                    break;
                }
                for (int j = 0; j < gameField.GetLength(1); j++)
                {
                    if (gameField[i, j].ControlCheck == Square.CONTROLLED)
                    {
                        originPrime.X = i;
                        stop = 1;
                        break;
                    }
                }
            }
            stop = 0;
            for (int j = 0; j < gameField.GetLength(1); j++)
            {
                if (stop == 1)
                {
                    break;
                }
                for (int i = begin; i < end; i++)
                {
                    if (gameField[i, j].ControlCheck == Square.CONTROLLED)
                    {
                        originPrime.Y = j;
                        stop = 1;
                        break;
                    }
                }
            }
            return originPrime;
        }

        /// <summary>
        /// Rotates a square array a quarter turn. For size 3 turning RIGHT, retArray[0,0] takes
        /// temp[2,0]. Any other direction turns it the opposite way.
        /// </summary>
        public static int[ , ] rotateBlock(int[ , ] temp, int size, int direction)
        {
            // size must match both dimensions of temp; moveControlledBlock passes the side of a
            // square array. A RIGHT turn followed by a LEFT turn gives back the original array.
            int[, ] retArray = new int[size, size];

            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    if (direction == RIGHT)
                    {
                        retArray[i, j] = temp[size - 1 - j, i];
                    }
                    else
                    {
                        retArray[i, j] = temp[j, size - 1 - i];
                    }
                }
            }
            return retArray;
        }

        /// <summary>
        /// Adds this frame's play time in hours, and any rise in linesDeleted since the last call,
        /// to the global statistics; a fall in linesDeleted adds nothing and only moves the
        /// baseline.
        /// </summary>
        private void statisticsHandler(GameTime gameTime)
        {
            Statistics.totalTimePlayedHoursInGame += gameTime.ElapsedGameTime.TotalHours;
            if (linesDeleted > oldLinesDeleted)
            {
                Statistics.totalLinesDeleted += (linesDeleted - oldLinesDeleted);
            }
            oldLinesDeleted = linesDeleted;
        }

        /// <summary>
        /// Once scoreAttackEndTimer passes the integer value of Game1.twoPlayerMode in minutes, the
        /// higher score wins and equal scores tie. A value of 3 ends play just after three minutes;
        /// a value of 0 ends it on the first call.
        /// </summary>
        private void endGameTimer(GameTime gameTime)
        {
            scoreAttackEndTimer += gameTime.ElapsedGameTime.TotalMinutes;
            if (scoreAttackEndTimer > (int)Game1.twoPlayerMode)
            {
                if (score > score2)
                {
                    winnerOfGame = WinnerStatus.Player1Wins;
                }
                else if (score2 > score)
                {
                    winnerOfGame = WinnerStatus.Player2Wins;
                } else
                {
                    winnerOfGame = WinnerStatus.Tie;
                }
                gameStatus = GAME_OVER_ANIMATION;
            }
        }

    }
}
