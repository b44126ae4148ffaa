// Stand-in for the Irrlicht engine's .NET wrapper (IrrlichtNETCP): the video driver, textures and fonts.
// Nothing is drawn. The text that fonts draw in a frame is that frame's screen: EndScene prints its
// lines, followed by an empty line, whenever they differ from the last frame printed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace IrrlichtNETCP
{
    public enum MaterialType { TransparentAddColor, TransparentAlphaChannel, TransparentVertexAlpha }

    public enum MaterialFlag { Lighting }

    public class Texture
    {
        internal Texture(Dimension2D size) { OriginalSize = size; }

        public Dimension2D OriginalSize { get; private set; }

        /// <summary>Reads the picture's size from a PNG or JPEG header.</summary>
        internal static Dimension2D ReadSize(byte[] b)
        {
            if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P')
                return new Dimension2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
            for (int i = 2; i + 8 < b.Length; i += 2 + (b[i + 2] << 8 | b[i + 3]))
            {
                int marker = b[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    return new Dimension2D(b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6]);
            }
            return new Dimension2D();
        }
    }

    public class VideoDriver
    {
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly bool vsync;
        private readonly Stopwatch frameClock = new Stopwatch();
        private readonly Stopwatch secondClock = Stopwatch.StartNew();
        private int framesThisSecond;
        private List<string> frameText = new List<string>();
        private List<string> shownText;

        internal VideoDriver(Dimension2D screenSize, bool vsync)
        {
            ScreenSize = screenSize;
            this.vsync = vsync;
            FPS = 60;
        }

        public Dimension2D ScreenSize { get; private set; }

        /// <summary>60 at first, then the frames counted over each whole second.</summary>
        public int FPS { get; private set; }

        /// <summary>Null where the file is missing; one texture per path.</summary>
        public Texture GetTexture(string path)
        {
            Texture texture;
            // Only the picture's size is kept, read from the file header, where Irrlicht loads the
            // pixels. A format that ReadSize does not recognise gives a size of 0 by 0.
            if (!textures.TryGetValue(path, out texture) && File.Exists(path))
                textures[path] = texture = new Texture(Texture.ReadSize(File.ReadAllBytes(path)));
            return texture;
        }

        public void BeginScene(bool backBuffer, bool zBuffer, Color color)
        {
            frameClock.Restart();
            frameText = new List<string>();
        }

        internal void DrawText(string text)
        {
            frameText.Add(text);
        }

        public void EndScene()
        {
            if (shownText == null || !shownText.SequenceEqual(frameText))
            {
                foreach (string line in frameText)
                    Console.WriteLine(line);
                Console.WriteLine();
                shownText = frameText;
            }
            if (vsync && frameClock.Elapsed.TotalMilliseconds < 1000.0 / 60)
                Thread.Sleep((int)Math.Ceiling(1000.0 / 60 - frameClock.Elapsed.TotalMilliseconds));
            framesThisSecond++;
            if (secondClock.ElapsedMilliseconds >= 1000)
            {
                FPS = framesThisSecond;
                framesThisSecond = 0;
                secondClock.Restart();
            }
        }

        public void Draw2DImage(Texture image, Position2D position) { }

        public void Draw2DImage(Texture image, Position2D position, Color color, bool useAlpha) { }

        public void Draw2DImage(Texture image, Position2D position, Rect sourceRect, Color color, bool useAlpha) { }
    }

    public class GUIFont
    {
        private readonly VideoDriver driver;

        internal GUIFont(VideoDriver driver) { this.driver = driver; }

        /// <summary>
        /// Position, colour and centring are ignored here, unlike Irrlicht, which draws the text
        /// where asked. Only the words are recorded for the frame's printout, so each draw becomes
        /// one printed line.
        /// </summary>
        public void Draw(string text, Position2D position, Color color)
        {
            driver.DrawText(text);
        }

        public void Draw(string text, Position2D position, Color color, bool hcenter, bool vcenter)
        {
            driver.DrawText(text);
        }
    }

    public class GUIEnvironment
    {
        private readonly VideoDriver driver;

        internal GUIEnvironment(VideoDriver driver)
        {
            this.driver = driver;
            BuiltInFont = new GUIFont(driver);
        }

        public GUIFont BuiltInFont { get; private set; }

        /// <summary>Null where the file is missing.</summary>
        public GUIFont GetFont(string path)
        {
            // Any existing file gives a font that behaves like the built-in one, whereas Irrlicht
            // loads the font from the file.
            return File.Exists(path) ? new GUIFont(driver) : null;
        }
    }
}
