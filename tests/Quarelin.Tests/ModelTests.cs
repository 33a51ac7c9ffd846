/*
 * Tests for the analysis-model component. It gathers an analysis, structural elements, supports
 * and loads into a StructuralModel and writes its solver input text. ShellModel builds the
 * shortest shell chain. Input trims every written line, and Line picks the one line with a given
 * start, so the assertions compare text directly. Further tests cover beam and cable blocks,
 * nonlinear and form-finding analyses, the preview menus and deconstructing a model.
 */
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Quarelin.Preprocessing;
using Quarelin.Preprocessing.GUI;
using Quarelin.PreprocessingComponents;
using Quarelin.StructuralElements;
using Rhino.Geometry;
using Xunit;

namespace Quarelin.Tests
{
    public class ModelTests : HostTest
    {
        static readonly Point3d O = new Point3d(0, 0, 0);

        /// <summary>
        /// The shortest chain: MaterialDefaults → SurfaceRefinement (U=2, V=1) → Shell (t=0.2) on a 10×5 rectangle,
        /// SupportCurve on its edge y=0, SurfaceLoad 7.5 (when load cases are given), the analysis → AnalysisModel.
        /// </summary>
        GH_Component ShellModel(GH_Component analysis, params int[] loadCases)
        {
            // The same brep carries both the shell and the surface load.
            var brep = Rectangle(10, 5);
            var mat = Add<GHMaterialDefaults>();
            var rf = Add<GHSurfaceRefinement>((2, 2.0), (3, 1.0));
            var shell = Add<GHShell>((0, brep), (2, 0.2));
            Wire(mat, 0, shell, 1); Wire(rf, 0, shell, 3);
            var sup = Add<GHSupportBcCurve>((0, Segment(O, new Point3d(10, 0, 0))));
            var am = Add<GHAnalysisModel>();
            // Model inputs: 0 analysis, 1 elements, 2 supports, 3 loads.
            Wire(analysis, 0, am, 0); Wire(shell, 0, am, 1); Wire(sup, 0, am, 2);
            // Load value 7.5 goes to input 3 and the load case ids to input 6. With no ids, no
            // load is wired at all.
            if (loadCases.Length > 0) Wire(Add<GHSurfaceLoad>((0, brep), (3, 7.5), (6, loadCases)), 0, am, 3);
            return am;
        }

        /// <summary>
        /// Trimming removes the indentation, so comparisons ignore padding.
        /// </summary>
        static List<string> Input(GH_Component model) { return Out<StructuralModel>(model, 0).InputText.Select(l => l.Trim()).ToList(); }

        /// <summary>
        /// Single fails the test if no line, or more than one line, starts this way.
        /// </summary>
        static string Line(List<string> input, string start) { return input.Single(l => l.StartsWith(start)); }

        [Fact]
        public void AnalysisModel_WritesTheBlocksOfTheShortestShellChain()
        {
            var am = ShellModel(Add<GHAnalysis>(), 1);
            Solve();
            Assert.Empty(Errors(am));
            Assert.Empty(Warnings(am));
            var input = Input(am);
            Assert.Contains("PC-ANALYSIS 1 : STA_GEO_LIN", input);
            // The EMOD line directly follows the EL-MAT header.
            Assert.Equal("EMOD = 210000000", input[input.IndexOf("EL-MAT 1 : LIN_ELAST_ISOTROPIC") + 1]);  // steel in kN/m²
            Assert.Equal("THICKNESS= 0.2", input[input.IndexOf("EL-PROP 1 : SHELL_KL_NURBS") + 2]);
            // Degree 3 in both directions comes from the default refinement, and the subdivisions
            // 2 and 1 from WireSurface-style inputs.
            Assert.Contains("PDEG=3 QDEG=3 INSERT_TYPE=0 SUBDIV_U=2 SUBDIV_V=1", Line(input, "DE-EL 1  PDEG"));
            Assert.EndsWith("DISP_X, DISP_Y, DISP_Z", Line(input, "DE-SUP"));
            Assert.Contains("DEAD   1   D1=0 D2=0 D3=-1  VAL=7.5", Line(input, "DE-LOAD"));
            Assert.Equal("TYPE=LD-NODE   1   FAC= 1.0", input[input.IndexOf("LD-COM 1") + 1]);
            Assert.Equal("AnalysisLinear", Out<StructuralModel>(am, 0).AnalysisType);
        }

