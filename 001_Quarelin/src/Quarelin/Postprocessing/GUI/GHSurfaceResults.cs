/*
 * A Grasshopper component that reads the stored Gauss point results of a structural model for one
 * result type and load case. It outputs five data trees: point ids, values, direction lines, world
 * locations and parameter-space locations. BeforeSolveInstance runs first and, when a single value
 * list feeds the Type input, fills it with the sz labels numbered from 1. SolveInstance then uses
 * that number to index ta, which holds the result names asked of each Gauss point. It walks every
 * 2D element face by face and places each point on the undeformed surface or the deformed Brep.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Rhino;
using Rhino.Geometry;
using Rhino.Display;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Quarelin.StructuralElements;

namespace Quarelin.Postprocessing.GUI
{
    public class GHSurfaceResults : GH_Component
    {
        /// <summary>
        /// Labels shown in the value list, in order. The label at position k carries the value k+1,
        /// and that value arrives as the Type input used to index ta. Its 15 entries line up with
        /// the first 15 entries of ta.
        /// </summary>
        List<string> sz = new List<string>()
        {
          "X Displacement",
          "Y Displacement",
          "Z Displacement",
          "Displacement Length",

          "P_N1",
          "P_N2",
          "N1",
          "N2",
          "N12",
          "P_M1 (Shell)",
          "P_M2 (Shell)",
          "M1 (Shell)",
          "M2 (Shell)",
          "M12 (Shell)",
          "von_Mises (Shell)"

        };

        /// <summary>
        /// Result names passed to getGPResult, indexed by Type minus one, with the quotes as part
        /// of each name. Types 1 to 4 all ask for the same displacement result and differ only in
        /// which component SolveInstance takes. The same strings are compared later to choose how a
        /// result line is drawn.
        /// </summary>
        List<string> ta = new List<string>()
        {
          "\"Gauss Point Displacement\"",
          "\"Gauss Point Displacement\"",
          "\"Gauss Point Displacement\"",
          "\"Gauss Point Displacement\"",

          "\"Principal normal force 1\"",
          "\"Principal normal force 2\"",
          "\"Force 1\"",
          "\"Force 2\"",
          "\"Force 12\"",

          "\"Principal moment 1\"",
          "\"Principal moment 2\"",
          "\"Moment 1\"",
          "\"Moment 2\"",
          "\"Moment 12\"",
          "\"von Mises Top\"",

          "\"Force 1 Prestress\"",
          "\"Force 2 Prestress\"",
          "\"Force 12 Prestress\""

        };

        /// <summary>
        /// Registers the component as "2D Element Results" under the "Quarelin" tab, "Results"
        /// panel.
        /// </summary>
        public GHSurfaceResults()
            : base("2D Element Results", "2DResults", "Display of Results Values of 2D Element", "Quarelin", "Results")
        {
        }

        /// <summary>
        /// Input order matters, because SolveInstance reads these inputs by index 0 to 3.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Model", "M", "Model", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Type", "T", "To Select Type of Result add ValueList Component", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Load Case", "LC", "Load Case", GH_ParamAccess.item);
            // The load case may be left unconnected, in which case SolveInstance falls back to the
            // model's LastLoadCaseWResults.
            pManager[2].Optional = true;
            // Scaling defaults to 1.0, so line lengths equal the result values unless it is set.
            pManager.AddNumberParameter("Scaling", "S", "Scaling of the directions", GH_ParamAccess.item, 1.0);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("ID GP", "ID", "ID of Gauss Point", GH_ParamAccess.tree);
            pManager.AddNumberParameter("Result Value GP", "V", "Result Value at Gauss Point", GH_ParamAccess.tree);
            pManager.AddLineParameter("Result Line GP", "R", "Result as Line at Gauss Point", GH_ParamAccess.tree);
            pManager.AddPointParameter("Location GP", "P", "Location of Gauss Point", GH_ParamAccess.tree);
            pManager.AddPointParameter("Parameter Location GP", "uv", "Location of Gauss Point in Parameter Space", GH_ParamAccess.tree);
            // Hides the two point outputs from the viewport preview, so only the result lines are
            // previewed by default.
            pManager.HideParameter(3);
            pManager.HideParameter(4);
        }

        /// <summary>
        /// Every output tree gets one branch per entry of m.StructElements, with path {index}.
        /// Within a branch there is one item per Gauss point that has a result, ordered by face and
        /// then by GPts key order.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            StructuralModel m = null;
            int type = 0;
            int lc = 0;
            double scale = 1;

            // A missing model or type ends the solve without setting any output.
            if(!DA.GetData(0, ref m))
            {
                return;
            }

            if (!DA.GetData(1, ref type))
            {
                return;
            }
            // If no load case is given, the model's last load case with results is used instead.
            if(!DA.GetData(2, ref lc))
            {
                lc = m.LastLoadCaseWResults;
            }
            // Scale has a default value, so this read normally succeeds.
            if(!DA.GetData(3, ref scale))
            {
                return;
            }

            if (m == null)
            {
                return;
            }

            if(!m.ResultsLoaded)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No Results for Model provided. Please run Simulation first!");
                return;
            }

            // Out-of-date results only produce a warning; the stored results are still shown.
            if (!m.IsSolved)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "AnalysisModel Input has changed, but Analysis has not been updated!");
            }
            // If neither stresses nor Gauss point displacements were written, no type has anything
            // to read.
            if (m.Output.stress == 0 && m.Output.gauss_point_disp == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No GP Result are stored in DataBase to display");
                return;
            }

            string searchstring = "";
            int pos = 0;
            // Type must lie between 1 and ta.Count, otherwise this index throws. Types 1 to 3 pick
            // component 0, 1 or 2 of the displacement. Type 4 keeps pos at 0 but later uses the
            // length of all three components.
            searchstring = ta[type -1];

            if (type == 1)
            {
                pos = 0;
            }
            else if (type == 2)
            {
                pos = 1;
            }
            else if (type == 3)
            {
                pos = 2;
            }

            // Every force, moment and von Mises type reads a single value at index 0. CheckOutput
            // only adds an error when stresses were not written; it does not stop the solve.
            if (type > 4)
            {
                CheckOutput(m.Output.stress);
                pos = 0;
            }


            DataTree<int> resultNumbers = new DataTree<int>();
            DataTree<double> resultValues = new DataTree<double>();
            DataTree<Line> resultLines = new DataTree<Line>();
            DataTree<Point3d> resultPoints = new DataTree<Point3d>();
            DataTree<Point3d> resultUVPoints = new DataTree<Point3d>();

            // iter is the face index within the current 2D element and picks the face of the
            // deformed Brep. jter is the position in m.StructElements and counts every element,
            // not only 2D ones, so it both names the branch and indexes m.DefGeometry.
            int iter = 0;
            int jter = 0;


            foreach (StructuralElement sE in m.StructElements)
            {
                if (sE is StructuralElement2D)
                {
                    StructuralElement2D sS = sE as StructuralElement2D;
                    iter = 0;
                    foreach (StructuralElement2DFace surf in sS.FaceElementList)
                    {
                        foreach (int num in surf.GPts.Keys)
                        {
                            GP gp = surf.GPts[num];
                            // A null result means this Gauss point has nothing stored for this
                            // load case and name, and the point falls to the else branch below.
                            double[] res = gp.getGPResult(lc, searchstring, false);
                            if (res != null)
                            {
                                GH_Path path = new GH_Path(jter);
                                Point3d pointlocation = Point3d.Unset;
                                // Evaluating with one derivative fills pointlocation and vector.
                                // vector[0] and vector[1] are the first derivatives along u and v,
                                // and their cross product is the surface normal used below as the
                                // rotation axis.
                                Vector3d[] vector;
                                // For a deformed model, the point is placed on face iter of the
                                // deformed Brep at the same uv, so locations and lines follow the
                                // deformed shape.
                                if (m.IsDeformed)
                                {
                                    Brep brep = m.DefGeometry[jter] as Brep;
                                    brep.Faces[iter].Evaluate(gp.getLocation().X,gp.getLocation().Y,1, out pointlocation, out vector);
                                }
                                else
                                {
                                    Surface sur = surf.Geometry as Surface;
                                    sur.Evaluate(gp.getLocation().X, gp.getLocation().Y, 1, out pointlocation, out vector);
                                }
                                resultNumbers.Add(num, path);
                                resultUVPoints.Add(gp.getLocation(), path);
                                resultPoints.Add(pointlocation, path);
                                // Type 4 is the displacement length: for example, components 3, 4
                                // and 0 give sqrt(9 + 16 + 0) = 5.
                                if (type != 4)
                                {
                                    resultValues.Add(res[pos], path);
                                }
                                else
                                {
                                    double x = res[0];
                                    double y = res[1];
                                    double z = res[2];
                                    resultValues.Add(Math.Sqrt((x * x) + (y * y) + (z * z)), path);
                                }
                                // The branches below draw a line from the Gauss point whose length
                                // is the value times scale, and a negative value points the line
                                // the other way. Lines are added only when derivatives were
                                // returned.
                                if (searchstring == "\"Principal normal force 1\"")
                                {
                                    if (vector != null)
                                    {
                                        string searchstring1 = "\"Force 1\"";
                                        string searchstring2 = "\"Force 2\"";
                                        string searchstring3 = "\"Force 12\"";
                                        double N1 = gp.getGPResult(lc, searchstring1, true)[0];
                                        double N2 = gp.getGPResult(lc, searchstring2, true)[0];
                                        double N12 = gp.getGPResult(lc, searchstring3, true)[0];
                                        double angle = 0;
                                        // The principal angle is half of atan(2 N12 / (N1 - N2)).
                                        // For example, N1 = 3, N2 = 1 and N12 = 1 give atan(1) / 2
                                        // = π/8, which is 22.5 degrees. When N1 equals N2 the
                                        // division yields infinity, atan returns ±π/2, and the
                                        // angle becomes ±π/4. An N12 smaller than 1E-14 in size
                                        // leaves the angle at 0.
                                        if (Math.Abs(N12) > 1E-14)
                                        {
                                            angle = Math.Atan(2 * N12 / (N1 - N2)) * 0.5;
                                        }
                                        // Atan only covers ±π/2, so when N1 < N2 the angle turns a
                                        // further quarter turn whose sign follows N12. For
                                        // example, N1 = 1, N2 = 3 and N12 = 1 give -π/8 + π/2 =
                                        // 3π/8.
                                        if (N1 < N2)
                                        {
                                            angle += (Math.PI / 2) * (N12 < 0 ? -1 : 1);
                                        }
                                        // The u derivative is rotated by the angle about the
                                        // surface normal and then unitized, so only the angle and
                                        // the value shape the line.
                                        Vector3d v = new Vector3d(vector[0]);
                                        v.Rotate(angle, Vector3d.CrossProduct(vector[0], vector[1]));
                                        v.Unitize();
                                        resultLines.Add(new Line(pointlocation, v * scale * res[0]), path);
                                    }
                                }
                                else if (searchstring == "\"Principal normal force 2\"")
                                {
                                    if (vector != null)
                                    {
                                        string searchstring1 = "\"Force 1\"";
                                        string searchstring2 = "\"Force 2\"";
                                        string searchstring3 = "\"Force 12\"";
                                        double N1 = gp.getGPResult(lc, searchstring1, true)[0];
                                        double N2 = gp.getGPResult(lc, searchstring2, true)[0];
                                        double N12 = gp.getGPResult(lc, searchstring3, true)[0];
                                        double angle = 0;
                                        if (Math.Abs(N12) > 1E-14)
                                        {
                                            angle = Math.Atan(2 * N12 / (N1 - N2)) * 0.5;
                                        }
                                        if (N1 < N2)
                                        {
                                            angle += (Math.PI / 2) * (N12 < 0 ? -1 : 1);
                                        }
                                        // Direction 2 starts from the u derivative turned a
                                        // quarter turn about the normal, then takes the same
                                        // principal angle as direction 1.
                                        Vector3d v = new Vector3d(vector[0]);
                                        v.Rotate(Math.PI / 2, Vector3d.CrossProduct(vector[0], vector[1]));
                                        Vector3d ve = v;
                                        ve.Rotate(angle, Vector3d.CrossProduct(vector[0], vector[1]));
                                        ve.Unitize();
                                        resultLines.Add(new Line(pointlocation, ve * scale * res[0]), path);
                                    }
                                }
                                else if (searchstring == "\"Force 1\"")
                                {
                                    if (vector != null)
                                    {
                                        // Force 1 is drawn along the surface's u derivative.
                                        Vector3d v = new Vector3d(vector[0]);
                                        v.Unitize();
                                        resultLines.Add(new Line(pointlocation, v * scale * res[0]), path);
                                    }
                                }

                                else if (searchstring == "\"Force 2\"")
                                {
                                    if (vector != null)
                                    {
                                        // Force 2 is drawn along the u derivative turned 90
                                        // degrees about the normal. This is perpendicular to u in
                                        // the tangent plane, but not necessarily along the v
                                        // derivative.
                                        Vector3d v = new Vector3d(vector[0]);
                                        v.Rotate(Math.PI / 2, Vector3d.CrossProduct(vector[0], vector[1]));
                                        Vector3d ve = v;
                                        ve.Unitize();
                                        resultLines.Add(new Line(pointlocation, ve * scale * res[0]), path);
                                    }
                                }

                                else if (searchstring == "\"Principal moment 1\"")
                                {
                                    if (vector != null)
                                    {
                                        string searchstring1 = "\"Moment 1\"";
                                        string searchstring2 = "\"Moment 2\"";
                                        string searchstring3 = "\"Moment 12\"";
                                        double N1 = gp.getGPResult(lc, searchstring1, true)[0];
                                        double N2 = gp.getGPResult(lc, searchstring2, true)[0];
                                        double N12 = gp.getGPResult(lc, searchstring3, true)[0];
                                        double angle = 0;
                                        // The angle is computed the same way as for forces, but
                                        // from moments. When M1 < M2, the quarter turn here is
                                        // always -π/2, whatever the sign of the twisting moment.
                                        if (Math.Abs(N12) > 1E-14)
                                        {
                                            angle = Math.Atan(2 * N12 / (N1 - N2)) * 0.5;
                                        }
                                        if (N1 < N2)
                                        {
                                            angle += -Math.PI / 2;
                                        }
                                        Vector3d v = new Vector3d(vector[0]);
                                        v.Rotate(angle, Vector3d.CrossProduct(vector[0], vector[1]));
                                        v.Unitize();
                                        resultLines.Add(new Line(pointlocation, v * scale * res[0]), path);
                                    }
                                }
                                else if (searchstring == "\"Principal moment 2\"")
                                {
                                    if (vector != null)
                                    {
                                        string searchstring1 = "\"Moment 1\"";
                                        string searchstring2 = "\"Moment 2\"";
                                        string searchstring3 = "\"Moment 12\"";
                                        double N1 = gp.getGPResult(lc, searchstring1, true)[0];
                                        double N2 = gp.getGPResult(lc, searchstring2, true)[0];
                                        double N12 = gp.getGPResult(lc, searchstring3, true)[0];
                                        double angle = 0;
                                        if (Math.Abs(N12) > 1E-14)
                                        {
                                            angle = Math.Atan(2 * N12 / (N1 - N2)) * 0.5;
                                        }
                                        if (N1 < N2)
                                        {
                                            angle += -Math.PI / 2;
                                        }
                                        Vector3d v = new Vector3d(vector[0]);
                                        // Principal moment 2 turns the u derivative a quarter
                                        // turn, then rotates it by the moment angle.
                                        v.Rotate(Math.PI / 2, Vector3d.CrossProduct(vector[0], vector[1]));
                                        Vector3d ve = v;
                                        ve.Rotate(angle, Vector3d.CrossProduct(vector[0], vector[1]));
                                        ve.Unitize();
                                        resultLines.Add(new Line(pointlocation, ve * scale * res[0]), path);
                                    }
                                }
                                else if (searchstring == "\"Moment 1\"")
                                {
                                    if (vector != null)
                                    {
                                        // Moment 1 and Moment 2 lines use the same directions as
                                        // Force 1 and Force 2.
                                        Vector3d v = new Vector3d(vector[0]);
                                        v.Unitize();
                                        resultLines.Add(new Line(pointlocation, v * scale * res[0]), path);
                                    }
                                }

                                else if (searchstring == "\"Moment 2\"")
                                {
                                    if (vector != null)
                                    {
                                        Vector3d v = new Vector3d(vector[0]);
                                        v.Rotate(Math.PI / 2, Vector3d.CrossProduct(vector[0], vector[1]));
                                        Vector3d ve = v;
                                        ve.Unitize();
                                        resultLines.Add(new Line(pointlocation, ve * scale * res[0]), path);
                                    }
                                }
                                else
                                {
                                    // Displacement, twisting and von Mises types draw no
                                    // direction, so only an empty line branch is created.
                                    resultLines.EnsurePath(path);
                                }
                            }
                            else
                            {
                                // Empty branches are still created in every output, so branch
                                // numbers keep matching element positions even when a point has no
                                // result.
                                GH_Path path = new GH_Path(jter);
                                resultNumbers.EnsurePath(path);
                                resultUVPoints.EnsurePath(path);
                                resultPoints.EnsurePath(path);
                                resultValues.EnsurePath(path);
                                resultLines.EnsurePath(path);
                            }
                        }
                        // The face index advances even for faces without results, which keeps it
                        // aligned with the face order of the deformed Brep.
                        ++iter;
                    }
                }
                // This advances for every element, 2D or not, keeping jter equal to the element's
                // position in the model.
                ++jter;
            }

            // Values exist only when at least one Gauss point returned a result. Otherwise the
            // trees hold at most empty branches.
            if (resultValues.DataCount == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No GP Results are stored in DataBase to display");
            }

            DA.SetDataTree(0, resultNumbers);
            DA.SetDataTree(1, resultValues);
            DA.SetDataTree(2, resultLines);
            DA.SetDataTree(3, resultPoints);
            DA.SetDataTree(4, resultUVPoints);

        }

        protected override System.Drawing.Bitmap Icon
        {
            // Icon taken from the assembly's resources.
            get { return Properties.Resources.we; }
        }

        public override GH_Exposure Exposure
        {
            // Places the component in the third group of its panel.
            get { return GH_Exposure.tertiary; }
        }

        public override Guid ComponentGuid
        {
            // Identifies the component in saved definitions, so changing it breaks references to
            // it in existing files.
            get { return new Guid("{d0ba39ff-a46d-4116-ad8f-1a7b44ffa098}"); }
        }

        /// <summary>
        /// Runs before each solve. Only a lone GH_ValueList source on the Type input is touched;
        /// any other source is left as it is.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            if (this.Params.Input[1].SourceCount > 0)
            {
                if (this.Params.Input[1].SourceCount == 1)
                {
                    if (this.Params.Input[1].Sources[0] is GH_ValueList)
                    {
                        GH_ValueList vL = this.Params.Input[1].Sources[0] as GH_ValueList;
                        vL.ListMode = GH_ValueListMode.DropDown;
                        int iter;

                        // The list is rebuilt and expired only when its size or any name differs
                        // from sz. Rebuilding every time would expire the list and trigger this
                        // component again on each solve.
                        if (vL.ListItems.Count != sz.Count)
                        {
                            vL.ListItems.Clear();
                            for (iter = 0; iter < sz.Count; iter++)
                            {
                                // Item names come from sz, and each value is the item's 1-based
                                // position as text, so the chosen item yields the Type index used
                                // with ta.
                                vL.ListItems.Add(new GH_ValueListItem(sz[iter], (iter + 1).ToString()));
                            }
                            vL.ExpireSolution(true);
                        }
                        else
                        {
                            // When the counts match, the names are compared in order, and the
                            // first mismatch triggers the same rebuild.
                            bool checkbox = true;
                            for (iter = 0; iter < sz.Count; iter++)
                            {
                                if (vL.ListItems[iter].Name != sz[iter])
                                {
                                    checkbox = false;
                                    break;
                                }
                            }
                            if (!checkbox)
                            {
                                vL.ListItems.Clear();
                                for (iter = 0; iter < sz.Count; iter++)
                                {
                                    vL.ListItems.Add(new GH_ValueListItem(sz[iter], (iter + 1).ToString()));
                                }
                                vL.ExpireSolution(true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds an error when the stress count is 0. It returns nothing to the caller, so
        /// SolveInstance goes on and outputs whatever results exist.
        /// </summary>
        void CheckOutput(int i)
        {
            if (i == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Stresses were not written. Change the output settings of the analysis and run it again!");
                return;
            }
        }

    }
}
