// Stand-in for RhinoCommon's Curve (base class), PolyCurve, Polyline and PolylineCurve.
// Curve's geometric members work through the curve's NURBS form; NurbsCurve overrides them directly.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Collections;

namespace Rhino.Geometry
{
    public partial class Curve : GeometryBase
    {
        protected Curve() { }

        // the NURBS form used by the default members (proxies may override it to avoid a copy per call)
        internal virtual NurbsCurve NurbsForm { get { return ToNurbsCurve(); } }

        /// <summary>
        /// The base returns null, unlike RhinoCommon, where ToNurbsCurve gives a NURBS form of any
        /// valid curve. Every default member below reads NurbsForm, which calls this, so those
        /// members work only on subclasses that override this or NurbsForm.
        /// </summary>
        public virtual NurbsCurve ToNurbsCurve() { return null; }

        /// <summary>
        /// The setter does nothing here, so a plain Curve's domain never changes through it. In
        /// RhinoCommon, setting Domain reparameterizes the curve. PolyCurve overrides this setter.
        /// </summary>
        public virtual Interval Domain { get { return NurbsForm.Domain; } set { } }
        public virtual int Degree { get { return NurbsForm.Degree; } }
        public virtual int SpanCount { get { return NurbsForm.SpanCount; } }
        public virtual bool IsClosed { get { return NurbsForm.IsClosed; } }
        public virtual bool IsPeriodic { get { return NurbsForm.IsPeriodic; } }

        public virtual Interval SpanDomain(int spanIndex) { return NurbsForm.SpanDomain(spanIndex); }
        public virtual Point3d PointAt(double t) { return NurbsForm.PointAt(t); }
        /// <summary>
        /// Returns false without changing the curve, unlike RhinoCommon, which changes a curve's
        /// dimension and reports whether it succeeded. PolyCurve and PolylineCurve override it.
        /// </summary>
        public virtual bool ChangeDimension(int desiredDimension) { return false; }

        // point and derivatives up to count at t
        internal virtual Vector3d[] DerivativesAt(double t, int count) { return NurbsForm.DerivativesAt(t, count); }
        // span boundaries inside the domain
        internal virtual double[] Breaks() { return NurbsForm.Breaks(); }

        public Vector3d TangentAt(double t)
        {
            Vector3d[] d = DerivativesAt(t, 2);
            Vector3d v = d[1].IsZero ? d[2] : d[1];
            v.Unitize();
            return v;
        }

        public Point3d PointAtStart { get { return PointAt(Domain.T0); } }
        public Point3d PointAtEnd { get { return PointAt(Domain.T1); } }
        public Vector3d TangentAtStart { get { return TangentAt(Domain.T0); } }
        public Vector3d TangentAtEnd { get { return TangentAt(Domain.T1); } }

        /// <summary>
        /// Unless a subclass overrides this, the copy is always a NurbsCurve, whatever the source
        /// type. RhinoCommon's Duplicate keeps the object's own runtime type.
        /// </summary>
        public override GeometryBase Duplicate()
        {
            NurbsCurve c = ToNurbsCurve();
            if (c != null) CopyUserDataTo(c);
            return c;
        }

        public Curve DuplicateCurve() { return Duplicate() as Curve; }

        public virtual Curve[] DuplicateSegments() { return new[] { DuplicateCurve() }; }

        public Curve Trim(Interval domain) { return Trim(domain.T0, domain.T1); }

        public Curve Trim(double t0, double t1)
        {
            Interval d = Domain;
            double a = Math.Max(Math.Min(t0, t1), d.Min), b = Math.Min(Math.Max(t0, t1), d.Max);
            if (!(b - a > 1e-12 * (1 + Math.Abs(b)))) return null;
            NurbsCurve n = ToNurbsCurve();
            Spline.SubRange(ref n.m_knots, n.m_degree, ref n.m_cv, a, b);
            return n;
        }

        #region length
        private static readonly double[] GaussX = { -0.9061798459386640, -0.5384693101056831, 0, 0.5384693101056831, 0.9061798459386640 };
        private static readonly double[] GaussW = { 0.2369268850561891, 0.4786286704993665, 0.5688888888888889, 0.4786286704993665, 0.2369268850561891 };

