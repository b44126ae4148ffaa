/*
 * Models a ship as a Surface with health, shield, speed, heading, a missile count and booster
 * charges. IncSpeed and SlowDown add thrust vectors to a velocity that is kept as a speed and a
 * heading angle, with speed capped by whether booster charges remain. TakeDamage drains the shield
 * before health, and the HealthPoints setter calls KillShip once health reaches zero. KillShip
 * stops the ship, hides its node and spawns an explosion and a power-up. After that, movement and
 * firing do nothing.
 */
using System;

using IrrlichtNETCP;

using Common;
using Common.Effects;

namespace Ships
{
    internal class Ship : Surface
    {

        #region attributes

        protected float xToY;

        protected int healthPoints;
        protected int shield;
        protected int collisionDamage;

        /// <summary>
        /// Cleared only by KillShip; movement and firing check it, and it keeps HealthPoints from
        /// calling KillShip a second time.
        /// </summary>
        protected bool isAlive = true;

        /// <summary>
        /// speed is the velocity's length and flightDirection is its angle in radians, measured
        /// from +X.
        /// </summary>
        protected float speed = 0;
        protected float flightDirection = 0;

        protected int gotMissiles = 0;

        /// <summary>
        /// Booster charges; each boosted IncSpeed call uses one.
        /// </summary>
        protected int booster = 0;

        /// <summary>
        /// Four slots each, but only slot 0 is filled in the constructor and used by FireLaser and
        /// FireMissile.
        /// </summary>
        public Gun[] laserGun = new Gun[4];
        public Gun[] missileGun = new Gun[4];


        #endregion

        #region constructors

        public Ship(Dimension2Df size, int id, string texturePath, Vector3D shipPos,
            int healthPoints, int shield, int collisionDamage, string name)
            : base(size, id, texturePath, shipPos, name)
        {
            this.healthPoints = healthPoints;
            this.shield = shield;
            this.collisionDamage = collisionDamage;


            // default weapon
            laserGun[0] = new Gun("gfx/weapons/laser0.png", new Dimension2Df(0.8f, 2.3f), 0, 0, 1000, 10, 50, 500);
            missileGun[0] = new Gun("gfx/weapons/missile0.png", new Dimension2Df(1.5f, 7.2f), 0, 1, 1000, 10, 50, 500);

        
            // correct the aspect ratio
            xToY = (float)Common.ComObj.device.VideoDriver.ScreenSize.Width /
                (float)Common.ComObj.device.VideoDriver.ScreenSize.Height;
        }

        #endregion

        #region properties

        public float Speed
        {
            get { return speed; }
        }

        public float FlightDirection
        {
            get { return flightDirection; }
        }

        public int CollisionDamage
        {
            get { return collisionDamage; }
        }

        public int GotMissiles
        {
            get { return gotMissiles; }
            set { gotMissiles = value; }
        }

        /// <summary>
        /// Only positive values are taken; setting 0 or less leaves the charges unchanged, so
        /// charges only drop through IncSpeed.
        /// </summary>
        public int Booster
        {
            get { return booster; }
            set 
            {
                if (value > 0)
                    booster = value; 
            }
        }

        /// <summary>
        /// Clamps to 0 to 100; TakeDamage writes the field directly and skips this clamp.
        /// </summary>
        public int Shield
        {
            get { return shield; }
            set 
            {
                if (value < 0)
                {
                    shield = 0;
                }
                else
                {
                    shield = value;

                    // avoid oversize
                    if (shield > 100)
                        shield = 100;
                }
            }
        }

        #endregion

        #region methodes

        /// <summary>
        /// Only positive pushes are applied. The push grows with the current speed, by speed/60
        /// when a booster charge is used and by speed/100 without one; for example, speed 30 with
        /// push 1 and no booster gives 1.3.
        /// </summary>
        public void IncSpeed(float incSpeedBy)
        {
            if (isAlive == true)
            {
                if (incSpeedBy > 0)
                {
                    // booster needs to charge
                    if (booster > 0)
                    {
                        incSpeedBy += speed / 60;
                        booster--;
                    }
                    else
                    {
                        incSpeedBy += speed / 100;
                    }

                    // The current velocity is rebuilt from speed and heading, so the push can be
                    // added as a vector.
                    Vector2D speedVector_old = new Vector2D((float)Math.Cos(flightDirection) * speed,
                            (float)Math.Sin(flightDirection) * speed);

                    // realRotZ - corrected for easy trigonometry use
                    Vector2D speedVector_add = new Vector2D(
                        (float)Math.Cos(AbyssMath.DegToRad(nSurface.Rotation.Z + 90)) * incSpeedBy,
                        (float)Math.Sin(AbyssMath.DegToRad(nSurface.Rotation.Z + 90)) * incSpeedBy);

                    // The push points along Rotation.Z + 90 degrees, so a ship with rotation 0
                    // accelerates toward +Y.
                    speedVector_old += speedVector_add;

                    speed = (float)Math.Sqrt(Math.Pow(speedVector_old.X, 2) + Math.Pow(speedVector_old.Y, 2));
                    // The heading is the sign of Y times acos(X/speed), an angle between -π and π;
                    // for example, a push of 2 from rest at rotation 0 gives speed 2 and heading
                    // π/2.
                    flightDirection = (float)((speedVector_old.Y / Math.Abs(speedVector_old.Y)) *
                        Math.Acos(speedVector_old.X / speed));

                    // When Y is exactly 0, the sign factor is 0 divided by 0 and the heading
                    // becomes NaN; it is then taken from the rotation, 0 for rotation -90 and π
                    // otherwise.
                    if (float.IsNaN(flightDirection))
                    {
                        if (Rotation.Z == -90)
                        {
                            flightDirection = 0;
                        }
                        else
                        {
                            flightDirection = (float)Math.PI;
                        }
                    }

                    // The cap of 100 applies only while charges remain after this call's
                    // decrement; otherwise speed is held at 50.
                    if (speed > 50 && booster == 0)
                        speed = 50;
                    else if (speed > 100 && booster > 0)
                        speed = 100;
                }
            }
        }

