/*
 * Grasshopper component that creates a forced displacement of a curve from a curve, a displacement
 * vector, an optional load-displacement curve and optional coupling features. Missing optional
 * inputs are replaced by defaults before the displacement object is built and given the group and
 * coupling IDs.
 */
using System;
using System.Collections.Generic;

using Grasshopper.Kernel;

// using the Plugin
using TeDaSharp;
using Quarelin.StructuralElements;

// Link to Rhinocommon
using Rhino.Geometry;

namespace Quarelin.Preprocessing
{
    public class GHCurveDisplacement : GH_Component
    {

        public GHCurveDisplacement()
          : base("Curve Displacement", "CrvDisp",
              "Forced Displacement of Curve",
              "Quarelin", "Supports")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "Curve on Structural Model", GH_ParamAccess.item);
            pManager.AddVectorParameter("Vector", "V", "Vector of Displacement", GH_ParamAccess.item);
            pManager.AddGenericParameter("LD Curve", "LD", "Load-Displacement Curve", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddGenericParameter("Coupling Features", "CF", "Coupling Features for smart coupling", GH_ParamAccess.item);
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Displacement", "D", "Displacement", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Curve curve = null;
            Vector3d disp = new Vector3d();
            LDCurve ld = null;

            if (!DA.GetData(0, ref curve))
            {
                return;
            }
            if (!DA.GetData(1, ref disp))
            {
                return;
            }
            // The result is not checked because the input is optional; an empty read leaves ld
            // null, and the block below handles that case.
            DA.GetData(2, ref ld);
            CouplingFeatures cf = new CouplingFeatures(); 
            if (!DA.GetData(3, ref cf))
            {
                // Falls back to group 0 coupled with group 0, the same default the shell component
                // uses.
                cf = new CouplingFeatures(0, new List<int>() {0 });  
            }
            if(ld == null)
            {
                // With no curve connected, a placeholder LDCurve is built from fixed lists and
                // flagged with isDummy.
                ld = new LDCurve(1, new List<int>() { 0, 1 }, new List<double>() { 0.0, 1.0 } );
                ld.isDummy = true;                
            }
            var cpd = new StructuralElementDisplacementCurve(curve, disp, ld);
            // Only the group and coupling IDs are copied onto the displacement; the
            // CouplingFeatures object itself is not passed on.
            cpd.GroupID = cf.GroupID;
            cpd.CouplingIDs = cf.CouplingIDs;
            DA.SetData(0, cpd);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.up;
            }
        }


        public override Guid ComponentGuid
        {
            get { return new Guid("3EB577DC-09AE-4F1B-ACA5-F04F6D934750"); }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

    }
}
