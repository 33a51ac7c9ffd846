/*
 * Grasshopper component that draws contour lines of a 2D element result on the element faces.
 * SolveInstance reads one value per Gauss point for the chosen result type and load case. It lifts
 * each point to a height based on its value, triangulates each face's points in plan, then cuts
 * that height mesh with horizontal planes at the requested levels and maps the cuts back onto the
 * face surface. Meshes, scales, offsets and curves are kept in fields, so a later solve with the
 * same type and load case can reuse the meshes and only re-cut them. DrawViewportMeshes colours
 * each level from the selected gradient preset and can label it, and BeforeSolveInstance fills a
 * connected value list with the result names.
 */
namespace Quarelin.Postprocessing.GUI
{
    using Grasshopper;
    using Grasshopper.Kernel;
    using Grasshopper.Kernel.Geometry;
    using Grasshopper.Kernel.Geometry.Delaunay;
    using Grasshopper.Kernel.Data;
    using Grasshopper.Kernel.Special;
    using Grasshopper.Kernel.Types;
    using Grasshopper.GUI;
    using Grasshopper.GUI.Gradient;
    using GH_IO.Serialization;

    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using Rhino;
    using Rhino.Geometry;
    using Rhino.Geometry.Intersect;
    using Rhino.Display;

    using Quarelin.Properties;
    using Quarelin.StructuralElements;


    public class GHSurfaceIsolines : GH_Component
    {

        /// <summary>
        /// One Delaunay height mesh per face, in the same order as m_breps, m_scales and
        /// m_minResults; the isoline loop indexes all four with the same i.
        /// </summary>
        List<Mesh> m_meshcomp = new List<Mesh>();
        /// <summary>
        /// Isoline curves keyed by path {face index, level index}; DrawViewportMeshes reads them
        /// back with the same two-part path.
        /// </summary>
        DataTree<Curve> m_comp = new DataTree<Curve>();
        /// <summary>
        /// The sorted levels used for the last solve; they are compared with new levels to decide
        /// whether curves must be recomputed.
        /// </summary>
        List<double> m_levels = new List<double>();
        List<Mesh> m_domeshes = new List<Mesh>();
        bool m_previewResultCrv;
        /// <summary>
        /// True means the Gauss-point meshes are rebuilt on the next solve. It is cleared at the
        /// start of SolveInstance when type and load case match the stored ones, and set back to
        /// true at the end of every full solve.
        /// </summary>
        bool m_outOfDate = true;
        /// <summary>
        /// Per-face result values from the last rebuild, copied into resultstemp at the start of
        /// each solve so they survive when the rebuild is skipped.
        /// </summary>
        private List<List<double>> m_results = new List<List<double>>();
        private List<Brep> m_breps = new List<Brep>();
        /// <summary>
        /// Per-face height scale and per-face minimum result; a level L lies at height (L - min) *
        /// scale on that face's mesh.
        /// </summary>
        private List<double> m_scales = new List<double>();
        private List<double> m_minResults = new List<double>();

        // Saving
        public StructuralModel StoreModel;
        public int StoreLC;
        public int StoreType;
        bool m_previewResultCrv_cache;
        /// <summary>
        /// Set when levels or gradient changed, so the curves and legend are regenerated even if
        /// the meshes are reused.
        /// </summary>
        bool m_needUpdate = true;
        public List<GH_Colour> StoreLegendCol;
        public List<GH_String> StoreLegendTag;

        /// <summary>
        /// Names shown in the connected value list; each name's position plus one is the integer
        /// Type value the component receives.
        /// </summary>
        List<String> CaseString = new List<String> {"X Displacement", "Y Displacement", "Z Displacement",
            "Displacement Length", "P_N1", "P_N2", "N1", "N2", "N12", "P_M1 (Shell)", "P_M2 (Shell)", "M1 (Shell)",
            "M2 (Shell)", "M12 (Shell)", "von_Mises (Shell)"};
        /// <summary>
        /// Indexed by type - 1 and passed to getGPResult as the name of the stored result to read.
        /// </summary>
        List<String> TypeString = new List<String> {"\"Gauss Point Displacement\"", "\"Gauss Point Displacement\"", "\"Gauss Point Displacement\"",
            "\"Gauss Point Displacement\"", "\"Principal normal force 1\"", "\"Principal normal force 2\"", "\"Force 1\"", "\"Force 2\"",
            "\"Force 12\"", "\"Principal moment 1\"", "\"Principal moment 2\"", "\"Moment 1\"", "\"Moment 2\"", "\"Moment 12\"",
            "\"von Mises Top\"","\"Force 1 Prestress\"", "\"Force 2 Prestress\"", "\"Force 12 Prestress\""};

