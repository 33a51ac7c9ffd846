/*
 * Checks the element components (shell, membrane, beam, cable, reference geometry) by building
 * small definitions with the HostTest helpers. Add places a component with (input index, value)
 * pairs, Wire joins an output index to an input index, and Solve runs the whole document. Out,
 * Errors, Warnings, Preview and Menu reflect the wiring only after Solve, so tests that add or
 * rewire components call Solve again before reading. Some material and refinement components feed
 * more than one element in a test, which also checks that an element leaves what it was given
 * unchanged.
 */
using System;
using System.Linq;
using Grasshopper.Kernel;
using Quarelin.Preprocessing;
using Quarelin.Preprocessing.GUI;
using Quarelin.PreprocessingComponents;
using Quarelin.Sections;
using Quarelin.StructuralElements;
using Rhino.Geometry;
using TeDaSharp.Refinement;
using Xunit;

namespace Quarelin.Tests
{
    public class ElementTests : HostTest
    {
        /// <summary>
        /// Shared start point of the straight test curves; Point3d is a struct, so each use gets
        /// its own copy.
        /// </summary>
        static readonly Point3d O = new Point3d(0, 0, 0);

        /// <summary>MaterialDefaults (steel) and a SurfaceRefinement (U=2, V=1) wired into a surface element's M and R inputs.</summary>
        GH_Component WireSurface(GH_Component element, int refinementInput)
        {
            // Material always goes to input 1; only the refinement input differs, 3 for a shell
            // and 5 for a membrane, as the callers pass it.
            var mat = Add<GHMaterialDefaults>();
            // Inputs 2 and 3 set the subdivisions to 2 and 1. The shell test reads back
            // KnotSubDivU 2, and the membrane preview test counts 2 × 1 sub-elements.
            var rf = Add<GHSurfaceRefinement>((2, 2.0), (3, 1.0));
            Wire(mat, 0, element, 1);
            Wire(rf, 0, element, refinementInput);
            // Returning the element lets a caller nest Add inside WireSurface in one expression.
            return element;
        }

        [Fact]
        public void Shell_BuildsOneShellPerBrepFromWiredMaterialAndRefinement()
        {
            // Two breps give two shells, in input order. The third Rectangle argument raises the
            // second one, so its first vertex has Z 1.0. The single thickness 0.2 applies to both.
            var shell = WireSurface(Add<GHShell>((0, new[] { Rectangle(10, 5), Rectangle(4, 4, 1) }), (2, 0.2)), 3);
            Solve();
            var shells = Out(shell, 0).Cast<StructuralElement2DShell>().ToList();
            Assert.Empty(Errors(shell));
            Assert.Equal(2, shells.Count);
            Assert.Equal(0.2, shells[0].Thickness);
            // 2.1e8 is the Young's modulus of the default material as read back from the first
            // shell.
            Assert.Equal(2.1e8, shells[0].Material.YoungsModulus);
            Assert.Equal(2, ((RefinementSurface)shells[0].Refinement).KnotSubDivU);
            Assert.Equal(1.0, ((Brep)shells[1].Geometry).Vertices[0].Location.Z);
        }

        [Fact]
        public void SurfaceElements_RejectNonPositiveThickness()
        {
            // Zero is rejected as well as a negative value, so thickness must be strictly greater
            // than 0.
            var shell = WireSurface(Add<GHShell>((0, Rectangle(10, 5)), (2, 0.0)), 3);
            var membrane = WireSurface(Add<GHMembrane>((0, Rectangle(10, 5)), (2, -0.001)), 5);
            Solve();
            Assert.Contains("Thickness needs to be >0!", Errors(shell));
            Assert.Contains("Thickness needs to be >0!", Errors(membrane));
            // A rejected element yields no output at all rather than a partial one.
            Assert.Empty(Out(shell, 0));
            Assert.Empty(Out(membrane, 0));
        }

        [Fact]
        public void Membrane_TurnsPrestressForceIntoStress_AndMenuShowsPrestressDirections()
        {
            // Input 2 is the thickness 0.002, and inputs 3 and 4 are prestress forces. Dividing by
            // the thickness gives 2.0 / 0.002 = 1000 and 3.0 / 0.002 = 1500, as checked below.
            var membrane = WireSurface(Add<GHMembrane>((0, Rectangle(10, 5)), (2, 0.002), (3, 2.0), (4, 3.0)), 5);
            Solve();
            var face = (StructuralElement2DFaceMembrane)Out<StructuralElement2DMembrane>(membrane, 0).FaceElementList.Single();
            Assert.Equal(1000.0, face.Prestress1, 9);
            Assert.Equal(1500.0, face.Prestress2, 9);
            Assert.True(face.Is_Fofi);

            // The prestress directions are drawn only after the menu item is clicked; before that
            // the preview holds no calls.
            Assert.Empty(Preview(membrane));
            Menu(membrane)["Show Prestress Directions"].PerformClick();
            var lines = Preview(membrane).Where(d => d.Method == "DrawLines").ToList();
            Assert.Equal(2, lines.Count);                                                        // A and B directions
            Assert.Equal(2, ((System.Collections.Generic.IEnumerable<Line>)lines[0].Geometry).Count()); // one per sub-element: 2×1
        }

