using System;
using System.Collections;
using IrrlichtNETCP;
using Common;
using Common.Effects;
using System.Timers;

namespace Ships
{
	/// <summary>
	/// The Projectile class generates an object with all relevant informations for the
	/// fire handling.
	/// </summary>
	internal class Projectile : Surface
	{
		// Holding vars
		private int damage;
		/// <summary>
		/// Starts true, so a new projectile is treated as in flight until Kill runs.
		/// </summary>
		private bool isAlive = true;
		/// <summary>
		/// System.Timers fires Elapsed on a thread-pool thread; the main cycle runs Kill between
		/// frames.
		/// </summary>
		private System.Timers.Timer timer = new System.Timers.Timer();
		
		// Def ctor
		public Projectile(int damage, Dimension2Df size, int id, string texturePath, Vector3D projectilePos, string name): base(size, id, texturePath, projectilePos, name)
		{
			this.damage = damage;

			//	This is the method to run when the timer is raised.
			timer.SynchronizingObject = ComObj.timerEvents;
			timer.Elapsed+=new ElapsedEventHandler(OnTimerEvent);
		}

		/// <summary>
		/// Tells that projectile should be terminated
		/// </summary>
		private void OnTimerEvent(object source, ElapsedEventArgs e)
		{
			// Kill the projectile on expire timer-event
			Kill();

		}

		public bool IsAlive
		{
			get
			{
				return isAlive;
			}
		}

		/// <summary>
		/// Reused projectiles come here again; the timer interval is the lifetime, after which Kill
		/// hides it.
		/// </summary>
		public void Launch(Animator anim, double interval)
		{
			isAlive = true;
			timer.Interval = interval;
			// The animator of an earlier flight would hold the node at its end point
			nSurface.RemoveAnimators();
			nSurface.AddAnimator(anim);
			nSurface.Visible = true;
			timer.Enabled = true;
		}

		/// <summary>
		/// Kills the projectile, so it isn't visible anymor, no collision logic is tortured
		/// with this instance and it can be thrown again
		/// </summary>
		public void Kill()
		{
			timer.Enabled = false;
			nSurface.Visible = false;
			isAlive = false;
		}

		// Setter and Getter
		public int Damage
		{
			get
			{
				return damage;
			}
			set
			{
				damage = value;
			}
		}


	}

	/// <summary>
	/// The Gun class generates an object, that has an owner and delegates the users input to the gun, which launches
	/// a projectile.
	/// </summary>
	internal class Gun
	{
		// Attribs
		private uint speed;
		private int damage;
		private int range;
		private int collisionID;
		private int gunID;
		
		// Holding vars
		private System.Timers.Timer timer;
		private bool canFire = true;
		private string texturePath;
		private Dimension2Df size;

		// Save all previously generated projectiles, so they can be reused in another fire-operation
		private ArrayList projectiles = new ArrayList(10);

		// Def ctor
		public Gun(string texturePath, Dimension2Df size,
			int collisionID, int gunID, uint speed, int damage, int range, double coolDown)
		{
			// Object basic
			this.speed = speed;
			this.damage = damage;
			this.range = range;

			this.gunID = gunID;

			// Projectile-Graphics
			this.texturePath = texturePath;
			this.size = size;

			// Special Obj-Parameters
			this.collisionID = collisionID;
			// The cooldown timer re-enables firing once and then disables itself, so each shot
			// restarts one cooldown.
			timer = new System.Timers.Timer(coolDown);
			timer.SynchronizingObject = ComObj.timerEvents;
			timer.Elapsed+=new ElapsedEventHandler(OnTimerEvent);

		}

		private void OnTimerEvent(object source, ElapsedEventArgs e)
		{
			// If timer exceeds, set fireing active because more fireing is possible
			canFire = true;
			// Make sure, that the fireing-membervar isn't jumping off, while the 
			// projectile is still flying
			timer.Enabled = false;
		}

		/// <summary>
		/// Generates a new Projectile
		/// </summary>
		private void LaunchProjectile(Vector3D sourcePos, Vector3D targetPos, float angle)
		{
			Animator control = ComObj.device.SceneManager.CreateFlyStraightAnimator(sourcePos, targetPos, speed, false);

			// Check, if a new projectile needs to be generated
			Projectile tempProjectile = null;

			// Reuses the first dead projectile; a new one is created only when all are still in
			// flight, so the pool grows to the peak number alive.
			foreach(Projectile entry in projectiles)
			{
				if(!entry.IsAlive)
				{
					tempProjectile = entry;
					break;
				}
			}
			
			// No fitting found, new projectile needs to be generated
			if(tempProjectile == null)
			{
				tempProjectile = new Projectile(this.damage, this.size, 0, texturePath, sourcePos, "projectile");
				projectiles.Add(tempProjectile);

				// Inform debug about event
				ComObj.debugger.PrintDebugMsg("New projectile was created (Index " + (projectiles.Count-1) + ")", 3);
			}

			// A reused projectile takes the gun's current damage, which power-ups may have raised
			tempProjectile.Damage = this.damage;
			// Rotate it like the rotation of the gun at the time of fireing ...
			tempProjectile.Rotation = new Vector3D(0,0,angle-90);
			tempProjectile.Position = sourcePos;

			// Activate the control
			tempProjectile.Launch(control, speed);
		}

