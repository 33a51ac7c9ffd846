/*
 * Tests the preprocessing components for supports, loads, forced displacements, sliding points and
 * coupling axes. They check the structural elements these produce, the warnings raised when inputs
 * are trimmed or rejected, and the arrows that the load case check draws. The geometry is held in
 * shared static curves so that assertions can confirm the same instances are passed through.
 * Menu-driven position checks are exercised last in their tests, after the unfiltered output has
 * been asserted.
 */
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
    public class SupportLoadTests : HostTest
    {
        /// <summary>
        /// Static geometry shared by all tests; Assert.Same relies on these exact curve instances
        /// reaching the elements.
        /// </summary>
        static readonly Point3d O = new Point3d(0, 0, 0);
        static readonly Curve EdgeX = Segment(O, new Point3d(10, 0, 0));
        static readonly Curve EdgeY = Segment(O, new Point3d(0, 10, 0));

        static readonly Vector3d X = new Vector3d(1, 0, 0), Y = new Vector3d(0, 1, 0), Z = new Vector3d(0, 0, 1);

        /// <summary>
        /// Returns the arrow's vector with each component rounded to 9 decimals, so that exact
        /// Vector3d equality holds despite floating-point noise.
        /// </summary>
        static Vector3d Direction(Rhino.Display.DrawCall arrow)
        {
            var line = (Line)arrow.Geometry;
            return new Vector3d(System.Math.Round(line.To.X - line.From.X, 9), System.Math.Round(line.To.Y - line.From.Y, 9), System.Math.Round(line.To.Z - line.From.Z, 9));
        }

        [Fact]
        public void SupportPoint_BuildsOneSupportPerPointWithFlagsAndCouplingGroup()
        {
            // Group 3 and coupling ids 1 and 2, wired into support input 6.
            var cf = Add<GHCouplingProperties>((0, 3), (1, new[] { 1, 2 }));
            // Inputs 1 and 2 turn off x and y displacement; three directions are given on input 7.
            var sup = Add<GHSupportPoint>((0, new[] { O, new Point3d(10, 0, 0) }), (1, false), (2, false), (4, true),
                (7, new[] { X, Y, Z }));
            Wire(cf, 0, sup, 6);
            Solve();
            var sups = Out(sup, 0).Cast<StructuralElementSupportPoint>().ToList();
            Assert.Equal(new[] { O, new Point3d(10, 0, 0) }, sups.Select(s => s.Point));
            Assert.All(sups, s => Assert.True(!s.dispX && !s.dispY && s.dispZ && s.clamped && s.rotT1 && !s.rotT2));
            Assert.Equal(3, sups[0].GroupID);
            Assert.Equal(new[] { 1, 2 }, sups[1].CouplingIDs);
            // only the first two directed supports are kept
            Assert.Equal(new[] { X, Y }, sups[0].directions);
            // The dropped third direction raises the one warning.
            Assert.Single(Warnings(sup));
        }

        [Fact]
        public void SupportCurve_BuildsOneSupportPerCurve_KeepingTwoDirections()
        {
            var sup = Add<GHSupportBcCurve>((0, new[] { EdgeX, EdgeY }), (3, false), (4, true),
                (6, new[] { X, Y, Z }));
            Solve();
            var sups = Out(sup, 0).Cast<StructuralBcElementSupportCurve>().ToList();
            Assert.Equal(new[] { EdgeX, EdgeY }, sups.Select(s => s.Curve));
            Assert.All(sups, s => Assert.True(s.dispX && s.dispY && !s.dispZ && s.clamped && !s.rotT1));
            Assert.Equal(2, sups[1].directions.Count);
            // Two directions are kept here as well, with a single remark.
            Assert.Single(sup.RuntimeMessages(GH_RuntimeMessageLevel.Remark));
        }

        [Fact]
        public void CurveDisplacement_GetsDummyLoadCurve_AndNeedsNonLinearAnalysisInTheModel()
        {
            // The dummy load curve runs over times 0 and 1.
            var disp = Add<GHCurveDisplacement>((0, EdgeY), (1, new Vector3d(0, 0, 0.1)));
            Solve();
            var d = Out<StructuralElementDisplacementCurve>(disp, 0);
            Assert.Same(EdgeY, d.Curve);
            Assert.Equal(new Vector3d(0, 0, 0.1), d.Vector);
            Assert.True(d.LDCurve.isDummy);
            Assert.Equal(new[] { 0, 1 }, d.LDCurve.TimeList);

            var missing = Add<GHCurveDisplacement>((0, EdgeY));                 // vector is required
            var model = Model(disp);
            Solve();
            Assert.Empty(Out(missing, 0));
            // The warning comes from the analysis model, which carries the displacement into a
            // linear analysis.
            Assert.Contains("Forced Displacement requires nonlinear Analysis!", Warnings(model));
        }

        /// <summary>A linear model of a steel cable along EdgeY, supported at both ends, with the displacement wired in.</summary>
        GH_Component Model(GH_Component displacement)
        {
            var mat = Add<GHMaterialDefaults>();
            var rf = Add<GHCurveRefinement>();
            var cable = Add<GHCable>((0, EdgeY));
            Wire(mat, 0, cable, 1); Wire(rf, 0, cable, 5);
            var sup = Add<GHSupportPoint>((0, new[] { O, new Point3d(0, 10, 0) }));
            var an = Add<GHAnalysis>();
            var am = Add<GHAnalysisModel>();
            // The displacement goes to model input 4; input 3 is left unwired.
            Wire(an, 0, am, 0); Wire(cable, 0, am, 1); Wire(sup, 0, am, 2); Wire(displacement, 0, am, 4);
            return am;
        }

        [Fact]
        public void CurveLoad_TakesTypeFromItsValueList_AndNeedsAUnitDirection()
        {
            // Input 3 is the factor and input 6 the load case ids; the direction is left unset,
            // and a downward z of -1 results.
            var load = Add<GHLoadBcCurve>((0, EdgeX), (3, 2.5), (6, new[] { 2, 3 }));
            var types = ValueList(load, 1);
            var skew = Add<GHLoadBcCurve>((0, EdgeX), (2, new Vector3d(0, 0, -2)));
            Solve();
            Assert.Equal(new[] { "DEAD", "SNOW", "PRES", "PRES_FL", "MOMENT" }, types.ListItems.Select(i => i.Name));
            var l = Out<StructuralBcElementLoadCurve>(load, 0);
            Assert.Equal("DEAD", l.type);
            Assert.Equal(2.5, l.factor);
            Assert.Equal(-1.0, l.directionZ);
            Assert.Equal(new[] { 2, 3 }, l.LdComIDs);

            // Swapping the selection from DEAD to SNOW changes the load type on the next solve.
            types.ListItems[0].Selected = false;
            types.ListItems[1].Selected = true;
            types.ExpireSolution(true);
            Assert.Equal("SNOW", Out<StructuralBcElementLoadCurve>(load, 0).type);

            // A direction of length 2 is rejected, and the output is a load whose Curve is null
            // rather than an empty list.
            Assert.Contains("Load Direction Vector needs to be unity vector!", Errors(skew));
            Assert.Null(Out<StructuralBcElementLoadCurve>(skew, 0).Curve);
        }

        [Theory]
        [InlineData("DEAD", 1.0)]
        [InlineData("SNOW", 1.0)]
        [InlineData("PRES", 0.0)]       // pressure acts normal to the surface: the direction is dropped
        [InlineData("PRES_FL", 0.0)]
        public void SurfaceLoad_KeepsDirectionExceptForPressure(string type, double directionX)
        {
            var brep = Rectangle(10, 5);
            // The direction X is given for every type, and the row states whether it survives.
            var load = Add<GHSurfaceLoad>((0, (object)brep), (1, type), (2, X), (3, 4.0), (6, 2));
            Solve();
            var l = Out<StructuralBcElementLoadSurface>(load, 0);
            Assert.Same(brep, l.Brep);
            Assert.Equal(type, l.type);
            Assert.Equal(directionX, l.directionX);
            Assert.Equal(4.0, l.factor);
            Assert.Equal(new[] { 2 }, l.LdComIDs);
        }

        [Fact]
        public void LoadCaseCheck_DrawsOnlyTheLoadsOfTheChosenLoadCase_Scaled()
        {
            var analysis = Add<GHAnalysis>();
            var curveLoad = Add<GHLoadBcCurve>((0, EdgeX), (3, 2.0), (6, 1));
            var surfaceLoad = Add<GHSurfaceLoad>((0, Rectangle(10, 5)), (3, 7.0), (6, 2));
            // Input 4 selects load case 1, and input 5 scales the arrows by 3.
            var check = Add<GHLoadCaseCheck>((4, 1), (5, 3.0));
            Wire(analysis, 0, check, 0); Wire(curveLoad, 0, check, 1); Wire(surfaceLoad, 0, check, 1);
            Solve();
            // loads of other load cases are drawn with factor 0
            var arrows = Preview(check).Where(d => d.Method == "DrawArrow" && !Direction(d).IsZero).ToList();
            Assert.Equal(16, arrows.Count);                                       // EdgeX divided into 15 parts
            Assert.All(arrows, a => Assert.Equal(new Vector3d(0, 0, -6), Direction(a)));   // 2 × scaling 3

            Set(check, 4, 2);
            check.ExpireSolution(true);
            arrows = Preview(check).Where(d => d.Method == "DrawArrow" && !Direction(d).IsZero).ToList();
            // Surface load of 7 scaled by 3 gives −21 along z.
            Assert.Equal(36, arrows.Count);
            Assert.All(arrows, a => Assert.Equal(new Vector3d(0, 0, -21), Direction(a)));
        }

        [Fact]
        public void LoadCaseCheck_DrawsCablePrestressAndDisplacements()
        {
            var mat = Add<GHMaterialDefaults>();
            var rf = Add<GHCurveRefinement>();
            var cable = Add<GHCable>((0, EdgeY), (2, 0.02), (3, 5.0));
            Wire(mat, 0, cable, 1); Wire(rf, 0, cable, 5);
            var disp = Add<GHCurveDisplacement>((0, EdgeX), (1, new Vector3d(0, 0, 0.5)));
            var check = Add<GHLoadCaseCheck>((4, 1));
            Wire(Add<GHFormfinding>(), 0, check, 0); Wire(cable, 0, check, 2); Wire(disp, 0, check, 3);
            Solve();
            var arrows = Preview(check).Where(d => d.Method == "DrawArrow").ToList();
            // a prestress arrow at each cable end (force 5 along the cable), then one displacement arrow per division point
            Assert.Equal(new Vector3d(0, 5, 0), Direction(arrows[0]));
            Assert.Equal(new Vector3d(0, -5, 0), Direction(arrows[1]));
            // Two prestress arrows plus 16 displacement arrows, one per division point of EdgeX.
            Assert.Equal(18, arrows.Count);
            Assert.Equal(new Vector3d(0, 0, 0.5), Direction(arrows[2]));
        }

        [Fact]
        public void SlidingPoint_CheckPositionMenuSkipsPointsOffTheCurves()
        {
            // Input 3 fixes the point on the first curve; (3,3,0) lies on neither curve.
            var sliding = Add<GHSlidingPoint>((0, new[] { O, new Point3d(3, 3, 0) }), (1, EdgeX), (2, EdgeY), (3, true));
            Solve();
            var points = Out(sliding, 0).Cast<StructuralElementSlidingPoint>().ToList();
            Assert.Equal(2, points.Count);
            Assert.Same(EdgeX, points[0].Curve1);
            Assert.True(points[0].FixedCrv1 && !points[0].FixedCrv2);

            Menu(sliding)["Check Position"].PerformClick();
            Assert.Equal(new[] { O }, Out(sliding, 0).Cast<StructuralElementSlidingPoint>().Select(p => p.Point1));
            Assert.Equal(2, Warnings(sliding).Count);                             // (3,3,0) is on neither curve
        }

        [Fact]
        public void CouplingPointAxis_PairsPointsWithAxes()
        {
            // One point with two axes yields one coupling per axis.
            var onePoint = Add<GHCouplingPointAxis>((0, O), (1, EdgeX), (2, EdgeY), (3, new[] { X, Y }));
            var pairs = Add<GHCouplingPointAxis>((0, new[] { O, new Point3d(3, 3, 0) }), (1, EdgeX), (2, EdgeY), (3, new[] { X, Z }));
            // Three points against two axes cannot be paired, so nothing is output.
            var mismatch = Add<GHCouplingPointAxis>((0, new[] { O, O, O }), (1, EdgeX), (2, EdgeY), (3, new[] { X, Y }));
            Solve();
            Assert.Equal(new[] { X, Y }, Out(onePoint, 0).Cast<StructuralElementCouplingPointAxis>().Select(c => c.Axis));
            Assert.Equal(new[] { X, Z }, Out(pairs, 0).Cast<StructuralElementCouplingPointAxis>().Select(c => c.Axis));
            Assert.Empty(Out(mismatch, 0));
            Assert.Contains("Point list and list with axes do not match!", Warnings(mismatch));

            Menu(pairs)["Check Position"].PerformClick();
            // The position check drops (3,3,0), which lies off both curves.
            Assert.Equal(new[] { O }, Out(pairs, 0).Cast<StructuralElementCouplingPointAxis>().Select(c => c.Point1));
        }
    }
}
