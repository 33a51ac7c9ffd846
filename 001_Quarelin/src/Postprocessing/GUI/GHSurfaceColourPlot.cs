/*
 * Plots Gauss point results of the 2D elements of a structural model as vertex-coloured meshes,
 * and outputs the meshes, the value domain and ten legend colours with their labels. SolveInstance
 * meshes each element face, maps every mesh vertex to its nearest Gauss point in surface parameter
 * space, and colours the vertex by that point's value on the chosen gradient. The Store* fields
 * keep the previous run's inputs, meshes, vertex maps and values. When nothing has changed the
 * stored outputs are sent again; resetColourDomain recolours the stored values only; matching
 * geometry lets the meshes be reused. The menu handlers change the gradient or mesh style and
 * expire the solution, BeforeSolveInstance fills a connected value list, and Read/Write persist
 * the gradient index and mesh style.
 */
using System;
using System.Runtime.CompilerServices;

using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing;
using System.Linq;

using Rhino.Geometry;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Grasshopper.GUI;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Parameters;
using GH_IO.Serialization;
using Quarelin.StructuralElements;



namespace Quarelin.Postprocessing.GUI
{
    /// <summary>
    /// Grasshopper component whose fields outlive a single solution, which is what lets
    /// SolveInstance compare the current inputs with the previous run and skip work.
    /// </summary>
    public class GHSurfaceColourPlot : GH_Component
    {
        /// <summary>
        /// Coloured meshes drawn by DrawViewportMeshes and sent to output 1; at the end of a full
        /// run StoreMeshCoarse is set to this same list object.
        /// </summary>
        List<Mesh> VisMeshes = new List<Mesh>();
        /// <summary>
        /// Gates the viewport preview; it is cleared at the start of every solve, so any early
        /// return hides the plot.
        /// </summary>
        private bool ResultOk = false;
        /// <summary>
        /// Snapshot of the last solved model; null until the first complete run, which keeps the
        /// cached paths closed on the first solve.
        /// </summary>
        public StructuralModel StoreModel = null;
        public int StoreLC = 0;
        public int StoreType;
        /// <summary>
        /// Defaults to (0,0) until a run stores a domain; the Domain-change checks in SolveInstance
        /// compare against it with a 1e-8 tolerance.
        /// </summary>
        public Interval StoreMinMax;
        public List<GH_Colour> StoreLegendCol;
        public List<GH_String> StoreLegendTag;

        /// <summary>
        /// Copied back into ResultOk when the cached path returns the stored outputs.
        /// </summary>
        private bool StoreResultOk;

        /// <summary>
        /// When true, SolveInstance skips result extraction and meshing and only recolours
        /// StoreValues with the current domain and gradient; cleared at the end of both the cached
        /// and the full path.
        /// </summary>
        private bool resetColourDomain;
        /// <summary>
        /// The menu handlers keep VisMeshCoarse and VisMeshSmooth opposite; coarse selects
        /// FastRenderMesh and smooth selects QualityRenderMesh with refinement.
        /// </summary>
        public bool VisMeshCoarse;
        public bool VisMeshSmooth;
        /// <summary>
        /// Set by the menu handlers to force remeshing and to bypass both cached paths; cleared
        /// after a full run.
        /// </summary>
        public bool MeshStyleChanged;

        /// <summary>
        /// True when this run's face breps match the stored breps one to one within document
        /// tolerance, allowing the stored meshes and vertex maps to be reused.
        /// </summary>
        private bool isDup;

        protected GH_Gradient Gradient;
        protected List<GH_Gradient> GradientPresets;
        /// <summary>
        /// Index into GradientPresets; saved by Write and restored by Read.
        /// </summary>
        private int gradientIndex;

        List<Mesh> StoreMeshCoarse = new List<Mesh>();
        List<Mesh> StoreMeshSmooth = new List<Mesh>();
        /// <summary>
        /// One list per face: for each mesh vertex, the index of its nearest Gauss point in that
        /// face's point list.
        /// </summary>
        List<List<int>> StoreIndMesh = new List<List<int>>();
        List<List<double>> StoreValues = new List<List<double>>();
        /// <summary>
        /// One list per face: each mesh vertex projected to (u, v, 0) on the face's underlying
        /// surface.
        /// </summary>
        List<List<Point3d>> StoreMeshProj = new List<List<Point3d>>();
        /// <summary>
        /// Gauss point count per face from the last run; a changed count triggers a remap of that
        /// face on the reuse path.
        /// </summary>
        List<int> StoreMeshNum = new List<int>();
        List<Brep> StoreBreps = new List<Brep>();

