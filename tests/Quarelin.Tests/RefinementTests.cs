/*
 * Tests the surface and curve refinement components: their output values, the KnotInsertion menu
 * that switches from subdivision to approximate element size, keeping that choice through Write
 * and Read, degree and sign checks, and control point numbering on a refined patch.
 * ClickKnotInsertion clicks a submenu item by its text. Outputs are read right after the click, so
 * the click itself re-solves the component.
 */
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Quarelin.Preprocessing;
using Quarelin.Preprocessing.GUI;
using Quarelin.PreprocessingComponents;
using Quarelin.StructuralElements;
using Rhino.Geometry;
using TeDaSharp.Refinement;
using Xunit;

namespace Quarelin.Tests
{
    public class RefinementTests : HostTest
    {
        private static void ClickKnotInsertion(GH_Component c, string text)
        {
            Menu(c)["KnotInsertion"].DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == text).PerformClick();
        }

        [Fact]
        public void SurfaceRefinement_SubdivisionOrElementSizeByMenu_KeptWhenSaved()
        {
            // Inputs: 0 PDeg 2, 1 QDeg 4, 2 U value 3.0, 3 V value 2.6.
            var r = Add<GHSurfaceRefinement>((0, 2), (1, 4), (2, 3.0), (3, 2.6));
            Solve();
            var rs = Out<RefinementSurface>(r, 0);
            // As a subdivision, V = 2.6 is rounded to 3 and a warning is raised.
            Assert.Equal(new[] { 2, 4, 3, 3, 0 }, new[] { rs.PDeg, rs.QDeg, rs.KnotSubDivU, rs.KnotSubDivV, rs.KnotInsertType });
            Assert.Contains(Warnings(r), w => w.StartsWith("V : Integer needed"));

            ClickKnotInsertion(r, "Approx. Element Size");
            rs = Out<RefinementSurface>(r, 0);
            Assert.Equal(1, rs.KnotInsertType);
            // In element size mode the same inputs are used as sizes, without rounding.
            Assert.Equal(3.0, rs.ApproxEleSizeU);
            Assert.Equal(2.6, rs.ApproxEleSizeV);

            var chunk = new GH_IO.Serialization.GH_Chunk("c");
            r.Write(chunk);
            var copy = Add<GHSurfaceRefinement>();
            // The copy is a fresh component. Its KnotInsertType of 1 shows that the menu choice is
            // stored by Write.
            copy.Read(chunk);
            Solve();
            Assert.Equal(1, Out<RefinementSurface>(copy, 0).KnotInsertType);
        }

        [Fact]
        public void CurveRefinement_SubdivisionOrElementSizeByMenu_KeptWhenSaved()
        {
            var r = Add<GHCurveRefinement>((0, 2), (1, 4.0));
            Solve();
            var rc = Out<RefinementCurve>(r, 0);
            Assert.Equal(new[] { 2, 4, 0 }, new[] { rc.PDeg, rc.KnotSubDivU, rc.KnotInsertType });

            ClickKnotInsertion(r, "Approx. Element Size");
            rc = Out<RefinementCurve>(r, 0);
            Assert.Equal(1, rc.KnotInsertType);
            Assert.Equal(4.0, rc.ApproxEleSizeU);

            var chunk = new GH_IO.Serialization.GH_Chunk("c");
            r.Write(chunk);
            var copy = Add<GHCurveRefinement>();
            copy.Read(chunk);
            Solve();
            Assert.Equal(1, Out<RefinementCurve>(copy, 0).KnotInsertType);
        }

        [Fact]
        public void Refinement_ChecksDegreeAndSign()
        {
            // Degree 11 is above the limit of 10, so there is an error and no output.
            var high = Add<GHSurfaceRefinement>((1, 11));
            // A subdivision of -4 only warns, and its absolute value 4 is used.
            var neg = Add<GHSurfaceRefinement>((2, -4.0));
            var crvHigh = Add<GHCurveRefinement>((0, 11));
            var crvNeg = Add<GHCurveRefinement>((1, -4.0));
            Solve();
            Assert.Contains(Errors(high), e => e.StartsWith("Polynomial Degree V cannot be higher than 10"));
            Assert.Empty(Out(high, 0));
            Assert.Contains(Errors(crvHigh), e => e.StartsWith("Polynomial Degree cannot be higher than 10"));
            Assert.Empty(Out(crvHigh, 0));
            Assert.Equal(4, Out<RefinementSurface>(neg, 0).KnotSubDivU);
            Assert.Contains(Warnings(neg), w => w.StartsWith("Knot Subdivision U cannot be smaller than 0"));
            Assert.Equal(4, Out<RefinementCurve>(crvNeg, 0).KnotSubDivU);
        }

        /// <summary>CARAT_IO.md 1.5: degree 1→3 and subdivision 5 on a 10×5 patch give 8×8 control points, id = 1 + i + 8 j.</summary>
        [Fact]
        public void RefinedPatch_Has64ControlPointsNumberedVOuterUInner()
        {
            var mat = Add<GHMaterialDefaults>();
            var r = Add<GHSurfaceRefinement>();
            var shell = Add<GHShell>((0, Rectangle(10, 5)));
            Wire(mat, 0, shell, 1); Wire(r, 0, shell, 3);
            Solve();
            var element = Out<StructuralElement2D>(shell, 0);

            element.RefineGeometry(0.001, 0);
            // The id is passed by reference and starts at 1. After numbering 8 × 8 = 64 points it
            // holds the next free id, 65.
            int id = 1;
            element.getCPlistOfElement(ref id);
            Assert.Equal(65, id);
            var cps = element.FaceElementList.Single().CPs;
            Assert.Equal(Enumerable.Range(1, 64), cps.Keys.OrderBy(k => k));
            Assert.Equal(new Point3d(0, 0, 0), cps[1].Location);
            Assert.Equal(new Point3d(10, 0, 0), cps[8].Location);
            // Corners: 1 + 0 + 8·0 = 1, 1 + 7 = 8, 1 + 8·7 = 57, 1 + 7 + 8·7 = 64.
            Assert.Equal(new Point3d(0, 5, 0), cps[57].Location);
            Assert.Equal(new Point3d(10, 5, 0), cps[64].Location);
            // Id 1 + 3 + 8·2 = 20 sits at column 3, row 2.
            Assert.Equal(new[] { 3, 2 }, cps[1 + 3 + 8 * 2].Position);
            // The patch stays flat and linear, so points sit at the knot averages. In U there are
            // 5 spans of 2, so (0 + 0 + 2) / 3 = 2/3. In V there are spans of 1, giving 1/3.
            Assert.Equal(2.0 / 3.0, cps[2].Location.X, 9);
            Assert.Equal(1.0 / 3.0, cps[9].Location.Y, 9);
        }
    }
}
