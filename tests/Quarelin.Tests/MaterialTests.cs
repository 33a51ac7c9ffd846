/*
 * Tests for the material components. GHMaterial builds an ElementMaterial from its own inputs and
 * checks its type string against what the solver accepts. GHMaterialDefaults takes a preset from a
 * connected value list and rescales stiffness and strength through its Units menu. Each test adds
 * the component, solves, and reads the material output and runtime messages.
 */
using System.Linq;
using System.Windows.Forms;
using Quarelin.Preprocessing.GUI;
using Quarelin.PreprocessingComponents;
using TeDaSharp.Materials;
using Xunit;

namespace Quarelin.Tests
{
    public class MaterialTests : HostTest
    {
        [Fact]
        public void Material_BuildsIsotropicMaterialFromItsInputs()
        {
            // Inputs: 0 name, 2 Young's modulus list, 4 Nue, 5 density, 6 yield strength.
            var mat = Add<GHMaterial>((0, "Timber"), (2, new[] { 11000.0 }), (4, 0.2), (5, 4.2), (6, 5.0));
            Solve();
            var m = Out<ElementMaterial>(mat, 0);
            Assert.Empty(Errors(mat));
            Assert.Equal("Timber", m.Name_ID);
            Assert.Equal(11000.0, m.YoungsModulus);
            Assert.Equal(0.2, m.Nue);
            Assert.Equal(4.2, m.Density);
            Assert.Equal(5.0, m.YieldStrength);
        }

        [Fact]
        public void MaterialDefaults_PresetFromValueList_UnitMenuScalesStiffnessAndStrength()
        {
            var md = Add<GHMaterialDefaults>();
            // Attaches an empty value list to input 0. Solving fills it with the preset names.
            var vl = ValueList(md, 0);
            Solve();
            Assert.Equal(new[] { "STEEL", "WOOD", "GFRP", "ETFE (Membrane)", "CONCRETE", "ALUMINIUM" }, vl.ListItems.Select(i => i.Name));
            vl.ListItems[1].Selected = true;
            // Expiring the list re-solves the components downstream, so the new preset is read
            // without another Solve.
            vl.ExpireSolution(true);
            Assert.Equal("WOOD", Out<ElementMaterial>(md, 0).Name_ID);
            // The WOOD modulus in the default units. N/mm² divides it by 1000, giving 1e7 / 1000 =
            // 1e4.
            Assert.Equal(1e7, Out<double>(md, 1));

            var nmm2 = (ToolStripMenuItem)Menu(md)["Units"].DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "N/mm²");
            nmm2.PerformClick();
            Assert.Equal(1e4, Out<ElementMaterial>(md, 0).YoungsModulus);
            Assert.Equal(25.0, Out<double>(md, 5));
            Assert.Equal(3.5, Out<double>(md, 4));
            // The N/mm² item is the second Units entry, and it is now checked.
            Assert.True(((ToolStripMenuItem)Menu(md)["Units"].DropDownItems[1]).Checked);
        }

        [Theory]
        [InlineData("LIN_ELAST_ORTHOTROPIC", "Young's Modulus of second direction", null)]
        [InlineData("LIN_ELAST_PLASTIC", null, "unknown to Carat++")]
        public void Material_ChecksItsType(string type, string warning, string error)
        {
            var mat = Add<GHMaterial>((1, type), (2, new[] { 11000.0 }));
            Solve();
            if (warning != null)
            {
                Assert.Contains(Warnings(mat), w => w.StartsWith(warning));
                // The orthotropic type only warns about the missing second modulus, and EMOD2 is
                // written with the single given value.
                Assert.Contains("  EMOD2 = 11000", Out<ElementMaterial>(mat, 0).getCaratMaterial());
            }
            else Assert.Contains(Errors(mat), e => e.Contains(error));
        }
    }
}
