/*
 * Checks the game's core rules by driving the real game objects inside a World, running frames by
 * hand and reading state back through ComObj. Each test starts a level or loads a map, acts on
 * ships or managers directly, then asserts on ship fields, the enemy count or the text the game
 * printed. The tests share the global ComObj, so each one builds a fresh World and disposes it.
 */
using System.IO;
using Common;
using Common.PowerUps;
using IrrlichtNETCP;
using Ships;
using Space;
using Xunit;

namespace Abyss.Tests
{
    /// <summary>The rules that the play rests on.</summary>
    public class RulesTests
    {
        [Fact]
        public void ShieldTakesHalfTheDamageThenHealthAndNoHealthKills()
        {
            using (World world = new World())
            {
                world.Start(1, 0, 0);
                Ship station = world.ShipAt(0, 130);

                // With 30 damage the asserts expect the shield to be emptied and health to end at
                // 95, so 5 points reach health.
                station.TakeDamage(30);
                Assert.Equal(0, station.Shield);
                Assert.Equal(95, station.HealthPoints);

                // Taking health from 95 to 1 must still count the station among the 10 enemies.
                station.TakeDamage(94);
                Assert.Equal(1, station.HealthPoints);
                Assert.Equal(10, ComObj.shipMgr.Enemies);

                // The last point destroys the station: the ray lookup at its spot finds no ship
                // and the enemy count drops from 10 to 9.
                station.TakeDamage(1);
                Assert.Null(world.ShipAt(0, 130));
                Assert.Equal(9, ComObj.shipMgr.Enemies);

                // A destroyed station dies once.
                station.TakeDamage(1);
                Assert.Equal(9, ComObj.shipMgr.Enemies);
            }
        }

        [Fact]
        public void PowerUpsStopAtTheirCaps()
        {
            using (World world = new World())
            {
                world.Start(1, -150, 0);
                // Health starts at 30, so the two HP pick-ups have to reach the 100 cap for the
                // last asserts to hold.
                ComObj.playerShip.HealthPoints = 30;
                // The spot is the player's own x, y, so a single frame collects every power-up
                // created there.
                Vector3D spot = new Vector3D(-150, 0, 2);
                // Four pick-ups of each laser type push every laser value past its cap; the
                // asserts then expect only the capped values.
                foreach (PowerUpType type in new[] { PowerUpType.LaserGunDamage, PowerUpType.LaserGunSpeed, PowerUpType.LaserGunCoolDown })
                    for (int i = 0; i < 4; i++)
                        ComObj.powerUpMgr.CreatePowerUp(spot, type);
                ComObj.powerUpMgr.CreatePowerUp(spot, PowerUpType.HP);
                ComObj.powerUpMgr.CreatePowerUp(spot, PowerUpType.HP);
                ComObj.powerUpMgr.CreatePowerUp(spot, PowerUpType.Shield);
                world.Frame();

                Gun laser = ComObj.playerShip.laserGun[0];
                Assert.Equal(80, laser.Damage);
                Assert.Equal(1100u, laser.Speed);
                Assert.Equal(100, laser.CoolDown);
                Assert.Equal(100, ComObj.playerShip.HealthPoints);
                Assert.Equal(100, ComObj.playerShip.Shield);
            }
        }

        [Fact]
        public void StationsDropOnlyTypesWithAChanceRange()
        {
            using (World world = new World())
            {
                world.Start(1, 0, 0);
                // A chance of 0 keeps the default of 1: every destroyed station may drop.
                PowerUpMgr powerUps = new PowerUpMgr(60000, 0);

                // The first station is destroyed before any type has a chance range, so moving
                // onto its spot must give no booster.
                world.ShipAt(-300, 300).TakeDamage(1000);
                ComObj.playerShip.Position = new Vector3D(-300, 300, 0);
                world.Frame();
                Assert.Equal(0, ComObj.playerShip.Booster);

                // Only Booster gets the range 1 to 99, so the second destroyed station is expected
                // to drop a booster worth 500.
                powerUps.SetSingleChance(PowerUpType.Booster, 1, 99);
                world.ShipAt(-300, -300).TakeDamage(1000);
                ComObj.playerShip.Position = new Vector3D(-300, -300, 0);
                world.Frame();
                Assert.Equal(500, ComObj.playerShip.Booster);
            }
        }

        [Fact]
        public void MapWithoutLayersOrPlayerAndWithAnIncompleteGalaxyUsesDefaults()
        {
            // Debug level 2 makes the map loader's level-2 messages appear in Screen, and the
            // asserts below read them.
            using (World world = new World(2))
            {
                string map = Path.Combine(Path.GetTempPath(), "abyss-map.xml");
                File.WriteAllText(map, "<map name=\"bare\" width=\"4\" height=\"5\"><galaxies>"
                    + "<galaxy width=\"10\" height=\"10\"><position x=\"1\" y=\"2\" z=\"3\" /></galaxy>"
                    + "<galaxy width=\"20\" height=\"20\"><path>gfx/environment/galaxy0.jpg</path><position x=\"4\" y=\"5\" z=\"6\" /></galaxy>"
                    + "</galaxies></map>");
                SpaceMgr space = new SpaceMgr();
                space.LoadMap(map);
                string screen = world.Screen.ToString();

                // The map is declared as 4 by 5, and the printed size is expected to be 5x5.
                Assert.Contains("Map: Size=5x5", screen);
                Assert.Contains("Map: No player infos found", screen);
                Assert.Equal(0, space.MapPlayerStart.X);
                // With no layers in the map, the star layers are expected to fall back to 10, 20
                // and 30.
                Assert.Contains("Created stars (lay1=10 lay2=20 lay3=30)", screen);
                // Galaxy 0 has no path tag, so it is skipped, while galaxy 1 has every tag and is
                // created with its size and position.
                Assert.Contains("Map: Galaxy 0 was not created. Missing tag(s)", screen);
                Assert.Contains("Created galaxy (size=20x20 position=4,5,6", screen);

                // Even counts of tiles are centred too: a 4 by 4 border reaches its corners.
                new BorderMgr(new Dimension2D(4, 4));
                // The game scene is made visible so that the border's nodes can be hit by the rays
                // below.
                ComObj.gameScene.Visible = true;
                foreach (Vector3D spot in new[] { new Vector3D(-140, 166, 0), new Vector3D(-166, -140, 0) })
                    Assert.NotNull(ComObj.device.SceneManager.CollisionManager.GetSceneNodeFromRay(new Line3D(spot, spot + new Vector3D(0, 0, 3)), 1, true));
            }
        }

        [Fact]
        public void SpeedIsCappedAt50AndAt100WhileTheBoosterLasts()
        {
            using (World world = new World())
            {
                world.Start(1, 0, 0);
                PlayerShip ship = ComObj.playerShip;
                // Ten steps of 20 would reach 200, but without a booster the speed stops at 50.
                for (int i = 0; i < 10; i++) ship.IncSpeed(20);
                Assert.Equal(50, ship.Speed);

                ship.Booster = 1000;
                // Each of the ten IncSpeed calls uses one booster unit, so 1000 falls to 990 while
                // the speed stops at 100.
                for (int i = 0; i < 10; i++) ship.IncSpeed(20);
                Assert.Equal(100, ship.Speed);
                Assert.Equal(990, ship.Booster);

                // One booster unit is used up by the next call, and the speed falls back to the
                // cap of 50.
                ship.Booster = 1;
                ship.IncSpeed(1);
                Assert.Equal(50, ship.Speed);
            }
        }
    }
}
