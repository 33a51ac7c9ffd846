// Part of the RhinoCommon stand-in (breps): internal helpers that build the curves and surfaces a brep needs
// (parameter lines, boundary iso-curves, curves on a surface, surface sample grids, pipe surfaces).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    internal static class TopoUtil
    {
        internal const double ZeroTolerance = 1e-12, SqrtEpsilon = 1.490116119384766e-8, UnsetValue = -1.23432101234321e+308;

        /// <summary>A degree-1 curve from a to b over the given domain.</summary>
        internal static NurbsCurve Line(Point3d a, Point3d b, Interval domain)
        {
            NurbsCurve c = new NurbsCurve(3, false, 2, 2);
            c.Points.SetPoint(0, a);
            c.Points.SetPoint(1, b);
            c.Knots[0] = domain.T0;
            c.Knots[1] = domain.T1;
            return c;
        }

        /// <summary>The border curve where parameter constDir is at its domain start (atEnd 0) or end (1); it runs with the other parameter.</summary>
        internal static NurbsCurve IsoCurve(Surface s, int constDir, int atEnd)
        {
            NurbsSurface ns = s.ToNurbsSurface();
            if (ns == null) return null;
            int dir = 1 - constDir;
            int count = dir == 0 ? ns.Points.CountU : ns.Points.CountV;
            int fixedIndex = atEnd == 0 ? 0 : (constDir == 0 ? ns.Points.CountU : ns.Points.CountV) - 1;
            NurbsCurve c = new NurbsCurve(3, ns.IsRational, dir == 0 ? ns.OrderU : ns.OrderV, count);
            for (int k = 0; k < count; k++)
            {
                ControlPoint cp = dir == 0 ? ns.Points.GetControlPoint(k, fixedIndex) : ns.Points.GetControlPoint(fixedIndex, k);
                c.Points.SetPoint(k, cp.Location);
                if (ns.IsRational) c.Points.SetWeight(k, cp.Weight);
            }
            var knots = dir == 0 ? ns.KnotsU : ns.KnotsV;
            for (int k = 0; k < knots.Count; k++) c.Knots[k] = knots[k];
            return c;
        }

        /// <summary>The 3D curve of a parameter curve on a surface, in the trim's direction (reversed: against it).</summary>
        internal static Curve CurveOnSurface(Surface s, Curve c2, bool reversed)
        {
            Interval du = s.Domain(0), dv = s.Domain(1);
            Point3d a = c2.PointAtStart, b = c2.PointAtEnd;
            if (reversed) { Point3d x = a; a = b; b = x; }
            double tol = 1e-9 * (1 + du.Length + dv.Length);
            if (c2.Degree == 1 && c2.SpanCount == 1)
            {
                // whole border lines give the exact border curve
                bool vConst = Math.Abs(a.Y - b.Y) <= tol && Math.Abs(Math.Abs(a.X - b.X) - du.Length) <= tol && a.X < b.X;
                bool uConst = Math.Abs(a.X - b.X) <= tol && Math.Abs(Math.Abs(a.Y - b.Y) - dv.Length) <= tol && a.Y < b.Y;
                if (vConst && (Math.Abs(a.Y - dv.T0) <= tol || Math.Abs(a.Y - dv.T1) <= tol)) return IsoCurve(s, 1, Math.Abs(a.Y - dv.T0) <= tol ? 0 : 1);
                if (uConst && (Math.Abs(a.X - du.T0) <= tol || Math.Abs(a.X - du.T1) <= tol)) return IsoCurve(s, 0, Math.Abs(a.X - du.T0) <= tol ? 0 : 1);
            }
            Interval d = c2.Domain;
            const int n = 32;
            List<Point3d> pts = new List<Point3d>();
            for (int i = 0; i <= n; i++)
            {
                Point3d uv = c2.PointAt(reversed ? d.T1 - d.Length * i / n : d.T0 + d.Length * i / n);
                pts.Add(s.PointAt(uv.X, uv.Y));
            }
            return Curve.CreateInterpolatedCurve(pts, 3);
        }

        /// <summary>Distance from p to the box around the surface's control points (a lower bound of the distance to the surface).</summary>
        internal static double BoxDistance(NurbsSurface s, Point3d p)
        {
            double[] lo = { double.MaxValue, double.MaxValue, double.MaxValue }, hi = { double.MinValue, double.MinValue, double.MinValue };
            foreach (double[] row in s.m_cv)
                for (int k = 0; k + 3 < row.Length; k += 4)
                    for (int c = 0; c < 3; c++)
                    {
                        double x = row[k + c] / row[k + 3];
                        lo[c] = Math.Min(lo[c], x); hi[c] = Math.Max(hi[c], x);
                    }
            double dx = Math.Max(0, Math.Max(lo[0] - p.X, p.X - hi[0])), dy = Math.Max(0, Math.Max(lo[1] - p.Y, p.Y - hi[1])), dz = Math.Max(0, Math.Max(lo[2] - p.Z, p.Z - hi[2]));
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        internal static List<Point3d> Grid(Surface s, int n) { return Grid(s, n, n); }

        /// <summary>(nu+1) x (nv+1) surface points, index i * (nv + 1) + j.</summary>
        internal static List<Point3d> Grid(Surface s, int nu, int nv)
        {
            Interval du = s.Domain(0), dv = s.Domain(1);
            List<Point3d> pts = new List<Point3d>();
            for (int i = 0; i <= nu; i++)
                for (int j = 0; j <= nv; j++)
                    pts.Add(s.PointAt(du.T0 + du.Length * i / nu, dv.T0 + dv.Length * j / nv));
            return pts;
        }

        /// <summary>A degree-1 tube: circles (as 16-gons) of the radius swept along the rail.</summary>
        internal static NurbsSurface Pipe(Curve rail, double radius)
        {
            const int m = 32, k = 16;
            Interval d = rail.Domain;
            NurbsSurface ns = NurbsSurface.Create(3, false, 2, 2, m + 1, k + 1);
            Vector3d t0 = rail.TangentAt(d.T0);
            Vector3d x = Vector3d.CrossProduct(t0, Math.Abs(t0.Z) < 0.9 ? new Vector3d(0, 0, 1) : new Vector3d(1, 0, 0));
            for (int i = 0; i <= m; i++)
            {
                double t = d.T0 + d.Length * i / m;
                Vector3d tan = rail.TangentAt(t);
                x = x - tan * (x * tan); // carry the frame along the rail
                x.Unitize();
                Vector3d y = Vector3d.CrossProduct(tan, x);
                Point3d c = rail.PointAt(t);
                for (int j = 0; j <= k; j++)
                {
                    double a = 2 * Math.PI * j / k;
                    Point3d p = c + x * (radius * Math.Cos(a)) + y * (radius * Math.Sin(a));
                    ns.Points.SetControlPoint(i, j, new ControlPoint(p.X, p.Y, p.Z, 1.0));
                }
                ns.KnotsU[i] = t;
            }
            for (int j = 0; j <= k; j++) ns.KnotsV[j] = 2 * Math.PI * j / k;
            return ns;
        }
    }
}