        [Theory]
        [InlineData(new int[0], new[] { 1 })]          // no load: the first load case is still written
        [InlineData(new[] { 2, 3 }, new[] { 2, 3 })]
        public void AnalysisModel_WritesALoadCaseForEachLoadCaseId(int[] loadCases, int[] written)
        {
            var am = ShellModel(Add<GHAnalysis>(), loadCases);
            Solve();
            // "LD-COM " is 7 characters, so Substring(7) is the case id.
            Assert.Equal(written, Input(am).Where(l => l.StartsWith("LD-COM")).Select(l => int.Parse(l.Substring(7))));
        }

        [Fact]
        public void AnalysisModel_WritesBeamAndCableBlocks()
        {
            var beamCurve = Segment(O, new Point3d(10, 0, 0));
            var mat = Add<GHMaterialDefaults>();
            // Degree 2 and U subdivision 4, shared by the beam and the cable.
            var rf = Add<GHCurveRefinement>((0, 2), (1, 4.0));
            var beam = Add<GHBeam>((0, beamCurve));
            Wire(mat, 0, beam, 1); Wire(Add<GHSectionBox>((0, 0.2), (1, 0.1)), 0, beam, 2); Wire(rf, 0, beam, 3);
            var cable = Add<GHCable>((0, Segment(O, new Point3d(0, 10, 0))), (2, 0.02), (3, 5.0));
            Wire(mat, 0, cable, 1); Wire(rf, 0, cable, 5);
            // Points at the shared start, the beam end and the cable end. Input 4 = true adds the
            // rotation restraint seen as CLAMPED.
            var sup = Add<GHSupportPoint>((0, new[] { O, new Point3d(10, 0, 0), new Point3d(0, 10, 0) }), (4, true));
            var am = Add<GHAnalysisModel>();
            // Beam and cable are both wired into input 1, and the model collects both sources.
            Wire(Add<GHAnalysis>(), 0, am, 0); Wire(beam, 0, am, 1); Wire(cable, 0, am, 1); Wire(sup, 0, am, 2);
            Wire(Add<GHLoadBcCurve>((0, beamCurve), (3, 3.5)), 0, am, 3);
            Solve();
            Assert.Empty(Errors(am));
            var input = Input(am);
            // Area of the 0.2 × 0.1 box.
            Assert.Equal("AREA = 0.02", input[input.IndexOf("EL-PROP 1 : BEAM_3D_NURBS_KLRod") + 2]);
            var cord = input.IndexOf("EL-PROP 2 : CORD_3D_NURBS");
            Assert.Equal("PRESTRESS= 15915.4943091895", input[cord + 3]);                 // 5 / (π 0.01²)
            Assert.Equal("DE-EL 2  PDEG=2 INSERT_TYPE=0 SUBDIV_U=4 ELE_SIZE_U=1", Line(input, "DE-EL 2  PDEG"));
            Assert.Contains("DE-SUP   2   1   u=0 CLAMPED", input);                           // rotation restrained at the beam start
            Assert.Contains("DE-SUP   6   2   u=1 DISP_X, DISP_Y, DISP_Z", input);            // the cable's free end
            Assert.Contains("D1=0 D2=0 D3=-1  VAL=3.5", Line(input, "DE-LOAD"));
        }

