// Stand-in for Grasshopper: the "goo" wrappers that carry data between parameters, and the conversions
// Grasshopper makes when a component reads its inputs. Written from the plug-in's calls.
using System;
using System.Drawing;
using System.Globalization;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    /// <summary>
    /// Goo wrappers carry values between parameters: GH_Convert wraps a plain value by its runtime
    /// type, and CastTo unwraps goo and converts it through one fixed table chosen by target type.
    /// IGH_Goo here has only these three members, while Grasshopper's interface also requires
    /// validity checks, duplication, casting from other values, and reading and writing.
    /// </summary>
    public interface IGH_Goo
    {
        string TypeName { get; }
        object ScriptVariable();
        bool CastTo<Q>(out Q target);
    }

    /// <summary>
    /// Empty here, while in Grasshopper this interface also requires members for bounding boxes,
    /// transforms and duplicating the geometry.
    /// </summary>
    public interface IGH_GeometricGoo : IGH_Goo { }

    public abstract class GH_Goo<T> : IGH_Goo
    {
        public GH_Goo() { }
        public GH_Goo(T value) { Value = value; }

        public T Value { get; set; }
        public virtual string TypeName { get { return typeof(T).Name; } }
        public object ScriptVariable() { return Value; }
        /// <summary>
        /// CastTo is not virtual here, so every goo type converts through GH_Convert's single
        /// table, whereas Grasshopper's goo types each override their own casts.
        /// </summary>
        public bool CastTo<Q>(out Q target) { return GH_Convert.TryConvert(this, out target); }
        public override string ToString() { return GH_Convert.ToText(Value); }
    }

    public abstract class GH_GeometricGoo<T> : GH_Goo<T>, IGH_GeometricGoo
    {
        public GH_GeometricGoo(T value) : base(value) { }
    }

    public class GH_Number : GH_Goo<double> { public GH_Number(double v) : base(v) { } public override string TypeName => "Number"; }
    public class GH_Integer : GH_Goo<int> { public GH_Integer(int v) : base(v) { } public override string TypeName => "Integer"; }
    public class GH_Boolean : GH_Goo<bool> { public GH_Boolean(bool v) : base(v) { } public override string TypeName => "Boolean"; }
    public class GH_String : GH_Goo<string> { public GH_String(string v) : base(v) { } public override string TypeName => "Text"; }
    public class GH_Colour : GH_Goo<Color> { public GH_Colour(Color v) : base(v) { } public override string TypeName => "Colour"; }
    public class GH_Interval : GH_Goo<Interval> { public GH_Interval(Interval v) : base(v) { } public override string TypeName => "Domain"; }
    public class GH_ObjectWrapper : GH_Goo<object> { public GH_ObjectWrapper(object v) : base(v) { } public override string TypeName => Value == null ? "Null" : Value.GetType().Name; }
    public class GH_Point : GH_GeometricGoo<Point3d> { public GH_Point(Point3d v) : base(v) { } public override string TypeName => "Point"; }
    public class GH_Vector : GH_GeometricGoo<Vector3d> { public GH_Vector(Vector3d v) : base(v) { } public override string TypeName => "Vector"; }
    public class GH_Line : GH_GeometricGoo<Line> { public GH_Line(Line v) : base(v) { } public override string TypeName => "Line"; }
    public class GH_Box : GH_GeometricGoo<Box> { public GH_Box(Box v) : base(v) { } public override string TypeName => "Box"; }
    public class GH_Curve : GH_GeometricGoo<Curve> { public GH_Curve(Curve v) : base(v) { } public override string TypeName => "Curve"; }
    public class GH_Surface : GH_GeometricGoo<Surface> { public GH_Surface(Surface v) : base(v) { } public override string TypeName => "Surface"; }
    public class GH_Brep : GH_GeometricGoo<Brep> { public GH_Brep(Brep v) : base(v) { } public override string TypeName => "Brep"; }
    public class GH_Mesh : GH_GeometricGoo<Mesh> { public GH_Mesh(Mesh v) : base(v) { } public override string TypeName => "Mesh"; }

    /// <summary>Wrapping of plain values into goo and the conversions made when reading them back.</summary>
    internal static class GH_Convert
    {
        public static IGH_Goo ToGoo(object v)
        {
            switch (v)
            {
                case null: return null;
                case IGH_Goo g: return g;
                case double d: return new GH_Number(d);
                case float f: return new GH_Number(f);
                case int i: return new GH_Integer(i);
                case bool b: return new GH_Boolean(b);
                case string s: return new GH_String(s);
                case Color c: return new GH_Colour(c);
                case Interval iv: return new GH_Interval(iv);
                case Point3d p: return new GH_Point(p);
                case Vector3d vec: return new GH_Vector(vec);
                case Line l: return new GH_Line(l);
                case Box bx: return new GH_Box(bx);
                case Curve crv: return new GH_Curve(crv);
                case Brep brep: return new GH_Brep(brep);
                case Surface srf: return new GH_Surface(srf);
                case Mesh m: return new GH_Mesh(m);
                default: return new GH_ObjectWrapper(v);
            }
        }

        public static string ToText(object v)
        {
            return v is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : v?.ToString();
        }

        private static bool ToNumber(object v, out double d)
        {
            d = 0;
            switch (v)
            {
                case double x: d = x; return true;
                case int i: d = i; return true;
                case float f: d = f; return true;
                case string s:
                    return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
                        || double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d);
            }
            return false;
        }

        /// <summary>Converts a goo or a plain value to T, the way Grasshopper converts data for GetData and CastTo.</summary>
        public static bool TryConvert<T>(object value, out T target)
        {
            target = default(T);
            if (value is T same) { target = same; return true; }
            object v = value is IGH_Goo goo ? goo.ScriptVariable() : value;
            if (v == null) return false;
            if (v is T t) { target = t; return true; }

            Type type = typeof(T);
            object r = null;
            double d;
            if (typeof(IGH_Goo).IsAssignableFrom(type)) r = ToGoo(v);
            else if (type == typeof(double)) { if (ToNumber(v, out d)) r = d; }
            else if (type == typeof(int)) { if (ToNumber(v, out d)) r = (int)Math.Round(d); }
            else if (type == typeof(bool))
            {
                if (v is string s && bool.TryParse(s.Trim(), out bool b)) r = b;
                else if (ToNumber(v, out d)) r = d != 0;
            }
            else if (type == typeof(string)) r = ToText(v);
            else if (type == typeof(Vector3d)) { if (v is Point3d p) r = new Vector3d(p.X, p.Y, p.Z); }
            else if (type == typeof(Point3d)) { if (v is Vector3d w) r = new Point3d(w.X, w.Y, w.Z); else if (v is Rhino.Geometry.Point pt) r = pt.Location; }
            else if (type == typeof(Curve))
            {
                if (v is BrepEdge e) r = e.EdgeCurve;
                else if (v is Line l) r = Curve.CreateControlPointCurve(new[] { l.From, l.To }, 1);
            }
            else if (type == typeof(Brep))
            {
                if (v is BrepFace f) r = f.DuplicateFace(false);
                else if (v is Surface srf) r = srf.ToBrep();
            }
            else if (type == typeof(Surface)) { if (v is Brep b && b.Faces.Count == 1) r = b.Faces[0].DuplicateSurface(); }
            else if (type == typeof(GeometryBase))
            {
                if (v is Point3d p) r = new Rhino.Geometry.Point(p);
                else if (v is Line l) r = Curve.CreateControlPointCurve(new[] { l.From, l.To }, 1);
            }
            if (r is T res) { target = res; return true; }
            return false;
        }
    }
}