        [Fact]
        public void Beam_TakesWiredSectionAndRefinement_WithDefaultAxesAndPrestressAsStress()
        {
            var mat = Add<GHMaterialDefaults>();
            var box = Add<GHSectionBox>((0, 0.2), (1, 0.1));
            // Input 1 of the curve refinement sets the subdivision, read back as KnotSubDivU 4.
            var rf = Add<GHCurveRefinement>((0, 2), (1, 4.0));
            var pre = Add<GHPrestressProperties>((4, 10.0));
            // One horizontal and one vertical curve, so both cases of the default section axis
            // rule are covered.
            var beam = Add<GHBeam>((0, new[] { Segment(O, new Point3d(10, 0, 0)), Segment(O, new Point3d(0, 0, 3)) }));
            // Beam inputs are 1 material, 2 section, 3 refinement and 8 prestress properties. Each
            // single wired value applies to both curves.
            Wire(mat, 0, beam, 1); Wire(box, 0, beam, 2); Wire(rf, 0, beam, 3); Wire(pre, 0, beam, 8);
            Solve();
            var beams = Out(beam, 0).Cast<StructuralElement1DBeam>().ToList();
            Assert.Empty(Errors(beam));
            Assert.Equal(2, beams.Count);
            Assert.IsType<SectionBox>(beams[0].Section);
            Assert.Equal(4, ((RefinementCurve)beams[0].Refinement).KnotSubDivU);
            Assert.Equal(500.0, beams[0].PrestressProp.mPrestress, 9);                         // N / A = 10 / 0.02
            // default section axis: (0,0,-1), or (0,1,0) for a vertical beam; at start and end parameter
            Assert.Equal(new[] { 0.0, 1.0 }, beams[0].Sections.Select(s => s.mT));
            Assert.Equal(new Vector3d(0, 0, -1), beams[0].Sections[0].mAxis);
            // Sections[1] is the end-parameter section of the vertical beam, which gets (0,1,0)
            // instead of (0,0,-1).
            Assert.Equal(new Vector3d(0, 1, 0), beams[1].Sections[1].mAxis);
        }

        [Fact]
        public void Beam_GivesTheSectionAxesToEveryCurve()
        {
            // One SectionAxis at parameter 0 with axis (0,0,1) on input 6 is checked on both
            // curves, though they point different ways.
            var beam = Add<GHBeam>((0, new[] { Segment(O, new Point3d(10, 0, 0)), Segment(O, new Point3d(0, 10, 0)) }), (6, new[] { new SectionAxis(0, new Vector3d(0, 0, 1)) }));
            Wire(Add<GHMaterialDefaults>(), 0, beam, 1); Wire(Add<GHSectionBox>(), 0, beam, 2); Wire(Add<GHCurveRefinement>(), 0, beam, 3);
            Solve();
            Assert.All(Out(beam, 0).Cast<StructuralElement1DBeam>(), b => Assert.Equal(new Vector3d(0, 0, 1), b.Sections[0].mAxis));
        }

        [Fact]
        public void CurveElements_DoNotRefinePeriodicCurves()
        {
            // Dimension 3, non-rational, order 3 (degree 2) and 6 control points. RhinoCommon then
            // holds 6 + 3 - 2 = 7 knots, filled below.
            var ring = new NurbsCurve(3, false, 3, 6);
            var pts = new[] { new Point3d(1, 0, 0), new Point3d(0, 1, 0), new Point3d(-1, 0, 0), new Point3d(0, -1, 0) };
            // Points 4 and 5 repeat points 0 and 1, wrapping the last two points back onto the
            // first. With the uniform knots 0 to 6, this makes the curve periodic.
            for (int i = 0; i < 6; i++) ring.Points.SetPoint(i, pts[i % 4]);
            for (int i = 0; i < 7; i++) ring.Knots[i] = i;
            var mat = Add<GHMaterialDefaults>();
            var rf = Add<GHCurveRefinement>((1, 3.0));
            var beam = Add<GHBeam>((0, ring));
            var box = Add<GHSectionBox>();
            Wire(mat, 0, beam, 1); Wire(box, 0, beam, 2); Wire(rf, 0, beam, 3);
            Solve();
            // A periodic curve is not an error: the beam is still built, with a warning, and its U
            // subdivision is forced from 3 down to 1.
            Assert.Contains("Kiwi!3d cannot refine periodic curves. Refinement.U is set to 1!", Warnings(beam));
            Assert.Equal(1, ((RefinementCurve)Out<StructuralElement1DBeam>(beam, 0).Refinement).KnotSubDivU);

            // one refinement for a periodic and an open cable: only the periodic one loses its subdivision
            var cable = Add<GHCable>((0, new[] { ring, Segment(O, new Point3d(5, 0, 0)) }), (2, 0.02), (3, 5.0));
            // Cable inputs are 1 material and 5 refinement; the same rf output already feeds the
            // beam.
            Wire(mat, 0, cable, 1); Wire(rf, 0, cable, 5);
            Solve();
            var cables = Out(cable, 0).Cast<StructuralElement1DCable>().ToList();
            Assert.Equal(1, ((RefinementCurve)cables[0].Refinement).KnotSubDivU);
            Assert.Equal(3, ((RefinementCurve)cables[1].Refinement).KnotSubDivU);
            // The refinement component's own output keeps 3, so forcing 1 on the periodic cable
            // changed only that cable's refinement.
            Assert.Equal(3, Out<RefinementCurve>(rf, 0).KnotSubDivU);
        }