        internal double LengthBetween(double a, double b)
        {
            List<double> cuts = new List<double> { a };
            cuts.AddRange(Breaks().Where(x => x > a && x < b));
            cuts.Add(b);
            double len = 0;
            for (int i = 0; i + 1 < cuts.Count; i++)
                for (int j = 0; j < 4; j++)
                {
                    double lo = cuts[i] + (cuts[i + 1] - cuts[i]) * j / 4, hi = cuts[i] + (cuts[i + 1] - cuts[i]) * (j + 1) / 4;
                    for (int g = 0; g < 5; g++)
                        len += GaussW[g] * (hi - lo) / 2 * DerivativesAt((lo + hi) / 2 + GaussX[g] * (hi - lo) / 2, 1)[1].Length;
                }
            return len;
        }

        public double GetLength() { return LengthBetween(Domain.T0, Domain.T1); }

        public bool LengthParameter(double segmentLength, out double t)
        {
            Interval d = Domain;
            double total = GetLength();
            t = d.T0;
            if (segmentLength < 0 || segmentLength > total * (1 + 1e-9) + 1e-12) return false;
            double lo = d.T0, hi = d.T1;
            t = total > 0 ? d.ParameterAt(segmentLength / total) : d.T0;
            for (int i = 0; i < 60; i++)
            {
                double f = LengthBetween(d.T0, t) - segmentLength;
                if (Math.Abs(f) <= 1e-12 * (1 + total)) break;
                if (f > 0) hi = t; else lo = t;
                double speed = DerivativesAt(t, 1)[1].Length;
                double tn = speed > 0 ? t - f / speed : (lo + hi) / 2;
                if (!(tn > lo && tn < hi)) tn = (lo + hi) / 2;
                if (Math.Abs(tn - t) <= 1e-15 * (1 + Math.Abs(t))) break;
                t = tn;
            }
            return true;
        }

        public Point3d PointAtNormalizedLength(double length)
        {
            double t;
            LengthParameter(Math.Max(0, Math.Min(1, length)) * GetLength(), out t);
            return PointAt(t);
        }

        public double[] DivideByCount(int segmentCount, bool includeEnds, out Point3d[] points)
        {
            points = null;
            if (segmentCount < 1) return null;
            double total = GetLength();
            int first = includeEnds ? 0 : 1, last = includeEnds && !IsClosed ? segmentCount : segmentCount - 1;
            List<double> ts = new List<double>();
            for (int i = first; i <= last; i++)
            {
                double t;
                if (i == 0) t = Domain.T0;
                else if (i == segmentCount) t = Domain.T1;
                else LengthParameter(total * i / segmentCount, out t);
                ts.Add(t);
            }
            points = ts.Select(PointAt).ToArray();
            return ts.ToArray();
        }
        #endregion

        public bool ClosestPoint(Point3d testPoint, out double t)
        {
            double[] br = Breaks();
            t = br[0];
            double best = double.MaxValue;
            for (int i = 0; i + 1 < br.Length; i++)
                for (int j = 0; j <= 16; j++)
                {
                    double s = br[i] + (br[i + 1] - br[i]) * j / 16, dist = PointAt(s).DistanceTo(testPoint);
                    if (dist < best) { best = dist; t = s; }
                }
            double lo = br[0], hi = br[br.Length - 1];
            for (int i = 0; i < 30; i++)
            {
                Vector3d[] d = DerivativesAt(t, 2);
                Vector3d r = d[0] - new Vector3d(testPoint.X, testPoint.Y, testPoint.Z);
                double f = d[1] * r, fp = d[2] * r + d[1] * d[1];
                if (fp <= 0) break;
                double step = -f / fp, tn = Math.Max(lo, Math.Min(hi, t + step));
                for (int h = 0; h < 20 && Math.Abs(tn - t) > 1e-7 * (hi - lo) && PointAt(tn).DistanceTo(testPoint) > PointAt(t).DistanceTo(testPoint); h++)
                    tn = Math.Max(lo, Math.Min(hi, t + (step /= 2)));
                bool done = Math.Abs(tn - t) <= 1e-14 * (1 + Math.Abs(t));
                t = tn;
                if (done) break;
            }
            return true;
        }

        public bool ClosestPoint(Point3d testPoint, out double t, double maximumDistance)
        {
            ClosestPoint(testPoint, out t);
            return maximumDistance <= 0 || PointAt(t).DistanceTo(testPoint) <= maximumDistance;
        }

