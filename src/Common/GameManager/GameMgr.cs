/*
 * Builds and runs a level of the game. StartLvl replaces the old game scene node with a fresh one,
 * creates the managers, loads a map and places the player ship, asteroids, enemy base stations and
 * power-ups for level 1 or 2. It then calls SwitchSceneToGame, which moves input, camera and
 * visibility from the menu to the game scene. DrawGame is the per-frame step while a level runs,
 * and Win and Lose end the run. All shared state goes through the static ComObj holder, which this
 * class registers itself in and reads its collaborators from.
 */
using Common.PowerUps;
using Common.Input;
using Common.HUD;
using Ships;
using Space;

using IrrlichtNETCP;

namespace Common.GameManager
{
    internal class GameMgr
    {

        #region attributes

        /// <summary>
        /// Level last built by StartLvl; it stays 0 until a level is built and keeps its value
        /// after Win or Lose.
        /// </summary>
        private int levelNow;

        /// <summary>
        /// True from the end of a level build until Win or Lose; while it is true, StartLvl skips
        /// the build and only switches back to the game scene.
        /// </summary>
        private bool gameRun = false;

        /// <summary>
        /// Read from the device's active camera when the object is constructed, so the device and
        /// its camera must exist before a GameMgr is created; the same camera node is reused for
        /// every level.
        /// </summary>
        private CameraSceneNode camera = ComObj.device.SceneManager.ActiveCamera;

        #endregion

        #region constructors

        public GameMgr()
        {
            // Registers this instance in ComObj, where the rest of the game finds it; constructing
            // a second GameMgr replaces the first there.
            ComObj.gameMgr = this;
        }

        #endregion

        #region properties

        public bool GameRun
        {
            get { return gameRun; }
        }

        #endregion

        #region methodes

        /// <summary>
        /// Only levels 1 and 2 are built here. Any other number still clears the scene and creates
        /// the managers, but it loads no map, leaves gameRun false and still calls
        /// SwitchSceneToGame.
        /// </summary>
        public void StartLvl(int level)
        {
            #region levels

            if (gameRun == false)
            {
                #region cleanup game-scene

                // If the old scene cannot be cleared, for example because none has been created
                // yet, the exception is swallowed and setup continues.
                try
                {
                    ComObj.gameScene.RemoveAll();
                }
                catch
                {
                    // is already cleaned or is never been called, so continue...
                }

                // A fresh empty node under the root holds everything of the new level, so the next
                // build can clear the level with one RemoveAll; Surface and the other node classes
                // attach to ComObj.gameScene, so this must run before anything is spawned.
                ComObj.gameScene = ComObj.device.SceneManager.AddEmptySceneNode(ComObj.device.SceneManager.RootSceneNode, 0);

                #endregion //cleanup gamescene

                #region start management-objects

                // New managers are created on every build; SwitchSceneToGame and DrawGame reach
                // the input manager, ship manager and player ship through ComObj, not through
                // these locals.
                ShipMgr shipMgr = new ShipMgr();
                GameInputMgr gameInputMgr = new GameInputMgr();
                HeadUpDisplay hud = new HeadUpDisplay();
                SpaceMgr spaceMgr = new SpaceMgr();
                PowerUpMgr powerUpMgr = null;
                PlayerShip playerShip = null;

                #endregion //start management-objects

                switch (level)
                {
                    #region level1
                    case 1: // ********************************************************************level1

                        spaceMgr.LoadMap("maps/map0.xml");

                        powerUpMgr = new PowerUpMgr(60000, 3);                                        
                        
                        #region spawn playership
                        // The player ship starts at the point the loaded map gives, so LoadMap
                        // must run first.
                        playerShip = shipMgr.CreatePlayerShip(spaceMgr.MapPlayerStart, 100, 100);
                        #endregion //spawn playership

                        #region set background obstacles

                        Surface BGObs0 = new Surface(new Dimension2Df(36, 30), 1, "gfx/environment/asteroid0.png",
                            new Vector3D(0, -30, 2), "border");

                        #endregion //set background obstacles

                        #region spawn enemy base stations

                        #region position0

                        // Ten stations in three groups: three near y 130 to 160, four at the
                        // corners of a 600 by 600 square, and three near y -400 to -430 with
                        // larger values; the returned references are only held in one reused
                        // variable.
                        EnemyBaseStation eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(0, 130, 0), 100, 10);
                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(-20, 160, 0), 100, 10);
                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(20, 160, 0), 100, 10);

                        #endregion //position0

