// Stand-in helper (no RhinoCommon counterpart): B-spline algorithms shared by the NURBS curve and surface stand-ins.
// Knots follow Rhino's convention (no end knots: count = points + degree - 1); control points are homogeneous
// vectors (x*w, y*w, z*w, w), or for a surface direction whole rows of them laid end to end.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    internal static class Spline
    {
        // knot vector with the two end knots Rhino leaves out
        internal static double[] Full(double[] k)
        {
            double[] u = new double[k.Length + 2];
            Array.Copy(k, 0, u, 1, k.Length);
            u[0] = k[0];
            u[u.Length - 1] = k[k.Length - 1];
            return u;
        }

        // span index s (into the full vector) with U[s] <= t < U[s+1], kept inside the domain
        internal static int Span(double[] u, int n, int p, double t)
        {
            int s = n - 1;
            while (s > p && (u[s] > t || u[s] == u[s + 1])) s--;
            return s;
        }

        // basis functions and their derivatives up to nd at t (NURBS Book A2.3)
        internal static double[,] Ders(double[] u, int s, double t, int p, int nd)
        {
            double[,] ndu = new double[p + 1, p + 1];
            double[] left = new double[p + 1], right = new double[p + 1];
            ndu[0, 0] = 1;
            for (int j = 1; j <= p; j++)
            {
                left[j] = t - u[s + 1 - j];
                right[j] = u[s + j] - t;
                double saved = 0;
                for (int r = 0; r < j; r++)
                {
                    ndu[j, r] = right[r + 1] + left[j - r];
                    double temp = ndu[r, j - 1] / ndu[j, r];
                    ndu[r, j] = saved + right[r + 1] * temp;
                    saved = left[j - r] * temp;
                }
                ndu[j, j] = saved;
            }
            double[,] ders = new double[nd + 1, p + 1];
            for (int j = 0; j <= p; j++) ders[0, j] = ndu[j, p];
            int m = Math.Min(nd, p);
            double[,] a = new double[2, p + 1];
            for (int r = 0; r <= p; r++)
            {
                int s1 = 0, s2 = 1;
                a[0, 0] = 1;
                for (int k = 1; k <= m; k++)
                {
                    double d = 0;
                    int rk = r - k, pk = p - k;
                    if (r >= k)
                    {
                        a[s2, 0] = a[s1, 0] / ndu[pk + 1, rk];
                        d = a[s2, 0] * ndu[rk, pk];
                    }
                    int j1 = rk >= -1 ? 1 : -rk;
                    int j2 = r - 1 <= pk ? k - 1 : p - r;
                    for (int j = j1; j <= j2; j++)
                    {
                        a[s2, j] = (a[s1, j] - a[s1, j - 1]) / ndu[pk + 1, rk + j];
                        d += a[s2, j] * ndu[rk + j, pk];
                    }
                    if (r <= pk)
                    {
                        a[s2, k] = -a[s1, k - 1] / ndu[pk + 1, r];
                        d += a[s2, k] * ndu[r, pk];
                    }
                    ders[k, r] = d;
                    int tmp = s1; s1 = s2; s2 = tmp;
                }
            }
            double f = p;
            for (int k = 1; k <= m; k++)
            {
                for (int j = 0; j <= p; j++) ders[k, j] *= f;
                f *= p - k;
            }
            return ders;
        }

        // derivatives 0..nd of the (homogeneous) spline at t
        internal static double[][] Eval(double[] k, int p, double[][] pts, double t, int nd)
        {
            double[] u = Full(k);
            int s = Span(u, pts.Length, p, t);
            double[,] d = Ders(u, s, t, p, nd);
            int dim = pts[0].Length;
            double[][] res = new double[nd + 1][];
            for (int i = 0; i <= nd; i++)
            {
                res[i] = new double[dim];
                for (int j = 0; j <= p; j++)
                {
                    double b = d[i, j];
                    if (b == 0) continue;
                    double[] c = pts[s - p + j];
                    for (int q = 0; q < dim; q++) res[i][q] += b * c[q];
                }
            }
            return res;
        }

        internal static double Binomial(int n, int k)
        {
            double r = 1;
            for (int i = 1; i <= k; i++) r = r * (n - k + i) / i;
            return r;
        }

        // Euclidean derivatives from homogeneous ones (NURBS Book A4.2)
        internal static Vector3d[] Rational(double[][] aw)
        {
            Vector3d[] ck = new Vector3d[aw.Length];
            for (int k = 0; k < aw.Length; k++)
            {
                Vector3d v = new Vector3d(aw[k][0], aw[k][1], aw[k][2]);
                for (int i = 1; i <= k; i++) v = v - ck[k - i] * (Binomial(k, i) * aw[i][3]);
                ck[k] = v / aw[0][3];
            }
            return ck;
        }

        // Boehm knot insertion of t (once); ends of the domain allowed when clamping
        internal static bool Insert(ref double[] k, int p, ref double[][] pts, double t, bool allowEnds)
        {
            int n = pts.Length;
            double[] u = Full(k);
            if (t < u[p] || t > u[n] || (!allowEnds && (t <= u[p] || t >= u[n]))) return false;
            if (k.Count(x => x == t) >= p) return false;
            int s = Span(u, n, p, t);
            double[][] q = new double[n + 1][];
            for (int j = 0; j <= n; j++)
            {
                if (j <= s - p) q[j] = (double[])pts[j].Clone();
                else if (j > s) q[j] = (double[])pts[j - 1].Clone();
                else
                {
                    double a = (t - u[j]) / (u[j + p] - u[j]);
                    q[j] = new double[pts[j].Length];
                    for (int c = 0; c < q[j].Length; c++) q[j][c] = a * pts[j][c] + (1 - a) * pts[j - 1][c];
                }
            }
            List<double> nk = k.ToList();
            nk.Insert(s, t);
            k = nk.ToArray();
            pts = q;
            return true;
        }

        // the part of the spline over [t0, t1], clamped at both ends
        internal static void SubRange(ref double[] k, int p, ref double[][] pts, double t0, double t1)
        {
            while (Insert(ref k, p, ref pts, t0, true)) { }
            while (Insert(ref k, p, ref pts, t1, true)) { }
            int f = Array.IndexOf(k, t0), l = Array.LastIndexOf(k, t1);
            pts = pts.Skip(f).Take(l - p + 2 - f).ToArray();
            k = k.Skip(f).Take(l - f + 1).ToArray();
        }

        // degree elevation p -> q: every knot gains q - p multiplicity; the new points come from collocation at the
        // Greville abscissae, exact because the old spline lies in the new space
        internal static void Elevate(ref double[] k, int p, ref double[][] pts, int q)
        {
            SubRange(ref k, p, ref pts, k[p - 1], k[pts.Length - 1]);
            List<double> nk = new List<double>();
            for (int i = 0; i < k.Length; i++)
            {
                nk.Add(k[i]);
                if (i == k.Length - 1 || k[i + 1] != k[i])
                    for (int r = 0; r < q - p; r++) nk.Add(k[i]);
            }
            double[] k2 = nk.ToArray(), u2 = Full(k2);
            int n2 = k2.Length - q + 1;
            double[,] a = new double[n2, n2];
            double[][] rhs = new double[n2][];
            for (int j = 0; j < n2; j++)
            {
                double g = 0;
                for (int i = j; i < j + q; i++) g += k2[i];
                g /= q;
                int s = Span(u2, n2, q, g);
                double[,] b = Ders(u2, s, g, q, 0);
                for (int r = 0; r <= q; r++) a[j, s - q + r] = b[0, r];
                rhs[j] = Eval(k, p, pts, g, 0)[0];
            }
            k = k2;
            pts = Solve(a, rhs);
        }

        // Gaussian elimination with partial pivoting, several right-hand sides
        internal static double[][] Solve(double[,] a, double[][] b)
        {
            int n = b.Length, m = n == 0 ? 0 : b[0].Length;
            a = (double[,])a.Clone();
            double[][] x = b.Select(r => (double[])r.Clone()).ToArray();
            for (int c = 0; c < n; c++)
            {
                int piv = c;
                for (int r = c + 1; r < n; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[piv, c])) piv = r;
                if (piv != c)
                {
                    for (int j = 0; j < n; j++) { double t = a[c, j]; a[c, j] = a[piv, j]; a[piv, j] = t; }
                    double[] tr = x[c]; x[c] = x[piv]; x[piv] = tr;
                }
                for (int r = c + 1; r < n; r++)
                {
                    double f = a[r, c] / a[c, c];
                    if (f == 0) continue;
                    for (int j = c; j < n; j++) a[r, j] -= f * a[c, j];
                    for (int j = 0; j < m; j++) x[r][j] -= f * x[c][j];
                }
            }
            for (int r = n - 1; r >= 0; r--)
            {
                for (int j = r + 1; j < n; j++)
                    for (int q = 0; q < m; q++) x[r][q] -= a[r, j] * x[j][q];
                for (int q = 0; q < m; q++) x[r][q] /= a[r, r];
            }
            return x;
        }

        // least-squares fit (end points interpolated) of a point function, refining the knots until within tol (as measured by distance)
        internal static NurbsCurve Fit(Func<double, Point3d> f, double[] knots, int p, int dim, double tol, Func<Point3d, Point3d, double> distance)
        {
            double[] k = knots;
            for (int iter = 0; ; iter++)
            {
                int n = k.Length - p + 1;
                double[] u = Full(k);
                List<double> ts = new List<double>();
                for (int i = p - 1; i < n - 1; i++)
                    if (k[i + 1] > k[i])
                        for (int j = 0; j < 2 * p + 4; j++) ts.Add(k[i] + (k[i + 1] - k[i]) * j / (2 * p + 4));
                ts.Add(k[n - 1]);
                Point3d[] fs = ts.Select(f).ToArray();
                double[][] pts = new double[n][];
                pts[0] = new[] { fs[0].X, fs[0].Y, fs[0].Z, 1 };
                pts[n - 1] = new[] { fs[fs.Length - 1].X, fs[fs.Length - 1].Y, fs[fs.Length - 1].Z, 1 };
                if (n > 2)
                {
                    double[,] ata = new double[n - 2, n - 2];
                    double[][] atb = new double[n - 2][];
                    for (int i = 0; i < n - 2; i++) atb[i] = new double[4];
                    for (int r = 0; r < ts.Count; r++)
                    {
                        int s = Span(u, n, p, ts[r]);
                        double[,] b = Ders(u, s, ts[r], p, 0);
                        double[] rhs = { fs[r].X, fs[r].Y, fs[r].Z };
                        for (int j = 0; j <= p; j++)
                        {
                            int c = s - p + j;
                            if (c == 0 || c == n - 1)
                                for (int q = 0; q < 3; q++) rhs[q] -= b[0, j] * pts[c][q];
                        }
                        for (int i = 0; i <= p; i++)
                        {
                            int ci = s - p + i - 1;
                            if (ci < 0 || ci >= n - 2) continue;
                            for (int j = 0; j <= p; j++)
                            {
                                int cj = s - p + j - 1;
                                if (cj >= 0 && cj < n - 2) ata[ci, cj] += b[0, i] * b[0, j];
                            }
                            for (int q = 0; q < 3; q++) atb[ci][q] += b[0, i] * rhs[q];
                        }
                    }
                    double[][] sol = Solve(ata, atb);
                    for (int i = 0; i < n - 2; i++) pts[i + 1] = new[] { sol[i][0], sol[i][1], sol[i][2], 1 };
                }
                NurbsCurve crv = new NurbsCurve(dim, p, k, pts);
                double err = 0;
                List<double> mids = new List<double>();
                for (int i = p - 1; i < n - 1; i++)
                {
                    if (k[i + 1] <= k[i]) continue;
                    double e = 0;
                    for (int j = 1; j < 4; j++)
                    {
                        double t = k[i] + (k[i + 1] - k[i]) * (j - 0.5) / 3;
                        e = Math.Max(e, distance(crv.PointAt(t), f(t)));
                    }
                    if (e > tol) mids.Add((k[i] + k[i + 1]) / 2);
                    err = Math.Max(err, e);
                }
                if (err <= tol || iter >= 6) return crv;
                k = k.Concat(mids).OrderBy(x => x).ToArray();
            }
        }

        // periodic: knot spacing wraps around and the first degree points repeat at the end
        internal static bool Periodic(double[] k, int p, double[][] pts)
        {
            int n = pts.Length;
            if (p < 2 || n <= p) return false;
            double period = k[n - 1] - k[p - 1], tol = 1e-12 * (1 + Math.Abs(k[0]) + Math.Abs(period));
            for (int i = 0; i <= 2 * p - 2; i++)
                if (Math.Abs(k[i + n - p] - k[i] - period) > tol) return false;
            for (int i = 0; i < p; i++)
                if (!Same(pts[i], pts[n - p + i])) return false;
            return true;
        }

        internal static bool Same(double[] a, double[] b)
        {
            for (int c = 0; c < a.Length; c++)
                if (Math.Abs(a[c] - b[c]) > 1e-10 * (1 + Math.Abs(a[c]))) return false;
            return true;
        }
    }
}
