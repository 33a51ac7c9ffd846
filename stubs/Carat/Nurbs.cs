// Carat++ stand-in: patches, their refinement (through the Rhino stand-in's NurbsSurface/NurbsCurve) and basis functions.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Rhino.Geometry.Collections;

namespace CaratStandIn
{
    /// <summary>
    /// Holds one NURBS patch with its property values: a curve when Is2D is false, otherwise a
    /// surface whose control net is stored as x, y, z, w at index i + Nu * j. Refine loads the
    /// input knots (end knots dropped) and points into a Rhino NurbsCurve or NurbsSurface and
    /// raises the degree to PDEG/QDEG. It then inserts knots, either splitting every span into
    /// SUBDIV parts or sizing them by ELE_SIZE against a polygon length of the edges, and stores
    /// the result through Set with the end knots restored. Greville, Nearest, Spans and Basis read
    /// the U, V and Net that Set fills. Basis weights the Ders derivatives into rational basis
    /// values for the span's nodes, and Gauss finds Gauss-Legendre points by Newton iteration.
    /// </summary>
    class Patch
    {
        public int Id, P, Q, Nu, Nv = 1, First;     // First: index of node (0,0) in Model.Nodes
        public bool Is2D;
        public double[] U, V;                       // full (clamped) knot vectors of the refined patch
        public double[][] Net;                      // refined control points x, y, z, w; index i + Nu * j
        public string Kind, Prop;                   // MEMBRANE, SHELL, BEAM, CABLE; property text
        public double E, Pr, T, A, Iy, Iz, It, S1, S2, N11, N22, N12;
        public List<double[]> Axes = new List<double[]>();

        // Rhino-form knots (no end knots) of a full knot vector, and the full vector of Rhino-form knots
        static double[] Rhino(double[] k) { return k.Skip(1).Take(k.Length - 2).ToArray(); }
        static double[] Full(IList<double> k) { return new[] { k[0] }.Concat(k).Concat(new[] { k[k.Count - 1] }).ToArray(); }

        // knots the plug-in inserts: every span split into n (INSERT_TYPE 0)
        static List<double> SubDiv(IEnumerable<double[]> spans, int n)
        {
            List<double> ks = new List<double>();
            foreach (double[] s in spans.Where(x => n != 0))
            {
                for (int j = 0; j < n - 1; j++) { ks.Add(s[0] + (j + 1) * (s[1] - s[0]) / n); }
            }
            return ks;
        }
        // the plug-in's length of an edge: polygon through max(5, knots - 2 degree + 2) equal parameter steps
        static double Length(NurbsCurve c)
        {
            int d = Math.Max(5, c.Knots.Count - 2 * c.Degree + 2);
            double min = c.Knots[0], max = c.Knots[c.Knots.Count - 1], len = c.Domain.Length, l = 0;
            Point3d prev = c.PointAt(min);
            for (int i = 1; i < d - 1; i++) { Point3d p = c.PointAt(min + (double)i / d * len); l += (p - prev).Length; prev = p; }
            return l + (c.PointAt(max) - prev).Length;
        }
        // knots the plug-in inserts for an approximate element size (INSERT_TYPE 1)
        static List<double> EleSize(IList<double> k, double domain, double size, double length)
        {
            List<double> ks = new List<double>();
            double f = size / length;
            if (size == 0 || !(f > 0.000001 && f < 1)) { return ks; }
            double h = f * domain;
            for (int i = 0; i < k.Count - 1; i++)
            {
                double a = k[i], b = k[i + 1];
                if (b - a <= h) { continue; }
                int n = Convert.ToInt32(Math.Ceiling((b - a) / h));
                for (int j = 0; j < n - 1; j++) { ks.Add((1 + j) * (1 / Convert.ToDouble(n)) * (b - a) + a); }
            }
            return ks;
        }

