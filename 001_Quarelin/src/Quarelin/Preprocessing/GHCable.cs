/*
 * Builds cable structural elements from a list of curves, using per-curve material, diameter,
 * prestress force, prestress-control flag and refinement inputs. SolveInstance reads the inputs
 * and rebuilds any material not typed LIN_ELAST_ISOTROPIC as that type. It then divides each
 * prestress force by the circular cross-section area to get a stress. Each per-curve list is
 * passed with the curve list to UtilitiesClass.AdjustListsForAssignment, and one
 * StructuralElement1DCable is built per curve by index. A failed required input, a negative
 * prestress or a rejected list stops the solve with no output set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using Grasshopper;
using Grasshopper.Kernel;
using Quarelin.Utilities;
using TeDaSharp.Refinement;
using TeDaSharp.Materials;
using TeDaSharp.Elements;
using Quarelin.StructuralElements;

namespace Quarelin.Preprocessing
{
    public class GHCable : GH_Component
    {
        public GHCable()
            : base("Cable Element", "Cable", "Curve to Structural Element Cable", "Quarelin", "Elements")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "Geometry of Cable Element", GH_ParamAccess.list);
            pManager.AddGenericParameter("Material", "M", "Material", GH_ParamAccess.list);
            pManager.AddNumberParameter("Diameter", "D", "Diameter of Curve (e.g. in [m])", GH_ParamAccess.list, 0.01);
            pManager.AddNumberParameter("Prestress", "P", "Prestress Force of Cable (e.g. in [kN])", GH_ParamAccess.list, 0.0);
            // Parameter indexes follow registration order, so index 3 is Prestress, 4 is
            // PrestressControl and 6 is Coupling Features.
            pManager[3].Optional = true;
            pManager.AddBooleanParameter("PrestressControl", "L", "Control Prestress via global Load-Displacement Curve (Non-linear Analysis only)", GH_ParamAccess.list, false);
            pManager[4].Optional = true;
            pManager.AddGenericParameter("CurveRefinement", "R", "Refinement for Curve Geometry", GH_ParamAccess.list);
            pManager.AddGenericParameter("Coupling Features", "CF", "Coupling Features for smart coupling", GH_ParamAccess.item);
            pManager[6].Optional = true;
            // Formfinding is not marked optional, but it carries a default of true.
            pManager.AddBooleanParameter("Formfinding", "F", "Is Part of Formfinding", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Structural Cable Element", "E", "Structural Cable Element", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var curvelist = new List<Curve>();
            var Materiallist = new List<ElementMaterial>();
            var Cablediameterlist = new List<double>();
            var Prestresslist = new List<double>();
            var PrestressControllist = new List<bool>();
            var Refinementlist = new List<RefinementCurve>();
            var couplingfeat = new CouplingFeatures();
            var formfinding = true;

            // Curves, materials, diameters and refinements are required, and returning here leaves
            // the output empty.
            if (!DA.GetDataList(0, curvelist))
                return;
            if (!DA.GetDataList(1, Materiallist))
                return;
            if (!DA.GetDataList(2, Cablediameterlist))
                return;
            // A single 0.0 stands in for missing prestress, so the conversion loop below still
            // yields one value for the list adjustment to work from.
            if (!DA.GetDataList(3, Prestresslist))
                Prestresslist.Add(0.0);
            // The result is ignored here, so an empty list is left for AdjustListsForAssignment to
            // judge.
            DA.GetDataList(4, PrestressControllist);
            if (!DA.GetDataList(5, Refinementlist))
                return;
            if (!DA.GetData(6, ref couplingfeat))
                couplingfeat = new CouplingFeatures(0, new List<int> { 0 }); // number and value do not matter
            // The result is ignored, so the default of true stays when nothing is supplied.
            DA.GetData(7, ref formfinding);

            // cast all materials to type LIN_ELAST_ISOTROPIC
            for (int ii = 0; ii < Materiallist.Count; ii++)
            {
                if(Materiallist[ii].Type != "LIN_ELAST_ISOTROPIC")
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Cable can only use material with type LIN_ELAST_ISOTROPIC. Type will be adapted.");
                    // The rebuilt material keeps ID, name, Young's modulus, Nue, density and yield
                    // strength, and passes 0.0 and 0 for the two remaining arguments.
                    Materiallist[ii] = new MaterialLinElastIsotrop(Materiallist[ii].ID, Materiallist[ii].Name_ID, "LIN_ELAST_ISOTROPIC", Materiallist[ii].YoungsModulus, Materiallist[ii].Nue, 
                        Materiallist[ii].Density, 0.0, 0, Materiallist[ii].YieldStrength);
                }
            }

            var actualPrestresslist = new List<double>();
            int counter = 0;
            // Conversion runs before the lists are matched to the curves, so the diameter is
            // picked by the prestress position and clamped to the last diameter. For example,
            // diameters [0.02] and prestress [10, 20] both use 0.02, giving area ≈ 3.1416e-4 and
            // stresses ≈ 31831 and 63662.
            foreach (var prestress in Prestresslist)
            {
                // One negative value aborts the whole solve, including the other valid prestress
                // values.
                if(prestress < 0.0)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "negative Prestress is invalid!");
                    return;
                }
                var diameter = Cablediameterlist[Math.Min(counter, Cablediameterlist.Count - 1)];
                var area = diameter * diameter / 4.0 * Math.PI;
                // The 1e-14 threshold corresponds to a diameter below about 1.13e-7, and it avoids
                // dividing by a vanishing area.
                if(Math.Abs(area) < 1e-14)
                {
                    actualPrestresslist.Add(0.0);
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Area is zero. Prestress is also set to zero!");
                }
                else
                {
                    actualPrestresslist.Add(prestress / area);
                }
                counter++;
            }

            // adjust sizes of these lists to each others according to number of curves
            if (!UtilitiesClass.AdjustListsForAssignment(curvelist, Materiallist))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Materiallist length does not fit with others list's lengths!");
                return;
            }
            if (!UtilitiesClass.AdjustListsForAssignment(curvelist, Cablediameterlist))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Diameterlist length does not fit with others list's lengths!");
                return;
            }
            if (!UtilitiesClass.AdjustListsForAssignment(curvelist, actualPrestresslist))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Prestresslist length does not fit with others list's lengths!");
                return;
            }
            if (!UtilitiesClass.AdjustListsForAssignment(curvelist, PrestressControllist))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "PrestressControllist length does not fit with others list's lengths!");
                return;
            }
            if (!UtilitiesClass.AdjustListsForAssignment(curvelist, Refinementlist))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Refinementlist length does not fit with others list's lengths!");
                return;
            }

            var structEle = new List<StructuralElement1DCable>();
            for (int i = 0; i < curvelist.Count; i++)
            {
                // A periodic curve with more than one U subdivision gets a new RefinementCurve. It
                // keeps the degree, approximate element size and knot insert type, with the U
                // subdivision set to 1.
                if (curvelist[i].IsPeriodic && Refinementlist[i].KnotSubDivU > 1)
                {
                    Refinementlist[i] = new RefinementCurve(Refinementlist[i].PDeg, 1, Refinementlist[i].ApproxEleSizeU, Refinementlist[i].KnotInsertType);
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Kiwi!3d cannot refine periodic curves. Refinement.U is set to 1!");
                }
                // The single coupling-features object and the formfinding flag are passed
                // unchanged to every element.
                structEle.Add(new StructuralElement1DCable(curvelist[i], Materiallist[i], Cablediameterlist[i], actualPrestresslist[i], PrestressControllist[i], 
                    Refinementlist[i], couplingfeat, formfinding));
            }

            DA.SetDataList(0, structEle);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.uh;
            }
        }

        public override Guid ComponentGuid
        {
            // Grasshopper identifies the component by this GUID, so changing it breaks saved
            // definitions that use the component.
            get { return new Guid("{3d811400-db5f-48bf-88dd-aae2fa532c14}"); }
        }
        /// <summary>
        /// Secondary exposure places the component in the second group of its panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;
    }
}
