/*
 * Checks the section components. A test adds one with given inputs, optionally wires it into
 * GHSectionDeconstruct, solves, and compares area, inertia and moduli with values worked out by
 * hand. The deconstruct component's eight outputs are read by index: 0 is the area, 1 is Iy and 4
 * is Wy, while 6 and 7 read 0 for a section given by numbers. Profiles come from a named table
 * whose unit is set by a value list; an unknown name or a missing input leaves the output empty.
 */
using System;
using System.Linq;
using Quarelin.Preprocessing;
using Quarelin.Preprocessing.GUI;
using Quarelin.Sections;
using Quarelin.StructuralElements;
using Rhino.Geometry;
using Xunit;

namespace Quarelin.Tests
{
    public class SectionTests : HostTest
    {
        /// <summary>
        /// Wires the section's output 0 into a new deconstruct component and returns it for
        /// reading.
        /// </summary>
        private GHSectionDeconstruct Deconstruct(Grasshopper.Kernel.GH_Component from)
        {
            var de = Add<GHSectionDeconstruct>();
            Wire(from, 0, de, 0);
            return de;
        }

        /// <summary>
        /// Reads all eight outputs as doubles, output i at index i.
        /// </summary>
        private static double[] Values(GHSectionDeconstruct de) { return Enumerable.Range(0, 8).Select(i => Out<double>(de, i)).ToArray(); }

        [Theory]
        [InlineData(0.0, 0.06, 0.2 * 0.027 / 12)]
        [InlineData(0.01, 0.06 - 0.28 * 0.18, 0.2 * 0.027 / 12 - 0.18 * 0.021952 / 12)]
        public void Box_SolidOrHollow_AreaAndInertia(double t, double area, double iy)
        {
            // Input 0 is the height 0.3 and input 1 the width 0.2, so Iy = 0.2 × 0.3³ / 12. Input
            // 2 is the wall thickness, with 0 giving a solid box. With t = 0.01 the void is 0.28 ×
            // 0.18, so the area is 0.06 − 0.0504 = 0.0096, and Iy loses 0.18 × 0.28³ / 12, where
            // 0.28³ = 0.021952.
            var box = Add<GHSectionBox>((0, 0.3), (1, 0.2), (2, t));
            var de = Deconstruct(box);
            Solve();
            Assert.True(Out<SectionBox>(box, 0).hasSectionCrv);
            // Output 1 of the box component is also its area and matches the deconstructed value.
            Assert.Equal(area, Out<double>(box, 1), 12);
            Assert.Equal(area, Out<double>(de, 0), 12);
            Assert.Equal(iy, Out<double>(de, 1), 12);
            Assert.Equal(iy / 0.15, Out<double>(de, 4), 12);   // Wy = Iy / (h / 2)
        }

        [Theory]
        [InlineData(0.0, 0.01 * Math.PI)]
        [InlineData(0.1, 0.0075 * Math.PI)]
        public void Pipe_FullOrHollow_Area(double inner, double area)
        {
            // Input 0 is the outer diameter 0.2 and input 1 the inner diameter d. Area π(0.2² −
            // d²)/4 gives 0.01π for a full pipe and π(0.04 − 0.01)/4 = 0.0075π for d = 0.1.
            var pipe = Add<GHSectionPipe>((0, 0.2), (1, inner));
            Solve();
            Assert.IsType<SectionPipe>(Out<Section>(pipe, 0));
            Assert.Equal(area, Out<double>(pipe, 1), 12);
        }

        [Fact]
        public void ByNumbers_PassesItsValuesThroughToDeconstruct_ShearAreasDefaultToZero()
        {
            // The six given values go straight to outputs 0 to 5; the two shear areas are not
            // given and read as 0.
            var sec = Add<GHSectionByNumbers>((0, 1.0), (1, 2.0), (2, 3.0), (3, 4.0), (4, 5.0), (5, 6.0));
            var de = Deconstruct(sec);
            Solve();
            // A section given by numbers has no section curve, unlike the box.
            Assert.False(Out<Section>(sec, 0).hasSectionCrv);
            Assert.Equal(new[] { 1.0, 2, 3, 4, 5, 6, 0, 0 }, Values(de));
        }

