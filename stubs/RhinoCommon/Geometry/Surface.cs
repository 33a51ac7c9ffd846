// Stand-in for RhinoCommon's Surface (base class), NurbsSurface and its knot and control point lists.
// Surface's geometric members work through the surface's NURBS form; NurbsSurface overrides them directly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    public partial class Surface : GeometryBase
    {
        protected Surface() { }

        // the NURBS form used by the default members (proxies may override it to avoid a copy per call)
        internal virtual NurbsSurface NurbsForm { get { return ToNurbsSurface(); } }

        /// <summary>
        /// Gives null for any surface that does not override it, unlike RhinoCommon, where every
        /// surface type yields its NURBS form; since NurbsForm calls this, Domain, PointAt,
        /// NormalAt and the other defaults then throw a null reference for such a surface.
        /// </summary>
        public virtual NurbsSurface ToNurbsSurface() { return null; }

        public override bool HasBrepForm { get { return true; } }

        public virtual Interval Domain(int direction) { return NurbsForm.Domain(direction); }
        /// <summary>
        /// Always fails here unless overridden (only NurbsSurface does), whereas RhinoCommon's
        /// SetDomain reparameterizes any surface type.
        /// </summary>
        public virtual bool SetDomain(int direction, Interval domain) { return false; }
        public virtual int Degree(int direction) { return NurbsForm.Degree(direction); }
        public virtual double[] GetSpanVector(int direction) { return NurbsForm.GetSpanVector(direction); }
        public virtual bool IsPeriodic(int direction) { return NurbsForm.IsPeriodic(direction); }
        public virtual bool IsSingular(int side) { return NurbsForm.IsSingular(side); }
        public int SpanCount(int direction) { return GetSpanVector(direction).Length - 1; }

        // point and partial derivatives: S, Su, Sv, Suu, Suv, Svv, ... (total order, then increasing v order)
        internal virtual Vector3d[] DerivativesAt(double u, double v, int count) { return NurbsForm.DerivativesAt(u, v, count); }

        /// <summary>
        /// Any non-NURBS surface is duplicated as a NurbsSurface (or null when ToNurbsSurface gives
        /// null), unlike RhinoCommon, which keeps the surface's own type.
        /// </summary>
        public override GeometryBase Duplicate()
        {
            NurbsSurface s = ToNurbsSurface();
            if (s != null) CopyUserDataTo(s);
            return s;
        }

        public Point3d PointAt(double u, double v)
        {
            Vector3d p = DerivativesAt(u, v, 0)[0];
            return new Point3d(p.X, p.Y, p.Z);
        }

        /// <summary>
        /// Always reports success here, whereas RhinoCommon's Evaluate returns false when
        /// evaluation fails.
        /// </summary>
        public bool Evaluate(double u, double v, int numberDerivatives, out Point3d point, out Vector3d[] derivatives)
        {
            Vector3d[] d = DerivativesAt(u, v, numberDerivatives);
            point = new Point3d(d[0].X, d[0].Y, d[0].Z);
            derivatives = d.Skip(1).ToArray();
            return true;
        }

        public Vector3d NormalAt(double u, double v)
        {
            Interval du = Domain(0), dv = Domain(1);
            Vector3d n = new Vector3d();
            for (int i = 0; i < 4 && n.Length <= 1e-14; i++)
            {
                // at a collapsed side, step slightly into the surface
                double f = i == 0 ? 0 : Math.Pow(10, -9 + 2 * i);
                Vector3d[] d = DerivativesAt(u + (du.Mid - u) * f, v + (dv.Mid - v) * f, 1);
                n = Vector3d.CrossProduct(d[1], d[2]);
            }
            n.Unitize();
            return n;
        }

        /// <summary>
        /// Always returns true once the search ends, unlike RhinoCommon, which returns false when
        /// no closest point is found.
        /// </summary>
        public bool ClosestPoint(Point3d testPoint, out double u, out double v)
        {
            u = v = 0;
            return ClosestPoint(testPoint, ref u, ref v, false);
        }

        // grid search (unless seeded) then Newton on the squared distance, kept inside the domain
        internal bool ClosestPoint(Point3d testPoint, ref double u, ref double v, bool seeded)
        {
            Interval du = Domain(0), dv = Domain(1);
            Vector3d p = new Vector3d(testPoint.X, testPoint.Y, testPoint.Z);
            if (!seeded)
            {
                double best = double.MaxValue;
                double[] us = Samples(GetSpanVector(0)), vs = Samples(GetSpanVector(1));
                foreach (double a in us)
                    foreach (double b in vs)
                    {
                        double dist = PointAt(a, b).DistanceTo(testPoint);
                        if (dist < best) { best = dist; u = a; v = b; }
                    }
            }
            for (int i = 0; i < 40; i++)
            {
                Vector3d[] d = DerivativesAt(u, v, 2);
                Vector3d r = d[0] - p;
                double fu = d[1] * r, fv = d[2] * r;
                double a = d[1] * d[1] + d[3] * r, b = d[1] * d[2] + d[4] * r, c = d[2] * d[2] + d[5] * r, det = a * c - b * b;
                if (det <= 0 || a <= 0 || c <= 0) break;
                double un = u - (c * fu - b * fv) / det, vn = v - (a * fv - b * fu) / det;
                // a step leaving the domain: clamp it and move along the border only
                bool outU = un < du.Min || un > du.Max, outV = vn < dv.Min || vn > dv.Max;
                if (outU && !outV) vn = v - fv / c;
                if (outV && !outU) un = u - fu / a;
                un = Math.Max(du.Min, Math.Min(du.Max, un));
                vn = Math.Max(dv.Min, Math.Min(dv.Max, vn));
                for (int h = 0; h < 20 && Math.Abs(un - u) + Math.Abs(vn - v) > 1e-7 * (du.Length + dv.Length) && PointAt(un, vn).DistanceTo(testPoint) > PointAt(u, v).DistanceTo(testPoint); h++)
                {
                    un = (u + un) / 2;
                    vn = (v + vn) / 2;
                }
                bool done = Math.Abs(un - u) <= 1e-14 * (1 + Math.Abs(u)) && Math.Abs(vn - v) <= 1e-14 * (1 + Math.Abs(v));
                u = un; v = vn;
                if (done) break;
            }
            return true;
        }

        private static double[] Samples(double[] spans)
        {
            int per = Math.Max(2, 24 / (spans.Length - 1));
            List<double> s = new List<double>();
            for (int i = 0; i + 1 < spans.Length; i++)
                for (int j = 0; j < per; j++) s.Add(spans[i] + (spans[i + 1] - spans[i]) * j / per);
            s.Add(spans[spans.Length - 1]);
            return s.ToArray();
        }

        // 3D curve -> curve in the (u, v) parameter plane, fitted to closest-point samples
        public Curve Pullback(Curve curve3d, double tolerance)
        {
            NurbsCurve n = curve3d == null ? null : curve3d.ToNurbsCurve();
            if (n == null) return null;
            Spline.SubRange(ref n.m_knots, n.m_degree, ref n.m_cv, n.Domain.T0, n.Domain.T1);
            double u = 0, v = 0;
            bool seeded = false;
            Func<double, Point3d> f = t =>
            {
                Point3d q = curve3d.PointAt(t);
                double su = u, sv = v;
                if (!seeded || (ClosestPoint(q, ref su, ref sv, true) && PointAt(su, sv).DistanceTo(q) > tolerance)) ClosestPoint(q, ref su, ref sv, false);
                u = su; v = sv; seeded = true;
                return new Point3d(u, v, 0);
            };
            return Spline.Fit(f, n.m_knots, n.m_degree, 2, tolerance, (a, b) => PointAt(a.X, a.Y).DistanceTo(PointAt(b.X, b.Y)));
        }

        // curve in the (u, v) parameter plane -> 3D curve on the surface
        public Curve Pushup(Curve curve2d, double tolerance)
        {
            NurbsCurve n = curve2d == null ? null : curve2d.ToNurbsCurve();
            if (n == null) return null;
            Spline.SubRange(ref n.m_knots, n.m_degree, ref n.m_cv, n.Domain.T0, n.Domain.T1);
            return Spline.Fit(t => { Point3d q = n.PointAt(t); return PointAt(q.X, q.Y); }, n.m_knots, n.m_degree, 3, tolerance, (a, b) => a.DistanceTo(b));
        }

        // control points moved along the normal at their Greville parameters
        public Surface Offset(double distance, double tolerance)
        {
            NurbsSurface s = ToNurbsSurface();
            NurbsSurface src = NurbsForm;
            for (int i = 0; i < s.Points.CountU; i++)
                for (int j = 0; j < s.Points.CountV; j++)
                {
                    ControlPoint cp = s.Points.GetControlPoint(i, j);
                    cp.Location = cp.Location + src.NormalAt(src.Greville(0, i), src.Greville(1, j)) * distance;
                    s.Points.SetControlPoint(i, j, cp);
                }
            return s;
        }
    }

    public class NurbsSurface : Surface
    {
        internal int m_dimension;
        internal bool m_rational;
        internal int[] m_degree = new int[2];
        internal double[][] m_knots = new double[2][];   // Rhino's convention: point count + degree - 1 knots
        internal double[][] m_cv;                         // rows along u, each v-point homogeneous (x*w, y*w, z*w, w)

        private NurbsSurface() { }

        // clamped uniform knots 0, 1, 2, ...; all points at the origin with weight 1
        public static NurbsSurface Create(int dimension, bool isRational, int order0, int order1, int controlPointCount0, int controlPointCount1)
        {
            NurbsSurface s = new NurbsSurface { m_dimension = dimension, m_rational = isRational };
            int[] order = { order0, order1 }, count = { controlPointCount0, controlPointCount1 };
            for (int d = 0; d < 2; d++)
            {
                s.m_degree[d] = order[d] - 1;
                s.m_knots[d] = new NurbsCurve(3, false, order[d], count[d]).m_knots;
            }
            s.m_cv = new double[count[0]][];
            for (int i = 0; i < count[0]; i++)
            {
                s.m_cv[i] = new double[4 * count[1]];
                for (int j = 0; j < count[1]; j++) s.m_cv[i][4 * j + 3] = 1;
            }
            return s;
        }

        public NurbsSurfacePointList Points { get { return new NurbsSurfacePointList(this); } }
        public NurbsSurfaceKnotList KnotsU { get { return new NurbsSurfaceKnotList(this, 0); } }
        public NurbsSurfaceKnotList KnotsV { get { return new NurbsSurfaceKnotList(this, 1); } }
        public int OrderU { get { return m_degree[0] + 1; } }
        public int OrderV { get { return m_degree[1] + 1; } }
        public bool IsRational { get { return m_rational; } }

        internal int Count(int direction) { return direction == 0 ? m_cv.Length : m_cv[0].Length / 4; }

        // the control net as a spline in one direction: rows of whole point rows laid end to end
        internal double[][] Rows(int direction)
        {
            if (direction == 0) return m_cv;
            int nu = Count(0), nv = Count(1);
            double[][] r = new double[nv][];
            for (int j = 0; j < nv; j++)
            {
                r[j] = new double[4 * nu];
                for (int i = 0; i < nu; i++) Array.Copy(m_cv[i], 4 * j, r[j], 4 * i, 4);
            }
            return r;
        }

        internal void SetRows(int direction, double[][] rows)
        {
            if (direction == 0) { m_cv = rows; return; }
            int nv = rows.Length, nu = rows[0].Length / 4;
            m_cv = new double[nu][];
            for (int i = 0; i < nu; i++)
            {
                m_cv[i] = new double[4 * nv];
                for (int j = 0; j < nv; j++) Array.Copy(rows[j], 4 * i, m_cv[i], 4 * j, 4);
            }
        }

        internal bool IncreaseDegree(int direction, int desiredDegree)
        {
            if (desiredDegree < m_degree[direction]) return false;
            if (desiredDegree == m_degree[direction]) return true;
            double[][] rows = Rows(direction);
            Spline.Elevate(ref m_knots[direction], m_degree[direction], ref rows, desiredDegree);
            SetRows(direction, rows);
            m_degree[direction] = desiredDegree;
            return true;
        }

        internal bool InsertKnot(int direction, double value)
        {
            double[][] rows = Rows(direction);
            if (!Spline.Insert(ref m_knots[direction], m_degree[direction], ref rows, value, false)) return false;
            SetRows(direction, rows);
            return true;
        }

        internal double Greville(int direction, int index)
        {
            double g = 0;
            for (int i = index; i < index + m_degree[direction]; i++) g += m_knots[direction][i];
            Interval d = Domain(direction);
            return Math.Max(d.Min, Math.Min(d.Max, g / m_degree[direction]));
        }

        public bool IncreaseDegreeU(int desiredDegree) { return IncreaseDegree(0, desiredDegree); }
        public bool IncreaseDegreeV(int desiredDegree) { return IncreaseDegree(1, desiredDegree); }

        internal override NurbsSurface NurbsForm { get { return this; } }

        public override NurbsSurface ToNurbsSurface()
        {
            NurbsSurface s = new NurbsSurface { m_dimension = m_dimension, m_rational = m_rational };
            s.m_degree = (int[])m_degree.Clone();
            s.m_knots = m_knots.Select(k => (double[])k.Clone()).ToArray();
            s.m_cv = m_cv.Select(r => (double[])r.Clone()).ToArray();
            CopyUserDataTo(s);
            return s;
        }

        public override GeometryBase Duplicate() { return ToNurbsSurface(); }

        /// <summary>
        /// Checks only that each direction has more control points than its degree, whereas
        /// RhinoCommon's validity test also inspects the knot vectors and the points.
        /// </summary>
        public override bool IsValid { get { return Count(0) > m_degree[0] && Count(1) > m_degree[1]; } }

        public override Interval Domain(int direction)
        {
            return new Interval(m_knots[direction][m_degree[direction] - 1], m_knots[direction][Count(direction) - 1]);
        }

        public override bool SetDomain(int direction, Interval domain)
        {
            if (!(domain.T1 > domain.T0)) return false;
            Interval d = Domain(direction);
            double[] k = m_knots[direction];
            for (int i = 0; i < k.Length; i++) k[i] = domain.ParameterAt(d.NormalizedParameterAt(k[i]));
            return true;
        }

        public override int Degree(int direction) { return m_degree[direction]; }

        public override double[] GetSpanVector(int direction)
        {
            return m_knots[direction].Skip(m_degree[direction] - 1).Take(Count(direction) - m_degree[direction] + 1).Distinct().ToArray();
        }

        public override bool IsPeriodic(int direction) { return Spline.Periodic(m_knots[direction], m_degree[direction], Rows(direction)); }

        // side 0: v = min, 1: u = max, 2: v = max, 3: u = min; singular when that side's points coincide
        public override bool IsSingular(int side)
        {
            NurbsSurfacePointList pts = Points;
            int n = side % 2 == 0 ? pts.CountU : pts.CountV;
            Point3d first = Corner(side, 0);
            for (int i = 1; i < n; i++)
                if (Corner(side, i).DistanceTo(first) > 1e-10 * (1 + Math.Abs(first.X) + Math.Abs(first.Y) + Math.Abs(first.Z))) return false;
            return true;
        }

        private Point3d Corner(int side, int i)
        {
            NurbsSurfacePointList pts = Points;
            switch (side)
            {
                case 0: return pts.GetControlPoint(i, 0).Location;
                case 1: return pts.GetControlPoint(pts.CountU - 1, i).Location;
                case 2: return pts.GetControlPoint(i, pts.CountV - 1).Location;
                default: return pts.GetControlPoint(0, i).Location;
            }
        }

        internal override Vector3d[] DerivativesAt(double u, double v, int count)
        {
            int nv = Count(1);
            double[][] au = Spline.Eval(m_knots[0], m_degree[0], m_cv, u, count);
            double[][][] aw = new double[count + 1][][];
            for (int a = 0; a <= count; a++)
            {
                double[][] pts = new double[nv][];
                for (int j = 0; j < nv; j++) { pts[j] = new double[4]; Array.Copy(au[a], 4 * j, pts[j], 0, 4); }
                aw[a] = Spline.Eval(m_knots[1], m_degree[1], pts, v, count - a);
            }
            // rational partial derivatives (NURBS Book A4.4)
            Vector3d[,] skl = new Vector3d[count + 1, count + 1];
            for (int k = 0; k <= count; k++)
                for (int l = 0; l <= count - k; l++)
                {
                    Vector3d s = new Vector3d(aw[k][l][0], aw[k][l][1], aw[k][l][2]);
                    for (int j = 1; j <= l; j++) s = s - skl[k, l - j] * (Spline.Binomial(l, j) * aw[0][j][3]);
                    for (int i = 1; i <= k; i++)
                    {
                        s = s - skl[k - i, l] * (Spline.Binomial(k, i) * aw[i][0][3]);
                        for (int j = 1; j <= l; j++) s = s - skl[k - i, l - j] * (Spline.Binomial(k, i) * Spline.Binomial(l, j) * aw[i][j][3]);
                    }
                    skl[k, l] = s / aw[0][0][3];
                }
            List<Vector3d> res = new List<Vector3d>();
            for (int t = 0; t <= count; t++)
                for (int j = 0; j <= t; j++) res.Add(skl[t - j, j]);
            return res.ToArray();
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class NurbsSurfaceKnotList : IEnumerable<double>
    {
        private readonly NurbsSurface m_surface;
        private readonly int m_direction;

        internal NurbsSurfaceKnotList(NurbsSurface surface, int direction) { m_surface = surface; m_direction = direction; }

        public int Count { get { return m_surface.m_knots[m_direction].Length; } }

        public double this[int index]
        {
            get { return m_surface.m_knots[m_direction][index]; }
            set { m_surface.m_knots[m_direction][index] = value; }
        }

        public bool InsertKnot(double value) { return m_surface.InsertKnot(m_direction, value); }

        public IEnumerator<double> GetEnumerator() { return ((IEnumerable<double>)m_surface.m_knots[m_direction]).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class NurbsSurfacePointList : IEnumerable<ControlPoint>
    {
        private readonly NurbsSurface m_surface;

        internal NurbsSurfacePointList(NurbsSurface surface) { m_surface = surface; }

        public int CountU { get { return m_surface.Count(0); } }
        public int CountV { get { return m_surface.Count(1); } }

        public ControlPoint GetControlPoint(int u, int v)
        {
            double[] r = m_surface.m_cv[u];
            return new ControlPoint(r[4 * v], r[4 * v + 1], r[4 * v + 2], r[4 * v + 3]);
        }

        public bool SetControlPoint(int u, int v, ControlPoint cp)
        {
            double[] r = m_surface.m_cv[u];
            r[4 * v] = cp.X; r[4 * v + 1] = cp.Y; r[4 * v + 2] = cp.Z; r[4 * v + 3] = cp.W;
            if (cp.W != 1) m_surface.m_rational = true;
            return true;
        }

        public IEnumerator<ControlPoint> GetEnumerator()
        {
            for (int u = 0; u < CountU; u++)
                for (int v = 0; v < CountV; v++) yield return GetControlPoint(u, v);
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
