/*
 * Tests the analysis, visualizer and coupling-property components. Each test adds components with
 * inputs given as (index, value) pairs, wires some of them together, solves, and then checks the
 * settings of the output object and the runtime messages. Three tests also attach a value list to
 * a component's check-list input to see which output items are selected by default.
 */
using System.Drawing;
using System.Linq;
using Quarelin.Preprocessing;
using Quarelin.PreprocessingComponents;
using Quarelin.Preprocessing.GUI;
using Quarelin.StructuralElements;
using TeDaSharp;
using TeDaSharp.Analyses;
using Xunit;

namespace Quarelin.Tests
{
    public class AnalysisTests : HostTest
    {
        [Fact]
        public void LinearAnalysis_NameAndOutputsFromCheckList()
        {
            var lin = Add<GHAnalysis>((0, "My Analysis"));
            Solve();
            var a = Out<StructuralAnalysis>(lin, 0);
            Assert.IsType<AnalysisLinear>(a.Analysis);
            // The space in the name given at input 0 comes back as an underscore, and a remark
            // reports the change.
            Assert.Equal("My_Analysis", a.Analysis.Name);
            Assert.Contains("Spaces in name replaced by underbars!", lin.RuntimeMessages(Grasshopper.Kernel.GH_RuntimeMessageLevel.Remark));
            // Output flags are integers. With no value list attached, the linear analysis sets
            // stress and support force to 1 and cross section to 0.
            Assert.Equal(new[] { 1, 1, 0 }, new[] { a.Output.stress, a.Output.support_force, a.Output.cross_section });

            // Attaching a value list at input 1 fills it with three items, all selected.
            var vl = ValueList(lin, 1);
            Solve();
            Assert.Equal(new[] { "Displacements", "Stresses", "SupportForces" }, vl.ListItems.Select(i => i.Name));
            Assert.True(vl.ListItems.All(i => i.Selected));
            // Deselecting item 1 (Stresses) and expiring the solution makes the component solve
            // again. Stress drops to 0, geom, disp, support_force and cross_section read 1, and
            // gauss_points_geo stays 0.
            vl.ListItems[1].Selected = false;
            vl.ExpireSolution(true);
            var o = Out<StructuralAnalysis>(lin, 0).Output;
            Assert.Equal(new[] { 1, 1, 0, 1, 1, 0 }, new[] { o.geom, o.disp, o.stress, o.support_force, o.cross_section, o.gauss_points_geo });
        }

        /// <summary>Without an LD curve a global dummy of 10 steps is used. (Its constructor registers a curve in the
        /// TeDaSharp plug-in: with the plug-in not loaded, it throws the NullReferenceException once reported.)</summary>
        [Fact]
        public void NonLinearAnalysis_StepsFromDummyCurve_OutputsFromCheckList()
        {
            // Input 1 (50) becomes MaxIter, input 2 (1e-5) becomes tolerance and input 6 (2)
            // becomes output_frequency. NumStep and Time are expected to come from the dummy
            // curve.
            var nl = Add<GHAnalysisNonLinear>((1, 50), (2, 1e-5), (6, 2));
            var vl = ValueList(nl, 3);
            Solve();
            Assert.Equal(new[] { true, false, true }, vl.ListItems.Select(i => i.Selected));
            var a = Out<StructuralAnalysis>(nl, 0);
            var an = Assert.IsType<AnalysisNonLinear>(a.Analysis);
            Assert.Equal(new[] { 10, 50, 10 }, new[] { an.NumStep, an.MaxIter, an.Time });
            Assert.Equal(1e-5, an.tolerance);
            Assert.True(an.LDC_global.isGlobalDummy);
            Assert.Equal(new[] { 1, 0, 1, 1, 2 }, new[] { a.Output.disp, a.Output.stress, a.Output.support_force, a.Output.ele_props, a.Output.output_frequency });
            // The dummy's curve is expected to be the first curve registered in the plug-in,
            // running from time 0 to 10.
            Assert.Equal(new[] { 0, 10 }, TeDaSharpPlugIn.Instance.LDCurves[0].TimeList);
        }

