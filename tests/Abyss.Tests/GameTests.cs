using System;
using System.Reflection;
using System.Threading;
using Common;
using Common.Effects;
using Common.PowerUps;
using IrrlichtNETCP;
using Ships;
using Xunit;

namespace Abyss.Tests
{
    /// <summary>The menu and the levels, played through typed keys and frames.</summary>
    public class GameTests
    {
        /// <summary>
        /// Down with Return three times ends with the window closed, the game never started, and
        /// START GAME still on screen. Up from the first entry wraps round to that same closing
        /// entry. Four Downs wrap back to the first entry, whose Return starts level 1.
        /// </summary>
        [Fact]
        public void MenuSelectorWrapsAndOnlyStartAndExitAct()
        {
            using (World world = new World())
            {
                world.Keys.Type("DownKey", "Return", "DownKey", "Return", "DownKey", "Return");
                world.RunUntil(() => !ComObj.device.WindowActive);
                Assert.False(ComObj.gameMgr.GameRun);
                Assert.Contains("START GAME", world.LastFrame());
            }
            using (World world = new World())
            {
                world.Keys.Type("UpKey", "Return");
                world.RunUntil(() => !ComObj.device.WindowActive);
            }
            using (World world = new World())
            {
                world.Keys.Type("DownKey", "DownKey", "DownKey", "DownKey", "Return");
                world.RunUntil(() => ComObj.gameMgr.GameRun);
                Assert.Equal(1, ComObj.gameMgr.LevelNow);
            }
        }

        [Fact]
        public void LevelOneLoadsMapShipsAndPowerUps()
        {
            using (World world = new World(3))
            {
                world.Keys.Type("Return");
                world.RunUntil(() => ComObj.gameMgr.GameRun);
                string screen = world.Screen.ToString();

                // Index 12 present and index 13 absent pins the last power-up index that the level
                // 1 map creates, and the map holds 10 enemy ships.
                Assert.Contains("Map: Name is Level 1", screen);
                Assert.Contains("New power-up was created (Index 12)", screen);
                Assert.DoesNotContain("(Index 13)", screen);
                Assert.Equal(10, ComObj.shipMgr.Enemies);
                Assert.NotNull(world.ShipAt(300, -300));
                // The border of an 11 by 15 map stands 407 units left of the centre.
                Line3D ray = new Line3D(new Vector3D(-425, 0, 0), new Vector3D(-425, 0, 2));
                // Mask 1 admits only nodes that carry the border bit, so a hit on this short
                // segment along z at x = -425 shows the border was built.
                Assert.NotNull(ComObj.device.SceneManager.CollisionManager.GetSceneNodeFromRay(ray, 1, true));

                // The start is safe: no border, station, shot or power-up reaches the player.
                Vector3D start = ComObj.playerShip.Position;
                // Sixty frames with no key pressed leave Y, health, shield and booster unchanged,
                // so nothing reaches the ship at its start.
                for (int i = 0; i < 60; i++) world.Frame();
                Assert.Equal(start.Y, ComObj.playerShip.Position.Y);
                Assert.Equal(100, ComObj.playerShip.HealthPoints);
                Assert.Equal(100, ComObj.playerShip.Shield);
                Assert.Equal(0, ComObj.playerShip.Booster);
            }
        }

        [Fact]
        public void LevelTwoLoadsItsOwnMap()
        {
            using (World world = new World(3))
            {
                // StartLvl is called directly, without the menu keys, and the screen output is
                // read at once.
                ComObj.gameMgr.StartLvl(2);
                string screen = world.Screen.ToString();

                Assert.Contains("Map: Name is Level 2", screen);
                Assert.Contains("New power-up was created (Index 1)", screen);
                Assert.DoesNotContain("(Index 2)", screen);
                Assert.Equal(11, ComObj.shipMgr.Enemies);
                Assert.Equal(-700, ComObj.spaceMgr.MapPlayerStart.Y);

                for (int i = 0; i < 60; i++) world.Frame();
                Assert.Equal(100, ComObj.playerShip.Shield);
                Assert.Equal(0, ComObj.playerShip.GotMissiles);
            }
        }

