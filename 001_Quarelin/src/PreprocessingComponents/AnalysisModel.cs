/*
 * Assembles a structural analysis model inside a Grasshopper component. SolveInstance casts the
 * analysis, element, support, load and displacement inputs and empties the shared TeDaSharpPlugIn
 * registries. It then calls AddUserData on each element and places supports, connects, loads and
 * forced displacements onto that user data by closest-point matching. The collected surfaces,
 * curves and boundary geometries become solver input text, and a refined StructuralModel built
 * from it goes to the single output. The same pass fills the private lists that DrawViewportWires
 * and DrawViewportMeshes read, so the preview always shows the last solve. Menu items change the
 * display flags, the penalty factor and the intersection tolerance, and Read and Write store them
 * with the document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Base;
using Grasshopper.Kernel;
using Quarelin.Sections;
using Quarelin.StructuralElements;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using TeDaSharp;
using TeDaSharp.Analyses;
using TeDaSharp.Elements;
using TeDaSharp.Materials;
using TeDaSharp.UserData;
using Quarelin.Utilities;
using Point = Rhino.Geometry.Point;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Attributes;

namespace Quarelin.PreprocessingComponents
{
    public partial class GHAnalysisModel : GH_Component
    {
        /// <summary>
        /// Registers the component under the Quarelin category and the Model subcategory, and sets
        /// the defaults that Read later overwrites when a saved document holds its own values:
        /// patch IDs, preprocessing and geometry shown, refinement hidden, IsCarat selected, and a
        /// penalty factor of 1.0e7.
        /// </summary>
        public GHAnalysisModel()
            : base("AnalysisModel", "AModel", "Assemble Isogeometric Analysis Model", "Quarelin", "Model")
        {
            ShowPatchIDs = true;
            ShowEdgeIDs = false;
            ShowCouplingIDs = false;
            ShowPrePro = true;
            ShowGeo = true;
            ShowRef = false;
            IsCarat = true;
            IsKratos = false;
            PenaltyFac = 1.0e7;

            // The tolerance starts from the active Rhino document's absolute tolerance. A plug-in
            // CouplingTolerance other than -1 takes precedence, and SolveInstance writes the
            // component's tolerance back to the plug-in, so a new component picks up the value
            // published by the last solve.
            IntersectionTolerance = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            if (TeDaSharpPlugIn.Instance.CouplingTolerance != -1)
                IntersectionTolerance = TeDaSharpPlugIn.Instance.CouplingTolerance;
        }

        #region Public Properties/Fields
        // public properties
        public bool ShowPatchIDs
        {
            get;
            set;
        }
        /// <summary>
        /// Restored by Read. When true, DrawViewportWires merges the allids labels with the patch
        /// labels at the same spots.
        /// </summary>
        public bool ShowEdgeIDs
        {
            get;
            set;
        }
        /// <summary>
        /// Restored by Read. When true, DrawViewportWires merges the coupling_ids labels into the
        /// label list after the edge labels.
        /// </summary>
        public bool ShowCouplingIDs
        {
            get;
            set;
        }
        /// <summary>
        /// Gates every support, load, coupling and cross-section drawing in DrawViewportWires, as
        /// well as the ShowRef drawing nested inside that block.
        /// </summary>
        public bool ShowPrePro
        {
            get;
            set;
        }
        /// <summary>
        /// Controls the plain geometry preview: element curves in the wire pass and shell breps in
        /// the mesh pass.
        /// </summary>
        public bool ShowGeo
        {
            get;
            set;
        }
        /// <summary>
        /// When on, DrawViewportMeshes draws no shaded breps, and DrawViewportWires adds refPts and
        /// refPatches if ShowPrePro is also on, so the refined view replaces the shaded one.
        /// </summary>
        public bool ShowRef
        {
            get;
            set;
        }
        /// <summary>
        /// IsCarat and IsKratos choose the input writer in SolveInstance. The IsCarat branch is
        /// tested first, so if both were true only it would run. The menu handlers always set the
        /// two as a pair with opposite values.
        /// </summary>
        public bool IsCarat
        {
            get;
            set;
        }
        public bool IsKratos
        {
            get;
            set;
        }
        /// <summary>
        /// Copied into TeDaSharpPlugIn.GlobPenaltyFactor on every solve. The menu text box edits
        /// it, and the new value takes effect on the next solve.
        /// </summary>
        public double PenaltyFac
        {
            get;
            set;
        }
        /// <summary>
        /// Written into TeDaSharpPlugIn.CouplingTolerance at the start of every solve, after the
        /// plug-in check.
        /// </summary>
        public double IntersectionTolerance
        {
            get;
            set;
        }


        // lists
        // prepro ids
        List<string> ids = new List<string>();
        /// <summary>
        /// Paired with ids by index. DrawViewportWires appends ids and ids_pt together, so the two
        /// lists must always hold the same number of entries.
        /// </summary>
        List<Point3d> ids_pt = new List<Point3d>();
        /// <summary>
        /// Control points and refined patches, drawn only while ShowRef and ShowPrePro are both on.
        /// </summary>
        List<Point3d> refPts = new List<Point3d>();
        List<Brep> refPatches = new List<Brep>();
        // highlighting (hovering) prepro ids
        List<string> allids = new List<string>();
        /// <summary>
        /// allids/allids_pt and coupling_ids/couplingIds_pt are parallel pairs like ids/ids_pt.
        /// Each label is merged into an existing label when its anchor lies within squared distance
        /// 0.1 of that label's anchor.
        /// </summary>
        List<Point3d> allids_pt = new List<Point3d>();
        List<string> coupling_ids = new List<string>();
        List<Point3d> couplingIds_pt = new List<Point3d>();
        // prepro points/curves
        List<GeometryBase> ptCrvs = new List<GeometryBase>();
        /// <summary>
        /// Colour index for the ptCrvs entry at the same position. It is passed to
        /// drawPointCoupling or drawCurveCoupling, so both lists must stay aligned.
        /// </summary>
        List<int> ptCrvsClr = new List<int>();
        List<GeometryBase> parameterLines = new List<GeometryBase>();
        // prepro point supports 
        List<StructuralElementSupportPoint> ptSups = new List<StructuralElementSupportPoint>();
        /// <summary>
        /// Point supports that carry explicit direction vectors go here instead of into ptSups,
        /// because they are drawn with drawPointSupportwDirections rather than with the per-axis
        /// glyphs.
        /// </summary>
        List<StructuralElementSupportPoint> ptSupsDirections = new List<StructuralElementSupportPoint>();
        // prepro point loads       
        List<StructuralElementLoadPoint> ptLoads = new List<StructuralElementLoadPoint>();
        // prepro curve supports
        List<StructuralBcElementSupportCurve> curveSupports = new List<StructuralBcElementSupportCurve>();
        List<StructuralBcElementSupportCurve> curveSupportsDirections = new List<StructuralBcElementSupportCurve>();
        // prepro curve loads
        List<StructuralBcElementLoadCurve> curveLoads = new List<StructuralBcElementLoadCurve>();
        // prepro surface loads
        List<StructuralBcElementLoadSurface> srfLoads = new List<StructuralBcElementLoadSurface>();
        // prepro connecting points      
        List<StructuralElementConnectingPoint> cctPoints = new List<StructuralElementConnectingPoint>();
        // prepro sliding points      
        List<StructuralElementSlidingPoint> slidingPoints = new List<StructuralElementSlidingPoint>();
        // for CCT - Axis Rotation Coupling       
        List<StructuralElementCouplingPointAxis> cPAPoints = new List<StructuralElementCouplingPointAxis>();
        // for beam and cable visualization       
        List<StructuralElement1D> strElements1D = new List<StructuralElement1D>();

        #endregion
        #region Private Properties/Fields
        // input
        StructuralAnalysis analysis;
        // private lists
        // prepro points
        List<GeometryBase> refineBrep_ptCrvs = new List<GeometryBase>();
        /// <summary>
        /// refineBrep_ptCrvs holds the Brep geometry of structural elements and scored_ptCrvs their
        /// curve geometry. Both are cleared and rebuilt on each solve and passed to the matching
        /// routines and the input writer. scored_ptCrvs also receives sliding-point and
        /// coupling-axis geometry during matching.
        /// </summary>
        List<GeometryBase> scored_ptCrvs = new List<GeometryBase>();

        // prepro visualizer and models for visualization
        VisualizerGH visualizerGH = new VisualizerGH(1.0, 1.0, 1.0, 1.0, 1.0, 1.0);

        /// <summary>
        /// Geometry copied from the elements on each solve purely for the preview: shaded shells,
        /// transparent reference breps and wire curves.
        /// </summary>
        List<Brep> strElements2DShellSurface = new List<Brep>();
        List<Brep> strBcBreps = new List<Brep>();
        List<Curve> strElementsCurves = new List<Curve>();

        /// <summary>
        /// Screen-size value passed to every load-drawing call. m_num_scribbler replaces it.
        /// </summary>
        public double m_screenSize = 15;

        #endregion

        #region Parameters
        /// <summary>
        /// The order of the calls fixes the indices SolveInstance reads: 0 analysis, 1 elements, 2
        /// supports, 3 loads, 4 displacement loads, 5 visualizer. Only 3, 4 and 5 are marked
        /// optional.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Analysis", "A", "Type of Analysis", GH_ParamAccess.item);
            pManager.AddGenericParameter("Structural Elements", "E", "Structural Elements, such as Shell, Beam, etc.", GH_ParamAccess.tree);
            pManager.AddGenericParameter("Supports", "S", "Supports", GH_ParamAccess.tree);
            pManager.AddGenericParameter("Loads", "L", "External Loads", GH_ParamAccess.tree);
            // Optional flags are set by index right after each add, so these indices must follow
            // the order of the AddGenericParameter calls.
            pManager[3].Optional = true;
            pManager.AddGenericParameter("DispLoad", "D", "Displacement Loads", GH_ParamAccess.tree);
            pManager[4].Optional = true;
            pManager.AddGenericParameter("Visualizer", "V", "Visualizer Options", GH_ParamAccess.item);
            pManager[5].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // The single output receives the StructuralModel built at the end of SolveInstance.
            pManager.AddGenericParameter("Analysis Model", "M", "Assembled isogeometric Analysis Model", GH_ParamAccess.item);
        }
        #endregion

        // tasks to do during the solve instance
        #region SolveInstance
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // INPUT
            // check for analysis
            if (!DA.GetData(0, ref analysis)) { return; }
            // check for structural elements
            var geometries = new GH_Structure<IGH_Goo>();
            // Elements arrive as a tree and are flattened. Null items and items that do not cast
            // to StructuralElement each produce a warning and are skipped, so one bad item does
            // not stop the solve.
            if (!DA.GetDataTree(1, out geometries)) { return; }
            var strElements = new List<StructuralElement>();
            foreach (var geoGoo in geometries.FlattenData())
            {
                if (geoGoo == null) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Corrupt structural element detected"); }
                else
                {
                    StructuralElement strEl;
                    var goo = geoGoo.CastTo(out strEl);
                    if (!goo) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Corrupt structural element detected: Invalid cast"); }
                    else
                    {
                        strElements.Add(strEl);
                    }
                }
            }

            // check for Supports
            var supportsTree = new GH_Structure<IGH_Goo>();
            // Without a supports tree the solve ends here, before any shared plug-in state is
            // cleared. Items that fail the cast are reported and dropped.
            if (!DA.GetDataTree(2, out supportsTree)) { return; }

            var strSupports = new List<StructuralBcElementSupport>();
            foreach (var supGoo in supportsTree.FlattenData())
            {
                StructuralBcElementSupport sup;
                var goo = supGoo.CastTo(out sup);
                if (!goo) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Corrupt support detected: Invalid cast"); }
                else
                {
                    strSupports.Add(sup);
                }
            }

            // check for Loads             
            var loadsTree = new GH_Structure<IGH_Goo>();
            // Loads use the same flatten, cast and warn pattern. They are sorted into point, curve
            // and surface kinds only after supports have been matched.
            if (!DA.GetDataTree(3, out loadsTree)) { return; }

            var strLoads = new List<StructuralBcElementLoad>();
            foreach (var loadGoo in loadsTree.FlattenData())
            {
                StructuralBcElementLoad load;
                var goo = loadGoo.CastTo(out load);
                if (!goo) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Corrupt load detected: Invalid cast"); }
                else
                {
                    strLoads.Add(load);
                }
            }

            // check for dispLoads             
            var dispLoadsTree = new GH_Structure<IGH_Goo>();
            // Displacement loads are kept as the base type here and split into point and curve
            // kinds further down.
            if (!DA.GetDataTree(4, out dispLoadsTree)) { return; }

            var strDispLoads = new List<StructuralElementDisplacement>();
            foreach (var loadGoo in dispLoadsTree.FlattenData())
            {
                StructuralElementDisplacement load;
                var goo = loadGoo.CastTo(out load);
                if (!goo) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Corrupt displacement load detected: Invalid cast"); }
                else
                {
                    strDispLoads.Add(load);
                }
            }

            // check for visualizer
            var visGH = new VisualizerGH();
            // The return value of GetData is ignored. If visGH ends up null, the existing
            // visualizer keeps its instance with all six scales reset to 1.0. Otherwise visGH
            // replaces it.
            DA.GetData(5, ref visGH);

            if (visGH == null) visualizerGH.set_VisualizerGH_scales(1.0, 1.0, 1.0, 1.0, 1.0, 1.0);
            else visualizerGH = visGH;
            // main part
            var stopwatch = new Stopwatch();
            var swatch = new Stopwatch();
            stopwatch.Start();

            // check for TeDaSharpConduit-PlugIn
            if (TeDaSharpPlugIn.Instance == null)
            {
                // Everything after this point reads and writes TeDaSharpPlugIn.Instance, so
                // without the plug-in the solve stops with an error.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "PlugIn Instance could not be found. Check if PlugIn is loaded!");
                return;
            }

            // Publishes the component's tolerance on the plug-in, where the constructor of any
            // newly placed component also reads it.
            TeDaSharpPlugIn.Instance.CouplingTolerance = IntersectionTolerance;

            // clear lists
            refineBrep_ptCrvs.Clear();
            // Calling TrimExcess after Clear also releases the capacity kept from the previous
            // solve.
            refineBrep_ptCrvs.TrimExcess();
            scored_ptCrvs.Clear();
            scored_ptCrvs.TrimExcess();
            // new Element Material List to remember already assigned materials (avoid multiple assignments)
            var alreadyAssignedMaterials = new List<ElementMaterial>();
            // The plug-in registries are global. Every solve empties them first, so IDs,
            // materials, LD curves, load combinations and boundary geometry from the previous run
            // do not carry into this model.
            TeDaSharpPlugIn.Instance.ElementIDs.Clear();
            TeDaSharpPlugIn.Instance.Properties.Clear();
            TeDaSharpPlugIn.Instance.Materials.Clear();
            TeDaSharpPlugIn.Instance.LDCurves.Clear();
            TeDaSharpPlugIn.Instance.LoadCombinations.Clear();

            TeDaSharpPlugIn.Instance.CouplElementsGeometry.Clear();
            TeDaSharpPlugIn.Instance.SupCrvGeometry.Clear();
            TeDaSharpPlugIn.Instance.LoadCrvGeometry.Clear();
            TeDaSharpPlugIn.Instance.LoadSrfGeometry.Clear();
            TeDaSharpPlugIn.Instance.SupCrvConstraints.Clear();
            TeDaSharpPlugIn.Instance.SupCrvDirections.Clear();
            TeDaSharpPlugIn.Instance.LoadCrvStyle.Clear();
            TeDaSharpPlugIn.Instance.LoadSrfStyle.Clear();
            TeDaSharpPlugIn.Instance.CouplElementsType.Clear();

            // Preview lists are emptied here and refilled further down. After an early return, the
            // preview therefore shows only what was added before the return, not the previous
            // model.
            ptSups.Clear();
            ptSupsDirections.Clear();
            ptLoads.Clear();
            srfLoads.Clear();
            curveSupports.Clear();
            curveLoads.Clear();
            cctPoints.Clear();
            slidingPoints.Clear();
            cPAPoints.Clear();
            strElements1D.Clear();

            strElements2DShellSurface.Clear();
            strBcBreps.Clear();
            strElementsCurves.Clear();


            parameterLines.Clear();

            // couplings collects Brep-based elements and strCurves curve-based elements. They are
            // later concatenated, surfaces first, into the element list of the StructuralModel.
            var couplings = new List<StructuralElement>();
            var strCurves = new List<StructuralElement>();

            // create LD curves
            if (analysis.Analysis is AnalysisNonLinear)
            {
                // For nonlinear analysis the global load-displacement curve is registered before
                // any load adds its own, so it is the first LD curve of this solve.
                var analysisNonLin = analysis.Analysis as AnalysisNonLinear;
                TeDaSharpPlugIn.Instance.AddLDCurve(analysisNonLin.LDC_global);

                // if there is at least one non-dummy curve, check if there are also load ld curves defined
                if (!analysisNonLin.LDC_global.isGlobalDummy)
                {
                    // A non-dummy global curve combined with any non-dummy local curve on a load
                    // or on a shell's surface load produces only a warning; assembly continues
                    // with both.
                    foreach (StructuralBcElementLoad load in strLoads)
                    {
                        if (load.LDCurve != null && !load.LDCurve.isDummy)
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "global and local Load-Displacement Curves are defined at the same time!");
                    }
                    foreach (StructuralElement elem in strElements)
                    {
                        if ((elem is StructuralElement2DShell) && (elem as StructuralElement2DShell).LoadSrf != null &&
                            (elem as StructuralElement2DShell).LoadSrf.LdCurve != null &&
                            !(elem as StructuralElement2DShell).LoadSrf.LdCurve.isDummy)
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "global and local Load-Displacement Curves are defined at the same time!");
                    }
                }
            }

            if (analysis.Analysis is AnalysisCuttingPatternVaReS)
            {
                // AnalysisCuttingPatternVaReS also registers its global LD curve, but skips the
                // local-curve checks.
                var analysisCPVARES = analysis.Analysis as AnalysisCuttingPatternVaReS;
                TeDaSharpPlugIn.Instance.AddLDCurve(analysisCPVARES.LDC_global);
            }

            // Parsing the assigned structural elements to the main components
            int cctCtr = 1;
            bool containsFofiItem = false;
            for (int i = 0; i < strElements.Count; i++)
            {
                StructuralElement strElement = strElements[i];
                // Shell surface loads get the nonlinear flag before AddUserData is called for the
                // element, so the flag is already set when user data is attached.
                if ((strElement.Geometry is Brep) && strElement is StructuralElement2DShell)
                {
                    StructuralElement2DShell currentElement = strElement as StructuralElement2DShell;
                    if (currentElement.LoadSrf != null)
                    {
                        if (analysis.Analysis is AnalysisNonLinear)
                            currentElement.LoadSrf.analysisIsNonlinear = true;
                        else
                            currentElement.LoadSrf.analysisIsNonlinear = false;
                    }
                }

                // The support, connect and load routines further down look up UserDataSurface and
                // UserDataCurve on this geometry, so the first element whose AddUserData fails
                // aborts the whole solve with an error.
                if (!strElement.AddUserData())
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Assigning UserData Failed!");
                    return;
                }

                // A Brep element feeds three lists: matching and assembly, the model's coupling
                // list, and the shaded preview. Its reference geometry, when present, is kept for
                // the transparent preview.
                if (strElement.Geometry is Brep)
                {
                    refineBrep_ptCrvs.Add(strElement.Geometry);
                    couplings.Add(strElement);
                    strElements2DShellSurface.Add((Brep)strElement.Geometry);
                    if (strElement.Ref_Geometry != null)
                        strBcBreps.Add((Brep)strElement.Ref_Geometry);
                }

                // Curve elements feed the matching curve list, the model list and the wire
                // preview. An element whose geometry is neither a Brep nor a Curve contributes
                // only its material.
                if (strElement.Geometry is Curve)
                {
                    scored_ptCrvs.Add(strElement.Geometry);
                    strCurves.Add(strElement);
                    strElementsCurves.Add((Curve)strElement.Geometry);
                }
                if (strElement.Is_Fofi)
                {
                    containsFofiItem = true;
                }
                alreadyAssignedMaterials.Add(strElement.Material);
                cctCtr++;
            }
            // Form-finding needs at least one element with Is_Fofi set. Without one, an error
            // message is added, but the solve still continues to the output.
            if (analysis.Analysis is AnalysisFormfinding && !containsFofiItem)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "There are no structural elements to be form found!");
            }

            // Parsing the assigned supports to the main components        
            var supGeometries = new List<GeometryBase>();
            // Supports are sorted by type. Point-like kinds are collected here and matched only
            // after every element carries user data and all curve and surface supports have been
            // turned into tagged copies.
            var pointSupports = new List<StructuralElementSupportPoint>();
            var cctPts = new List<StructuralElementConnectingPoint>();
            var slidingPts = new List<StructuralElementSlidingPoint>();
            var cPAPts = new List<StructuralElementCouplingPointAxis>();

            foreach (StructuralBcElementSupport supp in strSupports)
            {
                // The else-if chain tests types in this order, so a support that is an instance of
                // more than one listed type goes into the first matching list only.
                if (supp is StructuralElementSupportPoint)
                    pointSupports.Add((StructuralElementSupportPoint)supp);
                else if (supp is StructuralElementCouplingPointAxis)
                    cPAPts.Add((StructuralElementCouplingPointAxis)supp);
                else if (supp is StructuralElementConnectingPoint)
                    cctPts.Add((StructuralElementConnectingPoint)supp);
                else if (supp is StructuralElementSlidingPoint)
                    slidingPts.Add((StructuralElementSlidingPoint)supp);
                else if (supp is StructuralBcElementSupportCurve)
                {
                    // A curve support is stored for drawing and also turned into a tagged copy of
                    // its curve, which joins supGeometries for the input writer.
                    var curveSupp = supp as StructuralBcElementSupportCurve;
                    curveSupports.Add(curveSupp);
                    Curve crv;
                    addCurveSupport(curveSupp, out crv);
                    supGeometries.Add(crv);
                }
                else if (supp is StructuralBcElementSupportSurface)
                {
                    // A surface support adds a tagged brep copy to supGeometries. It is not kept
                    // in any drawing list.
                    var surfaceSupp = supp as StructuralBcElementSupportSurface;
                    Brep brep;
                    addSrfSupport(surfaceSupp, out brep);
                    supGeometries.Add(brep);
                }
            }

            // Assign PointSupport after its neighbour topology was defined 
            checkPointSupport(refineBrep_ptCrvs, scored_ptCrvs, pointSupports);
            // The matching order matters. Sliding-point and coupling-axis geometry is appended to
            // scored_ptCrvs only after point supports and connects have been matched, so those two
            // never search such curves, while point loads, displacement loads and the input writer
            // do.
            checkCCT(ref refineBrep_ptCrvs, ref scored_ptCrvs, cctPts);
            checkSlidingPts(ref refineBrep_ptCrvs, ref scored_ptCrvs, slidingPts);
            checkCPAPts(ref refineBrep_ptCrvs, ref scored_ptCrvs, cPAPts);


            // Parsing the assigned loads to the main components        

            var pointLoads = new List<StructuralElementLoadPoint>();

            // Each load is routed by independent type checks. The combination IDs of every load
            // are merged into the plug-in list without duplicates, whatever the load's kind.
            foreach (StructuralBcElementLoad load in strLoads)
            {
                if (load is StructuralElementLoadPoint)
                    pointLoads.Add(load as StructuralElementLoadPoint);

                //curve loads and surface loads are called to check if they need subdivisons
                if (load is StructuralBcElementLoadCurve)
                {
                    // A curve load that lands on a structural element's curve is attached to that
                    // element directly and returns a null curve, which is therefore not added to
                    // supGeometries.
                    var curveLoad = load as StructuralBcElementLoadCurve;
                    curveLoads.Add(curveLoad);
                    Curve crv;
                    addCurveLoad(curveLoad, out crv);
                    if (crv != null)
                        supGeometries.Add(crv);
                }
                if (load is StructuralBcElementLoadSurface)
                {
                    // A surface load is kept for drawing, and its tagged brep copy joins
                    // supGeometries.
                    var surfaceLoad = load as StructuralBcElementLoadSurface;
                    srfLoads.Add(surfaceLoad);
                    Brep brep;
                    addSrfLoad(surfaceLoad, out brep);
                    if (brep != null)
                        supGeometries.Add(brep);
                }

                // add combination id to global list
                foreach (int loadComId in load.LdComIDs)
                {
                    if (!TeDaSharpPlugIn.Instance.LoadCombinations.Contains(loadComId))
                        TeDaSharpPlugIn.Instance.LoadCombinations.Add(loadComId);
                }
            }

            //add point loads to the global lists
            checkPointLoad(refineBrep_ptCrvs, scored_ptCrvs, pointLoads);

            // Point loads are matched after the loop, and their combination IDs are merged as
            // well. If no load named any combination, combination 1 is created so the model always
            // has at least one load case.
            if (TeDaSharpPlugIn.Instance.LoadCombinations.Count == 0)
            {
                TeDaSharpPlugIn.Instance.LoadCombinations.Add(1); // add first load case (id=1)
            }
            else if (TeDaSharpPlugIn.Instance.LoadCombinations.Count > 1)
            {
                // With more than one combination, only AnalysisLinear passes without a warning.
                // The message states that only the lowest ID is considered.
                if (!(analysis.Analysis is AnalysisLinear))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Analysis type needs to be AnalysisLinear for several load cases. Only load case with lowest id will be considered!");
                }
            }

            // Parsing the assigned displacement loads to the main components     
            var pointDispLoads = new List<StructuralElementDisplacementPoint>();

            // Point displacements are collected for matching. Curve displacements become tagged
            // curve copies in supGeometries immediately, whatever the analysis type.
            foreach (StructuralElementDisplacement load in strDispLoads)
            {
                if (load is StructuralElementDisplacementPoint)
                    pointDispLoads.Add(load as StructuralElementDisplacementPoint);
                if (load is StructuralElementDisplacementCurve)
                {
                    var dispCurve = load as StructuralElementDisplacementCurve;
                    Curve crv;
                    addCurveDisplacement(dispCurve, out crv);
                    if (crv != null)
                        supGeometries.Add(crv);
                }
            }

            // Displacement loads under a non-nonlinear analysis only warn. Curve displacements
            // were still added above, whereas point displacements are matched only inside the
            // AnalysisNonLinear branch below.
            if (!(analysis.Analysis is AnalysisNonLinear) && strDispLoads.Count > 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Forced Displacement requires nonlinear Analysis!");
            }


            if (analysis.Analysis is AnalysisNonLinear)
            {
                //add dispLoads to the global lists
                checkPointDispLoads(refineBrep_ptCrvs, scored_ptCrvs, pointDispLoads);
            }



            //create outputOptions            
            TeDaSharpPlugIn.Instance.OutputOptions = analysis.Output;

            // Create Analysis Model
            var tempAnalysis = analysis.Analysis;

            // assemble IGA model
            swatch.Start();

            //assemble the isogeometric analysis model 
            tempAnalysis.GH_Messages.Clear();
            var inpTxt = new List<string>();
            // The penalty factor is set on the plug-in before the input writer runs, and set again
            // after the expiry check.
            TeDaSharpPlugIn.Instance.GlobPenaltyFactor = PenaltyFac; // set value for global penalty factor

            //assemble input text
            List<string> outputText = new List<string>();

            // Only the IsCarat branch produces input text. The IsKratos branch constructs an
            // InputJSON, adds a warning and leaves inpTxt empty.
            if (IsCarat)
            {
                inpTxt = new InputCarat(tempAnalysis)
                    .getInputText_GH(refineBrep_ptCrvs, scored_ptCrvs, supGeometries);
            }
            else if (IsKratos)
            {
                var inpKratos = new InputJSON(tempAnalysis);
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Quarelin is not yet able to run Kratos Multiphysics");
            }

            // The input text reaches outputText only when UtilitiesClass.HasExpired returns false.
            // Otherwise a warning is added and the model is built with no input lines.
            if (!UtilitiesClass.HasExpired())
            {
                outputText.AddRange(inpTxt);
                TeDaSharpPlugIn.Instance.GlobPenaltyFactor = PenaltyFac; // set value for global penalty factor
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Your version is expired. Please update Quarelin via www.updates.example");
            }

            swatch.Stop();


            // if there were any messages, no output Data should be generated
            if (tempAnalysis.GH_Messages.Count > 0)
            {
                foreach (var msg in tempAnalysis.GH_Messages)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, msg);
                    return;
                }
            }

            // Called only after the message check has passed, with the same surface and curve
            // lists the input writer received.
            refineBrepStructuralGeometry(refineBrep_ptCrvs, scored_ptCrvs);

            // Visualization Parts: Prepro, Reference                                

            foreach (StructuralElement element in strElements)
            {
                // Beams and cables go into strElements1D for cross-section drawing. No other
                // element kind is added.
                if (element is StructuralElement1DBeam)
                    strElements1D.Add(element as StructuralElement1DBeam);
                else if (element is StructuralElement1DCable)
                    strElements1D.Add(element as StructuralElement1DCable);
            }

            foreach (var supItem in strSupports)
            {
                // Connecting, sliding and coupling-axis supports are stored again here, for
                // drawing only, after the matching routines have run.
                if (supItem is StructuralElementConnectingPoint)
                    cctPoints.Add(supItem as StructuralElementConnectingPoint);
                else if (supItem is StructuralElementSlidingPoint)
                    slidingPoints.Add(supItem as StructuralElementSlidingPoint);
                else if (supItem is StructuralElementCouplingPointAxis)
                    cPAPoints.Add(supItem as StructuralElementCouplingPointAxis);
            }



            // The model's element list holds surfaces first, then curves, each group in input
            // order.
            var structElements = new List<StructuralElement>();
            foreach (var strSurface in couplings)
            {
                structElements.Add(strSurface);
            }
            foreach (var strCurve in strCurves)
            {
                structElements.Add(strCurve);
            }

            // The analysis kind is passed to StructuralModel as a string. A type that matches none
            // of these checks stays "NotDefined".
            var analysisType = "NotDefined";
            if (analysis.Analysis is AnalysisLinear)
                analysisType = "AnalysisLinear";
            else if (analysis.Analysis is AnalysisNonLinear)
                analysisType = "AnalysisNonLinear";
            else if (analysis.Analysis is AnalysisFormfinding)
                analysisType = "AnalysisFormfinding";
            else if (analysis.Analysis is AnalysisCuttingPattern)
                analysisType = "AnalysisCuttingPattern";
            else if (analysis.Analysis is AnalysisCuttingPatternVaReS)
                analysisType = "AnalysisCuttingPatternVaReS";

            // Outside AnalysisNonLinear, beam prestress options only produce a warning. The beams
            // are passed on unchanged.
            if (analysisType != "AnalysisNonLinear")
            {
                foreach (var crv in strCurves)
                {
                    var beam = crv as StructuralElement1DBeam;
                    if (beam != null)
                    {
                        if (beam.PrestressProp.mAutomaticPrestressBend1 || beam.PrestressProp.mAutomaticPrestressBend2 || beam.PrestressProp.mAutomaticPrestressTor || beam.PrestressProp.mPrestressCurve)
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Automatic Prestress options for beams are only available for Non-Linear Analysis. They will be ignored.");
                        }
                    }
                }
            }

            // outputText is empty when the IsCarat writer did not run or when the expiry check
            // failed.
            var structModel = new StructuralModel(tempAnalysis.Name, outputText, structElements, analysis.Output, analysisType, IsCarat);

            //refine geometry                    
            var distTol = DocumentTolerance();
            // Refinement uses the document tolerance, with mode 1 for AnalysisCuttingPatternVaReS
            // and mode 0 for every other analysis.
            if (analysis.Analysis is AnalysisCuttingPatternVaReS)
            {
                structModel.RefineGeometry(distTol, 1);
            }
            else
            {
                structModel.RefineGeometry(distTol, 0);
            }

            stopwatch.Stop();

            // Output
            DA.SetData(0, structModel);
        }
        #endregion


        // misc
        // ------------------------------------------------------------------------------------------------------------------------------ //
        #region Icon

        protected override Bitmap Icon //20x20
        {
            get
            {

                // Returns the embedded bitmap resource shown on the canvas.
                return Properties.Resources.uc;
            }
        }

        #endregion

        #region Component Info
        public override Guid ComponentGuid
        {
            // This GUID identifies the component in saved definitions and must stay fixed, or
            // saved files would no longer find it.
            get { return new Guid("{d371e9e8-a4fe-47ad-865f-c4b38bc15708}"); }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        public override bool IsPreviewCapable
        {
            // Lets Grasshopper call the DrawViewport methods of this component.
            get { return true; }
        }
        #endregion

        #region Toggle Methods
        /// <summary>
        /// Rebuilt each time the menu opens. Four check items mirror the current flags, and two
        /// text boxes show the current penalty factor and intersection tolerance; key presses in
        /// those boxes go to the KeyDown handlers.
        /// </summary>
        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            GH_DocumentObject.Menu_AppendItem(menu, "Show Patch IDs", menuOption_showPatchIDs, true, ShowPatchIDs);
            GH_DocumentObject.Menu_AppendItem(menu, "Show PreProcessing", menuOption_showPrePro, true, ShowPrePro);
            GH_DocumentObject.Menu_AppendItem(menu, "Show Geometry", menuOption_showGeo, true, ShowGeo);
            GH_DocumentObject.Menu_AppendItem(menu, "Show Refinement", menuOption_showRef, true, ShowRef);
            var pen = GH_DocumentObject.Menu_AppendItem(menu, "Penalty Factor");
            // Hides the image margin of the submenu, so the text box is not indented.
            if (pen.DropDown is ToolStripDropDownMenu) ((ToolStripDropDownMenu)pen.DropDown).ShowImageMargin = false;
            var GHpenButton = new GH_MenuTextBox(pen.DropDown, Convert.ToString(PenaltyFac), true) { }; //like a clickable sub-menu
            GHpenButton.KeyDown += penaltyNumber_KeyDown;

            var dist = GH_DocumentObject.Menu_AppendItem(menu, "Intersection Tolerance");
            if (dist.DropDown is ToolStripDropDownMenu) ((ToolStripDropDownMenu)dist.DropDown).ShowImageMargin = false;
            var GHtoleranceButton = new GH_MenuTextBox(dist.DropDown, Convert.ToString(IntersectionTolerance), true) { }; //like a clickable sub-menu
            GHtoleranceButton.KeyDown += distanceNumber_KeyDown;
        }
        /// <summary>
        /// Each toggle flips one flag and expires the solution, which reruns SolveInstance and
        /// redraws the preview with the new setting.
        /// </summary>
        private void menuOption_showPatchIDs(object sender, EventArgs e)
        {
            ShowPatchIDs = !ShowPatchIDs;
            ExpireSolution(true);
        }
        private void menuOption_showPrePro(object sender, EventArgs e)
        {
            ShowPrePro = !ShowPrePro;
            ExpireSolution(true);
        }
        private void menuOption_showGeo(object sender, EventArgs e)
        {
            ShowGeo = !ShowGeo;
            ExpireSolution(true);
        }
        private void menuOption_showRef(object sender, EventArgs e)
        {
            ShowRef = !ShowRef;
            ExpireSolution(true);
        }
        /// <summary>
        /// Selects the IsCarat writer and clears IsKratos, keeping the two flags opposite.
        /// </summary>
        private void menuOption_showCarat(object sender, EventArgs e)
        {
            IsCarat = true;
            IsKratos = false;
            ExpireSolution(true);
        }
        /// <summary>
        /// Mirror of menuOption_showCarat: IsKratos true and IsCarat false, followed by a new
        /// solve.
        /// </summary>
        private void menuOption_showKratos(object sender, EventArgs e)
        {
            IsCarat = false;
            IsKratos = true;
            ExpireSolution(true);
        }

        private void penaltyNumber_KeyDown(GH_MenuTextBox sender, KeyEventArgs e)
        {

            var keyState = e.KeyCode;
            if (keyState == Keys.Return)
            {
                try
                {
                    PenaltyFac = Convert.ToDouble(sender.Text);
                }
                catch (FormatException)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unable to convert '" + sender.Text + "' to a Double.");
                }
                catch (OverflowException)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, sender.Text + " is outside the range of a Double.");
                }
                return;
            }
            if (keyState == Keys.Escape)
            {
                return;
            }
        }
        /// <summary>
        /// Same parsing rules as penaltyNumber_KeyDown, applied to IntersectionTolerance. The new
        /// value reaches the plug-in on the next SolveInstance.
        /// </summary>
        private void distanceNumber_KeyDown(GH_MenuTextBox sender, KeyEventArgs e)
        {

            var keyState = e.KeyCode;
            if (keyState == Keys.Return)
            {
                try
                {
                    IntersectionTolerance = Convert.ToDouble(sender.Text);
                }
                catch (FormatException)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unable to convert '" + sender.Text + "' to a Double.");
                }
                catch (OverflowException)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, sender.Text + " is outside the range of a Double.");
                }
                return;
            }
            if (keyState == Keys.Escape)
            {
                return;
            }
        }

        /// <summary>
        /// Stores the scroller value as the screen size used by every load glyph, then redraws the
        /// active Rhino document's views.
        /// </summary>
        private void m_num_scribbler(object sender, GH_DigitScrollerEventArgs e)
        {
            var num = (Control)sender;
            m_screenSize = Convert.ToDouble(e.Value);
            Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
        }

        #endregion

        #region Data Serialization
        /// <summary>
        /// Each key is read only when present, so a document saved without a setting keeps the
        /// constructor default. base.Read runs last to load the component's standard state.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // to save the toggle settings for the user
            if (reader.ItemExists("ShowPatchIDs"))
            {
                ShowPatchIDs = reader.GetBoolean("ShowPatchIDs");
            }
            if (reader.ItemExists("ShowEdgeIDs"))
            {
                ShowEdgeIDs = reader.GetBoolean("ShowEdgeIDs");
            }
            if (reader.ItemExists("ShowCouplingIDs"))
            {
                ShowCouplingIDs = reader.GetBoolean("ShowCouplingIDs");
            }
            if (reader.ItemExists("ShowPrePro"))
            {
                ShowPrePro = reader.GetBoolean("ShowPrePro");
            }
            if (reader.ItemExists("ShowGeo"))
            {
                ShowGeo = reader.GetBoolean("ShowGeo");
            }
            if (reader.ItemExists("ShowRef"))
            {
                ShowRef = reader.GetBoolean("ShowRef");
            }
            if (reader.ItemExists("IsCarat"))
            {
                IsCarat = reader.GetBoolean("IsCarat");
            }
            if (reader.ItemExists("IsKratos"))
            {
                IsKratos = reader.GetBoolean("IsKratos");
            }
            if (reader.ItemExists("PenaltyFac"))
            {
                PenaltyFac = reader.GetDouble("PenaltyFac");
            }
            if (reader.ItemExists("IntersectionTolerance"))
            {
                IntersectionTolerance = reader.GetDouble("IntersectionTolerance");
            }
            return base.Read(reader);
        }
        /// <summary>
        /// Writes every setting under the same keys Read checks. A key renamed here but not in Read
        /// would lose the saved value on reload.
        /// </summary>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // to save the toggle settings for the user
            writer.SetBoolean("ShowPatchIDs", ShowPatchIDs);
            writer.SetBoolean("ShowEdgeIDs", ShowEdgeIDs);
            writer.SetBoolean("ShowCouplingIDs", ShowCouplingIDs);
            writer.SetBoolean("ShowPrePro", ShowPrePro);
            writer.SetBoolean("ShowGeo", ShowGeo);
            writer.SetBoolean("ShowRef", ShowRef);
            writer.SetBoolean("IsCarat", IsCarat);
            writer.SetBoolean("IsKratos", IsKratos);
            writer.SetDouble("PenaltyFac", PenaltyFac);
            writer.SetDouble("IntersectionTolerance", IntersectionTolerance);
            return base.Write(writer);
        }
        #endregion

        #region Preview drawing
        // drawing the preview //20x20
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            // get the hidden info
            if (Hidden) { return; }
            // get the locked info
            if (Locked) { return; }

            var swatch = new Stopwatch();
            swatch.Start();

            //draw geo
            if (ShowGeo)
            {
                // Only curve elements are drawn in this pass. Shell breps are shaded in
                // DrawViewportMeshes.
                foreach (var curve in strElementsCurves)
                {
                    var col = args.WireColour;
                    args.Display.DrawCurve(curve, col);
                }
            }

            // Labels are collected into parallel text and location lists, so IDs from different
            // sources at one spot become a single text.
            var labelString = new List<string>();
            var labelLocation = new List<Point3d>();

            if (ShowPatchIDs && ids.Count > 0)
            {
                labelString.AddRange(ids);
                labelLocation.AddRange(ids_pt);
            }

            // Each edge label is appended to the first existing label whose anchor lies within
            // squared distance 0.1; otherwise it becomes a new label. Example: anchors (0,0,0) and
            // (0.2,0.2,0) have a squared distance of 0.08, so "P1" and "E3" merge into "P1 E3".
            if (ShowEdgeIDs && allids.Count > 0)
                for (int j = 0; j < allids_pt.Count; j++)
                {
                    var idAdded = false;
                    for (int i = 0; i < labelLocation.Count; i++)
                        if ((allids_pt[j] - labelLocation[i]).SquareLength < 0.1)
                        {
                            labelString[i] += " " + allids[j];
                            idAdded = true;
                            break;
                        }
                    if (!idAdded)
                    {
                        labelString.Add(allids[j]);
                        labelLocation.Add(allids_pt[j]);
                    }
                }

            // Coupling labels are merged the same way after the edge labels, so they can join a
            // label that already combines patch and edge IDs.
            if (ShowCouplingIDs && coupling_ids.Count > 0)
                for (int i = 0; i < coupling_ids.Count; i++)
                {
                    var cIdAdded = false;
                    for (int j = 0; j < labelLocation.Count; j++)
                        if ((couplingIds_pt[i] - labelLocation[j]).SquareLength < 0.1)
                        {
                            labelString[j] += " " + coupling_ids[i];
                            cIdAdded = true;
                            break;
                        }
                    if (!cIdAdded)
                    {
                        labelString.Add(coupling_ids[i]);
                        labelLocation.Add(couplingIds_pt[i]);
                    }
                }

            //draw IDs
            Plane plane;
            // The far frustum plane supplies the text orientation. Only its origin is moved to
            // each label, so every label faces the view.
            args.Viewport.GetFrustumFarPlane(out plane);
            if (ShowPatchIDs | ShowEdgeIDs | ShowCouplingIDs)
                for (int i = 0; i < labelString.Count; i++)
                {

                    string idString = labelString[i].ToString();
                    double defaultRadius = 10.0;
                    Point3d idLocation = labelLocation[i];
                    plane.Origin = idLocation;
                    double factor;
                    // GetWorldToScreenScale returns pixels per world unit at the label, so 10 /
                    // factor keeps the text about 10 pixels high at any zoom. At 50 pixels per
                    // unit, the text height is 0.2.
                    args.Viewport.GetWorldToScreenScale(idLocation, out factor);
                    double isReturnDouble = defaultRadius / factor;
                    var idText = new Text3d(idString, plane, isReturnDouble);
                    args.Display.Draw3dText(idText, new ColorCMYK(0.0, 0.0, 0.0, 0.0));
                    // A new Text3d is created for each label on every draw and is disposed right
                    // after use.
                    idText.Dispose();
                }

            if (ShowPrePro)
            {
                // Coupling and connect glyphs are skipped when their scale is at or below 1e-8,
                // while supports and loads are skipped only when their scale is exactly 0.
                if (visualizerGH.scale_fac_coup > 0.00000001)
                {
                    for (int i = 0; i < ptCrvs.Count; i++)
                    {
                        // ptCrvs can mix Point and Curve geometry. Each entry uses the colour at
                        // the same index in ptCrvsClr.
                        if (ptCrvs[i] is Point)
                        {
                            var ptraw = ptCrvs[i] as Point;
                            var point = new Point3d(ptraw.Location.X, ptraw.Location.Y, ptraw.Location.Z);
                            visualizerGH.drawPointCoupling(args, point, ptCrvsClr[i]);
                        }
                        if (ptCrvs[i] is Curve)
                            visualizerGH.drawCurveCoupling(args, (Curve)ptCrvs[i], ptCrvsClr[i]);
                    }
                }

                //draw point and curve restraints       
                if (visualizerGH.scale_fac_supp != 0)
                {
                    foreach (var supInfo in ptSups)
                        visualizerGH.drawPointSupport(args, supInfo.Point, supInfo.dispX, supInfo.dispY, supInfo.dispZ, supInfo.clamped);
                    foreach (var supInfo in ptSupsDirections)
                        visualizerGH.drawPointSupportwDirections(args, supInfo.Point, supInfo.directions);
                    // Curve supports whose curve is null are skipped rather than drawn.
                    for (int i = 0; i < curveSupports.Count; i++)
                        if (curveSupports[i].Curve != null)
                            visualizerGH.drawCurveSupport(args, curveSupports[i].Curve, curveSupports[i].dispX, curveSupports[i].dispY, curveSupports[i].dispZ, curveSupports[i].clamped, curveSupports[i].directions);
                }
                if (visualizerGH.scale_fac_load != 0)
                {
                    // Each load's direction components are scaled by its factor before drawing,
                    // and every load call receives m_screenSize.
                    foreach (var loadInfo in ptLoads)
                        visualizerGH.drawPointLoad(args, loadInfo.Point, loadInfo.directionX * loadInfo.factor, loadInfo.directionY * loadInfo.factor, loadInfo.directionZ * loadInfo.factor, m_screenSize);
                    for (int i = 0; i < curveLoads.Count; i++)
                        if (curveLoads[i].Curve != null)
                            visualizerGH.drawCurveLoad(args, curveLoads[i].Curve, curveLoads[i].directionX * curveLoads[i].factor, curveLoads[i].directionY * curveLoads[i].factor, curveLoads[i].directionZ * curveLoads[i].factor, m_screenSize);
                    for (int i = 0; i < srfLoads.Count; i++)
                        if (srfLoads[i].Brep != null)
                        {
                            // Surface loads choose a glyph by type string. "PRES" and "PRES_FL"
                            // pass only the factor as a pressure, "SNOW" passes the scaled
                            // direction to the snow glyph, and any other type uses the generic
                            // surface-load glyph.
                            if (srfLoads[i].type == "PRES" || srfLoads[i].type == "PRES_FL")
                                visualizerGH.drawSurfacePressureLoad(args, srfLoads[i].Brep, srfLoads[i].factor, m_screenSize);
                            else if (srfLoads[i].type == "SNOW")
                                visualizerGH.drawSurfaceSnowLoad(args, srfLoads[i].Brep, srfLoads[i].directionX * srfLoads[i].factor, srfLoads[i].directionY * srfLoads[i].factor, srfLoads[i].directionZ * srfLoads[i].factor, m_screenSize);
                            else
                                visualizerGH.drawSurfaceLoad(args, srfLoads[i].Brep, srfLoads[i].directionX * srfLoads[i].factor, srfLoads[i].directionY * srfLoads[i].factor, srfLoads[i].directionZ * srfLoads[i].factor, m_screenSize);
                        }
                }
                if (visualizerGH.scale_fac_cct > 0.00000001)
                {
                    foreach (var info in cctPoints)
                        visualizerGH.drawPointConnect(args, info.Point1, info.Point2);
                }
                // Connecting points, sliding points and coupling axes all use scale_fac_cct as
                // their on/off threshold.
                if (visualizerGH.scale_fac_cct > 0.00000001)
                {
                    foreach (var info in slidingPoints)
                        visualizerGH.drawPointSliding(args, info.Point1, info.Curve1, info.Curve2);
                }
                if (visualizerGH.scale_fac_cct > 0.00000001)
                {
                    foreach (var info in cPAPoints)
                        visualizerGH.drawPointCouplingAxis(args, info.Point1, info.Axis);
                }

                // Cross sections are drawn when scale_fac_crosssec exceeds 1e-8. The same scale
                // multiplies pipe diameter, box height and width, and cable diameter.
                if (visualizerGH.scale_fac_crosssec > 0.00000001)
                {
                    foreach (var element in strElements1D)
                    {
                        if (element is StructuralElement1DBeam)
                        {
                            var element1DBeam = element as StructuralElement1DBeam;
                            // A beam whose section has no section curve is drawn as its axis curve
                            // only, and the loop moves on to the next element.
                            if (!element1DBeam.Section.hasSectionCrv)
                            {
                                var beamCrv = element1DBeam.Geometry as Curve;
                                if (beamCrv == null)
                                    continue;
                                args.Display.DrawCurve(beamCrv, args.WireColour);
                                continue;
                            }
                            var crv = element1DBeam.Geometry as Curve;
                            if (crv != null)
                            {
                                var t = new List<double>();
                                var moved_n0 = new List<Vector3d>();
                                var moved_t0 = new List<Vector3d>();
                                var beamAxisTangents = new List<Vector3d>();
                                var rotAngles = new List<double>();
                                // Each section entry gives a curve parameter mT and an orientation
                                // mAxis. mAxis is projected onto the plane normal to the unit
                                // tangent, then normalised. Example: tangent (1,0,0) and axis
                                // (1,0,1) give a dot product of 1 and n = (0,0,1). The axis must
                                // not be parallel to the tangent, or the length becomes zero.
                                foreach (var sectionAxis in element1DBeam.Sections)
                                {
                                    var tangent = crv.TangentAt(sectionAxis.mT);
                                    var cross = tangent.X * sectionAxis.mAxis.X + tangent.Y * sectionAxis.mAxis.Y + tangent.Z * sectionAxis.mAxis.Z;
                                    var n = sectionAxis.mAxis - cross * tangent;
                                    n = n / n.Length;
                                    t.Add(sectionAxis.mT);
                                    beamAxisTangents.Add(tangent);
                                    moved_n0.Add(n);
                                }

                                var t_upperdomain = crv.GetLength();

                                var innerPoints0 = new List<Point3d>();
                                var innerPoints1 = new List<Point3d>();
                                var outerPoints0 = new List<Point3d>();
                                var outerPoints1 = new List<Point3d>();

                                var sectionResolution = Convert.ToInt32(t_upperdomain / 2);

                                var beamNurbsCurve = crv.ToNurbsCurve();
                                if (beamNurbsCurve != null && beamNurbsCurve.Points.Count > sectionResolution)
                                    sectionResolution = beamNurbsCurve.Points.Count;
                                if (sectionResolution < 10)
                                    sectionResolution = 10;
                                // The first section is the reference frame, with rotation angle 0.
                                // This step and the indexing below need Sections to hold at least
                                // one entry.
                                moved_t0.Add(moved_n0[0]);
                                rotAngles.Add(0.0);
                                // For each later section, the first normal is carried along the
                                // curve to that section's tangent. The angle between the carried
                                // normal and the section's own normal is stored, so all sections
                                // are compared in one common frame.
                                for (int i = 1; i < moved_n0.Count; i++)
                                {
                                    var t0 = beamAxisTangents[0];
                                    var t1 = beamAxisTangents.Count != 1 ? beamAxisTangents[i] : beamAxisTangents[0];

                                    var rotAxis = new Vector3d();
                                    // IsParallelTo returns 1 for the same direction, -1 for the
                                    // opposite direction and 0 otherwise. For the same direction
                                    // the first normal needs no transport.
                                    if ((t1).IsParallelTo(t0) == 1)
                                    {
                                        rotAxis = moved_n0[0];
                                    }
                                    else if ((t1).IsParallelTo(t0) == -1)
                                    {
                                        // Opposite tangents are handled here instead of in
                                        // movealongbeam, by building a helper axis from a tangent
                                        // sampled part-way along the curve. The sample parameter
                                        // is recomputed as (domTStart - Domain[0]) * 0.5 until
                                        // that tangent is no longer antiparallel to the start
                                        // tangent. With domain [0, 8], the samples fall at 4, then
                                        // 2, 1 and so on.
                                        var domTStart = crv.Domain[1];
                                        var prevNormDer = crv.TangentAt((domTStart - crv.Domain[0]) * 0.5);
                                        while (prevNormDer.IsParallelTo(beamAxisTangents[0]) == -1)
                                        {
                                            domTStart = (domTStart - crv.Domain[0]) * 0.5;
                                            prevNormDer = crv.TangentAt((domTStart - crv.Domain[0]) * 0.5);
                                        }
                                        // n0Tilde is the normalised cross product of the start
                                        // tangent and the sampled tangent, so it is perpendicular
                                        // to the start tangent.
                                        var n0Tilde = new Vector3d();
                                        n0Tilde.X = beamAxisTangents[0].Y * prevNormDer.Z - beamAxisTangents[0].Z * prevNormDer.Y;
                                        n0Tilde.Y = beamAxisTangents[0].Z * prevNormDer.X - beamAxisTangents[0].X * prevNormDer.Z;
                                        n0Tilde.Z = beamAxisTangents[0].X * prevNormDer.Y - beamAxisTangents[0].Y * prevNormDer.X;
                                        n0Tilde /= n0Tilde.Length;
                                        var ref0 = new List<List<double>>();
                                        for (int dim0 = 0; dim0 < 3; dim0++)
                                        {
                                            var list1 = new List<double> { 0.0, 0.0, 0.0 };
                                            ref0.Add(list1);
                                        }
                                        ref0[0][0] = -1.0;
                                        ref0[1][1] = -1.0;
                                        ref0[2][2] = -1.0;
                                        ref0[0][0] += 2 * n0Tilde.X * n0Tilde.X;
                                        ref0[0][1] = 2 * n0Tilde.X * n0Tilde.Y;
                                        ref0[0][2] = 2 * n0Tilde.X * n0Tilde.Z;
                                        ref0[1][0] = 2 * n0Tilde.Y * n0Tilde.X;
                                        ref0[1][1] += 2 * n0Tilde.Y * n0Tilde.Y;
                                        ref0[1][2] = 2 * n0Tilde.Y * n0Tilde.Z;
                                        ref0[2][0] = 2 * n0Tilde.Z * n0Tilde.X;
                                        ref0[2][1] = 2 * n0Tilde.Z * n0Tilde.Y;
                                        ref0[2][2] += 2 * n0Tilde.Z * n0Tilde.Z;
                                        rotAxis.X = ref0[0][0] * moved_n0[0].X + ref0[0][1] * moved_n0[0].Y + ref0[0][2] * moved_n0[0].Z;
                                        rotAxis.Y = ref0[1][0] * moved_n0[0].X + ref0[1][1] * moved_n0[0].Y + ref0[1][2] * moved_n0[0].Z;
                                        rotAxis.Z = ref0[2][0] * moved_n0[0].X + ref0[2][1] * moved_n0[0].Y + ref0[2][2] * moved_n0[0].Z;

                                    }
                                    else
                                        movealongbeam(beamAxisTangents[0], beamAxisTangents[i], moved_n0[0], out rotAxis);
                                    // rotAxis_n = t_i × rotAxis lies a quarter turn ahead of the
                                    // carried normal in the section plane. The sign of its dot
                                    // product with the section normal decides whether the angle
                                    // lies beyond pi.
                                    var rotAxis_n = Vector3d.CrossProduct(beamAxisTangents[i], rotAxis);
                                    var angle = Vector3d.Multiply(rotAxis, moved_n0[i]);
                                    var tester = Vector3d.Multiply(moved_n0[i], rotAxis_n);
                                    var dDistance = rotAxis.Length * moved_n0[i].Length;
                                    // dCos is the cosine between the carried normal and the
                                    // section normal. Values within 1e-12 of plus or minus one are
                                    // snapped to exactly one so Math.Acos never sees a value just
                                    // outside its range. For example, 1.0000000000002 becomes 1.0,
                                    // giving angle 0.
                                    var dCos = angle / dDistance;
                                    if (Math.Abs(1 - Math.Abs(dCos)) < 0.000000000001)
                                        dCos = Math.Sign(dCos) * 1.0;
                                    var add_angle = Math.Acos(dCos);
                                    // Acos only returns 0 to pi, so a negative tester maps the
                                    // result to 2pi minus it. An acos of 0.5 rad with a negative
                                    // tester is stored as about 5.78 rad.
                                    if (tester < -0.000000000001)
                                        add_angle = (2 * Math.PI) - add_angle;
                                    rotAngles.Add(add_angle);
                                }

                                // Pipe sections place four offset points per sample at the scaled
                                // radius, half the scaled diameter.
                                if (element1DBeam.Section is SectionPipe)
                                {
                                    var pipeSection = element1DBeam.Section as SectionPipe;
                                    var radius = pipeSection.Diameter * 0.5 * visualizerGH.scale_fac_crosssec;
                                    for (int i = 1; i < moved_n0.Count; i++)
                                    {
                                        // Each span between sections i-1 and i is sampled at div_t
                                        // + 1 parameters. div_t is the parameter span rounded to
                                        // an integer, with a minimum of 7. A span of 3.4 gives 7
                                        // steps and 8 samples; a span of 12.6 gives 13 steps.
                                        var div_t = Convert.ToInt32(t[i] - t[i - 1]);
                                        if (div_t < 7)
                                            div_t = 7;
                                        for (int j = 0; j <= div_t; j++)
                                        {
                                            var t_jdiv = t[i - 1] + ((t[i] - t[i - 1]) * j / div_t);
                                            var pt_on_curve = new Point3d(crv.PointAt(t_jdiv));

                                            var tangent = crv.TangentAt(t_jdiv);

                                            // The reference normal is carried to the local tangent
                                            // with the same three cases as above: unchanged for a
                                            // parallel tangent, the half-turn construction for an
                                            // antiparallel one, and movealongbeam otherwise.
                                            var moved_n = moved_n0[0];
                                            if (beamAxisTangents[0].IsParallelTo(tangent) == 1)
                                            {
                                                moved_n = moved_n0[0];
                                            }
                                            else if (beamAxisTangents[0].IsParallelTo(tangent) == -1)
                                            {
                                                var domTStart = Convert.ToDouble(t_jdiv);
                                                var prevNormDer = crv.TangentAt((domTStart - crv.Domain[0]) * 0.5);
                                                while (prevNormDer.IsParallelTo(beamAxisTangents[0]) == -1)
                                                {
                                                    domTStart = (domTStart - crv.Domain[0]) * 0.5;
                                                    prevNormDer = crv.TangentAt((domTStart - crv.Domain[0]) * 0.5);
                                                }
                                                var n0Tilde = new Vector3d();
                                                n0Tilde.X = beamAxisTangents[0].Y * prevNormDer.Z - beamAxisTangents[0].Z * prevNormDer.Y;
                                                n0Tilde.Y = beamAxisTangents[0].Z * prevNormDer.X - beamAxisTangents[0].X * prevNormDer.Z;
                                                n0Tilde.Z = beamAxisTangents[0].X * prevNormDer.Y - beamAxisTangents[0].Y * prevNormDer.X;
                                                n0Tilde /= n0Tilde.Length;
                                                var ref0 = new List<List<double>>();
                                                for (int dim0 = 0; dim0 < 3; dim0++)
                                                {
                                                    var list1 = new List<double> { 0.0, 0.0, 0.0 };
                                                    ref0.Add(list1);
                                                }
                                                ref0[0][0] = -1.0;
                                                ref0[1][1] = -1.0;
                                                ref0[2][2] = -1.0;
                                                ref0[0][0] += 2 * n0Tilde.X * n0Tilde.X;
                                                ref0[0][1] = 2 * n0Tilde.X * n0Tilde.Y;
                                                ref0[0][2] = 2 * n0Tilde.X * n0Tilde.Z;
                                                ref0[1][0] = 2 * n0Tilde.Y * n0Tilde.X;
                                                ref0[1][1] += 2 * n0Tilde.Y * n0Tilde.Y;
                                                ref0[1][2] = 2 * n0Tilde.Y * n0Tilde.Z;
                                                ref0[2][0] = 2 * n0Tilde.Z * n0Tilde.X;
                                                ref0[2][1] = 2 * n0Tilde.Z * n0Tilde.Y;
                                                ref0[2][2] += 2 * n0Tilde.Z * n0Tilde.Z;
                                                moved_n.X = ref0[0][0] * moved_n0[0].X + ref0[0][1] * moved_n0[0].Y + ref0[0][2] * moved_n0[0].Z;
                                                moved_n.Y = ref0[1][0] * moved_n0[0].X + ref0[1][1] * moved_n0[0].Y + ref0[1][2] * moved_n0[0].Z;
                                                moved_n.Z = ref0[2][0] * moved_n0[0].X + ref0[2][1] * moved_n0[0].Y + ref0[2][2] * moved_n0[0].Z;

                                            }
                                            else
                                            {
                                                movealongbeam(beamAxisTangents[0], tangent, moved_n0[0], out moved_n);
                                            }

                                            // The twist between neighbouring sections is wrapped
                                            // into -pi to pi so the interpolation takes the
                                            // shorter way round. Angles 0.1 and 6.2 differ by 6.1,
                                            // which becomes 6.1 - 2pi, about -0.18.
                                            var diffRotAngles = rotAngles[i] - rotAngles[i - 1];
                                            if (Math.Abs(diffRotAngles) > Math.PI)
                                            {
                                                diffRotAngles += -(diffRotAngles / (Math.Abs(diffRotAngles)) * 2 * Math.PI);
                                            }
                                            // The angle moves linearly from the previous section's
                                            // angle at j = 0 to that angle plus the wrapped
                                            // difference at j = div_t.
                                            var rotAngle = rotAngles[i - 1] + (diffRotAngles * j / div_t);

                                            Vector3d rotated_n;
                                            // Rotating the carried normal about the tangent gives
                                            // the local section normal. cross_n = tangent ×
                                            // rotated normal completes a right-handed pair across
                                            // the section.
                                            rotatearoundbeam(tangent, moved_n, rotAngle, out rotated_n);

                                            var cross_n = new Vector3d(tangent.Y * rotated_n.Z - tangent.Z * rotated_n.Y, tangent.Z * rotated_n.X - tangent.X * rotated_n.Z, tangent.X * rotated_n.Y - tangent.Y * rotated_n.X);

                                            // The four points at plus and minus radius along
                                            // rotated_n and cross_n trace four lines along the
                                            // pipe. Every span appends to the same four lists, so
                                            // the drawer receives one continuous sequence per
                                            // line.
                                            var offset_point_p0 = new Point3d(pt_on_curve.X + radius * rotated_n.X, pt_on_curve.Y + radius * rotated_n.Y, pt_on_curve.Z + radius * rotated_n.Z);
                                            innerPoints0.Add(offset_point_p0);
                                            var offset_point_p1 = new Point3d(pt_on_curve.X + radius * cross_n.X, pt_on_curve.Y + radius * cross_n.Y, pt_on_curve.Z + radius * cross_n.Z);
                                            innerPoints1.Add(offset_point_p1);
                                            var offset_point_p2 = new Point3d(pt_on_curve.X - radius * rotated_n.X, pt_on_curve.Y - radius * rotated_n.Y, pt_on_curve.Z - radius * rotated_n.Z);
                                            outerPoints0.Add(offset_point_p2);
                                            var offset_point_p3 = new Point3d(pt_on_curve.X - radius * cross_n.X, pt_on_curve.Y - radius * cross_n.Y, pt_on_curve.Z - radius * cross_n.Z);
                                            outerPoints1.Add(offset_point_p3);
                                        }
                                    }
                                    // Drawn once, after every span of the beam has been sampled.
                                    visualizerGH.drawBeamSectionPipe(args, innerPoints0, innerPoints1, outerPoints0, outerPoints1);
                                }
                                else if (element1DBeam.Section is SectionBox)
                                {
                                    var boxtypeSection = element1DBeam.Section as SectionBox;
                                    // Box sections use half the scaled height along rotated_n and
                                    // half the scaled width along cross_n. Their four sign
                                    // combinations give the rectangle's corners at each sample.
                                    var yUp = (boxtypeSection.height * (visualizerGH.scale_fac_crosssec) * 0.5);
                                    var zBordLeft = (boxtypeSection.width * (visualizerGH.scale_fac_crosssec) * 0.5);

                                    for (int i = 1; i < moved_n0.Count; i++)
                                    {
                                        var div_t = Convert.ToInt32(t[i] - t[i - 1]);
                                        if (div_t < 7)
                                            div_t = 7;
                                        for (int j = 0; j <= div_t; j++)
                                        {
                                            var t_jdiv = t[i - 1] + ((t[i] - t[i - 1]) * j / div_t);
                                            var pt_on_curve = new Point3d(crv.PointAt(t_jdiv));

                                            var tangent = crv.TangentAt(t_jdiv);

                                            // Same transport of the reference normal as in the
                                            // pipe branch, repeated for box sections.
                                            var moved_n = moved_n0[0];
                                            if (beamAxisTangents[0].IsParallelTo(tangent) == 1)
                                            {
                                                moved_n = moved_n0[0];
                                            }
                                            else if (beamAxisTangents[0].IsParallelTo(tangent) == -1)
                                            {
                                                var domTStart = Convert.ToDouble(t_jdiv);
                                                var prevNormDer = crv.TangentAt((domTStart - crv.Domain[0]) * 0.5);
                                                while (prevNormDer.IsParallelTo(beamAxisTangents[0]) == -1)
                                                {
                                                    domTStart = (domTStart - crv.Domain[0]) * 0.5;
                                                    prevNormDer = crv.TangentAt((domTStart - crv.Domain[0]) * 0.5);
                                                }
                                                var n0Tilde = new Vector3d();
                                                n0Tilde.X = beamAxisTangents[0].Y * prevNormDer.Z - beamAxisTangents[0].Z * prevNormDer.Y;
                                                n0Tilde.Y = beamAxisTangents[0].Z * prevNormDer.X - beamAxisTangents[0].X * prevNormDer.Z;
                                                n0Tilde.Z = beamAxisTangents[0].X * prevNormDer.Y - beamAxisTangents[0].Y * prevNormDer.X;
                                                n0Tilde /= n0Tilde.Length;
                                                var ref0 = new List<List<double>>();
                                                for (int dim0 = 0; dim0 < 3; dim0++)
                                                {
                                                    var list1 = new List<double> { 0.0, 0.0, 0.0 };
                                                    ref0.Add(list1);
                                                }
                                                ref0[0][0] = -1.0;
                                                ref0[1][1] = -1.0;
                                                ref0[2][2] = -1.0;
                                                ref0[0][0] += 2 * n0Tilde.X * n0Tilde.X;
                                                ref0[0][1] = 2 * n0Tilde.X * n0Tilde.Y;
                                                ref0[0][2] = 2 * n0Tilde.X * n0Tilde.Z;
                                                ref0[1][0] = 2 * n0Tilde.Y * n0Tilde.X;
                                                ref0[1][1] += 2 * n0Tilde.Y * n0Tilde.Y;
                                                ref0[1][2] = 2 * n0Tilde.Y * n0Tilde.Z;
                                                ref0[2][0] = 2 * n0Tilde.Z * n0Tilde.X;
                                                ref0[2][1] = 2 * n0Tilde.Z * n0Tilde.Y;
                                                ref0[2][2] += 2 * n0Tilde.Z * n0Tilde.Z;
                                                moved_n.X = ref0[0][0] * moved_n0[0].X + ref0[0][1] * moved_n0[0].Y + ref0[0][2] * moved_n0[0].Z;
                                                moved_n.Y = ref0[1][0] * moved_n0[0].X + ref0[1][1] * moved_n0[0].Y + ref0[1][2] * moved_n0[0].Z;
                                                moved_n.Z = ref0[2][0] * moved_n0[0].X + ref0[2][1] * moved_n0[0].Y + ref0[2][2] * moved_n0[0].Z;
                                            }
                                            else
                                            {
                                                movealongbeam(beamAxisTangents[0], tangent, moved_n0[0], out moved_n);
                                            }

                                            var diffRotAngles = rotAngles[i] - rotAngles[i - 1];
                                            if (Math.Abs(diffRotAngles) > Math.PI)
                                            {
                                                diffRotAngles += -(diffRotAngles / (Math.Abs(diffRotAngles)) * 2 * Math.PI);
                                            }
                                            var rotAngle = rotAngles[i - 1] + (diffRotAngles * j / div_t);

                                            Vector3d rotated_n;
                                            rotatearoundbeam(tangent, moved_n, rotAngle, out rotated_n);

                                            var cross_n = new Vector3d(tangent.Y * rotated_n.Z - tangent.Z * rotated_n.Y, tangent.Z * rotated_n.X - tangent.X * rotated_n.Z, tangent.X * rotated_n.Y - tangent.Y * rotated_n.X);

                                            // Corners: p4 is +height +width, p5 +height -width, p6
                                            // -height +width, p7 -height -width. Each corner has
                                            // its own list, so drawBeamSection can join matching
                                            // corners along the beam.
                                            var offset_point_p4 = new Point3d(pt_on_curve.X + yUp * rotated_n.X + zBordLeft * cross_n.X, pt_on_curve.Y + yUp * rotated_n.Y + zBordLeft * cross_n.Y, pt_on_curve.Z + yUp * rotated_n.Z + zBordLeft * cross_n.Z);
                                            innerPoints0.Add(offset_point_p4);
                                            var offset_point_p5 = new Point3d(pt_on_curve.X + yUp * rotated_n.X - zBordLeft * cross_n.X, pt_on_curve.Y + yUp * rotated_n.Y - zBordLeft * cross_n.Y, pt_on_curve.Z + yUp * rotated_n.Z - zBordLeft * cross_n.Z);
                                            innerPoints1.Add(offset_point_p5);
                                            var offset_point_p6 = new Point3d(pt_on_curve.X - yUp * rotated_n.X + zBordLeft * cross_n.X, pt_on_curve.Y - yUp * rotated_n.Y + zBordLeft * cross_n.Y, pt_on_curve.Z - yUp * rotated_n.Z + zBordLeft * cross_n.Z);
                                            outerPoints0.Add(offset_point_p6);
                                            var offset_point_p7 = new Point3d(pt_on_curve.X - yUp * rotated_n.X - zBordLeft * cross_n.X, pt_on_curve.Y - yUp * rotated_n.Y - zBordLeft * cross_n.Y, pt_on_curve.Z - yUp * rotated_n.Z - zBordLeft * cross_n.Z);
                                            outerPoints1.Add(offset_point_p7);
                                        }
                                    }
                                    visualizerGH.drawBeamSection(args, innerPoints0, innerPoints1, outerPoints0, outerPoints1);
                                }
                                else
                                {
                                    // Any other section type draws only the beam axis.
                                    args.Display.DrawCurve(crv, args.WireColour);
                                }
                            }
                        }
                        if (element is StructuralElement1DCable)
                        {
                            var cable = element as StructuralElement1DCable;
                            // Cables are drawn as a tube whose radius is half the scaled diameter.
                            // The cast requires cable geometry to be a Curve.
                            visualizerGH.drawCableSection(args, (Curve)cable.Geometry, cable.Diameter * visualizerGH.scale_fac_crosssec * 0.5);
                        }
                        // Reference geometry of a 1D element, when present, is drawn as a wire
                        // curve in the wire colour.
                        if (element.Ref_Geometry != null)
                            args.Display.DrawCurve((Curve)element.Ref_Geometry, args.WireColour);
                    }
                }

                // Nested inside the ShowPrePro block, so refinement points and patch wires need
                // both ShowPrePro and ShowRef.
                if (ShowRef) //currently for all type of structures
                {
                    foreach (var refPoint in refPts)
                        visualizerGH.drawControlPoint(args, refPoint);
                    foreach (var refPatch in refPatches)
                        visualizerGH.drawRefinedBrepWires(args, refPatch);
                }
                swatch.Stop();
            }
        }

        /// <summary>
        /// Shades shell breps only when ShowGeo is on and ShowRef is off, so the refined wire view
        /// is not covered by shading.
        /// </summary>
        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            // get the hidden info
            if (Hidden) { return; }
            // get the locked info
            if (Locked) { return; }
            if (!ShowGeo || ShowRef) { return; }

            foreach (var brep in strElements2DShellSurface)
            {
                var material = args.ShadeMaterial;
                args.Display.DrawBrepShaded(brep, material);
            }
            if (strBcBreps != null)
            {
                foreach (var refBrep in strBcBreps)
                {
                    // Reference breps use a copy of the shade material with 0.9 front and back
                    // transparency, so the shells stay visible through them.
                    var refMaterial = new DisplayMaterial(args.ShadeMaterial);
                    refMaterial.Transparency = 0.9;
                    refMaterial.BackTransparency = 0.9;
                    args.Display.DrawBrepShaded(refBrep, refMaterial);
                }
            }
            base.DrawViewportMeshes(args);
        }

        //      beam rotation around c0 axis
        //      Input: 
        //      t0: Tangent at simulated beam starting point (arb. length)
        //      t1: Tangent at simulated beam current position
        //      n0: Section beam axis at simulated beam starting point (arb. length)
        //      Output:
        //      n1: Section beam axis at simulated beam current position
        public void movealongbeam(Vector3d t0, Vector3d t1, Vector3d n0, out Vector3d n1)
        {

            // Builds the rotation that turns tangent t0 into tangent t1 and applies it to n0: R =
            // cos I + [c]x + c c^T / (1 + cos), with c = t0 × t1 and cos = t0 · t1. Example: t0 =
            // (1,0,0), t1 = (0,1,0) and n0 = (0,0,1) give c = (0,0,1) and cos = 0, so n1 =
            // (0,0,1), because n0 lies on the rotation axis.
            var ref1 = new List<List<double>>();
            for (int dim0 = 0; dim0 < 3; dim0++)
            {
                var list1 = new List<double> { 0.0, 0.0, 0.0 };
                ref1.Add(list1);
            }
            // The dot product is used directly as the cosine and the cross product as the scaled
            // axis, so both tangents must be unit vectors for R to be a rotation.
            var cosAngle = t0.X * t1.X + t0.Y * t1.Y + t0.Z * t1.Z;
            var c0 = new Vector3d(0, 0, 0);
            c0.X = t0.Y * t1.Z - t0.Z * t1.Y;
            c0.Y = t0.Z * t1.X - t0.X * t1.Z;
            c0.Z = t0.X * t1.Y - t0.Y * t1.X;
            ref1[0][0] = cosAngle;
            ref1[1][1] = cosAngle;
            ref1[2][2] = cosAngle;
            //Rodriguez-Matrix
            //requires coerced transformation case of parallel vectors      
            if (cosAngle != -1)
            {
                // Reached only when cos is not exactly -1, where 1/(1+cos) would divide by zero.
                // For exactly opposite tangents the matrix stays cos I = -I, and n1 is simply -n0.
                ref1[0][1] = -c0.Z;
                ref1[0][2] = c0.Y;
                ref1[1][0] = c0.Z;
                ref1[1][2] = -c0.X;
                ref1[2][0] = -c0.Y;
                ref1[2][1] = c0.X;
                // cambda = 1/(1+cos) grows very large for nearly opposite tangents. Callers send
                // IsParallelTo == -1 to their own half-turn construction before reaching this
                // point.
                var cambda = 1.0 / (1 + cosAngle);
                ref1[0][0] += cambda * c0.X * c0.X;
                ref1[0][1] += cambda * c0.X * c0.Y;
                ref1[0][2] += cambda * c0.X * c0.Z;
                ref1[1][0] += cambda * c0.Y * c0.X;
                ref1[1][1] += cambda * c0.Y * c0.Y;
                ref1[1][2] += cambda * c0.Y * c0.Z;
                ref1[2][0] += cambda * c0.Z * c0.X;
                ref1[2][1] += cambda * c0.Z * c0.Y;
                ref1[2][2] += cambda * c0.Z * c0.Z;
            }
            // Matrix times n0, written out row by row.
            var b1 = new Vector3d(0, 0, 0);
            b1.X = ref1[0][0] * n0.X + ref1[0][1] * n0.Y + ref1[0][2] * n0.Z;
            b1.Y = ref1[1][0] * n0.X + ref1[1][1] * n0.Y + ref1[1][2] * n0.Z;
            b1.Z = ref1[2][0] * n0.X + ref1[2][1] * n0.Y + ref1[2][2] * n0.Z;
            n1 = b1;

        }

        //directional vector of t0, points to a rotation axis around the directional vector t0.       
        public void rotatearoundbeam(Vector3d t0, Vector3d n0, double angle, out Vector3d n1)
        {

            // Rotates n0 by angle about axis t0 using cos I + sin [t0]x. This equals the full
            // Rodrigues rotation only when t0 is a unit vector and n0 is perpendicular to it,
            // because the omitted (1 - cos) t0 t0^T term then contributes nothing. Example: t0 =
            // (0,0,1), n0 = (1,0,0) and angle pi/2 give (0,1,0).
            var ref1 = new List<List<double>>();
            for (int dim0 = 0; dim0 < 3; dim0++)
            {
                var list1 = new List<double> { 0.0, 0.0, 0.0 };
                ref1.Add(list1);
            }

            var outVector = new Vector3d();
            // IsPerpendicularTo uses Rhino's default angle tolerance. When n0 is not
            // perpendicular, outVector stays the zero vector and that is what the caller receives.
            if (t0.IsPerpendicularTo(n0))
            {
                ref1[0][0] = Math.Cos(angle);
                ref1[1][1] = Math.Cos(angle);
                ref1[2][2] = Math.Cos(angle);
                ref1[0][1] = -Math.Sin(angle) * t0.Z;
                ref1[0][2] = Math.Sin(angle) * t0.Y;
                ref1[1][0] = Math.Sin(angle) * t0.Z;
                ref1[1][2] = -Math.Sin(angle) * t0.X;
                ref1[2][0] = -Math.Sin(angle) * t0.Y;
                ref1[2][1] = Math.Sin(angle) * t0.X;

                outVector.X = ref1[0][0] * n0.X + ref1[0][1] * n0.Y + ref1[0][2] * n0.Z;
                outVector.Y = ref1[1][0] * n0.X + ref1[1][1] * n0.Y + ref1[1][2] * n0.Z;
                outVector.Z = ref1[2][0] * n0.X + ref1[2][1] * n0.Y + ref1[2][2] * n0.Z;
            }
            n1 = outVector;
        }

        /// <summary>
        /// Clears earlier point and vertex supports on every element's user data, then matches each
        /// point support against structural curves first and surfaces second. A support attaches
        /// only where the element's GroupID is listed in its CouplingIDs. If no curve or surface
        /// takes it, a warning is added and the support is ignored.
        /// </summary>
        private void checkPointSupport(List<GeometryBase> structSurfaces, List<GeometryBase> structCrvs,
             List<StructuralElementSupportPoint> pointSupports)
        {
            foreach (Brep element in structSurfaces)
            {
                foreach (var face in element.Faces)
                {
                    // Clearing first means only the supports matched in this pass remain on the
                    // user data.
                    var userData = face.UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                    userData.myElementDataSurface.clearVerticeSupports();
                }
            }
            foreach (var element in structCrvs)
            {
                if (element is Curve)
                {
                    var userData = (element as Curve).UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
                    userData.myElementDataCurve.clearPointSupports();
                }
            }
            foreach (StructuralElementSupportPoint pointSupport in pointSupports)
            {
                var addedSupport = false;

                // Direction vectors are converted to nested double lists, the form the user-data
                // methods take. The list stays empty when the support has no directions.
                var directions = new List<List<double>>();
                if (pointSupport.directions.Count != 0)
                {
                    directions = new List<List<double>>();
                    foreach (Vector3d vector in pointSupport.directions)
                    { directions.Add(new List<double> { vector.X, vector.Y, vector.Z }); }
                }

                for (int structCurvesInd = 0; structCurvesInd < structCrvs.Count; ++structCurvesInd)
                {
                    var curTrimCrv = (structCrvs[structCurvesInd] as Curve);

                    var curveNurb = curTrimCrv.ToNurbsCurve();
                    var dist2Start = curTrimCrv.PointAtStart.DistanceTo(pointSupport.Point);
                    var dist2End = curTrimCrv.PointAtEnd.DistanceTo(pointSupport.Point);
                    double parameter;
                    curveNurb.ClosestPoint(pointSupport.Point, out parameter);
                    var userData = (structCrvs[structCurvesInd] as Curve).UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
                    // Both end distances are absolute, 0.0001 model units, independent of the
                    // document tolerance. A curve end qualifies for an end support only on a
                    // non-periodic curve when fewer than three directions are given.
                    if (dist2Start < 0.0001 || dist2End < 0.0001)
                    {
                        //periodic curve doesn't have individual domain start- or endpoints
                        if (directions.Count < 3 && !curTrimCrv.IsPeriodic)
                        {
                            // Absent user data stops the whole routine with an error, so later
                            // point supports are left unmatched and unreported.
                            if (userData == null)
                            {
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Trying to add Support to Object without UserData!");
                                return;
                            }

                            // The first curve whose GroupID is coupled takes the end support at
                            // normalised parameter 0.0 or 1.0. A point lying at both ends of a
                            // closed, non-periodic curve gets both.
                            if (pointSupport.CouplingIDs.Contains(userData.myElementDataCurve.GroupID))
                            {
                                if (pointSupport.directions.Count != 0)
                                {
                                    ptSupsDirections.Add(pointSupport);
                                }
                                else
                                {
                                    ptSups.Add(pointSupport);
                                }

                                if (dist2Start < 0.0001)
                                {
                                    userData.myElementDataCurve.addPointSupport(0.0, pointSupport.dispX, pointSupport.dispY,
                                         pointSupport.dispZ, pointSupport.rotT1, pointSupport.rotT2, directions);
                                    addedSupport = true;
                                }

                                if (dist2End < 0.0001)
                                {
                                    userData.myElementDataCurve.addPointSupport(1.0, pointSupport.dispX, pointSupport.dispY,
                                         pointSupport.dispZ, pointSupport.rotT1, pointSupport.rotT2, directions);
                                    addedSupport = true;
                                }
                                // Leaving the curve loop here means the support attaches to at
                                // most one curve.
                                break;
                            }
                        }
                    }

                    // When the end case did not apply, this closest-point test covers interior
                    // points, ends of periodic curves and supports with three or more directions,
                    // and adds a vertex support at the raw curve parameter.
                    if (curveNurb.PointAt(parameter).DistanceTo(pointSupport.Point) < 0.0001 &&
                        pointSupport.CouplingIDs.Contains(userData.myElementDataCurve.GroupID))
                    {
                        if (pointSupport.directions.Count != 0)
                        {
                            ptSupsDirections.Add(pointSupport);
                        }
                        else
                        {
                            ptSups.Add(pointSupport);
                        }
                        userData.myElementDataCurve.addVertexSupport(parameter, -1, pointSupport.dispX, pointSupport.dispY,
                                pointSupport.dispZ, pointSupport.clamped, pointSupport.rotX, pointSupport.rotY, pointSupport.rotZ,
                                pointSupport.rotT1, pointSupport.rotT2, pointSupport.rotT3, directions);
                        addedSupport = true;
                        break;
                    }
                }

                // Surfaces are searched only when no curve took the support.
                if (!addedSupport)
                {
                    // The closest-point search reaches ten times the document tolerance, while
                    // acceptance uses a fixed 0.0002.
                    var tolerance = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
                    for (int structBrepInd = 0; structBrepInd < structSurfaces.Count; ++structBrepInd)
                    {
                        var curTrimSrf = structSurfaces[structBrepInd] as Brep;
                        Point3d closestPoint;
                        ComponentIndex ci;
                        double s; double t;
                        Vector3d normal;
                        curTrimSrf.ClosestPoint(pointSupport.Point, out closestPoint, out ci, out s, out t, tolerance * 10.0, out normal);

                        // The component index tells whether the closest point lies inside a face
                        // or on an edge. Any other component type matches nothing for this brep.
                        if (ci.ComponentIndexType == ComponentIndexType.BrepFace)
                        {
                            var surfaceface = curTrimSrf.Faces[ci.Index].UnderlyingSurface();
                            if (closestPoint.DistanceTo(pointSupport.Point) < 0.0002)
                            {
                                var userData = surfaceface.UserData.Find(typeof(UserDataSurface)) as UserDataSurface; //returns null if no data available
                                if (userData == null)
                                {
                                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Trying to add Support to Object without UserData!");
                                    return;
                                }

                                if (pointSupport.CouplingIDs.Contains(userData.myElementDataSurface.GroupID))
                                {
                                    userData.myElementDataSurface.addVertexSupport(s, t, pointSupport.dispX,
                                        pointSupport.dispY, pointSupport.dispZ, directions);
                                    addedSupport = true;

                                    if (pointSupport.directions.Count != 0)
                                    {
                                        ptSupsDirections.Add(pointSupport);
                                    }
                                    else
                                    {
                                        ptSups.Add(pointSupport);
                                    }
                                    break;
                                }
                            }
                        }

                        else if (ci.ComponentIndexType == ComponentIndexType.BrepEdge)
                        {
                            //uniform face index array
                            var faceIndices = curTrimSrf.Edges[ci.Index].AdjacentFaces();

                            // On an edge, the first adjacent face is used, and the point is
                            // projected again onto that face's underlying surface to get
                            // parameters in its own domain.
                            var joinedSrf = curTrimSrf.Faces[faceIndices[0]].UnderlyingSurface();
                            double u_para; double v_para;
                            joinedSrf.ClosestPoint(pointSupport.Point, out u_para, out v_para);
                            var joinedClosestPoint = joinedSrf.PointAt(u_para, v_para);

                            if (joinedClosestPoint.DistanceTo(pointSupport.Point) < 0.0002)
                            {
                                var userData = joinedSrf.UserData.Find(typeof(UserDataSurface)) as UserDataSurface; //returns null if not available
                                if (userData == null)
                                {
                                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Trying to add Support to Object without UserData!");
                                    return;
                                }

                                if (pointSupport.CouplingIDs.Contains(userData.myElementDataSurface.GroupID))
                                {
                                    userData.myElementDataSurface.addVertexSupport(u_para, v_para, pointSupport.dispX,
                                        pointSupport.dispY, pointSupport.dispZ, directions);
                                    addedSupport = true;

                                    if (pointSupport.directions.Count != 0)
                                    {
                                        ptSupsDirections.Add(pointSupport);
                                    }
                                    else
                                    {
                                        ptSups.Add(pointSupport);
                                    }
                                    break;
                                }
                            }
                            joinedSrf.PointAt(u_para, v_para);
                        }
                    }
                }
                if (!addedSupport)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "PointSupport is not on Structural Element! It will be ignored");
            }
        }

        /// <summary>
        /// Clears vertex connects on all element user data, then finds, within 0.0001, the element
        /// each of a connecting point's two points lies on. Surfaces are scanned before curves, and
        /// a point stops searching once matched, so a point on both a face and a curve binds to the
        /// face. If either point matches nothing, no connection is written and no message is added.
        /// </summary>
        private void checkCCT(ref List<GeometryBase> structSurfaces, ref List<GeometryBase> structCrvs,
           List<StructuralElementConnectingPoint> ctPoints)
        {
            foreach (Brep element in structSurfaces)
            {
                foreach (var face in element.Faces)
                {
                    var userData = face.UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                    if (userData != null)
                    {
                        userData.myElementDataSurface.clearVerticeConnects();
                    }
                }
            }
            foreach (var element in structCrvs)
            {
                if (element is Curve)
                {
                    var userData = (element as Curve).UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
                    if (userData != null)
                    {
                        userData.myElementDataCurve.clearVerticeConnects();
                    }
                }
            }
            foreach (var ctPoint in ctPoints)
            {
                var match_1 = false;
                var match_1_BrepSurf = false;
                var match_1_curve = false;
                var parameter_1_u = 0.0;
                var parameter_1_v = 0.0;

                var match_2 = false;
                var match_2_BrepSurf = false;
                var match_2_curve = false;
                var parameter_2_u = 0.0;
                var parameter_2_v = 0.0;

                var contiguousGeometryindex_i_1 = 0;
                var contiguousGeometryindex_i_2 = 0;

                // ccIndex and ccIndex2 are overwritten by every ClosestPoint call, but the calls
                // stop once a point matches, so each keeps the face index from its matching brep,
                // which the coupling cases below rely on.
                ComponentIndex ccIndex = new ComponentIndex();
                ComponentIndex ccIndex2 = new ComponentIndex();

                for (int structBrepInd = 0; structBrepInd < structSurfaces.Count; ++structBrepInd)
                {
                    var curTrimSrf = structSurfaces[structBrepInd] as Brep;

                    if (!match_1)
                    {
                        Point3d closestPoint;
                        Vector3d normal;
                        // The search reaches up to 0.1 from the point, while acceptance requires
                        // 0.0001.
                        curTrimSrf.ClosestPoint(ctPoint.Point1, out closestPoint, out ccIndex, out parameter_1_u, out parameter_1_v, 0.1, out normal);
                        if (ccIndex.ComponentIndexType == ComponentIndexType.BrepFace)
                        {
                            var surface = curTrimSrf.Faces[ccIndex.Index].UnderlyingSurface();
                            if (closestPoint.DistanceTo(ctPoint.Point1) < 0.0001)
                            {
                                contiguousGeometryindex_i_1 = structBrepInd;
                                match_1 = true;
                                match_1_BrepSurf = true;
                            }
                        }
                    }

                    if (!match_2)
                    {
                        Point3d closestPoint;
                        Vector3d normal;
                        curTrimSrf.ClosestPoint(ctPoint.Point2, out closestPoint, out ccIndex2, out parameter_2_u, out parameter_2_v, 0.1, out normal);

                        if (ccIndex2.ComponentIndexType == ComponentIndexType.BrepFace)
                        {
                            var surface = curTrimSrf.Faces[ccIndex2.Index].UnderlyingSurface();
                            if (closestPoint.DistanceTo(ctPoint.Point2) < 0.0001)
                            {
                                contiguousGeometryindex_i_2 = structBrepInd;
                                match_2 = true;
                                match_2_BrepSurf = true;
                            }
                        }
                    }
                } //structSurfaces

                for (int structCurvesInd = 0; structCurvesInd < structCrvs.Count; ++structCurvesInd)
                {
                    var curTrimCrv = structCrvs[structCurvesInd] as Curve;
                    if (curTrimCrv != null)
                    {
                        var curveNurb = curTrimCrv.ToNurbsCurve();
                        if (!match_1)
                        {
                            double param;
                            ((Curve)curveNurb).ClosestPoint(ctPoint.Point1, out param);
                            var closestPoint = ((Curve)curveNurb).PointAt(param);
                            if (closestPoint.DistanceTo(ctPoint.Point1) < 0.0001)
                            {
                                contiguousGeometryindex_i_1 = structCurvesInd;
                                parameter_1_u = param;
                                match_1 = true;
                                match_1_curve = true;
                            }
                        }

                        if (!match_2)
                        {
                            double param;
                            ((Curve)curveNurb).ClosestPoint(ctPoint.Point2, out param);
                            var closestPoint = ((Curve)curveNurb).PointAt(param);

                            if (closestPoint.DistanceTo(ctPoint.Point2) < 0.0001)
                            {
                                contiguousGeometryindex_i_2 = structCurvesInd;
                                parameter_2_u = param;
                                match_2 = true;
                                match_2_curve = true;
                            }
                        }
                    }
                } //structCrvs

                // curve-curve coupling
                if (match_1_curve & match_2_curve)
                {
                    // In the curve-curve case, the first element records the connection as
                    // (ctCounter_i, -1) and the second as (-1, ctCounter_i), so each side knows
                    // its role from which slot holds the number.
                    var structCurve1 = structCrvs[contiguousGeometryindex_i_1] as Curve;
                    if (structCurve1 != null)
                    {
                        var userData_1 = structCurve1.UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
                        var structCurve2 = structCrvs[contiguousGeometryindex_i_2] as Curve;
                        if (structCurve2 != null)
                        {
                            var userData_2 = structCurve2.UserData.Find(typeof(UserDataCurve)) as UserDataCurve;

                            if (userData_1 == null || userData_2 == null)
                            {
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Trying to add a Connect to Object without UserData!");
                                return;
                            }

                            // cct_ct is incremented before use: if it stood at 4, this connection
                            // gets number 5. The counter lives on the plug-in and is not reset in
                            // this routine.
                            TeDaSharpPlugIn.Instance.cct_ct += 1;
                            var ctCounter_i = TeDaSharpPlugIn.Instance.cct_ct;
                            userData_1.myElementDataCurve.addVertexConnectingCrvCrv(parameter_1_u, parameter_2_u, true,
                                false, ctCounter_i, -1);
                            userData_2.myElementDataCurve.addVertexConnectingCrvCrv(parameter_1_u, parameter_2_u, true,
                                false, -1, ctCounter_i);
                        }
                    }
                }
                // surface-curve coupling
                else if (match_1_BrepSurf & match_2_curve)
                {
                    // For a surface-curve connect, the surface side comes from the brep face found
                    // for the first point, and parameters go in the order surface u, surface v,
                    // curve parameter.
                    var structureSrf = (structSurfaces[contiguousGeometryindex_i_1] as Brep).Faces[ccIndex.Index].UnderlyingSurface();
                    var userData_1 = structureSrf.UserData.Find(typeof(UserDataSurface)) as UserDataSurface;

                    var structCurve = structCrvs[contiguousGeometryindex_i_2] as Curve;
                    if (structCurve != null)
                    {
                        var userData_2 = structCurve.UserData.Find(typeof(UserDataCurve)) as UserDataCurve;

                        if (userData_1 == null || userData_2 == null)
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Trying to add a Connect to Object without UserData!");
                            return;
                        }

                        TeDaSharpPlugIn.Instance.cct_ct += 1;
                        var ctCounter_i = TeDaSharpPlugIn.Instance.cct_ct;
                        userData_1.myElementDataSurface.addVertexConnectingBrepCrv(parameter_1_u, parameter_1_v, parameter_2_u,
                           true, false, ctCounter_i, -1);
                        userData_2.myElementDataCurve.addVertexConnectingBrepCrv(parameter_1_u, parameter_1_v, parameter_2_u,
                           true, false, -1, ctCounter_i);
                    }
                }
                // curve-surface coupling
                else if (match_1_curve & match_2_BrepSurf)
                {
                    // In the curve-surface case, the surface parameters are passed first and the
                    // curve parameter last, and the surface side holds the first slot. This
                    // matches the layout of the surface-curve case with the points swapped.
                    var structCurve = structCrvs[contiguousGeometryindex_i_1] as Curve;
                    if (structCurve != null)
                    {
                        var userData_1 = structCurve.UserData.Find(typeof(UserDataCurve)) as UserDataCurve;

                        var structureSrf = (structSurfaces[contiguousGeometryindex_i_2] as Brep).Faces[ccIndex2.Index].UnderlyingSurface();
                        var userData_2 = structureSrf.UserData.Find(typeof(UserDataSurface)) as UserDataSurface;

                        if (userData_1 == null || userData_2 == null)
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Trying to add a Connect to Object without UserData!");
                            return;
                        }

                        TeDaSharpPlugIn.Instance.cct_ct += 1;
                        var ctCounter_i = TeDaSharpPlugIn.Instance.cct_ct;
                        userData_1.myElementDataCurve.addVertexConnectingBrepCrv(parameter_2_u, parameter_2_v, parameter_1_u,
                            true, false, -1, ctCounter_i);
                        userData_2.myElementDataSurface.addVertexConnectingBrepCrv(parameter_2_u, parameter_2_v, parameter_1_u,
                            true, false, ctCounter_i, -1);
                    }
                }
                //surface to surface
                else if (match_1_BrepSurf & match_2_BrepSurf)
                {
                    var structureSrfIndex1 = (structSurfaces[contiguousGeometryindex_i_1] as Brep).Faces[ccIndex.Index].UnderlyingSurface();
                    var userData_1 = structureSrfIndex1.UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                    var structureSrfIndex2 = (structSurfaces[contiguousGeometryindex_i_2] as Brep).Faces[ccIndex2.Index].UnderlyingSurface();
                    var userData_2 = structureSrfIndex2.UserData.Find(typeof(UserDataSurface)) as UserDataSurface;

                    if (userData_1 == null || userData_2 == null)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Trying to add a Connect to Object without UserData!");
                        return;
                    }

                    // In the surface-surface case, both faces receive all four parameters in point
                    // order, with the same slot convention.
                    TeDaSharpPlugIn.Instance.cct_ct += 1;
                    var ctCounter_i = TeDaSharpPlugIn.Instance.cct_ct;
                    userData_1.myElementDataSurface.addVertexConnectingBrepBrep(parameter_1_u, parameter_1_v, parameter_2_u,
                        parameter_2_v, true, false, ctCounter_i, -1);
                    userData_2.myElementDataSurface.addVertexConnectingBrepBrep(parameter_1_u, parameter_1_v, parameter_2_u,
                        parameter_2_v, true, false, -1, ctCounter_i);

                }

            }
        }

        /// <summary>
        /// Attaches user data to each sliding point's own geometry and appends that geometry to the
        /// curve list passed by ref, which is scored_ptCrvs in SolveInstance. The surface list is
        /// not used.
        /// </summary>
        private void checkSlidingPts(ref List<GeometryBase> structSurfaces, ref List<GeometryBase> structCrvs,
           List<StructuralElementSlidingPoint> slidings)
        {
            foreach (var sliding in slidings)
            {
                sliding.AddUserData();
                structCrvs.Add(sliding.Geometry);
            }
        }

        /// <summary>
        /// Same as checkSlidingPts for coupling-axis points: their geometry joins the curve list,
        /// so later load matching and the input writer see it.
        /// </summary>
        private void checkCPAPts(ref List<GeometryBase> structSurfaces, ref List<GeometryBase> structCrvs,
           List<StructuralElementCouplingPointAxis> cPAPts)
        {
            foreach (var cpap in cPAPts)
            {
                cpap.AddUserData();
                structCrvs.Add(cpap.Geometry);
            }
        }

        /// <summary>
        /// Clears point loads on all element user data, then places each point load on the first
        /// structural curve within 0.0001 whose GroupID it couples to, as a CurveLoad at the raw
        /// curve parameter. Failing that, it goes on a face or edge of a structural brep within
        /// 0.0001, as a SurfaceLoad at (u, v). Each placed load is stored for drawing and merges
        /// its combination IDs into the plug-in list.
        /// </summary>
        private void checkPointLoad(List<GeometryBase> structSurfaces, List<GeometryBase> structCrvs,
          List<StructuralElementLoadPoint> pointLoads)
        {
            foreach (Brep element in structSurfaces)
            {
                foreach (var face in element.Faces)
                {
                    var userData = face.UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                    if (userData != null)
                    {
                        userData.myElementDataSurface.clearVerticeLoads();
                    }
                }
            }
            foreach (var element in structCrvs)
            {
                if (element is Curve)
                {
                    var userData = (element as Curve).UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
                    if (userData != null)
                    {
                        userData.myElementDataCurve.clearPtLoads();
                    }
                }
            }

            foreach (var pointLoad in pointLoads)
            {
                var addedLoad = false;
                for (int i = 0; i < structCrvs.Count; ++i)
                {
                    var curTrimCrv = structCrvs[i] as Curve;
                    if (curTrimCrv != null)
                    {
                        var curveNurb = curTrimCrv.ToNurbsCurve();
                        double parameter;
                        curveNurb.ClosestPoint(pointLoad.Point, out parameter);
                        var closestPoint = curveNurb.PointAt(parameter);
                        if (closestPoint.DistanceTo(pointLoad.Point) < 0.0001)
                        {
                            var userData = curTrimCrv.UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
                            if (userData == null)
                            {
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Trying to add Load to Object without UserData!");
                                return;
                            }

                            if (pointLoad.CouplingIDs.Contains(userData.myElementDataCurve.GroupID))
                            {
                                // The CurveLoad is created without an LD curve; one is assigned
                                // below only under nonlinear analysis.
                                var curLoad = new CurveLoad(pointLoad.directionX, pointLoad.directionY, pointLoad.directionZ,
                                    pointLoad.factor, pointLoad.type, parameter, null);
                                ptLoads.Add(pointLoad);

                                //if load is curvature controlled, assign the male id, you get back, and assign curve to global  ld curve list
                                // but only if a non linear analysis is berformed
                                if (pointLoad.LDCurve != null && analysis.Analysis is AnalysisNonLinear)
                                {
                                    curLoad.LdCurve = pointLoad.LDCurve;
                                    // AddLDCurve returns the ID under which the plug-in stored the
                                    // curve. Writing it back onto the load's LDCurve keeps the
                                    // load and the registry in step.
                                    pointLoad.LDCurve.ID = TeDaSharpPlugIn.Instance.AddLDCurve(pointLoad.LDCurve);
                                }


                                //add loadComIds from pointLoad to curLoad
                                curLoad.LdCom_id = pointLoad.LdComIDs;

                                userData.myElementDataCurve.addLoad(curLoad, false);

                                // add combination id to global list
                                foreach (int loadComId in curLoad.LdCom_id)
                                {
                                    // Testing Contains before Add keeps the combination list free
                                    // of duplicates, so IDs merged earlier in SolveInstance are
                                    // not added twice.
                                    if (!TeDaSharpPlugIn.Instance.LoadCombinations.Contains(loadComId))
                                        TeDaSharpPlugIn.Instance.LoadCombinations.Add(loadComId);
                                } // ids end

                                addedLoad = true;
                                break;
                            }
                        }
                    }
                }
                if (!addedLoad)
                {
                    for (int i = 0; i < structSurfaces.Count; ++i)
                    {
                        var curTrimSrf = structSurfaces[i] as Brep;
                        Point3d closestPoint;
                        ComponentIndex ci;
                        double s; double t;
                        Vector3d normal;
                        // The surface search radius is 0.1. Hits on anything other than a face or
                        // an edge are skipped by the continue below.
                        curTrimSrf.ClosestPoint(pointLoad.Point, out closestPoint, out ci, out s, out t, 0.1, out normal);

                        if (ci.ComponentIndexType != ComponentIndexType.BrepFace &&
                           ci.ComponentIndexType != ComponentIndexType.BrepEdge) continue;

                        Surface structSrf = null;
                        double this_u; double this_v;
                        // Edge hits use the first adjacent face's underlying surface and project
                        // again to get its parameters. Face hits use s and t directly.
                        if (ci.ComponentIndexType == ComponentIndexType.BrepEdge)
                        {
                            var faceIndices = curTrimSrf.Edges[ci.Index].AdjacentFaces();
                            var joinedSrf = curTrimSrf.Faces[faceIndices[0]].UnderlyingSurface();
                            structSrf = joinedSrf;
                            joinedSrf.ClosestPoint(pointLoad.Point, out this_u, out this_v);
                        }
                        else
                        {
                            structSrf = curTrimSrf.Faces[ci.Index].UnderlyingSurface();
                            this_u = s;
                            this_v = t;
                        }


                        // Acceptance is measured to the brep's closest point, not to the
                        // re-projected surface point.
                        if (closestPoint.DistanceTo(pointLoad.Point) < 0.0001)
                        {
                            var userData = structSrf.UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                            if (userData == null)
                            {
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Trying to add Support to Object without UserData!");
                                return;
                            }

                            if (pointLoad.CouplingIDs.Contains(userData.myElementDataSurface.GroupID))
                            {
                                var curLoad = new SurfaceLoad(pointLoad.directionX, pointLoad.directionY, pointLoad.directionZ,
                                    pointLoad.factor, pointLoad.type, this_u, this_v);
                                ptLoads.Add(pointLoad);

                                //if load is curvature controlled, assign the male id, you get back, and assign curve to global  ld curve list
                                // but only if a non linear analysis is berformed
                                if (pointLoad.LDCurve != null && analysis.Analysis is AnalysisNonLinear)
                                {
                                    curLoad.LdCurve = pointLoad.LDCurve;
                                    curLoad.analysisIsNonlinear = true;
                                    pointLoad.LDCurve.ID = TeDaSharpPlugIn.Instance.AddLDCurve(pointLoad.LDCurve);
                                }

                                //add loadComIds from pointLoad to curLoad
                                curLoad.LdCom_id = pointLoad.LdComIDs;

                                userData.myElementDataSurface.addLoad(curLoad, false);

                                // add combination id to global list
                                foreach (int loadComId in curLoad.LdCom_id)
                                {
                                    if (!TeDaSharpPlugIn.Instance.LoadCombinations.Contains(loadComId))
                                        TeDaSharpPlugIn.Instance.LoadCombinations.Add(loadComId);
                                } // ids end


                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears vertex displacements, then tests each point displacement against every brep and
        /// every curve without stopping at the first hit, so a point on several coupled elements is
        /// applied to each. Surface corners and curve ends are stored with normalised parameters 0
        /// or 1 and a true flag; other points use raw parameters and a false flag.
        /// </summary>
        private void checkPointDispLoads(List<GeometryBase> structSurfaces, List<GeometryBase> structCrvs,
          List<StructuralElementDisplacementPoint> pointLoads)
        {
            foreach (Brep element in structSurfaces)
            {
                foreach (var face in element.Faces)
                {
                    var userData = face.UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                    userData.myElementDataSurface.clearVerticeDisplacements();
                }
            }
            foreach (var element in structCrvs)
            {
                if (element is Curve)
                {
                    var userData = (element as Curve).UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
                    userData.myElementDataCurve.clearVerticeDisplacements();
                }
            }

            foreach (var dispLoad in pointLoads)
            {
                for (int i = 0; i < structSurfaces.Count; ++i)
                {
                    var curTrimSrf = structSurfaces[i] as Brep;
                    Point3d closestPoint;
                    ComponentIndex ci;
                    double s; double t;
                    Vector3d normal;
                    curTrimSrf.ClosestPoint(dispLoad.Point, out closestPoint, out ci, out s, out t, 0.1, out normal);

                    if (ci.ComponentIndexType != ComponentIndexType.BrepFace &&
                        ci.ComponentIndexType != ComponentIndexType.BrepEdge) continue;

                    Surface structSrf = null;
                    double this_u; double this_v;
                    // faceIndex follows the face actually used, which for an edge hit is the first
                    // adjacent face, so the IsSurface and domain checks below look at that face.
                    var faceIndex = ci.Index;
                    if (ci.ComponentIndexType == ComponentIndexType.BrepEdge)
                    {
                        var faceIndices = curTrimSrf.Edges[ci.Index].AdjacentFaces();

                        faceIndex = faceIndices[0];
                        var joinedSrf = curTrimSrf.Faces[faceIndices[0]].UnderlyingSurface();
                        structSrf = joinedSrf;
                        joinedSrf.ClosestPoint(dispLoad.Point, out this_u, out this_v);
                    }
                    else
                    {
                        structSrf = curTrimSrf.Faces[ci.Index].UnderlyingSurface();
                        this_u = s;
                        this_v = t;
                    }


                    if (closestPoint.DistanceTo(dispLoad.Point) < 0.0001)
                    {
                        var userData = structSrf.UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                        if (userData == null)
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Trying to add Load to Object without UserData!");
                            return;
                        }

                        if (dispLoad.CouplingIDs.Contains(userData.myElementDataSurface.GroupID))
                        {
                            var divPointCheckResult = false;
                            // The corner form applies only to untrimmed faces (IsSurface) and to
                            // points within 0.0001 of a brep vertex.
                            if (curTrimSrf.Faces[faceIndex].IsSurface)
                            {
                                foreach (var ptInstance in curTrimSrf.Vertices)
                                {
                                    if (dispLoad.Point.DistanceTo(ptInstance.Location) <= 0.0001)
                                    {
                                        var isPara_0 = 999999.0;
                                        var isPara_1 = 999999.0;
                                        var foundPara_0 = false;
                                        var foundPara_1 = false;

                                        var Par0Dom = curTrimSrf.Faces[faceIndex].UnderlyingSurface().Domain(0);
                                        // The parameters must equal the domain ends exactly.
                                        // Example: with u in [0, 5] and v in [0, 2], a point
                                        // projecting to (5, 0) is stored as corner (1.0, 0.0); u =
                                        // 4.9999999 falls to the raw-parameter path below.
                                        if (this_u == Par0Dom.T0)
                                        {
                                            isPara_0 = 0.0;
                                            foundPara_0 = true;
                                        }
                                        if (this_u == Par0Dom.T1)
                                        {
                                            isPara_0 = 1.0;
                                            foundPara_0 = true;
                                        }

                                        var Par1Dom = curTrimSrf.Faces[faceIndex].UnderlyingSurface().Domain(1);
                                        if (this_v == Par1Dom.T0)
                                        {
                                            isPara_1 = 0.0;
                                            foundPara_1 = true;
                                        }
                                        if (this_v == Par1Dom.T1)
                                        {
                                            isPara_1 = 1.0;
                                            foundPara_1 = true;
                                        }

                                        if (foundPara_0 == true && foundPara_1 == true)
                                        {
                                            var dispDirection = dispLoad.Vector;
                                            userData.myElementDataSurface.addVertexDisplacement(
                                                isPara_0, isPara_1, dispDirection.X, dispDirection.Y, dispDirection.Z, true);
                                            divPointCheckResult = true;

                                            //if load is curvature controlled, assign the male id, you get back, and assign curve to global  ld curve list
                                            // but only if a non linear analysis is berformed           
                                            if (dispLoad.LDCurve != null && analysis.Analysis is AnalysisNonLinear)
                                            {
                                                // The LD curve is set on the last entry of
                                                // vertexDisplacements, which assumes
                                                // addVertexDisplacement appends the new displacement
                                                // at the end.
                                                userData.myElementDataSurface.vertexDisplacements[userData.myElementDataSurface.vertexDisplacements.Count - 1].LdCurve
                                                    = dispLoad.LDCurve;
                                                dispLoad.LDCurve.ID = TeDaSharpPlugIn.Instance.AddLDCurve(dispLoad.LDCurve);
                                            }
                                        }
                                    }
                                }
                            }
                            // if not found a point on a vertice or if not a brep, add load over parameter
                            if (!divPointCheckResult)
                            {
                                var dispDirection = dispLoad.Vector;
                                userData.myElementDataSurface.addVertexDisplacement(
                                    this_u, this_v, dispDirection.X, dispDirection.Y, dispDirection.Z, false);

                                //if load is curvature controlled, assign the male id, you get back, and assign curve to global  ld curve list
                                // but only if a non linear analysis is berformed           
                                if (dispLoad.LDCurve != null && analysis.Analysis is AnalysisNonLinear)
                                {
                                    userData.myElementDataSurface.vertexDisplacements[userData.myElementDataSurface.vertexDisplacements.Count - 1].LdCurve
                                        = dispLoad.LDCurve;
                                    dispLoad.LDCurve.ID = TeDaSharpPlugIn.Instance.AddLDCurve(dispLoad.LDCurve);
                                    divPointCheckResult = true;
                                }
                            }
                        }
                    }
                }

                for (int i = 0; i < structCrvs.Count; ++i)
                {
                    var curTrimCrv = structCrvs[i] as Curve;
                    if (curTrimCrv != null)
                    {
                        var curveNurb = curTrimCrv.ToNurbsCurve();
                        double parameter;
                        // This ClosestPoint overload returns false when the curve is farther than
                        // 0.0001, so it serves as the acceptance test for curves.
                        if (curveNurb.ClosestPoint(dispLoad.Point, out parameter, 0.0001))
                        {
                            var userData = curTrimCrv.UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
                            if (userData == null)
                            {
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Trying to add Load to Object without UserData!");
                                return;
                            }

                            if (dispLoad.CouplingIDs.Contains(userData.myElementDataCurve.GroupID))
                            {
                                var isPara = 999999.0;
                                var divPointCheckResult = false;
                                // The start is tested before the end. A point within 0.0001 of
                                // both ends of a closed curve is stored at 0.0 only.
                                if (dispLoad.Point.DistanceTo(curTrimCrv.PointAtStart) <= 0.0001)
                                {
                                    isPara = 0.0;
                                    divPointCheckResult = true;
                                }
                                else if (dispLoad.Point.DistanceTo(curTrimCrv.PointAtEnd) <= 0.0001)
                                {
                                    isPara = 1.0;
                                    divPointCheckResult = true;
                                }
                                if (divPointCheckResult)
                                {
                                    var dispDirection = dispLoad.Vector;
                                    userData.myElementDataCurve.addVertexDisplacement(
                                        isPara, dispDirection.X, dispDirection.Y, dispDirection.Z, true);

                                    //if load is curvature controlled, assign the male id, you get back, and assign curve to global  ld curve list
                                    // but only if a non linear analysis is berformed
                                    if (dispLoad.LDCurve != null && analysis.Analysis is AnalysisNonLinear)
                                    {
                                        userData.myElementDataCurve.vertexDisplacements[userData.myElementDataCurve.vertexDisplacements.Count - 1].LdCurve
                                            = dispLoad.LDCurve;
                                        dispLoad.LDCurve.ID = TeDaSharpPlugIn.Instance.AddLDCurve(dispLoad.LDCurve);
                                    }
                                }
                                else
                                {
                                    var dispDirection = dispLoad.Vector;
                                    userData.myElementDataCurve.addVertexDisplacement(
                                        parameter, dispDirection.X, dispDirection.Y, dispDirection.Z, false);

                                    //if load is curvature controlled, assign the male id, you get back, and assign curve to global  ld curve list
                                    // but only if a non linear analysis is berformed
                                    if (dispLoad.LDCurve != null && analysis.Analysis is AnalysisNonLinear)
                                    {
                                        userData.myElementDataCurve.vertexDisplacements[userData.myElementDataCurve.vertexDisplacements.Count - 1].LdCurve
                                            = dispLoad.LDCurve;
                                        dispLoad.LDCurve.ID = TeDaSharpPlugIn.Instance.AddLDCurve(dispLoad.LDCurve);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        //assign curve displacement
        private void addCurveDisplacement(StructuralElementDisplacementCurve bcCrvDisp, out Curve outCrv)
        {
            Curve nonRefCrv = bcCrvDisp.Curve.DuplicateCurve();  //to not update to the "prepro curve" expected, we need to assign majorly nonrefined curve!
            // Any UserDataCurve or UserDataEdge on the copy is removed, so the copy carries only
            // the new edge data and no link to a structural element's curve data.
            var usrDataCurveNon = nonRefCrv.UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
            if (usrDataCurveNon != null) { nonRefCrv.UserData.Remove(usrDataCurveNon); }
            var edgeData = nonRefCrv.UserData.Find(typeof(UserDataEdge)) as UserDataEdge;
            if (edgeData != null) { nonRefCrv.UserData.Remove(edgeData); }
            var newEdgeData = new UserDataEdge();
            nonRefCrv.UserData.Add(newEdgeData);
            // A component is marked as prescribed only when it is nonzero. A vector (0, 0, -0.05)
            // prescribes Z alone and leaves X and Y free.
            var isSetDisplacementX = false; var isSetDisplacementY = false; var isSetDisplacementZ = false;
            if (bcCrvDisp.Vector.X != 0) { isSetDisplacementX = true; }
            if (bcCrvDisp.Vector.Y != 0) { isSetDisplacementY = true; }
            if (bcCrvDisp.Vector.Z != 0) { isSetDisplacementZ = true; }
            newEdgeData.addEdgeDisplacement(isSetDisplacementX, isSetDisplacementY, isSetDisplacementZ, bcCrvDisp.Vector.X, bcCrvDisp.Vector.Y, bcCrvDisp.Vector.Z, false);

            //assign curve displacement to UserData
            newEdgeData.GroupID = bcCrvDisp.GroupID;
            newEdgeData.CouplingIDs = bcCrvDisp.CouplingIDs;

            //if load is curvature controlled, assign the male id, you get back, and assign curve to global  ld curve list
            if (bcCrvDisp.LDCurve != null)
            {
                // Unlike the load routines, this registers the LD curve whatever the analysis
                // type, and stores the returned ID on the edge data's curve.
                newEdgeData.disp.LdCurve = bcCrvDisp.LDCurve;
                newEdgeData.disp.LdCurve.ID = TeDaSharpPlugIn.Instance.AddLDCurve(newEdgeData.disp.LdCurve);
            }
            outCrv = nonRefCrv;
        }

        //assign curve support
        private void addCurveSupport(StructuralBcElementSupportCurve bcCrvSup, out Curve outCrv)
        {
            Curve nonRefCrv = bcCrvSup.Curve.DuplicateCurve();  //to not update to the "prepro curve" expected, we need to assign majorly nonrefined curve!
            // Same clean-up as addCurveDisplacement: earlier curve and edge user data are stripped
            // from the duplicate before new edge data is attached.
            var usrDataCurveNon = nonRefCrv.UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
            if (usrDataCurveNon != null) { nonRefCrv.UserData.Remove(usrDataCurveNon); }
            var edgeData = nonRefCrv.UserData.Find(typeof(UserDataEdge)) as UserDataEdge;
            if (edgeData != null) { nonRefCrv.UserData.Remove(edgeData); }
            var newEdgeData = new UserDataEdge();
            nonRefCrv.UserData.Add(newEdgeData);

            // Directions are converted to nested lists; when there are none, null is passed to
            // addEdgeSupport.
            if (bcCrvSup.directions.Count != 0)
            {
                var directions = new List<List<double>>();
                foreach (Vector3d vector in bcCrvSup.directions)
                { directions.Add(new List<double> { vector.X, vector.Y, vector.Z }); }
                newEdgeData.addEdgeSupport(bcCrvSup.dispX, bcCrvSup.dispY, bcCrvSup.dispZ, bcCrvSup.clamped, directions);
            }
            else
            {
                newEdgeData.addEdgeSupport(bcCrvSup.dispX, bcCrvSup.dispY, bcCrvSup.dispZ, bcCrvSup.clamped, null);
            }

            //assign curve support to UserData
            newEdgeData.GroupID = bcCrvSup.GroupID;
            newEdgeData.CouplingIDs = bcCrvSup.CouplingIDs;
            outCrv = nonRefCrv;
        }

        /// <summary>
        /// Works on the input curve itself, not a copy. A curve without UserDataCurve is a free
        /// load curve: it gets fresh edge data holding the load and is returned for supGeometries.
        /// A curve with UserDataCurve belongs to a structural element, so the load goes straight
        /// into that element's curve data at parameter -1 and null is returned.
        /// </summary>
        private void addCurveLoad(StructuralBcElementLoadCurve bcCrv, out Curve outCrv)
        {
            var nonRefCrv = bcCrv.Curve;
            var userDataCurve = nonRefCrv.UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
            if (userDataCurve == null)
            {
                var edgeData = nonRefCrv.UserData.Find(typeof(UserDataEdge)) as UserDataEdge;
                if (edgeData != null) { nonRefCrv.UserData.Remove(edgeData); }
                var newEdgeData = new UserDataEdge();
                nonRefCrv.UserData.Add(newEdgeData);
                newEdgeData.addLoad(bcCrv.directionX, bcCrv.directionY, bcCrv.directionZ, bcCrv.factor, bcCrv.type, bcCrv.LdComIDs);

                //if load is curvature controlled, assign the male id, you get back, and assign curve to global  ld curve list
                // but only if a non linear analysis is berformed
                if (bcCrv.LDCurve != null && analysis.Analysis is AnalysisNonLinear)
                {
                    newEdgeData.load.LdCurve = bcCrv.LDCurve;
                    newEdgeData.load.analysisIsNonlinear = true;
                    bcCrv.LDCurve.ID = TeDaSharpPlugIn.Instance.AddLDCurve(bcCrv.LDCurve);
                }

                //add loadComIds from bcCrv to edgeDataLoad
                newEdgeData.load.LdCom_id = bcCrv.LdComIDs;

                //assign curve load to UserData
                newEdgeData.GroupID = bcCrv.GroupID;
                newEdgeData.CouplingIDs = bcCrv.CouplingIDs;
                outCrv = nonRefCrv;

            }
            else
            {
                //if load is curvature controlled, assign the male id, you get back, and assign curve to global  ld curve list
                // but only if a non linear analysis is berformed
                if (bcCrv.LDCurve != null && analysis.Analysis is AnalysisNonLinear)
                {
                    bcCrv.LDCurve.ID = TeDaSharpPlugIn.Instance.AddLDCurve(bcCrv.LDCurve);
                }
                userDataCurve.myElementDataCurve.addLoad(new CurveLoad(bcCrv.directionX, bcCrv.directionY, bcCrv.directionZ, bcCrv.factor, bcCrv.type, -1, bcCrv.LDCurve), false);
                // The combination IDs go onto the load just added, the last entry in the load
                // list.
                userDataCurve.myElementDataCurve.load[userDataCurve.myElementDataCurve.load.Count - 1].LdCom_id = bcCrv.LdComIDs;

                if (bcCrv.GroupID != userDataCurve.myElementDataCurve.GroupID ||
                    userDataCurve.myElementDataCurve.CouplingIDs.Equals(bcCrv.CouplingIDs))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                        "Coupling features of curve load will be ignored as they are not matching the structural elements ones! In order to use them duplicate the curve geometry!");
                }
                outCrv = null;
            }
        }


        /// <summary>
        /// Duplicates the brep, strips UserDataSurface from it and from every face's underlying
        /// surface, and removes any earlier UserDataSurfaceBc. The copy then carries exactly one
        /// support record, at brep level, with the support's group and coupling IDs.
        /// </summary>
        private void addSrfSupport(StructuralBcElementSupportSurface bcSrf, out Brep outBrep)
        {
            var nonRefSrf = bcSrf.Brp.DuplicateBrep();
            var userData = nonRefSrf.UserData.Find(typeof(UserDataSurface)) as UserDataSurface; //returns null if not available
            if (userData != null)
            {
                nonRefSrf.UserData.Remove(userData);
            }

            foreach (var face in nonRefSrf.Faces)
            {
                var surface = face.UnderlyingSurface();
                userData = surface.UserData.Find(typeof(UserDataSurface)) as UserDataSurface; //returns null if not available
                if (userData != null) { surface.UserData.Remove(userData); }
            }

            var userDataSrfBc = nonRefSrf.UserData.Find(typeof(UserDataSurfaceBc)) as UserDataSurfaceBc;
            if (userDataSrfBc != null)
            {
                nonRefSrf.UserData.Remove(userDataSrfBc);
            }

            var newuserData = new UserDataSurfaceBc();
            nonRefSrf.UserData.Add(newuserData);

            // Edge indices are copied only when some are given; otherwise the new user data keeps
            // its own default.
            if (bcSrf.EdgeIndices.Count != 0)
            {
                newuserData.EdgeIndices = bcSrf.EdgeIndices;
            }

            newuserData.addSupport(bcSrf.dispX, bcSrf.dispY, bcSrf.dispZ, bcSrf.clamped);
            if (bcSrf.directions.Count != 0)
            {
                // The cast to StrongSupport requires addSupport to have created that kind of
                // support; directions are appended to it after it is created.
                foreach (Vector3d vector in bcSrf.directions)
                { ((StrongSupport)newuserData.support).directions.Add(new List<double> { vector.X, vector.Y, vector.Z }); }
            }

            newuserData.GroupID = bcSrf.GroupID;
            newuserData.CouplingIDs = bcSrf.CouplingIDs;
            outBrep = nonRefSrf;
        }

        /// <summary>
        /// Unlike addSrfSupport, the load record is attached to each face's underlying surface, so
        /// every face of a multi-face brep carries its own copy of the load, group and coupling
        /// IDs.
        /// </summary>
        private void addSrfLoad(StructuralBcElementLoadSurface bcSrf, out Brep outBrep)
        {
            var brep = bcSrf.Brep.DuplicateBrep();
            foreach (var face in brep.Faces)
            {
                var surface = face.UnderlyingSurface();
                var surfRefData = surface.UserData.Find(typeof(UserDataSurface)) as UserDataSurface; //returns null if not available
                if (surfRefData != null) { surface.UserData.Remove(surfRefData); }
                var surfBcData = surface.UserData.Find(typeof(UserDataSurfaceBc)) as UserDataSurfaceBc;
                if (surfBcData != null) { surface.UserData.Remove(surfBcData); }

                var surfBcDataNew = new UserDataSurfaceBc();
                surface.UserData.Add(surfBcDataNew);

                surfBcDataNew.addLoad(bcSrf.directionX, bcSrf.directionY, bcSrf.directionZ, bcSrf.factor, bcSrf.type);

                //if load is curvature controlled, assign the male id, you get back, and assign curve to global  ld curve list
                // but only if a non linear analysis is berformed
                if (bcSrf.LDCurve != null && analysis.Analysis is AnalysisNonLinear)
                {
                    // The LD curve and nonlinear flag are set only under AnalysisNonLinear, and
                    // because this sits inside the face loop, AddLDCurve is called once per face.
                    surfBcDataNew.load.LdCurve = bcSrf.LDCurve;
                    surfBcDataNew.load.analysisIsNonlinear = true;
                    bcSrf.LDCurve.ID = TeDaSharpPlugIn.Instance.AddLDCurve(bcSrf.LDCurve);
                }

                //add loadComIds from bcSrf to surface load
                surfBcDataNew.load.LdCom_id = bcSrf.LdComIDs;

                surfBcDataNew.GroupID = bcSrf.GroupID;
                surfBcDataNew.CouplingIDs = bcSrf.CouplingIDs;
            }
            // The tagged duplicate is always returned, leaving the input brep untouched.
            outBrep = brep;
        }
        #endregion
    }
}
