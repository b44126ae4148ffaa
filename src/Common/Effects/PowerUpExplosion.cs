/*
 * Creates a small burst from particle0.jpg, unlike the other explosions here, with the fastest
 * upward drift (0.03) and a 100 ms emitter.
 */
using System;
using IrrlichtNETCP;

namespace Common.Effects
{
	class PowerUpExplosion : Explosion, IDisposable
	{
		public PowerUpExplosion(Vector3D explosionCenter)
		{
			//create an explosion that fits to a PowerUpExplosion
			SetExplosion(explosionCenter, new Dimension2Df(5, 5), 100, "gfx/effects/particle0.jpg", new Box3D(-1f, -1f, -1f, 1f, 1f, 1f), new Vector3D(0f, 0.03f, 0f), 100, 120, new Color(255, 0, 50, 0), new Color(255, 0, 255, 0), 200, 400, 100);
		}
	}
}
