/*
 * Grasshopper component that builds a SectionPipe from an outer and an inner diameter. It outputs
 * the section together with the first entry of its SectionValues as the area.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Quarelin.Sections;

namespace Quarelin.Preprocessing
{
    public class GHSectionPipe : GH_Component
    {
        
        public GHSectionPipe()
            : base("Pipe Section", "Pipe", "Pipe Section", "Quarelin", "Elements")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Diameter (outer)", "D", "Diameter", GH_ParamAccess.item, 0.2);
            pManager.AddNumberParameter("Diameter (inner)", "d", "inner Diameter of Pipes (=0 for full section)", GH_ParamAccess.item, 0.0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Section", "S", "Section", GH_ParamAccess.item);
            pManager.AddNumberParameter("Area", "A", "Area of Section", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // These local values apply only if GetData yields nothing; the inputs normally supply
            // 0.2 and 0.0.
            double d = 1.0;
            double dInner = 0.0;

            // The diameters are neither checked against each other nor for sign before being
            // passed to SectionPipe.
            DA.GetData(0, ref d);
            DA.GetData(1, ref dInner);

            var sp = new SectionPipe(d, dInner);
            DA.SetData(0, sp);
            // Index 0 of SectionValues is taken as the area, matching the Area output label.
            DA.SetData(1, sp.SectionValues()[0]);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.wk;
            }
        }

        public override Guid ComponentGuid
        {
            // Grasshopper identifies the component in saved definitions by this Guid, so it must
            // not change.
            get { return new Guid("{2db39e29-996c-4b01-af00-270bbd17b64a}"); }
        }

        public override GH_Exposure Exposure => GH_Exposure.quinary;
    }
}
