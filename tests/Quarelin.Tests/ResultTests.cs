/*
 * Exercises the post-processing components on models solved by the ChainTest chains. Each test
 * builds a surface or beam chain, wires the solver's result model into a result component, runs
 * Solve, and compares the outputs with values read straight from the result model through
 * GpResults, CpResults or Values. Many tests then change a scale, a load, a menu item or a value
 * list and expire a component, checking that the downstream result is computed anew. Menu actions
 * that have no public trigger, such as a gradient pick or pressing Return in a text box, are
 * raised by calling protected WinForms event methods through reflection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Quarelin.Postprocessing.GUI;
using Quarelin.Preprocessing;
using Quarelin.Preprocessing.GUI;
using Quarelin.StructuralElements;
using Rhino.Geometry;
using Xunit;

namespace Quarelin.Tests
{
    public class ResultTests : ChainTest
    {
        /// <summary>
        /// Takes component k of each Gauss point result vector, e.g. k = 2 for the Z part of a
        /// displacement.
        /// </summary>
        List<double> Values(int lc, string name, int k) { return GpResults(lc, name).Select(r => r[k]).ToList(); }

        /// <summary>The vertex colours of a mesh (the stand-in keeps them in an internal list).</summary>
        static List<int> Colours(Mesh m) { return Enumerable.Range(0, m.VertexColors.Count).Select(i => m.VertexColors[i].ToArgb()).ToList(); }

        /// <summary>Picks preset k in the component's Gradient Style menu, as a mouse press on it does.</summary>
        static GH_Gradient PickGradient(GH_Component c, int k)
        {
            // Items of the Gradient Style submenu are in preset order, so k picks a preset by
            // position.
            var item = (GH_GradientMenuItem)Menu(c)["Gradient Style"].DropDownItems[k];
            // ToolStripItem.OnMouseDown is protected, so reflection raises the press directly; a
            // single left-button click is passed.
            typeof(ToolStripItem).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
            return item.Gradient;
        }

        /// <summary>The legend colours of an output: the gradient's ends come first and last.</summary>
        static void AssertLegendOf(GH_Gradient gradient, List<object> legend)
        {
            // Colours are compared as ARGB integers, because Color equality also compares names
            // and would fail on otherwise equal colours.
            Assert.Equal(gradient.ColourAt(0).ToArgb(), ((Color)legend[0]).ToArgb());
            Assert.Equal(gradient.ColourAt(1).ToArgb(), ((Color)legend[legend.Count - 1]).ToArgb());
        }

        static double Length(Line l) { return l.From.DistanceTo(l.To); }

        /// <summary>
        /// Lowest control point Z of the first face. For a flat brep at z = 0, this equals the
        /// scaled lowest displacement.
        /// </summary>
        static double MinZ(Brep b) { return b.Faces[0].UnderlyingSurface().ToNurbsSurface().Points.Min(p => p.Location.Z); }

        [Fact]
        public void DeformedModel_MovesTheControlNetByTheScaledDisplacementsOfTheLoadCase()
        {
            SurfaceChain();
            // Input 2 is the displacement scale, here 10.
            var def = Add<GHDeformedModel>((2, 10.0));
            Wire(Solver, 0, def, 0);
            Solve();
            // The deepest Z displacement of any control point in load case 1.
            double sag = CpResults(1, "Displacement").Min(r => r[2]);
            Assert.True(Out<StructuralModel>(def, 0).IsDeformed);
            // The rectangle starts at z = 0, so its lowest moved control point must sit at scale ×
            // sag.
            Assert.Equal(10 * sag, MinZ(Out<Brep>(def, 1)), 6);
            Assert.Single(Out(def, 2));

            Set(def, 1, 0);   // load case 0: the unloaded reference
            // Set alone does not recompute; ExpireSolution(true) reruns the component with the new
            // input.
            def.ExpireSolution(true);
            Assert.Equal(0, MinZ(Out<Brep>(def, 1)), 9);

            Set(def, 1, 1);
            // The first drop-down item of the Flying Node Limit menu is the text box that holds
            // the limit.
            var box = (ToolStripTextBox)Menu(def)["Flying Node Limit"].DropDownItems[0];
            box.Text = "1";
            // OnKeyDown is protected; a Return key commits the typed limit of 1, as pressing
            // Return in the menu would.
            typeof(ToolStripControlHost).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new KeyEventArgs(Keys.Return) });
            def.ExpireSolution(true);
            Assert.Contains("Flying node limit was reached! The displacement of the respective control points is set to zero!", Warnings(def));
            Assert.InRange(MinZ(Out<Brep>(def, 1)), -10.0, 0);   // only control points that moved less than 1 are moved
        }

        [Fact]
        public void SurfaceColourPlot_ColoursAMeshOverTheDomainOfTheResults()
        {
            SurfaceChain();
            var plot = Add<GHSurfaceColourPlot>();
            Wire(Solver, 0, plot, 0);
            // The value list on input 1 picks the result type by name; it is filled once the solve
            // runs.
            var type = ValueList(plot, 1);
            Solve();
            Assert.Equal(15, type.ListItems.Count);
            Assert.Equal("von_Mises (Shell)", type.ListItems[14].Name);
            // Selecting only "Z Displacement" and expiring the list makes the plot show Z
            // displacements.
            foreach (var item in type.ListItems) item.Selected = item.Name == "Z Displacement";
            type.ExpireSolution(true);
            var z = Values(1, "Gauss Point Displacement", 2);
            var domain = Out<Interval>(plot, 2);
            // The domain ends need not be the exact extremes, but each must lie within the outer
            // 10% of the range of the Gauss point values.
            Assert.InRange(domain.Min, z.Min(), z.Min() + 0.1 * (z.Max() - z.Min()));
            Assert.InRange(domain.Max, z.Max() - 0.1 * (z.Max() - z.Min()), z.Max());
            var mesh = Out<Mesh>(plot, 1);
            // 8 × 8 quads share a 9 × 9 grid of vertices, 81 in all, and each vertex carries one
            // colour.
            Assert.Equal(81, mesh.Vertices.Count);   // coarse: 8 × 8 quads
            Assert.Equal(mesh.Vertices.Count, Colours(mesh).Count);
            Assert.Contains(Color.Blue.ToArgb(), Colours(mesh));   // gradient Blue-White-Red over the domain
            Assert.Contains(Color.Red.ToArgb(), Colours(mesh));
            Assert.Equal(new[] { "DrawMeshFalseColors" }, Preview(plot).Select(c => c.Method));

            AssertLegendOf(PickGradient(plot, 0), Out(plot, 3));   // a picked gradient recolours at once; the next model is still solved anew
            // Doubling the load from 2 to 4 in a linear analysis doubles every displacement, so
            // the lower domain end doubles.
            Set(Load, 3, 4.0);
            Load.ExpireSolution(true);
            Assert.Equal(2 * domain.Min, Out<Interval>(plot, 2).Min, 6);

            // Smooth mode doubles the quads per side, giving 17 × 17 = 289 vertices.
            Menu(plot)["Smooth ColourPlot (not so fast)"].PerformClick();
            Assert.Equal(289, Out<Mesh>(plot, 1).Vertices.Count);   // smooth: 16 × 16 quads
        }

        [Fact]
        public void SurfaceColourPlot_MeshesAnewEveryPatchWhoseDeformationChanged()
        {
            var loaded = Rectangle(10, 5);
            var still = Rectangle(10, 5, -3);   // the last patch: unloaded, it keeps its shape at any scale
            var mem = Add<GHMembrane>((0, new[] { loaded, still }));
            Wire(Add<GHMaterialDefaults>(), 0, mem, 1); Wire(Add<GHSurfaceRefinement>(), 0, mem, 5);
            // Each patch is supported along its own edge at y = 0, one at z = 0 and one at z = -3.
            var sup = Add<GHSupportBcCurve>((0, new[] { Segment(new Point3d(0, 0, 0), new Point3d(10, 0, 0)), Segment(new Point3d(0, 0, -3), new Point3d(10, 0, -3)) }));
            Load = Add<GHSurfaceLoad>((0, loaded.DuplicateBrep()), (3, 2.0));
            Run(mem, sup);
            var def = Add<GHDeformedModel>((2, 10.0));
            // The plot takes the deformed model rather than the solver's, so a scale change
            // reaches it through def.
            var plot = Add<GHSurfaceColourPlot>((1, 3));
            Wire(Solver, 0, def, 0); Wire(def, 0, plot, 0);
            Solve();
            // Mesh k of plot output 1 belongs to patch k; its lowest vertex Z tracks that patch's
            // deformation.
            Func<int, double> minZ = k => Out(plot, 1).Cast<Mesh>().ElementAt(k).Vertices.ToPoint3dArray().Min(v => v.Z);
            double sag = minZ(0);
            Assert.True(sag < 0);

            Result().isUpdated = false;   // as the solver hands on its stored model when nothing changed
            // Raising the scale from 10 to 20 doubles the loaded patch's sag, while the unloaded
            // patch stays at z = -3.
            Set(def, 2, 20.0);
            def.ExpireSolution(true);
            Assert.Equal(2 * sag, minZ(0), 6);
            Assert.Equal(-3, minZ(1), 9);
        }

        [Theory]
        [InlineData(new[] { -50.0, 0.0 }, null)]
        [InlineData(new[] { 0.0, -50.0 }, "Upper domain boundary is smaller than lower!")]
        [InlineData(new[] { -50.0, 0.0, 10.0 }, "You can only set 2 boundaries for colour domain!")]
        public void SurfaceColourPlot_TakesTheColourDomainFromTheDomainInput(double[] input, string error)
        {
            SurfaceChain();
            // Input 3 is the colour domain. Two ascending values are taken as given; reversed or
            // extra values give an error.
            var plot = Add<GHSurfaceColourPlot>((1, 3), (3, input));
            Wire(Solver, 0, plot, 0);
            Solve();
            // On an error, the test checks that it is the only message and stops.
            if (error != null) { Assert.Equal(new[] { error }, Errors(plot)); return; }
            Assert.Equal(new Interval(-50, 0), Out<Interval>(plot, 2));
            // Output 4 holds the legend labels, the first being the lower end of the given domain.
            Assert.Equal("-50", Out(plot, 4)[0]);
        }

        [Fact]
        public void SurfaceIsolines_CutTenLevelsBetweenTheExtremesOnTheSurface()
        {
            SurfaceChain();
            // Input 1 = 3 selects the result that the levels below are checked against, the Z part
            // of the Gauss point displacement.
            var iso = Add<GHSurfaceIsolines>((1, 3));
            Wire(Solver, 0, iso, 0);
            Solve();
            var z = Values(1, "Gauss Point Displacement", 2);
            double range = z.Max() - z.Min();
            var levels = Out(iso, 1).Cast<double>().ToList();
            Assert.Equal(10, levels.Count);
            // The ten levels start 1% of the range above the minimum and step by 9.8%, so the last
            // lies at min + (0.01 + 9 × 0.098) × range = min + 0.892 × range.
            Assert.Equal(z.Min() + 0.01 * range, levels[0], 9);
            Assert.Equal(0.098 * range, levels[1] - levels[0], 9);
            // Output 0 is a tree with one branch {0;k} per level; ScriptVariable unwraps each goo
            // into its Curve.
            Func<int, List<Curve>> level = k => iso.Params.Output[0].VolatileData.get_Branch(new GH_Path(0, k)).Select(g => (Curve)g.ScriptVariable()).ToList();
            Assert.All(Enumerable.Range(0, 10), k => Assert.NotEmpty(level(k)));
            Func<int, double> meanY = k => level(k).Average(c => c.PointAtNormalizedLength(0.5).Y);
            Assert.True(meanY(0) > meanY(9));   // the deepest level lies far from the supported edge y = 0
            // The curves lie on the flat undeformed surface, so even a middle level has Z 0.
            Assert.All(level(5), c => Assert.Equal(0, c.PointAtNormalizedLength(0.5).Z, 9));

            Assert.DoesNotContain(Preview(iso), c => c.Method == "Draw3dText");
            Menu(iso)["Show Level Numbers"].PerformClick();
            var calls = Preview(iso);
            // With level numbers shown, each drawn curve gets exactly one text.
            Assert.Equal(calls.Count(c => c.Method == "DrawCurve"), calls.Count(c => c.Method == "Draw3dText"));

            Result().isUpdated = false;   // as the solver hands on its stored model when nothing changed
            AssertLegendOf(PickGradient(iso, 0), Out(iso, 2));
            Set(Load, 3, 4.0);   // after a gradient pick, a new model is still cut anew
            Load.ExpireSolution(true);
            // The minimum and the range both double with the load, so the first level doubles too.
            Assert.Equal(2 * levels[0], Out(iso, 1).Cast<double>().First(), 9);
            Assert.All(Enumerable.Range(0, 10), k => Assert.NotEmpty(level(k)));
        }

        [Fact]
        public void SurfaceResults_GiveEachGaussPointItsValueLocationAndLine()
        {
            SurfaceChain();
            var res = Add<GHSurfaceResults>((1, 7), (3, 0.5));   // N1, lines at half scale
            Wire(Solver, 0, res, 0);
            Solve();
            var gps = Parts().Single().GPts;
            // Outputs 0 to 3 are parallel lists: Gauss point id, value, line and location share an
            // index.
            var ids = Out(res, 0).Cast<int>().ToList();
            var values = Out(res, 1).Cast<double>().ToList();
            var lines = Out(res, 2).Cast<Line>().ToList();
            var at = Out(res, 3).Cast<Point3d>().ToList();
            // The single face yields 400 Gauss points that carry a Force 1 result.
            Assert.Equal(400, ids.Count);
            for (int i = 0; i < ids.Count; i++)
            {
                var gp = gps[ids[i]];
                // Ids key the face's GPts dictionary, so each value is matched to its own point.
                Assert.Equal(gp.getGPResult(1, "\"Force 1\"")[0], values[i]);
                Assert.Equal(0, at[i].DistanceTo(new Point3d(gp.UV[0], gp.UV[1], 0)), 9);   // the patch's parameters are its x and y
                Assert.Equal(at[i], lines[i].From);
                Assert.Equal(0.5 * values[i], lines[i].To.X - lines[i].From.X, 9);   // along the first base vector
                Assert.Equal(0, lines[i].To.Y - lines[i].From.Y, 9);
            }
        }

        [Fact]
        public void CurveResultPlot_DrawsTheBeamResultsAlongTheCrossSection()
        {
            BeamChain();
            var plot = Add<GHCurveResultPlot>((1, 2), (3, 100.0));   // M1
            Wire(Solver, 0, plot, 0);
            Solve();
            var m1 = Values(1, "Bending Moment 1", 0);
            Assert.Contains(m1, v => v != 0);
            // Plot output 0 lists the M1 values in the same order as the Gauss points of the
            // result model.
            Assert.Equal(m1, Out(plot, 0).Cast<double>());
            var lines = Out(plot, 1).Cast<Line>().ToList();
            Assert.Equal(m1.Count, lines.Count);
            for (int i = 0; i < lines.Count; i++)
            {
                // Each line is scale × |M1| long, here 100 × |M1|, whatever the sign of the
                // moment.
                Assert.Equal(100 * Math.Abs(m1[i]), Length(lines[i]), 9);
                // The lines start on the beam axis from (0,0,0) to (10,0,0), so Y and Z of each
                // start are 0.
                Assert.Equal(0, lines[i].From.Y, 9);
                Assert.Equal(0, lines[i].From.Z, 9);
            }
            var mesh = Out<Mesh>(plot, 2);
            Assert.Equal(mesh.Vertices.Count, Colours(mesh).Count);
            Assert.Contains(Preview(plot), c => c.Method == "DrawMeshFalseColors");

            // The menu item turns the colour plot off: the mesh output becomes empty, and the
            // preview draws one line per value and no mesh.
            Menu(plot)["Show Colour Plot"].PerformClick();
            Assert.Empty(Out(plot, 2));
            var calls = Preview(plot);
            Assert.Equal(m1.Count, calls.Count(c => c.Method == "DrawLine"));
            Assert.DoesNotContain(calls, c => c.Method == "DrawMeshFalseColors");

            Set(plot, 5, new[] { Math.Min(0, m1.Min()), Math.Max(0, m1.Max()) });   // a colour domain from or to zero still grades the lines
            plot.ExpireSolution(true);
            // More than two distinct colours means the lines are graded across the domain, not
            // just split into two.
            Assert.True(Preview(plot).Where(c => c.Method == "DrawLine").Select(c => c.Color).Distinct().Count() > 2);
        }

        [Fact]
        public void CurveResultPlot_DerivesStressesFromTheSectionAndTheStrength()
        {
            BeamChain();
            var plot = Add<GHCurveResultPlot>((1, 7));   // N stress
            Wire(Solver, 0, plot, 0);
            Solve();
            double a = 0.2 * 0.1, wy = 0.1 * 0.2 * 0.2 / 6, wz = 0.2 * 0.1 * 0.1 / 6;   // default box 0.2 × 0.1
            var n = Values(1, "Normal Force", 0);
            var m1 = Values(1, "Bending Moment 1", 0);
            var m2 = Values(1, "Bending Moment 2", 0);
            // Stress adds |M1|/Wy and |M2|/Wz to N/A, taking the sign of N/A (positive when N is
            // 0). With A = 0.02, Wy = 0.004 / 6, N = 1 and M1 = 0.5, this gives 50 + 750 = 800.
            var expected = n.Select((v, i) => { double s = v / a, sg = s == 0 ? 1 : Math.Sign(s); return s + sg * Math.Abs(m1[i]) / wy + sg * Math.Abs(m2[i]) / wz; });
            // Both sides are rounded to 6 places to absorb floating point differences in summing
            // the terms.
            Assert.Equal(expected.Select(v => Math.Round(v, 6)), Out(plot, 0).Cast<double>().Select(v => Math.Round(v, 6)));

            Set(plot, 1, 10);   // v Mises stress
            plot.ExpireSolution(true);
            var mises = Out(plot, 0).Cast<double>().ToList();
            Set(plot, 1, 11);   // Utilization: over the steel strength 235000 kN/m²
            plot.ExpireSolution(true);
            // Utilization is the von Mises stress over 235000, compared to 9 places.
            Assert.Equal(mises.Select(v => Math.Round(v / 235000, 9)), Out(plot, 0).Cast<double>().Select(v => Math.Round(v, 9)));
        }

        [Fact]
        public void SupportForces_ShowTheReactionsOnTheSupportedEdge()
        {
            SurfaceChain();
            // Input 3 scales the arrows to 0.1 of the force length.
            var sf = Add<GHSupportForces>((3, 0.1));
            Wire(Solver, 0, sf, 0);
            Solve();
            var forces = Out(sf, 0).Cast<Vector3d>().ToList();
            var at = Out(sf, 1).Cast<Point3d>().ToList();
            // Eight reaction forces act on the supported edge y = 0, one per location in output 1.
            Assert.Equal(8, forces.Count);
            Assert.Equal(100, forces.Sum(f => f.Z), 6);   // the load, 2 kN/m² on 10 × 5 m
            Assert.All(at, p => Assert.Equal(0, p.Y, 9));
            var arrows = Preview(sf).Where(c => c.Method == "DrawArrow").Select(c => (Line)c.Geometry).ToList();
            Assert.Equal(8, arrows.Count);
            for (int i = 0; i < arrows.Count; i++)
            {
                // Each arrow ends at its support point and is 0.1 × the force's length long.
                Assert.Equal(at[i], arrows[i].To);
                Assert.Equal(0.1 * forces[i].Length, Length(arrows[i]), 9);
            }
        }
    }
}