        [Fact]
        public void Profile_FromTableInUnitOfValueList()
        {
            var prof = Add<GHSectionProfile>((0, "IPE 200"));
            // The unit list on input 1 starts at m; selecting item 3 later switches to mm.
            var vl = ValueList(prof, 1);
            var de = Deconstruct(prof);
            Solve();
            Assert.Equal(new[] { "m", "dm", "cm", "mm" }, vl.ListItems.Select(i => i.Name));
            Assert.Contains("IPE 200", Out(prof, 1));
            // 2850 mm² in m is 2850e-6. After switching to mm the same area reads 2850, and Iy and
            // output 6 are given in mm units too.
            Assert.Equal(2850e-6, Out<double>(de, 0), 12);
            vl.ListItems[3].Selected = true;
            vl.ExpireSolution(true);
            Assert.Equal(2850, Out<double>(de, 0), 9);
            Assert.Equal(19.43e6, Out<double>(de, 1), 3);
            Assert.Equal(1020, Out<double>(de, 6), 9);

            // table rows: IPE 100's area, HE 600 A's inertia and moduli are its own
            var ipe100 = Deconstruct(Add<GHSectionProfile>((0, "IPE 100")));
            var he600 = Deconstruct(Add<GHSectionProfile>((0, "HE 600 A")));
            Solve();
            Assert.Equal(1030e-6, Out<double>(ipe100, 0), 12);
            // Outputs 1 to 5 of HE 600 A are rounded to 12 places and compared with the table
            // values in m.
            Assert.Equal(new[] { 1412e-6, 112.7e-6, 3978e-9, 4787e-6, 751.4e-6 }, Values(he600).Skip(1).Take(5).Select(v => Math.Round(v, 12)));
        }

        [Fact]
        public void Profile_UnknownOrEmptyType_GivesNoSection()
        {
            var unknown = Add<GHSectionProfile>((0, "IPE 999"));
            var empty = Add<GHSectionProfile>();
            Solve();
            Assert.Contains(Errors(unknown), e => e.StartsWith("Type of profile is unknown"));
            // An empty type gives a warning about collecting data, not the unknown type error.
            Assert.Contains(Warnings(empty), w => w.Contains("failed to collect data"));
            Assert.Empty(Out(unknown, 0));
            Assert.Empty(Out(empty, 0));
        }

        [Fact]
        public void SectionAxis_HoldsParameterAndAxis()
        {
            var ax = Add<GHSectionAxis>((0, 0.25), (1, new Vector3d(0, 0, 1)));
            Solve();
            var a = Out<SectionAxis>(ax, 0);
            Assert.Equal(0.25, a.mT);
            Assert.Equal(new Vector3d(0, 0, 1), a.mAxis);
        }

        [Fact]
        public void PrestressProperties_AutomaticBendingOverridesManualMoment()
        {
            // Inputs 0 and 1 set the two flags asserted true below; input 4 is the prestress 100,
            // and inputs 5 and 6 are the manual bends 5 and 7.
            var pr = Add<GHPrestressProperties>((0, true), (1, true), (4, 100.0), (5, 5.0), (6, 7.0));
            Solve();
            var p = Out<PrestressPropertiesBeam>(pr, 0);
            Assert.Contains(Warnings(pr), w => w.StartsWith("Value for Prestress Bend 1 will be ignored"));
            Assert.True(p.mPrestressCurve && p.mAutomaticPrestressBend1);
            Assert.Equal(100.0, p.mPrestress);
            // Automatic bending discards the manual bend 1 of 5, leaving 0 with a warning, while
            // bend 2 keeps 7.
            Assert.Equal(0.0, p.mPrestressBend1);
            Assert.Equal(7.0, p.mPrestressBend2);
        }
    }
}
