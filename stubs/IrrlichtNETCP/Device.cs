// Stand-in for the Irrlicht engine's .NET wrapper (IrrlichtNETCP): the device, its window and its input.
// Nothing is shown in a window: keys are read from standard input, a line each (a KeyCode name is
// pressed and then released, +Name presses and holds, -Name releases), and the caption is printed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace IrrlichtNETCP
{
    public enum DriverType { NULL, SOFTWARE, BURNINGSVIDEO, DIRECT3D8, DIRECT3D9, OPENGL }

    public enum EventType { KeyInput }

    /// <summary>Windows virtual-key values.</summary>
    public enum KeyCode
    {
        Tab = 0x09, Return = 0x0D, ControlKey = 0x11, EscapeKey = 0x1B, SpaceKey = 0x20,
        LeftKey = 0x25, UpKey = 0x26, RightKey = 0x27, DownKey = 0x28, F = 0x46
    }

    public class Event
    {
        public EventType Type { get; internal set; }
        public KeyCode KeyCode { get; internal set; }
        public bool KeyPressedDown { get; internal set; }
    }

    public delegate bool OnEventDelegate(Event e);

    public class FileSystem
    {
        /// <summary>Changes the process's current directory.</summary>
        public string WorkingDirectory
        {
            get { return Directory.GetCurrentDirectory(); }
            set { Directory.SetCurrentDirectory(value); }
        }
    }

    public class CursorControl
    {
        public bool Visible { get; set; }
    }

    public class IrrlichtDevice : IDisposable
    {
        private readonly Queue<Event> events = new Queue<Event>();
        private bool endOfInput, closed;
        private string caption;
        internal readonly Stopwatch Clock = Stopwatch.StartNew();

        public event OnEventDelegate OnEvent;

        /// <summary>
        /// The driver type, bits, fullscreen, stencil and anti-alias arguments are ignored here,
        /// whereas Irrlicht uses them to open its window. Only the size and vsync reach the video
        /// driver.
        /// </summary>
        public IrrlichtDevice(DriverType driver, Dimension2D size, int bits, bool fullscreen, bool stencil, bool vsync, bool antiAlias)
        {
            VideoDriver = new VideoDriver(size, vsync);
            SceneManager = new SceneManager(this);
            FileSystem = new FileSystem();
            CursorControl = new CursorControl();
            GUIEnvironment = new GUIEnvironment(VideoDriver);
            TextReader input = Console.In;
            new Thread(() => ReadKeys(input)) { IsBackground = true }.Start();
        }

        public VideoDriver VideoDriver { get; private set; }
        public SceneManager SceneManager { get; private set; }
        public FileSystem FileSystem { get; private set; }
        public CursorControl CursorControl { get; private set; }
        public GUIEnvironment GUIEnvironment { get; private set; }
        public string Version { get { return "IrrlichtNETCP stand-in 1.0"; } }

        public bool WindowActive { get { return !closed; } }

        public string WindowCaption
        {
            get { return caption; }
            set
            {
                if (value != caption) Console.WriteLine(value);
                caption = value;
            }
        }

        private void ReadKeys(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                bool? down = line.StartsWith("+") ? true : line.StartsWith("-") ? (bool?)false : null;
                KeyCode code;
                if (!Enum.TryParse(down == null ? line : line.Substring(1), true, out code) || !Enum.IsDefined(typeof(KeyCode), code))
                    continue;
                lock (events)
                {
                    if (down != false) events.Enqueue(new Event { Type = EventType.KeyInput, KeyCode = code, KeyPressedDown = true });
                    if (down != true) events.Enqueue(new Event { Type = EventType.KeyInput, KeyCode = code, KeyPressedDown = false });
                }
            }
            lock (events) endOfInput = true;
        }

        /// <summary>Hands at most one queued event to OnEvent; false once closed.</summary>
        public bool Run()
        {
            // Irrlicht's Run handles every pending window message in one call. This one gives
            // OnEvent at most one key event, so a burst of typed keys is spread over as many
            // frames.
            Event next = null;
            lock (events)
            {
                if (events.Count == 0 && endOfInput) closed = true;
                else if (events.Count > 0 && OnEvent != null) next = events.Dequeue();
            }
            if (next != null) OnEvent(next);
            return !closed;
        }

        public void Close()
        {
            closed = true;
        }

        public void Dispose()
        {
            closed = true;
        }
    }
}
