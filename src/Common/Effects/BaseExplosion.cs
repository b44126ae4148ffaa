/*
 * Creates a large particle burst at a point: 30x30 particles, 50 to 70 per second, emitting for
 * 300 ms before fading out.
 */
using System;
using IrrlichtNETCP;

namespace Common.Effects
{
	class BaseExplosion : Explosion, IDisposable
	{
		public BaseExplosion(Vector3D explosionCenter)
		{
			//create an explosion that fits to a BaseExplosion
			SetExplosion(explosionCenter, new Dimension2Df(30, 30), 300, "gfx/effects/particle1.jpg", new Box3D(-1f, -1f, -1f, 1f, 1f, 1f), new Vector3D(0f, 0.015f, 0f), 50, 70, new Color(255, 150, 50, 150), new Color(255, 50, 50, 255), 900, 1000, 300);
		}
	}
}
