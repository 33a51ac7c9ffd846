/*
 * Grasshopper component that builds coupling point objects, each tying one point to the same two
 * curves with an axis vector. Points and axes are paired by index. When the counts differ, a
 * single point or a single axis is repeated across the other list; any other mismatch gives only a
 * warning and an empty output. A Check Position toggle in the context menu, saved with the
 * document through Read and Write, makes the equal-count case keep only points that lie on both
 * curves.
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
    public class GHCouplingPointAxis : GH_Component
    {

        public GHCouplingPointAxis()
          : base("CouplingPointAxis", "CPtA",
              "...",
              "Quarelin", "Elements")
        {
            // Off by default. Read replaces this only when a saved file contains the key.
            this.CheckProximity = false;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Point", "Pt", "...", GH_ParamAccess.list);
            pManager.AddCurveParameter("Curve1", "C1", "...", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve2", "C2", "...", GH_ParamAccess.item);
            pManager.AddVectorParameter("Axis", "A", "...", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("CouplingPointAxis", "CPA", "Connect to Support of AnalysisModel", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Point3d> pointList = new List<Point3d>();
            List<Vector3d> axisList = new List<Vector3d>();
            Curve curve1 = null;
            Curve curve2 = null;

            if (!DA.GetDataList(0, pointList))
            {
                return;
            }
            if (!DA.GetData(1, ref curve1))
            {
                return;
            }
            if (!DA.GetData(2, ref curve2))
            {
                return;
            }
            if (!DA.GetDataList(3, axisList))
            {
                return;
            }
            List<StructuralElementCouplingPointAxis> CouplingPointList = new List<StructuralElementCouplingPointAxis>();

            // Example: 3 points and 1 axis give 3 coupling points with the same axis, and 1 point
            // with 4 axes gives 4 coupling points with the same point. 3 points with 2 axes give
            // none. When both counts are 1, the equal-count branch handles it.
            if (pointList.Count != axisList.Count)
            {
                if (axisList.Count == 1)
                {
                    for (int i = 0; i < pointList.Count; i++)
                    {
                        CouplingPointList.Add(new StructuralElementCouplingPointAxis(pointList[i], curve1, curve2, axisList[0]));
                    }
                }
                else if (pointList.Count == 1)
                {
                    for (int i = 0; i < axisList.Count; i++)
                    {
                        CouplingPointList.Add(new StructuralElementCouplingPointAxis(pointList[0], curve1, curve2, axisList[i]));
                    }
                }
                else
                {
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Point list and list with axes do not match!");
                }

            }
            else
            {
                // The position check is applied only in this branch; the repeating cases above add
                // every pair.
                for (int i = 0; i < pointList.Count; i++)
                {
                    if (this.CheckProximity)
                    {
                        Double t = 0.0;
                        // ClosestPoint with a maximum distance of 0.01 returns false when no point
                        // of the curve lies within that distance, so false means the point is off
                        // that curve at this tolerance.
                        bool solve = curve1.ClosestPoint(pointList[i], out t, 0.01);
                        bool solve2 = curve2.ClosestPoint(pointList[i], out t, 0.01);
                        if (!solve)
                        {
                            this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Point (" + pointList[i] + ") is not on curve 1!");
                        }
                        if (!solve2)
                        {
                            this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Point (" + pointList[i] + ") is not on curve 2!");
                        }
                        if(solve && solve2)
                        {
                            CouplingPointList.Add(new StructuralElementCouplingPointAxis(pointList[i], curve1, curve2, axisList[i]));
                        }
                        // Skips the unconditional add below, which would otherwise add a checked
                        // point a second time or add a rejected one.
                        continue;
                        
                    }
                    CouplingPointList.Add(new StructuralElementCouplingPointAxis(pointList[i], curve1, curve2, axisList[i]));
                }

            }
            DA.SetDataList(0, CouplingPointList);
        }
        protected override void AppendAdditionalComponentMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            Menu_AppendItem(menu, "Check Position", CheckProx_Click, true, this.CheckProximity);
        }

        /// <summary>
        /// Expiring the solution reruns SolveInstance, so the output reflects the new setting at
        /// once.
        /// </summary>
        private void CheckProx_Click(object sender, EventArgs e)
        {
            this.CheckProximity = !this.CheckProximity;
            this.ExpireSolution(true);
        }

        public bool CheckProximity { get; set;  }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Files saved without the key keep the default set in the constructor.
            if (reader.ItemExists("CheckProximity"))
            {
                this.CheckProximity = reader.GetBoolean("CheckProximity");
            }
            return base.Read(reader);
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            writer.SetBoolean("CheckProximity", this.CheckProximity);
            return base.Write(writer);
        }
      

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.un;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("EFA6CEFE-ED45-4FA9-8505-D1BFFBB5BCDA"); }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.tertiary; }
        }

    }
}
