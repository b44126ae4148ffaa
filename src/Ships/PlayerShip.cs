using System;
using IrrlichtNETCP;
using Common;
using Common.Effects;

namespace Ships
{
	/// <summary>
	/// The massive PlayerShip-class, the class in which all fights between players and enemies is executed.
	/// </summary>
	internal class PlayerShip : Ship
	{
		/// <summary>
		/// Registers itself as ComObj.playerShip, so constructing a second PlayerShip replaces the
		/// global used by input and enemy projectile hits.
		/// </summary>
		public PlayerShip(Dimension2Df size, int id, string texturePath, Vector3D shipPos, int healthPoints, int shield, int collisionDamage, string name):
			base(size, id, texturePath, shipPos, healthPoints, shield, collisionDamage, name)
		{
			// Make the playerShip-object available for the whole Common-Library
			ComObj.playerShip = this;

			// Create the laser-gun, located at both sides of the ship, clear laser-damage through direct fire, so it is useless with missiles
			laserGun[0] = new Gun("gfx/weapons/laser0.png", new Dimension2Df(0.8f, 2.3f), ShipMgr.ENEMY_ID, 0, 2000, 10, 150, 400d);

			// Create the missile-gun, its diamond-shape make it able to clear for the laser-gun
			for(int i=0; i<=1; i++)
				missileGun[i] = new Gun("gfx/weapons/missile0.png", new Dimension2Df(1.5f, 7.2f), ShipMgr.ENEMY_ID, 1, 2800, 100, 150, 1000d);
		}


		/// <summary>
		/// Executes a laser-attack
		/// </summary>
		override public void FireLaser()
		{
			if(isAlive)
			{
				Vector2D firePos = new Vector2D(Position.X, Position.Y);
				// Spawns the laser ahead of the nose: the offset is along the facing
				// (Rotation.Z+90) at Scale.Y/1.8, slightly more than half the length, so the shot
				// starts just in front of the hull.
				firePos += new Vector2D((float)Math.Cos(AbyssMath.DegToRad(Rotation.Z+90)) * (nSurface.Scale.Y/1.8f), (float)Math.Sin(AbyssMath.DegToRad(Rotation.Z+90)) * (nSurface.Scale.Y/1.8f));
				laserGun[0].Fire(new Vector3D(firePos.X, firePos.Y, Position.Z+1), AbyssMath.DegToRad(Rotation.Z+90));
			}
		}

		/// <summary>
		/// Launches several missiles
		/// </summary>
		override public void FireMissile()
		{
			if(isAlive && gotMissiles>0)
			{
				// i walks -1 then +1 (one side, then the other) while iterator walks 0 then 1 to
				// pick missileGun[0] and missileGun[1].
				for(int i=-1, iterator=0; i<=1; i+=2, iterator++)
				{
					// Outparameter for the result of the firing-operation
					bool fireResult = false;

					Vector2D firePos = new Vector2D(Position.X, Position.Y);
					// Sideways offset along Rotation.Z; X uses Scale.X/1.8 but Y uses /1.9, so the
					// two launch points are not exactly mirrored for every rotation.
					firePos += new Vector2D((float)Math.Cos(AbyssMath.DegToRad(Rotation.Z)) * (i * (nSurface.Scale.X/1.8f)), 
						(float)Math.Sin(AbyssMath.DegToRad(Rotation.Z)) * (i * (nSurface.Scale.X/1.9f)));
					// Each missile is angled 15 degrees outward: i=-1 fires at Rotation.Z+105,
					// i=+1 at Rotation.Z+75.
					fireResult = missileGun[iterator].Fire(new Vector3D(firePos.X, firePos.Y, Position.Z+1), AbyssMath.DegToRad(Rotation.Z+(90-i*15)));
					// A missile is counted only when its gun's cooldown allowed the shot, so a
					// held key does not drain gotMissiles.
					if(fireResult)
						gotMissiles--;
				}
			}
		}

