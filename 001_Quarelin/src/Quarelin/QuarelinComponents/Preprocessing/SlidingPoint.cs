/*
 * Builds one sliding-point element per input point, each tied to the same two curves and the same
 * fixed-on flags. The output is meant to be connected to a support of an analysis model. An
 * optional proximity check can be switched on from the context menu; it is saved with the document
 * through Write and Read. When on, it drops any point that is not within 0.01 of both curves and
 * raises a warning for it. Toggling the check expires the solution, so the output is rebuilt at
 * once.
 */
using System;
using System.Collections.Generic;

using Grasshopper.Kernel;
using Rhino.Geometry;
using Quarelin.StructuralElements;

namespace Quarelin.Preprocessing
{
    public class GHSlidingPoint : GH_Component
    {
        /// <summary>
        /// Off by default. It is set from the context menu, persisted in the document, and decides
        /// whether points are tested against the curves before output.
        /// </summary>
        bool _checkProximity = false;

        public bool CheckProximity { get => _checkProximity; set => _checkProximity = value; }

        public GHSlidingPoint()
          : base("SlidingPoint", "SlPt", "...", "Quarelin", "Elements")
        {
            CheckProximity = false;
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Points are a list, so one solve gives one element per point. The two curves and
            // their flags are single items shared by all points.
            pManager.AddPointParameter("Point", "Pt", "...", GH_ParamAccess.list);
            pManager.AddCurveParameter("Curve1", "C1", "...", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve2", "C2", "...", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Fixed on Curve1", "f1", "...", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Fixed on Curve2", "f2", "...", GH_ParamAccess.item, false);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("SlidingPoint", "SlP", "Connect to Support of AnalysisModel", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Point3d> points = new List<Point3d>();
            Curve curve1 = null;
            Curve curve2 = null;
            bool fixedOn1 = false;
            bool fixedOn2 = false;
            // Any failed read stops the solve before anything is output. The two flags default to
            // false when unconnected.
            if (!DA.GetDataList(0, points))
                return;
            if (!DA.GetData(1, ref curve1))
                return;
            if (!DA.GetData(2, ref curve2))
                return;
            if (!DA.GetData(3, ref fixedOn1))
                return;
            if (!DA.GetData(4, ref fixedOn2))
                return;
            List<StructuralElementSlidingPoint> slPs = new List<StructuralElementSlidingPoint>();
            for (int i = 0; i < points.Count; i++)
            {
                if (CheckProximity)
                {
                    double t;
                    // With a maximum distance of 0.01, ClosestPoint returns false when no point of
                    // the curve lies that close, so on1 and on2 act as on-curve tests. The curve
                    // parameter t is not used afterwards.
                    bool on1 = curve1.ClosestPoint(points[i], out t, 0.01);
                    bool on2 = curve2.ClosestPoint(points[i], out t, 0.01);
                    if (!on1)
                    {
                        this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Point (" + points[i].ToString() + ") is not on curve 1!");
                    }
                    if (!on2)
                    {
                        this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Point (" + points[i].ToString() + ") is not on curve 2!");
                    }
                    // A point failing either test gets one warning per failed curve and is
                    // skipped, so the output can be shorter than the input. With the check off,
                    // every point is kept.
                    if (!on1 || !on2)
                        continue;
                }
                // Every element receives the same curve objects and fixed flags; only the point
                // differs.
                slPs.Add(new StructuralElementSlidingPoint(points[i], curve1, fixedOn1, curve2, fixedOn2));
            }

            DA.SetDataList(0, slPs);
        }

        protected override void AppendAdditionalComponentMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            // The item shows a tick while the check is on, and clicking it runs CheckPosition.
            GH_DocumentObject.Menu_AppendItem(menu, "Check Position", CheckPosition, true, this.CheckProximity);
        }

        private void CheckPosition(Object sender, EventArgs e)
        {
            CheckProximity = !CheckProximity;
            // Changing the flag alone does not refresh the output; expiring the solution forces a
            // new solve so the filter applies at once.
            this.ExpireSolution(true);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // A document saved without this key leaves the current value, which is false for a new
            // instance.
            if (reader.ItemExists("CheckProximity"))
            {
                CheckProximity = reader.GetBoolean("CheckProximity");
            }
            return base.Read(reader);
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // Written under the same key Read looks for. Both methods then hand off to the base
            // class for the component's standard data.
            writer.SetBoolean("CheckProximity", CheckProximity);
            return base.Write(writer);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Quarelin.Properties.Resources.wp;
            }
        }


        public override Guid ComponentGuid
        {
            get { return new Guid("0CB0ADDB-293C-48C2-AB54-1BF5D8412D67"); }
        }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.tertiary;
            }
        }
    }
}