		/// <summary>
		/// Tells external that fire action was performed, or timer still limits access.
		/// </summary>
		public bool Fire(Vector3D sourcePos, float direction)
		{
			if(canFire)
			{
				// Set right values to calculate total target-position
				Vector2D targetPos2D = new Vector2D(sourcePos.X, sourcePos.Y);
				// Move the aheadpoint at a special distance
				targetPos2D += new Vector2D((float)Math.Cos(direction) * range, (float)Math.Sin(direction) * range);
				Vector3D targetPos = new Vector3D(targetPos2D.X, targetPos2D.Y, sourcePos.Z);
				
				// Generates a control that moves the projectile in the given direction
				LaunchProjectile(sourcePos, targetPos, AbyssMath.RadToDeg(direction));

				// Set fire-flag accordingly
				canFire = false;
				timer.Enabled = true;

				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Fires a projectile at the target-vector or until a maximum distance
		/// </summary>
		/// <param name="sourcePos">The source of the projectile</param>
		/// <param name="targetPos">Target in raw</param>
		public bool Fire(Vector3D sourcePos, Vector3D targetPos)
		{
			if(canFire)
			{
				
				// Compute length between the ships
				Vector3D fireRange = targetPos - sourcePos;

				// Aimed shots are only fired at targets within range; a farther target returns
				// false without starting the cooldown.
				if(fireRange.Length <= this.range)
				{
					// Calculate the absolute where the projectile should fly to (it could reach outside the level-frame)
					// Tangens-calculation: (y/x) = m, arctan(m) =phi
					Vector2D target2D = new Vector2D(targetPos.X - sourcePos.X, targetPos.Y - sourcePos.Y);
					float rot = (float)Math.Atan2(target2D.Y, target2D.X);
					rot = AbyssMath.RadToDeg(rot);

					// ...calculate where the projectile needs to fly further to reach max-range...
					fireRange.Length = this.range;
					
					// ...generate the target-absolute
					targetPos = sourcePos + fireRange;

					// Generates a control that moves the projectile towards the target
					LaunchProjectile(sourcePos, targetPos, rot);

					// Set fire-flag accordingly
					canFire = false;
					timer.Enabled = true;

					return true;
				}
				else
					return false;
			}
			else
				return false;
		}

		/// <summary>
		/// One operation of the collision-pass has to be performed for every Gun-Iterator, Collision with
		/// projectiles, and the ships/level-stage boarders will be handled
		/// </summary>
		public void CollisionUpdate()
		{
			foreach(Projectile entry in projectiles)
			{
				if(entry.IsAlive)
				{
					// Detect if projectile collides with map-borders
					Line3D projectileRay = new Line3D();
					// Ray from Z-1 to Z+3 around the projectile to reach borders at z=2 and ships
					// at z=0.
					projectileRay.Start = entry.Position - new Vector3D(0, 0, 1);
					projectileRay.End = projectileRay.Start + new Vector3D(0, 0, 4);

					SceneNode tempNode = null;
					// Borders (id 1) are checked first; a border hit skips the ship test for this
					// frame.
					tempNode = ComObj.device.SceneManager.CollisionManager.GetSceneNodeFromRay(projectileRay, 1, true);

					// Inform for debug and kkill the projectile
					// We don't deal with the case that both are colliding simultanously...
					if(tempNode != null)
					{
						ComObj.debugger.PrintDebugMsg("Projectile colliedes with border", 3);
					}
					// Proceed with collision-detection with the playership, the enemies or other targets...
					else
					{
						// collisionID decides who is hit
						switch(collisionID)
						{
							case ShipMgr.PLAYER_ID:
								tempNode = ComObj.device.SceneManager.CollisionManager.GetSceneNodeFromRay(projectileRay, collisionID, true);
								if(tempNode != null)
								{
									ComObj.debugger.PrintDebugMsg("Enemy projectile colliedes with playership", 3);
									ComObj.playerShip.TakeDamage(entry.Damage);
								}
								break;

							case ShipMgr.ENEMY_ID:
								tempNode = ComObj.device.SceneManager.CollisionManager.GetSceneNodeFromRay(projectileRay, collisionID, true);
								if(tempNode != null)
								{
									ComObj.debugger.PrintDebugMsg("Playership projectile colliedes with enemy", 3);
									// Cal back to its routine to Check if a baseStation or other unit was hit
									Ship hitShip = ComObj.shipMgr.GetShipByNode(tempNode);
									if(hitShip != null)
										hitShip.TakeDamage(entry.Damage);
								}
								break;
						}
					}

					// Generate explosion on hit
					if(tempNode != null)
					{
						// Checkup of the type of projectile
						switch(gunID)
						{
							// Player-laser
							case(0):
								LaserExplosion laserExpl = new LaserExplosion(entry.Position);
								break;
								
							// Player-missiles
							case(1):
								MissileExplosion missileExpl = new MissileExplosion(entry.Position);
								break;
						}
						
						// Kill the projectile
						entry.Kill();
					}

				}
			}
		}

		// Setter and Getter
		public uint Speed
		{
			get
			{
				return speed;
			}
			set
			{
				speed = value;
			}
		}
		public int Damage
		{
			get
			{
				return damage;
			}
			set
			{
				damage = value;
			}
		}
		public int Range
		{
			get
			{
				return range;
			}
			set
			{
				range = value;
			}
		}
		public double CoolDown
		{
			get
			{
				return timer.Interval;
			}
			set
			{
				// Zero or negative cooldowns are ignored because a System.Timers.Timer interval
				// must be positive.
				if(value > 0)
					timer.Interval = value;
			}
		}
		
	}
}
