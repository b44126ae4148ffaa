// Stand-in for the Irrlicht engine's .NET wrapper (IrrlichtNETCP): the value types the game uses.
using System;

namespace IrrlichtNETCP
{
    public struct Vector3D
    {
        public float X, Y, Z;

        public Vector3D(float x, float y, float z) { X = x; Y = y; Z = z; }

        /// <summary>Setting it rescales the vector to the given length.</summary>
        public float Length
        {
            get { return (float)Math.Sqrt(X * X + Y * Y + Z * Z); }
            set { float f = value / Length; X *= f; Y *= f; Z *= f; }
        }

        public static Vector3D operator +(Vector3D a, Vector3D b) { return new Vector3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3D operator -(Vector3D a, Vector3D b) { return new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3D operator *(Vector3D a, float f) { return new Vector3D(a.X * f, a.Y * f, a.Z * f); }
    }

    public struct Vector2D
    {
        public float X, Y;

        public Vector2D(float x, float y) { X = x; Y = y; }

        public float Length { get { return (float)Math.Sqrt(X * X + Y * Y); } }

        public static Vector2D operator +(Vector2D a, Vector2D b) { return new Vector2D(a.X + b.X, a.Y + b.Y); }
    }

    public struct Dimension2D
    {
        public int Width, Height;

        public Dimension2D(int width, int height) { Width = width; Height = height; }
    }

    public struct Dimension2Df
    {
        public float Width, Height;

        public Dimension2Df(float width, float height) { Width = width; Height = height; }
    }

    public struct Position2D
    {
        public int X, Y;

        public Position2D(int x, int y) { X = x; Y = y; }
    }

    /// <summary>Keeps its corners as given, without reordering them.</summary>
    public struct Rect
    {
        public Position2D UpperLeftCorner, LowerRightCorner;

        public Rect(int x1, int y1, int x2, int y2)
        {
            UpperLeftCorner = new Position2D(x1, y1);
            LowerRightCorner = new Position2D(x2, y2);
        }
    }

    public struct Color
    {
        public int A, R, G, B;

        public Color(int a, int r, int g, int b) { A = a; R = r; G = g; B = b; }

        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Red { get { return new Color(255, 255, 0, 0); } }
        public static Color Green { get { return new Color(255, 0, 255, 0); } }
    }

    public struct Colorf
    {
        public float A, R, G, B;

        public Colorf(float a, float r, float g, float b) { A = a; R = r; G = g; B = b; }

        public static Colorf White { get { return new Colorf(1, 1, 1, 1); } }
    }

    public struct Box3D
    {
        public Vector3D MinEdge, MaxEdge;

        public Box3D(float minX, float minY, float minZ, float maxX, float maxY, float maxZ)
        {
            MinEdge = new Vector3D(minX, minY, minZ);
            MaxEdge = new Vector3D(maxX, maxY, maxZ);
        }
    }

    public struct Line3D
    {
        public Vector3D Start, End;

        public Line3D(Vector3D start, Vector3D end) { Start = start; End = end; }
    }
}
