using IrrlichtNETCP;

namespace Space
{
    /// <summary>
    /// Keeps three parallax star layers around the player and moves stars that fall outside a
    /// layer's field to the opposite edge.
    /// </summary>
    internal class StarMgr
    {

        #region attributes

        // the star pool:
        // stars for lvl1 {0, 1, ... , lay1}
        // stars for lvl2 {lay1 + 1, lay1 + 2, ... , lay1 + lay2}
        // stars for lvl3 {lay1 + lay2+ 1, lay1 + lay2 + 2, ... , lay1 + lay2 + lay3}
        private Star[] star;

        // how should the layers be positioned
        private Rect[] fieldSizeLay = new Rect[3];

        // as we use one star-array for all layers, we need to know where a single layer ends
        private int[] maxStarIndexLay = new int[3];

        // normally it should be: 4:3 or 16:9
        private float xToY;

        // One generator for all frames: new ones made in the same clock tick repeat each other
        private System.Random rand = new System.Random();

        #endregion

        #region constructors

        /// <summary>
        /// lay1, lay2 and lay3 are the star counts per layer, and borderBuffer widens each field on
        /// every side. Layer sizes double, 146, 291 and 582, and deeper z ranges keep larger layers
        /// farther away.
        /// </summary>
        public StarMgr(int lay1, int lay2, int lay3, int borderBuffer, Vector3D playerStartPos)
        {
            Common.ComObj.starMgr = this;

            // correct the aspect ratio
            xToY = (float)Common.ComObj.device.VideoDriver.ScreenSize.Width /
                (float)Common.ComObj.device.VideoDriver.ScreenSize.Height;

            // define the layers' size (respecting the aspect ratio)
            fieldSizeLay[0] = new Rect((int)(-146 * xToY - borderBuffer), 146 + borderBuffer,
                (int)(146 * xToY + borderBuffer), -146 - borderBuffer);

            // Example: at 4:3 with a buffer of 10, the x range is about ±398 and the y range is
            // ±301.
            fieldSizeLay[1] = new Rect((int)(-291 * xToY - borderBuffer), 291 + borderBuffer,
                (int)(291 * xToY + borderBuffer), -291 - borderBuffer);

            fieldSizeLay[2] = new Rect((int)(-582 * xToY - borderBuffer), 582 + borderBuffer,
                (int)(582 * xToY + borderBuffer), -582 - borderBuffer);

            // define the last star's array-index of a single layer
            maxStarIndexLay[0] = lay1 - 1;
            // Cumulative end indices. For 10, 20 and 30 stars they are 9, 29 and 59.
            maxStarIndexLay[1] = lay1 + lay2 - 1;
            maxStarIndexLay[2] = lay1 + lay2 + lay3 - 1;

            // create the star array
            star = new Star[lay1 + lay2 + lay3];

            // Random.Next(min, max) excludes max, and it throws if min > max, so the rectangle
            // corners must keep upper-left X < lower-right X and lower-right Y < upper-left Y.

            // first layer
            for (int i = 0; i <= lay1 - 1; i++)
            {
                // create a star with a random position using the size of the set field-size
                star[i] = new Star(new Dimension2Df(20, 20), "gfx/environment/star0.jpg",
                    new Vector3D(rand.Next((int)(fieldSizeLay[0].UpperLeftCorner.X + playerStartPos.X),
                    (int)(fieldSizeLay[0].LowerRightCorner.X + playerStartPos.X)),
                    rand.Next((int)(fieldSizeLay[0].LowerRightCorner.Y + playerStartPos.Y),
                    (int)(fieldSizeLay[0].UpperLeftCorner.Y + playerStartPos.Y)), rand.Next(50, 150)), "star");
            }

            // second layer
            for (int i = lay1; i <= lay1 + lay2 / 2 - 1; i++)
            {
                // The first half of layer two uses star1; the second half, from lay1 + lay2 / 2,
                // uses star2. With an odd lay2, star2 gets the extra star.
                star[i] = new Star(new Dimension2Df(20, 20), "gfx/environment/star1.jpg",
                    new Vector3D(rand.Next((int)(fieldSizeLay[1].UpperLeftCorner.X + playerStartPos.X),
                    (int)(fieldSizeLay[1].LowerRightCorner.X + playerStartPos.X)),
                    rand.Next((int)(fieldSizeLay[1].LowerRightCorner.Y + playerStartPos.Y),
                    (int)(fieldSizeLay[1].UpperLeftCorner.Y + playerStartPos.Y)), rand.Next(150, 350)), "star");
            }

            // The second half of layer two.
            for (int i = lay1 + lay2 / 2; i <= lay1 + lay2 - 1; i++)
            {
                star[i] = new Star(new Dimension2Df(20, 20), "gfx/environment/star2.jpg",
                    new Vector3D(rand.Next((int)(fieldSizeLay[1].UpperLeftCorner.X + playerStartPos.X),
                    (int)(fieldSizeLay[1].LowerRightCorner.X + playerStartPos.X)),
                    rand.Next((int)(fieldSizeLay[1].LowerRightCorner.Y + playerStartPos.Y),
                    (int)(fieldSizeLay[1].UpperLeftCorner.Y + playerStartPos.Y)), rand.Next(150, 350)), "star");
            }

            // third layer
            for (int i = lay1 + lay2; i <= lay1 + lay2 + lay3 - 1; i++)
            {
                // Layer three uses z from 350 to 799, behind layers one and two.
                star[i] = new Star(new Dimension2Df(20, 20), "gfx/environment/star0.jpg",
                    new Vector3D(rand.Next((int)(fieldSizeLay[2].UpperLeftCorner.X + playerStartPos.X),
                    (int)(fieldSizeLay[2].LowerRightCorner.X + playerStartPos.X)),
                    rand.Next((int)(fieldSizeLay[2].LowerRightCorner.Y + playerStartPos.Y),
                    (int)(fieldSizeLay[2].UpperLeftCorner.Y + playerStartPos.Y)), rand.Next(350, 800)), "star");
            }

            Common.ComObj.debugger.PrintDebugMsg("Created stars (lay1=" + lay1 + " lay2=" + lay2 + " lay3=" + lay3 + ")", 2);
            Common.ComObj.debugger.PrintDebugMsg("Using a border-buffer of " + borderBuffer, 2);
        }

