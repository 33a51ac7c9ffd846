/*
 * Previews, in the Rhino viewport, the loads, cable prestresses and prescribed displacements of a
 * structural analysis, scaled to one chosen load case or time step. SolveInstance reads the
 * analysis, the step and a user factor, and derives a global step factor from the analysis
 * load-displacement curve. setLoadGeometries then sorts the inputs by kind into per-kind lists,
 * each with a factor list of the same length aligned by index. DrawViewportWires reads these
 * fields later, so they are shared state that stays as the last successful solve left it. The
 * component has no outputs; its result is only the preview.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
// Grasshopper Libraries
using Grasshopper.Kernel;
using Rhino.Geometry;
//Quarelin Libraries
using Quarelin.StructuralElements;
using Quarelin.Utilities;
using Quarelin.Preprocessing.GUI;

using TeDaSharp;
using TeDaSharp.Analyses;
using TeDaSharp.Elements;

namespace Quarelin.Preprocessing.GUI
{
    public class GHLoadCaseCheck : GH_Component
    {
        /// <summary>
        /// Filled only by setLoadGeometries; entry i of each of these lists belongs with entry i of
        /// the matching scale list below.
        /// </summary>
        private List<StructuralElementLoadPoint> loadPoints = new List<StructuralElementLoadPoint>();
        private List<StructuralBcElementLoadCurve> loadCurves = new List<StructuralBcElementLoadCurve>();
        private List<StructuralBcElementLoadSurface> loadSurfaces = new List<StructuralBcElementLoadSurface>();
        
        /// <summary>
        /// Has the same name as the cables parameter of setLoadGeometries, which is why that method
        /// writes this.cables when it means the field.
        /// </summary>
        private List<StructuralElement1DCable> cables = new List<StructuralElement1DCable>();

        private List<StructuralElementDisplacementPoint> displacementPoints = new List<StructuralElementDisplacementPoint>();
        private List<StructuralElementDisplacementCurve> displacementCurves = new List<StructuralElementDisplacementCurve>();

        /// <summary>
        /// Per-item step factors, one for each entry of the matching geometry list; the draw loops
        /// index both lists with the same i.
        /// </summary>
        private List<double> scalePointLoads = new List<double>();
        private List<double> scaleCurveLoads = new List<double>();
        private List<double> scaleSurfaceLoads = new List<double>();
        private List<double> scaleCables = new List<double>();
        private List<double> scalePointDisplacements = new List<double>();
        private List<double> scaleCurveDisplacements = new List<double>();

        /// <summary>
        /// Global factor taken from the analysis load-displacement curve in SolveInstance; user_fac
        /// holds the last Scaling Factor input, and their product scales most drawn magnitudes.
        /// </summary>
        private double timeStep_fac = 1.0;
        double user_fac = 1.0;

        /// <summary>
        /// Drawing happens only while viz.scale_fac_load is non-zero.
        /// </summary>
        VisualizerGH viz = new VisualizerGH(1.0, 1.0, 1.0, 1.0, 1.0, 1.0);

        /// <summary>
        /// Passed unchanged to every viz draw call.
        /// </summary>
        public double m_screenSize = 15.0;

        /// Each implementation of GH_Component must provide a public  
        /// constructor without any arguments. 
        /// Category represents the Tab in which the component will appear,  
        /// Subcategory the panel. If you use non-existing tab or panel names,  
        /// new tabs/panels will automatically be created.  
        public GHLoadCaseCheck()
          : base("LoadCaseCheck", "LDCheck", "Shows the actual loads for a given time step", "Quarelin", "Loads")
        {
 
        }

        /// <summary>
        /// SolveInstance reads these inputs by position 0 to 5, so their order must not change;
        /// inputs 1 to 3 may stay unconnected and then yield empty lists.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Analysis", "A", "Analysis", GH_ParamAccess.item);
            pManager.AddGenericParameter("Loads", "L", "Loads", GH_ParamAccess.list);
            pManager[1].Optional = true;
            pManager.AddGenericParameter("Cables", "C", "Cables", GH_ParamAccess.list);
            pManager[2].Optional = true;
            pManager.AddGenericParameter("Displacements", "D", "Displacements", GH_ParamAccess.list);
            pManager[3].Optional = true;

            // Load Case has no default, so while it is unconnected SolveInstance returns before
            // recomputing anything.
            pManager.AddIntegerParameter("Load Case", "LC", "LoadCase", GH_ParamAccess.item);
            pManager.AddNumberParameter("Scaling Factor", "S", "Scaling Factor", GH_ParamAccess.item, 1.0);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {            
        }

        /// <summary>
        /// Returns early on a missing analysis, load case or factor without clearing the fields, so
        /// the preview keeps showing the previous solve.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            StructuralAnalysis structuralAnalysis = new StructuralAnalysis();
            if (!DA.GetData(0, ref structuralAnalysis)) { return; }

            List<StructuralBcElementLoad> loads = new List<StructuralBcElementLoad>();
            // The result of GetDataList is ignored; an empty or unconnected input just leaves the
            // list empty and nothing of that kind is drawn.
            DA.GetDataList<StructuralBcElementLoad>(1, loads);

            List<StructuralElement> cables = new List<StructuralElement>();
            DA.GetDataList<StructuralElement>(2, cables);

            List<StructuralElementDisplacement> displacements = new List<StructuralElementDisplacement>();
            DA.GetDataList<StructuralElementDisplacement>(3, displacements);

            int timeCase = 0;
            // Read as a load-combination ID when the analysis is linear and as a time step when it
            // is non-linear.
            if (!DA.GetData(4, ref timeCase)) { return; }

            double prestress_fac = 1.0;
            if (!DA.GetData(5, ref prestress_fac)) { return; }
            // Kept in a field because DrawViewportWires needs it after this method has returned.
            user_fac = prestress_fac;

            // LoadFactor
            int flag_st = 0;
            // Compute scale_fac (loadcase factor * user factor)
            LDCurve LDC = structuralAnalysis.Analysis.get_LDC();

            // The analysis type sets flag_st (0 linear, 1 non-linear, 2 formfinding), which
            // setLoadGeometries receives as its time parameter.
            if (structuralAnalysis.Analysis is AnalysisLinear)
            {
                timeStep_fac = 1.0;
            }
            else if (structuralAnalysis.Analysis is AnalysisNonLinear)
            {
                flag_st = 1;

                // An exact match takes the value at the first index where that step occurs in
                // TimeList.
                if (LDC.TimeList.Contains(timeCase))
                {
                    timeStep_fac = LDC.ValueList[LDC.TimeList.IndexOf(timeCase)];
                }
                else
                {
                    // Search datapoints bevor and after given step and interpolate linear
                    timeStep_fac = 1.0;
                    // Otherwise the first consecutive pair of curve points strictly bracketing the
                    // step is linearly interpolated; if no pair brackets it, for example a step
                    // beyond the last curve point, the factor stays 1.0.
                    int m_st = 1;
                    for (m_st = 1; m_st < LDC.TimeList.Count; ++m_st)
                    {
                        if (LDC.TimeList[m_st - 1] < timeCase && LDC.TimeList[m_st] > timeCase)
                        {
                            // Example: TimeList {0, 10}, ValueList {0, 2}, timeCase 4 gives 0 + (2
                            // - 0) * (4 - 0) / (10 - 0) = 0.8.
                            timeStep_fac = LDC.ValueList[m_st - 1] + (LDC.ValueList[m_st] - LDC.ValueList[m_st - 1]) *
                                (timeCase - LDC.TimeList[m_st - 1]) / (LDC.TimeList[m_st] - LDC.TimeList[m_st - 1]);
                            // Stops at the first bracketing pair, so later pairs cannot overwrite
                            // the result.
                            break;
                        }
                    }
                }
            }
            else if (structuralAnalysis.Analysis is AnalysisFormfinding)
            {
                // Formfinding ignores the curve and shows loads at full size.
                flag_st = 2;
                timeStep_fac = 1.0;
            }

            // Store Geometry of StructuralElementLoads in new lists to delete scaling factors
            setLoadGeometries(flag_st, timeCase, loads, cables, displacements);
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {

                return Properties.Resources.LoadCaseCheck;
            }
        }

        /// <summary>
        /// Each component must have a unique Guid to identify it.
        /// It is vital this Guid doesn't change otherwise old ghx files
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("9FABD076-98F3-4B08-89D8-2BB0EC546D52"); }
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        /// <summary>
        /// time receives the mode flag from SolveInstance (0, 1 or 2) and timeStep the Load Case
        /// input; the method fills every geometry list together with its factor list.
        /// </summary>
        private void setLoadGeometries(int time, int timeStep,
            List<StructuralBcElementLoad> loads,
            List<StructuralElement> cables,
            List<StructuralElementDisplacement> displacements)
        {
            // All lists are cleared first so that repeated solves do not pile up entries and each
            // geometry list stays aligned with its factor list.
            loadPoints.Clear();
            loadCurves.Clear();
            loadSurfaces.Clear();
            this.cables.Clear();
            displacementPoints.Clear();
            displacementCurves.Clear();

            scalePointLoads.Clear();
            scalePointDisplacements.Clear();
            scaleCurveLoads.Clear();
            scaleCurveDisplacements.Clear();
            scaleSurfaceLoads.Clear();
            scaleCables.Clear();

            // store geometries of loads
            double scale_LDC = 1.0;
            foreach (StructuralBcElementLoad load in loads)
            {
                // COMPUTE SCALE_LDC
                if (time == 0)
                {
                    // Linear mode: a load counts only when its LdComIDs contain the chosen load
                    // case; otherwise its factor is 0, so its drawn magnitude becomes zero.
                    if (((load.LdComIDs).Contains(timeStep)))
                        scale_LDC = 1.0;
                    else
                        scale_LDC = 0.0;
                }

                // get load curve
                // NON-LINEAR
                else if (time == 1)
                {
                    // LDC is null then loadcase is constant
                    if (load.LDCurve != null)
                    {
                        // time step is in list
                        if (load.LDCurve.TimeList.Contains(timeStep))
                        {
                            // Non-linear mode uses the load's own curve with the same exact-match
                            // and interpolation rule as the global curve in SolveInstance.
                            scale_LDC = load.LDCurve.ValueList[load.LDCurve.TimeList.IndexOf(timeStep)];
                        }
                        else
                        {
                            // Search datapoints bevor and after given step and interpolate linear
                            scale_LDC = 1.0;
                            int m = 1;
                            for (m = 1; m < load.LDCurve.TimeList.Count; ++m)
                            {
                                if (load.LDCurve.TimeList[m - 1] < timeStep && load.LDCurve.TimeList[m] > timeStep)
                                {
                                    // Example: TimeList {2, 6}, ValueList {1, 3}, timeStep 3 gives
                                    // 1 + (3 - 1) * (3 - 2) / (6 - 2) = 1.5.
                                    scale_LDC = load.LDCurve.ValueList[m-1] + (load.LDCurve.ValueList[m] - load.LDCurve.ValueList[m-1]) *
                                        (timeStep - load.LDCurve.TimeList[m - 1]) / (load.LDCurve.TimeList[m] - load.LDCurve.TimeList[m - 1]);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A load without a curve is treated as constant over all steps.
                        scale_LDC = 1.0;
                    }
                }
                // GET TIME STEP
                // FORMFINDING
                else if (time == 2)
                {
                    scale_LDC = 1.0;
                }


                // Surface is tested before curve and curve before point; a load of any other type
                // is skipped together with its factor, so the lists stay aligned.
                if (load is StructuralBcElementLoadSurface)
                {
                    loadSurfaces.Add(load as StructuralBcElementLoadSurface);
                    scaleSurfaceLoads.Add(scale_LDC);
                }
                else if (load is StructuralBcElementLoadCurve)
                {
                    loadCurves.Add(load as StructuralBcElementLoadCurve);
                    scaleCurveLoads.Add(scale_LDC);
                }                                    
                else if(load is StructuralElementLoadPoint)
                {
                    loadPoints.Add(load as StructuralElementLoadPoint);
                    scalePointLoads.Add(scale_LDC);
                }
            }

            // store geometries of cables
            foreach (StructuralElement element in cables)
            {
                // Elements that are not cables are ignored; each cable gets factor 1.0 here
                // because its step scaling depends on PrestressLDC and is applied at draw time.
                if (element is StructuralElement1DCable)
                {
                    this.cables.Add(element as StructuralElement1DCable);
                    this.scaleCables.Add(1.0);

                }
            }
            // store geometries of displacements
            foreach (StructuralElementDisplacement displacement in displacements)
            {
                // COMPUTE SCALE_LDC
                if (time == 0)
                {
                    // Unlike loads, displacements in linear mode are not filtered by load case and
                    // always keep factor 1.0.
                    scale_LDC = 1.0;
                }
                // NON-LINEAR
                else if (time == 1)
                {
                    // LDC is null then loadcase is constant
                    if (displacement.LDCurve != null)
                    {
                        // time step is in list
                        if (displacement.LDCurve.TimeList.Contains(timeStep))
                        {
                            scale_LDC = displacement.LDCurve.ValueList[displacement.LDCurve.TimeList.IndexOf(timeStep)];
                        }
                        else
                        {
                            // Search datapoints bevor and after given step and interpolate linear
                            scale_LDC = 1.0;
                            int m = 1;
                            for (m = 1; m < displacement.LDCurve.TimeList.Count; ++m)
                            {
                                if (displacement.LDCurve.TimeList[m - 1] < timeStep && displacement.LDCurve.TimeList[m] > timeStep)
                                {
                                    scale_LDC = displacement.LDCurve.ValueList[m - 1] + (displacement.LDCurve.ValueList[m] - displacement.LDCurve.ValueList[m - 1]) *
                                        (timeStep - displacement.LDCurve.TimeList[m - 1]) / (displacement.LDCurve.TimeList[m] - displacement.LDCurve.TimeList[m - 1]);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        scale_LDC = 1.0;
                    }
                }
                else if (time == 2)
                {
                    scale_LDC = 1.0;
                }

                // Curve displacements are tested before point displacements; displacements of
                // other types are skipped.
                if (displacement is StructuralElementDisplacementCurve)
                {
                    displacementCurves.Add(displacement as StructuralElementDisplacementCurve);
                    scaleCurveDisplacements.Add(scale_LDC);
                }
                else if (displacement is StructuralElementDisplacementPoint)
                {
                    displacementPoints.Add(displacement as StructuralElementDisplacementPoint);
                    scalePointDisplacements.Add(scale_LDC);
                }
            }            
        }

        /// <summary>
        /// Does nothing while the component is hidden or locked; otherwise it draws whatever the
        /// last successful solve stored in the fields.
        /// </summary>
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (Hidden) { return; }

            if (Locked) { return; }

            Stopwatch sw = new Stopwatch();
            sw.Start();

            List<string> strings = new List<string>();
            List<Point3d> points = new List<Point3d>();

            // Culling
            Plane cameraPlane;
            args.Viewport.GetFrustumFarPlane(out cameraPlane);                         

            // Non-global loadfactors for each structural element
            if (viz.scale_fac_load != 0)
            {
                // Example: timeStep_fac 0.8 and user_fac 2 give 1.6; a point load with directionZ
                // -1, factor 10 and per-load scale 0.5 is drawn with Z = -1 * 10 * 0.5 * 1.6 = -8.
                double userfac_LoadFactor = timeStep_fac * user_fac;

                for (int i = 0; i < loadPoints.Count; i++)
                {
                    viz.drawPointLoad(args, loadPoints[i].Point,
                           loadPoints[i].directionX * loadPoints[i].factor * scalePointLoads[i] * userfac_LoadFactor,
                           loadPoints[i].directionY * loadPoints[i].factor * scalePointLoads[i] * userfac_LoadFactor,
                           loadPoints[i].directionZ * loadPoints[i].factor * scalePointLoads[i] * userfac_LoadFactor,
                    m_screenSize);
                }

                for (int i = 0; i < loadCurves.Count; i++)
                {
                    // Curve and surface loads without geometry are skipped; their per-item factor
                    // is still read by the same index, so alignment is kept.
                    if (loadCurves[i].Curve != null)
                    {
                        viz.drawCurveLoad(args, loadCurves[i].Curve,
                                        loadCurves[i].directionX * loadCurves[i].factor * scaleCurveLoads[i] * userfac_LoadFactor,
                                        loadCurves[i].directionY * loadCurves[i].factor * scaleCurveLoads[i] * userfac_LoadFactor,
                                        loadCurves[i].directionZ * loadCurves[i].factor * scaleCurveLoads[i] * userfac_LoadFactor,
                                        m_screenSize);
                    }
                }

                for (int i = 0; i < loadSurfaces.Count; i++)
                {
                    if (loadSurfaces[i].Brep != null)
                    {
                        // PRES and PRES_FL are drawn from a single scalar with no direction, SNOW
                        // has its own drawing, and every other type is drawn as a directed surface
                        // load.
                        if (loadSurfaces[i].type == "PRES" || loadSurfaces[i].type == "PRES_FL")
                        {
                            viz.drawSurfacePressureLoad(args, loadSurfaces[i].Brep,
                                loadSurfaces[i].factor * scaleSurfaceLoads[i] * userfac_LoadFactor, m_screenSize);
                        }
                        else if (loadSurfaces[i].type == "SNOW")
                        {
                            viz.drawSurfaceSnowLoad(args, loadSurfaces[i].Brep,
                                loadSurfaces[i].directionX * loadSurfaces[i].factor * scaleSurfaceLoads[i] * userfac_LoadFactor,
                                loadSurfaces[i].directionY * loadSurfaces[i].factor * scaleSurfaceLoads[i] * userfac_LoadFactor,
                                loadSurfaces[i].directionZ * loadSurfaces[i].factor * scaleSurfaceLoads[i] * userfac_LoadFactor, m_screenSize);
                        }
                        else
                        {
                            viz.drawSurfaceLoad(args, loadSurfaces[i].Brep,
                                loadSurfaces[i].directionX * loadSurfaces[i].factor * scaleSurfaceLoads[i] * userfac_LoadFactor,
                                loadSurfaces[i].directionY * loadSurfaces[i].factor * scaleSurfaceLoads[i] * userfac_LoadFactor,
                                loadSurfaces[i].directionZ * loadSurfaces[i].factor * scaleSurfaceLoads[i] * userfac_LoadFactor, m_screenSize);
                        }
                    }
                }

                for (int i = 0; i < cables.Count; i++)
                {
                    // Cables whose prestress does not follow the load curve get only the user
                    // factor, so their prestress looks the same at every step.
                    if (cables[i].PrestressLDC == false)
                    {
                        userfac_LoadFactor = user_fac;
                    }
                    else
                    {
                        userfac_LoadFactor = timeStep_fac * user_fac;
                    }

                    if (cables[i].Geometry is Curve)
                    {
                        // The drawn value is prestress times section area, times the per-cable
                        // factor (always 1.0) and the chosen load factor.
                        viz.drawCablePrestresses(args, cables[i].Geometry as Curve,
                            cables[i].Prestress * cables[i].Section.Area * scaleCables[i] * userfac_LoadFactor, m_screenSize);
                    }
                }

                // Needed because the cable loop may have left the factor at user_fac alone;
                // displacements must use the full step factor again.
                userfac_LoadFactor = timeStep_fac * user_fac;

                for (int i = 0; i < displacementPoints.Count; i++)
                {
                    // Vector components 0, 1 and 2 are scaled the same way as the load directions,
                    // but without a separate load factor.
                    viz.drawPointDisplacement(args, displacementPoints[i].Point,
                                                displacementPoints[i].Vector[0] * scalePointDisplacements[i] * userfac_LoadFactor,
                                                displacementPoints[i].Vector[1] * scalePointDisplacements[i] * userfac_LoadFactor,
                                                displacementPoints[i].Vector[2] * scalePointDisplacements[i] * userfac_LoadFactor,
                                                m_screenSize);
                }

                for (int i = 0; i < displacementCurves.Count; i++)
                {
                    viz.drawCurveDisplacement(args, displacementCurves[i].Curve,
                                                displacementCurves[i].Vector[0] * scaleCurveDisplacements[i] * userfac_LoadFactor,
                                                displacementCurves[i].Vector[1] * scaleCurveDisplacements[i] * userfac_LoadFactor,
                                                displacementCurves[i].Vector[2] * scaleCurveDisplacements[i] * userfac_LoadFactor,
                                                m_screenSize);
                }
            }

            sw.Stop();
        }      
    }
}