        [Fact]
        public void AnalysisModel_NonLinearAnalysisWritesItsLoadCurve_FormfindingNeedsFormfindingElements()
        {
            // Nonlinear input 1 = 50 becomes MAX_ITER_EQUILIBRIUM = 50.
            var nonLinear = ShellModel(Add<GHAnalysisNonLinear>((1, 50)), 1);
            Solve();
            var input = Input(nonLinear);
            Assert.Contains("PC-ANALYSIS 1: STA_GEO_NONLIN", input);
            Assert.Contains("MAX_ITER_EQUILIBRIUM = 50", input);
            Assert.Contains("CURVE = LD-CURVE 1", input);
            var curve = input.IndexOf("LD-CURVE 1  TYPE=DISCRETE");
            // The load curve holds the factor at 1 from time 0 to 10, matching NUM_STEP = 10.
            // These two lines end the text.
            Assert.Equal(new[] { "TIME=0  VAL=1", "TIME=10  VAL=1" }, input.Skip(curve + 1));
            Assert.Equal("NUM_STEP = 10", Line(input, "NUM_STEP"));

            var formfinding = ShellModel(Add<GHFormfinding>(), 1);                            // a shell is not form found
            Solve();
            Assert.Contains("There are no structural elements to be form found!", Errors(formfinding));
        }

        [Fact]
        public void AnalysisModel_PreviewFollowsTheShowMenuItems()
        {
            var am = ShellModel(Add<GHAnalysis>(), 1);
            Solve();
            var calls = Preview(am);
            var label = (Rhino.Display.Text3d)calls.Single(d => d.Method == "Draw3dText").Geometry;
            Assert.Equal("1", label.Text);                                                    // patch id at the face centre
            // Centre of the 10×5 face.
            Assert.Equal(new Point3d(5, 2.5, 0), label.TextPlane.Origin);
            Assert.Equal(16 * 3, calls.Count(d => d.Method == "DrawCone"));                 // curve support: 3 cones at 16 points
            Assert.Equal(36, calls.Count(d => d.Method == "DrawArrow"));                      // surface load
            // The shell itself is drawn once, shaded.
            Assert.Single(calls, d => d.Method == "DrawBrepShaded");

            // Turns supports and loads off. The second click below turns them back on.
            Menu(am)["Show PreProcessing"].PerformClick();
            calls = Preview(am);
            Assert.DoesNotContain(calls, d => d.Method == "DrawCone" || d.Method == "DrawArrow");
            Menu(am)["Show Patch IDs"].PerformClick();
            Assert.DoesNotContain(Preview(am), d => d.Method == "Draw3dText");

            Menu(am)["Show PreProcessing"].PerformClick();
            // The refinement view replaces the shaded brep with refined wires and control point
            // spheres.
            Menu(am)["Show Refinement"].PerformClick();
            calls = Preview(am);
            Assert.Equal(20, calls.Count(d => d.Method == "DrawSphere"));                    // refined control points: (3+2) × (3+1)
            // Degree 3 after the patch is raised from degree 1.
            Assert.Equal(3, ((Brep)calls.Single(d => d.Method == "DrawBrepWires").Geometry).Faces[0].ToNurbsSurface().Degree(0));
            Assert.DoesNotContain(calls, d => d.Method == "DrawBrepShaded");
        }

        [Fact]
        public void DeconstructModel_GivesElementsRefinedGeometryAndInputText()
        {
            var am = ShellModel(Add<GHAnalysis>(), 1);
            // Deconstruct outputs: 0 elements, 1 refined geometry, 2 Gauss points, 3 input text.
            var de = Add<GHDeconstructModel>();
            Wire(am, 0, de, 0);
            Solve();
            var model = Out<StructuralModel>(am, 0);
            Assert.Empty(Errors(de));
            // The element instance is passed through, not copied.
            Assert.Same(model.StructElements.Single(), Out(de, 0).Single());
            var refined = ((Brep)Out(de, 1).Single()).Faces[0].ToNurbsSurface();
            // Degree 3 plus 2 subdivisions gives 5 points in U; degree 3 plus 1 gives 4 in V.
            Assert.Equal(new[] { 5, 4 }, new[] { refined.Points.CountU, refined.Points.CountV });
            Assert.Equal(model.InputText, Out(de, 3).Cast<string>());
            Assert.Empty(Out(de, 2));                                                         // not solved: no Gauss points
        }
    }
}
