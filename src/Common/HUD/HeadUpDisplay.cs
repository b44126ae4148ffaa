/*
 * Draws the in-game head-up display: a panel image at the top left, one of three text pages chosen
 * by Monitor, an optional GAME OVER or YOU WIN banner near the screen centre, and an optional FPS
 * line. The constructor stores itself in ComObj.hud and loads its texture and fonts through
 * ComObj.device, so it must be built after Main sets the device and working directory. Draw reads
 * the player ship and the ship manager from ComObj on every call, so those must exist before the
 * game scene becomes visible.
 */
using IrrlichtNETCP;

namespace Common.HUD
{
    /// <summary>
    /// a Head Up Display class
    /// </summary>
    class HeadUpDisplay
    {
        Texture mainHUD;
        /// <summary>
        /// Index 0 is used for the panel text and FPS line, and index 1 for the win and lose
        /// banners.
        /// </summary>
        GUIFont[] font = new GUIFont[3];

        /// <summary>
        /// 0 shows the ship status, 1 the mission, and 2 the position; any other value draws the
        /// panel with no page text.
        /// </summary>
        int monitor = 0;        // this variable controls the HUD display
        bool showFPS = false;   // this is true, if fps should be drawn
        bool showWin = false;   // if you won?
        bool showLose = false;  // if you loose?

        public HeadUpDisplay()
        {
            Common.ComObj.hud = this;
            
            mainHUD = Common.ComObj.device.VideoDriver.GetTexture("gfx/HUD/HUD0.png");

            font[2] = Common.ComObj.device.GUIEnvironment.GetFont("gfx/fonts/font2.xml");
            font[1] = Common.ComObj.device.GUIEnvironment.GetFont("gfx/fonts/font1.xml");
            font[0] = Common.ComObj.device.GUIEnvironment.GetFont("gfx/fonts/font0.xml");
        }
        /// <summary>
        /// draws the HUD, status and, fps
        /// </summary>
        /// <param name="FPS">actual fps count</param>
        public void Draw(int FPS)
        {
            // Draws nothing while the game scene is hidden, for example while the menu is shown.
            if (ComObj.gameScene.Visible)
            {
                // Copies the 274x371 region at the texture's origin to (0,10), using the texture's
                // alpha channel.
                Common.ComObj.device.VideoDriver.Draw2DImage(mainHUD, new Position2D(0, 10), new Rect(0, 0, 274, 371), Color.White, true);
                switch (monitor)
                {
                    case 0:
                        font[0].Draw("STATUS:", new Position2D(48, 107), Color.Red, false, false);
                        font[0].Draw("HP: " + ComObj.playerShip.HealthPoints.ToString(), new Position2D(37, 167), Color.Green, false, false);
                        font[0].Draw("SHIELD: " + ComObj.playerShip.Shield.ToString(), new Position2D(37, 187), Color.Green, false, false);
                        font[0].Draw("BOOSTER: " + ComObj.playerShip.Booster.ToString(), new Position2D(37, 207), Color.Green, false, false);
                        // Shows damage, speed and cooldown of the first laser gun, separated by
                        // slashes; these are the values the laser power-ups change.
                        font[0].Draw("LASER GUN: " + ComObj.playerShip.laserGun[0].Damage.ToString() + "/" + ComObj.playerShip.laserGun[0].Speed.ToString() + "/" + ComObj.playerShip.laserGun[0].CoolDown.ToString(), new Position2D(37, 227), Color.Green, false, false);
                        font[0].Draw("MISSILES: " + ComObj.playerShip.GotMissiles.ToString(), new Position2D(37, 247), Color.Green, false, false);
                        break;
                    case 1:
                        font[0].Draw("MISSION:", new Position2D(48, 107), Color.Red, false, false);
                        font[0].Draw("YOU MUST DISTROY", new Position2D(37, 167), Color.Green, false, false);
                        font[0].Draw("ALL ENEMIES!", new Position2D(37, 187), Color.Green, false, false);
                        font[0].Draw("ENEMIES LEFT: " + ComObj.shipMgr.Enemies, new Position2D(47, 227), Color.Green, false, false);
                        break;
                    case 2:
                        font[0].Draw("POSITION:", new Position2D(48, 107), Color.Red, false, false);
                        font[0].Draw("COORDINATES:", new Position2D(37, 167), Color.Green, false, false);
                        font[0].Draw("X: " + ComObj.playerShip.Position.X, new Position2D(47, 187), Color.Green, false, false);
                        font[0].Draw("Y: " + ComObj.playerShip.Position.Y, new Position2D(47, 207), Color.Green, false, false);
                        break;
                }

                // win or lose information

                if (showLose)
                {
                    // Lose takes precedence when both flags are set; on an 800x600 screen the text
                    // starts at (400 - 200, 300 - 20) = (200, 280).
                    font[1].Draw("GAME OVER", new Position2D(ComObj.device.VideoDriver.ScreenSize.Width / 2 - 200, ComObj.device.VideoDriver.ScreenSize.Height / 2 - 20), new Color(150, 100, 100, 255), false, false);
                }
                else if (showWin)
                {
                    // Starts 150 pixels left of centre, so on 800x600 at (250, 280).
                    font[1].Draw("YOU WIN", new Position2D(ComObj.device.VideoDriver.ScreenSize.Width / 2 - 150, ComObj.device.VideoDriver.ScreenSize.Height / 2 - 20), new Color(150, 100, 100, 255), false, false);
                }

                //fps support

                if (showFPS)
                {
                    font[0].Draw("FPS: " + FPS.ToString(), new Position2D(37, 390), new Color(255, 255, 255, 255), false, false);
                }
            }
        }

        public int Monitor
        {
            get { return monitor; } set { monitor = value; }
        }

        public bool ShowWin
        {
            get { return showWin; } set { showWin = value; }
        }

        public bool ShowLose
        {
            get { return showLose; } set { showLose = value; }
        }

        public bool ShowFPS
        {
            get { return showFPS; } set { showFPS = value; }
        }
    }
}
