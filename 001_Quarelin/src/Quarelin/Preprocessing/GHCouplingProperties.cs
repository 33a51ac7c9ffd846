/*
 * Grasshopper component that packs a group ID and a list of group IDs to couple with into one
 * CouplingFeatures object, which the shell and curve displacement components read.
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
    public class GHCouplingProperties : GH_Component
    {

        public GHCouplingProperties()
          : base("Coupling Features", "CF",
              "Coupling Features",
              "Quarelin", "Elements")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The defaults of group 0 and coupling list {0} match the fallback that the shell and
            // curve displacement components use when nothing is connected.
            pManager.AddIntegerParameter("Group ID", "ID", "Group ID of Element", GH_ParamAccess.item,0);
            pManager.AddIntegerParameter("Coupling IDS", "C-IDs", "Group IDs to be coupled with", GH_ParamAccess.list, new List<int>() {0});
            
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Coupling Features", "CF", "Coupling Features", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            int groupID = 0;
            List<int> couplingIDs = new List<int>();
            
            if (!DA.GetData(0, ref groupID))
            {
                return;
            } 
            if (!DA.GetDataList(1, couplingIDs))
            {
                return;
            }         
            // The coupling ID list is passed on exactly as read, with no removal of duplicates and
            // no check that the IDs exist.
            DA.SetData(0, new CouplingFeatures(groupID, couplingIDs));
            
        }
     
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.uo;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("A93C4967-8326-4809-B050-EB0C69EDD181"); }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.tertiary; }
        }

    }
}
