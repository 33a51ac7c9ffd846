/*
 * Collects prestress settings for a beam element from eight inputs and outputs them as one
 * PrestressPropertiesBeam object. Each automatic flag (bending 1, bending 2, torsion) overrides
 * the manual value for the same component. A nonzero manual value in that case is reported in a
 * warning and set to 0.0 before the object is built. The normal force has no automatic flag and is
 * passed on unchanged, as is the control flag.
 */
using System;
using System.Linq;

using Grasshopper.Kernel;
using Quarelin.StructuralElements;

namespace Quarelin.Preprocessing
{
    public class GHPrestressProperties : GH_Component
    {
        public GHPrestressProperties()
          : base("Prestress Properties Beam", "Prestress Properties", "Prestress Properties for Beam Element", "Quarelin", "Elements")
        {
        }

        /// <summary>
        /// Sets the input parameters for this component
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Every input has a default (false or 0.0), so an unconnected input still gives a
            // value instead of stopping the solve.
            pManager.AddBooleanParameter("PrestressControl", "L", "Control Prestress via global Load-Displacement Curve (Non-linear Analysis only)", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Automatic Prestress Bending 1", "AB1", "Automatic derivation of prestress by curvature in direction 1", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Automatic Prestress Bending 2", "AB2", "Automatic derivation of prestress by curvature in direction 2", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Automatic Prestress Torsion", "AT", "Automatic derivation of prestress by twist of curve", GH_ParamAccess.item, false);
            pManager.AddNumberParameter("Prestress Normal Force", "N", "Prestress for Normal Force in e.g. kN", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Prestress Bending Moment 1", "M1", "Prestress for Bending Moment 1 in e.g. kNm", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Prestress Bending Moment 1", "M2", "Prestress for Bending Moment 2 in e.g. kNm", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Prestress Torsional Moment", "T", "Prestress for Torsional Moment in e.g. kNm", GH_ParamAccess.item, 0.0);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Prestress Properties", "P", "Prestress Properties", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            bool prestressControl = false;
            bool autoPrsBend1 = false;
            bool autoPrsBend2 = false;
            bool autoPrsTor = false;
            double prestressNormal = 0.0;
            double prestressBend1 = 0.0;
            double prestressBend2 = 0.0;
            double prestressTor = 0.0;
            // Inputs are read by index in registration order. Any failed read ends the solve
            // without setting the output.
            if (!DA.GetData(0, ref prestressControl))
                return;
            if (!DA.GetData(1, ref autoPrsBend1))
                return;
            if (!DA.GetData(2, ref autoPrsBend2))
                return;
            if (!DA.GetData(3, ref autoPrsTor))
                return;
            if (!DA.GetData(4, ref prestressNormal))
                return;
            if (!DA.GetData(5, ref prestressBend1))
                return;
            if (!DA.GetData(6, ref prestressBend2))
                return;
            if (!DA.GetData(7, ref prestressTor))
                return;
            // The automatic flag wins over the manual value. For example, M1 = 12.5 with AB1 =
            // true raises a warning and sends M1 = 0.0. A manual 0.0 with the flag set raises no
            // warning. The test uses the non-short-circuit &, which gives the same result as &&
            // for two booleans.
            if (Math.Abs(prestressBend1) > 0.0 & autoPrsBend1)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Value for Prestress Bend 1 will be ignored as Automatic Prestress Bend 1 is set to true");
                prestressBend1 = 0.0;
            }
            if (Math.Abs(prestressBend2) > 0.0 & autoPrsBend2)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Value for Prestress Bend 2 will be ignored as Automatic Prestress Bend 2 is set to true");
                prestressBend2 = 0.0;
            }
            if (Math.Abs(prestressTor) > 0.0 & autoPrsTor)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Value for Prestress Tor will be ignored as Automatic Prestress Tor is set to true");
                prestressTor = 0.0;
            }
            // Values go to the constructor in input order: the control flag and the three
            // automatic flags first, then the four magnitudes after the zeroing above.
            PrestressPropertiesBeam prs = new PrestressPropertiesBeam(prestressControl, autoPrsBend1, autoPrsBend2, autoPrsTor, prestressNormal, prestressBend1, prestressBend2, prestressTor);
            DA.SetData(0, prs);

        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Quarelin.Properties.Resources.ue;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            // Grasshopper uses this id to match components in saved definitions to this class.
            get { return new Guid("{B6BDE585-5CAE-48FD-B9F6-23A6C86EFAB1}"); }
        }

        public override GH_Exposure Exposure
        {
            get
            {
                // quinary places the component in the fifth group of its panel. obscure keeps it
                // off the visible panel toolbar.
                return GH_Exposure.quinary | GH_Exposure.obscure;
            }
        }
    }
}