        /// <summary>
        /// Fifteen names written into a connected value list; item No gets the value No+1, so the
        /// list produces Type values 1 to 15.
        /// </summary>
        private List<string> AvailResult = new List<string>()
        { "X Displacement" ,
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
        /// Result keys indexed by Type-1; the first four share the displacement key and differ only
        /// in which component, or the vector length, is taken. Entries 16 to 18 can only be reached
        /// with a plain integer Type input, because the value list stops at 15.
        /// </summary>
        List<string> StressTypes = new List<string>() {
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
        "\"Force 12 Prestress\""};

        /// <summary>
        /// Public Constructor
        /// </summary>
        public GHSurfaceColourPlot()
          : base("2D Element Result Colour Plot", "2DResColPlot", "Display of 2D Element Results with Coloured Plot", "Quarelin", "Results")
        {
            // Presets are removed from the highest index down, so each removal leaves the lower
            // indices still to be removed unshifted.
            GradientPresets = GH_GradientControl.GradientPresets;
            GradientPresets.RemoveAt(7);
            GradientPresets.RemoveAt(2);
            GradientPresets.RemoveAt(0);

            // A blue–cyan–lime–yellow–red gradient with stops at quarter steps, appended after the
            // remaining presets.
            List<double> t = new List<double>() { 0, 0.25, 0.5, 0.75, 1 }; //Kiwi Blue
            List<Color> c = new List<Color>()
            { Color.Blue, Color.Cyan, Color.Lime, Color.Yellow, Color.Red };
            GradientPresets.Add(new GH_Gradient(t, c));

            // Default gradient is the third entry of the trimmed list; Read overrides this index
            // when a saved file has one.
            gradientIndex = 2;
            Gradient = GradientPresets[gradientIndex];

            VisMeshCoarse = true;
            VisMeshSmooth = false;
        }

        /// <summary>
        /// Input Parameters (Inputs, Lists)
        /// </summary>
        /// <param name="pManager"></param>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Type is the result number 1-based into StressTypes; LC and Domain are optional.
            pManager.AddGenericParameter("Model", "M", "Result Model", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Type", "T", "To Select Type of Result add ValueList Component", GH_ParamAccess.item);
            pManager.AddIntegerParameter("LC", "LC", "LC", GH_ParamAccess.item);
            // When LC is missing, SolveInstance falls back to model.LastLoadCaseWResults.
            pManager[2].Optional = true;
            // Domain must be empty, which uses the min and max of the results, or exactly two
            // increasing values.
            pManager.AddNumberParameter("Domain", "D", "Set Min & Max Value for Colour Gradient -> List number ", GH_ParamAccess.list);
            pManager[3].Optional = true;
        }

        /// <summary>
        /// Output Parameters (Inputs, Lists)
        /// </summary>
        /// <param name="pManager"></param>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Output order matches the indices 0 to 4 used by every SetData call in SolveInstance.
            pManager.AddGenericParameter("Model", "M", "Model", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh", "M", "Coloured Visualization Mesh (not a FE mesh)", GH_ParamAccess.list);
            pManager.AddIntervalParameter("Value Domain", "D", "Domain of Values between Minimum and Maximum", GH_ParamAccess.item);

            pManager.AddColourParameter("Legend C", "C", "Legend C", GH_ParamAccess.list);
            pManager.AddTextParameter("Legend T", "T", "Legend T", GH_ParamAccess.list);


        }

        /// <summary>
        /// Main Function
        /// </summary>
        /// <param name="DA"></param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Cleared first so that every early return below leaves the preview hidden.
            ResultOk = false;

            StructuralModel model = null;
            int IntType = 0;
            int LC = 0;
            List<double> domain = new List<double>();
            // Model and Type are required; without them the solve ends with empty outputs.
            if (!DA.GetData(0, ref model)) { return; }
            if (!DA.GetData(1, ref IntType)) { return; }
            if (!DA.GetData(2, ref LC)) { LC = model.LastLoadCaseWResults; }
            DA.GetDataList(3, domain);
            // Example: a one-value Domain [5] fails here, and [2, 1] fails on the next check,
            // because the upper bound must exceed the lower.
            if (domain.Count != 0 && domain.Count != 2) { this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "You can only set 2 boundaries for colour domain!"); return; }
            if (domain.Count != 0 && domain[1] <= domain[0]) { this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Upper domain boundary is smaller than lower!"); return; }

            // An explicit Domain that differs from the stored one while model, Type, LC, mesh
            // style and deformed geometry are unchanged needs only a recolour, not new results.
            if (domain.Count != 0)
            {
                if ((Math.Abs(domain[0] - StoreMinMax.Min) > 1e-8 || Math.Abs(domain[1] - StoreMinMax.Max) > 1e-8) && model.isUpdated == false && IntType == StoreType && LC == StoreLC && StoreModel != null && MeshStyleChanged == false && model.DefGeoChanged == false)
                {
                    resetColourDomain = true;
                }
            }
            else
            {
                // With no Domain input and a non-zero stored domain, an unchanged model is
                // recoloured from StoreValues instead of being served by the cached path below.
                if (Math.Abs(StoreMinMax.Min) > 1e-8 || Math.Abs(StoreMinMax.Max) > 1e-8)
                {
                    if (model.isUpdated == false && IntType == StoreType && LC == StoreLC && StoreModel != null && MeshStyleChanged == false && model.DefGeoChanged == false)
                    {
                        resetColourDomain = true;
                    }
                }
            }
            // Cached path: every input matches the last run and no recolour was requested, so the
            // stored outputs are returned as they are.
            if (model.isUpdated == false && IntType == StoreType && LC == StoreLC && StoreModel != null && MeshStyleChanged == false && model.DefGeoChanged == false && resetColourDomain == false)
            {
                DA.SetData(0, StoreModel);
                DA.SetDataList(1, StoreMeshCoarse);
                DA.SetData(2, StoreMinMax);
                DA.SetDataList(3, StoreLegendCol);
                DA.SetDataList(4, StoreLegendTag);
                //Restore
                VisMeshes = StoreMeshCoarse;
                ResultOk = StoreResultOk;
                resetColourDomain = false;

                return;
            }
            // Without loaded results there is nothing to extract; the warning asks for a
            // simulation run.
            if (!model.ResultsLoaded)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No Results for Model provided. Please run Simulation first!"); return;
            }

