/*
 * Turns each input curve, surface or Brep face into its NURBS control net, drawn as dashed line
 * pieces with a small cube at every control point. The input tree is flattened first. Each curve
 * and each face then fills one output branch, numbered in the order met, and both outputs get that
 * branch together, so boxes and polygon pieces share an index. Every polygon segment is passed
 * through getDashPattern, which cuts it by arc length into alternating visible and hidden pieces
 * and returns only the visible ones. Input that is neither a curve nor a Brep or surface adds no
 * branch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Grasshopper.Kernel.Data;

using Grasshopper.Kernel.Special;
using Quarelin.Properties;
using Rhino.DocObjects;

namespace Quarelin.Postprocessing.GUI
{
    public class GHCtrlPolygon : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public GHCtrlPolygon()
          : base("ControlPolygon", "CtrlPolygon", "Displays Control Polygon of NURBS Geometry", "Quarelin", "Utilities")
        { }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Tree access is used only to collect everything; the branch structure of the input is
            // not carried over to the outputs.
            pManager.AddGeometryParameter("Geometry", "G", "Geometry", GH_ParamAccess.tree);
            // Default pattern of one value, so dashes and gaps are both 0.1 long.
            pManager.AddNumberParameter("Dash Pattern", "Pt", "Pattern for Dashed Line Display", GH_ParamAccess.list, new List<double> { 0.1 });
            // Edge length of each control point cube, centred on the point.
            pManager.AddNumberParameter("Box Size", "S", "Size of Control Point Display", GH_ParamAccess.item, 0.5);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {

            // Both outputs are trees with one branch per processed curve or face, and the same
            // path in both.
            pManager.AddBoxParameter("Control Point Box", "CP", "Control Point Box", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Polygon", "P", "Control Point Polygon", GH_ParamAccess.tree);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">
        /// The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.
        /// </param>
        protected override void SolveInstance(IGH_DataAccess DA)

        {
            List<GeometryBase> geometry = new List<GeometryBase>();
            List<double> dashPattern = new List<double>();
            // Stays 0.5 if input 2 yields no value.
            double size = 0.5;

            var inputs = new GH_Structure<IGH_GeometricGoo>();
            // Without geometry the solve ends with no output set.
            if (!DA.GetDataTree(0, out inputs))
                return;
            foreach (IGH_GeometricGoo geom in inputs.FlattenData())
            {
                GeometryBase crv;
                // Each goo is cast to plain RhinoCommon geometry so the type tests below can be
                // applied.
                geom.CastTo(out crv);
                geometry.Add(crv);
            }
            // A missing dash pattern also ends the solve before any work is done.
            if (!DA.GetDataList(1, dashPattern)) return;
            DA.GetData(2, ref size);

            // These two lists grow in lockstep, one entry per curve or face, so index i in one
            // matches index i in the other when branches are built.
            List<List<Box>> pointBoxesList = new List<List<Box>>();
            List<List<Curve>> ControlPolygonList = new List<List<Curve>>();
            foreach (GeometryBase g in geometry)
            {
                // Surfaces are turned into Breps so that both kinds go through the same per-face
                // loop.
                if (g is Brep || g is Surface)
                {
                    foreach (var face in (g is Brep ? (Brep)g : ((Surface)g).ToBrep()).Faces)
                    {
                        // The untrimmed underlying surface is used, so the full control net is
                        // shown even for trimmed faces; Points is indexed as (u, v).
                        var NurbsStructure = face.UnderlyingSurface().ToNurbsSurface().Points;
                        List<Curve> _crvs = new List<Curve>();
                        // First pass: joins neighbouring points along v inside each u row, giving
                        // CountU × (CountV − 1) segments.
                        for (int i = 0; i < NurbsStructure.CountU; i++)
                        {
                            for (int ii = 0; ii < NurbsStructure.CountV - 1; ii++)
                            {
                                Point3d point0 = NurbsStructure.GetControlPoint(i, ii).Location;
                                Point3d point1 = NurbsStructure.GetControlPoint(i, ii + 1).Location;
                                Curve cpcurve = Curve.CreateControlPointCurve(new List<Point3d> { point0, point1 }, 0);

                                _crvs.AddRange(getDashPattern(cpcurve, dashPattern));
                            }

                        }
                        // Second pass: joins neighbouring points along u inside each v column,
                        // giving (CountU − 1) × CountV segments, which closes the grid.
                        for (int i = 0; i < NurbsStructure.CountU - 1; i++)
                        {
                            for (int ii = 0; ii < NurbsStructure.CountV; ii++)
                            {
                                Point3d point0 = NurbsStructure.GetControlPoint(i, ii).Location;
                                Point3d point1 = NurbsStructure.GetControlPoint(i + 1, ii).Location;
                                Curve cpcurve = Curve.CreateControlPointCurve(new List<Point3d> { point0, point1 }, 0);

                                _crvs.AddRange(getDashPattern(cpcurve, dashPattern));
                            }

                        }
                        ControlPolygonList.Add(_crvs);

                        List<Box> pointBoxes = new List<Box>();
                        // Enumerating the point collection visits every control point once, so a
                        // face gets CountU × CountV boxes.
                        foreach (var pt in NurbsStructure)
                        {
                            // The box corner is shifted back by half the size on each axis so the
                            // cube is centred on the point; e.g. size 0.5 at (1,2,3) gives a
                            // corner of (0.75,1.75,2.75) and a far corner of (1.25,2.25,3.25).
                            Point3d cornerpoint = pt.Location + new Vector3d(-size * 0.5, -size * 0.5, -size * 0.5);
                            // A plane with a Z normal keeps the box axes parallel to the world
                            // axes.
                            Plane plane = new Plane(cornerpoint, new Vector3d(0, 0, 1));
                            Interval exInterval = new Interval(0, size);

                            Box box = new Box(plane, exInterval, exInterval, exInterval);
                            pointBoxes.Add(box);
                        }
                        pointBoxesList.Add(pointBoxes);
                    }
                }

                if (g is Curve)
                {
                    List<Box> pointBoxes = new List<Box>();

                    // The control polygon of the NURBS form joins consecutive control points, so a
                    // curve with n points yields n − 1 segments.
                    var NurbsStructure = (g as Curve).ToNurbsCurve().Points;
                    List<Curve> _crvs = new List<Curve>();
                    foreach (var line in NurbsStructure.ControlPolygon().GetSegments())
                    {
                        Curve cpcurve = Curve.CreateControlPointCurve(new List<Point3d> { line.From, line.To }, 0);
                        _crvs.AddRange(getDashPattern(cpcurve, dashPattern));
                    }
                    ControlPolygonList.Add(_crvs);

                    foreach (var pt in NurbsStructure)
                    {
                        Point3d cornerpoint = pt.Location + new Vector3d(-size * 0.5, -size * 0.5, -size * 0.5);
                        Plane plane = new Plane(cornerpoint, new Vector3d(0, 0, 1));
                        Interval exInterval = new Interval(0, size);

                        Box box = new Box(plane, exInterval, exInterval, exInterval);
                        pointBoxes.Add(box);
                    }

                    pointBoxesList.Add(pointBoxes);
                }
            }

            // Branch i_b takes the boxes and the polygon pieces of the same curve or face.
            var normals_by_branch = new DataTree<Box>();
            var pnormals_by_branch = new DataTree<Curve>();
            int i_b = 0;
            foreach (var list in pointBoxesList)
            { 
                GH_Path branch = new GH_Path(i_b);
                normals_by_branch.AddRange(list, branch);
                pnormals_by_branch.AddRange(ControlPolygonList[i_b], branch);
                i_b++;
            }

            DA.SetDataTree(0, normals_by_branch);
            DA.SetDataTree(1, pnormals_by_branch);
        }



        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.um;
            }
        }

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("4c0102d4-1b4c-4fa6-a0a7-79fcc65ebd8b"); }
        }

        /// <summary>
        /// Splits crv by arc length according to list, read cyclically as dash, gap, dash, …, and
        /// returns the dash pieces. Negative entries are set to zero in the caller's list itself,
        /// with a warning. Only the visible pieces are returned; the hidden list is filled but not
        /// handed back.
        /// </summary>
        public List<Curve> getDashPattern(Curve crv, List<double> list)
        {
            Curve curve = crv as Curve;

            double dashes_length = 0.0;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] < 0.0)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Dash patterns cannot have negative length segments");
                    list[i] = 0.0;
                }
                dashes_length += list[i];
            }
            // A pattern summing to (almost) zero could never move along the curve, so it is
            // rejected with an error.
            if (dashes_length <= 1e-12)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Total pattern length is too short.");
                return null;
            }

            // Work is done on a duplicate, so trimming leaves the caller's curve as it is.
            Curve crv_for_dashing = curve.DuplicateCurve();
            List<Curve> out_visible_curves = new List<Curve>();
            List<Curve> out_hidden_curves = new List<Curve>();

            // Starts at −1 and false so the first pass through the loop gives index 0 and a
            // visible piece.
            int i_dash = -1;
            bool visible = false;
            do
            {
                // Visibility flips on every step, separately from the pattern index: with an odd
                // count such as {a,b,c} the sequence is dash a, gap b, dash c, gap a, and so on.
                visible = !visible;
                i_dash++;

                if (i_dash >= list.Count)
                    i_dash = 0;

                // A zero length entry cuts nothing; it only records a null entry and passes to the
                // next step.
                if (list[i_dash] == 0.0)
                {
                    if (visible)
                        out_visible_curves.Add(null);
                    else
                        out_hidden_curves.Add(null);
                }
                else
                {
                    double crv_crv_for_dashing_length = crv_for_dashing.GetLength();

                    if (!Rhino.RhinoMath.IsValidDouble(crv_crv_for_dashing_length))
                        break;

                    // When the rest of the curve is no longer than the current entry, the whole
                    // rest becomes the last piece. Example with pattern {0.1} on a 0.35 segment:
                    // dash 0.1, gap 0.1, dash 0.1, then the last 0.05 goes in as a gap, leaving
                    // two visible pieces.
                    if (crv_crv_for_dashing_length <= list[i_dash])
                    {
                        if (visible)
                            out_visible_curves.Add(crv_for_dashing);
                        else
                            out_hidden_curves.Add(crv_for_dashing);
                        break;
                    }

                    double t = 0.0;
                    // Converts the arc length of the current entry into a curve parameter t; if
                    // that fails, cutting stops.
                    if (!crv_for_dashing.LengthParameter(list[i_dash], out t))
                        break;

                    // The part up to t is kept only when it is a valid curve.
                    Curve first_part = crv_for_dashing.Trim(crv_for_dashing.Domain.Min,t );
                    if (first_part != null && first_part.IsValid)
                    {
                        if (visible)
                            out_visible_curves.Add(first_part);
                        else
                            out_hidden_curves.Add(first_part);
                    }
                    // The rest after t becomes the curve for the next step; the loop ends when
                    // this trim returns null.
                    crv_for_dashing = crv_for_dashing.Trim(t, crv_for_dashing.Domain.Max);
                }
            }
            while (crv_for_dashing != null);

            return out_visible_curves;
        }
    }
}
