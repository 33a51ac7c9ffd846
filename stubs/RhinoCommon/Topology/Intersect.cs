// Stand-in for RhinoCommon's Rhino.Geometry.Intersect (Intersection, CurveIntersections, IntersectionEvent),
// Curve.PullToBrepFace and AreaMassProperties. Intersections are found by sampling plus refinement:
// a curve lying on the other object gives an overlap, a crossing gives a point.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Intersect;

namespace Rhino.Geometry.Intersect
{
    public class IntersectionEvent
    {
        internal bool overlap;
        public bool IsPoint { get { return !overlap; } }
        public bool IsOverlap { get { return overlap; } }
        public Point3d PointA { get; internal set; }
        public double ParameterA { get; internal set; }
        public double ParameterB { get; internal set; }
        public Interval OverlapA { get; internal set; }
        public Interval OverlapB { get; internal set; }
    }

    public class CurveIntersections : IEnumerable<IntersectionEvent>
    {
        readonly List<IntersectionEvent> events;
        internal CurveIntersections(List<IntersectionEvent> events) { this.events = events; }
        public int Count { get { return events.Count; } }
        public IntersectionEvent this[int index] { get { return events[index]; } }
        public IEnumerator<IntersectionEvent> GetEnumerator() { return events.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public static class Intersection
    {
        public static CurveIntersections CurveCurve(Curve curveA, Curve curveB, double tolerance, double overlapTolerance)
        {
            Func<double, double> paramB = t => { double tb; curveB.ClosestPoint(curveA.PointAt(t), out tb); return tb; };
            Func<double, double> dist = t => curveA.PointAt(t).DistanceTo(curveB.PointAt(paramB(t)));
            List<double> extra = new List<double>();
            foreach (Point3d p in new[] { curveB.PointAtStart, curveB.PointAtEnd })
            {
                double ta;
                if (curveA.ClosestPoint(p, out ta)) extra.Add(ta);
            }
            List<IntersectionEvent> events = new List<IntersectionEvent>();
            List<Interval> runs; List<double> points;
            Sweep.Run(curveA.Domain, SampleCount(curveA), extra, dist, (a, b) => curveA.PointAt(a).DistanceTo(curveA.PointAt(b)), Math.Max(tolerance, overlapTolerance), tolerance, out runs, out points);
            Interval db = curveB.Domain;
            Func<double, Point3d, double> snapB = (tb, p) =>
            {
                if (curveB.PointAtStart.DistanceTo(p) <= TopoUtil.SqrtEpsilon * (1 + db.Length)) return db.T0;
                if (curveB.PointAtEnd.DistanceTo(p) <= TopoUtil.SqrtEpsilon * (1 + db.Length)) return db.T1;
                return tb;
            };
            foreach (Interval r in runs)
            {
                Point3d p0 = curveA.PointAt(r.T0), p1 = curveA.PointAt(r.T1);
                double b0 = snapB(paramB(r.T0), p0), b1 = snapB(paramB(r.T1), p1);
                events.Add(new IntersectionEvent { overlap = true, OverlapA = r, OverlapB = new Interval(b0, b1), ParameterA = r.T0, ParameterB = b0, PointA = p0 });
            }
            foreach (double t in points)
            {
                double tb = paramB(t);
                events.Add(new IntersectionEvent { ParameterA = t, ParameterB = tb, PointA = curveA.PointAt(t) });
            }
            return new CurveIntersections(events.OrderBy(e => e.ParameterA).ToList());
        }

        public static bool CurveBrep(Curve curve, Brep brep, double tolerance, out Curve[] overlapCurves, out Point3d[] intersectionPoints)
        {
            double[][] seeds = new double[brep.Faces.Count][];
            double cutoff = tolerance + 4 * curve.GetLength() / SampleCount(curve);
            Func<double, double> dist = t => { double u, v, d; brep.ClosestFace(curve.PointAt(t), seeds, tolerance, cutoff, out u, out v, out d); return d; };
            List<double> extra = brep.Vertices.Select(v => { double t; curve.ClosestPoint(v.Location, out t); return t; }).ToList();
            List<Interval> runs; List<double> points;
            Sweep.Run(curve.Domain, SampleCount(curve), extra, dist, (a, b) => curve.PointAt(a).DistanceTo(curve.PointAt(b)), tolerance, tolerance, out runs, out points);
            // overlap curves are new geometry: they carry none of the input curve's user data
            overlapCurves = runs.Select(r => curve.Trim(r)).Where(c => c != null).ToArray();
            foreach (Curve c in overlapCurves) c.ClearUserData();
            intersectionPoints = points.Select(t => curve.PointAt(t)).ToArray();
            // This stub always returns true, whereas in RhinoCommon a false result means that the
            // calculation failed.
            return true;
        }

        /// <summary>
        /// This stub only finds the parts of each brep's edges that lie on or cross the other brep,
        /// and it always returns true. RhinoCommon, by contrast, intersects the faces' surfaces
        /// themselves. As a result, two faces crossing through their interiors give no curve here.
        /// </summary>
        public static bool BrepBrep(Brep brepA, Brep brepB, double tolerance, out Curve[] intersectionCurves, out Point3d[] intersectionPoints)
        {
            // the shared parts of edges: edges of one brep lying on the other brep
            List<Curve> curves = new List<Curve>();
            List<Point3d> pts = new List<Point3d>();
            foreach (var pair in new[] { Tuple.Create(brepA, brepB), Tuple.Create(brepB, brepA) })
                foreach (BrepEdge e in pair.Item1.Edges)
                {
                    Curve[] oc; Point3d[] op;
                    CurveBrep(e.EdgeCurve, pair.Item2, tolerance, out oc, out op);
                    foreach (Curve c in oc)
                    {
                        Point3d m = c.PointAt(c.Domain.Mid);
                        bool known = curves.Any(k =>
                        {
                            double t;
                            return k.ClosestPoint(m, out t) && k.PointAt(t).DistanceTo(m) <= tolerance
                                && (Same(k.PointAtStart, c.PointAtStart, c.PointAtEnd, tolerance) && Same(k.PointAtEnd, c.PointAtStart, c.PointAtEnd, tolerance));
                        });
                        if (!known && c.GetLength() > tolerance) curves.Add(c);
                    }
                    foreach (Point3d p in op)
                        if (!pts.Any(q => q.DistanceTo(p) <= tolerance)) pts.Add(p);
                }
            pts.RemoveAll(p => curves.Any(c => { double t; return c.ClosestPoint(p, out t) && c.PointAt(t).DistanceTo(p) <= tolerance; }));
            intersectionCurves = curves.ToArray();
            intersectionPoints = pts.ToArray();
            return true;
        }

        static bool Same(Point3d p, Point3d a, Point3d b, double tol) { return p.DistanceTo(a) <= tol || p.DistanceTo(b) <= tol; }

        public static Polyline[] MeshPlane(Mesh mesh, Plane plane)
        {
            Vector3d n = plane.ZAxis;
            List<Point3d> vs = mesh.Vertices.P;
            double[] h = vs.Select(p => (p - plane.Origin) * n).ToArray();
            List<Point3d[]> segs = new List<Point3d[]>();
            foreach (MeshFace f in mesh.Faces.F)
            {
                int[] idx = f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C };
                List<Point3d> cut = new List<Point3d>();
                for (int k = 0; k < idx.Length; k++)
                {
                    int a = idx[k], b = idx[(k + 1) % idx.Length];
                    if ((h[a] < 0) == (h[b] < 0)) continue;
                    double s = h[a] / (h[a] - h[b]);
                    cut.Add(vs[a] + (vs[b] - vs[a]) * s);
                }
                for (int k = 0; k + 1 < cut.Count; k += 2) segs.Add(new[] { cut[k], cut[k + 1] });
            }
            if (segs.Count == 0) return null;
            // chain the segments into polylines
            double tol = 1e-9;
            List<Polyline> result = new List<Polyline>();
            while (segs.Count > 0)
            {
                List<Point3d> chain = new List<Point3d>(segs[0]);
                segs.RemoveAt(0);
                bool grown = true;
                while (grown)
                {
                    grown = false;
                    for (int k = 0; k < segs.Count; k++)
                    {
                        Point3d a = segs[k][0], b = segs[k][1];
                        if (a.DistanceTo(chain[chain.Count - 1]) <= tol) chain.Add(b);
                        else if (b.DistanceTo(chain[chain.Count - 1]) <= tol) chain.Add(a);
                        else if (a.DistanceTo(chain[0]) <= tol) chain.Insert(0, b);
                        else if (b.DistanceTo(chain[0]) <= tol) chain.Insert(0, a);
                        else continue;
                        segs.RemoveAt(k);
                        grown = true;
                        break;
                    }
                }
                Polyline pl = new Polyline();
                foreach (Point3d p in chain) pl.Add(p);
                result.Add(pl);
            }
            return result.ToArray();
        }

        internal static int SampleCount(Curve c)
        {
            return Math.Max(64, Math.Min(400, c.SpanCount * 16));
        }
    }

