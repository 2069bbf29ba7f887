// Stand-in for Tizen.NUI's value types (positions, sizes, vectors, colours): plain holders of their numbers.
namespace Tizen.NUI
{
    public partial class Vector2
    {
        public Vector2() { }
        public Vector2(float x, float y) { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get => X; set => X = value; }
        public float Height { get => Y; set => Y = value; }
    }

    public partial class Vector3
    {
        public Vector3() { }
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float Width { get => X; set => X = value; }
        public float Height { get => Y; set => Y = value; }
    }

    public partial class Vector4
    {
        public Vector4() { }
        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float W { get; set; }
    }

    public partial class Position : Vector3
    {
        public Position() { }
        public Position(float x, float y, float z = 0) : base(x, y, z) { }
        public static implicit operator Position(Position2D p) => new Position(p.X, p.Y);
    }

    public partial class Position2D
    {
        public Position2D() { }
        public Position2D(int x, int y) { X = x; Y = y; }
        public int X { get; set; }
        public int Y { get; set; }
    }

    public partial class Size : Vector3
    {
        public Size() { }
        public Size(float width, float height, float depth = 0) : base(width, height, depth) { }
        public float Depth { get => Z; set => Z = value; }
        public static implicit operator Size(Size2D s) => new Size(s.Width, s.Height);
    }

    public partial class Size2D
    {
        public Size2D() { }
        public Size2D(int width, int height) { Width = width; Height = height; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public partial class Extents
    {
        public Extents() { }
        public Extents(ushort start, ushort end, ushort top, ushort bottom) { Start = start; End = end; Top = top; Bottom = bottom; }
        public ushort Start { get; set; }
        public ushort End { get; set; }
        public ushort Top { get; set; }
        public ushort Bottom { get; set; }
    }

    public partial class Color : Vector4
    {
        public Color() { }
        public Color(float r, float g, float b, float a) : base(r, g, b, a) { }
        public Color(string hex)
        {
            hex = hex.TrimStart('#');
            R = System.Convert.ToInt32(hex.Substring(0, 2), 16) / 255f;
            G = System.Convert.ToInt32(hex.Substring(2, 2), 16) / 255f;
            B = System.Convert.ToInt32(hex.Substring(4, 2), 16) / 255f;
            A = hex.Length >= 8 ? System.Convert.ToInt32(hex.Substring(6, 2), 16) / 255f : 1;
        }
        public float R { get => X; set => X = value; }
        public float G { get => Y; set => Y = value; }
        public float B { get => Z; set => Z = value; }
        public float A { get => W; set => W = value; }
        public static readonly Color Transparent = new Color(0, 0, 0, 0);
        public static readonly Color Black = new Color(0, 0, 0, 1);
        public static readonly Color White = new Color(1, 1, 1, 1);
        public static readonly Color Red = new Color(1, 0, 0, 1);
        public static readonly Color Green = new Color(0, 1, 0, 1);
        public static readonly Color Blue = new Color(0, 0, 1, 1);
        public static readonly Color Yellow = new Color(1, 1, 0, 1);
    }

    public static partial class ParentOrigin
    {
        public static Position TopLeft => new Position(0, 0);
        public static Position TopCenter => new Position(0.5f, 0);
        public static Position Center => new Position(0.5f, 0.5f);
        public static Position CenterLeft => new Position(0, 0.5f);
        public static Position BottomCenter => new Position(0.5f, 1);
    }

    public static partial class PivotPoint
    {
        public static Position TopLeft => new Position(0, 0);
        public static Position TopCenter => new Position(0.5f, 0);
        public static Position Center => new Position(0.5f, 0.5f);
        public static Position CenterLeft => new Position(0, 0.5f);
        public static Position BottomCenter => new Position(0.5f, 1);
    }
}
