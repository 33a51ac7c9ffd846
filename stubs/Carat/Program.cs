// Stand-in for Carat++ (carat.exe), the isogeometric finite element solver the plug-in starts; Carat++ is not here.
// It is not a finite element solver. Called as `carat.exe "<dir>/<Name>.txt"`, it reads the input the plug-in writes
// and computes a linear surrogate on the refined control nets; every number it writes follows from the input:
// - Refinement: every NURBS_2D/NURBS_1D patch that has a DE-EL line is refined as the plug-in refines it (DE-REFINEMENT
//   line of that DE-EL: degree elevation to PDEG/QDEG, then knot insertion by SUBDIV (INSERT_TYPE=0, every span split)
//   or ELE_SIZE (INSERT_TYPE=1, element size against the edge length)), with the same calls in the same order on the
//   Rhino stand-in's NurbsSurface/NurbsCurve (IncreaseDegreeU/V, KnotsU/V.InsertKnot, PointAt, ...). Nodes are the refined
//   control points, numbered 1..N in DE-EL order, v-outer/u-inner. Periodic patches are not supported.
// - Stiffness: a spring net on the control net (neighbours in u and v; a cell of the net gives each of its edges
//   k = S * (half the cell width across) / (edge length); a curve gives k = S / (segment length)). The springs act
//   alike in x, y and z (force density), so each direction is solved on its own. S is prestress x thickness
//   (SIG11 along u, SIG22 along v) for membranes, E*t for shells, E*A for beams, PRESTRESS*AREA for cables.
//   Coincident control points (of one or of coupled patches) are joined into one node.
// - Supports (DE-SUP, always applied): the nodes whose Greville point lies nearest the supported parameter curve, vertex,
//   point or whole patch are held in DISP_X/Y/Z; *_NONZERO = value is prescribed in the load cases that list the
//   BC-DIRICHLET line (in all of them if none does). CLAMPED and DIRECTION_1 are not modelled (no rotations).
//   Surface supports read u=/v= as normalised parameters, all other u=/v= are knot-domain parameters.
// - Loads (DE-LOAD): surface loads VAL per area (DEAD: along D, SNOW: along D per area projected normal to D, PRES and
//   PRES_FL: along the surface normal), edge and curve loads VAL per length, point loads VAL; they are integrated with
//   Gauss points over the untrimmed patch (trimming is ignored) and given to the control points by their basis
//   functions, so the nodal loads sum to the applied load. MOMENT loads are ignored.
// - Solution: K u = f per direction (Jacobi-preconditioned CG), held nodes fixed; support forces are the reactions
//   K u - f at held nodes (they balance the load). A free part that is loaded but not held in a direction is rejected.
// - Load case 0 is the unloaded reference (u = 0, forces = prestress). STA_GEO_LIN: one load case per LD-COM in COMPCASE.
//   STA_GEO_NONLIN: load case s = 1..NUM_STEP is the linear solution of the lowest LD-COM scaled by the LD-CURVE at time s
//   (a load's own LD-CURVE, else LD-CURVE 1; without LD-CURVE blocks s/NUM_STEP). FORMFINDING: step s = 1..FORMFINDING_STEP
//   moves the free nodes to the equilibrium of the spring (force density) net rebuilt on the form of step s-1 under the
//   loads of the lowest LD-COM, supported nodes kept; its forces are the prestress.
//   Other analysis types are rejected in out.err.
// - Gauss points: (p+1)(q+1) per non-empty knot span (p+1 on curves). At each: displacement from the field; Green strain
//   of the membrane (curves: of the axis) in the local frame e1 = a1/|a1|, e2 = n x e1; forces n = n0 + E t/(1-nu^2) C eps
//   (curves: N = N0 + E A eps); shells also moments from the curvature change -u,ab.n (D = E t^3/12/(1-nu^2)); von Mises
//   at the top fibre of n/t + 6 m/t^2; beams: bending moments E I (u''.b_i)/|x'|^2, shear forces E I (u'''.b_i)/|x'|^3,
//   torsion G IT times the twist, which the surrogate has not (0); cross-section base vector b1 from the AXIS lines.
// Writes <dir>/<OUTPUT_FILE_NAME>.georhino.txt (EVAL_POINT lines), <dir>/<OUTPUT_FILE_NAME>.post.res (GiD-style results
// as the plug-in reads them) and <dir>/out.err (empty on success, the reason when the input is rejected; exit code 1).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace CaratStandIn
{
    class Program
    {
        static int Main(string[] args)
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            if (args.Length < 1) { Console.Error.WriteLine("usage: carat.exe <input.txt>"); return 2; }
            string input = Path.GetFullPath(args[0].Trim('"'));
            string dir = Path.GetDirectoryName(input);
            string err = Path.Combine(dir, "out.err");
            try
            {
                Model m = new Model(File.ReadAllLines(input));
                string stem = m.OutputName ?? Path.GetFileNameWithoutExtension(input);
                m.Run();
                File.WriteAllLines(Path.Combine(dir, stem + ".georhino.txt"), m.WriteGeoRhino());
                File.WriteAllLines(Path.Combine(dir, stem + ".post.res"), m.WritePostRes());
                File.WriteAllText(err, "");
                Console.WriteLine("Carat++ stand-in: " + m.Nodes.Count + " nodes, " + m.Gps.Count + " Gauss points, load cases " + string.Join(", ", m.Cases.Select(c => c.Id)));
                return 0;
            }
            catch (Exception e)
            {
                File.WriteAllText(err, "Carat++ stand-in: input rejected: " + e.Message + Environment.NewLine);
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }
    }

    class Block
    {
        public string Head, Line;
        public int Id;
        public List<string> Body = new List<string>();
        public string All { get { return Line + " \n " + string.Join(" \n ", Body); } }
    }

    static class P
    {
        public static double D(string s) { return double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture); }
        public static string F(double v) { return v.ToString("G12", CultureInfo.InvariantCulture); }
        public static int I(string s) { return int.Parse(s.Trim(':', ','), CultureInfo.InvariantCulture); }
        // value of KEY=value (spaces around '=' allowed), or null
        public static string Key(string text, string key)
        {
            Match m = Regex.Match(text, "(?<![A-Za-z0-9_])" + Regex.Escape(key) + @"\s*=\s*([^\s,\]]+)");
            return m.Success ? m.Groups[1].Value : null;
        }
        public static double Num(string text, string key, double def)
        {
            string v = Key(text, key);
            return v == null ? def : D(v);
        }
        public static double[] List(string line)
        {
            return line.Substring(line.IndexOf('=') + 1).Split(',').Select(s => s.Trim()).Where(s => s != "").Select(D).ToArray();
        }
        public static string[] Tok(string line) { return line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries); }
    }

    // input parsing
    partial class Model
    {
        static readonly string[] Heads = { "PC-PROBLEM", "PC-ANALYSIS", "PC-SOLVER", "PC-OUT", "EL-PART", "EL-MAT", "EL-PROP", "NURBS_PATCH", "NURBS_PATCH_PAR", "CTRL_PTS_DEF", "CTRL_PTS_PAR", "CTRL_PTS_PAR_DEF", "B_REP", "DE-ELTOP-NURBS", "EL-DOMAIN", "DE-BREP-NURBS", "DE-REFINEMENT", "LD-COM", "LD-CURVE" };
        public string OutputName, AnalysisType = "";
        public Dictionary<string, double> Out = new Dictionary<string, double>();
        int numSteps = 10, ffSteps = 1;
        List<int> compCases = new List<int>();
        Dictionary<int, string> mats = new Dictionary<int, string>(), props = new Dictionary<int, string>(), breps = new Dictionary<int, string>(), refine = new Dictionary<int, string>();
        Dictionary<int, Block> patchBlocks = new Dictionary<int, Block>(), parBlocks = new Dictionary<int, Block>();
        Dictionary<int, List<double[]>> ctrlDefs = new Dictionary<int, List<double[]>>();
        Dictionary<int, List<int>> ctrlPar = new Dictionary<int, List<int>>();
        Dictionary<int, double[]> parPts = new Dictionary<int, double[]>();
        List<int[]> designEls = new List<int[]>();
        List<string> sups = new List<string>(), loads = new List<string>();
        SortedDictionary<int, List<string>> ldCom = new SortedDictionary<int, List<string>>();
        Dictionary<int, List<double[]>> ldCurves = new Dictionary<int, List<double[]>>();

        public Model(string[] lines)
        {
            List<Block> blocks = new List<Block>();
            Block cur = null;
            foreach (string raw in lines)
            {
                string line = raw.IndexOf('!') >= 0 ? raw.Substring(0, raw.IndexOf('!')) : raw;
                line = line.Trim();
                if (line == "") { continue; }
                string[] t = P.Tok(line);
                if (t[0] == "DE-SUP") { sups.Add(line); cur = null; }
                else if (t[0] == "DE-LOAD") { loads.Add(line); cur = null; }
                else if (Heads.Contains(t[0]))
                {
                    cur = new Block { Head = t[0], Line = line };
                    int id;
                    if (t.Length > 1 && int.TryParse(t[1].Trim(':'), out id)) { cur.Id = id; }
                    blocks.Add(cur);
                }
                else if (cur != null) { cur.Body.Add(line); }
            }
            foreach (Block b in blocks) { Read(b); }
            if (designEls.Count == 0) { throw new Exception("no design elements (DE-EL) in the input"); }
        }

        void Read(Block b)
        {
            switch (b.Head)
            {
                case "PC-ANALYSIS":
                    AnalysisType = b.Line.Substring(b.Line.IndexOf(':') + 1).Trim();
                    foreach (string l in b.Body)
                    {
                        if (l.StartsWith("COMPCASE")) { compCases = Regex.Matches(l.Substring(l.IndexOf("LD-COM") + 6), @"\d+").Cast<Match>().Select(m => P.I(m.Value)).ToList(); }
                    }
                    numSteps = (int)P.Num(b.All, "NUM_STEP", numSteps);
                    ffSteps = (int)P.Num(b.All, "FORMFINDING_STEP", ffSteps);
                    break;
                case "PC-OUT":
                    foreach (string l in b.Body)
                    {
                        string[] kv = l.Split('=');
                        if (kv.Length != 2) { continue; }
                        if (kv[0].Trim() == "OUTPUT_FILE_NAME") { OutputName = kv[1].Trim(); }
                        else { double v; if (double.TryParse(kv[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v)) { Out[kv[0].Trim()] = v; } }
                    }
                    break;
                case "EL-MAT": mats[b.Id] = b.All; break;
                case "EL-PROP": props[b.Id] = b.All; break;
                case "NURBS_PATCH": patchBlocks[b.Id] = b; break;
                case "NURBS_PATCH_PAR": parBlocks[b.Id] = b; break;
                case "CTRL_PTS_DEF":
                    ctrlDefs[b.Id] = b.Body.Select(P.Tok).Where(t => t[0] == "CTRLPT").Select(t => new[] { P.D(t[2]), P.D(t[3]), P.D(t[4]), P.D(t[5]) }).ToList();
                    break;
                case "CTRL_PTS_PAR":
                    ctrlPar[b.Id] = b.Body.Select(P.Tok).Where(t => t[0] == "CTRLPT_PAR_ID").Select(t => P.I(t[1])).ToList();
                    break;
                case "CTRL_PTS_PAR_DEF":
                    foreach (string[] t in b.Body.Select(P.Tok).Where(t => t[0] == "CTRLPT_PAR")) { parPts[P.I(t[1])] = new[] { P.D(t[2]), P.D(t[3]), P.D(t[5]) }; }
                    break;
                case "DE-ELTOP-NURBS":
                    foreach (string[] t in b.Body.Select(P.Tok).Where(t => t[0] == "DE-EL")) { designEls.Add(new[] { P.I(t[1]), P.I(t[3]), P.I(t[4]) }); }
                    break;
                case "DE-BREP-NURBS":
                    foreach (string l in b.Body) { string[] t = P.Tok(l); if (t[0] == "DE-BREP-EL") { breps[P.I(t[1])] = string.Join(" ", t.Skip(4)); } }
                    break;
                case "DE-REFINEMENT":
                    foreach (string l in b.Body) { string[] t = P.Tok(l); if (t[0] == "DE-EL") { refine[P.I(t[1])] = l; } }
                    break;
                case "LD-COM": ldCom[b.Id] = b.Body; break;
                case "LD-CURVE":
                    ldCurves[b.Id] = b.Body.Where(l => P.Key(l, "TIME") != null).Select(l => new[] { P.Num(l, "TIME", 0), P.Num(l, "VAL", 0) }).ToList();
                    break;
            }
        }

        // value of LD-CURVE id at time t (piecewise linear, constant beyond the ends)
        double Curve(int id, double t)
        {
            List<double[]> c;
            if (!ldCurves.TryGetValue(id, out c) || c.Count == 0) { throw new Exception("LD-CURVE " + id + " is not defined"); }
            if (t <= c[0][0]) { return c[0][1]; }
            for (int i = 1; i < c.Count; i++)
            {
                if (t <= c[i][0]) { return c[i - 1][1] + (c[i][1] - c[i - 1][1]) * (t - c[i - 1][0]) / (c[i][0] - c[i - 1][0]); }
            }
            return c[c.Count - 1][1];
        }

        double Mat(string prop, string key, double def)
        {
            Match m = Regex.Match(prop, @"EL-MAT\s+(\d+)");
            string mat;
            if (!m.Success || !mats.TryGetValue(P.I(m.Groups[1].Value), out mat)) { return def; }
            foreach (string k in key.Split('|')) { string v = P.Key(mat, k); if (v != null) { return P.D(v); } }
            return def;
        }
    }
}
