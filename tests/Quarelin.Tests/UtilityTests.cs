/*
 * Tests the unit converter, brep and curve duplication and control-polygon components by wiring
 * inputs onto each component, solving, and reading its outputs. Add takes pairs of input index and
 * value, and Out reads an output by index.
 */
using System.Linq;
using Quarelin.Postprocessing.GUI;
using Quarelin.Preprocessing;
using Rhino.Geometry;
using Xunit;

namespace Quarelin.Tests
{
    public class UtilityTests : HostTest
    {
        [Fact]
        public void UnitConverter_ValueListsPickUnits_ValueConvertedToGlobalUnits()
        {
            // Only the value input is set, so length, force and unit come from the attached value
            // lists.
            var uc = Add<GHUnitConverter>((3, 2.0));
            var length = ValueList(uc, 0);
            var force = ValueList(uc, 1);
            var unit = ValueList(uc, 2);
            Solve();
            Assert.Equal(new[] { "m", "dm", "cm", "mm" }, length.ListItems.Select(i => i.Name));
            Assert.Equal(new[] { "MN", "kN", "N" }, force.ListItems.Select(i => i.Name));
            // The unit list holds 31 entries, while the length and force lists hold the 4 and 3
            // names checked above.
            Assert.Equal(31, unit.ListItems.Count);
            unit.ListItems.Single(i => i.Name == "N/mm²").Selected = true;
            // Changing a selection does not update the outputs by itself, so the list is expired
            // to make the converter solve again.
            unit.ExpireSolution(true);
            // With the default global units kN and m, 2 N/mm² becomes 2000 kN/m².
            Assert.Equal(2000.0, Out<double>(uc, 0), 9);
            Assert.Equal("kN/m²", Out<string>(uc, 1));
        }

        /// <summary>Exponent arithmetic: the value is given in the chosen unit and converted into the global length and force unit.</summary>
        [Theory]
        [InlineData(0, 3, 3, 250.0, 0.25, "m")]
        [InlineData(0, 3, 17, 1.0, 1e-8, "m⁴")]
        [InlineData(-3, 0, 26, 1.0, 10.0, "N/mm²")]
        [InlineData(-2, 6, 5, 1.0, 0.001, "MN")]
        [InlineData(-1, 3, 11, 1.0, 1000.0, "dm³")]
        public void UnitConverter_ConvertsByExponents(int length, int force, int unit, double value, double expected, string expectedUnit)
        {
            // Length and force are powers of ten of metres and newtons, so -2 and 6 mean cm and
            // MN; 1 kN then gives 0.001 MN.
            var uc = Add<GHUnitConverter>((0, length), (1, force), (2, unit), (3, value));
            Solve();
            Assert.Equal(expected, Out<double>(uc, 0), 12);
            Assert.Equal(expectedUnit, Out<string>(uc, 1));
        }

        [Fact]
        public void DuplicateBrep_GivesAnEqualButSeparateBrep()
        {
            var brep = Rectangle(10, 5);
            var db = Add<GHDuplicateBrep>((0, brep));
            Solve();
            var copy = Out<Brep>(db, 0);
            // The surface is checked as well, so the copy has to be deep and not share its
            // geometry.
            Assert.NotSame(brep, copy);
            Assert.NotSame(brep.Faces[0].UnderlyingSurface(), copy.Faces[0].UnderlyingSurface());
            var p = copy.Faces[0].UnderlyingSurface().ToNurbsSurface().Points;
            // Control point (1, 1) is the far corner of the 10 by 5 rectangle.
            Assert.Equal(new Point3d(10, 5, 0), p.GetControlPoint(1, 1).Location);
        }

        [Fact]
        public void DuplicateCurve_GivesTheNurbsFormOfTheCurve()
        {
            var pl = new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(4, 0, 0), new Point3d(4, 3, 0) });
            var dc = Add<GHDuplicateCurve>((0, pl));
            Solve();
            // The three polyline vertices become the three NURBS control points.
            var n = Assert.IsType<NurbsCurve>(Out<Curve>(dc, 0));
            Assert.Equal(3, n.Points.Count);
            Assert.Equal(new Point3d(4, 3, 0), n.PointAtEnd);
        }

        [Fact]
        public void ControlPolygon_BoxesAtControlPointsAndDashedPolygon_PerPatchAndCurve()
        {
            var cp = Add<GHCtrlPolygon>((0, new object[] { Rectangle(10, 5), Segment(new Point3d(0, 0, 1), new Point3d(5, 0, 1)) }), (1, 2.0), (2, 0.5));
            Solve();
            var boxes = cp.Params.Output[0].VolatileData;
            Assert.Equal(new[] { 4, 2 }, boxes.Branches.Select(b => b.Count));
            var first = (Box)boxes.Branches[0][0].ScriptVariable();
            // A box of side 0.5 centred on the origin control point starts at -0.25 on each axis.
            Assert.Equal(new Point3d(-0.25, -0.25, -0.25), first.Plane.Origin);
            Assert.Equal(0.5, first.X.Length);
            var dashes = cp.Params.Output[1].VolatileData.Branches.Select(b => b.Select(g => (Curve)g.ScriptVariable()).ToList()).ToList();
            Assert.Equal(2 * 2 + 2 * 3, dashes[0].Count);
            // Input 1 is 2.0, and no dash is longer than that.
            Assert.All(dashes[0], d => Assert.True(d.GetLength() <= 2.0 + 1e-9));
            Assert.Equal(2, dashes[1].Count);
        }

        [Fact]
        public void ControlPolygon_RejectsAZeroDashPattern()
        {
            // A pattern length of zero is refused with an error.
            var cp = Add<GHCtrlPolygon>((0, Rectangle(10, 5)), (1, 0.0));
            Solve();
            Assert.Contains("Total pattern length is too short.", Errors(cp));
        }
    }
}
