/*
 * Creates a medium particle burst at a point: 8x8 particles, 100 to 120 per second, 300 to 400 ms
 * lifetimes, emitting for 200 ms.
 */
using System;
using IrrlichtNETCP;

namespace Common.Effects
{
	class MissileExplosion : Explosion, IDisposable
	{
		public MissileExplosion(Vector3D explosionCenter)
		{
			//create an explosion that fits to a MissileExplosion
			SetExplosion(explosionCenter, new Dimension2Df(8, 8), 200, "gfx/effects/particle1.jpg", new Box3D(-1f, -1f, -1f, 1f, 1f, 1f), new Vector3D(0f, 0.01f, 0f), 100, 120, new Color(255, 30, 20, 50), new Color(255, 10, 20, 255), 300, 400, 200);
		}
	}
}
