// Carat++ stand-in: the spring-net solution of a load case, the Gauss-point values and the two result files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CaratStandIn
{
    partial class Model
    {
        static int CurveOf(string line) { Match m = Regex.Match(line, @"LD-CURVE\s+(\d+)"); return m.Success ? P.I(m.Groups[1].Value) : 1; }

        // one load case: loads of LD-COM com scaled by fac(LD-CURVE id); ff: unknowns are positions (form finding)
        Case Solve(int com, double[][] pos, Func<int, double> fac, int id, bool ff)
        {
            List<Dictionary<int, double>> K = Enumerable.Range(0, ng).Select(i => new Dictionary<int, double>()).ToList();
            Action<int, int, int, double> spring = (pa0, a, b, k) =>
            {
                int ga = grp[pa0 + a], gb = grp[pa0 + b];
                if (ga == gb || !(k > 0)) { return; }
                double v;
                K[ga][ga] = (K[ga].TryGetValue(ga, out v) ? v : 0) + k; K[gb][gb] = (K[gb].TryGetValue(gb, out v) ? v : 0) + k;
                K[ga][gb] = (K[ga].TryGetValue(gb, out v) ? v : 0) - k; K[gb][ga] = (K[gb].TryGetValue(ga, out v) ? v : 0) - k;
            };
            foreach (Patch pa in Patches)
            {
                Func<int, int, double> d = (a, b) => Len(Add(pos[pa.First + a], pos[pa.First + b], -1));
                for (int j = 0; j < pa.Nv - 1 || (!pa.Is2D && j == 0); j++)
                {
                    for (int i = 0; i < pa.Nu - 1; i++)
                    {
                        int a = i + pa.Nu * j, b = a + 1, c = a + pa.Nu, e = c + 1;
                        // In this stub a one-dimensional patch enters the solve only as axial
                        // springs of stiffness S1 divided by the segment length, so bending
                        // stiffness never affects the displacements; the moments and shear forces
                        // reported by Eval are derived afterwards from derivatives of those
                        // displacements.
                        if (!pa.Is2D) { double l = d(a, b); if (l > tol) { spring(pa.First, a, b, pa.S1 / l); } continue; }
                        double hu = 0.5 * (d(a, b) + d(c, e)), hv = 0.5 * (d(a, c) + d(b, e));
                        if (hu <= tol || hv <= tol) { continue; }
                        spring(pa.First, a, b, pa.S1 * 0.5 * hv / hu); spring(pa.First, c, e, pa.S1 * 0.5 * hv / hu);
                        spring(pa.First, a, c, pa.S2 * 0.5 * hu / hv); spring(pa.First, b, e, pa.S2 * 0.5 * hu / hv);
                    }
                }
            }
            List<string> lines;
            if (!ldCom.TryGetValue(com, out lines)) { lines = new List<string>(); }
            double[] f = new double[3 * ng];
            HashSet<int> dirichlet = new HashSet<int>();
            foreach (string l in lines)
            {
                Match m = Regex.Match(l, @"TYPE=\s*(\S+)\s+(\d+)");
                if (!m.Success) { continue; }
                int c = P.I(m.Groups[2].Value);
                double[] v;
                if (m.Groups[1].Value.Contains("DIRICHLET")) { dirichlet.Add(c); }
                else if (loadVec.TryGetValue(c, out v))
                {
                    double fc = P.Num(l, "FAC", 1) * fac(CurveOf(loads.First(x => P.I(P.Tok(x)[1]) == c)));
                    for (int i = 0; i < v.Length; i++) { f[3 * grp[i / 3] + i % 3] += fc * v[i]; }
                }
            }
            bool[][] held = new bool[3][];
            double[][] hv_ = new double[3][];
            int[][] nHeld = new int[3][];
            for (int k = 0; k < 3; k++) { held[k] = new bool[ng]; hv_[k] = new double[ng]; nHeld[k] = new int[ng]; }
            bool[][] nodeHeld = Nodes.Select(n => new bool[3]).ToArray();
            foreach (Sup s in supList)
            {
                bool listed = ldCom.Values.Any(ls => ls.Any(l => Regex.IsMatch(l, @"DIRICHLET\s+" + s.Id + @"(\s|$)")));
                double sc = dirichlet.Contains(s.Id) || !listed ? fac(CurveOf(s.Line)) : 0;
                foreach (int n in s.Nodes)
                {
                    for (int k = 0; k < 3; k++)
                    {
                        if (!s.Dof[k] || nodeHeld[n][k]) { continue; }
                        nodeHeld[n][k] = true;
                        held[k][grp[n]] = true;
                        nHeld[k][grp[n]]++;
                        hv_[k][grp[n]] = (ff ? Nodes[n][k] : 0) + s.Val[k] * sc;
                    }
                }
            }
            double[][] sol = new double[3][], re = new double[3][];
            string[] dn = { "X", "Y", "Z" };
            // Each direction X, Y and Z is solved as its own linear system with the same scalar
            // spring stiffness, so the directions never couple in this stub; Carat++ instead
            // solves coupled finite-element equations of the shells, membranes and beams.
            for (int k = 0; k < 3; k++)
            {
                double[] fk = Enumerable.Range(0, ng).Select(g => f[3 * g + k]).ToArray();
                // parts not reached from a held node in this direction: rejected if loaded, else kept in place
                bool[] seen = (bool[])held[k].Clone();
                Queue<int> qu = new Queue<int>(Enumerable.Range(0, ng).Where(g => held[k][g]));
                while (qu.Count > 0) { int g = qu.Dequeue(); foreach (int h in K[g].Keys) { if (!seen[h]) { seen[h] = true; qu.Enqueue(h); } } }
                double fmax = fk.Select(Math.Abs).DefaultIfEmpty(0).Max();
                for (int g = 0; g < ng; g++)
                {
                    if (seen[g]) { continue; }
                    if (Math.Abs(fk[g]) > 1e-9 * fmax && !ff) { throw new Exception("load case " + id + ": a loaded part is not supported in direction " + dn[k] + " (node " + (Array.IndexOf(grp, g) + 1) + ")"); }
                    held[k][g] = true;
                    hv_[k][g] = ff ? Nodes[Array.IndexOf(grp, g)][k] : 0;
                }
                sol[k] = CG(K, held[k], hv_[k], fk);
                re[k] = Enumerable.Range(0, ng).Select(g => K[g].Sum(kv => kv.Value * sol[k][kv.Key]) - fk[g]).ToArray();
            }
            Case cs = new Case { Id = id, FormFinding = ff, Disp = new double[Nodes.Count][], React = new double[Nodes.Count][], Pos = pos };
            for (int i = 0; i < Nodes.Count; i++)
            {
                int g = grp[i];
                cs.Disp[i] = Enumerable.Range(0, 3).Select(k => sol[k][g] - (ff ? Nodes[i][k] : 0)).ToArray();
                if (nodeHeld[i].Any(b => b)) { cs.React[i] = Enumerable.Range(0, 3).Select(k => nodeHeld[i][k] ? re[k][g] / nHeld[k][g] : 0).ToArray(); }
            }
            if (ff) { cs.Pos = Enumerable.Range(0, Nodes.Count).Select(i => Add(Nodes[i], cs.Disp[i], 1)).ToArray(); }
            Cases.Add(cs);
            return cs;
        }

        // K x = f for the free entries, x = val at held ones (CG, Jacobi preconditioner)
        static double[] CG(List<Dictionary<int, double>> K, bool[] held, double[] val, double[] f)
        {
            int n = f.Length;
            double[] x = Enumerable.Range(0, n).Select(g => held[g] ? val[g] : 0).ToArray(), r = new double[n], z = new double[n], p = new double[n], q = new double[n];
            Func<int, double[], double> row = (g, v) => K[g].Sum(kv => held[kv.Key] ? 0 : kv.Value * v[kv.Key]);
            for (int g = 0; g < n; g++) { if (!held[g]) { r[g] = f[g] - K[g].Sum(kv => held[kv.Key] ? kv.Value * x[kv.Key] : 0); } }
            Func<int, double> diag = g => { double v; return K[g].TryGetValue(g, out v) && v > 0 ? v : 1; };
            double bn = Math.Sqrt(r.Sum(v => v * v)), rz = 0;
            for (int g = 0; g < n; g++) { z[g] = r[g] / diag(g); p[g] = z[g]; rz += r[g] * z[g]; }
            for (int it = 0; it < 20 * n + 100 && bn > 0; it++)
            {
                if (Math.Sqrt(r.Sum(v => v * v)) <= 1e-13 * bn) { break; }
                double pq = 0;
                for (int g = 0; g < n; g++) { q[g] = held[g] ? 0 : row(g, p); pq += p[g] * q[g]; }
                double al = rz / pq, rz2 = 0;
                for (int g = 0; g < n; g++) { if (held[g]) { continue; } x[g] += al * p[g]; r[g] -= al * q[g]; z[g] = r[g] / diag(g); rz2 += r[g] * z[g]; }
                for (int g = 0; g < n; g++) { p[g] = held[g] ? 0 : z[g] + rz2 / rz * p[g]; }
                rz = rz2;
            }
            return x;
        }

        double[][] zero;

        // Gauss-point values of a load case
        Dictionary<string, double[]> Eval(Gp gp, Case c)
        {
            Patch pa = gp.Pa;
            double[][] D;
            int[] idx = pa.Basis(gp.U, gp.V, out D);
            double[][] us = c.FormFinding ? (zero = zero ?? Nodes.Select(x => new double[3]).ToArray()) : c.Disp;
            Func<IList<double[]>, int, double[]> F = (fld, der) => At(pa, fld, idx, D[der], pa.First);
            double[] u = F(c.Disp, 0);
            Dictionary<string, double[]> r = new Dictionary<string, double[]>();
            r["Gauss Point Displacement"] = new[] { u[0], u[1], u[2], Len(u) };
            Func<double, double, double, double[]> pr = (a, b, s) => { double m = 0.5 * (a + b), h = Math.Sqrt(0.25 * (a - b) * (a - b) + s * s); return new[] { m + h, m - h }; };
            if (pa.Is2D)
            {
                double[] a1 = F(c.Pos, 1), a2 = F(c.Pos, 2), d1 = F(us, 1), d2 = F(us, 2), n = Unit(Cross(a1, a2));
                double g11 = Dot(a1, a1), g12 = Dot(a1, a2), g22 = Dot(a2, a2), det = g11 * g22 - g12 * g12;
                double[] A1 = Add(Add(new double[3], a1, g22 / det), a2, -g12 / det), A2 = Add(Add(new double[3], a1, -g12 / det), a2, g11 / det);
                double[] e1 = Unit(a1), e2 = Cross(n, e1);
                double[,] T = { { Dot(e1, A1), Dot(e1, A2) }, { Dot(e2, A1), Dot(e2, A2) } };
                Func<double, double, double, int, int, double> loc = (c11, c12, c22, i, j) => T[i, 0] * T[j, 0] * c11 + (T[i, 0] * T[j, 1] + T[i, 1] * T[j, 0]) * c12 + T[i, 1] * T[j, 1] * c22;
                double E11 = Dot(a1, d1) + 0.5 * Dot(d1, d1), E22 = Dot(a2, d2) + 0.5 * Dot(d2, d2), E12 = 0.5 * (Dot(a1, d2) + Dot(a2, d1) + Dot(d1, d2));
                double k11 = -Dot(F(us, 3), n), k12 = -Dot(F(us, 4), n), k22 = -Dot(F(us, 5), n), nu = pa.Pr;
                double[] e = { loc(E11, E12, E22, 0, 0), loc(E11, E12, E22, 1, 1), loc(E11, E12, E22, 0, 1) }, k = { loc(k11, k12, k22, 0, 0), loc(k11, k12, k22, 1, 1), loc(k11, k12, k22, 0, 1) };
                double Dm = pa.E * pa.T / (1 - nu * nu), Db = Dm * pa.T * pa.T / 12;
                double[] nn = { pa.N11 + Dm * (e[0] + nu * e[1]), pa.N22 + Dm * (e[1] + nu * e[0]), pa.N12 + Dm * (1 - nu) * e[2] };
                double[] mm = pa.Kind == "SHELL" ? new[] { Db * (k[0] + nu * k[1]), Db * (k[1] + nu * k[0]), Db * (1 - nu) * k[2] } : new double[3];
                r["Force 1"] = new[] { nn[0] }; r["Force 2"] = new[] { nn[1] }; r["Force 12"] = new[] { nn[2] };
                double[] pn = pr(nn[0], nn[1], nn[2]);
                r["Principal normal force 1"] = new[] { pn[0] }; r["Principal normal force 2"] = new[] { pn[1] };
                if (pa.Kind == "SHELL")
                {
                    double[] pm = pr(mm[0], mm[1], mm[2]);
                    r["Moment 1"] = new[] { mm[0] }; r["Moment 2"] = new[] { mm[1] }; r["Moment 12"] = new[] { mm[2] };
                    r["Principal moment 1"] = new[] { pm[0] }; r["Principal moment 2"] = new[] { pm[1] };
                }
                double[] s = Enumerable.Range(0, 3).Select(i => nn[i] / pa.T + 6 * mm[i] / (pa.T * pa.T)).ToArray();
                r["von Mises Top"] = new[] { Math.Sqrt(s[0] * s[0] + s[1] * s[1] - s[0] * s[1] + 3 * s[2] * s[2]) };
            }
            else
            {
                double[] x1 = F(c.Pos, 1), d1 = F(us, 1), d2 = F(us, 2), d3 = F(us, 3);
                double J = Len(x1);
                double[] t = Unit(x1), ax = new double[] { 0, 0, 1 };
                if (Math.Abs(t[2]) > 0.99) { ax = new double[] { 1, 0, 0 }; }
                List<double[]> axs = pa.Axes.OrderBy(a => a[0]).ToList();
                if (axs.Count > 0)
                {
                    int i = Math.Max(0, axs.FindLastIndex(a => a[0] <= gp.U));
                    double[] a0 = axs[i], a1 = axs[Math.Min(i + 1, axs.Count - 1)];
                    double w = a1[0] > a0[0] ? Math.Min(1, Math.Max(0, (gp.U - a0[0]) / (a1[0] - a0[0]))) : 0;
                    ax = Enumerable.Range(1, 3).Select(j => a0[j] + w * (a1[j] - a0[j])).ToArray();
                }
                double[] b1 = Unit(Add(ax, t, -Dot(ax, t))), b2 = Cross(t, b1);
                // The twist is fixed at zero here, so the Torsional Moment written for every beam
                // Gauss point is always zero in this stub, whereas Carat++ computes torsion for
                // its beam elements.
                double eps = Dot(t, d1) / J + 0.5 * Dot(d1, d1) / (J * J), twist = 0;
                r["Normal Force"] = new[] { pa.N11 + pa.E * pa.A * eps };
                r["Bending Moment 1"] = new[] { pa.E * pa.Iy * Dot(d2, b1) / (J * J) };
                r["Bending Moment 2"] = new[] { pa.E * pa.Iz * Dot(d2, b2) / (J * J) };
                r["Shear Force 1"] = new[] { pa.E * pa.Iy * Dot(d3, b1) / (J * J * J) };
                r["Shear Force 2"] = new[] { pa.E * pa.Iz * Dot(d3, b2) / (J * J * J) };
                r["Torsional Moment"] = new[] { pa.E / (2 * (1 + pa.Pr)) * pa.It * twist };
                r["Base Vec of Cross Section"] = b1;
            }
            return r;
        }

        bool O(string key) { double v; return Out.TryGetValue(key, out v) && v != 0; }

        public List<string> WriteGeoRhino()
        {
            List<string> l = new List<string> { "Carat++ stand-in: Gauss points of the refined patches (id, patch, parameters)" };
            l.AddRange(Gps.Select(g => "EVAL_POINT " + g.Id + " " + g.Pa.Id + " " + P.F(g.U) + (g.Pa.Is2D ? " " + P.F(g.V) : "")));
            l.Add("End");
            return l;
        }

        public List<string> WritePostRes()
        {
            List<string> l = new List<string> { "GiD Post Results File 1.0" };
            Action<string, Case, string, string, IEnumerable<string>> block = (name, c, kind, where, values) =>
            {
                l.Add("Result \"" + name + "\" \"Load Case\" " + c.Id + " " + kind + " " + where);
                l.Add("Values");
                l.AddRange(values);
                l.Add("End Values");
            };
            foreach (Case c in Cases.OrderBy(x => x.Id))
            {
                if (O("DISP")) { block("Displacement", c, "Vector", "OnNodes", c.Disp.Select((d, i) => (i + 1) + " " + string.Join(" ", d.Select(P.F)))); }
                if (O("SUPPORT_FORCE")) { block("Support Force", c, "Vector", "OnNodes", c.React.Select((d, i) => d == null ? null : (i + 1) + " " + string.Join(" ", d.Select(P.F))).Where(s => s != null)); }
                List<Dictionary<string, double[]>> ev = Gps.Select(g => Eval(g, c)).ToList();
                List<string> names = ev.SelectMany(d => d.Keys).Distinct().Where(n => n == "Gauss Point Displacement" ? O("GAUSS_POINTS_DISP") : n == "Base Vec of Cross Section" ? O("STRESS") || O("CROSS_SECTION") : O("STRESS")).ToList();
                foreach (string n in names)
                {
                    bool vec = n == "Gauss Point Displacement" || n == "Base Vec of Cross Section";
                    block(n, c, vec ? "Vector" : "Scalar", "OnGaussPoints \"GP\"", Gps.Where((g, i) => ev[i].ContainsKey(n)).Select(g => g.Id + " " + string.Join(" ", ev[g.Id - 1][n].Select(P.F))));
                }
            }
            return l;
        }
    }
}
