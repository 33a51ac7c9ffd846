// Carat++ stand-in: nodes, spring net, supports, loads, solution and the result files (method: see Program.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CaratStandIn
{
    /// <summary>
    /// Model.Run builds a model from the parsed input blocks and then calls Solve case by case.
    /// Build turns each NURBS_2D or NURBS_1D design element into a refined Patch and appends its
    /// control points to Nodes, starting at pa.First. It places Gauss points in each knot span and
    /// joins nodes within 1e-6 of the bounding-box diagonal into groups (grp, ng), using a
    /// union-find over the nodes sorted by x. SetProp reads stiffness and prestress from the
    /// EL-PROP text. ReadSup and ReadLoad map supports and loads onto patch nodes, through Brep
    /// parameter samples where a DE-BREP is given. Run first calls Solve for the smallest
    /// combination id with a load function returning 0 at step 0. It then runs one linear case per
    /// combination, numSteps load steps, or ffSteps form-finding steps that each start from the
    /// previous positions.
    /// </summary>
    class Gp { public int Id; public Patch Pa; public double U, V; }

    class Case
    {
        public int Id;
        public double[][] Disp, Pos, React;      // per node; Pos: form the results are evaluated on; React: null where not held
        public bool FormFinding;
    }

    class Sup { public int Id; public List<int> Nodes; public bool[] Dof = new bool[3]; public double[] Val = new double[3]; public string Line; }

    partial class Model
    {
        public List<Patch> Patches = new List<Patch>();
        public List<double[]> Nodes = new List<double[]>();
        public List<Gp> Gps = new List<Gp>();
        public List<Case> Cases = new List<Case>();
        Dictionary<int, Patch> byId = new Dictionary<int, Patch>();
        int[] grp;
        int ng;
        double tol;
        List<Sup> supList = new List<Sup>();
        Dictionary<int, double[]> loadVec = new Dictionary<int, double[]>();

        public void Run()
        {
            Build();
            foreach (string s in sups) { supList.Add(ReadSup(s)); }
            foreach (string l in loads) { loadVec[P.I(P.Tok(l)[1])] = ReadLoad(l); }
            double[][] x0 = Nodes.Select(n => (double[])n.Clone()).ToArray();
            List<int> cc = compCases.Count > 0 ? compCases : ldCom.Keys.ToList();
            if (cc.Count == 0) { throw new Exception("no load combination (LD-COM)"); }
            Solve(cc.Min(), x0, c => 0.0, 0, false);
            if (AnalysisType.StartsWith("STA_GEO_LIN"))
            {
                foreach (int k in cc) { Solve(k, x0, t => 1.0, k, false); }
            }
            else if (AnalysisType.StartsWith("STA_GEO_NONLIN"))
            {
                for (int s = 1; s <= numSteps; s++) { int st = s; Solve(cc.Min(), x0, c => ldCurves.Count == 0 ? (double)st / numSteps : Curve(c, st), s, false); }
            }
            else if (AnalysisType.StartsWith("FORMFINDING"))
            {
                double[][] x = x0;
                for (int s = 1; s <= ffSteps; s++)
                {
                    Case c = Solve(cc.Min(), x, t => 1.0, s, true);
                    x = c.Pos;
                }
            }
            else { throw new Exception("analysis type '" + AnalysisType + "' is not supported by the stand-in"); }
        }

        static double[] Add(double[] a, double[] b, double f) { return new[] { a[0] + f * b[0], a[1] + f * b[1], a[2] + f * b[2] }; }
        static double Dot(double[] a, double[] b) { return a[0] * b[0] + a[1] * b[1] + a[2] * b[2]; }
        static double Len(double[] a) { return Math.Sqrt(Dot(a, a)); }
        static double[] Cross(double[] a, double[] b) { return new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] }; }
        static double[] Unit(double[] a) { double l = Len(a); return l > 0 ? new[] { a[0] / l, a[1] / l, a[2] / l } : new double[3]; }

        // patches, refinement, nodes (joined where coincident), Gauss points
        void Build()
        {
            foreach (int[] de in designEls)
            {
                Block pb;
                if (!patchBlocks.TryGetValue(de[2], out pb)) { throw new Exception("NURBS_PATCH " + de[2] + " of DE-EL " + de[0] + " is missing"); }
                bool is2D = pb.Line.Contains("NURBS_2D");
                if (!is2D && !pb.Line.Contains("NURBS_1D")) { continue; }
                if (P.Key(pb.All, "PERIODIC_U") == "1" || P.Key(pb.All, "PERIODIC_V") == "1") { throw new Exception("periodic patch " + de[2] + " is not supported"); }
                string prop;
                if (!props.TryGetValue(de[1], out prop)) { throw new Exception("EL-PROP " + de[1] + " of DE-EL " + de[0] + " is missing"); }
                int cid = P.I(Regex.Match(pb.All, @"CTRL_PTS_DEF\s+(\d+)").Groups[1].Value);
                List<double[]> pts;
                if (!ctrlDefs.TryGetValue(cid, out pts)) { throw new Exception("CTRL_PTS_DEF " + cid + " is missing"); }
                string rf;
                refine.TryGetValue(de[0], out rf);
                Patch pa = new Patch { Id = de[0], Is2D = is2D, Prop = prop };
                pa.Refine((int)P.Num(pb.All, "PDEG", 1), (int)P.Num(pb.All, "QDEG", 0), P.List(pb.Body.First(l => l.StartsWith("UKNOT"))),
                    is2D ? P.List(pb.Body.First(l => l.StartsWith("VKNOT"))) : null, pts, (int)P.Num(pb.All, "NCTRL", 0) + 1, rf);
                SetProp(pa);
                pa.First = Nodes.Count;
                Nodes.AddRange(pa.Net.Select(c => new[] { c[0], c[1], c[2] }));
                Patches.Add(pa);
                byId[pa.Id] = pa;
                foreach (double[] su in pa.Spans(0))
                {
                    foreach (double[] sv in pa.Is2D ? pa.Spans(1) : new List<double[]> { new[] { 0.0, 0.0 } })
                    {
                        double[][] gu = Patch.Gauss(pa.P + 1), gv = Patch.Gauss(pa.Is2D ? pa.Q + 1 : 1);
                        for (int b = 0; b < gv[0].Length; b++)
                        {
                            for (int a = 0; a < gu[0].Length; a++)
                            {
                                Gps.Add(new Gp { Id = Gps.Count + 1, Pa = pa, U = 0.5 * (su[0] + su[1] + gu[0][a] * (su[1] - su[0])), V = 0.5 * (sv[0] + sv[1] + gv[0][b] * (sv[1] - sv[0])) });
                            }
                        }
                    }
                }
            }
            if (Nodes.Count == 0) { throw new Exception("no NURBS_2D or NURBS_1D design element"); }
            double[] lo = Enumerable.Range(0, 3).Select(k => Nodes.Min(n => n[k])).ToArray(), hi = Enumerable.Range(0, 3).Select(k => Nodes.Max(n => n[k])).ToArray();
            tol = 1e-6 * Math.Max(Len(Add(hi, lo, -1)), 1e-9);
            int[] parent = Enumerable.Range(0, Nodes.Count).ToArray();
            Func<int, int> root = null;
            root = i => parent[i] == i ? i : (parent[i] = root(parent[i]));
            int[] order = Enumerable.Range(0, Nodes.Count).OrderBy(i => Nodes[i][0]).ToArray();
            for (int a = 0; a < order.Length; a++)
            {
                for (int b = a + 1; b < order.Length && Nodes[order[b]][0] - Nodes[order[a]][0] <= tol; b++)
                {
                    if (Len(Add(Nodes[order[a]], Nodes[order[b]], -1)) <= tol) { parent[root(order[b])] = root(order[a]); }
                }
            }
            Dictionary<int, int> gid = new Dictionary<int, int>();
            grp = new int[Nodes.Count];
            for (int i = 0; i < Nodes.Count; i++) { int r = root(i); if (!gid.ContainsKey(r)) { gid[r] = gid.Count; } grp[i] = gid[r]; }
            ng = gid.Count;
        }

        void SetProp(Patch pa)
        {
            string pr = pa.Prop, type = pr.Substring(pr.IndexOf(':') + 1).Trim().Split(' ', '\n')[0];
            pa.E = Mat(pr, "EMOD|EMOD1", 0);
            pa.Pr = Mat(pr, "NUE|NUE12", 0);
            pa.T = P.Num(pr, "THICKNESS", 0);
            double h = P.Num(pr, "HEIGHT", 0), w = P.Num(pr, "WIDTH", 0), d = P.Num(pr, "DIAMETER", 0);
            pa.A = P.Num(pr, "AREA", h * w + Math.PI * d * d / 4);
            pa.Iy = P.Num(pr, "IY", w * h * h * h / 12 + Math.PI * Math.Pow(d, 4) / 64);
            pa.Iz = P.Num(pr, "IZ", h * w * w * w / 12 + Math.PI * Math.Pow(d, 4) / 64);
            pa.It = P.Num(pr, "IT", pa.Iy + pa.Iz);
            foreach (Match m in Regex.Matches(pr, @"AXIS\s+(\S+)\s+(\S+)\s+(\S+)\s+(\S+)")) { pa.Axes.Add(Enumerable.Range(1, 4).Select(k => P.D(m.Groups[k].Value)).ToArray()); }
            if (type.Contains("MEMBRANE"))
            {
                pa.Kind = "MEMBRANE";
                pa.N11 = pa.S1 = P.Num(pr, "SIG11", 0) * pa.T;
                pa.N22 = pa.S2 = P.Num(pr, "SIG22", 0) * pa.T;
                pa.N12 = P.Num(pr, "SIG12", 0) * pa.T;
            }
            else if (type.Contains("SHELL")) { pa.Kind = "SHELL"; pa.S1 = pa.S2 = pa.E * pa.T; }
            else if (type.Contains("BEAM")) { pa.Kind = "BEAM"; pa.S1 = pa.E * pa.A; pa.N11 = P.Num(pr, "PRESTRESS", 0) * pa.A; }
            else if (type.Contains("CORD") || type.Contains("CABLE")) { pa.Kind = "CABLE"; pa.N11 = pa.S1 = P.Num(pr, "PRESTRESS", 0) * pa.A; }
            else { throw new Exception("DE-EL " + pa.Id + ": property type " + type + " is not supported"); }
            if (pa.Is2D != (pa.Kind == "MEMBRANE" || pa.Kind == "SHELL")) { throw new Exception("DE-EL " + pa.Id + ": property " + type + " does not fit the patch dimension"); }
            if (pa.S1 <= 0 || (pa.Is2D && pa.S2 <= 0)) { throw new Exception("DE-EL " + pa.Id + ": no stiffness (" + (pa.Kind == "MEMBRANE" || pa.Kind == "CABLE" ? "prestress" : "E, thickness or area") + " is zero)"); }
        }

        // parameter curve NURBS_PATCH_PAR as a 1-D patch with (u, v, 0, w) points
        Patch ParCurve(int id)
        {
            Block b;
            if (!parBlocks.TryGetValue(id, out b)) { throw new Exception("NURBS_PATCH_PAR " + id + " is missing"); }
            List<int> ids = ctrlPar[P.I(Regex.Match(b.All, @"CTRL_PTS_PAR\s+(\d+)").Groups[1].Value)];
            return new Patch { P = (int)P.Num(b.All, "PDEG", 1), U = P.List(b.Body.First(l => l.StartsWith("UKNOT"))), Nu = ids.Count, Net = ids.Select(i => new[] { parPts[i][0], parPts[i][1], 0, parPts[i][2] }).ToArray() };
        }

        static double[] At(Patch pa, IList<double[]> pos, int[] idx, double[] R, int first)
        {
            double[] x = new double[3];
            for (int r = 0; r < idx.Length; r++) { for (int k = 0; k < 3; k++) { x[k] += R[r] * pos[first + idx[r]][k]; } }
            return x;
        }
        double[] Pt(Patch c, double t, int der)
        {
            double[][] D;
            int[] idx = c.Basis(t, 0, out D);
            return At(c, c.Net.Select(n => n.Take(3).ToArray()).ToArray(), idx, D[der], 0);
        }

        // a DE-BREP-EL: face patch and the parameter samples (u, v, du/dt, dv/dt, weight) along it, or one vertex (weight -1)
        Patch Brep(int e, List<double[]> samples)
        {
            string rest;
            if (!breps.TryGetValue(e, out rest)) { throw new Exception("DE-BREP-EL " + e + " is missing"); }
            string[] t = P.Tok(rest.Replace("[", " [ ").Replace("]", " ] "));
            int of = Array.IndexOf(t, "OF");
            List<double> br = t.Take(of).SkipWhile(s => s != "[").Skip(1).TakeWhile(s => s != "]").Select(P.D).ToList();
            if (t[of + 1] == "DE-BREP")
            {
                List<double[]> s2 = new List<double[]>();
                Patch f = Brep(P.I(t[of + 2]), s2);
                Patch c = ParCurve(P.I(Regex.Match(breps[P.I(t[of + 2])], @"PATCH_PAR\s+(\d+)").Groups[1].Value));
                double[] uv = Pt(c, br[0], 0);
                samples.Add(new[] { uv[0], uv[1], 0, 0, -1 });
                return f;
            }
            Patch face = byId[P.I(t[of + 2])];
            if (t[0] != "PATCH_PAR") { samples.Add(new[] { br[0], br.Count > 1 ? br[1] : 0, 0, 0, -1 }); return face; }
            Patch pc = ParCurve(P.I(t[1]));
            double a = br.Count == 2 ? br[0] : pc.U[0], b = br.Count == 2 ? br[1] : pc.U[pc.U.Length - 1];
            int nseg = 8 * pc.Spans(0).Count + 2 * (face.Nu + face.Nv);
            double[][] g = Patch.Gauss(4);
            for (int s = 0; s < nseg; s++)
            {
                double s0 = a + (b - a) * s / nseg, s1 = a + (b - a) * (s + 1) / nseg;
                for (int k = 0; k < 4; k++)
                {
                    double tt = 0.5 * (s0 + s1 + g[0][k] * (s1 - s0));
                    double[] p = Pt(pc, tt, 0), dp = Pt(pc, tt, 1);
                    samples.Add(new[] { p[0], p[1], dp[0], dp[1], 0.5 * (s1 - s0) * g[1][k] });
                }
            }
            return face;
        }

        Sup ReadSup(string line)
        {
            string[] t = P.Tok(line);
            Sup s = new Sup { Id = P.I(t[1]), Line = line };
            int bi = Array.IndexOf(t, "DE-BREP");
            HashSet<int> nodes = new HashSet<int>();
            if (bi > 0)
            {
                List<double[]> smp = new List<double[]>();
                Patch f = Brep(P.I(t[bi + 1]), smp);
                foreach (double[] q in smp) { nodes.Add(f.First + f.Nearest(q[0], q[1])); }
            }
            else
            {
                Patch pa;
                if (!byId.TryGetValue(P.I(t[2]), out pa)) { throw new Exception("DE-SUP " + s.Id + ": DE-EL " + t[2] + " is not a structural patch"); }
                if (P.Key(line, "u") == null) { for (int i = 0; i < pa.Net.Length; i++) { nodes.Add(pa.First + i); } }
                else if (!pa.Is2D) { nodes.Add(pa.First + pa.Nearest(P.Num(line, "u", 0), 0)); }
                else
                {
                    double u = P.Num(line, "u", 0), v = P.Num(line, "v", 0);
                    nodes.Add(pa.First + pa.Nearest(pa.U[0] + u * (pa.U[pa.U.Length - 1] - pa.U[0]), pa.V[0] + v * (pa.V[pa.V.Length - 1] - pa.V[0])));
                }
            }
            s.Nodes = nodes.ToList();
            string[] dn = { "DISP_X", "DISP_Y", "DISP_Z" };
            for (int k = 0; k < 3; k++) { s.Dof[k] = line.Contains(dn[k]); s.Val[k] = P.Num(line, dn[k] + "_NONZERO", 0); }
            return s;
        }

        // nodal load vector (3 per node) of a DE-LOAD line
        double[] ReadLoad(string line)
        {
            string[] t = P.Tok(line);
            string type = t[2];
            double val = P.Num(line, "VAL", 0);
            double[] dir = Unit(new[] { P.Num(line, "D1", 0), P.Num(line, "D2", 0), P.Num(line, "D3", 0) }), f = new double[3 * Nodes.Count];
            Func<double[], double[]> q = n => type == "PRES" || type == "PRES_FL" ? Add(new double[3], n, val) : Add(new double[3], dir, type == "MOMENT" ? 0 : type == "SNOW" && Len(n) > 0 ? val * Math.Abs(Dot(n, dir)) : val);
            Action<Patch, double, double, double[], double> put = (pa, u, v, F, w) =>
            {
                double[][] D;
                int[] idx = pa.Basis(u, v, out D);
                for (int r = 0; r < idx.Length; r++) { for (int k = 0; k < 3; k++) { f[3 * (pa.First + idx[r]) + k] += D[0][r] * F[k] * w; } }
            };
            Func<Patch, double, double, double[][]> geo = (pa, u, v) =>
            {
                double[][] D;
                int[] idx = pa.Basis(u, v, out D);
                return new[] { At(pa, Nodes, idx, D[1], pa.First), pa.Is2D ? At(pa, Nodes, idx, D[2], pa.First) : new double[3] };
            };
            int bi = Array.IndexOf(t, "DE-BREP");
            if (bi > 0)
            {
                List<double[]> smp = new List<double[]>();
                Patch fa = Brep(P.I(t[bi + 1]), smp);
                foreach (double[] s in smp)
                {
                    double[][] a = geo(fa, s[0], s[1]);
                    double[] n = Unit(Cross(a[0], a[1]));
                    if (s[4] < 0) { put(fa, s[0], s[1], q(n), 1); continue; }
                    double ds = Len(Add(Add(new double[3], a[0], s[2]), a[1], s[3]));
                    put(fa, s[0], s[1], q(n), ds * s[4]);
                }
                return f;
            }
            Patch pa0;
            if (!byId.TryGetValue(P.I(t[3]), out pa0)) { throw new Exception("DE-LOAD " + t[1] + ": DE-EL " + t[3] + " is not a structural patch"); }
            if (P.Key(line, "u") != null)
            {
                double u = P.Num(line, "u", 0), v = P.Num(line, "v", 0);
                double[][] a = geo(pa0, u, v);
                put(pa0, u, v, q(Unit(Cross(a[0], a[1]))), 1);
                return f;
            }
            double[][] gu = Patch.Gauss(pa0.P + 2), gv = Patch.Gauss(pa0.Is2D ? pa0.Q + 2 : 1);
            foreach (double[] su in pa0.Spans(0))
            {
                foreach (double[] sv in pa0.Is2D ? pa0.Spans(1) : new List<double[]> { new[] { 0.0, 0.0 } })
                {
                    for (int b = 0; b < gv[0].Length; b++)
                    {
                        for (int a = 0; a < gu[0].Length; a++)
                        {
                            double u = 0.5 * (su[0] + su[1] + gu[0][a] * (su[1] - su[0])), v = 0.5 * (sv[0] + sv[1] + gv[0][b] * (sv[1] - sv[0]));
                            double w = 0.5 * (su[1] - su[0]) * gu[1][a] * (pa0.Is2D ? 0.5 * (sv[1] - sv[0]) * gv[1][b] : 1);
                            double[][] g = geo(pa0, u, v);
                            double[] c = Cross(g[0], g[1]);
                            put(pa0, u, v, q(Unit(c)), (pa0.Is2D ? Len(c) : Len(g[0])) * w);
                        }
                    }
                }
            }
            return f;
        }
    }
}
