/*
 * Entry point of the game: picks a video driver and screen mode, creates the Irrlicht device,
 * fades out a loading screen, then runs the frame loop until the window closes. With "-dev" the
 * driver and resolution come from console prompts; otherwise they come from config.xml in the
 * user's application-data folder, with defaults for missing entries. The device and the two root
 * scene nodes are stored in ComObj before the debugger and menu are built, so those objects can
 * reach them. The fade is driven by a 30 ms System.Timers timer whose handler changes two volatile
 * fields that the loading loop polls.
 */
using System;
using IrrlichtNETCP;
using Common;
using System.Xml;
using Common.Menu;
using System.Windows;
using Space;
using System.Timers;

namespace Abyss
{   
    class AbyssGame
    {
        // Set by the fade timer's thread and read by the main thread
        static volatile bool showMainMenu = false;
        /// <summary>
        /// Fade opacity for the loading image, lowered by 5 per 30 ms tick: 255 / 5 = 51 ticks, so
        /// the fade lasts about 1.5 seconds before showMainMenu flips.
        /// </summary>
        static volatile int alpha = 255;

        /// <summary>
        /// Recognised arguments are "-dev" (console prompts for driver and resolution) and "-d N"
        /// (debug level handed to Debug); for example "-dev -d 3" prompts and prints messages up to
        /// level 3.
        /// </summary>
        static void Main(string[] args)
        {

            int i;

            bool isDev = false;
            int devLvl = 0;

            // The value after "-d" is visited again by this loop, but it matches no case, so it is
            // ignored.
            for (i = 0; i <= args.Length - 1; i++)
            {
                switch (args[i])
                {
                    case "-dev":
                        isDev = true;
                        break;
                    case "-d":
                        // Reads the next argument; without one, or with one that is no number,
                        // the level stays 0.
                        if (i + 1 < args.Length) int.TryParse(args[i+1], out devLvl);
                        break;                   
                }
            }

            // create device
           
            DriverType driverType = DriverType.DIRECT3D9;
            // Stays null only on the prompt paths that return early; every other path assigns it.
            IrrlichtDevice device = null;

            if (isDev)
            {
                // Any answer other than 1 to 6 leaves Main at once, before any device exists.
                System.Console.WriteLine("Please select the driver:\n(1) Direct3D 9.0c\n(2) Direct3D 8.1\n(3) OpenGL 1.5\n(4) Software Renderer\n(5) Apfelbaum Software Renderer\n(6) Null Device\n(Other key) exit");
                switch (System.Console.ReadLine())
                {
                    case "1":
                        driverType = DriverType.DIRECT3D9;
                        break;
                    case "2":
                        driverType = DriverType.DIRECT3D8;
                        break;
                    case "3":
                        driverType = DriverType.OPENGL;
                        break;
                    case "4":
                        driverType = DriverType.SOFTWARE;
                        break;
                    case "5":
                        driverType = DriverType.BURNINGSVIDEO;
                        break;
                    case "6":
                        driverType = DriverType.NULL;
                        break;
                    default:
                        return;
                }

                
                // The fourth IrrlichtDevice argument is the fullscreen flag, as the window-mode
                // choices below pass false and the fullscreen ones pass true; the desktop-size
                // choice is the only one that calls DesktopSize.
                System.Console.WriteLine("\n\nPlease select the resulution:\n(1) Desktop resulution (Fullscreen)\n(2) 640x480 Window mode\n(3) 800x600 Window mode\n(4) 800x600 Fullscreen\n(5) 1024x768 Fullscreen\n(otherKey) exit");
                switch (System.Console.ReadLine())
                {
                    case "1":
                        device = new IrrlichtDevice(driverType, DesktopSize(), 32, true, true, true, true);
                        break;
                    case "2":
                        device = new IrrlichtDevice(driverType, new Dimension2D(640,480), 32, false, true, true, true);    
                        break;
                    case "3":
                        device = new IrrlichtDevice(driverType, new Dimension2D(800,600), 32, false, true, true, true);
                        break;
                    case "4":
                        device = new IrrlichtDevice(driverType, new Dimension2D(800,600), 32, true, true, true, true);
                        break;
                    case "5":
                        device = new IrrlichtDevice(driverType, new Dimension2D(1024, 768), 32, true, true, true, true);
                        break;
                    default:
                        return;
                }                
            }
            
            else
            {
                // Defaults when the config lacks an entry: fullscreen, 800x600 and Direct3D 9.
                bool windowMode = false, music = false, effects = false;

                Dimension2D resolution = new Dimension2D(800, 600);

                // read config file

                XmlDocument configDoc = new XmlDocument();

                // The file must exist and be well-formed XML, because XmlDocument.Load throws
                // otherwise and nothing here catches it.
                configDoc.Load(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Abyss\\config.xml");

                XmlElement configRoot = configDoc.DocumentElement;

                if (configRoot != null)
                {
                    // display

                    configRoot = configRoot["display"];

                    if (configRoot != null)
                    {
                        XmlElement display = configRoot;

                        // windowmode

                        configRoot = configRoot["windowmode"];

                        if (configRoot != null)
                        {
                            // Only the exact text "True" turns a flag on; "true" or "1" leave it
                            // false.
                            if (configRoot.InnerText == "True") windowMode = true;
                        }

                        // resolution

                        configRoot = display["resolution"];

                        if (configRoot != null)
                        {
                            // A resolution element must carry both x and y attributes with integer
                            // text, or the lookup or Convert.ToInt32 throws.
                            resolution = new Dimension2D(Convert.ToInt32(configRoot.Attributes["x"].InnerText), Convert.ToInt32(configRoot.Attributes["y"].InnerText));
                        }
                    }

                    // videodriver

                    configRoot = configDoc.DocumentElement["videodriver"];

                    if (configRoot != null)
                    {
                        configRoot = configRoot["driver"];

                        if (configRoot != null)
                        {
                            // Config codes run 0 to 4 and differ from the console menu's 1 to 6;
                            // there is no code for the null device, and an unknown value keeps
                            // Direct3D 9.
                            switch (configRoot.InnerText)
                            {
                                case "0":
                                    driverType = DriverType.DIRECT3D9;
                                    break;
                                case "1":
                                    driverType = DriverType.DIRECT3D8;
                                    break;
                                case "2":
                                    driverType = DriverType.OPENGL;
                                    break;
                                case "3":
                                    driverType = DriverType.SOFTWARE;
                                    break;
                                case "4":
                                    driverType = DriverType.BURNINGSVIDEO;
                                    break;
                            }
                        }
                    }

                    // audio

                    configRoot = configDoc.DocumentElement["audio"];

                    if (configRoot != null)
                    {
                        XmlElement audio = configRoot;

                        // music

                        configRoot = configRoot["music"];

                        if (configRoot != null)
                        {
                            if (configRoot.InnerText == "True") music = true;
                        }

                        // effects

                        configRoot = audio["effects"];

                        if (configRoot != null)
                        {
                            if (configRoot.InnerText == "True") effects = true;
                        }
                    }
                }

                //set device with parameters from config file

                device = new IrrlichtDevice(driverType, resolution, 32, !windowMode, true, true, true);               
            }

            // Texture and font paths used later, such as "gfx/menu/...", are resolved against this
            // folder.
            device.FileSystem.WorkingDirectory = "./data";

            if (device == null)
            {
                System.Console.WriteLine("Device creation failed.");
            }
           
            else
            {

                VideoDriver driver = device.VideoDriver;          

                // draw loading screen

                Texture loadingScreen = driver.GetTexture("gfx/menu/loading-screen0.jpg");

                SceneManager sceneManager = device.SceneManager;            

                // One frame of the loading screen is drawn before the scene nodes, menu and
                // debugger are built, so something shows during that setup.
                if (device.Run())
                {
                    if (device.WindowActive)
                    {                        
                        driver.BeginScene(true, true, new Color(255, 0, 0, 0));
                        // Centres the image: on an 800-pixel-wide screen a 512-pixel-wide image is
                        // placed at x = 400 - 256 = 144, and the same is done for height.
                        driver.Draw2DImage(loadingScreen, new Position2D((int)((float)driver.ScreenSize.Width / 2 - loadingScreen.OriginalSize.Width / 2), (int)((float)driver.ScreenSize.Height / 2 - loadingScreen.OriginalSize.Height / 2)));
                        driver.EndScene();
                        
                        
                    }
                }

                // setup scene nodes

                Common.ComObj.device = device;
                // Two empty children of the root node; the frame loop draws the menu while
                // menuScene is visible and the game otherwise.
                Common.ComObj.gameScene = sceneManager.AddEmptySceneNode(sceneManager.RootSceneNode, 0);
                Common.ComObj.menuScene = sceneManager.AddEmptySceneNode(sceneManager.RootSceneNode, 0);                
                
                // setup debugger

                Common.Debug debugger = new Debug(devLvl);

                // setup menu

                MainMenu mainMenu = new MainMenu();

                // hide cursor

                device.CursorControl.Visible = false;

                // setup timer for interference

                Timer interferenceTimer = new Timer(30);
                // The handler runs on a thread-pool thread, since no SynchronizingObject is set,
                // which is why alpha and showMainMenu are volatile.
                interferenceTimer.Elapsed += new ElapsedEventHandler(OnTimerEvent);
                interferenceTimer.Enabled = true;

                // show loading screen while interference

                while (showMainMenu != true)
                {
                    if (device.Run())
                    {
                        if (device.WindowActive)
                        {
                            driver.BeginScene(true, true, new Color(255, 0, 0, 0));
                            // The first Color component is alpha, so the image's opacity follows
                            // the shared alpha field.
                            driver.Draw2DImage(loadingScreen, new Position2D((int)((float)driver.ScreenSize.Width / 2 - loadingScreen.OriginalSize.Width / 2), (int)((float)driver.ScreenSize.Height / 2 - loadingScreen.OriginalSize.Height / 2)), new Color(alpha,255,255,255), false);
                            driver.EndScene();                            
                        }
                    }
                }

                // kill timer

                driver.BeginScene(true, true, new Color(255, 0, 0, 0));
                driver.EndScene();

                // The timer is switched off before the loop, so the fade handler stops running.
                interferenceTimer.Enabled = false;
                interferenceTimer = null;
                
                
                // Starting at -1 makes the first measured FPS differ, so the caption is set on the
                // first active frame; FPS starts at 1 for the first DrawGame call.
                int lastFPS = -1;
                int FPS = 1;
                             
                // main cycle
                
                while (device.Run())
                {
                    // the timers' events run here, between frames
                    Common.ComObj.timerEvents.RunQueued();

                    // While the window is inactive, nothing is drawn but queued timer events still
                    // run each pass.
                    if (device.WindowActive)
                    {
                        device.VideoDriver.BeginScene(true, true, new Color(255, 0, 0, 0));

                        sceneManager.DrawAll();

                        // draw menu or game

                        if (Common.ComObj.menuScene.Visible)
                        {
                            mainMenu.DrawMenu();
                        }
                        else
                        {
                            // ComObj.gameMgr must be set by the time the menu scene is hidden,
                            // since it is read here without a check.
                            Common.ComObj.gameMgr.DrawGame(FPS);
                        }
                        
                        driver.EndScene();

                        FPS = device.VideoDriver.FPS;

                        // The caption is only rewritten when the frame rate changes, not on every
                        // frame.
                        if (lastFPS != FPS)
                        {
                            device.WindowCaption = "ABYSS - FPS: " + FPS;                            
                            
                            lastFPS = FPS;
                        }
                    }
                }

                // Reached once device.Run returns false, for example when the window is closed.
                device.Dispose();
            }

        }

        /// <summary>
        /// The desktop size, read through WPF SystemParameters. Kept out of Main, since a runtime
        /// without WPF refuses every method that names it.
        /// </summary>
        static private Dimension2D DesktopSize()
        {
            return new Dimension2D((int)SystemParameters.PrimaryScreenWidth, (int)SystemParameters.PrimaryScreenHeight);
        }

        static private void OnTimerEvent(Object source, ElapsedEventArgs e)
        {
            // Runs on a timer thread; alpha stops at zero, where the menu is shown.
            alpha = Math.Max(alpha - 5, 0);
            if (alpha <= 0) showMainMenu = true;
        }
    }
}