		/// <summary>
		/// kills the playerShip when its healthPoints is at 0
		/// </summary>
		public override void KillShip()
		{
			// Clearing flightDirection and speed makes any later movement step zero, and
			// isAlive=false stops Update from running collisions at all.
			this.isAlive = false;
			this.shield = 0;
			this.healthPoints = 0;
			this.flightDirection = 0;
			this.speed = 0;

			// Start the Ship-explosion
			ShipExplosion shipExpl = new ShipExplosion(this.nSurface.Position);
			// The node is hidden instead of removed, so scene-node lookups by this ship keep
			// working.
			this.nSurface.Visible = false;
			
			// Trigger Gamemanager for a lose
			ComObj.gameMgr.Lose();
		}


		/// <summary>
		/// Updates the ships position and the ships collision logic
		/// </summary>
		/// <param name="FPS">Time for positioning-calculation</param>
		public void Update(int FPS)
		{
			if(isAlive){
				// Collisions
				int iterator = -1;
				// Vectors holding the positions for border-scans (tail, then nose)
				Vector2D scanPos;
				Line3D scanRay;
				SceneNode tempNode;
				Ship tempShip;

				// Two passes, iterator = -1 and +1, test points on either side of the ship's
				// centre along its length axis, half the Scale.Y each way.
				for(; iterator<=1; iterator+=2)
				{
					// Calculate position of both tracks of playership and a ray from behind the ship via the Ship, to check, if the
					// ship crashes into a border (Level-range) or a baseStation (enemyship)
					scanPos = new Vector2D(this.Position.X, this.Position.Y);
					// Define the tail or the nose, along the ship's rotation
					scanPos += new Vector2D((float)Math.Cos(AbyssMath.DegToRad(this.Rotation.Z+90)) * (iterator*
						(this.nSurface.Scale.Y/2)), (float)Math.Sin(AbyssMath.DegToRad(this.Rotation.Z+90)) * (iterator * (this.nSurface.Scale.Y/2)));
					// A short ray along Z from -1 to 2 through the test point, crossing the z=0
					// ship plane and the z=2 border plane.
					scanRay = new Line3D(new Vector3D(scanPos.X, scanPos.Y, -1), new Vector3D(scanPos.X, scanPos.Y, 2));

					// Detect a collision
					tempNode = ComObj.device.SceneManager.CollisionManager.GetSceneNodeFromRay(scanRay, 1, true);
					// Collision id 1 marks border surfaces; touching one sets HealthPoints to 0.
					if(tempNode != null)
					{
						ComObj.debugger.PrintDebugMsg("Playership colliedes with a border", 2);
						this.HealthPoints = 0;
					}

					// Damage is exchanged on every frame the overlap lasts, and once per test point
					// that hits.
					tempNode = ComObj.device.SceneManager.CollisionManager.GetSceneNodeFromRay(scanRay, ShipMgr.ENEMY_ID, true);
					if(tempNode != null)
					{
						ComObj.debugger.PrintDebugMsg("Playership colliedes with a enemy", 2);

						// Get for a better comparsion the instance of the enemyBaseStation
						tempShip = ComObj.shipMgr.GetShipByNode(tempNode);
						
						if(tempShip != null)
						{
							// Apply damage to the BaseStation-shield
							tempShip.TakeDamage(this.collisionDamage);

							// Apply damage for the ship
							this.TakeDamage(tempShip.CollisionDamage);
						}
					}

				}

				// Movement
				Vector2D moveStep = new Vector2D((float)Math.Cos(this.flightDirection) * this.speed/FPS, 
					(float)Math.Sin(this.flightDirection) * this.speed/FPS);
				// Z is forced back to 0, so the ship always moves in the ship plane regardless of
				// its spawn Z.
				this.nSurface.Position = new Vector3D(this.nSurface.Position.X + moveStep.X, this.nSurface.Position.Y + moveStep.Y, 0);

				// Tell gun, that a collision-operation should take place
				// Includes the projectiles of the enemies, clears them
				for(iterator=0; iterator<=3; iterator++)
				{
					// Guns are read at indices 0 to 3, so laserGun and missileGun need at least
					// four slots; empty slots are skipped.
					if(laserGun[iterator] != null)
						laserGun[iterator].CollisionUpdate();

					if(missileGun[iterator] != null)
						missileGun[iterator].CollisionUpdate();
				}
			}
		}
	}