        // refine the input patch as the plug-in's RefineGeometry does (same calls, same order, same knot placement)
        public void Refine(int p, int q, double[] u, double[] v, List<double[]> pts, int nu, string rf)
        {
            int pd = (int)P_(rf, "PDEG", p), qd = (int)P_(rf, "QDEG", q), type = (int)P_(rf, "INSERT_TYPE", 0);
            if (!Is2D)
            {
                double[] rk = Rhino(u);
                NurbsCurve c = new NurbsCurve(3, true, p + 1, pts.Count);
                for (int i = 0; i < rk.Length; i++) { c.Knots[i] = rk[i]; }
                for (int i = 0; i < pts.Count; i++) { c.Points.SetPoint(i, new Point3d(pts[i][0], pts[i][1], pts[i][2])); c.Points.SetWeight(i, pts[i][3]); }
                if (pd > p) { c.IncreaseDegree(pd); }
                List<double> ck = Enumerable.Range(0, c.Knots.Count).Select(i => c.Knots[i]).ToList();
                foreach (double k in type == 1 ? EleSize(ck, c.Domain.Length, P_(rf, "ELE_SIZE_U", 0), Length(c))
                    : SubDiv(Enumerable.Range(0, c.SpanCount).Select(i => new[] { c.SpanDomain(i).Min, c.SpanDomain(i).Max }), (int)P_(rf, "SUBDIV_U", 0))) { c.Knots.InsertKnot(k); }
                Set(c.Degree, 0, Full(Enumerable.Range(0, c.Knots.Count).Select(i => c.Knots[i]).ToList()), null,
                    Enumerable.Range(0, c.Points.Count).Select(i => { ControlPoint cp = c.Points[i]; return new[] { cp.Location.X, cp.Location.Y, cp.Location.Z, cp.Weight }; }).ToArray(), c.Points.Count, 1);
                return;
            }
            int nv = pts.Count / nu;
            NurbsSurface sf = NurbsSurface.Create(3, true, p + 1, q + 1, nu, nv);
            double[] ru = Rhino(u), rv = Rhino(v);
            for (int i = 0; i < ru.Length; i++) { sf.KnotsU[i] = ru[i]; }
            for (int i = 0; i < rv.Length; i++) { sf.KnotsV[i] = rv[i]; }
            for (int k = 0; k < pts.Count; k++) { double[] c = pts[k]; sf.Points.SetControlPoint(k % nu, k / nu, new ControlPoint(c[0] * c[3], c[1] * c[3], c[2] * c[3], c[3])); }
            if (pd > p) { sf.IncreaseDegreeU(pd); }
            if (qd > q) { sf.IncreaseDegreeV(qd); }
            if (type == 1)
            {
                double[] len = new double[2];
                for (int dir = 0; dir < 2; dir++)
                {
                    NurbsSurfaceKnotList ka = dir == 0 ? sf.KnotsU : sf.KnotsV, kb = dir == 0 ? sf.KnotsV : sf.KnotsU;
                    int d = Math.Max(5, ka.Count - 2 * sf.Degree(dir) + 2);
                    double min = ka[0], max = ka[ka.Count - 1], iv = sf.Domain(dir).Length;
                    foreach (double fix in new[] { kb[0], kb[kb.Count - 1] })
                    {
                        Func<double, Point3d> at = x => dir == 0 ? sf.PointAt(x, fix) : sf.PointAt(fix, x);
                        Point3d prev = at(min);
                        double l = 0;
                        for (int i = 1; i < d - 1; i++) { Point3d pt = at(min + Convert.ToDouble(i) / Convert.ToDouble(d) * iv); l += (pt - prev).Length; prev = pt; }
                        len[dir] += l + (at(max) - prev).Length;
                    }
                }
                List<double> ku = EleSize(sf.KnotsU.ToList(), sf.Domain(0).Length, P_(rf, "ELE_SIZE_U", 0), len[0] * 0.5);
                List<double> kv = EleSize(sf.KnotsV.ToList(), sf.Domain(1).Length, P_(rf, "ELE_SIZE_V", 0), len[1] * 0.5);
                foreach (double k in ku) { sf.KnotsU.InsertKnot(k); }
                foreach (double k in kv) { sf.KnotsV.InsertKnot(k); }
            }
            else
            {
                for (int dir = 0; dir < 2; dir++)
                {
                    int n = (int)P_(rf, dir == 0 ? "SUBDIV_U" : "SUBDIV_V", 0);
                    double[] sv = sf.GetSpanVector(dir);
                    List<double> ks = SubDiv(Enumerable.Range(0, sf.SpanCount(dir)).Select(i => new[] { sv[i], sv[i + 1] }), n);
                    foreach (double k in ks) { (dir == 0 ? sf.KnotsU : sf.KnotsV).InsertKnot(k); }
                }
            }
            int cu = sf.Points.CountU, cv = sf.Points.CountV;
            Set(sf.Degree(0), sf.Degree(1), Full(sf.KnotsU.ToList()), Full(sf.KnotsV.ToList()), Enumerable.Range(0, cu * cv).Select(k => { ControlPoint c = sf.Points.GetControlPoint(k % cu, k / cu); return new[] { c.Location.X, c.Location.Y, c.Location.Z, c.Weight }; }).ToArray(), cu, cv);
        }
        static double P_(string rf, string key, double def) { return rf == null ? def : CaratStandIn.P.Num(rf, key, def); }

