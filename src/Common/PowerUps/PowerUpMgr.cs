/*
 * Spawns, tracks and applies power-ups. AutoCreatePowerUp rolls whether a power-up appears and
 * which type, using inclusive ranges set per type through SetSingleChance. CreatePowerUp builds
 * the sprite, stores it in the list and starts its lifetime. CollisionUpdate checks every live
 * power-up for a node in a short ray through it, applies the bonus to ComObj.playerShip and kills
 * it, and removes dead ones from the scene and the list. The constructor registers the manager in
 * ComObj.powerUpMgr.
 */
using System;
using System.Collections.Generic;
using Common.PowerUps;
using Common.Effects;
using IrrlichtNETCP;
using Common;
using System.Collections;

namespace Common.PowerUps
{
    class PowerUpMgr
    {
        /// <summary>
        /// One row of chances per power-up type.
        /// </summary>
        const byte POWERUPS_COUNT = 7;

        /// <summary>
        /// Lifetime in milliseconds passed to each new power-up's SetReady.
        /// </summary>
        private double aliveTime;
        // One generator for all rolls: new ones made in the same clock tick roll alike
        private static Random random = new Random();
        private ArrayList powerUps = new ArrayList(1);

        /// <summary>
        /// Caps for the three laser upgrades (index 0 damage, 1 speed, 2 cooldown); nowPowerUps
        /// counts how many of each were applied by this manager.
        /// </summary>
        private byte[] maxPowerUps = new byte[3] { 3, 3, 3 };
        private byte[] nowPowerUps = new byte[3];

        private int chanceForPU = 1;
        /// <summary>
        /// Row per type holding an inclusive [from, to] roll range; all zero by default, so no type
        /// matches any roll until SetSingleChance is called.
        /// </summary>
        private byte[,] chances = new byte[POWERUPS_COUNT, 2];

        public PowerUpMgr(double aliveTime, int chanceForPU)
        {
            ComObj.powerUpMgr = this;
            this.aliveTime = aliveTime;
            // Zero or negative values keep the default of 1.
            if (chanceForPU > 0) this.chanceForPU = chanceForPU;
        }

        /// <summary>
        /// Random.Next(1, n) returns 1 to n-1, so with chanceForPU = 4 the spawn roll is 1, 2 or 3
        /// and one in three succeeds; with 1 it always returns 1, so every call spawns.
        /// </summary>
        public void AutoCreatePowerUp(Vector3D powerUpPos)
        {
            // crate power up

                if (random.Next(1, chanceForPU) == 1)           
                {
                    // Type roll from 1 to 99; every type whose range contains it is created, so
                    // overlapping ranges give several power-ups and gaps give none. For example,
                    // SetSingleChance(HP, 1, 20) makes rolls 1 to 20 produce HP.
                    int newPowerUp = random.Next(1,100);
                    for (int i = 0; i <= POWERUPS_COUNT -1; i++)
                    {
                        if (chances[i,0] <= newPowerUp && chances[i,1] >= newPowerUp)
                        {
                            CreatePowerUp(powerUpPos, (PowerUpType)i);
                        }
                    }
                }
                
        }

        /// <summary>
        /// All seven types share size, ID 0 and name and differ only in texture.
        /// </summary>
        public void CreatePowerUp(Vector3D powerUpPos, PowerUpType powUpType)
        {
            PowerUp tmpPowerUp = null;

            switch (powUpType)
            {
                case PowerUpType.HP:
                    tmpPowerUp = new PowerUp(powUpType, new Dimension2Df(3.5f, 5.3f), 0, "gfx/power-ups/power-up0.png", powerUpPos, "power_up");
                    break;
                case PowerUpType.Shield:
                    tmpPowerUp = new PowerUp(powUpType, new Dimension2Df(3.5f, 5.3f), 0, "gfx/power-ups/power-up1.png", powerUpPos, "power_up");
                    break;
                case PowerUpType.Booster:
                    tmpPowerUp = new PowerUp(powUpType, new Dimension2Df(3.5f, 5.3f), 0, "gfx/power-ups/power-up2.png", powerUpPos, "power_up");
                    break;
                case PowerUpType.LaserGunDamage:
                    tmpPowerUp = new PowerUp(powUpType, new Dimension2Df(3.5f, 5.3f), 0, "gfx/power-ups/power-up3.png", powerUpPos, "power_up");
                    break;
                case PowerUpType.LaserGunSpeed:
                    tmpPowerUp = new PowerUp(powUpType, new Dimension2Df(3.5f, 5.3f), 0, "gfx/power-ups/power-up4.png", powerUpPos, "power_up");
                    break;
                case PowerUpType.LaserGunCoolDown:
                    tmpPowerUp = new PowerUp(powUpType, new Dimension2Df(3.5f, 5.3f), 0, "gfx/power-ups/power-up5.png", powerUpPos, "power_up");
                    break;
                case PowerUpType.Missiles:
                    tmpPowerUp = new PowerUp(powUpType, new Dimension2Df(3.5f, 5.3f), 0, "gfx/power-ups/power-up6.png", powerUpPos, "power_up");
                    break;
            }
            // The logged index is the new item's position, Count - 1.
            powerUps.Add(tmpPowerUp);
            ComObj.debugger.PrintDebugMsg("New power-up was created (Index " + (powerUps.Count - 1).ToString() + ")", 3);

            // set ready for use

            tmpPowerUp.SetReady(aliveTime, powUpType);

        }

