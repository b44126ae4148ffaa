using Common;
using IrrlichtNETCP;

namespace Space
{
	/// <summary>
	/// A class for managing the Galaxies.
	/// </summary>
	class GalaxyMgr
	{
		//array to store all galaxies
		private Star[] Galaxy;
		/// <summary>
		/// Index of the next free slot; it also counts how many galaxies exist, so slots 0 to
		/// lastGalaxy-1 are filled.
		/// </summary>
		private int lastGalaxy = 0;
		private int maxGalaxies;

		/// <summary>
		/// Creates GalaxyMgr with given array size.
		/// </summary>
		/// <param name="maxGalaxies">Maximum number of galaxies.</param>
		public GalaxyMgr(int maxGalaxies)
		{
			Galaxy = new Star[maxGalaxies];
			// Registers this instance globally, so creating a second manager replaces the shared
			// reference.
			ComObj.galaxyMgr = this;
			this.maxGalaxies = maxGalaxies;
		}

		///<summary>
		/// Adds a given galaxy to the galaxy manager, if there isn't a maximum number.
		///<param name="size">Dimension for the Galaxy.</param> 
		///<param name="galaxyPos">The <see cref ="IrrlichtNETCP.Vector3D"/> position to spawn the Galaxy at.</param> 
		///</summary>
		public bool AddGalaxy(Dimension2Df size, string texPath, Vector3D galaxyPos)
		{
			// Refuses once the array is full, e.g. with maxGalaxies 3 the fourth call returns
			// false and nothing is created.
			bool added = lastGalaxy + 1 <= maxGalaxies;
			if (added)
			{
				Galaxy[lastGalaxy] = new Star(size , texPath, galaxyPos, "galaxy");
				lastGalaxy++;
				ComObj.debugger.PrintDebugMsg("Created galaxy (size=" + size.Width + "x" + size.Height + " position=" + galaxyPos.X + "," + galaxyPos.Y + "," + galaxyPos.Z + " path=" + texPath + ")", 2);
			}
			return added;
		}
	}
}
