/*
 * Builds a RefinementCurve from a polynomial degree and one U value whose meaning is chosen from
 * the component's menu: a knot subdivision count, rounded to an integer, or an approximate element
 * size. The two public bool fields hold that choice. The menu handler flips both fields and
 * re-runs the solve, and Write and Read store them with the document. Negative U values are
 * sign-flipped with a warning, and a degree above 10 stops the solve with an error.
 */
using System;
using System.Windows.Forms;
using Rhino.Geometry;
using Grasshopper.Kernel;
using TeDaSharp.Refinement;

namespace Quarelin.Preprocessing
{
    public class GHCurveRefinement : GH_Component
    {
        /// <summary>
        /// Only IsKnotApproxElementSize is read by SolveInstance; IsKnotSubdivision only drives the
        /// check mark of its menu item.
        /// </summary>
        public bool IsKnotSubdivision;
        public bool IsKnotApproxElementSize;

        public GHCurveRefinement()
            : base("CurveRefinement", "CrvRef", "Refinement of Curve Patches", "Quarelin", "Elements")
        {
            IsKnotSubdivision = true;
            IsKnotApproxElementSize = false;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddIntegerParameter("PDeg", "P", "Polynomial Degree", GH_ParamAccess.item, 3);
            pManager.AddNumberParameter("ElementRef U", "U", "Subdivision Factor of Knots in U Direction / Approximate Element Size in U Direction (Choose option in menu)", GH_ParamAccess.item, 5);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("CurveRefinement", "R", "Refinement of Curve", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            int pdeg = 0;
            // In approximate-size mode refu stays 0; in subdivision mode approxsizeu stays 1.0.
            // Both values still reach the RefinementCurve constructor.
            int refu = 0;
            double approxsizeu = 1.0;

            if (!DA.GetData(0, ref pdeg))
                return;

            if (IsKnotApproxElementSize)
            {
                if (!DA.GetData(1, ref approxsizeu))
                    return;
            }
            else
            {
                // Convert.ToInt32 rounds to the nearest integer with ties to even: 3.7 gives 4 and
                // raises the warning, 2.5 gives 2, and 4.0 gives 4 with no warning because 4.0 % 1
                // is 0.
                var dRefU = 5.0;
                DA.GetData(1, ref dRefU);
                refu = Convert.ToInt32(dRefU);
                if (dRefU % 1 > 1e-12)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "U : Integer needed for Knot Subdivision! Double is rounded.");
                }
            }
            
            // Only an upper bound is enforced on the degree, and the check runs after U has
            // already been read.
            if (pdeg > 10)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Polynomial Degree cannot be higher than 10!");
                return;
            }
            if (refu < 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Knot Subdivision U cannot be smaller than 0! Negative sign is removed!");
                refu = -refu;
            }
            if (approxsizeu < 0.0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Approximate Element Size U cannot be smaller than 0! Negative sign is removed!");
                approxsizeu = -approxsizeu;
            }

            // The mode reaches RefinementCurve as an int flag: 1 for approximate element size, 0
            // for knot subdivision.
            int approximateElementSize = 0;
            if(IsKnotApproxElementSize)
                approximateElementSize = 1;
            
            var r = new RefinementCurve(pdeg, refu, approxsizeu, approximateElementSize);
            DA.SetData(0, r);
        }

        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            // DropDown for knot insertion strategy
            ToolStripMenuItem dropDownKnotInsertion = GH_DocumentObject.Menu_AppendItem(menu, "KnotInsertion");
            // The image margin is needed for the checked state of the two items below to be drawn.
            if(dropDownKnotInsertion.DropDown is ToolStripDropDownMenu)
            {
                ((ToolStripDropDownMenu)dropDownKnotInsertion.DropDown).ShowImageMargin = true;
            }
            // Both items share KnotSub_Clicked, so clicking either one, including the one already
            // checked, switches the mode.
            GH_DocumentObject.Menu_AppendItem(dropDownKnotInsertion.DropDown, "Knot Subdivision", KnotSub_Clicked, true, IsKnotSubdivision);
            GH_DocumentObject.Menu_AppendItem(dropDownKnotInsertion.DropDown, "Approx. Element Size", KnotSub_Clicked, true, IsKnotApproxElementSize);
        }

        private void KnotSub_Clicked(Object sender, EventArgs e)
        {
            IsKnotApproxElementSize = !IsKnotApproxElementSize;
            IsKnotSubdivision = !IsKnotSubdivision;
            // Expiring the solution re-runs SolveInstance so the output reflects the new mode
            // immediately.
            this.ExpireSolution(true);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ur;
            }
        }
        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        public override Guid ComponentGuid
        {
            get { return new Guid("{e87375de-cdcd-4a8a-9337-1207429e1c6a}"); }
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Keys missing from a file leave the current field values in place instead of failing
            // the read.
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
            // These key names must match the ones Read looks up, or the mode is lost on reload.
            writer.SetBoolean("IsKnotApproxElementSize", IsKnotApproxElementSize);
            writer.SetBoolean("IsKnotSubdivision", IsKnotSubdivision);

            return base.Write(writer);
        }
    }
}
