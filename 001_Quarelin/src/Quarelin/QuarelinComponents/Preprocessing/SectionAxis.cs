using System;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;
using Quarelin.StructuralElements;

namespace Quarelin.Preprocessing
{
    public class GHSectionAxis : GH_Component
    {
        public GHSectionAxis()
          : base("Section Axis", "Section Axis", "Orientation of Cross Section Axis", "Quarelin", "Elements")
        {
        }

        /// <summary>
        /// Sets the input parameters for this component
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Curve Parameter", "T", "Curve Parameter", GH_ParamAccess.item);
            pManager.AddVectorParameter("Section Axis", "SA", "Orientation of Cross Section Axis", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Section Axis", "A", "Section Axis", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double parameter = 0;
            Vector3d axisOrientation = new Vector3d();
            if (!DA.GetData(0, ref parameter))
                return;
            if (!DA.GetData(1, ref axisOrientation))
                return;
            SectionAxis axis = new SectionAxis(parameter, axisOrientation);
            DA.SetData(0, axis);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Quarelin.Properties.Resources.wl;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{D482712D-BD21-4B5F-87C7-99BF4C0CFE9D}"); }
        }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.quinary | GH_Exposure.obscure;
            }
        }
    }
}