    /// <summary>Samples a distance function over a domain: runs of zero distance and isolated zeros.</summary>
    static class Sweep
    {
        internal static void Run(Interval dom, int n, IEnumerable<double> extra, Func<double, double> dist, Func<double, double, double> chord, double overlapTol, double pointTol, out List<Interval> runs, out List<double> points)
        {
            List<double> ts = Enumerable.Range(0, n + 1).Select(i => dom.T0 + dom.Length * i / n).ToList();
            List<double> ends = extra.Where(t => t > dom.T0 && t < dom.T1).ToList();
            ts.AddRange(ends);
            ts = ts.Distinct().OrderBy(t => t).ToList();
            double[] d = ts.Select(dist).ToArray();
            runs = new List<Interval>();
            points = new List<double>();
            double eps = 1e-12 * (1 + Math.Abs(dom.Length));
            int i = 0;
            while (i < ts.Count)
            {
                if (d[i] > overlapTol) { i++; continue; }
                int j = i;
                while (j + 1 < ts.Count && d[j + 1] <= overlapTol) j++;
                if (j > i)
                {
                    double a = i == 0 ? ts[0] : Bisect(ts[i - 1], ts[i], dist, overlapTol, eps);
                    double b = j == ts.Count - 1 ? ts[j] : Bisect(ts[j + 1], ts[j], dist, overlapTol, eps);
                    // an overlap ends where the other object ends, when that is within tolerance
                    foreach (double x in ends)
                    {
                        if (i > 0 && x >= ts[i - 1] && x <= ts[i] && chord(x, a) <= overlapTol) a = x;
                        if (j < ts.Count - 1 && x >= ts[j] && x <= ts[j + 1] && chord(x, b) <= overlapTol) b = x;
                    }
                    runs.Add(new Interval(a, b));
                }
                i = j + 1;
            }
            for (int k = 0; k < ts.Count; k++)
            {
                if ((k > 0 && d[k - 1] < d[k]) || (k + 1 < ts.Count && d[k + 1] < d[k])) continue;
                if (runs.Any(r => ts[k] >= r.T0 - eps && ts[k] <= r.T1 + eps)) continue;
                if (d[k] > pointTol + Math.Max(Gap(ts, k - 1, k, chord), Gap(ts, k, k + 1, chord))) continue;
                double lo = ts[Math.Max(0, k - 1)], hi = ts[Math.Min(ts.Count - 1, k + 1)];
                for (int it = 0; it < 80; it++)
                {
                    double m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
                    if (dist(m1) < dist(m2)) hi = m2; else lo = m1;
                }
                double t = 0.5 * (lo + hi);
                if (Math.Abs(t - dom.T0) < 1e-9 * (1 + dom.Length) && dist(dom.T0) <= pointTol) t = dom.T0;
                if (Math.Abs(t - dom.T1) < 1e-9 * (1 + dom.Length) && dist(dom.T1) <= pointTol) t = dom.T1;
                if (dist(t) <= pointTol && !points.Any(p => Math.Abs(p - t) <= 1e-7 * (1 + dom.Length))) points.Add(t);
            }
        }