        [Fact]
        public void Cable_RepeatsListsOverCurvesAndTurnsPrestressIntoStress()
        {
            var mat = Add<GHMaterialDefaults>();
            var rf = Add<GHCurveRefinement>();
            // Diameter 0.02 and prestress force 5.0 are single values, repeated for both curves.
            var cable = Add<GHCable>((0, new[] { Segment(O, new Point3d(5, 0, 0)), Segment(O, new Point3d(0, 5, 0)) }), (2, 0.02), (3, 5.0));
            Wire(mat, 0, cable, 1); Wire(rf, 0, cable, 5);
            Solve();
            var cables = Out(cable, 0).Cast<StructuralElement1DCable>().ToList();
            Assert.Equal(2, cables.Count);
            // Stress is force over the circular area: radius 0.01 gives π × 0.0001 ≈ 3.14e-4, so
            // 5.0 / 3.14e-4 ≈ 15915.5.
            Assert.All(cables, c => Assert.Equal(5.0 / (Math.PI * 0.0001), c.Prestress, 6));
            // Repeating the material input hands the same material object to each cable.
            Assert.Same(cables[0].Material, cables[1].Material);
            Assert.Equal(0.02, cables[1].Diameter);
            Assert.True(cables[0].Is_Fofi);
        }

        [Fact]
        public void Cable_RejectsNegativePrestressAndSurplusLists()
        {
            var mat = Add<GHMaterialDefaults>();
            var rf = Add<GHCurveRefinement>();
            var negative = Add<GHCable>((0, Segment(O, new Point3d(5, 0, 0))), (3, -1.0));
            // One curve with two diameters and two prestresses: lists longer than the curve list
            // are refused, not trimmed.
            var surplus = Add<GHCable>((0, Segment(O, new Point3d(5, 0, 0))), (2, new[] { 0.01, 0.02 }), (3, new[] { 1.0, 2.0 }));
            foreach (var c in new[] { negative, surplus }) { Wire(mat, 0, c, 1); Wire(rf, 0, c, 5); }
            Solve();
            Assert.Contains("negative Prestress is invalid!", Warnings(negative));
            Assert.Contains("Diameterlist length does not fit with others list's lengths!", Warnings(surplus));
            // Both failures are reported as warnings, unlike the thickness errors, yet both still
            // leave the output empty.
            Assert.Empty(Out(negative, 0));
            Assert.Empty(Out(surplus, 0));
        }

        [Fact]
        public void ReferenceGeometry_AttachesTheReferenceElementsGeometry()
        {
            // The third Rectangle argument lifts the deformed shell to z = 2, while the reference
            // stays at z = 0.
            var deformed = WireSurface(Add<GHShell>((0, Rectangle(10, 5, 2))), 3);
            var reference = WireSurface(Add<GHShell>((0, Rectangle(10, 5))), 3);
            var refGeo = Add<GHReferenceGeometry>();
            Wire(deformed, 0, refGeo, 0); Wire(reference, 0, refGeo, 1);
            Solve();
            var shell = Out<StructuralElement2DShell>(refGeo, 0);
            var input = Out<StructuralElement2DShell>(deformed, 0);
            Assert.Empty(Errors(refGeo));
            // The component outputs a new element that keeps the deformed geometry object itself
            // and takes only Ref_Geometry from the reference. The input element keeps a null
            // Ref_Geometry, so it is not modified.
            Assert.NotSame(input, shell);
            Assert.Same(input.Geometry, shell.Geometry);
            Assert.Same(Out<StructuralElement2DShell>(reference, 0).Geometry, shell.Ref_Geometry);
            Assert.Null(input.Ref_Geometry);

            // Merging two rectangles with tolerance 0.001 gives one brep of two faces, against the
            // single face of the deformed shell.
            var twoFaces = WireSurface(Add<GHShell>((0, Brep.MergeBreps(new[] { Rectangle(10, 5), Rectangle(10, 5, 3) }, 0.001))), 3);
            var mismatch = Add<GHReferenceGeometry>();
            Wire(deformed, 0, mismatch, 0); Wire(twoFaces, 0, mismatch, 1);
            Solve();
            Assert.Contains("Number of Faces does not match!", Errors(mismatch));
            Assert.Empty(Out(mismatch, 0));
        }
    }
}