        /// <summary>
        /// Toggled by the "Show Level Numbers" menu item and saved under "ShowLevelNumbers".
        /// </summary>
        bool m_previewLegendText;
        /// <summary>
        /// Index into GradientPresets; it is persisted so Read can restore the same gradient.
        /// </summary>
        private int m_gradientIndex;
        protected Grasshopper.GUI.Gradient.GH_Gradient Gradient;
        protected List<Grasshopper.GUI.Gradient.GH_Gradient> GradientPresets;

        public GHSurfaceIsolines() : base("2D Element Result Isolines", "2DResIso", "Display of 2D Element Results with Isolines", "Quarelin", "Results"){
            // the preset list comes with a few that we don't want.
            this.GradientPresets = Grasshopper.Kernel.Special.GH_GradientControl.GradientPresets;
            // Removals run from the highest index down, so each removal does not shift the
            // positions of the entries still to be removed.
            this.GradientPresets.RemoveAt(7);
            this.GradientPresets.RemoveAt(2);
            this.GradientPresets.RemoveAt(0);

   
            // add a new blue, green red gradient preset
            var stops = new List<double> { 0.0, 0.25, 0.5, 0.75, 1.0 };
            var colours = new List<System.Drawing.Color> { System.Drawing.Color.Blue, System.Drawing.Color.Cyan, System.Drawing.Color.Lime, System.Drawing.Color.Yellow, System.Drawing.Color.Red };
            // Stops and colours pair up by position: 0.0 blue, 0.25 cyan, 0.5 lime, 0.75 yellow,
            // 1.0 red.
            this.GradientPresets.Add(new GH_Gradient(stops, colours));

            // Default preset index; Read replaces it when a saved "GradientIndex" exists.
            this.m_gradientIndex = 2;
            this.Gradient = GradientPresets[this.m_gradientIndex];


        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
            {
            // Generic input; SolveInstance reads it as a StructuralModel.
            pManager.AddGenericParameter("Model", "M", "Result Model", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Type", "T", "To Select Type of Result add ValueList Component", GH_ParamAccess.item);
            pManager.AddIntegerParameter("LC", "LC", "LC", GH_ParamAccess.item);
            // Optional load case; when it is not connected, SolveInstance uses the model's last
            // load case with results.
            pManager[2].Optional = true;
            pManager.AddNumberParameter("Levels", "L", "Levels for isolines", GH_ParamAccess.list);
            // Optional levels; when none are given, ten levels are generated from the result
            // range.
            pManager[3].Optional = true;

        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // Tree output so each face and level pair has its own branch.
            pManager.AddCurveParameter("Isolines", "I", "Isolines", GH_ParamAccess.tree);
            pManager.AddNumberParameter("Levels", "L", "Levels", GH_ParamAccess.list);
            pManager.AddColourParameter("Legend C", "C", "Legend C", GH_ParamAccess.list);
            pManager.AddTextParameter("Legend T", "T", "Legend T", GH_ParamAccess.list);


        }


        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The preview flag starts false and is set only once results have been found, so a
            // solve that returns early draws nothing from this solve's flag.
            m_previewResultCrv = false;
            StructuralModel model = null;
            int type = 0;
            int lc = 0;
            List<double> levels = new List<double>();
            if (!DA.GetData(0, ref model)) { return; }
            if (!DA.GetData(1, ref type)) { return; }
            if (!DA.GetData(2, ref lc))
            {
                // Falls back to the model's last load case with results when LC is not connected.
                lc = model.LastLoadCaseWResults;
            }
            DA.GetDataList(3, levels);
            // Sorting ensures levels[0] is the lowest and the last entry the highest, which the
            // legend scaling and drawing rely on.
            levels.Sort();
            // When type and load case match the stored ones and the model reports no update, the
            // meshes from the last solve are reused and only the isolines may be rebuilt.
            if ((StoreType == type) && (lc == StoreLC) && (!model.isUpdated)) { m_outOfDate = false; }
            double scale = 1.0;
            // check if model has changed
            if (!model.isUpdated && type == StoreType && lc == StoreLC
                && StoreModel != null && !model.DefGeoChanged && m_outOfDate && !m_needUpdate)
            {
                DA.SetDataTree(0, m_comp);
                DA.SetDataList(1, m_levels);
                m_previewResultCrv = m_previewResultCrv_cache;
                m_outOfDate = true;
                m_needUpdate = false;
                return;
            }

            // Without loaded results there is nothing to sample, so the solve stops with a
            // warning.
            if (!model.ResultsLoaded)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No Results for Model provided. Please run Simulation first!");
                return;
            }

            // Only a warning; the solve continues with whatever results are loaded.
            if (!model.IsSolved)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "AnalysisModel Input has changed, but Analysis has not been updated!");
            }

