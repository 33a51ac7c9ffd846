// The start: plays the host's part (Rhino and Grasshopper, through the stand-ins under stubs/) and runs the
// shortest full Quarelin definition: a membrane patch with a supported edge and a surface load, analysed linearly
// by the IGA Solver (carat.exe), with the deformed model and a colour plot of the results.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Rhino.Geometry;

namespace QuarelinExample
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Rhino loads the TeDaSharp plug-in
            new TeDaSharp.TeDaSharpPlugIn();

            // Grasshopper loads the Quarelin assembly: its info, its priority loader, its components by type
            Assembly gha = Assembly.Load("Quarelin");
            // The first type assignable to GH_AssemblyInfo is instantiated; First throws if the
            // assembly has none.
            var info = (GH_AssemblyInfo)Activator.CreateInstance(gha.GetTypes().First(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t)));
            Console.WriteLine("Loaded " + info.Name + " " + info.Id);
            foreach (var t in gha.GetTypes().Where(t => typeof(GH_AssemblyPriority).IsAssignableFrom(t)))
                Console.WriteLine("PriorityLoad: " + ((GH_AssemblyPriority)Activator.CreateInstance(t)).PriorityLoad());
            // Components are keyed by class name, which Place uses to look them up; ToDictionary
            // throws if two non-abstract component classes share a name.
            var components = gha.GetTypes().Where(t => typeof(GH_Component).IsAssignableFrom(t) && !t.IsAbstract).ToDictionary(t => t.Name);
            Console.WriteLine(components.Count + " components");

            string folder = Path.Combine(Path.GetTempPath(), "QuarelinExample");
            Directory.CreateDirectory(folder);
            var doc = new GH_Document();

            // a 10 x 5 rectangular patch in the XY plane, supported along y = 0
            var srf = NurbsSurface.Create(3, false, 2, 2, 2, 2);
            // Create(3, false, 2, 2, 2, 2) gives a 3-D, non-rational surface of order 2 (degree 1)
            // with 2 x 2 control points; these three calls place corners at (10,0), (0,5) and
            // (10,5), and the point at index (0,0) is not set here.
            srf.Points.SetControlPoint(1, 0, new ControlPoint(10, 0, 0, 1));
            srf.Points.SetControlPoint(0, 1, new ControlPoint(0, 5, 0, 1));
            srf.Points.SetControlPoint(1, 1, new ControlPoint(10, 5, 0, 1));
            // Order 2 with 2 points gives 2 + 2 - 2 = 2 knots per direction; the second knot is
            // set to the side lengths 10 and 5.
            srf.KnotsU[1] = 10; srf.KnotsV[1] = 5;
            Brep brep = srf.ToBrep();
            // A degree-1 line along y = 0, given to GHSupportBcCurve as the supported edge.
            Curve edge = Curve.CreateControlPointCurve(new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 0) }, 1);

            // After the name, inputs alternate input index and value: a component value is wired
            // from that component's first output, and anything else becomes the input's persistent
            // data. For example, ("GHMembrane", 0, brep, 1, material, 5, refinement) sets input 0
            // to the brep and wires inputs 1 and 5; an unpaired last item is ignored.
            GH_Component Place(string name, params object[] inputs)
            {
                var c = (GH_Component)Activator.CreateInstance(components[name]);
                doc.AddObject(c, false);
                for (int i = 0; i + 1 < inputs.Length; i += 2)
                {
                    // Index items must be boxed ints, since the unboxing cast throws on any other
                    // type.
                    if (inputs[i + 1] is GH_Component source) c.Params.Input[(int)inputs[i]].AddSource(source.Params.Output[0]);
                    else ((GH_Param)c.Params.Input[(int)inputs[i]]).SetPersistentData(inputs[i + 1]);
                }
                return c;
            }

            var material = Place("GHMaterialDefaults");
            var refinement = Place("GHSurfaceRefinement");
            var membrane = Place("GHMembrane", 0, brep, 1, material, 5, refinement);
            var support = Place("GHSupportBcCurve", 0, edge);
            // The load gets its own duplicate of the brep rather than the object the membrane
            // holds.
            var load = Place("GHSurfaceLoad", 0, brep.DuplicateBrep(), 3, 2.0);
            var analysis = Place("GHAnalysis", 0, "Example");
            var model = Place("GHAnalysisModel", 0, analysis, 1, membrane, 2, support, 3, load);
            var solver = Place("GHRunAnalysis", 0, model, 1, folder, 2, true);
            var deformed = Place("GHDeformedModel", 0, solver, 2, 100.0);
            var plot = Place("GHSurfaceColourPlot", 0, solver);
            var results = new GH_ValueList();
            doc.AddObject(results, false);
            // The value list is added with no value set and wired to the plot's second input.
            plot.Params.Input[1].AddSource(results);

            // One solution over the document; afterwards each component's messages and outputs are
            // read back.
            doc.NewSolution(false);

            foreach (var c in new[] { material, refinement, membrane, support, load, analysis, model, solver, deformed, plot })
            {
                Console.WriteLine("== " + c.Name + " (" + c.NickName + ")");
                // Messages are printed by level: errors, then warnings, then remarks.
                foreach (GH_RuntimeMessageLevel level in new[] { GH_RuntimeMessageLevel.Error, GH_RuntimeMessageLevel.Warning, GH_RuntimeMessageLevel.Remark })
                    foreach (string m in c.RuntimeMessages(level)) Console.WriteLine("   " + level + ": " + m);
                for (int o = 0; o < c.Params.Output.Count; o++)
                {
                    var data = c.Params.Output[o].VolatileData.FlattenData();
                    // Only the first three items of each flattened output are shown, with null
                    // items written as "null"; the count printed next to it covers all of them.
                    string shown = string.Join(", ", data.Take(3).Select(g => g == null ? "null" : g.ToString()));
                    Console.WriteLine("   " + c.Params.Output[o].Name + " [" + data.Count + "]: " + shown + (data.Count > 3 ? ", ..." : ""));
                }
            }
            Console.WriteLine("Input and results in " + folder);
        }
    }
}
