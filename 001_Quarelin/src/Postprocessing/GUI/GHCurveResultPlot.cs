/*
 * Plots the internal forces, derived stresses or cross-section orientation of a solved structural
 * model's 1D elements in the Rhino viewport, as a Grasshopper component. SolveInstance reads one
 * result at each non-support GP of every included element. It turns each value into a line from
 * the element curve whose length is the value times the scale factor, and groups lines and values
 * per element. A value range, either given by the user or taken from all results, maps values onto
 * a gradient that drives the legend, the line colours and, when the colour plot is on, quad meshes
 * stitched between neighbouring lines. The draw overrides read the lists that the last solve
 * filled, and the menu handlers change the gradient or plot mode and then expire the solution so
 * those lists are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Grasshopper.GUI;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Quarelin.StructuralElements;
using Quarelin.Sections;
using Grasshopper;
using Grasshopper.Kernel.Data;

namespace Quarelin.Postprocessing.GUI {
    // Creating Result Viewing Component plotting in the Viewport the Beam Cross Sections and colouring them (gradient) based on result magnitude
    public class GHCurveResultPlot : global::Grasshopper.Kernel.GH_Component {
        /// <summary>
        /// Gradient used to colour lines, meshes and legend; it is always taken from
        /// GradientPresets, whether set in the constructor, in the gradient menu or in Read.
        /// </summary>
        protected GH_Gradient Gradient;
        protected List<GH_Gradient> GradientPresets;
        /// <summary>
        /// Position of Gradient within GradientPresets; this index is what Write saves, so it must
        /// stay valid for the trimmed preset list.
        /// </summary>
        private int GradientIndex;
        /// <summary>
        /// Set once a colour plot mesh has been built; until then DrawViewportMeshes draws nothing.
        /// </summary>
        private bool RTrigger;
        /// <summary>
        /// Toggled from the context menu and saved with the document; when false, only coloured
        /// lines are drawn and no mesh is produced.
        /// </summary>
        public bool ShowColourPlot;

        /// <summary>
        /// The four lists below are cleared in each solve and filled for the draw overrides;
        /// ResultLineList and ResultLineColors are filled in the same element and GP order, so
        /// entry i of one matches entry i of the other.
        /// </summary>
        private List<Mesh> ResultColouredMesh = new List<Mesh>();
        private List<GeometryBase> DefeomedGeo = new List<GeometryBase>();
        private List<Line> ResultLineList = new List<Line>();
        private List<System.Drawing.Color> ResultLineColors = new List<System.Drawing.Color>();
        /// <summary>
        /// Labels shown in the value list; the Type input is a 1-based index into this list, so
        /// values 1 to 12 select these entries in order.
        /// </summary>
        List<string> ResultTypes = new List<string>() {
                "N", "M1","M2","Mt","V1","V2","N stress","Shear stress 1","Shear stress 2","v Mises stress","Utilization (v Mises)","Cross Section"
            };
        /// <summary>
        /// Result keys passed to getGPResult, matched to ResultTypes by position; the stress
        /// entries reuse the key of the force they are derived from, so Shear stress 2 maps to the
        /// Shear Force 2 key and also gets that key's cross-product line direction.
        /// </summary>
        List<string> ResultTypesCapi = new List<string>() {
                "\"Normal Force\"", "\"Bending Moment 1\"","\"Bending Moment 2\"","\"Torsional Moment\"",
                "\"Shear Force 1\"","\"Shear Force 2\"","\"Normal Force\"","\"Shear Force 1\"","\"Shear Force 2\"","v Mises stress", "Utilization (v Mises)","\"Base Vec of Cross Section\""
            };

        /// <summary>
        /// Trims the Grasshopper gradient presets, appends a five-stop blue-to-red gradient and
        /// selects the preset at index 2 of the trimmed list.
        /// </summary>
        public GHCurveResultPlot()
          : base("1D Element Result View", "1DResView", "Display of 1D Element Results", "Quarelin", "Results") {
            this.GradientPresets = Grasshopper.Kernel.Special.GH_GradientControl.GradientPresets;
            // Indices are removed from highest to lowest, so each number refers to the position
            // the preset had before any removal.
            this.GradientPresets.RemoveAt(7);
            this.GradientPresets.RemoveAt(2);
            this.GradientPresets.RemoveAt(0);
            // Stops at 0, 0.25, 0.5, 0.75 and 1 spread blue, cyan, lime, yellow and red evenly
            // across the range.
            List<double> objList = new List<double>() { 0, 0.25, 0.5, 0.75, 1 };
            List<System.Drawing.Color> colList = new List<System.Drawing.Color>() { System.Drawing.Color.Blue, System.Drawing.Color.Cyan, System.Drawing.Color.Lime, System.Drawing.Color.Yellow, System.Drawing.Color.Red };
            this.GradientPresets.Add(new GH_Gradient(objList, colList));
            // Index 2 refers to the list after the three removals and the addition; Read and the
            // menu can replace it later.
            this.GradientIndex = 2;
            this.Gradient = this.GradientPresets[this.GradientIndex];
            ShowColourPlot = true;
        }

        /// <summary>
        /// Inputs 2, 4 and 5 are optional; when they are absent, SolveInstance uses the model's
        /// last load case, the cross-section base vector as line direction and the data range as
        /// colour domain.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager) {
            base.IconDisplayMode = GH_IconDisplayMode.application;
            pManager.AddGenericParameter("Model", "M", "Result Model", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Type", "T", "To Select Type of Result add ValueList Component", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Load Case", "LC", "Load Case", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("ScaleFactor", "S", "Scale Displayed Results on Beam", GH_ParamAccess.item, 1);
            pManager.AddVectorParameter("Direction", "Dir", "Direction of Result Lines (optional)", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddNumberParameter("Domain", "Do", "Set Min & Max Value for Colour Gradient -> List number " , GH_ParamAccess.list);
            pManager[5].Optional = true;
            
        }
        /// <summary>
        /// SolveInstance writes trees to indices 0 to 2 and legend lists to 3 and 4, and leaves
        /// index 2 unset when the colour plot is off.
        /// </summary>
        protected override void RegisterOutputParams(global::Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager) {
            pManager.AddNumberParameter("Results", "V", "List of Results as Values", GH_ParamAccess.tree);
            pManager.AddGeometryParameter("ResultList", "R", "List of Results as Line Objects", GH_ParamAccess.tree);
            pManager.AddMeshParameter("Mesh", "M", "Coloured Mesh", GH_ParamAccess.tree);
            pManager.AddColourParameter("Legend C", "C", "Legend C", GH_ParamAccess.list);
            pManager.AddTextParameter("Legend T", "T", "Legend T", GH_ParamAccess.list);
        }

        /// <summary>
        /// Validates inputs, builds result lines and values per element, finds the colour domain,
        /// builds the legend and line colours, then either stops after the line output or goes on
        /// to build and colour mesh strips.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA) {

            // INPUT
            StructuralModel AnalysisModel = null;
            int Type =  0;
            int LoadCaseW = 0;
            double scaler = 1.0;
            Vector3d Direction = new Vector3d();
            List<double> Rng = new List<double>();


            if (!DA.GetData(0, ref AnalysisModel)) { return; }
            if (!DA.GetData(1, ref Type)) { return; }
            // Without a load case input, the model's LastLoadCaseWResults is used, which needs
            // AnalysisModel to have been read first.
            if (!DA.GetData(2, ref LoadCaseW)) {LoadCaseW = AnalysisModel.LastLoadCaseWResults;}
            DA.GetData(3, ref scaler);

            bool dir = false; 
            if (DA.GetData(4, ref Direction)) { dir = true; }
            DA.GetDataList(5, Rng);

            // An unsolved model only gives a remark; the results already stored in it are still
            // plotted.
            if (!AnalysisModel.IsSolved ) {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "AnalysisModel Input has changed, but Analysis has not been updated!");
            }
            // Stops only when neither stress nor cross-section output was stored; with cross
            // sections alone, the remark is shown and plotting continues.
            if (AnalysisModel.Output.stress == 0) {
                if (AnalysisModel.Output.cross_section == 0) {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No GP Result are stored in DataBase to display");
                    return;
                } else {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Only Cross Sections are stored in DataBase to display");
                }
            }
            // The domain list must be empty or hold exactly a lower and an upper bound, with the
            // upper bound strictly greater; {0, 10} is accepted, while {10, 10} and {5} stop the
            // solve.
            if (Rng.Count != 0 && Rng.Count != 2) {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "You can only set 2 boundaries for colour domain!");
                return;
            }
            if ((Rng.Count != 0) && (Rng[1] <= Rng[0])) {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Upper domain boundary is smaller than lower!");
                return;
            }
            
            // Type is used as Type - 1 throughout, so it has to lie between 1 and the number of
            // result types.
            if (ResultTypes[Type - 1] == "Cross Section" & dir) {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Cross section orientation will be overwritten by the direction!");
            }

            //Checking if GPs Exist
            if (AnalysisModel.StructElements[0].GPts == null) { 
                // Only the first element is inspected: when it has no GPts, the solve continues
                // only if it is a 2D element whose first face element has GPts.
                if (AnalysisModel.StructElements[0].GPts == null) { 
                    if (AnalysisModel.StructElements[0] is StructuralElement2D) {
                        if ((AnalysisModel.StructElements[0] as StructuralElement2D).FaceElementList[0].GPts == null)
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No GP Result are stored in DataBase to display!");
                            return; 
                        }
                    } else {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No GP Result are stored in DataBase to display!");
                        return; 
                    }
                    
                } else {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No GP Result are stored in DataBase to display!"); 
                    return; }
            }

            // Creating Result Vectors

            string ResultType = ResultTypesCapi[Type - 1];

            // One inner list per plotted element; ResLineList[i] and ResList[i] end up with the
            // same count and order, which the mesh and colouring steps rely on.
            List<List<Line>> ResLineList = new List<List<Line>>();
            List<List<double>> ResList = new List<List<double>>();

            // Clearing before filling means each solve that gets this far rebuilds the drawn lists
            // from empty.
            ResultColouredMesh.Clear();
            DefeomedGeo.Clear();
            ResultLineList.Clear();
            ResultLineColors.Clear();

            foreach (StructuralElement SElem in AnalysisModel.StructElements) {
                List<Line> ResLine = new List<Line>();
                List<double> ResP = new List<double>();

                // Only 1D elements are plotted; other elements add no inner list, so output branch
                // i counts plotted elements, not positions in StructElements.
                if (SElem is StructuralElement1D) {
                    bool iscable = SElem is StructuralElement1DCable;
                    // Cables are plotted only for the Normal Force, v Mises stress and Utilization
                    // keys; N stress also passes because its key is Normal Force, while moment,
                    // shear and cross-section types skip cables.
                    if ((iscable == false) || (ResultType == "\"Normal Force\"" || ResultType == "v Mises stress" || ResultType == "Utilization (v Mises)")) {
                        // Stores the curve that DrawViewportWires outlines: the deformed geometry
                        // on a deformed model, else the original geometry.
                        if (AnalysisModel.IsDeformed) { DefeomedGeo.Add(SElem.DeformedGeometry); } else { DefeomedGeo.Add(SElem.Geometry); }

                        Curve Cv;
                        // Result lines start on this curve; an undeformed model uses the refined
                        // geometry rather than Geometry.
                        if (AnalysisModel.IsDeformed) { Cv = (SElem.DeformedGeometry as Curve); } else { Cv = (Curve)SElem.RefinedGeometry; }
                        Section Sec = (SElem as StructuralElement1D).Section;  

                        List<Point3d> pts = new List<Point3d>();
                        List<double> vals = new List<double>();
                        List<List<double>> vecs = new List<List<double>>();

                        // Each GP gives at most one value; support GPs are skipped, and without a
                        // user direction a GP whose cross-section base vector is missing is
                        // skipped too.
                        foreach (int Key in SElem.GPts.Keys) {
                            // Stress types are computed from the stored forces and section values;
                            // every other type reads its value directly from the GP by key.
                            if (ResultTypes[Type - 1] == "N stress" || ResultTypes[Type - 1] == "Shear stress 1" || ResultTypes[Type - 1] == "Shear stress 2" || ResultTypes[Type - 1] == "v Mises stress" || ResultTypes[Type - 1] == "Utilization (v Mises)" ) {
                                GP gp = SElem.GPts[Key];
                                if (gp.isSupport == false) {
                                    if (ResultTypes[Type - 1] != "N stress" && iscable == false) {
                                        // Any shear-based stress on a non-cable needs both shear
                                        // areas; a zero area stops the whole solve, not just this
                                        // element.
                                        if (Sec.Ay == 0 || Sec.Az == 0) {
                                            AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Shear Area Az/Ay are = 0 or not defined for this section, Please Check!");
                                            return;
                                        }
                                    }
                                    // Calculate stress from forces
                                    string cN = "\"Normal Force\"";
                                    string cM1 = "\"Bending Moment 1\"";
                                    string cM2 = "\"Bending Moment 2\"";
                                    string cV1 = "\"Shear Force 1\"";
                                    string cV2 = "\"Shear Force 2\"";

                                    // The X component of the GP location is used as the parameter
                                    // on Cv in PointAt and TangentAt, here and after the loop.
                                    Point3d Pt = gp.getLocation();
                                    double val = 0.0;
                                    // Axial stress plus both bending terms, each bending term
                                    // taking the sign of the axial stress so it adds to its
                                    // magnitude, with zero axial stress counted as positive; N =
                                    // -100, Area = 10, M1 = 50, Wy = 5, M2 = 0 gives -10 - 10 =
                                    // -20.
                                    if (ResultTypes[Type - 1] == "N stress") {
                                        double stress = gp.getGPResult(LoadCaseW, cN, true)[0] / Sec.Area;
                                        if (iscable == false) {
                                            double M1 = gp.getGPResult(LoadCaseW, cM1, true)[0];
                                            double M2 = gp.getGPResult(LoadCaseW, cM2, true)[0];
                                            int sg = Math.Sign(stress);
                                            if (sg == 0) { sg = 1; }
                                            stress += sg * (Math.Abs(M1) / Sec.Wy) + sg * (Math.Abs(M2) / Sec.Wz);
                                        }
                                        val = stress;} 
                                    else if (ResultTypes[Type - 1] == "Shear stress 1") {
                                        // Shear stress 1 divides the first shear force by Az, and
                                        // shear stress 2 below divides the second by Ay; both keep
                                        // only the magnitude.
                                        val = Math.Abs(gp.getGPResult(LoadCaseW, ResultType, true)[0] / Sec.Az); }

                                    else if (ResultTypes[Type - 1] == "Shear stress 2") {
                                        val = Math.Abs(gp.getGPResult(LoadCaseW, ResultType, true)[0] / Sec.Ay);}
                                    else if (ResultTypes[Type - 1] == "v Mises stress" || ResultTypes[Type - 1] == "Utilization (v Mises)") {
                                        // Uses the same combined normal stress as N stress; cables
                                        // get only the axial part and zero shear stresses.
                                        double stressN = gp.getGPResult(LoadCaseW, cN, true)[0] / Sec.Area;
                                        double stressV1 = 0.0;
                                        double stressV2 = 0.0;
                                        if (iscable == false) {
                                            double M1 = gp.getGPResult(LoadCaseW, cM1, true)[0];
                                            double M2 = gp.getGPResult(LoadCaseW, cM2, true)[0];
                                            int sg = Math.Sign(stressN);
                                            if (sg == 0){ sg = 1; }
                                            stressN += sg * (Math.Abs(M1) / Sec.Wy) + sg * (Math.Abs(M2) / Sec.Wz);
                                            double V1 = gp.getGPResult(LoadCaseW, cV1, true)[0];
                                            double V2 = gp.getGPResult(LoadCaseW, cV2, true)[0];
                                            stressV1 = V1 / Sec.Az;
                                            stressV2 = V2 / Sec.Ay;
                                        }
                                        // Von Mises combination sqrt(sigma^2 + 3(tau1^2 +
                                        // tau2^2)); sigma = 30, tau1 = 10, tau2 = 0 gives
                                        // sqrt(1200), about 34.64.
                                        double Mises = Math.Sqrt(Math.Pow(stressN, 2) + 3 * (Math.Pow(stressV1, 2) + Math.Pow(stressV2, 2)));
                                        if (ResultTypes[Type - 1] == "v Mises stress") {val = Mises;}
                                        else if (ResultTypes[Type - 1] == "Utilization (v Mises)") {
                                            // A yield strength of zero only adds a warning; the
                                            // division below still runs with that value.
                                            if (SElem.Material.YieldStrength == 0.0) 
                                            { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Add Yield Strength to Material Definition!"); }
                                            val = Mises/SElem.Material.YieldStrength;
                                            }
                                    }

                                    // wc marks that this GP produced a line direction; only then
                                    // are its value and point kept, so the kept lists stay
                                    // index-aligned.
                                    bool wc = false;
                                    // Vector is scaled -- depending on the result magnitude
                                    if (dir) {
                                        // With a user direction, each line starts on the curve,
                                        // runs along Direction with length val times scaler, and
                                        // is added at once; otherwise lines are built after the GP
                                        // loop.
                                        Point3d pt0 = Cv.PointAt(Pt.X);
                                        Line L = new Line(pt0, Direction, val * scaler);
                                        wc = true;
                                        ResLine.Add(L);
                                    } else {
                                        string cVV = "\"Base Vec of Cross Section\"";
                                        int WCase = LoadCaseW;
                                        // The cross-section base vector is read from the selected
                                        // load case on a deformed model and from case 0 otherwise.
                                        if (AnalysisModel.IsDeformed == false) { WCase = 0; }
                                        
                                        double[] WVecl = gp.getGPResult(WCase, cVV, true);
                                        // A null result drops this GP entirely, so its value stays
                                        // out of ResP as well.
                                        if (WVecl != null) {
                                            List<double> WVec = new List<double>();
                                            WVec.Add(WVecl[0]);
                                            WVec.Add(WVecl[1]);
                                            WVec.Add(WVecl[2]);
                                            vecs.Add(WVec);
                                            wc = true;
                                        }
                                    }
                                    if (wc == true) {
                                        ResP.Add(val);
                                        vals.Add(val);
                                        pts.Add(Pt);
                                    }
                                }
                            } else {
                                // Force and moment types plus the cross-section base vector; for
                                // the base-vector type, val stays 1, so all its lines get the same
                                // length.
                                GP gp = SElem.GPts[Key];
                                if (gp.isSupport == false) {
                                double val = 1;
                                    if (ResultType != "\"Base Vec of Cross Section\"") {
                                        // Only one value for each type stored -- index 0
                                        val = gp.getGPResult(LoadCaseW, ResultType, true)[0];
                                    }
                                Point3d PtP = gp.getLocation();
                                // PtC is used only for the user-direction line; the stored point
                                // is the raw GP location, which is converted again after the loop.
                                Point3d PtC = Cv.PointAt(PtP.X);

                                bool wc = false;
                                // Vector is scaled -- depending on the result magnitude
                                if (dir) {
                                    Line L = new Line(PtC, Direction, val * scaler);
                                    wc = true;
                                    ResLine.Add(L);
                                } else {
                                    string cVV = "\"Base Vec of Cross Section\"";
                                    int WCase = LoadCaseW;
                                    if (AnalysisModel.IsDeformed == false) { WCase = 0; }
                                    double[] WVecl = gp.getGPResult(WCase, cVV, true);
                                    if (WVecl != null) {
                                        List<double> WVec = new List<double>();
                                        WVec.Add(WVecl[0]);
                                        WVec.Add(WVecl[1]);
                                        WVec.Add(WVecl[2]);
                                        vecs.Add(WVec);
                                        wc = true;
                                    }
                                }
                                if (wc == true){
                                    ResP.Add(val);
                                    vals.Add(val);
                                    pts.Add(PtP);
                                }
                                }
                            }
                        }


                        // Without a user direction, each kept GP gets a line from its curve point
                        // along its stored base vector, or along tangent cross base vector for the
                        // Bending Moment 2 and Shear Force 2 keys; tangent (1,0,0) with base
                        // vector (0,1,0) gives (0,0,1).
                        if (!dir){
                            for (int i = 0; i < pts.Count; i++){
                                double val = vals[i];
                                Point3d Pt = pts[i];

                                Point3d pt0 = Cv.PointAt(Pt.X);
                                Vector3d Tang = Cv.TangentAt(Pt.X);
                                Vector3d Dir = new Vector3d(vecs[i][0], vecs[i][1], vecs[i][2]);
                                Vector3d Dir1 = new Vector3d(Dir);
                                    if (ResultType == "\"Bending Moment 2\""||ResultType== "\"Shear Force 2\"") {
                                    Dir1 = Vector3d.CrossProduct(Tang, Dir);
                                    Dir1.Unitize();}
                                if (ResultType == "\"Base Vec of Cross Section\"") { val = 1; }

                                    Line L = new Line(pt0, Dir1, val * scaler);
                                    ResLine.Add(L);
                            }
                        }
                        ResLineList.Add(ResLine);
                        ResList.Add(ResP);
                    }
                }
            }


            //Search for Min & Max
                 double min = 0, max = 0;
                // A user domain takes precedence; otherwise min and max come from all plotted
                // values together, and with no values both stay 0.
                if (Rng.Count != 0) {
                    min = Rng[0];
                    max = Rng[1];
                }
                 else {
                    List<double> alls = new List<double>();
                    foreach (List<double> rl1 in ResList) {
                        alls.AddRange(rl1);
                    }
                    alls.Sort();
                    if (alls.Count != 0) {
                        // After sorting, First is never above Last, so the swap branch runs only
                        // when all values are equal, where both orders give the same bounds.
                        if (alls.First() < alls.Last()) {
                            min = alls.First();
                            max = alls.Last();
                        } else {
                            max = alls.First();
                            min = alls.Last();
                        }
                    }
                }

            GH_Gradient Grp = Gradient;
            // The loop runs for j = 0 to numsteps, so the legend holds 10 entries, from min to max
            // in 9 equal steps.
            int numsteps = 9;
            var CLegend = new List<GH_Colour>(numsteps);
        var TLegend = new List <GH_String>(numsteps);
             //LegendData
            for (int j = 0; j <= numsteps; j++) {
                var spacing = (max - min)/(numsteps);
                var vallegend = min + (spacing * j);
                var vallegendt = vallegend;

                double lv;
                // A domain of 0.00001 or less gives every legend entry the colour at position 0.
                if ((max - min) != 0 && Math.Abs(max-min) > 0.00001)  {
                        // lv is the entry's position in the domain, (vallegend - min) / (max -
                        // min), written as a reciprocal; at j = 0 the inner division by zero gives
                        // infinity and so lv = 0, and with min 0, max 90, j = 3 the value is 30
                        // and lv = 1/(90/30) ≈ 0.333.
                        lv = 1.0 / ((max - min) / (vallegend - min));
                } else { lv = 0; }

                CLegend.Add(new GH_Colour(Grp.ColourAt(lv)));
                TLegend.Add(new GH_String(vallegendt.ToString()));
                }

            // Colour my lines
            for (int i = 0; i < ResList.Count; i++) {
                if (ResList[i] != null) {

                    List<double> ResVals = ResList[i];

                    // Colours are appended in element-then-value order, matching the line order;
                    // values map linearly, so min 0, max 20 and value 5 give position 0.25.
                    double valrange = 1;
                    if (max != min && Math.Abs(max - min) > 0.00001) {
                        valrange = max - min;
                        foreach (double rs in ResVals) {
                        
                            double Vpos = (rs - min) / valrange;
                            ResultLineColors.Add(Grp.ColourAt(Vpos));
                        }
                    }
                    else if (min <= 0) {
                        // With a degenerate domain, every colour is the gradient start when min is
                        // zero or negative, and the gradient end when min is positive.
                        foreach (double rs in ResVals) {
                            ResultLineColors.Add(Grp.ColourAt(0)); 
                        }
                    } else {
                        foreach (double rs in ResVals) {
                            ResultLineColors.Add(Grp.ColourAt(1));
                        }
                    }
                }
            }
            

            // Setting Output -------------------------------------------

            DataTree<Line> LinePts = new DataTree<Line>();
            DataTree<double> Res = new DataTree<double>();
            DataTree<Mesh> ColMesh = new DataTree<Mesh>();

            // Line mode: outputs values and lines per element branch, copies all lines for
            // DrawViewportWires, and returns before any mesh is built.
            if (ShowColourPlot == false) {
                for (int i = 0; i < ResLineList.Count; i++) {
                    GH_Path p = new GH_Path(i);
                    LinePts.AddRange(ResLineList[i], p);
                    Res.AddRange(ResList[i], p);
                    foreach (Line l in ResLineList[i]) {
                        ResultLineList.Add(l);
                    }
                }
                DA.SetDataTree(0, Res);
                DA.SetDataTree(1, LinePts);
                DA.SetDataList(3, CLegend);
                DA.SetDataList(4, TLegend);
                return;
            }

            // Meshl gets one entry per plotted element, null when no valid quad was built, so its
            // index matches ResLineList and ResList.
            List<Mesh> Meshl = new List<Mesh>();
            List<bool> MeshI = new List<bool>();

            // Generate Mesh
            for (int j = 0; j < ResLineList.Count; j++) {
                List<Line> lns = ResLineList[j];
                Mesh Msh = new Mesh();
                // Each pair of neighbouring lines becomes one quad; the face order 1, 0, 2, 3
                // walks lPrev.To, lPrev.From, l.From, l.To, going around the strip rather than
                // across it.
                for (int i = 0; i < lns.Count - 1; i++) {
                    Line lPrev = lns[i];
                    Line l = lns[i + 1];


                    Mesh msh1 = new Mesh();
                    msh1.Vertices.Add(lPrev.From);
                    msh1.Vertices.Add(lPrev.To);
                    msh1.Vertices.Add(l.From);
                    msh1.Vertices.Add(l.To);
                    msh1.Faces.AddFace(1, 0, 2, 3);
                    // Quads that fail IsValid are left out of the element mesh.
                    if (msh1.IsValid) { Msh.Append(msh1); }}
                // An element with fewer than two lines, or with no valid quad, gets a null mesh.
                if (Msh.Faces.Count == 0) {
                    Meshl.Add(null);
                    MeshI.Add(false);
                } else {
                    // Merges the coincident corners that neighbouring quads share, so each line
                    // end appears once among the vertices.
                    Msh.Vertices.CombineIdentical(false, false);
                    Meshl.Add(Msh);
                }
            }

            // Value for vertices (mesh colouring)
            List<List<double>> VertValue = new List<List<double>>();
            // Each mesh vertex takes the value of the first result line within 0.001 of it;
            // because lines and values share order, counter j indexes ResList[i]. A vertex near no
            // line adds no value.
            for (int i = 0; i < Meshl.Count; i++) {
                if (Meshl[i] != null) {
                    List<Point3d> MPt = Meshl[i].Vertices.ToPoint3dArray().ToList();
                    List<Line> Lnova = ResLineList[i];
                    List<double> val = ResList[i];
                    List<double> Vert = new List<double>();
                    foreach ( Point3d PvT in MPt) { 
                                int j = 0;
                        foreach (Line Lin in Lnova) {
                            if (Lin.DistanceTo(PvT, true) < 0.001) {
                                Vert.Add(val[j]);
                                break;
                            } j++;
                        }
                    }
                    // VertValue gets entries only for non-null meshes, so the colouring loop below
                    // tracks its own index y.
                    VertValue.Add(Vert);
                }
            }

            // Colouring Mesh
            int y = 0;
            // Uses the same linear mapping as the line colours, but with a range of 1e-11 or less,
            // valrange stays 1 and positions become value minus min.
            for (int i = 0; i < Meshl.Count; i++) {
                if (Meshl[i] != null) {
                    List<double> VertV = VertValue[y];
                    List<Color> MCrl = new List<Color>();

                    double valrange = 1;
                    if (Math.Abs(max - min) > 0.00000000001) { valrange = max - min; }
                    foreach (double PvT in VertV) {
                        double Vpos = (PvT - min) / valrange;
                        MCrl.Add(Grp.ColourAt(Vpos));
                    }

                    Mesh msh;
                    // Colour_M pairs colour k with vertex k, the same order in which VertValue was
                    // built.
                    Colour_M(Meshl[i], MCrl, out msh);
                    ResultColouredMesh.Add(msh);
                    y++;
                }
                else { ResultColouredMesh.Add(null); }
            }

            // From here on, DrawViewportMeshes draws ResultColouredMesh.
            RTrigger = true;
            
            // ResultColouredMesh also has one entry per plotted element, so branch i of all three
            // trees describes the same element.
            for (int i = 0; i < ResLineList.Count; i++) {
                GH_Path p = new GH_Path(i);
                    LinePts.AddRange(ResLineList[i], p);
                    Res.AddRange(ResList[i], p);

                ColMesh.Add(ResultColouredMesh[i], p);
            }

            DA.SetDataTree(0, Res);
            DA.SetDataTree(1, LinePts);
            DA.SetDataTree(2, ColMesh);
            DA.SetDataList(3, CLegend);
            DA.SetDataList(4, TLegend);
            

        }

        protected override Bitmap Icon {get { return Properties.Resources.uf; }}
        public override Guid ComponentGuid {get {return new Guid("2cb41f9e-63a2-4d26-9f09-daf8197fc190");}}
        public override GH_Exposure Exposure {get {return GH_Exposure.secondary;}}


        /// <summary>
        /// Returns a duplicate of m with one vertex colour per vertex; when clrs is shorter than
        /// the vertex list, GH_MathUtil.WrapInteger cycles through it from the start. The return
        /// value is always true.
        /// </summary>
        private bool Colour_M(Mesh m, List<global::System.Drawing.Color> clrs, out Mesh ColouredMesh) {
            Mesh Mt = m.DuplicateMesh();
            // Clears the vertex colours of the input mesh m, while Mt receives the new colours.
            m.VertexColors.Clear();

            for (int i = 0; i <= m.Vertices.Count - 1; i++) {
                int index = GH_MathUtil.WrapInteger(i, clrs.Count);
                Mt.VertexColors.Add(clrs[index]);
            }
            ColouredMesh = Mt;
            return true;
        }
        /// <summary>
        /// Outlines every stored element curve, cast to Curve, in semi-transparent red, then, in
        /// line mode, each result line in the colour at the same index.
        /// </summary>
        public override void DrawViewportWires(global::Grasshopper.Kernel.IGH_PreviewArgs args) {
            if (this.Hidden) { return; }
            if (Locked) { return; }
            foreach (GeometryBase Gemo in DefeomedGeo) {
                if (Gemo != null) { 
                args.Display.DrawCurve(((Curve)Gemo), Color.FromArgb(100, 150, 0, 0), 2);
                }
            }

            if (ShowColourPlot == false) {
                for (int i = 0; i < ResultLineList.Count; i++) {
                    args.Display.DrawLine(ResultLineList[i], ResultLineColors[i], 2);
                }
            }
        }
        /// <summary>
        /// Draws the vertex-coloured meshes from the last colour-plot solve, skipping null entries
        /// for elements without a mesh.
        /// </summary>
        public override void DrawViewportMeshes(global::Grasshopper.Kernel.IGH_PreviewArgs args) {
            if(Hidden) { return; }
            if(Locked) { return; }
            if (!RTrigger) { return; }
            base.DrawViewportMeshes(args);
            if (ResultColouredMesh != null) {
                foreach (Mesh Mh in ResultColouredMesh) {
                    if (Mh!= null) { 
                    args.Display.DrawMeshFalseColors(Mh);}
                }
            }
        }

        /// <summary>
        /// Adds a checked toggle for the colour plot and a submenu with one swatch per gradient
        /// preset, each tagged with its index.
        /// </summary>
        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu) {
            base.AppendAdditionalComponentMenuItems(menu);
            GH_DocumentObject.Menu_AppendItem(menu, "Show Colour Plot", new EventHandler(this.ShowColPltItm_Clicked), true, ShowColourPlot);
            ToolStripMenuItem parent = (ToolStripMenuItem) GH_DocumentObject.Menu_AppendItem(menu, "Gradient Style", (EventHandler) null, true);
            if (parent.DropDown is ToolStripDropDownMenu)
                ((ToolStripDropDownMenu) ((ToolStrip) parent.DropDown)).ShowImageMargin = false;
            for (int index = 0; index <= this.GradientPresets.Count - 1; index++) {
                GH_GradientMenuItem ghGradientMenuItem = new GH_GradientMenuItem();
                ghGradientMenuItem.DisplayStyle = ToolStripItemDisplayStyle.None;
                ghGradientMenuItem.Text = "GRADIENT PRESET";
                ghGradientMenuItem.Margin = new Padding(1);
                ghGradientMenuItem.Gradient = this.GradientPresets[index];
                ghGradientMenuItem.Index = index;
                ((ToolStripItem) ghGradientMenuItem).MouseDown += new MouseEventHandler(this.GradItm_MouseDown);
                parent.DropDownItems.Add(ghGradientMenuItem);
            }
        }

        /// <summary>
        /// Records undo before changing Gradient and GradientIndex, then re-solves so lines, legend
        /// and mesh use the new gradient.
        /// </summary>
        private void GradItm_MouseDown(object sender, MouseEventArgs e) {
            GH_GradientMenuItem ghGradientMenuItem = (GH_GradientMenuItem)sender;
            this.RecordUndoEvent("Set Gradient");
            this.Gradient = ghGradientMenuItem.Gradient;
            this.GradientIndex = ghGradientMenuItem.Index;
            this.ExpireSolution(true);
        }
        /// <summary>
        /// Switching mode re-solves, because the mesh and line lists are filled only for the mode
        /// active during the solve.
        /// </summary>
        private void ShowColPltItm_Clicked(object sender, EventArgs e) {
            this.ShowColourPlot = !ShowColourPlot;
            this.ExpireSolution(true);
        }

        /// <summary>
        /// When the Type input has exactly one source and it is a value list, the list is set to
        /// dropdown mode and filled with ResultTypes, rewritten only when its count or any name
        /// differs.
        /// </summary>
        protected override void BeforeSolveInstance() {
            if (base.Params.Input[1].SourceCount > 0 && base.Params.Input[1].SourceCount == 1) {
                if (base.Params.Input[1].Sources[0] is GH_ValueList) {
                    GH_ValueList GHV = (GH_ValueList)base.Params.Input[1].Sources[0];
                    GHV.ListMode = GH_ValueListMode.DropDown;
                    if (GHV.ListItems.Count != ResultTypes.Count) {
                        GHV.ListItems.Clear();
                        for (int i = 0; i < this.ResultTypes.Count; i++) {
                            // Values are i + 1 so that they match the Type - 1 lookup in
                            // SolveInstance.
                            GHV.ListItems.Add(new GH_ValueListItem(ResultTypes[i], (i+1).ToString()));
                        }
                        GHV.ExpireSolution(true);
                    } else {
                        bool same = true;
                        for (int i = 0; i < this.ResultTypes.Count; i++) {
                            if (GHV.ListItems[i].Name != ResultTypes[i]) { same = false; break; }
                        }
                        if (same == false) {
                            GHV.ListItems.Clear();
                            for (int i = 0; i < this.ResultTypes.Count; i++) {
                                GHV.ListItems.Add(new GH_ValueListItem(ResultTypes[i], (i + 1).ToString()));
                            }
                            GHV.ExpireSolution(true);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Rotates n0 by the rotation that carries direction t0 onto t1, taking both as unit
        /// vectors: R = c I + [v]x + v v^T / (1 + c), where c is their dot product and v their
        /// cross product.
        /// </summary>
        public void movealongbeam(Vector3d t0, Vector3d t1, Vector3d n0, out Vector3d n1){

            List<List<double>> R = new List<List<double>>();
            for (int i = 0; i < 3; i++) {
                List<double> Ri = new List<double>() { 0, 0, 0 };
                R.Add(Ri);
            }

            double c = t0.X * t1.X + t0.Y * t1.Y + t0.Z * t1.Z;
            Vector3d v = new Vector3d(0, 0, 0);
            v.X = t0.Y * t1.Z - t0.Z * t1.Y;
            v.Y = t0.Z * t1.X - t0.X * t1.Z;
            v.Z = t0.X * t1.Y - t0.Y * t1.X;

            R[0][0] = c;
            R[1][1] = c;
            R[2][2] = c;

            // When c is -1 the vectors are opposite and only R = -I is applied, so n1 = -n0; for
            // t0 = (1,0,0), t1 = (0,1,0): c = 0, v = (0,0,1), and n0 = (0,1,0) maps to (-1,0,0).
            if (c != -1) {
                R[0][1] = -v.Z;
                R[0][2] = v.Y;
                R[1][0] = v.Z;
                R[1][2] = -v.X;
                R[2][0] = -v.Y;
                R[2][1] = v.X;

                double fv = 1 / (1 + c);
                R[0][0] += fv * v.X * v.X;
                R[0][1] += fv * v.X * v.Y;
                R[0][2] += fv * v.X * v.Z;
                R[1][0] += fv * v.Y * v.X;
                R[1][1] += fv * v.Y * v.Y;
                R[1][2] += fv * v.Y * v.Z;

                R[2][0] += fv * v.Z * v.X;
                R[2][1] += fv * v.Z * v.Y;
                R[2][2] += fv * v.Z * v.Z;
            }

            Vector3d n = new Vector3d(0, 0, 0);
            n.X = R[0][0] * n0.X + R[0][1] * n0.Y + R[0][2] * n0.Z;
            n.Y = R[1][0] * n0.X + R[1][1] * n0.Y + R[1][2] * n0.Z;
            n.Z = R[2][0] * n0.X + R[2][1] * n0.Y + R[2][2] * n0.Z;

            n1 = n;

        }
        /// <summary>
        /// Rotates n0 by angle, in radians, about unit axis t0; the Rodrigues term along t0 is left
        /// out, which is valid only because n0 must be perpendicular to t0, and any other n0 gives
        /// the zero vector.
        /// </summary>
        public void rotatearoundbeam(Vector3d t0, Vector3d n0, double angle, out Vector3d n1) {

            Vector3d n = new Vector3d();

            if (t0.IsPerpendicularTo(n0)) {
                List<List<double>> R = new List<List<double>>();
                for (int i = 0; i < 3; i++) {
                    List<double> Ri = new List<double>() { 0, 0, 0 };
                    R.Add(Ri);
                }

                R[0][0] = Math.Cos(angle);
                R[1][1] = Math.Cos(angle);
                R[2][2] = Math.Cos(angle);

                // These entries are sin(angle) times the cross-product matrix of t0; t0 = (0,0,1),
                // n0 = (1,0,0) and angle pi/2 give (0,1,0).
                R[0][1] = -Math.Sin(angle) * t0.Z;
                R[0][2] = Math.Sin(angle) * t0.Y;
                R[1][0] = Math.Sin(angle) * t0.Z;
                R[1][2] = -Math.Sin(angle) * t0.X;
                R[2][0] = -Math.Sin(angle) * t0.Y;
                R[2][1] = Math.Sin(angle) * t0.X;

                n.X = R[0][0] * n0.X + R[0][1] * n0.Y + R[0][2] * n0.Z;
                n.Y = R[1][0] * n0.X + R[1][1] * n0.Y + R[1][2] * n0.Z;
                n.Z = R[2][0] * n0.X + R[2][1] * n0.Y + R[2][2] * n0.Z;

            }

            n1 = n;
        }

        /// <summary>
        /// Both items are optional in the file; Gradient is then looked up again from
        /// GradientIndex, whether restored or left at the constructor's 2.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) {
            if (reader.ItemExists("GradientIndex"))
                this.GradientIndex = (int)reader.GetInt32("GradientIndex");
            if (reader.ItemExists("ShowColourPlot"))
                this.ShowColourPlot = reader.GetBoolean("ShowColourPlot");
            this.Gradient = this.GradientPresets[this.GradientIndex];
            return base.Read(reader);
        }
        /// <summary>
        /// Saves only the preset index and the plot mode, not the gradient itself, which Read
        /// rebuilds from the presets.
        /// </summary>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer) {
            writer.SetInt32("GradientIndex", this.GradientIndex);
            writer.SetBoolean("ShowColourPlot", ShowColourPlot);
            return base.Write(writer);
        }
    }
}
