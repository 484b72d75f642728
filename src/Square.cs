/*
 * A single cell of a game grid: it holds its top-left position, rotation and scale, plus whether
 * it is filled, controlled or marked, and draws one texture tinted to match that state. Callers
 * change the state through the properties and call Draw inside an open sprite batch.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace PuzzleBlockEnrage
{
    class Square
    {
        /// <summary>
        /// These are the only values Draw compares FillCheck and ControlCheck against.
        /// </summary>
        public static int FILLED = 1;
        public static int NOT_FILLED = 0;

        public static int CONTROLLED = 1;
        public static int NOT_CONTROLLED = 0;

        private Vector2 position;
        private float rotation;
        private int controlCheck = NOT_CONTROLLED;
        private int fillCheck = NOT_FILLED;
        private float squareSize;
        /// <summary>
        /// When invisible is true, Draw outputs nothing, whatever the fill, control or mark state.
        /// </summary>
        public bool invisible;
        private Texture2D unfilledBlock;

        private Color setColor;
        private Color controlColor;
        private Color unsetColor;
        /// <summary>
        /// A mark only shows when the square is neither controlled nor filled.
        /// </summary>
        private bool isMarked;

        /// <summary>
        /// The scale is read from Game1.titleSafeRatio at construction, so a square keeps that size
        /// until SquareSize is set again.
        /// </summary>
        public Square(Texture2D unfilledBlock, Vector2 position, float rotation)
        {
            
            //inizializzo propietà
            this.unfilledBlock = unfilledBlock;
            this.position = position;
            this.rotation = rotation;
            SquareSize = Game1.titleSafeRatio;

            SetColor = Color.Blue;
            ControlColor = Color.DarkRed;
            UnsetColor = Color.White;
        }

        /// <summary>
        /// Draw this instance.
        /// </summary>
        /// <param name="spriteBatch">Sprite batch.</param>
        public void Draw(SpriteBatch spriteBatch)
        {
            //se il quadrato sono invisibile non li stampo
            if (invisible == false) 
            {
                // Colour priority is controlled, then filled, then marked, then unset. The origin
                // at the texture's centre, with position moved by the same half size, turns the
                // sprite about its middle while position stays its top-left corner at scale 1.
                if (controlCheck == CONTROLLED) //se è controllato lo stampo del colore di controlColor
                    spriteBatch.Draw(unfilledBlock, position + new Vector2(unfilledBlock.Width / 2, unfilledBlock.Height / 2), null, controlColor,
                        rotation, new Vector2(unfilledBlock.Width / 2, unfilledBlock.Height / 2), squareSize, SpriteEffects.None, 0);

                else if (fillCheck == FILLED) //se è fillato lo stampo del colore di setColor
                    spriteBatch.Draw(unfilledBlock, position + new Vector2(unfilledBlock.Width / 2, unfilledBlock.Height / 2), null, setColor,
                        rotation, new Vector2(unfilledBlock.Width / 2, unfilledBlock.Height / 2), squareSize, SpriteEffects.None, 0);

                else if (isMarked) //se è segnato lo stampo di rosso
                    spriteBatch.Draw(unfilledBlock, position + new Vector2(unfilledBlock.Width / 2, unfilledBlock.Height / 2), null, Color.Red,
                        rotation, new Vector2(unfilledBlock.Width / 2, unfilledBlock.Height / 2), squareSize, SpriteEffects.None, 0);
                else
                    spriteBatch.Draw(unfilledBlock, position + new Vector2(unfilledBlock.Width / 2, unfilledBlock.Height / 2), null, unsetColor,
                        rotation, new Vector2(unfilledBlock.Width / 2, unfilledBlock.Height / 2), squareSize, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Position is read-only after construction, while rotation, size, texture and colours can
        /// only be written.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        public float Rotation
        {
            set { rotation = value; }
        }

        public int ControlCheck
        {
            get { return controlCheck; }
            set { controlCheck = value; }
        }

        public int FillCheck
        {
            get { return fillCheck; }
            set { fillCheck = value; }
        }

        public float SquareSize
        {
            set { squareSize = value; }
        }

        public Texture2D UnfilledBlock
        {
            set { unfilledBlock = value; }
        }

        public Color SetColor
        {
            set { setColor = value; }
        }

        public Color ControlColor
        {
            set { controlColor = value; }
        }

        public Color UnsetColor
        {
            set { unsetColor = value; }
        }

        public bool IsMarked
        {
            get { return isMarked; }
            set { isMarked = value; }
        }

    }
}
