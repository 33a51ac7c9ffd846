/*
 * Grasshopper component that builds a SectionBox from height, width and thickness. It outputs the
 * section together with the first entry of its SectionValues, which is labelled as the section
 * area.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Quarelin.Sections;

namespace Quarelin.Preprocessing
{
    public class GHSectionBox : GH_Component
    {

        public GHSectionBox()
            : base("Box Section", "Box", "Box Section", "Quarelin", "Elements")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Height", "H", "Height", GH_ParamAccess.item, 0.2);
            pManager.AddNumberParameter("Width", "W", "Width", GH_ParamAccess.item, 0.1);
            pManager.AddNumberParameter("Thickness", "t", "Thickness", GH_ParamAccess.item, 0.0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Section", "S", "Section", GH_ParamAccess.item);
            pManager.AddNumberParameter("Area", "A", "Area of Section", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // These local values apply only if GetData yields nothing; normally the input defaults
            // 0.2, 0.1 and 0.0 arrive instead.
            double h = 1.0;
            double w = 0.5;
            double t = 0.01;

            // No result is checked and the values are passed to SectionBox without any range
            // validation here.
            DA.GetData(0, ref h);
            DA.GetData(1, ref w);
            DA.GetData(2, ref t);

            var sp = new SectionBox(h, w, t);
            DA.SetData(0, sp);
            // Index 0 of SectionValues is the entry this component publishes on its Area output.
            DA.SetData(1, sp.SectionValues()[0]);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.wi;
            }
        }

        public override Guid ComponentGuid
        {
            // Grasshopper identifies the component in saved definitions by this Guid, so it must
            // not change.
            get { return new Guid("{813ef0f0-66e6-4373-b15f-63d4a8b55628}"); }
        }

        public override GH_Exposure Exposure => GH_Exposure.quinary;
    }
}
