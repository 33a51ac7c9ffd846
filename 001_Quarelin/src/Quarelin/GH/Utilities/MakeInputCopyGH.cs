/*
 * Provides two pass-through utility components that output a new geometry object made from their
 * input, either a brep or a curve. Each returns early when its input has no data and outputs null
 * if the received value is null. The brep component returns a brep duplicate, while the curve
 * component converts the curve to a NURBS curve, so a curve that is not already NURBS comes out in
 * NURBS form.
 */
using System;
using Rhino.DocObjects;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Quarelin.Preprocessing
{
    /// <summary>
    /// Outputs a duplicate of one brep so the same shape can feed several structural elements as
    /// separate objects.
    /// </summary>
    public class GHDuplicateBrep : GH_Component
    {
        public GHDuplicateBrep() : base("DuplicateBrep", "DB", "Duplicates breps to use them for several structural elements", "Quarelin", "Utilities") { }

        // Registers all the input parameters for this component.
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBrepParameter("BRep to Duplicate", "B", "BRep to Duplicate", GH_ParamAccess.item);
        }

        // Registers all the output parameters for this component.
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Duplicated BRep", "B", "Duplicated BRep", GH_ParamAccess.item);
        }

        /// <summary>
        /// A missing input stops the solve with no output; a null brep gives a null output.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Brep BRepIn = null;
            if (!DA.GetData(0, ref BRepIn))
            {
                return;
            }

            Brep BrepOutput = null;
            if (BRepIn != null)
            {
                // DuplicateBrep returns a new Brep instance, so later changes to the output object
                // do not touch the input.
                BrepOutput = BRepIn.DuplicateBrep();
            }

            DA.SetData(0, BrepOutput);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.uz;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("D26B88F2-DD20-45A2-B713-1F20496C4BB6"); }
        }

        /// <summary>
        /// Secondary and obscure flags place the component in the second ribbon group and mark it
        /// as obscure, which keeps it out of the default ribbon view.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary | GH_Exposure.obscure;
    }

    /// <summary>
    /// Curve counterpart of GHDuplicateBrep, producing a new curve through NURBS conversion rather
    /// than a same-type duplicate.
    /// </summary>
    public class GHDuplicateCurve : GH_Component
    {
        public GHDuplicateCurve() : base("DuplicateCurve", "DC", "Duplicates curves to use them for several structural elements", "Quarelin", "Utilities") { }

        // Registers all the input parameters for this component.
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve to Duplicate", "C", "Curve to Duplicate", GH_ParamAccess.item);
        }

        // Registers all the output parameters for this component.
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Duplicated Curve", "C", "Duplicated Curve", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Curve CrvIn = null;
            if (!DA.GetData(0, ref CrvIn))
            {
                return;
            }

            // Declared as NurbsCurve because ToNurbsCurve is used. A LineCurve input, for example,
            // is output as a NURBS curve rather than a line curve.
            NurbsCurve CrvOutput = null;
            if (CrvIn != null)
            {
                CrvOutput = CrvIn.ToNurbsCurve();
            }
            
            DA.SetData(0, CrvOutput);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.uy;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("B2D85A91-F343-4D1F-9790-EEEBD768FFAA"); }
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary | GH_Exposure.obscure;
    }
}