	/// <summary>
	/// Managing all object of the ship-class. Adding a new ship should be exculsivly done by this class, so
	/// it is a good Idea to give sign to the public interface to support new ship-entities via this class.
	/// </summary>
	internal class ShipMgr
	{
		// ID for the collison-purpose with the laser and the missile-gun
		internal const int PLAYER_ID = 2;
		/// <summary>
		/// These ids are the collision ids used in ray picks, by Gun and by the enemy test in
		/// PlayerShip.Update.
		/// </summary>
		internal const int ENEMY_ID = 4;
		
		// Current saved ships
		private System.Collections.ArrayList ships;

		// Separated instances for the fire-logic of the projectiles
		private System.Collections.ArrayList playerShips;
		private System.Collections.ArrayList enemyBaseStations;

		// Number of alive Enemies
		private int enemies;
		

		// Constructor
		public ShipMgr()
		{
			ships = new System.Collections.ArrayList(1);
			playerShips = new System.Collections.ArrayList(1);
			enemyBaseStations = new System.Collections.ArrayList(1);

			// Make a global instance available
			ComObj.shipMgr = this;
		}

		/// <summary>
		/// Also makes the new ship ComObj.playerShip through the PlayerShip constructor.
		/// </summary>
		public PlayerShip CreatePlayerShip(Vector3D shipPos, int HP, int shield)
		{
			PlayerShip tempShip = new PlayerShip(new Dimension2Df(7, 10), PLAYER_ID, "gfx/ships/player-ship0.png", shipPos, HP, shield, 80, "player_ship");
			ships.Add(tempShip);
			playerShips.Add(tempShip);

			// Inform debug about event
			ComObj.debugger.PrintDebugMsg("Playership was created at " + shipPos.X + "," + shipPos.Y + "," + shipPos.Z, 
				2);

			return tempShip;
		}
		

		/// <summary>
		/// Each created station adds one to enemies; nothing shown decrements it except the Enemies
		/// setter.
		/// </summary>
		public EnemyBaseStation CreateEnemyBaseStation(Vector3D shipPos, int HP, int shield)
		{
			EnemyBaseStation tempBase = new EnemyBaseStation(new Dimension2Df(30, 23), ENEMY_ID, "gfx/ships/enemy-base-station0.png", shipPos, HP, shield, 200, "enemy_base_station");
			ships.Add(tempBase);
			enemyBaseStations.Add(tempBase);

			// Inform debug about event
			ComObj.debugger.PrintDebugMsg("Enemy-Base-Station was created at " + shipPos.X + "," + shipPos.Y + "," + shipPos.Z, 
				2);

			// Increment enemy-member
			enemies++;

			return tempBase;
		}

		public PlayerShip GetPlayerShipByNode(SceneNode node)
		{
			foreach(PlayerShip tempEntry in playerShips)
			{
				if(tempEntry.IsEqualToNode(node))
					return tempEntry;
			}
			return null;
		}

		public Ship GetShipByNode(SceneNode node)
		{
			foreach(Ship tempEntry in ships)
			{
				if(tempEntry.IsEqualToNode(node))
					return tempEntry;
			}
			return null;
		}


		/// <summary>
		/// Only the empty list is checked; an index outside a non-empty list throws.
		/// </summary>
		public PlayerShip GetPlayerShipByIndex(int index)
		{
			if(playerShips.Count > 0)
			{
				return (PlayerShip)playerShips[index];
			}
			else
				return null;
		}

		/// <summary>
		/// Setter and Getter for the Enemies-Variable
		/// </summary>
		public int Enemies
		{
			get
			{
				return enemies;
			}

			// Every assignment of zero or below calls Win, so setting it repeatedly at zero
			// triggers Win again.
			set
			{
				enemies = value;

				// If nomore enemie is alive, trigger gameMgr for a win
				if(enemies <= 0)
					ComObj.gameMgr.Win();
			}
		}

		public void Update(int FPS)
		{
			foreach(PlayerShip tempEntry in playerShips)
			{
				tempEntry.Update(FPS);
			}

			foreach(EnemyBaseStation tempEntry in enemyBaseStations)
				tempEntry.Update(FPS);
		}
	}
}
