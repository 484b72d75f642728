/*
 * Runs the gameplay screen for whichever mode Game1.gameState names. When isNewGame is set, Update
 * builds that mode's fields. Normal and two-player modes get four GameField or TwoPlayerGameField
 * quadrants, indexed 0 to 3, that share one Square grid and one PuzzleBlocks. Classic mode gets a
 * single SinglePlayerGameField. Update then starts the game through one field only and clears the
 * flag; from then on, every frame it updates the fields and asks PuzzleBlocks for the next block
 * name, and Draw renders the mode's interface, counters, next-block preview and fields in one
 * sprite batch. Fields signal each other and this screen through static members of their classes,
 * which this component reads and resets.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace PuzzleBlockEnrage
{
    public class FieldHandlerComponent : Microsoft.Xna.Framework.DrawableGameComponent
    {
        //normal game fields
        GameField firstField;
        GameField secondField;
        GameField thirdField;
        GameField fourthField;

        //two player fields
        TwoPlayerGameField twoPlayerFirstField;
        TwoPlayerGameField twoPlayerSecondField;
        TwoPlayerGameField twoPlayerThirdField;
        TwoPlayerGameField twoPlayerFourthField;
        /// <summary>
        /// Set to true from outside to ask for a fresh game; Update uses it up on the next frame in
        /// the current mode, so a mode's field references stay null until that has happened at
        /// least once.
        /// </summary>
        public bool isNewGame;

        //single player game fields
        SinglePlayerGameField singlePlayerGameField;

        /// <summary>
        /// Loads the textures and font at construction, before LoadContent, so blockImages is
        /// complete before any field is built from it.
        /// </summary>
        public FieldHandlerComponent(Game game): base(game)
        {
            // One 40 by 20 grid of Square objects, created once and handed to every four-field
            // game field, so all quadrants of a game, and every later new game, work on the same
            // array.
            gameField = new Square[40,20];
            block = Game.Content.Load<Texture2D>("Images/block");
            cross = Game.Content.Load<Texture2D>("Images/cross");
            circle = Game.Content.Load<Texture2D>("Images/circle");
            exclamation = Game.Content.Load<Texture2D>("Images/exclamation");
            rectangle = Game.Content.Load<Texture2D>("Images/rectangle");
            holeBlock = Game.Content.Load<Texture2D>("Images/holeBlock");
            // The list order must match the index constants below: block 0, cross 1, circle 2,
            // exclamation 3, rectangle 4, holeBlock 5.
            blockImages = new List<Texture2D>();
            blockImages.Add(block);
            blockImages.Add(cross);
            blockImages.Add(circle);
            blockImages.Add(exclamation);
            blockImages.Add(rectangle);
            blockImages.Add(holeBlock);

            spriteFont = Game.Content.Load<SpriteFont>("Fonts/SpriteFont1");
        }

        /// <summary>
        /// Indices into blockImages; changing one means moving the matching texture in the
        /// constructor's Add sequence.
        /// </summary>
        public static int BLOCK = 0;
        public static int CROSS = 1;
        public static int CIRCLE = 2;
        public static int EXCLAMATION = 3;
        public static int RECTANGLE = 4;
        public static int HOLEBLOCK = 5;
        private SpriteBatch spriteBatch;
        private Square[,] gameField;
        private SpriteFont spriteFont;
        private Texture2D block;
        private Texture2D cross;
        private Texture2D circle;
        private Texture2D exclamation;
        private Texture2D rectangle;
        private Texture2D holeBlock;
        private List<Texture2D> blockImages;
        public static Rectangle viewportRectangle;
        /// <summary>
        /// Shared by every field this component creates, so the next-block sequence and boss
        /// settings carry over across modes and new games.
        /// </summary>
        private PuzzleBlocks puzzleBlocks = new PuzzleBlocks();
        /// <summary>
        /// Refreshed at the end of each Update from PuzzleBlocks and used by Draw to build the
        /// asset path of the preview image under Images/blocks.
        /// </summary>
        private String nextBlockName;

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// The sprite batch exists only after this runs, which the framework does before the first
        /// Draw.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(Game.GraphicsDevice);
            base.LoadContent();
        }

        /// <summary>
        /// Each of the three mode branches is its own if, so only the branch matching the current
        /// state runs, and any other state only refreshes nextBlockName. Within a branch the order
        /// is: build on a new game, spread the cripple reset, then update the fields.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (Game1.gameState == Game1.GameState.TwoPlayer_ScoreAttack) //gestisce lo stato di gioco twoplayer
            {
                if (isNewGame) //se è un nuovo gioco crea un nuovo campo e fa partire il gioco
                {
                    // The number argument is the quadrant index 0 to 3; all four receive the same
                    // gameField array and the same PuzzleBlocks instance.
                    twoPlayerFirstField = new TwoPlayerGameField(blockImages, spriteFont, 0, gameField, puzzleBlocks);
                    twoPlayerSecondField = new TwoPlayerGameField(blockImages, spriteFont, 1, gameField, puzzleBlocks);
                    twoPlayerThirdField = new TwoPlayerGameField(blockImages, spriteFont, 2, gameField, puzzleBlocks);
                    twoPlayerFourthField = new TwoPlayerGameField(blockImages, spriteFont, 3, gameField, puzzleBlocks);

                    // Boss blocks restart from a zero count and are switched on for the four-field
                    // modes, while the classic branch switches them off.
                    puzzleBlocks.BossCounter = 0;
                    puzzleBlocks.BossBlocksOn = true;

                    isNewGame = false;
                    // Only the first field is told to start; the other three are built but not
                    // started here.
                    twoPlayerFirstField.startNewGame();
                }
                // resetCrippleTimer is static, so any one field can raise it; this turns it into
                // disableCripple on all four fields and then clears it, so the signal lasts a
                // single frame.
                if (TwoPlayerGameField.resetCrippleTimer) //per far resettare a tutti i campi il crippletimer
                {
                    twoPlayerFirstField.disableCripple = true;
                    twoPlayerSecondField.disableCripple = true;
                    twoPlayerThirdField.disableCripple = true;
                    twoPlayerFourthField.disableCripple = true;
                    TwoPlayerGameField.resetCrippleTimer = false;
                }
                //aggiorna tutti i campi
                twoPlayerFirstField.Update(gameTime);
                // A flag raised by any field during these updates is seen by the check above on
                // the next frame, not this one.
                twoPlayerSecondField.Update(gameTime);
                twoPlayerThirdField.Update(gameTime);
                twoPlayerFourthField.Update(gameTime);
            }
            if (Game1.gameState == Game1.GameState.NormalGame) //se lo stato di gioco è quello normale
            {
                if (isNewGame) //se è un nuovo gioco crea un nuovo campo e fa partire il gioco
                {
                    firstField = new GameField(blockImages, spriteFont, 0, gameField, puzzleBlocks);
                    secondField = new GameField(blockImages, spriteFont, 1, gameField, puzzleBlocks);
                    thirdField = new GameField(blockImages, spriteFont, 2, gameField, puzzleBlocks);
                    fourthField = new GameField(blockImages, spriteFont, 3, gameField, puzzleBlocks);

                    puzzleBlocks.BossCounter = 0;
                    puzzleBlocks.BossBlocksOn = true;

                    isNewGame = false;
                    firstField.startNewGame();
                }
                // Same one-frame spread as in the two-player branch, using GameField's own static
                // flag.
                if (GameField.resetCrippleTimer) //per far resettare a tutti i campi il crippletimer
                {
                    firstField.disableCripple = true;
                    secondField.disableCripple = true;
                    thirdField.disableCripple = true;
                    fourthField.disableCripple = true;
                    GameField.resetCrippleTimer = false;
                }
                //aggiorna tutti i campi
                firstField.Update(gameTime);
                secondField.Update(gameTime);
                thirdField.Update(gameTime);
                fourthField.Update(gameTime);
            }
            if (Game1.gameState == Game1.GameState.ClassicGame) //se lo stato di gioco è quello single palyer
            {
                if (isNewGame) //se è un nuovo gioco crea un nuovo campo e fa partire il gioco
                {
                    // Classic mode uses one field with no quadrant index and no shared grid.
                    singlePlayerGameField = new SinglePlayerGameField(blockImages, spriteFont, puzzleBlocks);
                    puzzleBlocks.BossBlocksOn = false;

                    isNewGame = false;
                    singlePlayerGameField.startNewGame();
                }
                //aggiorna il campo
                singlePlayerGameField.Update(gameTime);
            }

            //generazione del nome del prossimo blocco
            nextBlockName = puzzleBlocks.getNextBlockName();
            base.Update(gameTime);
        }
        /// <summary>
        /// The order of the calls does not decide stacking; with BackToFront sorting the layer
        /// depth does, so the background at depth 1 ends up behind the interface at 0.5, and text
        /// and preview at 0 are in front.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // With ||, drawing is skipped only when all three static gameStatus values equal
            // GAME_OVER at once.
            if (GameField.gameStatus != GameField.GAME_OVER || SinglePlayerGameField.gameStatus != SinglePlayerGameField.GAME_OVER 
                || TwoPlayerGameField.gameStatus != TwoPlayerGameField.GAME_OVER)
            {
                spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend); //inizio disegno batch (per disegnarci come quelle specificate)

                //stampo rullo di immagini per il cambio di visualizazzione del campo e dello sfondo
                if (Game1.gameState == Game1.GameState.NormalGame)
                {
                    //stampa ui
                    spriteBatch.Draw(Game.Content.Load<Texture2D>("Images/normalmodeui"), Game1.titleSafeVector2, null, Color.White, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0.5f);

                    //stampa final background
                    spriteBatch.Draw(Game.Content.Load<Texture2D>("Images/background"), new Vector2(0, 0), null,
                        Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);

                    // Shows drop speed relative to 1000: a BaseTimeToDrop of 1000 prints 100% and
                    // 500 prints 200%. Only the first field's value is read.
                    spriteBatch.DrawString(spriteFont, Math.Round(1000/firstField.BaseTimeToDrop*100,0) + "%", new Vector2(Game1.titleSafeRectangle.Left + 1090 * Game1.titleSafeRatio,
                        Game1.titleSafeRectangle.Top + 400 * Game1.titleSafeRatio), Color.Black, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0);

                    // Text positions are laid out on a fixed design canvas and scaled: x is the
                    // title-safe left edge plus 1090 times titleSafeRatio, y is its top plus the
                    // design y times the same ratio, so at a ratio of 0.5 the score sits 545
                    // pixels right of that edge and 55 down.
                    spriteBatch.DrawString(spriteFont, GameField.score.ToString(), new Vector2(Game1.titleSafeRectangle.Left + 1090 * Game1.titleSafeRatio,
                        Game1.titleSafeRectangle.Top + 110 * Game1.titleSafeRatio), Color.Black, 0, Vector2.Zero, Game1.titleSafeRatio , SpriteEffects.None, 0);
                    
                    spriteBatch.DrawString(spriteFont, GameField.linesDeleted.ToString(), new Vector2(Game1.titleSafeRectangle.Left + 1090 * Game1.titleSafeRatio,
                        Game1.titleSafeRectangle.Top + 200 * Game1.titleSafeRatio), Color.Black, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0);
                    
                    spriteBatch.DrawString(spriteFont, GameField.level.ToString(), new Vector2(Game1.titleSafeRectangle.Left + 1090 * Game1.titleSafeRatio,
                        Game1.titleSafeRectangle.Top + 300 * Game1.titleSafeRatio), Color.Black, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0);
                    // The preview texture is loaded by name on each Draw, from the value computed
                    // in the latest Update, at design x 1125.
                    spriteBatch.Draw(Game.Content.Load<Texture2D>("Images/blocks/" + nextBlockName), new Vector2(Game1.titleSafeRectangle.Left + 1125 * Game1.titleSafeRatio, Game1.titleSafeRectangle.Top + 600 * Game1.titleSafeRatio), null, Color.White, 0,
                        Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0);
                    //disegna il campo
                    firstField.Draw(spriteBatch);
                    // Each quadrant draws into the same open batch before End submits it.
                    secondField.Draw(spriteBatch);
                    thirdField.Draw(spriteBatch);
                    fourthField.Draw(spriteBatch);
                }
                if (Game1.gameState == Game1.GameState.ClassicGame)
                {
                    //stampa ui
                    spriteBatch.Draw(Game.Content.Load<Texture2D>("Images/classicmodeui"), Game1.titleSafeVector2, null, Color.White, 0, Vector2.Zero,
                        Game1.titleSafeRatio, SpriteEffects.None, 0.5f);

                    //stampa final background
                    spriteBatch.Draw(Game.Content.Load<Texture2D>("Images/background"), new Vector2(0, 0), null,
                        Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);

                    // Same percent formula as in normal mode, read from the single field.
                    spriteBatch.DrawString(spriteFont, Math.Round(1000 / singlePlayerGameField.BaseTimeToDrop * 100, 0) + "%", new Vector2(Game1.titleSafeRectangle.Left + 1090 * Game1.titleSafeRatio,
                        Game1.titleSafeRectangle.Top + 400 * Game1.titleSafeRatio), Color.Black, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0);


                    spriteBatch.DrawString(spriteFont, SinglePlayerGameField.score.ToString(), new Vector2(Game1.titleSafeRectangle.Left + 1090 * Game1.titleSafeRatio,
                        Game1.titleSafeRectangle.Top + 110 * Game1.titleSafeRatio), Color.Black, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0);

                    spriteBatch.DrawString(spriteFont, SinglePlayerGameField.linesDeleted.ToString(), new Vector2(Game1.titleSafeRectangle.Left + 1090 * Game1.titleSafeRatio,
                        Game1.titleSafeRectangle.Top + 200 * Game1.titleSafeRatio), Color.Black, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0);

                    spriteBatch.DrawString(spriteFont, SinglePlayerGameField.level.ToString(), new Vector2(Game1.titleSafeRectangle.Left + 1090 * Game1.titleSafeRatio,
                        Game1.titleSafeRectangle.Top + 300 * Game1.titleSafeRatio), Color.Black, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0);
                    spriteBatch.Draw(Game.Content.Load<Texture2D>("Images/blocks/" + nextBlockName), new Vector2(Game1.titleSafeRectangle.Left + 1125 * Game1.titleSafeRatio, Game1.titleSafeRectangle.Top + 600 * Game1.titleSafeRatio), null, Color.White, 0,
                        Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0);

                    //disegna il campo
                    singlePlayerGameField.Draw(spriteBatch);
                }


                if (Game1.gameState == Game1.GameState.TwoPlayer_ScoreAttack)
                {
                    //stampa ui
                    spriteBatch.Draw(Game.Content.Load<Texture2D>("Images/twoplayerui"), Game1.titleSafeVector2, null, Color.White, 0, Vector2.Zero,
                        Game1.titleSafeRatio, SpriteEffects.None, 0.5f);

                    //stampa final background
                    spriteBatch.Draw(Game.Content.Load<Texture2D>("Images/background"), new Vector2(0, 0), null,
                        Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);  
                    
                    // Both players' scores are static on TwoPlayerGameField, one drawn at design y
                    // 140 and the other at 260.
                    spriteBatch.DrawString(spriteFont, TwoPlayerGameField.score.ToString(), new Vector2(Game1.titleSafeRectangle.Left + 1090 * Game1.titleSafeRatio,
                    Game1.titleSafeRectangle.Top + 140 * Game1.titleSafeRatio), Color.Black, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0);
                    
                    spriteBatch.DrawString(spriteFont, TwoPlayerGameField.score2.ToString(), new Vector2(Game1.titleSafeRectangle.Left + 1090 * Game1.titleSafeRatio,
                        Game1.titleSafeRectangle.Top + 260 * Game1.titleSafeRatio), Color.Black, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0);
                  
                    // Remaining time is the integer value of twoPlayerMode minus
                    // scoreAttackEndTimer rounded to one decimal: a mode value of 5 with a timer
                    // of 1.26 prints 3.7 Minutes.
                    spriteBatch.DrawString(spriteFont, ((int)Game1.twoPlayerMode - (Math.Round(TwoPlayerGameField.scoreAttackEndTimer,1))).ToString() + " Minutes", new Vector2(Game1.titleSafeRectangle.Left + 1090 * Game1.titleSafeRatio,
                        Game1.titleSafeRectangle.Top + 370 * Game1.titleSafeRatio), Color.Black, 0, Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0);

                    spriteBatch.Draw(Game.Content.Load<Texture2D>("Images/blocks/" + nextBlockName), new Vector2(Game1.titleSafeRectangle.Left + 1125 * Game1.titleSafeRatio, Game1.titleSafeRectangle.Top + 600 * Game1.titleSafeRatio), null, Color.White, 0,
                        Vector2.Zero, Game1.titleSafeRatio, SpriteEffects.None, 0);

                    //disegna il campo
                    twoPlayerFirstField.Draw(spriteBatch);
                    twoPlayerSecondField.Draw(spriteBatch);
                    twoPlayerThirdField.Draw(spriteBatch);
                    twoPlayerFourthField.Draw(spriteBatch);
                }
                // End sits inside the same condition as Begin, so a frame that skips drawing calls
                // neither.
                spriteBatch.End();
            }
            base.Draw(gameTime);

        }

        /// <summary>
        /// The three field classes keep the previous gamepad state in separate static members, so
        /// one call stores the same value in each and sets it for whichever mode runs.
        /// </summary>
        public void giveOldGamePadState(GamePadState gamePadState)
        {
            GameField.oldGamePadState = gamePadState;
            TwoPlayerGameField.oldGamePadState = gamePadState;
            SinglePlayerGameField.oldGamePadState = gamePadState;
        }

    }
}