        /// <summary>
        /// Pushes against the current heading. Heading stays the same; a push larger than the speed
        /// stops the ship.
        /// </summary>
        public void SlowDown(float slowDownBy)
        {
            if (isAlive == true)
            {
                if (speed > 0)
                {
                    // Clamping the push to the speed means the opposite vector can at most cancel
                    // the velocity, so speed 10 with push 3 leaves 7. A negative push is not
                    // clamped and adds speed along the heading.
                    if (slowDownBy > speed)
                        slowDownBy = speed;

                    // it's impossible to calc the vector while speed=0;
                    Vector2D speedVector_old = new Vector2D((float)Math.Cos(flightDirection) * speed,
                            (float)Math.Sin(flightDirection) * speed);
                    Vector2D speedVector_add = new Vector2D((float)Math.Cos(flightDirection + Math.PI) * slowDownBy,
                        (float)Math.Sin(flightDirection + Math.PI) * slowDownBy);

                    speedVector_old += speedVector_add;

                    speed = (float)Math.Sqrt(Math.Pow(speedVector_old.X, 2) + Math.Pow(speedVector_old.Y, 2));

                    // Float error can leave a tiny remainder after a full stop, so anything under
                    // 0.1 counts as standing still.
                    if (speed < 0.1)
                        speed = 0;
                }
            }
        }

        public int HealthPoints
        {
            get { return healthPoints; }
            set
            {
                healthPoints = value;

                // Health is capped at 100, and KillShip runs when a living ship's is set to 0 or less.
                if (healthPoints > 100)
                    healthPoints = 100;      

                if (healthPoints <= 0 && isAlive)
                {
                    KillShip();
                }
            }
        }

        /// <summary>
        /// The shield takes damage/2 with integer division, so damage 1 does nothing while the
        /// shield is up. Any overflow carries into health: shield 10 and damage 30 leave shield -5,
        /// health drops by 5 and the shield becomes 0. With no shield, the full damage goes through
        /// HealthPoints, which may kill the ship.
        /// </summary>
        public void TakeDamage(int damage)
        {
            
            if (shield > 0)
            {
                shield -= damage/2;
                
                if (shield < 0) 
                {
                    HealthPoints += shield;
                    shield = 0;
                }
            }
            else
            {
                HealthPoints -= damage;
            }
        }

        /// <summary>
        /// Sets fields directly, so the setters' clamps are bypassed. The node is only hidden, not
        /// removed. ComObj.powerUpMgr must exist, since a power-up is created at the ship's
        /// position.
        /// </summary>
        public virtual void KillShip()
        {
            isAlive = false;
            shield = 0;
            healthPoints = 0;
            flightDirection = 0;
            speed = 0;

            ShipExplosion shipExplo = new ShipExplosion(this.nSurface.Position);
            ComObj.powerUpMgr.AutoCreatePowerUp(Position);


            nSurface.Visible = false;
        }

        /// <summary>
        /// Shots start one unit higher in Z than the ship and head along Rotation.Z + 90 degrees,
        /// the same direction IncSpeed pushes.
        /// </summary>
        public virtual void FireLaser()
        {
            if (isAlive == true)
            {
                laserGun[0].Fire(new Vector3D(Position.X, Position.Y, Position.Z + 1), AbyssMath.DegToRad(Rotation.Z + 90));
            }
        }

        /// <summary>
        /// Each missile shot uses one from GotMissiles; with none left, nothing is fired.
        /// </summary>
        public virtual void FireMissile()
        {
            if (isAlive == true && gotMissiles > 0)
            {
                missileGun[0].Fire(new Vector3D(Position.X, Position.Y, Position.Z + 1), AbyssMath.DegToRad(Rotation.Z + 90));
                gotMissiles--;
            }
        }

        #endregion
    }
}