        #endregion

        #region methods

        /// <summary>
        /// Updates all Star instances.
        /// Meaning, it checks it the stars are close to the border / behind it.
        /// If true the star will be relocated.
        /// </summary>
        /// <param name="playerShipPos">Holds the current position of the player-ship</param>
        public void Update(Vector3D playerShipPos)
        {
            // startIndex moves to the first star of each layer after that layer's loop finishes.
            int j, startIndex = 0;

            // this for-loop handles the two-dimensional check for all layers
            for (int i = 0; i <= 2; i++)
            {
                //this for-loop processes all stars in every single layer
                for (j = startIndex; j <= maxStarIndexLay[i]; j++)
                {
                    // copy star-positions into vector --> less performance impact
                    Vector3D starPos = star[j].Position;

                    // check if star is behind the screen (move star approch)
                    if ((int)(starPos.Y - (playerShipPos.Y + fieldSizeLay[i].UpperLeftCorner.Y)) > 0)
                    {
                        // star is behind top border, so replace it
                        star[j].Position = new Vector3D(
                            rand.Next(fieldSizeLay[i].UpperLeftCorner.X + (int)playerShipPos.X,
                            fieldSizeLay[i].LowerRightCorner.X + (int)playerShipPos.X),
                            fieldSizeLay[i].LowerRightCorner.Y + playerShipPos.Y, star[j].Position.Z);

                        // When a star leaves one edge it is placed on the opposite edge at a
                        // random spot, so the field seems endless. Only one edge is checked per
                        // star each frame.
                        Common.ComObj.debugger.PrintDebugMsg("star[" + j + "] behind top border was relocated", 3);
                    }
                    else if ((int)(playerShipPos.Y - fieldSizeLay[i].UpperLeftCorner.Y - starPos.Y) > 0)
                    {
                        // star is behind bottom border, so replace it
                        star[j].Position = new Vector3D(
                            rand.Next(fieldSizeLay[i].UpperLeftCorner.X + (int)playerShipPos.X,
                            fieldSizeLay[i].LowerRightCorner.X + (int)playerShipPos.X),
                            fieldSizeLay[i].UpperLeftCorner.Y + playerShipPos.Y, star[j].Position.Z);

                        Common.ComObj.debugger.PrintDebugMsg("star[" + j + "] behind bottom border was relocated", 3);
                    }
                    else if ((int)(playerShipPos.X - fieldSizeLay[i].LowerRightCorner.X - starPos.X) > 0)
                    {
                        // star is behind left border, so replace it
                        star[j].Position = new Vector3D(fieldSizeLay[i].LowerRightCorner.X + playerShipPos.X,
                            rand.Next(fieldSizeLay[i].LowerRightCorner.Y + (int)playerShipPos.Y,
                            fieldSizeLay[i].UpperLeftCorner.Y + (int)playerShipPos.Y),
                            star[j].Position.Z);

                        Common.ComObj.debugger.PrintDebugMsg("star[" + j + "] behind left border was relocated", 3);
                    }
                    else if ((int)(starPos.X - (playerShipPos.X + fieldSizeLay[i].LowerRightCorner.X)) > 0)
                    {
                        // star is behind right border, so replace it
                        star[j].Position = new Vector3D(fieldSizeLay[i].UpperLeftCorner.X + playerShipPos.X,
                            rand.Next(fieldSizeLay[i].LowerRightCorner.Y + (int)playerShipPos.Y,
                            fieldSizeLay[i].UpperLeftCorner.Y + (int)playerShipPos.Y),
                            star[j].Position.Z);

                        Common.ComObj.debugger.PrintDebugMsg("star[" + j + "] behind right border was relocated", 3);
                    }

                }

                // set startIndex for processing the next layer
                startIndex = maxStarIndexLay[i] + 1;
            }

        }

        #endregion
    }
}
