using System;
using Common;
using IrrlichtNETCP;

namespace Common.Effects
{
	///<summary>
	/// Simulates the explosion of a Ship.
	///</summary>
	class ShipExplosion : Explosion, IDisposable
	{
		public ShipExplosion(Vector3D explosionCenter)
		{
			// Emits 80 to 100 white particles per second for 150 msec, each living 400 to 500
			// msec, then fades over 3 seconds.
			SetExplosion(explosionCenter, new Dimension2Df(15, 15), 150, "gfx/effects/particle1.jpg", new Box3D(-1, -1, -1, 1, 1, 1), new Vector3D(0, 0.02f, 0), 80, 100, new Color(255, 255, 255, 255), new Color(255, 255, 255, 255), 400, 500, 150); //create an explosion that fits to a ShipExplosion
		}
	}
}
