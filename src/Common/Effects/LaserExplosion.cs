/*
 * Creates a small, short particle burst at a point: 4x4 particles, 100 to 120 per second, 200 to
 * 300 ms lifetimes, emitting for 100 ms.
 */
using System;
using IrrlichtNETCP;

namespace Common.Effects
{
	class LaserExplosion : Explosion, IDisposable
	{
		public LaserExplosion(Vector3D explosionCenter)
		{
			//create an explosion that fits to a LaserExplosion
			SetExplosion(explosionCenter, new Dimension2Df(4, 4), 100, "gfx/effects/particle1.jpg", new Box3D(-1f, -1f, -1f, 1f, 1f, 1f), new Vector3D(0f, 0.007f, 0f), 100, 120, new Color(255, 255, 255, 255), new Color(255, 255, 255, 255), 200, 300, 100);
		}
	}
}
