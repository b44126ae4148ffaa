/*
 * An enemy ship with four laser guns placed around its hull. Each Update moves every gun's shots
 * through collision checks and fires one gun at the player ship, cycling through the four.
 * KillShip stops it from firing, leaves an explosion and a power-up, hides its node and lowers the
 * enemy count.
 */
using System;
using Common;
using Common.Effects;
using IrrlichtNETCP;

namespace Ships
{
	class EnemyBaseStation : Ship
	{
		int nextLaser=0; //next laser gun to fire
		public EnemyBaseStation(Dimension2Df size, int id, string texturePath, Vector3D shipPos, int healthPoints, int shield, int collisionDamage, string name) :
			base(size, id, texturePath, shipPos, healthPoints, shield, collisionDamage, name)
		{
			for(int i = 0; i <= 3; i++)
				laserGun[i] = new Gun("gfx/weapons/laser1.png", new Dimension2Df(0.8f, 2.3f), ShipMgr.PLAYER_ID, 0, 4500, 10, 100, 1000);
		}

		public void FireLaser(int index)
		{
			if (isAlive && index < 4)
			{
				Vector2D sidePos = new Vector2D();
				switch (index)
				{
					case 0: //left side
						sidePos = new Vector2D(Position.X, Position.Y);
						// Offsets scale with the node's scale. With Rotation.Z 0 and Scale.Y 30,
						// left adds about (-1.74, 9.85), and right's negated 85° term gives about
						// (-0.87, -9.96).
						sidePos += new Vector2D((float)(Math.Cos(AbyssMath.DegToRad(Rotation.Z + 100)) * (nSurface.Scale.Y/3)), (float)(Math.Sin(AbyssMath.DegToRad(Rotation.Z + 100)) * (nSurface.Scale.Y/3))); //calculate shoot position relative to targetangle
						break;
					case 1: //right side
						sidePos = new Vector2D(Position.X, Position.Y);
						sidePos += new Vector2D((float)(Math.Cos(AbyssMath.DegToRad(Rotation.Z + 85)) * -(nSurface.Scale.Y / 3)), (float)(Math.Sin(AbyssMath.DegToRad(Rotation.Z + 85)) * -(nSurface.Scale.Y / 3))); //calculate shoot position relative to targetangle
						break;
					case 2: //up side
						sidePos = new Vector2D(Position.X, Position.Y);
						sidePos += new Vector2D((float)(Math.Cos(AbyssMath.DegToRad(Rotation.Z)) * (nSurface.Scale.X / 5)), (float)(Math.Sin(AbyssMath.DegToRad(Rotation.Z)) * (nSurface.Scale.X / 5))); //calculate shoot position relative to targetangle
						break;
					case 3: //down side
						sidePos = new Vector2D(Position.X, Position.Y);
						sidePos += new Vector2D((float)(Math.Cos(AbyssMath.DegToRad(Rotation.Z)) * -(nSurface.Scale.X / 4)), (float)(Math.Sin(AbyssMath.DegToRad(Rotation.Z)) * -(nSurface.Scale.X / 4))); //calculate shoot position relative to targetangle
						break;
				}
				// Both origin and target are shifted one unit lower in Z, and the shot aims at the
				// player's position at this moment.
				laserGun[index].Fire(new Vector3D(sidePos.X, sidePos.Y, Position.Z - 1), (ComObj.playerShip.Position - new Vector3D(0, 0, 1)));
			}
		}

		public override void KillShip()
		{
			// With isAlive false, FireLaser does nothing from now on.
			isAlive = false;
			shield = 0;

			flightDirection = 0;
			speed = 0;

			// The explosion is not stored; its own timer fades it out and removes it.
			BaseExplosion baseExpl = new BaseExplosion(nSurface.Position);
			ComObj.powerUpMgr.AutoCreatePowerUp(Position);
			nSurface.Visible = false;

			ComObj.shipMgr.Enemies--;
		}

		/// <summary>
		/// Updates the enemy.
		/// </summary>
		public void Update(int FPS)
		{
			for (int i = 0; i <= 3; i++) //update bullets & collison & visible
				laserGun[i].CollisionUpdate();


			// Post-increment fires the current gun, then advances the counter. After gun 3 it
			// reaches 4 and resets, so one gun fires per update in the order 0, 1, 2, 3.
			FireLaser(nextLaser++); //fire to player
			if (nextLaser > 3) nextLaser = 0;

		}

	}
}
