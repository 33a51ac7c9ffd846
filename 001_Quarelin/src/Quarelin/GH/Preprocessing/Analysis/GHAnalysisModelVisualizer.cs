/*
 * Builds a single display-settings object for the analysis model from six optional scale numbers
 * and seven optional colours. Each value starts from a local default, is replaced only when its
 * input supplies data, and is then copied onto a VisualizerGH instance. The scales go through that
 * object's constructor and the colours through its fields afterwards. The one output carries the
 * object to whatever consumes visualize options downstream.
 */
using System;
using Rhino.Geometry;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using TeDaSharp;
using System.Drawing;
using Quarelin.StructuralElements;

namespace Quarelin.Preprocessing
{
    public class GHAnalysisModelVisualizer : GH_Component
    {
        /// <summary>
        /// Places the component on the "Model" tab of the "Quarelin" ribbon category under the name
        /// "VisualizeOptions".
        /// </summary>
        public GHAnalysisModelVisualizer() : base("VisualizeOptions", "VisOpt", "Visualize Options for the Analysis Model", "Quarelin", "Model") { }
 
        // Registers all the input parameters for this component.
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Inputs are registered in a fixed order, and SolveInstance reads them back by the
            // same positions: 0 to 5 are scales, 6 to 12 are colours. Inserting or reordering a
            // parameter here shifts every index below.
            pManager.AddNumberParameter("ScaleCrossSections", "CS", "Scaling the Visualization of the Cross Sections", GH_ParamAccess.item, 1);
            pManager[0].Optional = true;
            pManager.AddNumberParameter("ScaleSupports", "S", "Scaling the Visualization of Supports", GH_ParamAccess.item, 1);
            pManager[1].Optional = true;
            pManager.AddNumberParameter("ScaleLoads", "L", "Scaling the Visualization of Loads", GH_ParamAccess.item, 1);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("ScaleCouplingPoints", "CPL", "Scaling the Visualization of Coupling Points", GH_ParamAccess.item, 1);
            pManager[3].Optional = true;
            pManager.AddNumberParameter("ScaleConnectingPoints", "Cct", "Scaling the Visualization of Connecting Points", GH_ParamAccess.item, 1);
            pManager[4].Optional = true;
            pManager.AddNumberParameter("ScaleRefinedControlPoints", "RP", "Scaling the Visualization of the Control Points of the Refined Patches", GH_ParamAccess.item, 1);
            pManager[5].Optional = true;

            // Colour defaults here must stay in step with the local defaults in SolveInstance, or
            // an unconnected input and a connected-but-empty one would give different colours.
            pManager.AddColourParameter("ColourBeam", "CB", "Colour Cross Section Beams", GH_ParamAccess.item, Color.LightGray);
            pManager[6].Optional = true;
            pManager.AddColourParameter("ColourCable", "CC", "Colour Cross Section Cable", GH_ParamAccess.item, Color.White);
            pManager[7].Optional = true;
            pManager.AddColourParameter("ColourSupports", "CS", "Colour Supports", GH_ParamAccess.item, Color.FromArgb(232, 65, 119));
            pManager[8].Optional = true;
            pManager.AddColourParameter("ColourLoads", "CL", "Colour Loads", GH_ParamAccess.item, Color.FromArgb(232, 65, 119));
            pManager[9].Optional = true;
            pManager.AddColourParameter("ColourConnects", "CCt", "Colour Connects", GH_ParamAccess.item, Color.White);
            pManager[10].Optional = true;
            pManager.AddColourParameter("ColourRefinedPatches", "CRP", "Colour Control Points of the Refined Patches", GH_ParamAccess.item, Color.DarkRed);
            pManager[11].Optional = true;
            pManager.AddColourParameter("ColourSliding", "CSP", "Colour Sliding Points", GH_ParamAccess.item, Color.FromArgb(135, 16, 55));
            pManager[12].Optional = true;
        }

        // Registers all the output parameters for this component.
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("VisualizeOptions", "V", "Visualizer for the Analysis Model", GH_ParamAccess.item);
        }

        /// <summary>
        /// Reads every input, builds the VisualizerGH and emits it; no input is required, so the
        /// component always produces an object.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Locals start at the same values as the registered defaults, so a GetData call that
            // finds no data leaves a usable value in place.
            double ScaleCross = 1;
            double ScaleSupport = 1;
            double ScaleLoad = 1;
            double ScaleCouplingPoints = 1;
            double ScaleConnectingPoints = 1;
            double ScaleControlPoints = 1;

            Color ColourBeam = Color.LightGray;
            Color ColourCable = Color.White;
            Color ColourSupports = Color.FromArgb(232, 65, 119);
            Color ColourLoads = Color.FromArgb(232, 65, 119);
            Color ColourConnects = Color.White;
            Color ColourRefinedPatches = Color.DarkRed;
            Color ColourSliding = Color.FromArgb(135, 16, 55);


            // Return values are ignored on purpose. A missing item leaves the local default
            // unchanged rather than aborting the solve.
            DA.GetData(0, ref ScaleCross);
            DA.GetData(1, ref ScaleSupport);
            DA.GetData(2, ref ScaleLoad);
            DA.GetData(3, ref ScaleCouplingPoints);
            DA.GetData(4, ref ScaleConnectingPoints);
            DA.GetData(5, ref ScaleControlPoints);

            DA.GetData(6, ref ColourBeam);
            DA.GetData(7, ref ColourCable);
            DA.GetData(8, ref ColourSupports);
            DA.GetData(9, ref ColourLoads);
            DA.GetData(10, ref ColourConnects);
            DA.GetData(11, ref ColourRefinedPatches);
            DA.GetData(12, ref ColourSliding);

            // Scales are positional constructor arguments in the order cross sections, supports,
            // loads, coupling points, connecting points, control points; swapping two would
            // silently mis-scale the display.
            VisualizerGH visualizerGH = new VisualizerGH(ScaleCross, ScaleSupport, 
                ScaleLoad, ScaleCouplingPoints, ScaleConnectingPoints, ScaleControlPoints);


            // Colours are not part of the constructor and are assigned after construction, so each
            // one overwrites whatever the constructor set.
            visualizerGH.beamColor = ColourBeam;
            visualizerGH.cableColor = ColourCable;
            visualizerGH.supportColor = ColourSupports;
            visualizerGH.loadColor = ColourLoads;
            visualizerGH.connectColor = ColourConnects;
            visualizerGH.RefinedPatchColor = ColourRefinedPatches;
            visualizerGH.slidingColor = ColourSliding;

            DA.SetData(0, visualizerGH);
        }

        /// <summary>
        /// Secondary exposure puts the component in the second group of its ribbon panel.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.wv;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{BA3E3271-C53A-4F9B-A21B-32C38860BCCE}"); }
        }
    }
}