        [Fact]
        public void UpAcceleratesCoastsAndDownBrakesWhileTheCameraFollows()
        {
            using (World world = new World())
            {
                world.Start(1, -150, 0);
                PlayerShip ship = ComObj.playerShip;

                world.Keys.Type("+UpKey");
                // Up stays held until the speed passes 10, and the ship has then moved up along Y.
                world.RunUntil(() => ship.Speed > 10);
                Assert.True(ship.Position.Y > 0);
                // The camera takes the ship's place before the ship makes its step of the frame.
                Assert.InRange(ComObj.device.SceneManager.ActiveCamera.Position.Y, ship.Position.Y - 1, ship.Position.Y);

                world.Keys.Type("-UpKey");
                world.RunUntil(() => ship.Speed < 10);
                float coasting = ship.Speed;
                world.Frame();
                // Coasting takes 5/60 off the speed per frame. For example, 9.95 becomes about
                // 9.867. The final 3 compares to three decimal places.
                Assert.Equal(coasting - 5f / 60, ship.Speed, 3);

                world.Keys.Type("LeftKey");
                world.RunUntil(() => ship.Rotation.Z != 0);
                // A single tap of LeftKey turns the ship by 4 degrees about Z.
                Assert.Equal(4, ship.Rotation.Z, 3);

                world.Keys.Type("+DownKey");
                // Holding Down brakes the ship until the speed reaches exactly 0.
                world.RunUntil(() => ship.Speed == 0);

                // Braking harder than the speed stops the ship.
                ship.IncSpeed(1);
                ship.SlowDown(3);
                Assert.Equal(0, ship.Speed);
            }
        }

