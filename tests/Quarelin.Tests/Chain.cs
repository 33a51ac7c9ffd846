using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Quarelin.Postprocessing;
using Quarelin.Preprocessing;
using Quarelin.Preprocessing.GUI;
using Quarelin.PreprocessingComponents;
using Quarelin.StructuralElements;
using Rhino.Geometry;

namespace Quarelin.Tests
{
    /// <summary>Base of the solver and post-processing tests: builds and solves the shortest chains up to the IGA Solver (carat.exe) in a fresh folder.</summary>
    public abstract class ChainTest : HostTest, IDisposable
    {
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "QuarelinTests", Guid.NewGuid().ToString("N"));
        protected GH_Component Load, Solver;

        protected ChainTest() { Directory.CreateDirectory(Dir); }

        public new void Dispose() { base.Dispose(); Directory.Delete(Dir, true); }

        /// <summary>MaterialDefaults → SurfaceRefinement (p=q=3, 5×5) → Membrane on a 10×5 rectangle, SupportCurve on y=0, SurfaceLoad → Linear Analysis → AnalysisModel → IGA Solver.</summary>
        protected GH_Component SurfaceChain(double load = 2.0, bool dispZ = true)
        {
            var brep = Rectangle(10, 5);
            var mem = Add<GHMembrane>((0, brep));
            Wire(Add<GHMaterialDefaults>(), 0, mem, 1); Wire(Add<GHSurfaceRefinement>(), 0, mem, 5);
            var sup = Add<GHSupportBcCurve>((0, Segment(new Point3d(0, 0, 0), new Point3d(10, 0, 0))), (3, dispZ));
            Load = Add<GHSurfaceLoad>((0, brep.DuplicateBrep()), (3, load));
            return Run(mem, sup);
        }

        /// <summary>MaterialDefaults → Box Section → CurveRefinement → Beam on (0,0,0)-(10,0,0), SupportPoint at both ends, CurveLoad → Linear Analysis → AnalysisModel → IGA Solver.</summary>
        protected GH_Component BeamChain(double load = 3.0)
        {
            var crv = Segment(new Point3d(0, 0, 0), new Point3d(10, 0, 0));
            var beam = Add<GHBeam>((0, crv));
            Wire(Add<GHMaterialDefaults>(), 0, beam, 1); Wire(Add<GHSectionBox>(), 0, beam, 2); Wire(Add<GHCurveRefinement>(), 0, beam, 3);
            var sup = Add<GHSupportPoint>((0, new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 0) }));
            Load = Add<GHLoadBcCurve>((0, crv), (3, load));
            return Run(beam, sup);
        }

        protected GH_Component Run(GH_Component element, GH_Component support)
        {
            var am = Add<GHAnalysisModel>();
            Wire(Add<GHAnalysis>(), 0, am, 0); Wire(element, 0, am, 1); Wire(support, 0, am, 2); Wire(Load, 0, am, 3);
            Solver = Add<GHRunAnalysis>((1, Dir), (2, true));
            Wire(am, 0, Solver, 0);
            return Solver;
        }

        /// <summary>The solver's result model.</summary>
        protected StructuralModel Result() { return Out<StructuralModel>(Solver, 0); }

        /// <summary>The faces (surface chain) or the element (beam chain) of the result model.</summary>
        protected List<StructuralElement> Parts()
        {
            return Result().StructElements.SelectMany(e => e is StructuralElement2D s ? s.FaceElementList.Cast<StructuralElement>() : new[] { e }).ToList();
        }

        /// <summary>A result of every Gauss point or control point that has it, in load case lc.</summary>
        protected List<double[]> GpResults(int lc, string name) { return Parts().SelectMany(p => p.GPts.Values).Select(g => g.getGPResult(lc, "\"" + name + "\"", false)).Where(r => r != null).ToList(); }

        protected List<double[]> CpResults(int lc, string name)
        {
            return Parts().SelectMany(p => p.CPs.Values).Where(c => c.CP_Results != null && c.CP_Results.ContainsKey(lc) && c.CP_Results[lc].Results_ofLoadCase.ContainsKey("\"" + name + "\"")).Select(c => c.getCPResult(lc, "\"" + name + "\"")).ToList();
        }
    }
}