        public void CollisionUpdate() 
        {

            foreach (PowerUp pUp in powerUps)
            {
                 if (pUp.IsAlive)
                 {
                     // if alive

                     // set a ray for collision detection with other scenenodes

                     Line3D puRay = new Line3D();
                     // The ray starts 2 units before the power-up along Z and ends at its
                     // position; the call only returns nodes whose ID has bit 2 set, which the
                     // power-ups' own ID 0 lacks.
                     puRay.Start = pUp.Position - new Vector3D(0, 0, 2);
                     puRay.End = puRay.Start + new Vector3D(0, 0, 2);

                     // search for other scene nodes

                     SceneNode inRay = ComObj.device.SceneManager.CollisionManager.GetSceneNodeFromRay(puRay, 2, true);

                     // if there is one

                     if (inRay != null)
                     {
                         // Any matching node counts as a pickup, and the bonus always goes to
                         // ComObj.playerShip.
                         ComObj.debugger.PrintDebugMsg("Playership gets power-up", 3);

                         // search the right one

                         switch (pUp.PowUpType)
                         {
                             // HP and shield gain 50, booster 500 and missiles 10, with no cap
                             // applied here.
                             case PowerUpType.HP:
                                 ComObj.playerShip.HealthPoints += 50;
                                 break;
                             case PowerUpType.Shield:
                                 ComObj.playerShip.Shield += 50;
                                 break;
                             case PowerUpType.Booster:
                                 ComObj.playerShip.Booster += 500;
                                 break;
                             case PowerUpType.LaserGunDamage:
                                 // Damage doubles at most three times, so 10 can grow to 80; speed
                                 // drops by at most 900 and cooldown by at most 300 the same way.
                                 // Pickups beyond the cap are still consumed.
                                 if (nowPowerUps[0] < maxPowerUps[0])
                                 {
                                     ComObj.playerShip.laserGun[0].Damage *= 2;
                                     nowPowerUps[0]++;
                                 }
                                 break;
                             case PowerUpType.LaserGunSpeed:
                                 if (nowPowerUps[1] < maxPowerUps[1])
                                 {
                                     ComObj.playerShip.laserGun[0].Speed -= 300;
                                     nowPowerUps[1]++;
                                 }
                                 break;
                             case PowerUpType.LaserGunCoolDown:
                                 if (nowPowerUps[2] < maxPowerUps[2])
                                 {
                                     ComObj.playerShip.laserGun[0].CoolDown -= 100;
                                     nowPowerUps[2]++;
                                 }
                                 break;
                             case PowerUpType.Missiles:
                                 ComObj.playerShip.GotMissiles += 10;
                                 break;
                         }

                         PowerUpExplosion powUpEx = new PowerUpExplosion(pUp.Position);

                         // Only hidden here; the list entry is removed by a later call when it is
                         // found dead.
                         pUp.Kill();

                     }
                 }
                 else 
                 { 
                     // if not alive

                     // remove it, and its node from the scene
                     
                     pUp.Remove();
                     // Changing the list ends the foreach enumerator, so the loop stops; at most
                     // one dead power-up is removed per call, and entries after it wait for the
                     // next call.
                     powerUps.Remove(pUp); 
                     break;
                 }
            }
        }

        /// <summary>
        /// The type's numeric value selects the row; both bounds are inclusive and compared with
        /// rolls from 1 to 99.
        /// </summary>
        public void SetSingleChance(PowerUpType type, byte from, byte to)
        {
            chances[(byte)type,0] = from;
            chances[(byte)type,1] = to;
        }

        public int ChanceForPU
        {
            get { return chanceForPU; } set { chanceForPU = value; }
        } 
    }
}
