/*
 * Loads the assembly as Grasshopper does and checks the licence component's expiry report.
 * PluginTests runs with the expiry check off, so the licence reports no expiry date. ExpiryTests
 * passes false to HostTest, which leaves the check as configured. It then sets
 * UtilitiesClass.checkExpiryDate itself to compare one model solved without and with the check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Quarelin.StructuralElements;
using Quarelin.Preprocessing;
using Quarelin.Preprocessing.GUI;
using Quarelin.PreprocessingComponents;
using Quarelin.Utilities;
using Rhino.Geometry;
using Xunit;

namespace Quarelin.Tests
{
    public class PluginTests : HostTest
    {
        [Fact]
        public void Assembly_LoadsAsGrasshopperLoadsIt()
        {
            var types = typeof(GHMaterial).Assembly.GetTypes();
            // Single fails the test if the assembly has no info type, or more than one.
            var info = (GH_AssemblyInfo)Activator.CreateInstance(types.Single(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t)));
            var priority = (GH_AssemblyPriority)Activator.CreateInstance(types.Single(t => typeof(GH_AssemblyPriority).IsAssignableFrom(t)));
            Assert.Equal("Quarelin", info.Name);
            Assert.NotNull(info.Icon);
            Assert.Equal(GH_LoadingInstruction.Proceed, priority.PriorityLoad());
            Assert.NotNull(Grasshopper.Instances.ComponentServer.GetCategoryIcon("Quarelin"));
            Assert.Equal('K', Grasshopper.Instances.ComponentServer.GetCategorySymbolName("Quarelin"));

            // Only concrete components with a parameterless constructor can be created this way;
            // the rest are skipped.
            var components = types.Where(t => typeof(GH_Component).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .Select(t => (GH_Component)Activator.CreateInstance(t)).ToList();
            Assert.True(components.Count > 40);
            Assert.All(components, c => Assert.Equal("Quarelin", c.Category));
            // Every component GUID is distinct, since the component server keys components by it.
            Assert.Equal(components.Count, components.Select(c => c.ComponentGuid).Distinct().Count());
        }

        [Fact]
        public void Licence_BehindTheExpiryCheck_SaysThereIsNoExpiryDate()
        {
            var li = Add<GHLicenceInfo>();
            Solve();
            Assert.Contains("has no expiry date", Out<string>(li, 0));
        }
    }

    /// <summary>Runs in front of the expiry check, as a user does today.</summary>
    public class ExpiryTests : HostTest
    {
        /// <summary>
        /// base(false) leaves checkExpiryDate unchanged, and Dispose still restores it.
        /// </summary>
        public ExpiryTests() : base(false) { }

        [Fact]
        public void AfterExpiryDate_LicenceShowsTheDateAndTheModelWritesNoInput()
        {
            var li = Add<GHLicenceInfo>();
            var mat = Add<GHMaterialDefaults>();
            var r = Add<GHSurfaceRefinement>();
            var mem = Add<GHMembrane>((0, Rectangle(10, 5)));
            Wire(mat, 0, mem, 1); Wire(r, 0, mem, 5);
            var sup = Add<GHSupportBcCurve>((0, Segment(new Point3d(0, 0, 0), new Point3d(10, 0, 0))));
            var lin = Add<GHAnalysis>();
            var model = Add<GHAnalysisModel>();
            Wire(lin, 0, model, 0); Wire(mem, 0, model, 1); Wire(sup, 0, model, 2);
            // With the check off, the model writes its input text.
            UtilitiesClass.checkExpiryDate = false;
            Solve();
            Assert.NotEmpty(Out<StructuralModel>(model, 0).InputText);

            UtilitiesClass.checkExpiryDate = true;
            // The test relies on the expiry date having already passed.
            Assert.True(UtilitiesClass.HasExpired());
            // Both components are expired so the next Solve recomputes them under the changed
            // flag.
            li.ExpireSolution(false); model.ExpireSolution(false);
            Solve();
            Assert.Contains("Expiry Date: " + UtilitiesClass.expiryDate.ToLongDateString(), Out<string>(li, 0));
            Assert.Contains(Warnings(model), w => w.Contains("expired"));
            Assert.Empty(Out<StructuralModel>(model, 0).InputText);
        }
    }
}