                        #region position1

                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(-300, -300, 0), 100, 50);
                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(-300, 300, 0), 100, 50);
                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(300, 300, 0), 100, 50);
                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(300, -300, 0), 100, 50);

                        #endregion //position1

                        #region position2

                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(0, -400, 0), 150, 100);
                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(-20, -430, 0), 150, 100);
                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(20, -430, 0), 150, 100);

                        #endregion //position2

                        #endregion //spawn enemy base stations

                        #region create powerups

                        // y runs from 1 to 3, so this places a 3 by 3 grid of laser upgrades at x
                        // -10, 0 and 10 and y 10, 20 and 30, with one type per column.
                        for (int y = 1; y <= 3; y++)
                        {
                            powerUpMgr.CreatePowerUp(new Vector3D(-10, y * 10, 2), PowerUpType.LaserGunDamage);
                            powerUpMgr.CreatePowerUp(new Vector3D(0, y * 10, 2), PowerUpType.LaserGunSpeed);
                            powerUpMgr.CreatePowerUp(new Vector3D(10, y * 10, 2), PowerUpType.LaserGunCoolDown);
                        }

                        // Four more power-ups go on the y 0 row; with the grid, level 1 starts
                        // with 13 power-ups.
                        powerUpMgr.CreatePowerUp(new Vector3D(-10, 0, 2), PowerUpType.HP);
                        powerUpMgr.CreatePowerUp(new Vector3D(-20, 0, 2), PowerUpType.Shield);
                        powerUpMgr.CreatePowerUp(new Vector3D(10, 0, 2), PowerUpType.Missiles);
                        powerUpMgr.CreatePowerUp(new Vector3D(20, 0, 2), PowerUpType.Booster);

                        // The ranges split 1 to 100 between six types, so HP covers 30 values and
                        // Shield 10; Booster gets no range here.
                        powerUpMgr.SetSingleChance(PowerUpType.HP, 1, 30);
                        powerUpMgr.SetSingleChance(PowerUpType.Shield, 31, 40);
                        powerUpMgr.SetSingleChance(PowerUpType.Missiles, 41, 50);
                        powerUpMgr.SetSingleChance(PowerUpType.LaserGunCoolDown, 51, 80);
                        powerUpMgr.SetSingleChance(PowerUpType.LaserGunDamage, 81, 90);
                        powerUpMgr.SetSingleChance(PowerUpType.LaserGunSpeed, 91, 100);

                        #endregion // powerups

                        // Set only after the level is fully built; once gameRun is true, later
                        // StartLvl calls skip the build until Win or Lose.
                        levelNow = level; 
                        gameRun = true;

                        break;

                    #endregion //level1

                    #region level2
                    case 2: // level2

                        spaceMgr.LoadMap("maps/map1.xml");

                        powerUpMgr = new PowerUpMgr(60000, 2);                                        
                        
                        #region spawn playership
                        playerShip = shipMgr.CreatePlayerShip(spaceMgr.MapPlayerStart, 100, 100);
                        #endregion //spawn playership

                        #region set background obstacles

                        // One variable is reused for all nine asteroids; each Surface attaches its
                        // node to the game scene in its constructor, so overwriting the reference
                        // leaves the earlier asteroid in place.
                        Surface BGObs1 = null;

                        BGObs1 = new Surface(new Dimension2Df(25, 30), 1, "gfx/environment/asteroid1.png",
                            new Vector3D(-25, -550, 2), "border");
                        BGObs1 = new Surface(new Dimension2Df(46, 40), 1, "gfx/environment/asteroid0.png",
                            new Vector3D(20, -480, 2), "border");
                        BGObs1 = new Surface(new Dimension2Df(15, 15), 1, "gfx/environment/asteroid3.png",
                            new Vector3D(-15, -420, 2), "border");
                        BGObs1 = new Surface(new Dimension2Df(25, 40), 1, "gfx/environment/asteroid6.png",
                            new Vector3D(-25, -360, 2), "border");
                        BGObs1 = new Surface(new Dimension2Df(15, 25), 1, "gfx/environment/asteroid5.png",
                            new Vector3D(20, -350, 2), "border");
                        BGObs1 = new Surface(new Dimension2Df(40, 30), 1, "gfx/environment/asteroid2.png",
                            new Vector3D(0, -100, 2), "border");
                        BGObs1 = new Surface(new Dimension2Df(25, 30), 1, "gfx/environment/asteroid1.png",
                            new Vector3D(20, 100, 2), "border");
                        BGObs1 = new Surface(new Dimension2Df(26, 20), 1, "gfx/environment/asteroid0.png",
                            new Vector3D(-15, 130, 2), "border");
                        BGObs1 = new Surface(new Dimension2Df(25, 25), 1, "gfx/environment/asteroid3.png",
                            new Vector3D(10, 190, 2), "border");

                        #endregion //set background obstacles

                        #region spawn enemy base stations

                        // eBS0 was declared in the level 1 section; all switch sections share one
                        // scope in C#, so it is reused here. Eleven stations line the map from y
                        // -430 to 600.
                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(15, -430, 0), 100, 20);
                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(-20, -400, 0), 100, 20);
                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(-25, -130, 0), 100, 20);
                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(25, -130, 0), 100, 20);
                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(0, -160, 0), 100, 20);
                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(-20, 90, 0), 100, 20);
                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(25, 140, 0), 100, 20);
                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(-15, 240, 0), 100, 20);
                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(0, 530, 0), 100, 20);
                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(-25, 600, 0), 100, 20);
                        eBS0 = shipMgr.CreateEnemyBaseStation(new Vector3D(25, 600, 0), 100, 20);

                        #endregion //spawn enemy base stations

                        #region create powerups

                        // Level 2 places only two missile pickups, one at the origin and one at y
                        // -600; the chance ranges below match level 1.
                        powerUpMgr.CreatePowerUp(new Vector3D(0, 0, 2), PowerUpType.Missiles);
                        powerUpMgr.CreatePowerUp(new Vector3D(0, -600, 2), PowerUpType.Missiles);

                        powerUpMgr.SetSingleChance(PowerUpType.HP, 1, 30);
                        powerUpMgr.SetSingleChance(PowerUpType.Shield, 31, 40);
                        powerUpMgr.SetSingleChance(PowerUpType.Missiles, 41, 50);
                        powerUpMgr.SetSingleChance(PowerUpType.LaserGunCoolDown, 51, 80);
                        powerUpMgr.SetSingleChance(PowerUpType.LaserGunDamage, 81, 90);
                        powerUpMgr.SetSingleChance(PowerUpType.LaserGunSpeed, 91, 100);

                        #endregion //create powerups

                        levelNow = level; 
                        gameRun = true;

                        break;

                    #endregion //level2
                }
            }

            #endregion //levels

            // This also runs when the build was skipped because a level is already running, which
            // resumes the current game.
            SwitchSceneToGame();
        }

        public int LevelNow
        {
            get { return levelNow; }
        }

        /// <summary>
        /// Stops the run so that the next StartLvl builds a new level, and asks the HUD to show the
        /// win message.
        /// </summary>
        public void Win()
        {
            gameRun = false;
            ComObj.hud.ShowWin = true;
            // show you win!
        }

        /// <summary>
        /// Stops the run the same way Win does, but raises the HUD's lose flag instead.
        /// </summary>
        public void Lose()
        {
            gameRun = false;
            ComObj.hud.ShowLose = true;
            // show you lose!
        }

        /// <summary>
        /// Reads ComObj.gameInputMgr and ComObj.playerShip, so both must be set before the call, as
        /// they are after StartLvl has built a level.
        /// </summary>
        public void SwitchSceneToGame()
        {
            // Removes all animators from the shared camera, so only the positions set here and in
            // DrawGame move it.
            camera.RemoveAnimators();

            //change input
            ComObj.device.OnEvent -= new OnEventDelegate(ComObj.menuInputMgr.OnEvent);
            // Removing with a new delegate instance works because delegates compare by target and
            // method; the game handler is added once per call.
            ComObj.device.OnEvent += new OnEventDelegate(ComObj.gameInputMgr.OnEvent);

            // set camera position and focus on player
            camera.Target = ComObj.playerShip.Position;
            // The camera sits 50 units behind the player on -Z, looking at it.
            camera.Position = camera.Target + new Vector3D(0, 0, -50);
            camera.Parent = ComObj.gameScene;

            #region switch scenes

            // Only visibility changes here; the menu scene stays in the scene graph.
            ComObj.menuScene.Visible = false;
            ComObj.gameScene.Visible = true;
            
            #endregion //switch scenes
        }

        /// <summary>
        /// Per-frame step while a level runs, passing the frame rate to the parts that take it.
        /// Input is read first, so the camera, ships, effects and HUD in this frame use the
        /// player's updated state, and the HUD is drawn last.
        /// </summary>
        public void DrawGame(int FPS)
        {
            ComObj.gameInputMgr.Update(FPS);

            // Follows the player in X and Y at a fixed Z of -50, unlike SwitchSceneToGame, whose
            // offset is relative to the player's Z.
            camera.Position = new Vector3D(ComObj.playerShip.Position.X, ComObj.playerShip.Position.Y, -50);
            camera.Target = ComObj.playerShip.Position;

            ComObj.shipMgr.Update(FPS);
            ComObj.powerUpMgr.CollisionUpdate();

            // Dust and stars are moved around the player's current position; StarMgr.Update
            // relocates stars that fall outside their layer's field.
            ComObj.dustMgr.Update(ComObj.playerShip.FlightDirection, ComObj.playerShip.Speed, ComObj.playerShip.Position);
            ComObj.starMgr.Update(ComObj.playerShip.Position);
            ComObj.hud.Draw(FPS);
        }

        #endregion

    }
}
