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
            var mat = Add<GHMaterial>((0, "Timber"), (2, new[] { 11000.0 }), (4, 0.2), (6, 5.0));
            Solve();
            var m = Out<ElementMaterial>(mat, 0);
            Assert.Empty(Errors(mat));
            Assert.Equal("Timber", m.Name_ID);
            Assert.Equal(11000.0, m.YoungsModulus);
            Assert.Equal(0.2, m.Nue);
        }
    }
}