        #region creation
        public static Curve CreateControlPointCurve(IEnumerable<Point3d> points, int degree)
        {
            Point3d[] pts = points.ToArray();
            if (pts.Length < 2) return null;
            int p = Math.Max(1, Math.Min(degree, pts.Length - 1));
            NurbsCurve c = new NurbsCurve(3, false, p + 1, pts.Length);
            for (int i = 0; i < pts.Length; i++) c.Points.SetPoint(i, pts[i]);
            return c;
        }

        // global interpolation with uniform parameters 0..n-1 and averaged knots
        public static Curve CreateInterpolatedCurve(IEnumerable<Point3d> points, int degree)
        {
            Point3d[] pts = points.ToArray();
            int n = pts.Length;
            if (n < 2) return null;
            int p = Math.Max(1, Math.Min(degree, n - 1));
            List<double> k = new List<double>();
            for (int i = 0; i < p; i++) k.Add(0);
            for (int j = 1; j < n - p; j++) k.Add(Enumerable.Range(j, p).Average());
            for (int i = 0; i < p; i++) k.Add(n - 1);
            double[] u = Spline.Full(k.ToArray());
            double[,] a = new double[n, n];
            for (int i = 0; i < n; i++)
            {
                int s = Spline.Span(u, n, p, i);
                double[,] b = Spline.Ders(u, s, i, p, 0);
                for (int r = 0; r <= p; r++) a[i, s - p + r] = b[0, r];
            }
            double[][] cv = Spline.Solve(a, pts.Select(q => new[] { q.X, q.Y, q.Z, 1 }).ToArray());
            return new NurbsCurve(3, p, k.ToArray(), cv);
        }

