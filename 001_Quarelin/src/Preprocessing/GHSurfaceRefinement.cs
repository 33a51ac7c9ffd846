/*
 * Grasshopper component that packs polynomial degrees and a refinement setting for each of the two
 * parameter directions into a RefinementSurface. The U and V inputs are read either as knot
 * subdivision counts or as approximate element sizes. The mode is chosen by a context-menu toggle
 * that flips both public flags together and re-solves. SolveInstance fills only the pair that
 * matches the current mode and leaves the other pair at 1. It repairs negative values with
 * warnings, rejects degrees above 10, and passes both pairs plus a 0/1 mode flag. Read and Write
 * store the flags with the document.
 */
using System;

using Grasshopper.Kernel;

using TeDaSharp.Refinement;

using Quarelin.Properties;

namespace Quarelin.Preprocessing
{
    public class GHSurfaceRefinement : GH_Component
    {
        /// <summary>
        /// The constructor sets these two flags opposite and Menu_Knot flips both, so they stay
        /// opposite unless a file read sets them otherwise.
        /// </summary>
        public bool IsKnotSubdivision, IsKnotApproxElementSize;

        public GHSurfaceRefinement(): base("SurfaceRefinement", "SrfRef",
            "Refinement for 2D Nurbs IGA Element",
            "Quarelin", "Elements")
        {
            IsKnotSubdivision = true;
            IsKnotApproxElementSize = false;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddIntegerParameter("PDeg", "P", "Polynomial Degree in U Direction", GH_ParamAccess.item, 3);
            pManager.AddIntegerParameter("QDeg", "Q", "Polynomial Degree in V Direction", GH_ParamAccess.item, 3);
            // The same input serves both modes. The default 5 is used as a subdivision count or as
            // a size, depending on the menu choice.
            pManager.AddNumberParameter("ElementRef U", "U", "Subdivision Factor of Knots in U Direction / Approximate Element Size in U Direction (Choose option in menu)", GH_ParamAccess.item, 5d);
            pManager.AddNumberParameter("ElementRef V", "V", "Subdivision Factor of Knots in V Direction / Approximate Element Size in V Direction (Choose option in menu)", GH_ParamAccess.item, 5d);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("SurfaceRefinement", "R", "Refinement for 2D Nurbs IGA Element", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Get Items
            int p = 0;
            if (!DA.GetData(0, ref p)) return;
            int q = 0;
            if (!DA.GetData(1, ref q)) return;

            // If information given in element number
            int u = 1;
            int v = 1;

            // If information given in element size
            double eu = 1;
            double ev = 1;
            // In element-size mode the sizes are required, and the solve stops if either can't be
            // read; u and v keep their value of 1.
            if (IsKnotApproxElementSize)
            {
                if (!DA.GetData(2, ref eu)) return;
                if (!DA.GetData(3, ref ev)) return;
            }
            else
            {
                // In subdivision mode a failed read keeps 5, while eu and ev stay at 1.
                double ud = 5;
                double vd = 5;
                DA.GetData(2, ref ud);
                DA.GetData(3, ref vd);
                // Convert.ToInt32 rounds to the nearest integer with ties to even, so 5.7 gives 6
                // and 4.5 gives 4. The warning fires when the fractional part exceeds 1e-12.
                u = Convert.ToInt32(ud);
                if ((ud % 1) > 1e-12)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "U : Integer needed for Knot Subdivision! Double is truncated.");
                }
                v = Convert.ToInt32(vd);
                if ((vd % 1) > 1e-12)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "V : Integer needed for Knot Subdivision! Double is truncated.");
                }
            }

            // Exceptions
            if (p > 10)
            {
                // Both degrees are checked only against an upper bound of 10. An error here ends
                // the solve with no output.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Polynomial Degree U cannot be higher than 10!");
                return;
            }
            if (q > 10)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Polynomial Degree V cannot be higher than 10!");
                return;
            }
            if (u < 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Knot Subdivision U cannot be smaller than 0! Negative sign is removed!");
                // Negative counts are made positive rather than rejected; for example, -3 becomes
                // 3.
                u = -u;
            }
            if (v < 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Knot Subdivision V cannot be smaller than 0! Negative sign is removed!");
                v = -v;
            }
            // If information given in element size
            if (eu < 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Approximate Element Size U cannot be smaller than 0! Negative sign is removed!");
                // In subdivision mode eu and ev are still 1, so these checks only take effect in
                // element-size mode.
                eu = -eu;
            }
            if (ev < 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Approximate Element Size V cannot be smaller than 0! Negative sign is removed!");
                ev = -ev;
            }


            // Input expressed by number of Knots or element size?
            int KnotApprox = 0;
            // KnotApprox is 1 in element-size mode and 0 otherwise. RefinementSurface receives it
            // together with both pairs of values.
            if (IsKnotApproxElementSize) KnotApprox = 1;

            RefinementSurface rs = new RefinementSurface(p, q, u, v, eu, ev, KnotApprox);
            DA.SetData(0, rs);
        }

        protected override void AppendAdditionalComponentMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);

            System.Windows.Forms.ToolStripMenuItem knotinsertion = Menu_AppendItem(menu, "KnotInsertion");
            if (knotinsertion.DropDown is System.Windows.Forms.ToolStripDropDownMenu)
            {
                (knotinsertion.DropDown as System.Windows.Forms.ToolStripDropDownMenu).ShowImageMargin = true;
            }
            // Both items call Menu_Knot, which swaps the mode whichever item is clicked. The check
            // marks show the current flags.
            Menu_AppendItem(knotinsertion.DropDown, "Knot Subdivision", new System.EventHandler(Menu_Knot), true, IsKnotSubdivision);
            Menu_AppendItem(knotinsertion.DropDown, "Approx. Element Size", new System.EventHandler(Menu_Knot), true, IsKnotApproxElementSize);

        }

        void Menu_Knot(Object sender, EventArgs e)
        {
            IsKnotApproxElementSize = !IsKnotApproxElementSize;
            IsKnotSubdivision = !IsKnotSubdivision;

            // Expiring re-runs SolveInstance, so the U and V inputs are read again under the new
            // mode.
            ExpireSolution(true);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.wa;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{082460f3-976c-4efe-aaaf-b3d0f352e361}"); }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.quarternary; }
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Each key is read only if it is present, so a file without it keeps the constructor
            // defaults.
            if (reader.ItemExists("IsKnotApproxElementSize"))
            {
                IsKnotApproxElementSize = reader.GetBoolean("IsKnotApproxElementSize");
            }
            if (reader.ItemExists("IsKnotSubdivision"))
            {
                IsKnotSubdivision = reader.GetBoolean("IsKnotSubdivision");
            }
            return base.Read(reader);
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // Both flags are saved so the chosen mode comes back when the file is reopened.
            writer.SetBoolean("IsKnotApproxElementSize", IsKnotApproxElementSize);
            writer.SetBoolean("IsKnotSubdivision", IsKnotSubdivision);
            return base.Write(writer);
        }
    }
}