        void Set(int p, int q, double[] u, double[] v, double[][] net, int nu, int nv)
        {
            P = p; Q = q; U = u; V = v; Net = net; Nu = nu; Nv = nv;
        }

        public double[] Greville(int dir)
        {
            double[] k = dir == 0 ? U : V;
            int p = dir == 0 ? P : Q, n = dir == 0 ? Nu : Nv;
            return Enumerable.Range(0, n).Select(i => p == 0 ? k[i] : Enumerable.Range(i + 1, p).Average(r => k[r])).ToArray();
        }

        // node (local index) nearest to the parameter point
        public int Nearest(double u, double v)
        {
            double[] gu = Greville(0);
            int i = Enumerable.Range(0, Nu).OrderBy(a => Math.Abs(gu[a] - u)).First(), j = 0;
            if (Is2D) { double[] gv = Greville(1); j = Enumerable.Range(0, Nv).OrderBy(b => Math.Abs(gv[b] - v)).First(); }
            return i + Nu * j;
        }

        // knot spans (non-empty) of a direction
        public List<double[]> Spans(int dir)
        {
            double[] k = dir == 0 ? U : V;
            List<double[]> s = new List<double[]>();
            for (int i = 0; i < k.Length - 1; i++) { if (k[i + 1] > k[i]) { s.Add(new[] { k[i], k[i + 1] }); } }
            return s;
        }

        // B-spline basis functions and their derivatives up to order d at t (the p+1 functions from span s-p)
        public static double[,] Ders(double[] k, int p, int n, double t, int d, out int s)
        {
            s = p;
            if (t >= k[n]) { s = n - 1; } else { while (s < n - 1 && k[s + 1] <= t) { s++; } }
            double[,] ndu = new double[p + 1, p + 1], res = new double[d + 1, p + 1];
            double[] left = new double[p + 1], right = new double[p + 1];
            ndu[0, 0] = 1;
            for (int j = 1; j <= p; j++)
            {
                left[j] = t - k[s + 1 - j]; right[j] = k[s + j] - t;
                double saved = 0;
                for (int r = 0; r < j; r++)
                {
                    ndu[j, r] = right[r + 1] + left[j - r];
                    double tmp = ndu[r, j - 1] / ndu[j, r];
                    ndu[r, j] = saved + right[r + 1] * tmp;
                    saved = left[j - r] * tmp;
                }
                ndu[j, j] = saved;
            }
            for (int j = 0; j <= p; j++) { res[0, j] = ndu[j, p]; }
            for (int r = 0; r <= p; r++)
            {
                double[,] a = new double[2, p + 1];
                int s1 = 0, s2 = 1;
                a[0, 0] = 1;
                for (int kk = 1; kk <= d; kk++)
                {
                    double dd = 0;
                    int rk = r - kk, pk = p - kk;
                    if (r >= kk) { a[s2, 0] = a[s1, 0] / ndu[pk + 1, rk]; dd = a[s2, 0] * ndu[rk, pk]; }
                    int j1 = rk >= -1 ? 1 : -rk, j2 = (r - 1 <= pk) ? kk - 1 : p - r;
                    for (int j = j1; j <= j2; j++) { a[s2, j] = (a[s1, j] - a[s1, j - 1]) / ndu[pk + 1, rk + j]; dd += a[s2, j] * ndu[rk + j, pk]; }
                    if (r <= pk) { a[s2, kk] = -a[s1, kk - 1] / ndu[pk + 1, r]; dd += a[s2, kk] * ndu[r, pk]; }
                    res[kk, r] = dd;
                    int tmp = s1; s1 = s2; s2 = tmp;
                }
            }
            double f = p;
            for (int kk = 1; kk <= d; kk++) { for (int j = 0; j <= p; j++) { res[kk, j] *= f; } f *= p - kk; }
            return res;
        }

