using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Common;
using Common.Menu;
using IrrlichtNETCP;
using Xunit;

// The game's ComObj is shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Abyss.Tests
{
    /// <summary>Standard input that hands out the lines typed so far, and blocks for more until End.</summary>
    internal class KeyInput : TextReader
    {
        private readonly BlockingCollection<string> lines = new BlockingCollection<string>();

        public void Type(params string[] keys)
        {
            foreach (string key in keys) lines.Add(key);
        }

        public void End() { lines.CompleteAdding(); }

        public override string ReadLine()
        {
            string line;
            return lines.TryTake(out line, -1) ? line : null;
        }
    }

    /// <summary>Standard output, readable while the game writes to it.</summary>
    internal class Screen : TextWriter
    {
        private readonly StringBuilder text = new StringBuilder();

        public override Encoding Encoding { get { return Encoding.UTF8; } }

        public override void Write(char value) { lock (text) text.Append(value); }

        public override void Write(string value) { lock (text) text.Append(value); }

        public override string ToString() { lock (text) return text.ToString(); }
    }

    /// <summary>The game's objects joined as Main joins them, with frames run by the test.</summary>
    internal class World : IDisposable
    {
        public static readonly string Root = FindRoot();
        public readonly KeyInput Keys = new KeyInput();
        public readonly Screen Screen = new Screen();

        public World(int debugLvl = 0)
        {
            Directory.SetCurrentDirectory(Root);
            Console.SetOut(Screen);
            Console.SetIn(Keys);
            ComObj.device = new IrrlichtDevice(DriverType.NULL, new Dimension2D(800, 600), 32, false, true, false, true);
            ComObj.device.FileSystem.WorkingDirectory = "./data";
            ComObj.gameScene = ComObj.device.SceneManager.AddEmptySceneNode(ComObj.device.SceneManager.RootSceneNode, 0);
            ComObj.menuScene = ComObj.device.SceneManager.AddEmptySceneNode(ComObj.device.SceneManager.RootSceneNode, 0);
            new Common.Debug(debugLvl);
            new MainMenu();
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "data"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        /// <summary>One pass of Main's cycle, at 60 FPS of game time.</summary>
        public void Frame()
        {
            ComObj.device.Run();
            ComObj.timerEvents.RunQueued();
            ComObj.device.VideoDriver.BeginScene(true, true, new Color(255, 0, 0, 0));
            ComObj.device.SceneManager.DrawAll();
            if (ComObj.menuScene.Visible)
                ComObj.mainMenu.DrawMenu();
            else
                ComObj.gameMgr.DrawGame(60);
            ComObj.device.VideoDriver.EndScene();
        }

        /// <summary>Runs frames until done holds, for 10 seconds at most.</summary>
        public void RunUntil(Func<bool> done)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!done() && clock.ElapsedMilliseconds < 10000)
            {
                Frame();
                Thread.Sleep(1);
            }
            Assert.True(done());
        }

        /// <summary>Starts a level from the menu and places the player.</summary>
        public void Start(int level, float x, float y, float rotation = 0)
        {
            ComObj.gameMgr.StartLvl(level);
            ComObj.playerShip.Position = new Vector3D(x, y, 0);
            ComObj.playerShip.Rotation = new Vector3D(0, 0, rotation);
        }

        /// <summary>The visible ship whose node lies at x, y.</summary>
        public Ships.Ship ShipAt(float x, float y)
        {
            Line3D ray = new Line3D(new Vector3D(x, y, -1), new Vector3D(x, y, 1));
            return ComObj.shipMgr.GetShipByNode(ComObj.device.SceneManager.CollisionManager.GetSceneNodeFromRay(ray, 6, true));
        }

        /// <summary>The lines of the last frame printed.</summary>
        public string LastFrame()
        {
            string text = Screen.ToString().TrimEnd('\n');
            int end = text.LastIndexOf("\n\n");
            return end < 0 ? text : text.Substring(end + 2);
        }

        public void Dispose()
        {
            Keys.End();
            ComObj.device.Close();
            Directory.SetCurrentDirectory(Root);
        }
    }
}
