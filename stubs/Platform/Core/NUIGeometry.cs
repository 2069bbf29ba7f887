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

    /// <summary>A point of a view in its parent's (or its own) size, 0 to 1. The view's property has the same type and
    /// name, so that inside a view ParentOrigin.Center names this class's value.</summary>
    public partial class ParentOrigin
    {
        public ParentOrigin(float x, float y, float z = 0.5f)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public static ParentOrigin TopLeft => new ParentOrigin(0, 0);
        public static ParentOrigin TopCenter => new ParentOrigin(0.5f, 0);
        public static ParentOrigin TopRight => new ParentOrigin(1, 0);
        public static ParentOrigin CenterLeft => new ParentOrigin(0, 0.5f);
        public static ParentOrigin Center => new ParentOrigin(0.5f, 0.5f);
        public static ParentOrigin CenterRight => new ParentOrigin(1, 0.5f);
        public static ParentOrigin BottomLeft => new ParentOrigin(0, 1);
        public static ParentOrigin BottomCenter => new ParentOrigin(0.5f, 1);
        public static ParentOrigin BottomRight => new ParentOrigin(1, 1);
        public static implicit operator Position(ParentOrigin p) => p == null ? null : new Position(p.X, p.Y, p.Z);
        public static implicit operator ParentOrigin(Position p) => p == null ? null : new ParentOrigin(p.X, p.Y, p.Z);
    }

    /// <summary>A point of a view in its parent's (or its own) size, 0 to 1. The view's property has the same type and
    /// name, so that inside a view PivotPoint.Center names this class's value.</summary>
    public partial class PivotPoint
    {
        public PivotPoint(float x, float y, float z = 0.5f)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public static PivotPoint TopLeft => new PivotPoint(0, 0);
        public static PivotPoint TopCenter => new PivotPoint(0.5f, 0);
        public static PivotPoint TopRight => new PivotPoint(1, 0);
        public static PivotPoint CenterLeft => new PivotPoint(0, 0.5f);
        public static PivotPoint Center => new PivotPoint(0.5f, 0.5f);
        public static PivotPoint CenterRight => new PivotPoint(1, 0.5f);
        public static PivotPoint BottomLeft => new PivotPoint(0, 1);
        public static PivotPoint BottomCenter => new PivotPoint(0.5f, 1);
        public static PivotPoint BottomRight => new PivotPoint(1, 1);
        public static implicit operator Position(PivotPoint p) => p == null ? null : new Position(p.X, p.Y, p.Z);
        public static implicit operator PivotPoint(Position p) => p == null ? null : new PivotPoint(p.X, p.Y, p.Z);
    }
}