        [Fact]
        public void Formfinding_StepsAndIterations_DisplacementsOnlyByDefaultCheckList()
        {
            // Input 1 (5) becomes maxSteps and input 2 (20) becomes maxIterations.
            var ff = Add<GHFormfinding>((1, 5), (2, 20));
            var vl = ValueList(ff, 3);
            Solve();
            var a = Out<StructuralAnalysis>(ff, 0);
            var af = Assert.IsType<AnalysisFormfinding>(a.Analysis);
            Assert.Equal(new[] { 5, 20 }, new[] { af.maxSteps, af.maxIterations });
            Assert.Equal(new[] { true, false, false }, vl.ListItems.Select(i => i.Selected));
            Assert.Equal(new[] { 1, 0, 0 }, new[] { a.Output.disp, a.Output.stress, a.Output.support_force });
        }

        [Fact]
        public void Analyses_RejectMultiLineNames()
        {
            var name = "My" + System.Environment.NewLine + "Analysis";
            var lin = Add<GHAnalysis>((0, name));
            var nl = Add<GHAnalysisNonLinear>((0, name));
            var ff = Add<GHFormfinding>((0, name));
            Solve();
            // The same multi-line name gives a warning on the linear analysis but an error on the
            // other two. None of the three puts anything on output 0.
            Assert.Contains("Name of analysis contains multiple lines!", Warnings(lin));
            Assert.Contains("Name of analysis contains multiple lines!", Errors(nl));
            Assert.Contains("Name of analysis contains multiple lines!", Errors(ff));
            Assert.True(new Grasshopper.Kernel.GH_Component[] { lin, nl, ff }.All(c => Out(c, 0).Count == 0));
        }

        [Fact]
        public void VisualizeOptions_ScalesAndColoursFromInputs()
        {
            // Input 1 (2.0) sets the support scale and input 4 (3.0) sets both the cct and sld
            // scales. The cross-section and load scales keep 1, and the refined patch colour keeps
            // DarkRed.
            var v = Add<GHAnalysisModelVisualizer>((1, 2.0), (4, 3.0), (6, Color.Red), (8, Color.Blue));
            Solve();
            var vis = Out<VisualizerGH>(v, 0);
            Assert.Equal(new[] { 1.0, 2, 1, 3, 3 }, new[] { vis.scale_fac_crosssec, vis.scale_fac_supp, vis.scale_fac_load, vis.scale_fac_cct, vis.scale_fac_sld });
            // The colours are compared by ToArgb because Color equality also compares how the
            // colour was made, such as a known name, not only its channels.
            Assert.Equal(Color.Red.ToArgb(), vis.beamColor.ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), vis.supportColor.ToArgb());
            Assert.Equal(Color.DarkRed.ToArgb(), vis.RefinedPatchColor.ToArgb());
        }

        [Fact]
        public void CouplingFeatures_GiveTheShellItsGroupAndCouplings()
        {
            // Input 0 (2) is expected as the element's GroupID and input 1 ({1, 3}) as its
            // CouplingIDs once the coupling component is wired into input 4 of the shell.
            var cf = Add<GHCouplingProperties>((0, 2), (1, new[] { 1, 3 }));
            var mat = Add<GHMaterialDefaults>();
            var r = Add<GHSurfaceRefinement>();
            var shell = Add<GHShell>((0, Rectangle(10, 5)));
            Wire(mat, 0, shell, 1); Wire(r, 0, shell, 3); Wire(cf, 0, shell, 4);
            Solve();
            var e = Out<StructuralElement>(shell, 0);
            Assert.Equal(2, e.GroupID);
            Assert.Equal(new[] { 1, 3 }, e.CouplingIDs);
        }
    }
}
