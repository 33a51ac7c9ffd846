/*
 * Turns a list of points into point supports that all share one set of constraints: displacement
 * in global X, Y and Z, rotation and torsion flags, up to two directed-support vectors, and
 * coupling group data. SolveInstance reads the inputs into fields that it resets on every run,
 * then outputs one StructuralElementSupportPoint per point. Missing coupling data is replaced by a
 * default group. More than two directed supports are cut back to two with a warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;
using Quarelin.StructuralElements;

namespace Quarelin.Preprocessing
{
    public class GHSupportPoint : GH_Component
    {
        /// <summary>
        /// These fields hold the current inputs, but SolveInstance replaces or resets each one
        /// before reading it. The previous solve therefore only shows through when a read fails
        /// part way.
        /// </summary>
        List<Point3d> _pointPositions = new List<Point3d>();
        bool _dispX = true, _dispY = true, _dispZ = true;
        bool _rotB = false, _rotT = false;
        public bool ShowSup = true;
        public GHSupportPoint()
          : base("SupportPoint", "SupPt", "Point Support", "Quarelin", "Supports")
        {
        }

        /// <summary>
        /// Sets the input parameters for this component
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Displacements default to constrained and rotation and torsion to free. A point with
            // nothing else connected is held in X, Y and Z only.
            pManager.AddPointParameter("Point", "Pt", "Point where support should be defined", GH_ParamAccess.list);
            pManager.AddBooleanParameter("DispX", "DX", "Constraint in global X", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("DispY", "DY", "Constraint in global Y", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("DispZ", "DZ", "Constraint in global Z", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Rotation", "R", "Constraint Rotation (Beam only)", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Torsion", "T", "Constraint Torsion (Beam only)", GH_ParamAccess.item, false);
            pManager.AddGenericParameter("Coupling Features", "CF", "Coupling Features for smart coupling", GH_ParamAccess.item);
            // Optional is set by index right after each add, so indices 6 and 7 must stay in step
            // with the registration order.
            pManager[6].Optional = true;
            pManager.AddVectorParameter("Directed Supports", "D", "Constraint in defined direction", GH_ParamAccess.list);
            pManager[7].Optional = true;
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("SupportPoint", "S", "Support Point", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            _pointPositions = new List<Point3d>();
            if (!DA.GetDataList(0, _pointPositions))
                return;
            // The flags are reset to their input defaults before reading, so an earlier solve's
            // values cannot survive a read that leaves them untouched.
            _dispX = true;
            _dispY = true;
            _dispZ = true;
            _rotB = false;
            _rotT = false;
            if (!DA.GetData(1, ref _dispX))
                return;
            if (!DA.GetData(2, ref _dispY))
                return;
            if (!DA.GetData(3, ref _dispZ))
                return;
            if (!DA.GetData(4, ref _rotB))
                return;
            if (!DA.GetData(5, ref _rotT))
                return;
            // supRot is true when either rotation or torsion is constrained.
            bool supRot = false;
            if (_rotB || _rotT)
                supRot = true;
            CouplingFeatures cf = new CouplingFeatures();
            // Without coupling input, a fallback with group 0 and coupling ids [0] is used, so
            // every support still gets a GroupID and CouplingIDs.
            if (!DA.GetData(6, ref cf))
                cf = new CouplingFeatures(0, new List<int>() { 0 });
            List<Vector3d> directedSupport = new List<Vector3d>();
            // The return value is ignored because the input is optional; with nothing connected
            // the list stays empty.
            DA.GetDataList(7, directedSupport);
            // Only the first two vectors are kept. For example, four vectors lose indices 2 and 3
            // through RemoveRange(2, 2), and a warning is raised.
            if (directedSupport.Count > 2)
            {
                int toBeRemoved = directedSupport.Count - 2;
                directedSupport.RemoveRange(2, toBeRemoved);
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "More than two directed supports are assigned to one point! If all displacements should be blocked, please do not use the directed support input!");
            }
            List<StructuralElementSupportPoint> sup = new List<StructuralElementSupportPoint>();
            // One support per point. All of them are built from the same flags, the same
            // directedSupport list object and the same coupling data.
            foreach (Point3d pos in _pointPositions)
            {
                sup.Add(new StructuralElementSupportPoint(pos, _dispX, _dispY, _dispZ,
                    supRot,
                    false, false, false,
                    _rotB, _rotT,
                    _rotT, directedSupport)
                {
                    GroupID = cf.GroupID,
                    CouplingIDs = cf.CouplingIDs
                });
            }
            DA.SetDataList(0, sup);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Quarelin.Properties.Resources.vy;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            // Grasshopper uses this id to match components in saved definitions to this class.
            get { return new Guid("{54b027a3-0019-4bdd-864b-5c1a8953d613}"); }
        }
    }
}