        [Fact]
        public void LaserHitsAStationAndMissilesNeedAStock()
        {
            using (World world = new World())
            {
                world.Start(1, 0, -290, 180);
                Ship station = world.ShipAt(0, -400);
                world.Keys.Type("SpaceKey");
                world.RunUntil(() => station.Shield < 100);
                // The first laser hit takes 5 off the station's 100 shield and leaves its 150
                // health untouched.
                Assert.Equal(95, station.Shield);
                Assert.Equal(150, station.HealthPoints);

                // The next shot reuses the first projectile, with the upgraded damage.
                ComObj.powerUpMgr.CreatePowerUp(new Vector3D(0, -290, 2), PowerUpType.LaserGunDamage);
                world.Frame();
                world.Keys.Type("SpaceKey");
                world.RunUntil(() => station.Shield < 95);
                // After the damage power-up is collected, the next hit takes 10: 95 becomes 85.
                Assert.Equal(85, station.Shield);

                // A hit's explosion changes the scene only between frames, and leaves it once faded.
                LaserExplosion explosion = new LaserExplosion(new Vector3D(0, -390, 0));
                // Reflection reads the explosion's private particle node, nPS, so that its removal
                // can be checked.
                SceneNode particles = (SceneNode)typeof(Explosion).GetField("nPS", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(explosion);
                Thread.Sleep(200);
                world.Frame();
                Thread.Sleep(3200);
                Assert.True(particles.Visible);
                world.Frame();
                // A null Parent means the frame took the node out of the scene.
                Assert.Null(particles.Parent);
            }
            using (World world = new World())
            {
                world.Start(1, 0, -365, 180);
                Ship station = world.ShipAt(0, -400);
                // Key events are handed over one per Run, so once Tab's HUD page shows, the
                // ControlKey before it has already been handled with no missiles in stock.
                world.Keys.Type("ControlKey", "Tab");
                world.RunUntil(() => world.LastFrame().Contains("MISSION:"));
                Assert.Equal(0, ComObj.playerShip.GotMissiles);

                ComObj.playerShip.GotMissiles = 10;
                world.Keys.Type("ControlKey");
                world.RunUntil(() => station.Shield == 0);
                // One ControlKey press with 10 missiles in stock ends at 8 once the station's
                // shield is gone.
                Assert.Equal(8, ComObj.playerShip.GotMissiles);
            }
        }

        [Fact]
        public void StationsFireAtThePlayerInRangeShieldFirst()
        {
            using (World world = new World())
            {
                // At 0,-360 the ship is 40 units from the station at 0,-400, close enough to draw
                // its fire. The shield drops while health stays at 100.
                world.Start(1, 0, -360);
                world.RunUntil(() => ComObj.playerShip.Shield < 100);
                Assert.Equal(100, ComObj.playerShip.HealthPoints);

                // With no shield left, the station's fire reaches the ship's health.
                ComObj.playerShip.Shield = 0;
                world.RunUntil(() => ComObj.playerShip.HealthPoints < 100);
            }
        }

        [Fact]
        public void BorderKillsThePlayerAndStationsExchangeCollisionDamage()
        {
            using (World world = new World())
            {
                world.Start(1, 0, 0);
                // Touching the station at 300,300 with the nose.
                Ship station = world.ShipAt(300, 300);
                ComObj.playerShip.Position = new Vector3D(300, 300 - 11.5f - 4, 0);
                world.Frame();
                // One frame of contact leaves the station with 10 shield and takes all 100 of the
                // player's shield, but no health.
                Assert.Equal(10, station.Shield);
                Assert.Equal(0, ComObj.playerShip.Shield);
                Assert.Equal(100, ComObj.playerShip.HealthPoints);

                world.Start(1, -390, 0, 90);
                world.Keys.Type("+UpKey");
                // Holding Up from x = -390 runs the ship into the border, about 17 units away,
                // which takes all health and shows GAME OVER.
                world.RunUntil(() => world.LastFrame().Contains("GAME OVER"));
                Assert.Equal(0, ComObj.playerShip.HealthPoints);
            }
        }

        [Fact]
        public void PowerUpsApplyOnceExpireAndDropFromStations()
        {
            using (World world = new World())
            {
                world.Start(1, 20, 0);
                world.Frame();
                world.Frame();
                // Two frames at 20,0 raise the booster to 500.
                Assert.Equal(500, ComObj.playerShip.Booster);

                // Alive for 100 ms only.
                new PowerUpMgr(100, 1).CreatePowerUp(new Vector3D(-150, 0, 2), PowerUpType.Missiles);
                System.Threading.Thread.Sleep(300);
                ComObj.playerShip.Position = new Vector3D(-150, 0, 0);
                world.Frame();
                // The 100 ms power-up is gone after 300 ms, so reaching its place gives no
                // missiles.
                Assert.Equal(0, ComObj.playerShip.GotMissiles);

                ComObj.powerUpMgr.SetSingleChance(PowerUpType.Missiles, 1, 99);
                // Once SetSingleChance has been applied for missiles, a station destroyed with
                // 1000 damage leaves a drop at 300,-300. The ship collects it on the next frame
                // and gains 10 missiles.
                world.ShipAt(300, -300).TakeDamage(1000);
                ComObj.playerShip.Position = new Vector3D(300, -300, 0);
                world.Frame();
                Assert.Equal(10, ComObj.playerShip.GotMissiles);
            }
        }

        [Fact]
        public void LastStationDestroyedWinsAndStartBuildsTheLevelAnew()
        {
            using (World world = new World())
            {
                world.Start(1, 0, 0);
                // These ten points are level 1's stations, matching its 10 enemies.
                float[,] stations = { { 0, 130 }, { -20, 160 }, { 20, 160 }, { -300, -300 }, { -300, 300 }, { 300, 300 }, { 300, -300 }, { 0, -400 }, { -20, -430 }, { 20, -430 } };
                for (int i = 0; i < 10; i++)
                    world.ShipAt(stations[i, 0], stations[i, 1]).TakeDamage(1000);
                world.Frame();
                Assert.Contains("YOU WIN", world.LastFrame());
                Assert.False(ComObj.gameMgr.GameRun);

                // Return from the menu builds the level anew: 10 enemies again, and the win text
                // is gone.
                world.Keys.Type("EscapeKey", "Return");
                world.RunUntil(() => ComObj.gameMgr.GameRun);
                world.Frame();
                Assert.Equal(10, ComObj.shipMgr.Enemies);
                Assert.DoesNotContain("YOU WIN", world.LastFrame());

                // Zero health loses the game on the next frame and stops it running.
                ComObj.playerShip.HealthPoints = 0;
                world.Frame();
                Assert.Contains("GAME OVER", world.LastFrame());
                Assert.False(ComObj.gameMgr.GameRun);
            }
        }

        [Fact]
        public void TabCyclesTheHudAndFTogglesFps()
        {
            using (World world = new World())
            {
                world.Start(1, 0, 0);
                // Each Tab moves the HUD to its next page: enemies left, then position, then
                // status. F adds an FPS line, which reads 60 because the stub driver reports 60
                // until it has counted a whole second.
                world.Keys.Type("Tab");
                world.RunUntil(() => world.LastFrame().Contains("ENEMIES LEFT: 10"));
                world.Keys.Type("Tab");
                world.RunUntil(() => world.LastFrame().Contains("POSITION:"));
                world.Keys.Type("Tab", "F");
                world.RunUntil(() => world.LastFrame().Contains("FPS: 60"));
                Assert.Contains("STATUS:", world.LastFrame());
                world.Keys.Type("F");
                // A second F removes the FPS line.
                world.RunUntil(() => !world.LastFrame().Contains("FPS: 60"));
            }
        }

        [Fact]
        public void EscapePausesAndContinueResumesTheSameGame()
        {
            using (World world = new World())
            {
                world.Start(1, -150, 0);
                PlayerShip ship = ComObj.playerShip;
                // Escape pauses into the menu, whose screen then offers CONTINUE GAME. Return
                // resumes with the same PlayerShip object at its old x.
                world.Keys.Type("EscapeKey");
                world.RunUntil(() => ComObj.menuScene.Visible);
                world.Frame();
                Assert.Contains("CONTINUE GAME", world.LastFrame());

                world.Keys.Type("Return");
                world.RunUntil(() => !ComObj.menuScene.Visible);
                Assert.Same(ship, ComObj.playerShip);
                Assert.Equal(-150, ship.Position.X);
            }
        }
    }
}