        // rational basis at (u,v): local node indices and R with derivatives
        // 2-D: D[0]=R, D[1]=R_u, D[2]=R_v, D[3]=R_uu, D[4]=R_uv, D[5]=R_vv; 1-D: D[k] = k-th derivative (k <= 3)
        public int[] Basis(double u, double v, out double[][] D)
        {
            int su, sv = 0;
            int dd = Is2D ? 2 : 3;
            double[,] nu = Ders(U, P, Nu, u, Math.Min(dd, Math.Max(P, 0)), out su), nv = Is2D ? Ders(V, Q, Nv, v, Math.Min(2, Q), out sv) : new double[,] { { 1 } };
            int cu = P + 1, cv = Is2D ? Q + 1 : 1, m = cu * cv, nd = Is2D ? 6 : 4;
            int[] idx = new int[m];
            double[][] A = Enumerable.Range(0, nd).Select(x => new double[m]).ToArray();
            D = Enumerable.Range(0, nd).Select(x => new double[m]).ToArray();
            double[] W = new double[nd];
            for (int b = 0; b < cv; b++)
            {
                for (int a = 0; a < cu; a++)
                {
                    int r = a + cu * b, g = (su - P + a) + Nu * (Is2D ? sv - Q + b : 0);
                    double w = Net[g][3];
                    idx[r] = g;
                    Func<int, double> Nu_ = x => x < nu.GetLength(0) ? nu[x, a] : 0;
                    Func<int, double> Nv_ = x => x < nv.GetLength(0) ? nv[x, b] : 0;
                    if (Is2D)
                    {
                        double[] val = { Nu_(0) * Nv_(0), Nu_(1) * Nv_(0), Nu_(0) * Nv_(1), Nu_(2) * Nv_(0), Nu_(1) * Nv_(1), Nu_(0) * Nv_(2) };
                        for (int x = 0; x < 6; x++) { A[x][r] = val[x] * w; W[x] += val[x] * w; }
                    }
                    else { for (int x = 0; x < 4; x++) { A[x][r] = Nu_(x) * w; W[x] += Nu_(x) * w; } }
                }
            }
            for (int r = 0; r < m; r++)
            {
                double R = A[0][r] / W[0];
                D[0][r] = R;
                if (Is2D)
                {
                    double Ru = (A[1][r] - R * W[1]) / W[0], Rv = (A[2][r] - R * W[2]) / W[0];
                    D[1][r] = Ru; D[2][r] = Rv;
                    D[3][r] = (A[3][r] - 2 * Ru * W[1] - R * W[3]) / W[0];
                    D[4][r] = (A[4][r] - Ru * W[2] - Rv * W[1] - R * W[4]) / W[0];
                    D[5][r] = (A[5][r] - 2 * Rv * W[2] - R * W[5]) / W[0];
                }
                else
                {
                    int[,] bin = { { 1, 0, 0, 0 }, { 1, 1, 0, 0 }, { 1, 2, 1, 0 }, { 1, 3, 3, 1 } };
                    for (int k = 1; k < 4; k++)
                    {
                        double s = A[k][r];
                        for (int i = 1; i <= k; i++) { s -= bin[k, i] * D[k - i][r] * W[i]; }
                        D[k][r] = s / W[0];
                    }
                }
            }
            return idx;
        }

        // Gauss-Legendre points and weights on [-1, 1]
        public static double[][] Gauss(int n)
        {
            double[] x = new double[n], w = new double[n];
            for (int i = 0; i < n; i++)
            {
                double z = Math.Cos(Math.PI * (i + 0.75) / (n + 0.5)), dp = 0;
                for (int it = 0; it < 100; it++)
                {
                    double p0 = 1, p1 = 0;
                    for (int j = 0; j < n; j++) { double p2 = p1; p1 = p0; p0 = ((2 * j + 1) * z * p1 - j * p2) / (j + 1); }
                    dp = n * (z * p0 - p1) / (z * z - 1);
                    double z1 = z; z = z1 - p0 / dp;
                    if (Math.Abs(z - z1) < 1e-15) { break; }
                }
                x[i] = -z; w[i] = 2 / ((1 - z * z) * dp * dp);
            }
            return new[] { x, w };
        }
    }
}
