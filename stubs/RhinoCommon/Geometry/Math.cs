// Stand-in for RhinoCommon's basic math types (Rhino.RhinoMath, Rhino.Geometry points, vectors, planes, lines, intervals, boxes).
using System;
using System.Globalization;

namespace Rhino
{
    public static class RhinoMath
    {
        internal const double UnsetValue = -1.23432101234321e+308;

        public static bool IsValidDouble(double x)
        {
            return x != UnsetValue && !double.IsNaN(x) && !double.IsInfinity(x);
        }
    }
}

namespace Rhino.Geometry
{
    public struct Point3d
    {
        public double X, Y, Z;

        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Point3d(Point3d point) { X = point.X; Y = point.Y; Z = point.Z; }

        public static Point3d Unset { get { return new Point3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue); } }

        public double this[int index]
        {
            // Any index other than 0 or 1 reads or writes Z here. RhinoCommon throws
            // IndexOutOfRangeException for indices outside 0 to 2.
            get { return index == 0 ? X : index == 1 ? Y : Z; }
            set { if (index == 0) X = value; else if (index == 1) Y = value; else Z = value; }
        }

        public double DistanceTo(Point3d other) { return (this - other).Length; }

        public static Point3d operator +(Point3d p, Vector3d v) { return new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z); }
        public static Point3d operator -(Point3d p, Vector3d v) { return new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z); }
        public static Vector3d operator -(Point3d a, Point3d b) { return new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static bool operator ==(Point3d a, Point3d b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Point3d a, Point3d b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Point3d && this == (Point3d)obj; }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z);
        }
    }

    public struct Point3f
    {
        public float X, Y, Z;

        public Point3f(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static implicit operator Point3d(Point3f p) { return new Point3d(p.X, p.Y, p.Z); }
    }

    public struct Vector3d
    {
        public double X, Y, Z;

        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Vector3d(Vector3d vector) { X = vector.X; Y = vector.Y; Z = vector.Z; }

        public double this[int index]
        {
            // As with Point3d here, any index other than 0 or 1 maps to Z instead of throwing as
            // RhinoCommon does.
            get { return index == 0 ? X : index == 1 ? Y : Z; }
            set { if (index == 0) X = value; else if (index == 1) Y = value; else Z = value; }
        }

        public double Length { get { return Math.Sqrt(SquareLength); } }
        public double SquareLength { get { return X * X + Y * Y + Z * Z; } }
        public bool IsZero { get { return X == 0 && Y == 0 && Z == 0; } }
        public bool IsUnitVector { get { return Math.Abs(Length - 1.0) <= 1.0e-9; } }

        public bool Unitize()
        {
            double l = Length;
            if (l <= 0 || double.IsNaN(l)) return false;
            X /= l; Y /= l; Z /= l;
            return true;
        }

        public static Vector3d CrossProduct(Vector3d a, Vector3d b)
        {
            return new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static double Multiply(Vector3d a, Vector3d b) { return a * b; }

        // 1: parallel, -1: anti-parallel, 0: neither (angle tolerance 1 degree, as Rhino's default)
        public int IsParallelTo(Vector3d other)
        {
            double l = Length * other.Length;
            if (l <= 0) return 0;
            double c = (this * other) / l;
            double tol = Math.Cos(Math.PI / 180.0);
            return c >= tol ? 1 : c <= -tol ? -1 : 0;
        }

        public bool IsPerpendicularTo(Vector3d other)
        {
            double l = Length * other.Length;
            return l > 0 && Math.Abs((this * other) / l) <= Math.Sin(Math.PI / 180.0);
        }

        // Rodrigues' rotation about the axis through the origin
        public bool Rotate(double angleRadians, Vector3d rotationAxis)
        {
            Vector3d k = rotationAxis;
            if (!k.Unitize()) return false;
            double c = Math.Cos(angleRadians), s = Math.Sin(angleRadians);
            Vector3d kxv = CrossProduct(k, this);
            double kv = k * this;
            this = new Vector3d(X * c + kxv.X * s + k.X * kv * (1 - c), Y * c + kxv.Y * s + k.Y * kv * (1 - c), Z * c + kxv.Z * s + k.Z * kv * (1 - c));
            return true;
        }

        public static double operator *(Vector3d a, Vector3d b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
        public static Vector3d operator *(Vector3d v, double t) { return new Vector3d(v.X * t, v.Y * t, v.Z * t); }
        public static Vector3d operator *(double t, Vector3d v) { return v * t; }
        public static Vector3d operator /(Vector3d v, double t) { return new Vector3d(v.X / t, v.Y / t, v.Z / t); }
        public static Vector3d operator -(Vector3d v) { return new Vector3d(-v.X, -v.Y, -v.Z); }
        public static Vector3d operator -(Vector3d a, Vector3d b) { return new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }

        internal static Vector3d Add(Vector3d a, Vector3d b) { return new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        internal static Vector3d Perpendicular(Vector3d n)
        {
            Vector3d a = Math.Abs(n.X) < 0.9 * n.Length ? new Vector3d(1, 0, 0) : new Vector3d(0, 1, 0);
            Vector3d x = CrossProduct(CrossProduct(n, a), n);
            x.Unitize();
            return x;
        }
    }

    public struct Plane
    {
        public Point3d Origin;
        public Vector3d XAxis, YAxis, ZAxis;

        public Plane(Point3d origin, Vector3d normal)
        {
            Origin = origin;
            ZAxis = normal;
            ZAxis.Unitize();
            XAxis = Vector3d.Perpendicular(ZAxis);
            YAxis = Vector3d.CrossProduct(ZAxis, XAxis);
        }

        public static Plane WorldXY { get { return new Plane(new Point3d(0, 0, 0), new Vector3d(0, 0, 1)); } }
    }

    public struct Interval
    {
        public double T0, T1;

        public Interval(double t0, double t1) { T0 = t0; T1 = t1; }

        public double this[int index]
        {
            // Any index other than 0 reads or writes T1. RhinoCommon throws
            // IndexOutOfRangeException for indices other than 0 and 1.
            get { return index == 0 ? T0 : T1; }
            set { if (index == 0) T0 = value; else T1 = value; }
        }

        public double Length { get { return T1 - T0; } }
        public double Min { get { return Math.Min(T0, T1); } }
        public double Max { get { return Math.Max(T0, T1); } }

        public double Mid { get { return (T0 + T1) / 2; } }
        internal double ParameterAt(double normalized) { return T0 + normalized * (T1 - T0); }
        internal double NormalizedParameterAt(double t) { return T1 == T0 ? 0 : (t - T0) / (T1 - T0); }

        public static bool operator ==(Interval a, Interval b) { return a.T0 == b.T0 && a.T1 == b.T1; }
        public static bool operator !=(Interval a, Interval b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Interval && this == (Interval)obj; }
        public override int GetHashCode() { return T0.GetHashCode() ^ (T1.GetHashCode() * 397); }
    }

    public struct Line
    {
        public Point3d From, To;

        public Line(Point3d from, Point3d to) { From = from; To = to; }
        public Line(Point3d start, Vector3d span) { From = start; To = start + span; }
        public Line(Point3d start, Vector3d direction, double length)
        {
            Vector3d d = direction;
            d.Unitize();
            From = start;
            To = start + d * length;
        }

        public double DistanceTo(Point3d testPoint, bool limitToFiniteSegment)
        {
            Vector3d d = To - From;
            double l2 = d.SquareLength;
            double t = l2 > 0 ? ((testPoint - From) * d) / l2 : 0;
            if (limitToFiniteSegment) t = Math.Max(0, Math.Min(1, t));
            return testPoint.DistanceTo(From + d * t);
        }
    }

    public struct BoundingBox
    {
        public Point3d Min, Max;

        public BoundingBox(double minX, double minY, double minZ, double maxX, double maxY, double maxZ)
        {
            Min = new Point3d(minX, minY, minZ);
            Max = new Point3d(maxX, maxY, maxZ);
        }
    }

    public struct Box
    {
        public Plane Plane;
        public Interval X, Y, Z;

        public Box(BoundingBox bbox)
        {
            Plane = new Plane(new Point3d(0, 0, 0), new Vector3d(0, 0, 1));
            X = new Interval(bbox.Min.X, bbox.Max.X);
            Y = new Interval(bbox.Min.Y, bbox.Max.Y);
            Z = new Interval(bbox.Min.Z, bbox.Max.Z);
        }

        public Box(Plane basePlane, Interval xSize, Interval ySize, Interval zSize)
        {
            Plane = basePlane; X = xSize; Y = ySize; Z = zSize;
        }
    }

    public struct Circle
    {
        public Plane Plane;
        public double Radius;
        public Point3d Center { get { return Plane.Origin; } }

        // circle through three points: centre from the perpendicular bisectors in the points' plane
        public Circle(Point3d point1, Point3d point2, Point3d point3)
        {
            Vector3d a = point2 - point1, b = point3 - point1;
            Vector3d n = Vector3d.CrossProduct(a, b);
            double n2 = n.SquareLength;
            Vector3d c = Vector3d.Add(Vector3d.CrossProduct(n, a) * (b.SquareLength / 2), Vector3d.CrossProduct(b, n) * (a.SquareLength / 2));
            Point3d center = n2 > 0 ? point1 + c / n2 : point1;
            Plane = new Plane(center, n);
            Plane.XAxis = point1 - center;
            Plane.XAxis.Unitize();
            Plane.YAxis = Vector3d.CrossProduct(Plane.ZAxis, Plane.XAxis);
            Radius = center.DistanceTo(point1);
        }
    }

    public struct Sphere
    {
        public Point3d Center;
        public double Radius;

        public Sphere(Point3d center, double radius) { Center = center; Radius = radius; }
    }

    public struct Cone
    {
        public Plane Plane;
        public double Height, Radius;

        public Cone(Plane plane, double height, double radius) { Plane = plane; Height = height; Radius = radius; }
    }

    // Homogeneous control point: the constructor takes (x*w, y*w, z*w, w); Location is the Euclidean point.
    public struct ControlPoint
    {
        internal double X, Y, Z, W;

        public ControlPoint(double x, double y, double z, double weight) { X = x; Y = y; Z = z; W = weight; }

        public Point3d Location
        {
            get { return W != 0 && W != 1 ? new Point3d(X / W, Y / W, Z / W) : new Point3d(X, Y, Z); }
            set { double w = W == 0 ? 1 : W; X = value.X * w; Y = value.Y * w; Z = value.Z * w; }
        }

        // changing the weight keeps the Euclidean location
        public double Weight
        {
            get { return W; }
            set { Point3d p = Location; W = value; Location = p; }
        }
    }

    public enum ComponentIndexType
    {
        InvalidType = 0,
        BrepVertex = 1,
        BrepEdge = 2,
        BrepFace = 3,
        BrepTrim = 4,
        BrepLoop = 5
    }

    public struct ComponentIndex
    {
        private ComponentIndexType m_type;
        private int m_index;

        public ComponentIndex(ComponentIndexType type, int index) { m_type = type; m_index = index; }

        public ComponentIndexType ComponentIndexType { get { return m_type; } }
        public int Index { get { return m_index; } }
    }

    public enum PipeCapMode
    {
        None = 0,
        Flat = 1,
        Round = 2
    }
}
