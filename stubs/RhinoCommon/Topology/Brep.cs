// Stand-in for RhinoCommon's Rhino.Geometry.Brep (boundary representation) and Surface.ToBrep().
// A Brep holds surfaces, 2D trim curves and 3D edge curves, and the topology that ties them together
// (faces, loops, trims, edges, vertices), all addressed by index as in RhinoCommon.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    public enum BrepLoopType { Unknown = 0, Outer = 1, Inner = 2, Slit = 3, CurveOnSurface = 4, PointOnSurface = 5 }

    public partial class Surface
    {
        /// <summary>An untrimmed single-face brep: south, east, north, west sides (collapsed sides get singular trims).</summary>
        public Brep ToBrep()
        {
            Brep b = new Brep();
            Surface s = Duplicate() as Surface;
            b.S.Add(s);
            b.AddUntrimmedFace(0);
            return b;
        }
    }

    public class Brep : GeometryBase
    {
        internal readonly List<Surface> S = new List<Surface>();
        internal readonly List<Curve> C2 = new List<Curve>();
        internal readonly List<Curve> C3 = new List<Curve>();
        internal readonly List<BrepFace> F = new List<BrepFace>();
        internal readonly List<BrepEdge> E = new List<BrepEdge>();
        internal readonly List<BrepTrim> T = new List<BrepTrim>();
        internal readonly List<BrepLoop> L = new List<BrepLoop>();
        internal readonly List<BrepVertex> V = new List<BrepVertex>();

        public BrepFaceList Faces { get { return new BrepFaceList(F); } }
        public BrepEdgeList Edges { get { return new BrepEdgeList(E); } }
        public BrepTrimList Trims { get { return new BrepTrimList(T); } }
        public BrepLoopList Loops { get { return new BrepLoopList(L); } }
        public BrepVertexList Vertices { get { return new BrepVertexList(V); } }
        public BrepSurfaceList Surfaces { get { return new BrepSurfaceList(S); } }
        public BrepCurveList Curves2D { get { return new BrepCurveList(C2); } }
        public BrepCurveList Curves3D { get { return new BrepCurveList(C3); } }

        // ---- building ----
        internal BrepVertex AddVertex(Point3d p, double tol)
        {
            if (tol >= 0)
                foreach (BrepVertex v in V)
                    if (v.Location.DistanceTo(p) <= tol) return v;
            BrepVertex nv = new BrepVertex(this, V.Count, p);
            V.Add(nv);
            return nv;
        }

        internal BrepEdge AddEdge(Curve c3, BrepVertex v0, BrepVertex v1)
        {
            C3.Add(c3);
            BrepEdge e = new BrepEdge(this, E.Count, C3.Count - 1, v0.VertexIndex, v1.VertexIndex);
            E.Add(e);
            return e;
        }

        internal BrepTrim AddTrim(Curve c2, BrepEdge edge, BrepLoop loop, bool reversed)
        {
            C2.Add(c2);
            BrepTrim t = new BrepTrim(this, T.Count, C2.Count - 1, edge == null ? -1 : edge.EdgeIndex, loop.LoopIndex, reversed);
            T.Add(t);
            loop.TI.Add(t.TrimIndex);
            if (edge != null) edge.TI.Add(t.TrimIndex);
            return t;
        }

        internal BrepLoop AddLoop(BrepFace f, BrepLoopType type)
        {
            BrepLoop l = new BrepLoop(this, L.Count, f.FaceIndex, type);
            L.Add(l);
            f.LI.Add(l.LoopIndex);
            return l;
        }

        internal BrepFace AddFace(int si)
        {
            BrepFace f = new BrepFace(this, F.Count, si);
            F.Add(f);
            return f;
        }

        internal void AddUntrimmedFace(int si)
        {
            Surface s = S[si];
            BrepFace f = AddFace(si);
            BrepLoop loop = AddLoop(f, BrepLoopType.Outer);
            Interval du = s.Domain(0), dv = s.Domain(1);
            double[] us = { du.T0, du.T1, du.T1, du.T0 }, vs = { dv.T0, dv.T0, dv.T1, dv.T1 };
            BrepVertex[] cv = new BrepVertex[4];
            for (int k = 0; k < 4; k++)
                cv[k] = AddVertex(s.PointAt(us[k], vs[k]), TopoUtil.ZeroTolerance);
            for (int k = 0; k < 4; k++)
            {
                int a = k, b = (k + 1) % 4;
                bool rev = k >= 2; // north and west edges run with increasing parameter, their trims backwards
                Point3d pa = new Point3d(us[a], vs[a], 0), pb = new Point3d(us[b], vs[b], 0);
                Interval dom = k % 2 == 0 ? du : dv;
                Curve c2 = TopoUtil.Line(pa, pb, dom);
                Curve c3 = TopoUtil.IsoCurve(s, k % 2 == 0 ? 1 : 0, k == 0 || k == 3 ? 0 : 1);
                if (c3 == null || c3.GetLength() <= TopoUtil.ZeroTolerance)
                {
                    AddTrim(c2, null, loop, false);
                    continue;
                }
                BrepEdge e = rev ? AddEdge(c3, cv[b], cv[a]) : AddEdge(c3, cv[a], cv[b]);
                AddTrim(c2, e, loop, rev);
            }
        }

        /// <summary>Copies the given faces (of any breps) into a new brep; with tol >= 0 coincident vertices and edges are joined.</summary>
        internal static Brep CopyFaces(IEnumerable<BrepFace> faces, double tol)
        {
            Brep b = new Brep();
            Dictionary<object, BrepEdge> edgeMap = new Dictionary<object, BrepEdge>();
            Dictionary<object, BrepVertex> vertexMap = new Dictionary<object, BrepVertex>();
            Dictionary<BrepEdge, bool> flipped = new Dictionary<BrepEdge, bool>();
            foreach (BrepFace face in faces)
            {
                Brep src = face.Brep;
                Surface s = src.S[face.SurfaceIndex].Duplicate() as Surface;
                b.S.Add(s);
                BrepFace nf = b.AddFace(b.S.Count - 1);
                face.CopyUserDataTo(nf);
                foreach (int li in face.LI)
                {
                    BrepLoop loop = src.L[li];
                    BrepLoop nl = b.AddLoop(nf, loop.LoopType);
                    loop.CopyUserDataTo(nl);
                    foreach (int ti in loop.TI)
                    {
                        BrepTrim t = src.T[ti];
                        BrepEdge ne = null;
                        bool rev = t.rev;
                        if (t.EI >= 0)
                        {
                            BrepEdge e = src.E[t.EI];
                            if (!edgeMap.TryGetValue(e, out ne))
                            {
                                BrepVertex v0 = b.MapVertex(e.StartVertex, vertexMap, tol), v1 = b.MapVertex(e.EndVertex, vertexMap, tol);
                                bool flip = false;
                                if (tol >= 0) ne = b.FindEdge(e, v0, v1, tol, out flip);
                                if (ne == null)
                                {
                                    Curve c3 = src.C3[e.CI].Duplicate() as Curve;
                                    ne = b.AddEdge(c3, v0, v1);
                                    e.CopyUserDataTo(ne);
                                }
                                edgeMap[e] = ne;
                                flipped[e] = flip;
                            }
                            if (flipped[e]) rev = !rev;
                        }
                        Curve c2 = src.C2[t.CI].Duplicate() as Curve;
                        BrepTrim nt = b.AddTrim(c2, ne, nl, rev);
                        t.CopyUserDataTo(nt);
                    }
                }
            }
            return b;
        }

        BrepVertex MapVertex(BrepVertex v, Dictionary<object, BrepVertex> map, double tol)
        {
            BrepVertex nv;
            if (!map.TryGetValue(v, out nv))
            {
                int count = V.Count;
                nv = AddVertex(v.Location, tol);
                if (V.Count > count) v.CopyUserDataTo(nv);
                map[v] = nv;
            }
            return nv;
        }

        BrepEdge FindEdge(BrepEdge e, BrepVertex v0, BrepVertex v1, double tol, out bool flip)
        {
            flip = false;
            Point3d mid = e.PointAt(e.Domain.Mid);
            foreach (BrepEdge x in E)
            {
                bool same = x.SVI == v0.VertexIndex && x.EVI == v1.VertexIndex, opp = x.SVI == v1.VertexIndex && x.EVI == v0.VertexIndex;
                if (!same && !opp) continue;
                double t;
                if (x.ClosestPoint(mid, out t) && x.PointAt(t).DistanceTo(mid) <= tol)
                {
                    flip = !same;
                    return x;
                }
            }
            return null;
        }

        // ---- RhinoCommon members ----
        public Brep DuplicateBrep()
        {
            Brep b = CopyFaces(F, -1);
            CopyUserDataTo(b);
            return b;
        }

        public override GeometryBase Duplicate()
        {
            return DuplicateBrep();
        }

        public override bool HasBrepForm { get { return true; } }

        public static Brep MergeBreps(IEnumerable<Brep> brepsToMerge, double tolerance)
        {
            List<Brep> list = brepsToMerge.Where(x => x != null).ToList();
            if (list.Count == 0) return null;
            return CopyFaces(list.SelectMany(x => x.F), -1);
        }

        public static Brep[] JoinBreps(IEnumerable<Brep> brepsToJoin, double tolerance)
        {
            List<Brep> list = brepsToJoin.Where(x => x != null).ToList();
            if (list.Count == 0) return null;
            Brep all = CopyFaces(list.SelectMany(x => x.F), tolerance);
            // split into groups of faces connected through shared edges
            int[] group = Enumerable.Range(0, all.F.Count).ToArray();
            Func<int, int> root = null;
            root = i => group[i] == i ? i : (group[i] = root(group[i]));
            foreach (BrepEdge e in all.E)
            {
                int[] af = e.AdjacentFaces();
                for (int k = 1; k < af.Length; k++) group[root(af[k])] = root(af[0]);
            }
            List<Brep> result = new List<Brep>();
            foreach (var g in Enumerable.Range(0, all.F.Count).GroupBy(i => root(i)))
                result.Add(CopyFaces(g.Select(i => all.F[i]), -1));
            return result.ToArray();
        }

        public static Brep CopyTrimCurves(BrepFace trimSource, Surface surfaceSource, double tolerance)
        {
            Brep b = CopyFaces(new[] { trimSource }, -1);
            Surface s = surfaceSource.Duplicate() as Surface;
            b.S[0] = s;
            // the trims stay in the (same) parameter domain; the edges and vertices follow the new surface
            foreach (BrepEdge e in b.E)
            {
                BrepTrim t = b.T[e.TI[0]];
                Curve c2 = b.C2[t.CI];
                Curve c3 = TopoUtil.CurveOnSurface(s, c2, t.rev);
                b.C3[e.CI].CopyUserDataTo(c3);
                b.C3[e.CI] = c3;
            }
            foreach (BrepVertex v in b.V)
                foreach (BrepEdge e in b.E)
                {
                    if (e.SVI == v.VertexIndex) { v.Location = e.PointAtStart; break; }
                    if (e.EVI == v.VertexIndex) { v.Location = e.PointAtEnd; break; }
                }
            return b;
        }

        public bool IsDuplicate(Brep other, double tolerance)
        {
            if (other == null || other.F.Count != F.Count || other.E.Count != E.Count || other.V.Count != V.Count) return false;
            foreach (BrepVertex v in V)
                if (!other.V.Any(w => w.Location.DistanceTo(v.Location) <= tolerance)) return false;
            for (int i = 0; i < F.Count; i++)
                foreach (Point3d p in TopoUtil.Grid(F[i], 4))
                    if (other.ClosestPoint(p).DistanceTo(p) > tolerance) return false;
            return true;
        }

        public Point3d ClosestPoint(Point3d testPoint)
        {
            double u, v, d;
            BrepFace f = ClosestFace(testPoint, null, 0, double.MaxValue, out u, out v, out d);
            return f == null ? Point3d.Unset : f.PointAt(u, v);
        }

        public bool ClosestPoint(Point3d testPoint, out Point3d closestPoint, out ComponentIndex ci, out double s, out double t, double maximumDistance, out Vector3d normal)
        {
            closestPoint = Point3d.Unset; ci = new ComponentIndex(); s = t = TopoUtil.UnsetValue; normal = new Vector3d();
            double u, v, best;
            BrepFace f = ClosestFace(testPoint, null, 0, double.MaxValue, out u, out v, out best);
            if (f == null || (maximumDistance > 0 && best > maximumDistance)) return false;
            closestPoint = f.PointAt(u, v); s = u; t = v;
            normal = f.NormalAt(u, v);
            ci = new ComponentIndex(ComponentIndexType.BrepFace, f.FaceIndex);
            // a closest point on a face border reports the edge (s = edge parameter), as Rhino does
            foreach (BrepEdge e in E)
            {
                if (!e.AdjacentFaces().Contains(ci.Index)) continue;
                double te;
                if (e.ClosestPoint(closestPoint, out te) && e.PointAt(te).DistanceTo(closestPoint) <= 1e-6)
                {
                    ci = new ComponentIndex(ComponentIndexType.BrepEdge, e.EdgeIndex);
                    s = te; t = TopoUtil.UnsetValue;
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// The face closest to p; faces whose control point box is farther than the best so far are skipped.
        /// With seeds (one (u, v) or null per face, updated) a seeded local search is kept when it comes within seedTol.
        /// A face whose box lies farther than cutoff only reports that box distance (best then is a lower bound).
        /// </summary>
        internal BrepFace ClosestFace(Point3d p, double[][] seeds, double seedTol, double cutoff, out double u, out double v, out double best)
        {
            BrepFace result = null;
            u = v = 0; best = double.MaxValue;
            foreach (BrepFace f in F)
            {
                NurbsSurface ns = f.NurbsForm;
                double box = ns == null ? double.MaxValue : TopoUtil.BoxDistance(ns, p);
                if (box >= best) continue;
                if (box > cutoff) { best = box; result = f; continue; }
                double fu = 0, fv = 0, d = double.MaxValue;
                double[] seed = seeds == null ? null : seeds[f.FaceIndex];
                if (seed != null)
                {
                    fu = seed[0]; fv = seed[1];
                    ns.ClosestPoint(p, ref fu, ref fv, true);
                    d = ns.PointAt(fu, fv).DistanceTo(p);
                }
                if (d > seedTol)
                {
                    ns.ClosestPoint(p, out fu, out fv);
                    d = ns.PointAt(fu, fv).DistanceTo(p);
                }
                if (seeds != null) seeds[f.FaceIndex] = new[] { fu, fv };
                if (d < best) { best = d; u = fu; v = fv; result = f; }
            }
            return result;
        }

        public double GetArea()
        {
            return AreaMassProperties.Compute(this).Area;
        }

        public override bool IsValid
        {
            // Checks only for at least one face, valid surfaces and trim curve indices in range,
            // far less than RhinoCommon's IsValid, which also tests the topology and the
            // tolerances of edges, trims and vertices.
            get { return F.Count > 0 && S.All(x => x != null && x.IsValid) && T.All(x => x.CI >= 0 && x.CI < C2.Count); }
        }

        public static Brep[] CreateBooleanIntersection(Brep firstBrep, Brep secondBrep, double tolerance)
        {
            // approximation: the faces of one brep whose sample points all lie on the other brep
            Func<Brep, Brep, List<BrepFace>> on = (a, b) => a.F.Where(f => TopoUtil.Grid(f, 4).All(p => b.ClosestPoint(p).DistanceTo(p) <= tolerance * 10)).ToList();
            List<BrepFace> common = on(firstBrep, secondBrep);
            if (common.Count == 0) common = on(secondBrep, firstBrep);
            if (common.Count == 0) return new Brep[0];
            return new[] { CopyFaces(common, tolerance) };
        }

        public static Brep[] CreatePipe(Curve rail, double radius, bool localBlending, PipeCapMode cap, bool fitRail, double absoluteTolerance, double angleToleranceRadians)
        {
            // Ignores localBlending, cap, fitRail and both tolerances, and converting one surface
            // gives a single untrimmed face, so the pipe is never capped, unlike RhinoCommon,
            // which adds flat or round caps as PipeCapMode asks.
            return new[] { TopoUtil.Pipe(rail, radius).ToBrep() };
        }
    }
}
