/*
 * Runs one player's falling-block game on a 10-by-20 grid of Square cells: settled pieces are
 * marked filled, the falling piece is marked controlled, and its landing spot is flagged with
 * IsMarked. Each Update clears full rows, advances levels and the field-change animation, applies
 * gravity with a one-second lock delay, and reads the gamepad of Game1.globalPlayerOne. Once a new
 * piece cannot spawn, Update plays a game-over animation instead. Every move and rotation goes
 * through moveControlledBlock, which rebuilds the piece from the grid's controlled cells starting
 * at the origin field, so origin has to match the current piece. The grid cells are created in
 * startNewGame rather than in the constructor, so a game has to be started before Update or Draw
 * reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace PuzzleBlockEnrage
{
    class SinglePlayerGameField
    {
        //game status fields
        public static int gameStatus = GAME_GOING;
        /// <summary>
        /// gameStatus moves from GAME_GOING to GAME_OVER_ANIMATION when giveNewBlock finds the
        /// spawn cells blocked. It moves to GAME_OVER once gameOverAnimation has covered all 20
        /// rows, and startNewGame sets it back to GAME_GOING.
        /// </summary>
        public const int GAME_GOING = 0;
        public const int GAME_OVER_ANIMATION = 1;
        public const int GAME_OVER = 2;

        //textures
        private List<Texture2D> blockImages;

        //field images
        private Texture2D fieldImage;
        /// <summary>
        /// Angle in degrees that the field-change animation applies to each cell it reaches;
        /// levelHandler sets it per stage and converts it to radians when it applies it.
        /// </summary>
        int fieldRotationDegrees; 

        //direction constants
        private const int LEFT = 0;
        /// <summary>
        /// NONE asks moveControlledBlock for a plain shift, while LEFT and RIGHT choose which way
        /// rotateBlock turns the piece.
        /// </summary>
        private const int RIGHT = 1;
        private const int UP = 2;
        private const int DOWN = 3;
        private const int NONE = 4;

        //cripple constants
        private const int NO_CRIPPLE = 0;
        private const int C1DISABLEDOWN = 1;
        private const int C1QUARTERSCREEN = 2;
        private const int C2SIDEINVISIBLE = 1;
            private const int C2SPEEDDOUBLE = 2;
        private const int C3STOPLEFT = 1;
            private const int C3DISABLEROTATION = 2;
        private const int C4FIELDINVISIBLE = 1;

        //input fields
        KeyboardState oldKeyBoardState = Keyboard.GetState();
        /// <summary>
        /// Pad state from the previous frame. A press counts as new only when a button is down now
        /// and was up here, and inputDetection overwrites this at its end.
        /// </summary>
        public static GamePadState oldGamePadState = GamePad.GetState(Game1.globalPlayerOne);

        //score,level,and linesDeleted variables
        public static int score,level,linesDeleted;
        /// <summary>
        /// Line count at the previous statistics update, so statisticsHandler adds only the lines
        /// cleared since then. startNewGame zeroes it along with linesDeleted.
        /// </summary>
        int oldLinesDeleted;

        //animation counters and rotations
        int gameOverAnimationCounter, fieldChangeAnimationCounter;

        //rand
        Random randNum = new Random();

        //time handling fields
        double baseTimeToDrop, currentTimeToDrop = 1000;
        /// <summary>
        /// All of these hold milliseconds summed from ElapsedGameTime. The input and hold pairs
        /// drive auto-repeat, moveBlockDownTimer drives gravity, dropCheckTimer the lock delay, and
        /// the last two pace the game-over and field-change animations.
        /// </summary>
        double leftInputTimer, leftHoldTimer, rightInputTimer, rightHoldTimer, downInputTimer, downHoldTimer, moveBlockDownTimer, dropCheckTimer,gameOverAnimationTimer,fieldChangeTimer;

        //other fields
        bool timeToDropCheck, manipulatingField;
        /// <summary>
        /// The leftmost column and the topmost row that hold a controlled cell. calculateOrigin
        /// finds them separately, and the result is (0, 0) whenever no cell is controlled.
        /// </summary>
        Point origin = new Point(0,0); //point to find origin of block to be manipulated in terms of array index
        /// <summary>
        /// Indexed [column, row]: column 0 is the left edge, row 0 the top and row 19 the bottom,
        /// so falling means adding one to the second index.
        /// </summary>
        Square[,] gameField; //game field to play the game in

        //SpriteBatch and SpriteFont fields
        SpriteFont spriteFont;

        //PuzzleBlocks object to get the block array from 
        PuzzleBlocks puzzleBlocks;

        //needed to display debug text [ingnore after debuggin] [leaving in for troubleshooting purposes]
        private string debugText2 = "", debugText = "";

        /// <summary>
        /// Gravity interval in milliseconds. It reads zero until startNewGame sets it to 1000, and
        /// levelHandler then lowers it by 3% per stage, never below 300.
        /// </summary>
        public double BaseTimeToDrop
        {
            get
            {
                return baseTimeToDrop;
            }
        }

        /// <summary>
        /// Only allocates the 10-column, 20-row array; its cells are not assigned until
        /// startNewGame creates a Square for each one.
        /// </summary>
        public SinglePlayerGameField(List<Texture2D> blockImages, SpriteFont spriteFont,PuzzleBlocks puzzleBlocks)
        {
            this.blockImages = blockImages;
            this.spriteFont = spriteFont;
            this.gameField = new Square[10, 20];
            this.puzzleBlocks = puzzleBlocks;
            
        }

        /// <summary>
        /// The order matters. Full rows are cleared before the level check, so levelHandler sees
        /// this frame's linesDeleted. The drop delay is reset to the base just before
        /// inputDetection, which can set it to zero while down is held; the next gravity step reads
        /// that zero.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (gameStatus == GAME_GOING)
            {
                deleteLines();

                levelHandler(gameTime);

                // Once the summed time passes the current delay, the piece tries to fall one row.
                // A return of 1 means it rests on the floor or a filled cell, and that starts the
                // lock delay instead of locking at once.
                if (moveBlockDownTimer > currentTimeToDrop)
                {
                    moveBlockDownTimer = 0;
                    if (moveControlledBlock(0, 1, NONE, false) == 1)
                    {
                        timeToDropCheck = true;
                    }
                }

                // One second after the piece was first blocked, dropCheck locks it only if it is
                // still resting on something, so sliding it over a gap in that second lets it keep
                // falling. The flag is cleared either way and is set again by the next blocked
                // fall.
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

                moveBlockDownTimer += gameTime.ElapsedGameTime.TotalMilliseconds;

                currentTimeToDrop = baseTimeToDrop;
                
                inputDetection(gameTime);

                if (Statistics.isStatisticsOn)
                {
                    statisticsHandler(gameTime);
                }

                
            }
            else
            {
                // Any status other than GAME_GOING comes here, GAME_OVER included.
                gameOverAnimation(gameTime);
            }

        }

        /// <summary>
        /// Draws all 200 cells column by column, each Square drawing itself, then the two debug
        /// strings at fixed screen positions.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            for (int x = 0; x < 10; x++)
            {
                for (int y = 0; y < 20; y++)
                {
                    gameField[x, y].Draw(spriteBatch);
                }
            }

            spriteBatch.DrawString(spriteFont, debugText, Vector2.Zero, Color.Red);
            spriteBatch.DrawString(spriteFont, debugText2, new Vector2(900, 100), Color.Red);
        }

        private void inputDetection(GameTime gameTime)
        {

            #region xbox controller controls
            //gets current gamepad state
            GamePadState currentGamePadState = GamePad.GetState(Game1.globalPlayerOne,GamePadDeadZone.Circular);

            #region left controls
            // Left is read only while right is up on both the stick and the pad, in this frame and
            // the last, so holding both directions moves the piece neither way.
            if (!currentGamePadState.IsButtonDown(Buttons.LeftThumbstickRight) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickRight) && !currentGamePadState.IsButtonDown(Buttons.DPadRight) && !oldGamePadState.IsButtonDown(Buttons.DPadRight))
            {
                //checks if thumbstick pushed left or directional pad left
                if ((currentGamePadState.IsButtonDown(Buttons.LeftThumbstickLeft) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickLeft) || currentGamePadState.IsButtonDown(Buttons.DPadLeft) && !oldGamePadState.IsButtonDown(Buttons.DPadLeft)))
                {
                    // A fresh press moves one column at once. The sound plays even when the move
                    // is blocked, because the return value is not checked. Zeroing both timers
                    // restarts the repeat delay.
                    moveControlledBlock(-1, 0, NONE, false);

                    AudioHandler.playSoundEffect("blockLeftRight");

                    leftInputTimer = 0;
                    leftHoldTimer = 0;

                }
                else if (oldGamePadState.IsButtonDown(Buttons.LeftThumbstickLeft) || oldGamePadState.IsButtonDown(Buttons.DPadLeft))
                {
                    // After 300 ms of holding, the piece moves again each time the hold timer
                    // passes 100 ms. At 60 frames per second the hold timer crosses 100 on its
                    // seventh frame (about 117 ms), which is the actual repeat rate. Only last
                    // frame's state is tested here, so the frame on which the button is released
                    // still adds time.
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
            #endregion

            #region right controls
            // Same as the left block with the directions swapped, using its own pair of timers.
            if (!currentGamePadState.IsButtonDown(Buttons.LeftThumbstickLeft) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickLeft) && !currentGamePadState.IsButtonDown(Buttons.DPadLeft) && !oldGamePadState.IsButtonDown(Buttons.DPadLeft))
            {
                if ((currentGamePadState.IsButtonDown(Buttons.LeftThumbstickRight) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickRight) || currentGamePadState.IsButtonDown(Buttons.DPadRight) && !oldGamePadState.IsButtonDown(Buttons.DPadRight)))
                {
                    moveControlledBlock(1, 0, NONE, false);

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
                            moveControlledBlock(1, 0, NONE, false);

                            AudioHandler.playSoundEffect("blockLeftRight");

                            rightHoldTimer = 0;
                        }
                    }

                }
            }
            #endregion

            #region down controls
            // Soft drop has no opposite-direction guard. A fresh press moves one row at once,
            // starts the lock delay if that move is blocked, and zeroes the drop delay.
            if ((currentGamePadState.IsButtonDown(Buttons.LeftThumbstickDown) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickDown) || currentGamePadState.IsButtonDown(Buttons.DPadDown) && !oldGamePadState.IsButtonDown(Buttons.DPadDown)))
            {
                //makes the block drop really quick.
                currentTimeToDrop = 0;
                if (moveControlledBlock(0, 1, NONE, false) == 1)
                {
                    timeToDropCheck = true;
                }

                AudioHandler.playSoundEffect("blockDown");

                downInputTimer = 0;
                downHoldTimer = 0;




            }
            else if (oldGamePadState.IsButtonDown(Buttons.LeftThumbstickDown) || oldGamePadState.IsButtonDown(Buttons.DPadDown))
            {
                //makes the block drop really quick.
                currentTimeToDrop = 0;

                // While down stays held, the delay is zeroed every frame. Update's gravity test
                // then passes on each following frame as long as some time has elapsed, so the
                // piece falls about one row per frame, and the 300/100 ms repeat below adds
                // further falls on top of that.
                downInputTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                if (downInputTimer > 300)
                {
                    downHoldTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (downHoldTimer > 100)
                    {
                        if (moveControlledBlock(0, 1, NONE, false) == 1)
                        {
                            timeToDropCheck = true;
                        }

                        AudioHandler.playSoundEffect("blockDown");

                        downHoldTimer = 0;
                    }
                }

            }
            #endregion

            #region instant down
            //checks for the 'Y' button on the xbox controller
            if (currentGamePadState.IsButtonDown(Buttons.Y) && !oldGamePadState.IsButtonDown(Buttons.Y))
            {
                //makes the block instantly drop to the ground
                for (int x = 0; x < 20; x++)
                {
                    // Twenty single-row moves cover the full field height, so the piece ends on
                    // whatever stops it. Moves that are blocked change nothing and just return 1.
                    moveControlledBlock(0, 1, NONE, false);
                }

                // After the sound, dropCheck locks the piece at once, skipping the one-second lock
                // delay that gravity uses.
                AudioHandler.playSoundEffect("blockInstantDrop");

                //drops the block instantly
                dropCheck();

                
            }
            #endregion

            #region rotation right
            //rotate block to the right
            if (currentGamePadState.IsButtonDown(Buttons.A) && !oldGamePadState.IsButtonDown(Buttons.A))
            {
                // A passes LEFT and B passes RIGHT. As traced at rotateBlock, LEFT turns the piece
                // clockwise on screen and RIGHT counterclockwise. The sound plays whether or not
                // the rotation fits.
                moveControlledBlock(0, 0, LEFT, true);

                AudioHandler.playSoundEffect("blockRotate");
            }
            #endregion

            #region rotate left
            //rotate block to the left
            if (currentGamePadState.IsButtonDown(Buttons.B) && !oldGamePadState.IsButtonDown(Buttons.B))
            {
                moveControlledBlock(0, 0, RIGHT, true);
                AudioHandler.playSoundEffect("blockRotate");
            }

            #endregion


            // Must stay after every test above. If it were saved before them, current and old
            // would match and no press would ever look fresh.
            oldGamePadState = currentGamePadState;
            #endregion

        }

        /// <summary>
        /// Resets every per-game value, including the static score, level and line count. It reads
        /// the current pad and keyboard state, so a button already held when the game starts is not
        /// taken as a fresh press. Then it builds the grid and spawns the first piece.
        /// </summary>
        public void startNewGame()
        {
            oldGamePadState = GamePad.GetState(Game1.globalPlayerOne);
            oldKeyBoardState = Keyboard.GetState();
            currentTimeToDrop = 1000;
            baseTimeToDrop = 1000;
            gameOverAnimationCounter = 0;
            gameOverAnimationTimer = 0;
            fieldChangeAnimationCounter = 0;
            gameStatus = GAME_GOING;
            linesDeleted = 0;
            level = 0;
            origin = new Point(0, 0);
            score = 0;
            oldLinesDeleted = 0;
            manipulatingField = false;
            timeToDropCheck = false;

            float beginningWidthForSquares = 0;

            

            for (int x = 0; x < 10; x++)
            {
                if (x == 0)
                {
                    // The start x is 640 minus half the width of ten squares scaled by 1.3, which
                    // centres the field on 640 before title-safe scaling. With a 32-pixel block
                    // each square is 41.6 wide, ten are 416, and the start is 640 - 208 = 432.
                    beginningWidthForSquares = 640 - blockImages[FieldHandlerComponent.BLOCK].Width * 1.3f * 10 / 2;
                }  

                for (int y = 0; y < 20; y++)
                {
                    // Cell x is that start plus x squares, scaled by titleSafeRatio and moved
                    // right by the safe area's left edge. Cell y is y squares scaled the same way,
                    // plus the safe area's top and 5% of its height as a top margin. SquareSize
                    // uses the same 1.3 factor as the spacing.
                    gameField[x,y] = new Square(blockImages[FieldHandlerComponent.BLOCK], new Vector2(Game1.titleSafeRectangle.Left + ((x * (blockImages[FieldHandlerComponent.BLOCK].Width * 1.3f) + beginningWidthForSquares)) * Game1.titleSafeRatio, (y * (blockImages[FieldHandlerComponent.BLOCK].Height * 1.3f) * Game1.titleSafeRatio) + Game1.titleSafeRectangle.Top + (Game1.titleSafeRectangle.Height * 0.05f)), 0);
                    gameField[x, y].SquareSize = Game1.titleSafeRatio * 1.3f;
                }
            }


            giveNewBlock();
        }

        /// <summary>
        /// Locks the falling piece when any of its cells is on row 19 or directly above a filled
        /// cell. Every controlled cell then becomes filled and uncontrolled, and giveNewBlock
        /// spawns the next piece. If no cell is resting, nothing changes. After a lock the scan
        /// goes on over the remaining cells, which now include the new piece.
        /// </summary>
        private void dropCheck()
        {
            for (int x = 0; x < 10; x++)
            {
                for (int y = 0; y < 20; y++)
                {
                    if (gameField[x, y].ControlCheck == Square.CONTROLLED)
                    {
                        if (y == 19 || gameField[x, y + 1].FillCheck == Square.FILLED)
                        {
                            //changes control status to filled and not controlled
                            for(int i = 0;i < 10;i++)
                            {
                                for(int j = 0;j < 20;j++)
                                {
                                    if(gameField[i,j].ControlCheck == Square.CONTROLLED)
                                    {
                                        gameField[i,j].ControlCheck = Square.NOT_CONTROLLED;
                                        gameField[i, j].FillCheck = Square.FILLED;
                                    }
                                }
                            }

                            //gives new piece to be controlled
                            giveNewBlock();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places a shape from puzzleBlocks with its first index as columns offset by 4 and its
        /// second as rows from the top, so shape arrays wider than six columns would index past
        /// column 9. If any of those cells is already filled, the game moves to its over animation
        /// and no piece is placed. Otherwise the cells become controlled, origin and the landing
        /// preview are recomputed, and the gravity timer restarts so the piece gets a full delay.
        /// </summary>
        private void giveNewBlock()
        {
            //gets block array with blokcs to be filled filled with 1's
            int[,] temp = puzzleBlocks.getBlock();

            //checks if any of the blocks that will be given to the game piece will be filled thus ending the game
            for(int i = 0;i < temp.GetLength(0);i++)
            {
                for(int j = 0;j < temp.GetLength(1);j++)
                {
                    if (temp[i, j] == 1 && gameField[i + 4, j].FillCheck == Square.FILLED)
                    {
                        gameStatus = GAME_OVER_ANIMATION;
                        return;
                            
                    }
                }
            }

            


            for (int i = 0; i < temp.GetLength(0); i++)
            {
                for (int j = 0; j < temp.GetLength(1); j++)
                {
                    if (temp[i, j] == 1)
                    {
                        gameField[i + 4, j].ControlCheck = Square.CONTROLLED;
                    }
                }
            }

            //calculates the origin of the array in terms of array index
            origin = calculateOrigin();

            //creates the place where the block will "instant drop" to
            createInstantDropMirror();

            moveBlockDownTimer = 0;

            
        }

        /// <summary>
        /// Scans rows top to bottom and clears each row whose ten cells are all filled, then shifts
        /// everything above it down. The falling piece does not count, because only fill state is
        /// checked. After a shift, the cleared row holds what was above it, which was already
        /// checked and is not full, so moving on to the next row misses nothing.
        /// </summary>
        private void deleteLines()
        {
            int filledCounter = 0;
            int lineCounter = 0;


            for (int i = 0; i < 20; i++)
            {
                filledCounter = 0;

                for (int j = 0; j < 10; j++)
                {
                    if (gameField[j, i].FillCheck == Square.FILLED)
                    {
                        filledCounter++;
                    }
                }

                // A full row adds one to lineCounter, and the score added at the end is
                // lineCounter squared times 1000: one row in a call gives 1000, two give 4000,
                // four give 16000.
                if (filledCounter == 10)
                {

                    //rremoves the line
                    for (int k = 0; k < 10; k++)
                    {
                        gameField[k, i].FillCheck = Square.NOT_FILLED;
                    }

                    AudioHandler.playSoundEffect("blockLineDelete");

                    //moves all above line down
                    moveFillBlocksDown(i);

                    //increases number of lined deleted at once
                    lineCounter++;

                    //updates the number of lines deleted
                    linesDeleted++;
                }
            }

            //updates the score depending on the number of lines deleted at once
            score += lineCounter * lineCounter * 1000;
        }

        /// <summary>
        /// Shifts every filled cell above the given row down by one row. It walks bottom to top, so
        /// each cell lands in a row that was just emptied. The top row moves down too.
        /// </summary>
        private void moveFillBlocksDown(int collOffset)
        {
            // The loop starts at the cleared row, which is empty, so the y + 1 write never runs
            // for it. That keeps the index inside the grid when row 19 is the one cleared.
            for (int x = 0; x < 10; x++)
            {
                for (int y = collOffset; y >= 0; y--)
                {
                    if (gameField[x, y].FillCheck == Square.FILLED)
                    {
                        gameField[x, y].FillCheck = Square.NOT_FILLED;
                        gameField[x, y + 1].FillCheck = Square.FILLED;
                    }
                }
            }
        }

        /// <summary>
        /// Returns 1 and changes nothing when the shifted or rotated piece would leave the grid or
        /// overlap a filled cell; otherwise it moves the piece and returns 0. It copies the piece
        /// into a square array anchored at origin, rotates that if asked, and checks every cell at
        /// its new place. Only then does it clear all controlled cells and stamp the array back
        /// with the offsets added. Callers use a 1 from a downward move to start the lock delay.
        /// </summary>
        private int moveControlledBlock(int xOffset, int yOffset, int rotationDirection, bool firstRotation)
        {
            //point storing the original origin of the block being controlled
            Point prevOrigin = calculateOrigin();

            //finds the size of the array and stores the value as the size of the 2-D array.
            int[,] temp = getControlledBlockArraySize();

            //finds the filled in spaces of the square
            for (int i = 0; i < temp.GetLength(1); i++)
            {
                for (int j = 0; j < temp.GetLength(0); j++)
                {
                    // The bounds test guards the read because the square can reach past the grid
                    // edge. For example, a vertical four-cell piece in column 8 gets a 4-by-4
                    // array reaching column 11.
                    if (j + origin.X >= 0 && i + origin.Y >= 0 && j + origin.X < 10 && i + origin.Y < 20)
                    {
                        if (gameField[j + origin.X, i + origin.Y].ControlCheck == Square.CONTROLLED)
                        {
                            temp[j, i] = 1;
                        }
                    }
                }
            }

            //if the block is being rotated, it sends the temp array to be rotated in the rotateBlock method
            if (rotationDirection != NONE)
            {
                // The shape is turned inside its bounding square without moving origin, so it may
                // no longer start at the square's corner; the second call after stamping corrects
                // that.
                temp = rotateBlock(temp,temp.GetLength(0), rotationDirection);
            }

            
            //moves the controlled block
            int cantMove = 0;
            //checks if the block can move in the direction based on the xOffset and yOffset values
            for (int y = 0; y < temp.GetLength(1); y++)
            {
                for (int x = 0; x < temp.GetLength(0); x++)
                {
                    if (temp[x, y] == 1)
                    {
                        // Any cell leaving the grid blocks the move. The second test reads the
                        // grid only when the index is in range.
                        if (x + origin.X + xOffset < 0 || y + origin.Y + yOffset < 0 || x + origin.X + xOffset >= 10 || y + origin.Y + yOffset >= 20)
                        {
                            cantMove = 1;
                        }

                        if (x + origin.X + xOffset >= 0 && y + origin.Y + yOffset >= 0 && x + origin.X + xOffset < 10 && y + origin.Y + yOffset < 20)
                        {
                            if (gameField[x + origin.X + xOffset, y + origin.Y + yOffset].FillCheck == Square.FILLED)
                            {
                                cantMove = 1;
                            }
                        }

                    }
                }
            }

            // Every cell is checked before any is changed, so a blocked move leaves the grid as it
            // was.
            if (cantMove == 1)
            {
                return 1;
            }
            else
            {
                //clears the controlled squares before moving
                for (int i = 0; i < 10; i++)
                {
                    for (int j = 0; j < 20; j++)
                    {
                        if (gameField[i, j].ControlCheck == Square.CONTROLLED)
                        {
                            gameField[i, j].ControlCheck = Square.NOT_CONTROLLED;
                        }
                    }
                }

                //moves the controlled block
                for (int y = 0; y < temp.GetLength(1); y++)
                {
                    for (int x = 0; x < temp.GetLength(0); x++)
                    {
                        if (temp[x, y] == 1)
                        {
                            gameField[x + origin.X + xOffset, y + origin.Y + yOffset].ControlCheck = Square.CONTROLLED;
                        }
                    }
                }

                //resets the origin based on the controlled squares current position
                origin = calculateOrigin();

                if (rotationDirection != NONE)
                {
                    // After a rotation, the new top-left corner can differ from the old one, and
                    // this call shifts the piece back so they match. A flat four-cell piece with
                    // origin (3, 5) turned LEFT lands in the array's last column, so origin
                    // becomes (6, 5), and the shift by (-3, 0) brings it back to column 3. The
                    // result is ignored, so if that shift is blocked the piece stays where it was
                    // stamped.
                    moveControlledBlock(prevOrigin.X - origin.X, prevOrigin.Y - origin.Y, NONE, false);
                }

                createInstantDropMirror();
                return 0;
            }
        }

        /// <summary>
        /// Finds how far the piece could fall and flags those landing cells with IsMarked, after
        /// clearing every earlier flag. counter ends as the number of free rows below: a one-row
        /// piece on row 10 over an empty column stops when 10 + counter + 1 reaches 20, giving 9,
        /// so row 19 is marked. The 30 passes exceed the 20 rows, so the floor always ends the
        /// search first.
        /// </summary>
        private void createInstantDropMirror()
        {
            int[,] temp = getControlledBlockArraySize();

            for (int y = 0; y < temp.GetLength(1); y++)
            {
                for (int x = 0; x < temp.GetLength(0); x++)
                {
                    if (x + origin.X >= 0 && y + origin.Y >= 0 && x + origin.X < 10 && y + origin.Y < 20)
                    {
                        if (gameField[x + origin.X, y + origin.Y].ControlCheck == Square.CONTROLLED)
                        {
                            temp[x, y] = 1;
                        }
                    }
                }
            }

            int counter = 0;

            for (int i = 0; i < 30; i++)
            {
                int blockConstraintHit = 0;

                for (int y = 0; y < temp.GetLength(1); y++)
                {
                    for (int x = 0; x < temp.GetLength(0); x++)
                    {
                        if (temp[x, y] == 1)
                        {
                            
                            if (y + origin.Y + counter + 1 >= 20)
                            {
                                blockConstraintHit = 1;
                            }


                            

                            if (y + origin.Y + counter + 1 < 20)
                            {
                                if (gameField[x + origin.X, y + counter + origin.Y + 1].FillCheck == Square.FILLED)
                                {
                                    if (y + counter + origin.Y + 1 >= origin.Y)
                                    {
                                        blockConstraintHit = 1;
                                    }
                                }
                            }
                        }
                    }

                    if (blockConstraintHit == 1)
                    {
                        break;
                    }
                }

                // The inner break only leaves the row loop; this one leaves the search before
                // counter is advanced, so counter stays at the last free drop.
                if (blockConstraintHit == 1)
                {
                    break;

                }

                counter++;
            }

            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 20; j++)
                {
                    if (gameField[i, j].IsMarked == true)
                    {
                        gameField[i, j].IsMarked = false;
                    }
                }
            }

            //plots the square where the instant down logo will go
            for (int y = 0; y < temp.GetLength(1); y++)
            {
                for (int x = 0; x < temp.GetLength(0); x++)
                {
                    if (temp[x, y] == 1)
                    {
                        if (y + origin.Y + counter >= origin.Y && y + origin.Y + counter < 20)
                        {
                            gameField[x + origin.X, y + origin.Y + counter].IsMarked = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs every frame while the status is not GAME_GOING, stopping the background music on
        /// each call. Every 250 ms it plays a sound and sets one more row from the top to
        /// controlled across all columns, so the field is covered after 20 steps, about five
        /// seconds. On the twentieth step it records level and score in Statistics if enabled and
        /// sets GAME_OVER.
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
                    for (int x = 0; x < gameField.GetLength(0); x++)
                    {
                        for (int y = 0; y < gameOverAnimationCounter; y++)
                        {
                            gameField[x, y].ControlCheck = Square.CONTROLLED;
                        }
                    }
                } 

                if (gameOverAnimationCounter == 20)
                {
                    if (Statistics.isStatisticsOn)
                    {
                        Statistics.setMaxLevelReached(level);
                        Statistics.setHighScore(score);
                    }
                    
                    gameStatus = GAME_OVER;
                }
            }
        }

        /// <summary>
        /// Ten stages repeat every 150 cleared lines and 10 levels. Stage k fires when level % 10
        /// is k and linesDeleted % 150 is between 15k and 15k + 3; the four-value window still
        /// catches a threshold that the count steps over when several rows clear in one frame. Each
        /// stage changes the background track, picks a texture and angle, and starts the
        /// field-change animation. The line windows do not overlap, so at most one stage fires per
        /// frame. Raising level is what stops the same stage firing again while the count is still
        /// inside its window.
        /// </summary>
        private void levelHandler(GameTime gameTime)
        {
            bool levelReached = false;

            if (linesDeleted % 150 >= 0 && linesDeleted % 150 <= 3 && level % 10 == 0)
            {
                AudioHandler.stopBG();
                AudioHandler.playBG(1);

                fieldImage = blockImages[FieldHandlerComponent.BLOCK];
                fieldRotationDegrees = 10;
                manipulatingField = true;
                
                // At the start of a game (level 0, no lines), stage 0 raises level directly, so
                // the first frame plays track 1 and moves to level 1 without a speed-up. From the
                // second 150-line cycle on, it goes through levelReached and speeds up like the
                // other stages.
                if (linesDeleted >= 150)
                {
                    levelReached = true;
                }
                else
                {
                    level++;
                }
            }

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

            if (levelReached == true)
            {
                // Each counted stage cuts the delay by 3%: 1000 becomes 970, then 940.9. After 39
                // cuts it is about 304.9, and the fortieth would give about 295.8, so it is
                // clamped to 300.
                baseTimeToDrop *= .97;

                if (baseTimeToDrop < 300)
                {
                    baseTimeToDrop = 300;
                }
                level++;


                levelReached = false;
            }


            // Every 500 ms the animation reaches one more row from the top, setting the angle and
            // the empty-cell texture on every row reached so far. After 20 steps, about ten
            // seconds, it stops and resets its counter. A stage that fires during the animation
            // changes texture and angle without restarting the count.
            if (manipulatingField == true)
            {
                fieldChangeTimer += gameTime.ElapsedGameTime.TotalMilliseconds;

                if (fieldChangeTimer > 500)
                {
                    fieldChangeTimer = 0;
                    fieldChangeAnimationCounter++;

                    if (fieldChangeAnimationCounter <= 20)
                    {

                        for (int x = 0; x < gameField.GetLength(0); x++)
                        {
                            for (int y = 0; y < fieldChangeAnimationCounter; y++)
                            {
                                    gameField[x, y].Rotation = MathHelper.ToRadians(fieldRotationDegrees);

                                    if (fieldImage != null)
                                    {
                                        gameField[x, y].UnfilledBlock = fieldImage;
                                    }
                            }
                        }
                    }

                    if (fieldChangeAnimationCounter == 20)
                    {
                        fieldChangeTimer = 0;
                        fieldChangeAnimationCounter = 0;
                        manipulatingField = false;
                    }
                }
            }
            
        }

        /// <summary>
        /// Measures the falling piece in a 10-by-10 window from origin. Width is the number of
        /// columns holding a controlled cell and height the number of rows, and the result is an
        /// empty square array sized to the larger of the two. A piece three wide and two tall gets
        /// 3 by 3, and a vertical four-cell piece gets 4 by 4; the square shape lets rotateBlock
        /// turn it in place. With no controlled cell the size is zero.
        /// </summary>
        private int[,] getControlledBlockArraySize()
        {
            int counterWidth = 0;

            for (int x = 0; x < 10; x++)
            {
                for (int y = 0; y < 10; y++)
                {
                    if (x + origin.X >= 0 && y + origin.Y >= 0 && x + origin.X < 10 && y + origin.Y < 20)
                    {
                        if (gameField[x + origin.X, y + origin.Y].ControlCheck == Square.CONTROLLED)
                        {
                            counterWidth++;
                            break;
                        }
                    }
                }
            }

            int counterHeight = 0;
            
            for (int y = 0; y < 10;y++)
            {
                for (int x = 0; x < 10; x++)
                {
                    if (x + origin.X >= 0 && y + origin.Y >= 0 && x + origin.X < 10 && y + origin.Y < 20)
                    {
                        if (gameField[x + origin.X, y + origin.Y].ControlCheck == Square.CONTROLLED)
                        {
                            counterHeight++;
                            break;
                        }
                    }
                }
            }

            int size;
            if(counterWidth > counterHeight)
            {
                size = counterWidth;
            }
            else
            {
                size = counterHeight;
            }

            return new int[size, size];
        }

        /// <summary>
        /// Takes the column of the leftmost controlled cell and, separately, the row of the
        /// topmost, so the point is the bounding-box corner and need not be a piece cell. For cells
        /// (5,3), (6,3), (4,4) and (5,4) it returns (4,3).
        /// </summary>
        private Point calculateOrigin()
        {
            Point p = new Point();

            int firstFoundFlag = 0;

            //getting x value
            for (int x = 0; x < gameField.GetLength(0); x++)
            {
                if (firstFoundFlag == 1)
                {
                    break;
                }

                for (int y = 0; y < gameField.GetLength(1); y++)
                {
                    if (gameField[x, y].ControlCheck == Square.CONTROLLED)
                    {
                        p.X = x;
                        firstFoundFlag = 1;
                        break;
                    }
                }
            }

            firstFoundFlag = 0;

            //getting y value
            for (int y = 0; y < gameField.GetLength(1); y++)
            {
                if (firstFoundFlag == 1)
                {
                    break;
                }

                for (int x = 0; x < gameField.GetLength(0); x++)
                {
                    if (gameField[x, y].ControlCheck == Square.CONTROLLED)
                    {
                        p.Y = y;
                        firstFoundFlag = 1;
                        break;
                    }
                }
            }

            return p;
        }

        /// <summary>
        /// Returns a new size-by-size array and does not write to temp, which must be at least size
        /// by size. With the row index growing downward, RIGHT maps the old top-right cell (size -
        /// 1, 0) to (0, 0) and the old top-left (0, 0) to (0, size - 1), a counterclockwise turn on
        /// screen. Any other direction turns it clockwise.
        /// </summary>
        public static int[,] rotateBlock(int[,] temp,int size, int direction)
        {
            int[,] retArray = new int[size, size];

            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                    if (direction == RIGHT)
                    {
                        retArray[x, y] = temp[size - 1 - y, x];
                    }
                    else
                    {
                        retArray[x, y] = temp[y, size - 1 - x];
                    }
                }
            }

            return retArray;
        }

        /// <summary>
        /// Update calls this only while statistics are on, so play with them off is not recorded.
        /// Lines are added as the rise since the last call, and the baseline is stored even when
        /// nothing changed.
        /// </summary>
        void statisticsHandler(GameTime gameTime)
        {
            // Adds the elapsed game time of this frame.
            Statistics.totalTimePlayedHoursInGame += gameTime.ElapsedGameTime.TotalHours;

            if (linesDeleted > oldLinesDeleted)
            {
                Statistics.totalLinesDeleted += (linesDeleted - oldLinesDeleted);
            }

            oldLinesDeleted = linesDeleted;
        }
    }
}