        // chains curves meeting end to end (reversing where needed) into PolyCurves
        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves)
        {
            const double tol = 0.001;
            List<Curve> pool = inputCurves.Where(c => c != null).Select(c => c.DuplicateCurve()).ToList();
            List<Curve> result = new List<Curve>();
            while (pool.Count > 0)
            {
                List<Curve> chain = new List<Curve> { pool[0] };
                pool.RemoveAt(0);
                for (bool grown = true; grown && chain[0].PointAtStart.DistanceTo(chain[chain.Count - 1].PointAtEnd) > tol;)
                {
                    grown = false;
                    Point3d s = chain[0].PointAtStart, e = chain[chain.Count - 1].PointAtEnd;
                    for (int i = 0; i < pool.Count && !grown; i++)
                    {
                        Curve c = pool[i];
                        grown = true;
                        if (c.PointAtStart.DistanceTo(e) <= tol) chain.Add(c);
                        else if (c.PointAtEnd.DistanceTo(e) <= tol) chain.Add(c.NurbsForm.Reversed());
                        else if (c.PointAtEnd.DistanceTo(s) <= tol) chain.Insert(0, c);
                        else if (c.PointAtStart.DistanceTo(s) <= tol) chain.Insert(0, c.NurbsForm.Reversed());
                        else grown = false;
                        if (grown) pool.RemoveAt(i);
                    }
                }
                if (chain.Count == 1) result.Add(chain[0]);
                else
                {
                    PolyCurve pc = new PolyCurve();
                    foreach (Curve c in chain) pc.Append(c);
                    result.Add(pc);
                }
            }
            return result.ToArray();
        }
        #endregion
    }

    public class PolyCurve : Curve
    {
        private readonly List<Curve> m_segments = new List<Curve>();
        private readonly List<double> m_t = new List<double> { 0 };
        private NurbsCurve m_nurbs;

        public PolyCurve() { }

        // appends a copy; a gap to the current end is closed by moving the new segment's start
        public bool Append(Curve curve)
        {
            if (curve == null || (m_segments.Count > 0 && (IsClosed || curve.IsClosed))) return false;
            Curve c = curve.DuplicateCurve();
            if (m_segments.Count == 0) m_t[0] = c.Domain.T0;
            else if (c.PointAtStart != PointAtEnd)
            {
                NurbsCurve n = c.ToNurbsCurve();
                Spline.SubRange(ref n.m_knots, n.m_degree, ref n.m_cv, n.Domain.T0, n.Domain.T1);
                n.Points.SetPoint(0, PointAtEnd.X, PointAtEnd.Y, PointAtEnd.Z, n.Points[0].Weight);
                c = n;
            }
            m_segments.Add(c);
            m_t.Add(m_t[m_t.Count - 1] + c.Domain.Length);
            m_nurbs = null;
            return true;
        }

        /// <summary>
        /// Only checks that at least one segment exists. RhinoCommon's IsValid also checks the
        /// geometry of the segments.
        /// </summary>
        public override bool IsValid { get { return m_segments.Count > 0; } }

        public override Interval Domain
        {
            get { return new Interval(m_t[0], m_t[m_t.Count - 1]); }
            set
            {
                Interval d = Domain;
                for (int i = 0; i < m_t.Count; i++) m_t[i] = value.ParameterAt(d.NormalizedParameterAt(m_t[i]));
                m_nurbs = null;
            }
        }

        // one NURBS: segments elevated to the highest degree, placed on their sub-domains, joined with C0 knots
        internal override NurbsCurve NurbsForm
        {
            get
            {
                if (m_nurbs != null) return m_nurbs;
                int deg = m_segments.Max(s => s.Degree), dim = m_segments.Max(s => s.NurbsForm.m_dimension);
                List<double> k = new List<double>();
                List<double[]> cv = new List<double[]>();
                for (int i = 0; i < m_segments.Count; i++)
                {
                    NurbsCurve n = m_segments[i].ToNurbsCurve();
                    Spline.SubRange(ref n.m_knots, n.m_degree, ref n.m_cv, n.Domain.T0, n.Domain.T1);
                    n.IncreaseDegree(deg);
                    n.Domain = new Interval(m_t[i], m_t[i + 1]);
                    k.AddRange(i == 0 ? n.m_knots : n.m_knots.Skip(deg));
                    cv.AddRange(i == 0 ? n.m_cv : n.m_cv.Skip(1));
                }
                return m_nurbs = new NurbsCurve(dim, deg, k.ToArray(), cv.ToArray());
            }
        }

        public override NurbsCurve ToNurbsCurve() { return new NurbsCurve(NurbsForm); }

        public override GeometryBase Duplicate()
        {
            PolyCurve pc = new PolyCurve();
            foreach (Curve c in m_segments) pc.Append(c);
            pc.Domain = Domain;
            CopyUserDataTo(pc);
            return pc;
        }

        public override Curve[] DuplicateSegments()
        {
            return m_segments.SelectMany(c => c.DuplicateSegments()).ToArray();
        }

        public override bool ChangeDimension(int desiredDimension)
        {
            foreach (Curve c in m_segments) c.ChangeDimension(desiredDimension);
            m_nurbs = null;
            return true;
        }
    }

    public class Polyline : Point3dList
    {
        public Polyline() { }
        public Polyline(IEnumerable<Point3d> collection) : base(collection) { }

        public Line[] GetSegments()
        {
            Line[] lines = new Line[Math.Max(0, Count - 1)];
            for (int i = 0; i < lines.Length; i++) lines[i] = new Line(this[i], this[i + 1]);
            return lines;
        }

        public PolylineCurve ToPolylineCurve() { return new PolylineCurve(this); }
    }

    // degree-1 curve through its points, parameter i at point i
    public class PolylineCurve : Curve
    {
        private List<Point3d> m_points;
        private int m_dimension = 3;
        private NurbsCurve m_nurbs;

        public PolylineCurve(IEnumerable<Point3d> points) { m_points = points.ToList(); }

        internal override NurbsCurve NurbsForm
        {
            get
            {
                if (m_nurbs != null) return m_nurbs;
                double[] k = new double[m_points.Count];
                for (int i = 0; i < k.Length; i++) k[i] = i;
                return m_nurbs = new NurbsCurve(m_dimension, 1, k, m_points.Select(p => new[] { p.X, p.Y, p.Z, 1 }).ToArray());
            }
        }

        public override NurbsCurve ToNurbsCurve() { return new NurbsCurve(NurbsForm); }

        public override GeometryBase Duplicate()
        {
            PolylineCurve c = new PolylineCurve(m_points);
            c.m_dimension = m_dimension;
            CopyUserDataTo(c);
            return c;
        }

        public override Curve[] DuplicateSegments()
        {
            Curve[] segs = new Curve[m_points.Count - 1];
            for (int i = 0; i < segs.Length; i++) segs[i] = new PolylineCurve(new[] { m_points[i], m_points[i + 1] });
            return segs;
        }

        public override bool ChangeDimension(int desiredDimension)
        {
            m_dimension = desiredDimension;
            if (desiredDimension == 2) m_points = m_points.Select(p => new Point3d(p.X, p.Y, 0)).ToList();
            m_nurbs = null;
            return true;
        }
    }
}
