using System;
using IrrlichtNETCP;
using Common;


namespace Space
{
	/// <summary>
	/// The BorderMgr class generates a arround the rest of the universe. These border-elements are used either
	/// for visible enhancement or for collision detection (ray in the middle of the ship). 
	/// </summary>
	internal class BorderMgr
	{
		// Save the container for the blocks
		private Surface[] leftBorder;
		private Surface[] rightBorder;
		private Surface[] topBorder;
		private Surface[] bottomBorder;
		private Surface[] vertexBorder = new Surface[4];

		/// <summary>
		/// Width and Height count border tiles; each tile spans 74 units, so the playfield is
		/// 74*Width by 74*Height centred on the origin.
		/// </summary>
		public BorderMgr(Dimension2D mapSize)
		{
			ComObj.borderMgr = this;		// Make it available for external operations

			// Allocate memory for the border-element. There are two parts of borders needed: The vertex-borders and the straight-borders. The same applies in 
			// the vertical borders.

			// Creating the left and right side
			leftBorder = new Surface[mapSize.Height];
			rightBorder = new Surface[mapSize.Height];

			// Creating the top and bottom side
			topBorder = new Surface[mapSize.Width];
			bottomBorder = new Surface[mapSize.Width];

			Dimension2Df borderSize = new Dimension2Df(36, 74);

			for(int iterator=0; iterator <= mapSize.Height-1; iterator++)
			{
				// x = -(Width*37) - 18, the left edge of the field minus half a tile thickness;
				// the tiles are centred, e.g. Height=5 gives offsets -2..2 times 74, Height=4 -1.5..1.5.
				leftBorder[iterator] = new Surface(borderSize, 1, "gfx/environment/border0.png", new Vector3D((float)Math.Floor(-(mapSize.Width * 37) - (borderSize.Width / 2)), 
					74 * (iterator - (mapSize.Height-1)/2f), 2), "border");
				rightBorder[iterator] = new Surface(borderSize, 1, "gfx/environment/border0.png", new Vector3D((float)Math.Floor(mapSize.Width * 37 + (borderSize.Width / 2)), 
					74 * (iterator - (mapSize.Height-1)/2f), 2), "border");
				// Rotate the right-side
				rightBorder[iterator].Rotation = new Vector3D(0, 0, 180);
			}

			// The horizontal borders
			borderSize = new Dimension2Df(36, 74);

			// Top and bottom rows reuse the 36x74 tile rotated 270 and 90 degrees so the long side
			// runs along x.
			for(int iterator=0; iterator <= mapSize.Width-1; iterator++)
			{
				topBorder[iterator] = new Surface(borderSize, 1, "gfx/environment/border0.png", new Vector3D(74 * (iterator - (mapSize.Width-1)/2f), 
					(float)Math.Floor(mapSize.Height * 37 + (borderSize.Width / 2)), 2), "border");
				topBorder[iterator].Rotation = new Vector3D(0, 0, 270);
				
				
				bottomBorder[iterator] = new Surface(borderSize, 1, "gfx/environment/border0.png", new Vector3D(74 * (iterator - (mapSize.Width-1)/2f), 
					(float)Math.Floor(-(mapSize.Height * 37) - (borderSize.Width / 2)), 2), "border");
				bottomBorder[iterator].Rotation = new Vector3D(0, 0, 90);
			}
			
			
			borderSize = new Dimension2Df(36, 36);
						
			// The 36x36 corner pieces sit one half tile plus half their size past the outermost
			// straight tile, closing the four corners.
			vertexBorder[0] = new Surface(borderSize, 1, "gfx/environment/border1.png", new Vector3D((float)Math.Floor(-(mapSize.Width * 37) - (borderSize.Width / 2)), 
				74 * ((mapSize.Height - 1) - ((mapSize.Height-1)/2f)) + 37 + (int)(borderSize.Height / 2), 2), "border");

			vertexBorder[1] = new Surface(borderSize, 1, "gfx/environment/border1.png", new Vector3D((float)Math.Floor(mapSize.Width * 37 + (borderSize.Width / 2)), 
				74 * ((mapSize.Height - 1) - ((mapSize.Height-1)/2f)) + 37 + (int)(borderSize.Height / 2), 2), "border");

			// Down borders
			vertexBorder[2] = new Surface(borderSize, 1, "gfx/environment/border1.png", new Vector3D((float)Math.Floor(-(mapSize.Width * 37) - (borderSize.Width / 2)), 
				-(74 * ((mapSize.Height - 1) - ((mapSize.Height-1)/2f)))-37 - (int)(borderSize.Height / 2), 2), "border");

			vertexBorder[3] = new Surface(borderSize, 1, "gfx/environment/border1.png", new Vector3D((float)Math.Floor(mapSize.Width * 37 + (borderSize.Width / 2)), 
				-(74 * ((mapSize.Height - 1) - ((mapSize.Height-1)/2f)))-37 - (int)(borderSize.Height / 2), 2), "border");

		}
	}
}
