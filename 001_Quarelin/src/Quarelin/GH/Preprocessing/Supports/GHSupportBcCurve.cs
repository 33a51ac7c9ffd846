/*
 * Turns each input curve into a support element that shares one set of translation and rotation
 * flags, one coupling group and one list of directed-support vectors. All required inputs must be
 * present or the solve stops with no output. At most two directed-support vectors are kept; extra
 * ones are dropped with a remark before any element is built.
 */
using System;
using System.Linq;
using TeDaSharp;
using Grasshopper.Kernel;
using System.Collections.Generic;
using Grasshopper.Kernel.Special;
using Rhino.Geometry;
using Quarelin.StructuralElements;

namespace Quarelin.Preprocessing
{
    public class GHSupportBcCurve : GH_Component
    {
        /// <summary>
        /// Registers the component on the "Supports" tab of the "Quarelin" category.
        /// </summary>
        public GHSupportBcCurve() : base("SupportCurve", "SupCrv", "Curve Support", "Quarelin", "Supports") { }

        // Registers all the input parameters for this component.
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // List access: one support element is produced per curve, in input order.
            pManager.AddCurveParameter("Crv", "C", "Curve along which support should be defined", GH_ParamAccess.list);
            pManager.AddBooleanParameter("DispX", "DX", "Constraint in global X", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("DispY", "DY", "Constraint in global in Y", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("DispZ", "DZ", "Constraint in global in Z", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Rot", "R", "Constraint Rotation (under construction)", GH_ParamAccess.item, false);
            pManager.AddGenericParameter("Coupling Features", "CF", "Coupling Features for smart coupling", GH_ParamAccess.item);
            pManager[5].Optional = true;
            pManager.AddVectorParameter("Directed Supports", "D", "Constraint in defined direction", GH_ParamAccess.list);
            pManager[6].Optional = true;
        }

        // Registers all the output parameters for this component.
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("SupportCurves", "S", "Support Curve", GH_ParamAccess.list);
        }

        /// <summary>
        /// Reads the shared settings once and applies them to every curve.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Curve> C = new List<Curve>();
            // An unconnected or empty curve input ends the solve before any flag is read.
            if (!DA.GetDataList(0, C))
            {
                return;
            }

            bool dispx = true;
            if (!DA.GetData(1, ref dispx))
            {
                return;
            }

            bool dispy = true;
            if (!DA.GetData(2, ref dispy))
            {
                return;
            }

            bool dispz = true;
            if (!DA.GetData(3, ref dispz))
            {
                return;
            }
            bool rotz = false;
            if (!DA.GetData(4, ref rotz))
            {
                return;
            }

            // Without coupling features, group 0 with coupling ID 0 is used for all curves.
            CouplingFeatures CoFe = new CouplingFeatures();
            if (!DA.GetData(5, ref CoFe))
            {
                CoFe = new CouplingFeatures(0, new List<int>() { 0 });
            }

            // Optional; if nothing is connected the list stays empty.
            List<Vector3d> dirSup = new List<Vector3d>();
            DA.GetDataList(6, dirSup);

            // Keeps only the first two vectors. For example, four vectors give numR = 2, and
            // RemoveRange(2, 2) leaves indices 0 and 1.
            if (dirSup.Count > 2)
            {
                int numR = dirSup.Count - 2;
                dirSup.RemoveRange(2, numR);
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "More than two directed supports are assigned to one point! Only the first two directions are considered. If all displacements should be blocked, please do not use the directed support input!");
            }


            List<StructuralBcElementSupportCurve> SupportCurveGH = new List<StructuralBcElementSupportCurve>();
            foreach (var item in C)
            {
                // Every element receives the same flags and the same trimmed direction list.
                SupportCurveGH.Add(new StructuralBcElementSupportCurve(item, dispx, dispy, dispz, rotz, false, false, false, false, false, false, dirSup));
                // Last() is the element just added, so the coupling data lands on the current
                // curve's support.
                SupportCurveGH.Last().GroupID = CoFe.GroupID;
                SupportCurveGH.Last().CouplingIDs = CoFe.CouplingIDs;
            }

            DA.SetDataList(0, SupportCurveGH);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.us;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("df50c6f1-ffb7-4996-9a50-376401723450"); }
        }
    }
}