        static double Gap(List<double> ts, int a, int b, Func<double, double, double> chord)
        {
            return a < 0 || b >= ts.Count ? 0 : chord(ts[a], ts[b]);
        }

        /// <summary>Between a parameter off the object and one on it, the first parameter on it.</summary>
        static double Bisect(double off, double on, Func<double, double> dist, double tol, double eps)
        {
            for (int it = 0; it < 60 && Math.Abs(on - off) > eps; it++)
            {
                double m = 0.5 * (on + off);
                if (dist(m) <= tol) on = m; else off = m;
            }
            return on;
        }
    }
}

namespace Rhino.Geometry
{
    public partial class Curve
    {
        /// <summary>Projects the curve to the closest points of the face; a curve already on the face comes back as it is.</summary>
        public static Curve[] PullToBrepFace(Curve curve, BrepFace face, double tolerance)
        {
            int n = Intersection.SampleCount(curve);
            Interval dom = curve.Domain;
            List<Point3d> pts = new List<Point3d>();
            bool onFace = true;
            for (int i = 0; i <= n; i++)
            {
                Point3d p = curve.PointAt(dom.T0 + dom.Length * i / n);
                double u, v;
                face.ClosestPoint(p, out u, out v);
                Point3d q = face.PointAt(u, v);
                if (q.DistanceTo(p) > tolerance) onFace = false;
                pts.Add(q);
            }
            if (onFace) return new[] { curve.DuplicateCurve() };
            Curve pulled = Curve.CreateInterpolatedCurve(pts, 3);
            return pulled == null || pulled.GetLength() <= tolerance ? new Curve[0] : new[] { pulled };
        }
    }

