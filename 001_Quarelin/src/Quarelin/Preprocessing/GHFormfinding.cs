/*
 * Grasshopper component that assembles a formfinding analysis task from a name, a step count, an
 * iteration count per step and an optional output selection. SolveInstance cleans up the name and,
 * if any output codes arrive, rewrites the Output settings through setOutput. It then wraps an
 * AnalysisFormfinding in a StructuralAnalysis. BeforeSolveInstance turns a value list wired to the
 * output input into a three-item checklist whose values 1, 2 and 3 are the codes setOutput
 * understands.
 */
using System;
using System.Collections.Generic;

using Grasshopper.Kernel;

// using the Plugin
using TeDaSharp;

using TeDaSharp.Analyses;
using Quarelin.StructuralElements;
using Grasshopper.Kernel.Special;


namespace Quarelin.Preprocessing
{
    public class GHFormfinding : GH_Component
    {
        public GHFormfinding()
          : base("Formfinding", "FoFi",
              "Formfinding Task",
              "Quarelin", "Analysis")
        {

        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name of Analysis", GH_ParamAccess.item, "MyAnalysis");
            pManager.AddIntegerParameter("Formfinding Steps", "S", "Number of Formfinding Steps", GH_ParamAccess.item, 10);
            pManager.AddIntegerParameter("Iterations", "I", "Number of Iterations per Formfinding Step", GH_ParamAccess.item, 15);
            // List access with no default: each checked item of the value list contributes its
            // value.
            pManager.AddIntegerParameter("OutputSetting", "O", "Set Output (Connect ValueList Component to choose)", GH_ParamAccess.list);
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Analysis", "A", "Formfinding Analysis Task", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            int formfindingSteps = 10;
            int iterations = 1;
            List<int> outputSettingList = new List<int>() ;
            Output outputSetting = new Output();

            if (!DA.GetData(0, ref name))
            {
                return;
            }
            if (!DA.GetData(1, ref formfindingSteps))
            {
                return;
            }
            if (!DA.GetData(2, ref iterations))
            {
                return;
            }
            // The result is not checked because the input is optional; an empty read leaves the
            // list empty.
            DA.GetDataList(3, outputSettingList);   // output setting

            // Spaces are replaced before the line check, so a name like "My Analysis" becomes
            // "My_Analysis" with a warning and still passes.
            if (name.Contains(" "))
            { // replacing spaces in name
                name = name.Replace(" ", "_");
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Spaces in name replaced by underbars!");
            }
            // More than one piece after the split means the name contains a line break, so the
            // component stops with an error and no output.
            if (name.Split(new string[] { Environment.NewLine }, StringSplitOptions.None).Length > 1)
            { // name is not allowed to have multiple lines!
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Name of analysis contains multiple lines!");
                return;
            }
            // Only a non-empty selection replaces the settings; with nothing connected, the Output
            // object keeps its constructor values.
            if(outputSettingList.Count > 0)
            {
                setOutput(outputSettingList, ref outputSetting);
            }
           var formfinding = new StructuralAnalysis(new AnalysisFormfinding(name, formfindingSteps, iterations, 0.001));
            formfinding.Output = outputSetting;
           
            DA.SetData(0, formfinding);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.vf;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{b460b6a2-9565-414c-9c39-a695183f9b63}"); }
        }

        // method to set Outputs of Analysis
        public void setOutput(List<int> CheckList, ref Output OutputSetting)
        {
            // Resets everything, then turns on geometry and cross-section output and clears the
            // other flags, so the codes below only add to that base.
            OutputSetting.uncheck_all();

            OutputSetting.geom = 1; //GEOM
            OutputSetting.stress_lines = 0; //STRESS_LINES
            OutputSetting.nodal_stress = 0; //NODAL_STRESS
            OutputSetting.gauss_points = 0; //GAUSS_POINTS
            OutputSetting.gauss_points_geo = 0; //GAUSS_POINTS_GEO
            OutputSetting.coupling_points = 0; //COUPLING_POINTS
            OutputSetting.connecting_points = 0; //CONNECTING_POINTS
            OutputSetting.par_lines = 0; //PAR_LINES
            OutputSetting.par_trim = 0;//PAR_TRIM
            OutputSetting.support_pos = 0; //SUPPORT_POS
            OutputSetting.load_pos = 0; //LOAD_POS
            OutputSetting.cross_section = 1; //CROSS_SECTION
            OutputSetting.ele_props = 0; //ELE_PROPS
            OutputSetting.stress_direction = 0; //STRESS_DIRECTION
            OutputSetting.support_force = 0; //SUPPORTS_FORCE
            OutputSetting.result_min_max = 0; //RESULT_MIN_MAX
            OutputSetting.fpn = 0; //FPN
            OutputSetting.output_frequency = 0; //OUTPUT_FREQUENCY

            // Codes only turn flags on, so order and duplicates make no difference, and unknown
            // codes are ignored. Example: {1, 3} turns on disp, gauss_point_disp and support_force
            // on top of geom and cross_section.
            foreach (int entry in CheckList)
            {
                if (entry == 1)
                {
                    OutputSetting.disp = 1;
                    OutputSetting.gauss_point_disp = 1;
                }
                if (entry == 2)
                {
                    OutputSetting.stress = 1;
                }
                if (entry == 3)
                {
                    OutputSetting.support_force = 1;
                }
            }
        }

        /// <summary>
        /// Changes only a value list that is the single source of the output input, and puts it in
        /// checklist mode so several outputs can be chosen at once.
        /// </summary>
        protected override void BeforeSolveInstance()
        { // I know, this is getting complicated, but without the valueList, we cannot have a checklist ¯\_(ツ)_/¯
          // check if circuit input is connected to a valueList
          
            if (Params.Input[3].SourceCount > 0 && Params.Input[3].SourceCount == 1)
            {
                if (Params.Input[3].Sources[0] is GH_ValueList)
                {
                    var valueList = Params.Input[3].Sources[0] as GH_ValueList;
                    valueList.ListMode = GH_ValueListMode.CheckList;  // we want a checklist

                    // We check if the wrong items are in the valueList (e.g. if we copy the component). If so we delete it (workaround)
                    if (valueList.ListItems.Count < 3 || valueList.ListItems[0].Name != "Displacements" || valueList.ListItems[1].Name != "Stresses" || valueList.ListItems[2].Name != "SupportForces")
                    {
                        // A list with fewer than three items, or with its first three items not in
                        // the expected name order, is rebuilt; this covers a list copied along
                        // with the component. A list with extra items after the first three is
                        // left as it is.
                        valueList.ListItems.Clear();
                        valueList.ListItems.Add(new GH_ValueListItem("Displacements", "1"));
                        valueList.ListItems.Add(new GH_ValueListItem("Stresses", "2"));
                        valueList.ListItems.Add(new GH_ValueListItem("SupportForces", "3"));

                        // After a rebuild only Displacements is selected, so the default selection
                        // is code 1.
                        valueList.ListItems[0].Selected = true;
                        valueList.ListItems[1].Selected = false;
                        valueList.ListItems[2].Selected = false;

                        // The value list is expired in a solution scheduled one millisecond later
                        // instead of directly, so the change is not forced into the solution
                        // already running. With no document, nothing is scheduled.
                        var doc = OnPingDocument();
                        if (doc != null)
                        {
                            doc.ScheduleSolution(1, d => valueList.ExpireSolution(false));
                        }
                    }
                }       
            }
        }
   
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }
        
    }
}