            //Check if model was changed but the not recalculated
            if (!model.IsSolved) { this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "AnalysisModel Input has changed, but Analysis has not been updated!"); }

            // Types 1 to 4 need Gauss point displacements and types 5 to 22 need stresses; either
            // missing output stops the solve before any indexing.
            if (model.Output.stress == 0 && model.Output.gauss_point_disp == 0) { this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No GP Result are stored in DataBase to display"); return; }
            if (IntType > 4 && IntType <= 22 && model.Output.stress == 0) { this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No GP Stress Results are stored in DataBase to display"); return; }
            if (IntType > 0 && IntType <= 4 && model.Output.gauss_point_disp == 0) { this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No GP Displacement Results are stored in DataBase to display"); return; }

            // Shallow copies of the stored lists: the recolour path works on the previous values,
            // meshes and maps, while the inner lists and meshes stay shared with the Store*
            // fields.
            List<List<double>> ValuesToColour = new List<List<double>>(StoreValues);
            List<Mesh> ColourMeshes = new List<Mesh>(StoreMeshSmooth);
            List<List<int>> ColourIndMesh = new List<List<int>>(StoreIndMesh);
            List<Brep> BreptoMesh = new List<Brep>(StoreBreps);

            // Type and LC are stored before extraction, so a failed run still updates them.
            StoreType = IntType; StoreLC = LC;
            VisMeshes.Clear();

            double MaxValue, MinValue;
            GH_Gradient MeshGradient;
            Interval outDomain;

            // Full extraction runs only when this is not a recolour of stored values.
            if (!resetColourDomain)
            {
                string selectedStress = "";
                int counter = 0;
                // Type must be at least 1, since it is used 1-based as an index into StressTypes.
                selectedStress = StressTypes[IntType - 1];

                // counter picks the component of the result array: Type 1 takes X (0), 2 takes Y
                // (1), 3 takes Z (2); Type 4 uses all three and stress types take component 0.
                if (IntType == 1) { counter = 0; }
                if (IntType == 2) { counter = 1; }
                if (IntType == 3) { counter = 2; }

                if (IntType > 4)
                {
                    // Only posts an error when no stresses were written; extraction continues
                    // regardless.
                    writeout(model.Output.stress);
                    counter = 0;
                }
                DataTree<Point3d> pt = new DataTree<Point3d>();
                DataTree<double> valuePerPoint = new DataTree<double>();

                // Per face element, the Gauss point locations and values in matching order; later
                // loops index them at the same positions as BreptoMesh, so face geometry order and
                // FaceElementList order must correspond one to one.
                List<List<Point3d>> CoarseMeshProj = new List<List<Point3d>>();
                List<List<double>> CoarseMeshValue = new List<List<double>>();

                // Emptied because the lists were copied from the previous run.
                BreptoMesh.Clear();
                ValuesToColour.Clear();

                //Sort
                foreach (StructuralElement SEle in model.StructElements)
                {
                    //try catch not equal to structure 2d element
                    try
                    {
                        // Elements that are not 2D add neither geometry nor results.
                        if (SEle is StructuralElement2D)
                        {
                            StructuralElement2D SEle2D = (SEle as StructuralElement2D);
                            // Deformed plots use the element's deformed brep when present,
                            // otherwise each face element's own deformed brep.
                            if (model.IsDeformed)
                            {
                                if (SEle2D.DeformedGeometry != null)
                                {
                                    foreach (BrepFace SF in (SEle2D.DeformedGeometry as Brep).Faces)
                                    {
                                        // DuplicateFace(false) makes each face a single-face brep,
                                        // so the later Faces[0] refers to exactly that face.
                                        BreptoMesh.Add(SF.DuplicateFace(false));
                                    }
                                }
                                else
                                {
                                    foreach (StructuralElement2DFace FaceSEle in SEle2D.FaceElementList)
                                    {
                                        BreptoMesh.Add(FaceSEle.DeformedGeometry as Brep);
                                    }
                                }
                            }
                            else
                            {
                                foreach (BrepFace SF in (SEle2D.Geometry as Brep).Faces)
                                {
                                    BreptoMesh.Add(SF.DuplicateFace(false));
                                }
                            }
                            foreach (StructuralElement2DFace FaceSEle in SEle2D.FaceElementList)
                            {
                                List<Point3d> MeshProjPt = new List<Point3d>();
                                List<double> MeshValue = new List<double>();

                                // Iterates the Gauss points in the dictionary's key order; that
                                // order fixes the index used by the vertex maps.
                                foreach (int GPind in FaceSEle.GPts.Keys)
                                {
                                    GP actGP = FaceSEle.GPts[GPind];

                                    bool addtoList = true;
                                    if (IntType != 4)
                                    {
                                        // A null result means no data for this load case; the
                                        // point is then left out of both lists.
                                        double[] GPDisp = actGP.getGPResult(LC, selectedStress, false);
                                        if (GPDisp != null)
                                        {
                                            MeshValue.Add(GPDisp[counter]);
                                        }
                                        else { addtoList = false; }
                                    }
                                    else
                                    {
                                        double[] GPDisp = actGP.getGPResult(LC, selectedStress, false);
                                        if (GPDisp != null)
                                        {
                                            double ax = GPDisp[0];
                                            double ay = GPDisp[1];
                                            double az = GPDisp[2];

                                            // Displacement length, e.g. components (3, 4, 0) give
                                            // 5.
                                            MeshValue.Add(Math.Sqrt(ax * ax + ay * ay + az * az));
                                        }
                                        else { addtoList = false; }
                                    }
                                    // The location is added only when a value was added, so index
                                    // i of MeshProjPt always pairs with index i of MeshValue;
                                    // ClosestPtID later compares these locations with (u, v, 0)
                                    // vertex projections, so both must use the same coordinate
                                    // space.
                                    if (addtoList) { MeshProjPt.Add(actGP.getLocation()); }
                                }

                                CoarseMeshValue.Add(MeshValue);
                                CoarseMeshProj.Add(MeshProjPt);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure while reading an element aborts the run with its message as
                        // a warning and hides the preview.
                        if (e.Message != null) { ResultOk = false; this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, e.Message); return; }
                    }

                }

                if (CoarseMeshValue.Count > 0) { ResultOk = true; } else { this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Empty GP Result list!"); return; }
                if (BreptoMesh.Count == 0 || CoarseMeshProj.Count == 0 || CoarseMeshValue.Count == 0) { this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Could not get Results!"); return; }
                isDup = false;

                // Compares the new face breps with the stored ones in order; any pair that differs
                // clears isDup.
                if (BreptoMesh.Count == StoreBreps.Count && BreptoMesh.Count != 0)
                {
                    isDup = true;
                    for (int BrNo = 0; BrNo < BreptoMesh.Count; BrNo++)
                    {
                        if (!BreptoMesh[BrNo].IsDuplicate(StoreBreps[BrNo], DocumentTolerance()))
                        {
                            isDup = false;
                        }
                    }
                }
                // Reuse path: the stored meshes and vertex maps are kept, and only faces whose
                // Gauss point count changed since last run are remapped from their stored UV
                // projections.
                if (model.isUpdated == false && StoreModel != null && MeshStyleChanged == false && isDup)
                {
                    // This assigns the stored list itself, so the remaps below also change
                    // StoreIndMesh.
                    ColourIndMesh = StoreIndMesh;
                    ColourMeshes = StoreMeshSmooth;
                    for (int Bno = 0; Bno < BreptoMesh.Count; Bno++)
                    {
                        if (StoreMeshNum[Bno] != (CoarseMeshProj[Bno]).Count)
                        {
                            List<Point3d> MyList = CoarseMeshProj[Bno];
                            List<int> PointsList = new List<int>();
                            foreach (Point3d pp in StoreMeshProj[Bno])
                            {
                                int cpind;
                                if (ClosestPtID(pp, MyList, out cpind))
                                {
                                    PointsList.Add(cpind);
                                }
                            }
                            ColourIndMesh[Bno] = PointsList;
                        }
                    }
                }
                else
                {
                    // Remesh path: the meshes, vertex maps and UV projections are all rebuilt from
                    // the current breps.
                    ColourIndMesh.Clear();
                    ColourMeshes.Clear();
                    StoreMeshProj.Clear();

                    for (int Bno = 0; Bno < BreptoMesh.Count; Bno++)
                    {
                        Mesh AllPropMesh = new Mesh();

                        if (VisMeshCoarse)
                        {
                            // SimplePlanes false keeps planar faces from being meshed with as few
                            // triangles as possible, giving interior vertices to carry colours.
                            MeshingParameters myMP = MeshingParameters.FastRenderMesh;
                            myMP.SimplePlanes = false;

                            foreach (Mesh m in Mesh.CreateFromBrep(BreptoMesh[Bno], myMP)) { AllPropMesh.Append(m); };
                        }
                        else
                        {
                            MeshingParameters myMP = MeshingParameters.QualityRenderMesh;
                            myMP.SimplePlanes = false;

                            foreach (Mesh m in Mesh.CreateFromBrep(BreptoMesh[Bno], myMP))
                            {
                                // Smooth mode refines sparse meshes: with fewer than 17 faces the
                                // brep is remeshed with an edge length of sqrt(area)/5, e.g. area
                                // 25 gives a maximum edge of 1.0.
                                if (m.Faces.Count < 17)
                                {
                                    double x = Math.Pow(BreptoMesh[Bno].GetArea(), 0.5);
                                    myMP.MaximumEdgeLength = x / 5;
                                    foreach (Mesh mss in Mesh.CreateFromBrep(BreptoMesh[Bno], myMP))
                                    {
                                        AllPropMesh.Append(mss);
                                    }
                                }
                                else
                                {
                                    AllPropMesh.Append(m);
                                }
                            }
                        }
                        // Compacting removes unused vertices so the vertex list, the UV
                        // projections and the colour list stay the same length and order.
                        AllPropMesh.Compact();
                        ColourMeshes.Add(AllPropMesh);

                        // Each vertex is projected onto the face's underlying surface and stored
                        // as (u, v, 0).
                        List<Point3d> newMeshpts = AllPropMesh.Vertices.ToPoint3dArray().ToList();
                        List<Point3d> BrepUVpts = new List<Point3d>();
                        double bU, bV;
                        foreach (Point3d End3DPt in newMeshpts)
                        {
                            BreptoMesh[Bno].Faces[0].UnderlyingSurface().ClosestPoint(End3DPt, out bU, out bV);
                            BrepUVpts.Add(new Point3d(bU, bV, 0.0));
                        }
                        StoreMeshProj.Add(BrepUVpts);

                        {
                            // Maps every mesh vertex to the nearest Gauss point of the same face;
                            // a face with no points yields an empty map.
                            List<Point3d> MyList = CoarseMeshProj[Bno];
                            List<int> PointsList = new List<int>();
                            foreach (Point3d pp in BrepUVpts)
                            {
                                int cpind;
                                if (ClosestPtID(pp, MyList, out cpind))
                                {
                                    PointsList.Add(cpind);
                                }
                            }
                            ColourIndMesh.Add(PointsList);
                        }
                    }
                }

                // Records this run's Gauss point counts per face for the next run's remap check.
                StoreMeshNum.Clear();
                foreach (List<Point3d> MkList in CoarseMeshProj)
                {
                    StoreMeshNum.Add(MkList.Count);
                }

                // Builds one value per mesh vertex from its mapped Gauss point; e.g. map [2, 0, 2]
                // over values [1.5, 3.0, 4.2] gives [4.2, 1.5, 4.2].
                int sorter = 0;
                for (int The = 0; The < BreptoMesh.Count; The++)
                {
                    List<int> indexList = ColourIndMesh[The];
                    List<double> stressList = new List<double>();
                    List<double> thisStess = CoarseMeshValue[The];
                    List<Point3d> thisPt = CoarseMeshProj[The];
                    for (int wn = 0; wn < indexList.Count; wn++)
                    {
                        double newThing = thisStess[indexList[wn]];
                        stressList.Add(newThing);
                    }
                    //Add result per face to Class
                    ValuesToColour.Add(stressList);
                    //glue points of mesh in one datatree for colour/value
                    foreach (Point3d gpt in thisPt) { GH_Path p = new GH_Path(sorter); pt.Add(gpt, p); }
                    // The branch number sorter matches the face index, so each face's points and
                    // values share a branch.
                    foreach (double pval in stressList) { GH_Path p = new GH_Path(sorter); valuePerPoint.Add(pval, p); }
                    sorter++;
                }
            }
            //Domain TO Min/Max of Results

            //domain not set, so Min/Max of results is taken
            if (domain.Count == 0)
            {
                // Automatic domain: the flattened values are sorted and the first and last give
                // min and max; when they are equal, both bounds take that value.
                List<double> list_results = new List<double>();

                foreach (var r in ValuesToColour)
                {
                    list_results.AddRange(r);
                }

                if (list_results.Count != 0)
                {
                    list_results.Sort();

                    if (list_results.First() < list_results.Last())
                    {
                        MinValue = list_results.First();
                        MaxValue = list_results.Last();
                    }
                    else
                    {
                        MaxValue = list_results.First();
                        MinValue = list_results.Last();
                    }

                }
                else
                {
                    // With no values at all the domain falls back to (0, 0).
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No GP Results are stored in DataBase to display");
                    MaxValue = 0.0; MinValue = 0.0;
                }
            }
            else
            {
                // An explicit Domain was already checked to have two increasing values.
                MinValue = domain[0];
                MaxValue = domain[1];
            }

            MeshGradient = Gradient;

            //Color the mesh per vertexColors
            for (int meshIndex = 0; meshIndex < ColourMeshes.Count; meshIndex++)
            {
                List<Color> colourList = new List<Color>();

                // Guards against division by a near-zero range: when min equals max, e.g. both 2,
                // every value maps to d = 0.
                double MaxDif = 1;
                if (Math.Abs(MaxValue - MinValue) > 1e-13)
                {
                    MaxDif = MaxValue - MinValue;
                }

                foreach (double gp_result in ValuesToColour[meshIndex])
                {
                    // Normalised position on the gradient, e.g. min -10, max 30 and value 10 give
                    // d = 0.5.
                    double d = (gp_result - MinValue) / (MaxDif);
                    colourList.Add(MeshGradient.ColourAt(d));

                }

                Mesh SolMesh;
                // VisMesh yields null for a mesh with no colours; DrawViewportMeshes skips null
                // entries.
                VisMesh(ColourMeshes[meshIndex], colourList, out SolMesh);
                VisMeshes.Add(SolMesh);
            }

            // The legend loop runs from 0 to 9, giving ten entries at min + i*(max-min)/9, e.g.
            // min 0 and max 90 give labels 0, 10, …, 90 at gradient positions i/9.
            int setoldsave = 9;

            List<GH_Colour> GHcol = new List<GH_Colour>(setoldsave);
            List<GH_String> GHstring = new List<GH_String>(setoldsave);
            for (int i = 0; i <= setoldsave; i++)
            {
                double iMaxDif = MaxValue - MinValue;
                double iMinFact = MinValue + iMaxDif / setoldsave * i;
                double iMaxFact;
                // A zero range puts every legend colour at the start of the gradient.
                if (MaxValue - MinValue != 0)
                {
                    iMaxFact = (iMinFact - MinValue) / (MaxValue - MinValue);
                }
                else
                {
                    iMaxFact = 0.0;
                }
                GHcol.Add(new GH_Colour(MeshGradient.ColourAt(iMaxFact)));
                GHstring.Add(new GH_String(iMinFact.ToString()));
            }

            outDomain = new Interval(MinValue, MaxValue);

            // Marks success even on the recolour path, where no extraction ran.
            if (ValuesToColour.Count != 0)
            {
                ResultOk = true;
            }

            // Clears the flag on the input model so that the next run can take a cached path.
            model.DefGeoChanged = false;

            // Stores a duplicate with both change flags cleared; the cached-path checks require a
            // non-null snapshot.
            StoreModel = model.Duplicate();
            StoreModel.isUpdated = false;
            StoreModel.DefGeoChanged = false;
            StoreType = IntType;
            StoreLC = LC;
            StoreMinMax = outDomain;
            StoreLegendCol = GHcol;
            StoreLegendTag = GHstring;

            //Store Meshes for Draw Functions
            StoreResultOk=ResultOk;
            // Style change has been applied, so the cached paths open again.
            MeshStyleChanged = false;
            //Update Store Mesh for next run
            StoreMeshCoarse = VisMeshes;
            // These become the working lists of the next run's reuse and recolour paths.
            StoreIndMesh = ColourIndMesh;
            StoreMeshSmooth = ColourMeshes;
            StoreBreps = BreptoMesh;
            StoreValues = ValuesToColour;
            resetColourDomain = false;
            //Set Output Result List

            DA.SetData(0, model);
            // Output 0 passes on the input model itself, not the stored duplicate.
            DA.SetDataList(1, VisMeshes);
            DA.SetData(2, outDomain);

            DA.SetDataList(3, GHcol);
            DA.SetDataList(4, GHstring);

        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Quarelin.Properties.Resources.ui;
            }
        }

        /// <summary>
        /// Own Component GUID
        /// </summary>
        public override Guid ComponentGuid
        {
            // Fixed identifier that Grasshopper uses to match saved component instances to this
            // class.
            get { return new Guid("17de08f7-2de7-497b-a35c-a126dcc65769"); }
        }
        /// <summary>
        /// Linear scan for the nearest point; on equal distances the first one wins, and it returns
        /// false only for an empty list, with index -1.
        /// </summary>
        bool ClosestPtID(Point3d pp, List<Point3d> ptList, out int index)
        {
            int ClosestInd = -1;
            double dist = Double.MaxValue;
            for (int i = 0; i < ptList.Count; i++)
            {
                double newd = pp.DistanceTo(ptList[i]);
                if (newd < dist)
                {
                    dist = newd;
                    ClosestInd = i;
                }
            }
            index = ClosestInd;
            if (ClosestInd < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        //show mesh
        bool VisMesh(Mesh VisMesh, List<Color> VertCol, out Mesh myMesh)
        {
            // No colours means no coloured mesh; the caller adds null.
            if (VertCol.Count == 0)
            {
                myMesh = null;
                return false;
            }
            // Colours go onto a duplicate. WrapInteger wraps the vertex index into the colour
            // count, so a shorter colour list repeats, e.g. 3 colours give vertex 4 colour 1.
            Mesh VisM = VisMesh.DuplicateMesh();
            VisMesh.VertexColors.Clear();
            for (int i = 0; i <= VisMesh.Vertices.Count - 1; i++)
            {
                int indexToNum = VertCol.Count;

                int WrappInt = GH_MathUtil.WrapInteger(i, indexToNum);
                VisM.VertexColors.Add(VertCol[WrappInt]);
            }
            myMesh = VisM;
            return true;
        }
        /// <summary>
        /// PREPARE DRAW MESHES!
        /// </summary>
        /// <param name="args"></param>
        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            // Hidden, locked or failed components draw nothing.
            if (this.Hidden) { return; }
            if (this.Locked) { return; }
            if (ResultOk == false) { return; }
            base.DrawViewportMeshes(args);
            if (VisMeshes != null)
            {
                foreach (Mesh Mes in VisMeshes)
                {
                    if (Mes != null)
                    {
                        // False-colour drawing shows the per-vertex colours set by VisMesh.
                        args.Display.DrawMeshFalseColors(Mes);
                    }
                }
            }


        }

        /// <summary>
        /// Rightclick of Component
        /// </summary>
        /// <param name="menu"></param>
        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            // Check marks reflect the two style flags.
            Menu_AppendItem(menu, "Coarse ColourPlot (fast)", new EventHandler(this.PreviewMenuCoarse), true, VisMeshCoarse);
            Menu_AppendItem(menu, "Smooth ColourPlot (not so fast)", new EventHandler(this.PreviewMenuSmooth), true, VisMeshSmooth);
            ToolStripMenuItem GradientMenu = Menu_AppendItem(menu, "Gradient Style");
            if (GradientMenu.DropDown is ToolStripDropDownMenu)
                ((ToolStripDropDownMenu)GradientMenu.DropDown).ShowImageMargin = false;

            // One swatch per preset; its Index is what SetGradientPreset stores.
            for (int i = 0; i < GradientPresets.Count; i++)
            {
                GH_GradientMenuItem item = new GH_GradientMenuItem();
                item.DisplayStyle = ToolStripItemDisplayStyle.None;
                item.Text = "GRADIENT PRESET";
                item.Margin = new Padding(1);
                item.Gradient = GradientPresets[i];
                item.Index = i;

                item.MouseDown += new MouseEventHandler(SetGradientPreset);

                GradientMenu.DropDownItems.Add(item);
            }
        }
        //preview method

        private void SetGradientPreset(object sender, MouseEventArgs e)
        {
            // Records an undo step, switches the gradient and requests a recolour so that the next
            // solve reuses the stored values and meshes.
            GH_GradientMenuItem item = (GH_GradientMenuItem)sender;

            RecordUndoEvent("Set Gradient");
            Gradient = item.Gradient;
            gradientIndex = item.Index;
            resetColourDomain = true;
            ExpireSolution(true);
        }


        private void PreviewMenuCoarse(Object sender, EventArgs e)
        {

            // Both handlers flip both flags, so either menu item swaps the style; MeshStyleChanged
            // forces remeshing on the next solve.
            VisMeshCoarse = !VisMeshCoarse;
            VisMeshSmooth = !VisMeshSmooth;
            MeshStyleChanged = true;
            ExpireSolution(true);
        }

        private void PreviewMenuSmooth(Object sender, EventArgs e)
        {
            VisMeshCoarse = !VisMeshCoarse;
            VisMeshSmooth = !VisMeshSmooth;
            MeshStyleChanged = true;
            ExpireSolution(true);
        }

        /// <summary>
        /// Write Out Function Warning
        /// </summary>
        /// <param name="num"></param>
        void writeout(int num)
        {
            // Only reports; it never stops SolveInstance.
            if (num == 0) { this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Stresses were not written. Change the output settings of the analysis and run it again!"); return; }
        }
        protected override void AfterSolveInstance()
        {

        }

        /// <summary>
        /// Exposure of the component in the toolbar
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                // Places the component in the secondary toolbar section.
                return GH_Exposure.secondary;
            }
        }

        /// <summary>
        /// Before Solution Read Result List 
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            // Applies only when exactly one source feeds Type and it is a value list; other
            // sources are left as they are.
            if (Params.Input[1].SourceCount > 0 && Params.Input[1].SourceCount == 1 && Params.Input[1].Sources[0] is GH_ValueList)
            {
                //Write Strings in Value List
                GH_ValueList vlist = (GH_ValueList)Params.Input[1].Sources[0];
                vlist.ListMode = GH_ValueListMode.DropDown;
                // A different item count means the list is rebuilt with the fifteen names and
                // values 1 to 15, then expired after this solution so that its new value reaches
                // the component.
                if (vlist.ListItems.Count != AvailResult.Count)
                {
                    vlist.ListItems.Clear();
                    for (int No = 0; No < AvailResult.Count; No++)
                    {
                        vlist.ListItems.Add(new GH_ValueListItem(AvailResult[No], (No + 1).ToString()));
                    }
                    OnPingDocument()?.ScheduleSolution(1, d => vlist.ExpireSolution(false));
                    return;
                }
                else
                {
                    // NameChange stays true when all names already match; any mismatch triggers
                    // the same rebuild.
                    bool NameChange = true;
                    for (int my = 0; my < AvailResult.Count; my++)
                    {
                        if (vlist.ListItems[my].Name != AvailResult[my])
                        {
                            NameChange = false;
                            break;
                        }
                    }
                    if (NameChange == false)
                    {
                        vlist.ListItems.Clear();
                        for (int No = 0; No < AvailResult.Count; No++)
                        {
                            vlist.ListItems.Add(new GH_ValueListItem(AvailResult[No], (No + 1).ToString()));
                        }
                        OnPingDocument()?.ScheduleSolution(1, d => vlist.ExpireSolution(false));
                    }
                }
            }
        }

        #region I/O
        /// <summary>
        /// Read and write gradient type as well as smooth values
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>True on success, false on failure</returns>
        /// 

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Missing keys leave the constructor defaults in place.
            if (reader.ItemExists("GradientIndex"))
            { gradientIndex = reader.GetInt32("GradientIndex"); }

            if (reader.ItemExists("VisMeshCoarse"))
            { VisMeshCoarse = reader.GetBoolean("VisMeshCoarse"); }

            if (reader.ItemExists("VisMeshSmooth"))
            { VisMeshSmooth = reader.GetBoolean("VisMeshSmooth"); }

            // The gradient is rebuilt from the index, which must lie within the preset count.
            Gradient = GradientPresets[gradientIndex];
            return base.Read(reader);
        }

        /// <summary>
        /// Writes the selected gradient and smooth toggle state to file.
        /// </summary>
        /// <param name="writer"></param>
        /// <returns>True on success, false on failure</returns>
        /// 
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // Persists the same three values that Read restores.
            writer.SetInt32("GradientIndex", gradientIndex);
            writer.SetBoolean("VisMeshCoarse", VisMeshCoarse);
            writer.SetBoolean("VisMeshSmooth", VisMeshSmooth);
            return base.Write(writer);
        }
        #endregion

    }

}