            // Zero counts for both stress and Gauss-point displacement output mean no Gauss-point
            // data was written, so the solve stops.
            if (model.Output.stress == 0 && model.Output.gauss_point_disp == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No GP Result are stored in DataBase to display");
                return;
            }
            if (type > 4 && type <= 22)
            {
                // checkResult only adds an error message when stresses are missing; it does not
                // stop this method.
                checkResult(model.Output.stress);
            }
            // Types 1 to 4 are displacement results and need the Gauss-point displacement output.
            if (type > 0 && type <= 4 && model.Output.gauss_point_disp == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No GP Displacement Results are stored in DataBase to display");
                return;
            }



            // Working copies of the stored state; when the rebuild below is skipped they carry the
            // previous meshes' data into the isoline step, and at the end they replace the fields.
            var resultstemp = new List<List<double>>(this.m_results);
            var brepstemp = new List<Brep>(this.m_breps);
            var scalestemp = new List<double>(this.m_scales);
            var mintemp = new List<double>(this.m_minResults);
            var comptemp = new DataTree<Curve>(this.m_comp);

            if (m_outOfDate)
            {
                this.m_meshcomp.Clear();
                string check = "";
                int valuePos = 0;

                // Type is 1-based, matching the value list items "1" to "15", so type - 1 indexes
                // TypeString.
                check = TypeString[type - 1];
                if (type == 1)
                {
                    // Types 1 to 3 read component 0, 1 or 2 of the displacement vector; type 4
                    // uses all three for the length; stress types read component 0.
                    valuePos = 0;

                }
                else if (type == 2)
                {
                    valuePos = 1;
                }
                else if (type == 3)
                {
                    valuePos = 2;
                }
                if (type > 4)
                {
                    checkResult(model.Output.stress);
                    valuePos = 0;
                }
                DataTree<Point3d> trPointList = new DataTree<Point3d>();
                DataTree<double> trPointForceList = new DataTree<double>();
                var pointlists = new List<List<Point3d>>();

                // new data
                brepstemp.Clear();
                resultstemp.Clear();
                scalestemp.Clear();
                mintemp.Clear();

                // Runs before sampling so that points sharing a location do not reach the
                // triangulation.
                model.RemoveGPwithSameLocation();

                foreach (StructuralElement el in model.StructElements)
                {
                    try
                    {

                        // Only 2D elements have faces and Gauss points to contour; other elements
                        // are skipped.
                        if (el is StructuralElement2D)
                        {
                            StructuralElement2D bElement2D = el as StructuralElement2D;
                            // Deformed models collect faces of the deformed brep, or each face
                            // element's own deformed geometry when the element has none.
                            if (model.IsDeformed)
                            {
                                if ((bElement2D.DeformedGeometry) != null)
                                {
                                    // Each brep face is duplicated on its own, so every entry of
                                    // brepstemp has a single face whose Surfaces[0] is used for
                                    // pushing curves.
                                    foreach (BrepFace brep_face in ((bElement2D.DeformedGeometry) as Brep).Faces)
                                    {
                                        brepstemp.Add(brep_face.DuplicateFace(false));
                                    }
                                }
                                else
                                {
                                    foreach (StructuralElement2DFace face in bElement2D.FaceElementList)
                                    {
                                        brepstemp.Add(face.DeformedGeometry as Brep);
                                    }
                                }
                            }
                            else
                            {
                                foreach (BrepFace brep_face in ((bElement2D.Geometry) as Brep).Faces)
                                {
                                    brepstemp.Add(brep_face.DuplicateFace(false));
                                }
                            }
                            // Builds one point list, result list and mesh per face element, so
                            // these lists stay in step with each other.
                            foreach (StructuralElement2DFace fc in bElement2D.FaceElementList)
                            {
                                List<Point3d> gplist = new List<Point3d>();
                                List<double> resultList = new List<double>();
                                // Start values act as sentinels that the first accepted point
                                // replaces when computing the face's plan extent.
                                double minX = 1e7;
                                double minY = 1e7;
                                double maxX = -1e7;
                                double maxY = -1e7;
                                foreach (int gp in fc.GPts.Keys)
                                {
                                    bool addPt = true;
                                    GP gpclass = fc.GPts[gp];
                                    // Support points are skipped entirely, so they add neither a
                                    // result nor a location.
                                    if (!(gpclass.isSupport))
                                    {
                                        if (type != 4)
                                        {
                                            // A null result means this point has no stored value
                                            // for this load case; the point is then left out so
                                            // gplist and resultList keep the same length and
                                            // order.
                                            double[] res = gpclass.getGPResult(lc, check, false);
                                            if (res != null)
                                            {
                                                resultList.Add(res[valuePos]);
                                            }
                                            else
                                            {
                                                addPt = false;
                                            }
                                            
                                        }
                                        else
                                        {
                                            double[] ResX = gpclass.getGPResult(lc, check, false);

                                            if (ResX != null)
                                            {
                                                double x = ResX[0];
                                                double y = ResX[1];
                                                double z = ResX[2];
                                                // Type 4 takes the length of the displacement
                                                // vector, for example (3, 4, 0) gives 5.
                                                resultList.Add(Math.Sqrt((double)x * x + y * y + z * z));
                                            }
                                            else
                                            {
                                                addPt = false;
                                            }

                                        }
                                        // The location is added only together with a result, which
                                        // keeps gplist[j] matched to resultList[j] for the height
                                        // mapping below.
                                        if (addPt)
                                        {
                                            gplist.Add(gpclass.getLocation());
                                            double xcoord = gpclass.getLocation().X;
                                            double ycoord = gpclass.getLocation().Y;
                                            if (xcoord < minX) { minX = xcoord; }
                                            if (xcoord > maxX) { maxX = xcoord; }
                                            if (ycoord < minY) { minY = ycoord; }
                                            if (ycoord > maxY) { maxY = ycoord; }
                                        }
                                        
                                    }
                                }

                                // Defaults used for a face with no results: scale 1 and offset 0,
                                // so the lists still get one entry for that face.
                                double scaleResult = 1.0;
                                double minRes = 0.0;
                                if (resultList.Count > 0)
                                {
                                    // scale results list between min and max
                                    minRes = resultList.Min();
                                    // Spread of this face's results; it is compared with the
                                    // face's plan size to pick a height scale.
                                    double ResListLength = resultList.Max() - minRes;
                                   
                                    double deltaX = maxX - minX;
                                    double deltaY = maxY - minY;

                                    // A spread below ten times the model tolerance is scaled up so
                                    // the height mesh is not flat within tolerance.
                                    if (ResListLength < (RhinoDoc.ActiveDoc.ModelAbsoluteTolerance * 10))
                                    {
                                        String ResNumberString = ResListLength.ToString("0.0E00");
                                        int posRes = ResNumberString.LastIndexOf('E');
                                        // The exponent of the scientific string gives the spread's
                                        // power of ten, for example 2500 formats as "2.5E03" and
                                        // yields 3.
                                        int invExpRes = Convert.ToInt32(ResNumberString.Substring(posRes + 1));

                                        String XMod = Math.Max(deltaX, deltaY).ToString("0.0E00");
                                        int posX = XMod.LastIndexOf('E');
                                        int invExpX = Convert.ToInt32(XMod.Substring(posRes + 1));

                                        // The scale is ten to the difference of the exponents,
                                        // which brings the height span to the same order as the
                                        // plan size.
                                        scaleResult = Math.Pow(10, (invExpX - invExpRes));

                                    }
                                    else if (ResListLength > (Math.Max(deltaX, deltaY)))
                                    {
                                        String ResNumberString = ResListLength.ToString("0.0E00");
                                        int posRes = ResNumberString.LastIndexOf('E');
                                        int invExpRes = Convert.ToInt32(ResNumberString.Substring(posRes + 1));

                                        String XMod = Math.Max(deltaX, deltaY).ToString("0.0E00");
                                        int posX = XMod.LastIndexOf('E');
                                        int invExpX = Convert.ToInt32(XMod.Substring(posRes + 1));

                                        scaleResult = Math.Pow(10, (invExpX - invExpRes));
                                    }
                                }
                                // One entry per face in every list, even for faces without
                                // results, keeps the lists index-aligned with m_meshcomp.
                                mintemp.Add(minRes);
                                scalestemp.Add(scaleResult);
                                resultstemp.Add(resultList);
                                pointlists.Add(gplist);

                                int cloudCount = gplist.Count;
                                Mesh meshi = new Mesh();
                                if (resultList.Count > 0)
                                {

                                    var pts = new List<Point3d>();
                                    for (int j = 0; j < gplist.Count; j++)
                                    {
                                        // Height is the result shifted by the face minimum and
                                        // scaled, so the lowest value sits at z = 0.
                                        pts.Add(new Point3d(gplist[j].X, gplist[j].Y, (resultList[j] - minRes) * scaleResult));
                                    }

                                    // delauny mesh

                                    var nodes = new Node2List();
                                    // Triangulation uses only X and Y, so the mesh is a height
                                    // field over the plan positions.
                                    for (int i = 0; i < pts.Count; i++)
                                    {
                                        Node2 node = new Node2(pts[i].X, pts[i].Y);
                                        nodes.Append(node);
                                    }

                                    Solver.Solve_Connectivity(nodes, 10.0, true);
                                    // Face corners A, B and C are node indices, which match the
                                    // order of pts, so they index the vertices added below.
                                    var faces = Solver.Solve_Faces(nodes, 0);


                                    var m_faces = new List<MeshFace>();

                                    foreach (Face face in faces)
                                    {
                                        m_faces.Add(new MeshFace(face.A, face.B, face.C));
                                    }
                                    //add everything to mesh

                                    meshi.Vertices.AddVertices(pts);
                                    meshi.Faces.AddFaces(m_faces);


                                }
                                // A face without results still gets an empty mesh, which keeps
                                // m_meshcomp aligned with the other per-face lists.
                                this.m_meshcomp.Add(meshi);

                            }

                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure on an element ends the whole solve with a warning. By then
                        // m_meshcomp has already been cleared and partly refilled, and no outputs
                        // are set.
                        if (null != e.Message)
                        {
                            m_previewResultCrv = false;
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, e.Message);
                            return;
                        }
                    }
                }
                // At least one face's result list must exist, otherwise the solve stops with an
                // error.
                if (resultstemp.Count > 0)
                {
                    m_previewResultCrv = true;
                }
                else
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Empty GP Result list!");
                    return;
                }
                if (brepstemp.Count == 0 || pointlists.Count == 0 || resultstemp.Count == 0)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Could not get Results!");
                    return;
                }
            }
            // With no level input, ten levels are generated across the combined result range of
            // all faces.
            if (levels.Count == 0)
            {
                double minRes;
                double maxRes;
                List<double> listOfResults = new List<double>();
                foreach (List<double> listRes in resultstemp)
                {
                    listOfResults.AddRange(listRes);
                }
                if (listOfResults.Count != 0)
                {
                    listOfResults.Sort();
                    // After sorting, First is never greater than Last, so both branches end with
                    // the smallest value in minRes and the largest in maxRes.
                    if (listOfResults.First() < listOfResults.Last())
                    {
                        minRes = listOfResults.First();
                        maxRes = listOfResults.Last();
                    }
                    else
                    {
                        maxRes = listOfResults.First();
                        minRes = listOfResults.Last();
                    }
                    
                }
                else
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No GP Results are stored in DataBase to display");
                    maxRes = 0;
                    minRes = 0;
                    
                }

                double deltaLegend = maxRes - minRes;
                // Ten steps over 98 percent of the range, starting 1 percent above the minimum.
                // For example, min 0 and max 100 give step 9.8 and levels 1, 10.8, 20.6 and so on
                // up to 89.2.
                double steps = deltaLegend * (1 - 0.01* 2.0) / 10 * scale;
                levels.Add(minRes * scale + deltaLegend * 0.01);
                for (int i = 0; i < 9; i++)
                {
                    levels.Add(levels[i] + steps);
                }

            }
            // check if m_Levels has changed
            if (!m_outOfDate && !m_needUpdate)
            {
                if (levels.Count == m_levels.Count)
                {
                    for (int i = 0; i < levels.Count; i++)
                    {
                        // Levels are treated as equal within 1e-12; one differing level is enough
                        // to force an update.
                        if (Math.Abs(levels[i] - m_levels[i]) > 0.000000000001)
                        {
                            m_needUpdate = true;
                            break;
                        }
                        m_needUpdate = false;
                    }
                }
                else
                {
                    m_needUpdate = true;
                }
            }
            else
            {
                m_needUpdate = true;
            }

            m_levels = levels;
            


            GH_Gradient gradient = this.Gradient;
            // Without an update, the stored legend lists are output again unchanged.
            List<GH_Colour> legendC = StoreLegendCol;
            List<GH_String> legendT = StoreLegendTag;

            if (m_needUpdate)
            {
                comptemp.Clear();
                // Relies on brepstemp having the same count and order as m_meshcomp, mintemp and
                // scalestemp, since all four are indexed by i.
                for(int i = 0; i < brepstemp.Count; i++)
                {
                    List<List<Curve>> crvsList = new List<List<Curve>>();
                    int levelCounter = 0;
                    foreach (double level in levels)
                    {
                        // The cutting plane is placed at the level's height on this face's mesh,
                        // using the same offset and scale as the vertices. For example, level 45
                        // with minimum 20 and scale 0.01 gives z = 0.25.
                        Polyline[] plines = Intersection.MeshPlane(m_meshcomp[i], new Plane(new Point3d(0, 0, (level - mintemp[i]) * scalestemp[i]), new Vector3d(0, 0, 1)));
                        // normalize and convert to polylinecurves
                        var resultList = new List<Curve>();
                        if (plines != null)
                        {
                            for (int j = 0; j < plines.Length; j++)
                            {
                                PolylineCurve pc = plines[j].ToPolylineCurve();
                                // Flattening drops the height so only the plan coordinates remain.
                                pc.ChangeDimension(2);
                                // Surface.Pushup treats the flattened curve's X and Y as the face
                                // surface's u and v parameters and returns the matching 3D curve
                                // on that surface.
                                Curve projCrv = brepstemp[i].Surfaces[0].Pushup(pc, 0.0001);
                                resultList.Add(projCrv);
                            }
                            
                        }
                        crvsList.Add(resultList);
                        // The path {face index, level index} is the key DrawViewportMeshes uses to
                        // find the curves of each face and level.
                        var pth0 = new GH_Path(new int[] {i,levelCounter});
                        comptemp.AddRange(resultList, pth0);
                        levelCounter = levelCounter + 1;
                    }
  
                }

                legendC = new List<GH_Colour>();
                legendT = new List<GH_String>();
                // Legend colours are normalized over the sorted levels, so the first level maps to
                // 0 and the last to 1. Equal first and last levels map every level to 0.
                double minLevel = levels[0];
                double maxLevel = levels[levels.Count - 1];
                for (int j = 0; j < levels.Count; j++)
                {
                    double level = levels[j];
                    double val;
                    if (maxLevel - minLevel != 0)
                    {
                        // For example, levels 1 to 89.2 put level 45.1 at 44.1 / 88.2 = 0.5, the
                        // middle of the gradient.
                        val = (level - minLevel) / (maxLevel - minLevel);
                    }
                    else
                    {
                        val = 0.0;
                    }
                    

                    // set them to the valueList output

                    legendC.Add(new GH_Colour(gradient.ColourAt(val)));
                    legendT.Add(new GH_String(level.ToString()));

                    
                }
            }//m_needUpdate
            if (resultstemp.Count != 0)
            {
                m_previewResultCrv = true;
            }

            // The stored duplicate has its change flags cleared, so the next solve's comparison at
            // the top sees an unchanged model unless the input flags it again.
            model.DefGeoChanged = false;
            this.StoreModel = model.Duplicate();
            this.StoreModel.isUpdated = false;
            this.StoreModel.DefGeoChanged = false;
            StoreType = type;
            StoreLC = lc;
            m_domeshes = m_meshcomp;
            m_previewResultCrv_cache = m_previewResultCrv;
            m_breps = brepstemp;
            m_results = resultstemp;
            m_scales = scalestemp;
            m_minResults = mintemp;
            StoreLegendCol = legendC;
            StoreLegendTag = legendT;
            m_comp = comptemp;
            // Reset so the next solve rebuilds the meshes unless the type and load case check at
            // its start clears this flag.
            m_outOfDate = true;
            m_needUpdate = false;

            DA.SetDataTree(0, m_comp);
            DA.SetDataList(1, m_levels);
            DA.SetDataList(2, StoreLegendCol);
            DA.SetDataList(3, StoreLegendTag);

        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                //Return a 24x24 pixel bitmap to represent this GHComponent.
                return Resources.vg;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("9BBB8AB1-70B5-4313-AFCB-36ED371F1A70"); }
        }

        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            if (Hidden) return;
            if (Locked) return;
            // Nothing is drawn until a solve has produced levels and curves.
            if (m_levels.Count == 0) return;
            if ((m_comp.BranchCount == 0)) return;
            
            base.DrawViewportMeshes(args);

            // draw isolines
            double minlvl = m_levels[0];
            double maxlvl = m_levels[m_levels.Count - 1];
            double factor = 0.0;
            // Equal lowest and highest levels leave factor at 0, so every level gets the
            // gradient's start colour.
            if (Math.Abs(maxlvl - minlvl) > 0.0000000000001)
            {
                factor = 1.0 / (maxlvl - minlvl);
            }
            
            for (int i = 0; i < m_levels.Count; i++)
            {
                double val = (m_levels[i] - minlvl) * factor;
                Color col = Gradient.ColourAt(val);
                for(int j = 0; j < m_breps.Count; j++)
                {
                    // Branch {j, i} holds face j's curves for level i, the same path used when the
                    // curves were added.
                    foreach (Curve crv in m_comp.Branch(new int[] {j, i}))
                    {
                        args.Display.DrawCurve(crv, col);
                    }
                }

                
            }


            if (m_previewLegendText)
            {
                Plane plane;
                // The far frustum plane gives a text orientation facing the view; only its origin
                // is moved to each curve's midpoint.
                args.Viewport.GetFrustumFarPlane(out plane);
                for (int i = 0; i < m_levels.Count; i++)
                    {
                    double val = (m_levels[i] - minlvl) * factor;
                    Color col = Gradient.ColourAt(val);
                    for (int j = 0; j < m_breps.Count; j++)
                    {
                        foreach (Curve crv in m_comp.Branch(new int[] { j, i }))
                        {
                            string txt = m_levels[i].ToString();
                            var height = 10.0;

                            Point3d pt = crv.PointAtNormalizedLength(0.5);
                            plane.Origin = pt;
                            double scaleFactor;
                            args.Viewport.GetWorldToScreenScale(pt, out scaleFactor);
                            // Dividing by the world-to-screen scale keeps the labels about 10
                            // screen units tall at any zoom.
                            height /= scaleFactor;
                            var text = new Rhino.Display.Text3d(txt, plane, height);
                            args.Display.Draw3dText(text, col);
                            text.Dispose();
                        }
                    }

                }
            }
        }

        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            // The check mark shows the current label state; clicking calls ShowLevelNumbers.
            Menu_AppendItem(menu, "Show Level Numbers", ShowLevelNumbers, true, m_previewLegendText);
            
            var gradientStyle = Menu_AppendItem(menu, "Gradient Style");
            if(gradientStyle.DropDown is ToolStripDropDownMenu)
            {
                (gradientStyle.DropDown as ToolStripDropDownMenu).ShowImageMargin = false;
            }
            
            // Each preset becomes a menu item whose Index is the preset position, which
            // SelectGradient stores as m_gradientIndex.
            for(int i = 0; i <= this.GradientPresets.Count - 1; i++)
            {
                var gi = new GH_GradientMenuItem();
                gi.DisplayStyle = ToolStripItemDisplayStyle.None;
                gi.Text = "GRADIENT PRESET";
                gi.Margin = new Padding(1);

                gi.Gradient = GradientPresets[i];
                gi.Index = i;
                gi.MouseDown += SelectGradient;

                gradientStyle.DropDownItems.Add(gi);

            }
        }



        private void ShowLevelNumbers(Object sender, EventArgs e)
        {
            m_previewLegendText = !m_previewLegendText;
            // The solution is expired so the viewport redraws with or without labels.
            this.ExpireSolution(true);
        }

        private void SelectGradient(Object sender, MouseEventArgs e)
        {
            var gi = (GH_GradientMenuItem)sender;
            this.RecordUndoEvent("Set Gradient");
            this.Gradient = gi.Gradient;
            this.m_gradientIndex = gi.Index;
            // A gradient change forces the legend colours to be recomputed even when levels and
            // meshes are unchanged.
            this.m_needUpdate = true;
            this.ExpireSolution(true);


        }



        private void checkResult(int check)
        {
            // Only reports the missing stresses; the caller is not told and continues.
            if (check == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Stresses were not written. Change the output settings of the analysis and run it again!");
                return;
            }
        }


        protected override void AfterSolveInstance()
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override void BeforeSolveInstance()
        {
            // Only acts when exactly one source is connected to Type and that source is a value
            // list.
            if ((this.Params.Input[1].SourceCount > 0))
            {
                if (this.Params.Input[1].SourceCount == 1)
                {
                    if (this.Params.Input[1].Sources[0] is GH_ValueList)
                    {
                        GH_ValueList valuesLists = this.Params.Input[1].Sources[0] as GH_ValueList;
                        valuesLists.ListMode = GH_ValueListMode.DropDown;
                        // A count mismatch is handled first, which also keeps the name check below
                        // from indexing past the end of the list.
                        if (valuesLists.ListItems.Count != CaseString.Count)
                        {
                            valuesLists.ListItems.Clear();
                            for (int i = 0; i < CaseString.Count; i++)
                            {
                                // Item values are 1-based, so the selected name's position plus
                                // one reaches SolveInstance as the type.
                                valuesLists.ListItems.Add(new GH_ValueListItem(CaseString[i], (i + 1).ToString()));
                            }
                            // The list is expired so it sends its rebuilt selection downstream,
                            // and this pass returns without checking the names.
                            valuesLists.ExpireSolution(true);
                            return;
                        }
                        bool modify = true;
                        for (int i = 0; i < CaseString.Count; i++)
                        {
                            // Any name differing from CaseString marks the list for rebuilding.
                            if (valuesLists.ListItems[i].Name != CaseString[i])
                            {
                                modify = false;
                                break;
                            }
                        }
                        if (!modify)
                        {
                            valuesLists.ListItems.Clear();
                            for (int i = 0; i < CaseString.Count; i++)
                            {
                                valuesLists.ListItems.Add(new GH_ValueListItem(CaseString[i], (i + 1).ToString()));
                            }
                            valuesLists.ExpireSolution(true);
                            return;
                        }
                    }
                }
            }
        }

        public override bool Read(GH_IReader reader)
        {
            if (reader.ItemExists("ShowLevelNumbers"))
            {
                this.m_previewLegendText = reader.GetBoolean("ShowLevelNumbers");
            }
            if (reader.ItemExists("GradientIndex"))
            {
                this.m_gradientIndex = reader.GetInt32("GradientIndex");
            }
            // The gradient is re-resolved from the index even when no saved index exists, so it
            // falls back to the constructor's default preset.
            this.Gradient = GradientPresets[m_gradientIndex];
            return base.Read(reader);
        }
        public override bool Write(GH_IWriter writer)
        {

            // The keys written here are the same ones Read checks for, so a saved document
            // restores the label toggle and the gradient choice.
            writer.SetInt32("GradientIndex", this.m_gradientIndex);
            writer.SetBoolean("ShowLevelNumbers", this.m_previewLegendText);
            return base.Write(writer);
        }


    }

}
