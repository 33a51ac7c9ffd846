/*
 * Shows support reactions of a solved structural model for one load case, as vector and point tree
 * outputs and as arrows drawn in the Rhino viewport. For each 1D element, and for each face of a
 * 2D element, it reads the "Support Force" result at every control point and integration point
 * flagged as a support, and places it on either the reference or the deformed geometry. Vectors
 * and locations are gathered into one branch per element and also into two flat fields, which
 * DrawViewportWires reads after the solve to draw the arrows. BeforeSolveInstance turns a single
 * connected value list on the Type input into a Force/Moment drop-down.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;
using Grasshopper.Kernel.Data;
using Quarelin.Properties;

using Rhino.Display;

using Grasshopper.GUI.Base;
using System.Windows.Forms;

using Grasshopper.Kernel.Special;

namespace Quarelin.Postprocessing.GUI
{
    public class GHSupportForces : GH_Component
    {
        /// <summary>
        /// Preview force vectors, already multiplied by the scale factor, cleared at the start of
        /// each solve.
        /// </summary>
        List<Vector3d> SFList = new List<Vector3d>();
        /// <summary>
        /// Preview locations, parallel to SFList: entry i here is where SFList[i] is drawn, so both
        /// must always be added together.
        /// </summary>
        List<Point3d> SFLocList = new List<Point3d>();
        public double m_screenSize = 15; // the screensize of the visualisation in pixel

        // Visualizer
        VisualizerGH m_visualizer = new VisualizerGH(1, 1, 1, 1, 1, 1);

        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public GHSupportForces()
          : base("SupportForces", "SupportForces", "Support Force Display", "Quarelin", "Results")
        { }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Generic input; GetData later casts it to a StructuralModel.
            pManager.AddGenericParameter("Model", "M", "Model", GH_ParamAccess.item);
            // Values 1 and 2 match the Force and Moment entries that BeforeSolveInstance writes
            // into a connected value list.
            pManager.AddIntegerParameter("Type", "T", "To Select Type of Result add ValueList Component", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("LC", "LC", "LC", GH_ParamAccess.item);
            // Load case may be left open; the solve then falls back to the model's last load case
            // with results.
            pManager[2].Optional = true;
            pManager.AddNumberParameter("ScaleFactor", "S", "Scale Displayed Support Force", GH_ParamAccess.item, 1);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {

            pManager.AddVectorParameter("Force", "F", "Force", GH_ParamAccess.tree);
            pManager.AddPointParameter("Location", "L", "Location of Support Force", GH_ParamAccess.tree);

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
            // Cleared before any early return, so a failed solve leaves nothing to draw.
            SFList.Clear();
            SFLocList.Clear();



            // Declare Placeholder
            StructuralElements.StructuralModel AM = null;
            int TheRType = 0;
            int LC = 0;
            double scaleFactor = 1;

            // Error Control
            if (!DA.GetData(0, ref AM)) { return; }
            DA.GetData(1, ref TheRType);
            // Unconnected LC falls back to AM.LastLoadCaseWResults.
            if (!DA.GetData(2, ref LC)) { LC = AM.LastLoadCaseWResults; }
            DA.GetData(3, ref scaleFactor);

            // An outdated analysis only gives a warning; the stored results are still shown.
            if (AM.IsSolved == false)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "AnalysisModel Input has changed, but Analysis has not been updated!");
            }
            // When support force output was not requested in the model, there are no results to
            // read, so the solve ends with an error and no outputs.
            if (AM.Output.support_force == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No Support Force Result are stored in DataBase to display. Output control for Support Forces switched on?");
                return;
            }

            List<List<Vector3d>> CollectedVectors = new List<List<Vector3d>>();
            List<List<Point3d>> CollectedLocations = new List<List<Point3d>>();

            foreach (StructuralElements.StructuralElement element in AM.StructElements)
            {

                List<Vector3d> SFVectorList = new List<Vector3d>();
                List<Point3d> SFLocationList = new List<Point3d>();

                // A 1D element contributes exactly one branch, even when it has no supports.
                if (element is StructuralElements.StructuralElement1D)
                {
                    // Variables
                    Curve crv;
                    bool isDeformed = false;

                    // The curve chosen here is used below both to locate control points on the
                    // deformed shape and to evaluate integration point parameters.
                    if (AM.IsDeformed) { crv = element.DeformedGeometry as Curve; isDeformed = true; }
                    else crv = element.RefinedGeometry as Curve;

                    foreach (int key in element.CPs.Keys)
                    {
                        CP CP = element.CPs[key];
                        if (CP.isSupport && CP.CP_Results != null)
                        {
                            // Try to take the Control Point Result Dictionary from database.
                            ResultDictionary resultDict;
                            // A support point without results for the requested load case throws,
                            // which aborts the whole solve before any output is set.
                            if (!CP.CP_Results.TryGetValue(LC, out resultDict))
                            {
                                throw new Exception(" LoadCase " + LC + " is not part of the DataBase!");
                            }

                            Vector3d supportForceVector;

                            // Get single result variable value.
                            Result stored_Result;

                            // The key includes literal quote characters, so it matches only
                            // results stored under the quoted name.
                            if (resultDict.Results_ofLoadCase.TryGetValue("\"Support Force\"", out stored_Result))
                            {
                                double[] resultValue = stored_Result.ResultValue;

                                // Only three-component results are taken as force vectors; any
                                // other length is skipped without a message.
                                if (resultValue.Length == 3)
                                {
                                    supportForceVector = new Vector3d(resultValue[0], resultValue[1], resultValue[2]);

                                    SFVectorList.Add(supportForceVector);

                                    if (isDeformed)
                                    {
                                        // On the deformed curve the location comes from the NURBS
                                        // control point whose index is CP.Position[0]; otherwise
                                        // the stored reference location is used.
                                        ControlPoint cPt = crv.ToNurbsCurve().Points[CP.Position[0]];
                                        SFLocList.Add(cPt.Location);
                                        SFLocationList.Add(cPt.Location);
                                    }
                                    else
                                    {
                                        SFLocList.Add(CP.Location);
                                        SFLocationList.Add(CP.Location);
                                    }
                                    // The output vector stays unscaled; only the preview copy is
                                    // multiplied by scaleFactor.
                                    SFList.Add(supportForceVector * scaleFactor);
                                }
                            }
                        }
                    }
                    foreach (int key in element.GPts.Keys)
                    {
                        GP GP = element.GPts[key];
                        if (GP.isSupport && GP.GP_Results != null)
                        {
                            // Try to take the Result Dictionary from database.
                            ResultDictionary resultDict;
                            if (!GP.GP_Results.TryGetValue(LC, out resultDict))
                            {
                                throw new Exception(" LoadCase " + LC + " is not part of the DataBase!");
                            }

                            Vector3d supportForceVector;

                            // Get single result variable value.
                            Result stored_Result;

                            if (resultDict.Results_ofLoadCase.TryGetValue("\"Support Force\"", out stored_Result))
                            {
                                double[] resultValue = stored_Result.ResultValue;
                                if (resultValue.Length == 3)
                                {
                                    supportForceVector = new Vector3d(resultValue[0], resultValue[1], resultValue[2]);
                                    SFVectorList.Add(supportForceVector);
                                    // The X coordinate of the integration point location is taken
                                    // as a parameter on the curve, so it must lie in that curve's
                                    // domain.
                                    Point3d spt = (Point3d)crv.PointAt(GP.getLocation().X);
                                    SFLocationList.Add(spt);
                                    SFLocList.Add(crv.PointAt(GP.getLocation().X));
                                    SFList.Add(supportForceVector * scaleFactor);

                                }
                            }
                        }
                    }

                    CollectedVectors.Add(SFVectorList);
                    CollectedLocations.Add(SFLocationList);

                }
                else if (element is StructuralElements.StructuralElement2D)
                {
                    StructuralElements.StructuralElement2D element2D = element as StructuralElements.StructuralElement2D;

                    // Index into the faces of the element's whole deformed Brep, advanced only for
                    // faces that carry no deformed geometry of their own.
                    int count = 0;
                    foreach (StructuralElements.StructuralElement2DFace element2DFace in element2D.FaceElementList)
                    {

                        Brep deformedBrep;
                        bool isDeformed = false;

                        if (AM.IsDeformed)
                        {
                            if (element2DFace.DeformedGeometry != null)
                                deformedBrep = element2DFace.DeformedGeometry as Brep;
                            else
                            {
                                // DuplicateFace gives a single-face Brep, which is why Faces[0] is
                                // used for this face further down.
                                deformedBrep = (element2D.DeformedGeometry as Brep).Faces[count].DuplicateFace(false);
                                count++;
                            }
                            isDeformed = true;
                        }
                        else
                            deformedBrep = element2DFace.RefinedGeometry as Brep;

                        foreach (int key in element2DFace.CPs.Keys)
                        {
                            CP CP = element2DFace.CPs[key];
                            if (CP.isSupport && CP.CP_Results != null)
                            {
                                // Try to take the Control Point Result Dictionary from database.
                                ResultDictionary resultDict;
                                if (!CP.CP_Results.TryGetValue(LC, out resultDict))
                                {
                                    throw new Exception(" LoadCase " + LC + " is not part of the DataBase!");
                                }

                                Vector3d supportForceVector;

                                // Get single result variable value.
                                Result stored_Result;
                                if (resultDict.Results_ofLoadCase.TryGetValue("\"Support Force\"", out stored_Result))
                                {
                                    double[] resultValue = stored_Result.ResultValue;

                                    if (resultValue.Length == 3)
                                    {
                                        supportForceVector = new Vector3d(resultValue[0], resultValue[1], resultValue[2]);
                                        SFVectorList.Add(supportForceVector);

                                        if (isDeformed)
                                        {
                                            // On the deformed face, Position[0] and Position[1]
                                            // are taken as the u and v indices into the NURBS
                                            // control net.
                                            ControlPoint cPt = deformedBrep.Faces[0].UnderlyingSurface().ToNurbsSurface().Points.GetControlPoint(CP.Position[0], CP.Position[1]);
                                            SFLocList.Add(cPt.Location);
                                            SFLocationList.Add(cPt.Location);
                                        }
                                        else
                                        {
                                            SFLocList.Add(CP.Location);
                                            SFLocationList.Add(CP.Location);
                                        }

                                        SFList.Add(supportForceVector * scaleFactor);

                                    }
                                }
                            }
                        }
                        foreach (int key in element2DFace.GPts.Keys)
                        {
                            GP GP = element2DFace.GPts[key];
                            if (GP.isSupport && GP.GP_Results != null)
                            {
                                // Try to take the Result Dictionary from database.
                                ResultDictionary resultDict;
                                if (!GP.GP_Results.TryGetValue(LC, out resultDict))
                                {
                                    throw new Exception(" LoadCase " + LC + " is not part of the DataBase!");
                                }

                                Vector3d supportForceVector;

                                // Get single result variable value.
                                Result stored_Result;
                                if (resultDict.Results_ofLoadCase.TryGetValue("\"Support Force\"", out stored_Result))
                                {
                                    double[] resultValue = stored_Result.ResultValue;

                                    if (resultValue.Length == 3)
                                    {
                                        supportForceVector = new Vector3d(resultValue[0], resultValue[1], resultValue[2]);
                                        SFVectorList.Add(supportForceVector);
                                        // In the reference state the surface comes from
                                        // element2DFace.Geometry, not from RefinedGeometry; in the
                                        // deformed state it is replaced by the face chosen above.
                                        Surface surface = (element2DFace.Geometry as BrepFace).UnderlyingSurface();
                                        if (AM.IsDeformed)
                                            surface = deformedBrep.Faces[0].UnderlyingSurface();
                                        // Location X and Y are evaluated as u and v surface
                                        // parameters.
                                        SFLocList.Add(surface.PointAt(GP.getLocation().X, GP.getLocation().Y));
                                        SFList.Add(supportForceVector * scaleFactor);
                                        SFLocationList.Add(surface.PointAt(GP.getLocation().X, GP.getLocation().Y));
                                    }
                                }
                            }
                        }

                        // With a single face its results become the element's branch right away,
                        // as copies, and the working lists are cleared.
                        if (element2D.FaceElementList.Count == 1)
                        {
                            CollectedVectors.Add(new List<Vector3d>(SFVectorList));
                            CollectedLocations.Add(new List<Point3d>(SFLocationList));
                            SFVectorList.Clear();
                            SFLocationList.Clear();
                        }
                    }
                    // With several faces, results of all faces pile up in the same lists and form
                    // one branch for the element. An element with no faces adds no branch.
                    if (element2D.FaceElementList.Count > 1)
                    {
                        CollectedVectors.Add(SFVectorList);
                        CollectedLocations.Add(SFLocationList);
                    }
                }
            }

            // Branch b pairs CollectedVectors[b] with CollectedLocations[b]; both lists get one
            // entry per element, so their counts match.
            var normals_by_branch = new DataTree<Vector3d>();
            var pnormals_by_branch = new DataTree<Point3d>();
            int b = 0;
            foreach (var list in CollectedVectors)
            {

                GH_Path branch = new GH_Path(b);

                normals_by_branch.AddRange(list, branch);
                pnormals_by_branch.AddRange(CollectedLocations[b], branch);
                b++;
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
                return Resources.wt;
            }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.tertiary; }
        }
        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("31d5a4af-0e74-49e2-814e-13c4ce49be8d"); }
        }

        /// <summary>
        /// Draws the Objects in the RhinoWindow/Scene
        /// </summary>
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            // Nothing is drawn while the preview is switched off or the component is disabled.
            if (this.Hidden) { return; }
            if (this.Locked) { return; }

            // Fixed at 1, so vector components go to the visualizer as stored; scaling was already
            // done in SolveInstance.
            int forceScale = 1;


            int i = 0;
            foreach (Point3d pt in SFLocList)
            {
                // Indexing SFList by the position in SFLocList relies on the two lists staying
                // parallel.
                Vector3d V = SFList[i];
                m_visualizer.drawPointSupportForce(args, pt, V.X * forceScale, V.Y * forceScale, V.Z * forceScale, m_screenSize);

                i++;

            }


        }
        /// <summary>
        /// Takes the new pixel size from a digit scroller and redraws the active document's views
        /// so the arrows update at once.
        /// </summary>
        private void OnScreenSizeChanged(object sender, GH_DigitScrollerEventArgs e)
        {
            Control control = (Control)sender;

            this.m_screenSize = Convert.ToDouble(e.Value);

            RhinoDoc.ActiveDoc.Views.Redraw();
        }
        protected override void BeforeSolveInstance()
        {
            // Acts only when input 1 has exactly one source and that source is a value list.
            if (Params.Input[1].SourceCount > 0 && Params.Input[1].SourceCount == 1 && Params.Input[1].Sources[0] is GH_ValueList)
            {
                GH_ValueList newList = Params.Input[1].Sources[0] as GH_ValueList;
                newList.ListMode = GH_ValueListMode.DropDown;


                // The list is rewritten only when its first two entries are not Force and Moment,
                // so an already set up list, and the user's current pick in it, are left as they
                // are.
                if (newList.ListItems.Count < 2 || newList.ListItems[0].Name != "Force" || newList.ListItems[1].Name != "Moment")
                {
                    newList.ListItems.Clear();
                    newList.ListItems.Add(new GH_ValueListItem("Force", "1"));
                    newList.ListItems.Add(new GH_ValueListItem("Moment", "2"));

                    // Expiring the value list is scheduled for a later solution instead of being
                    // done during the current one, so its new value reaches this component on the
                    // next run.
                    OnPingDocument()?.ScheduleSolution(1, d => newList.ExpireSolution(false));
                }
            }
        }
    }
}