    public class AreaMassProperties
    {
        public double Area { get; private set; }

        /// <summary>Gauss-Legendre integration of |Su x Sv| over each face's (untrimmed) domain.</summary>
        public static AreaMassProperties Compute(Brep brep)
        {
            double[] g = { -0.8611363115940526, -0.3399810435848563, 0.3399810435848563, 0.8611363115940526 };
            double[] w = { 0.3478548451374538, 0.6521451548625461, 0.6521451548625461, 0.3478548451374538 };
            const int cells = 8;
            double area = 0;
            // Trims are not applied in this stub, so a face's holes and the cut-away parts of its
            // surface add to the area. RhinoCommon's area covers only the trimmed face.
            foreach (BrepFace f in brep.Faces)
            {
                Surface s = f.UnderlyingSurface();
                Interval du = s.Domain(0), dv = s.Domain(1);
                double hu = du.Length / cells, hv = dv.Length / cells;
                for (int ci = 0; ci < cells; ci++)
                    for (int cj = 0; cj < cells; cj++)
                        for (int a = 0; a < 4; a++)
                            for (int b = 0; b < 4; b++)
                            {
                                double u = du.T0 + hu * (ci + 0.5 + 0.5 * g[a]), v = dv.T0 + hv * (cj + 0.5 + 0.5 * g[b]);
                                Point3d p; Vector3d[] d;
                                s.Evaluate(u, v, 1, out p, out d);
                                area += Vector3d.CrossProduct(d[0], d[1]).Length * w[a] * w[b] * hu * hv / 4;
                            }
            }
            return new AreaMassProperties { Area = area };
        }
    }
}
