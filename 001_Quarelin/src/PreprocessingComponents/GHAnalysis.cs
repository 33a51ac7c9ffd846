/*
 * Grasshopper component that turns a name and an optional list of integer output choices into a
 * StructuralAnalysis wrapping an AnalysisLinear task. Before each solve, BeforeSolveInstance
 * checks whether the choice input is fed by exactly one value list. If so, it forces that list
 * into check-list mode with three entries whose values 1, 2 and 3 match what setOutput reads.
 * SolveInstance then cleans the name and builds an Output with support forces and stresses
 * switched on. Only when choices arrive does setOutput reset that Output and switch on the chosen
 * groups, before the analysis is emitted.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Grasshopper.Kernel.Special;
using TeDaSharp.Analyses;
using Grasshopper.Kernel.Parameters;

namespace Quarelin.PreprocessingComponents
{
    public class GHAnalysis : GH_Component
    {
        public GHAnalysis() : base("Linear Analysis", "LinA", "Linear Analysis Task", "Quarelin", "Analysis") { }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name of Analysis", GH_ParamAccess.item, "MyAnalysis");
            pManager.AddIntegerParameter("OutputSetting", "O", "Set Output (Connect ValueList Component to choose)", GH_ParamAccess.list);
            // Optional so that an unwired choice input still solves; the defaults set in
            // SolveInstance then stay in effect.
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Analysis", "A", "Linear Analysis Task", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            List<int> CheckList = new List<int>();
            // Defaults used when no choices arrive; setOutput overwrites these whenever the list
            // is non-empty.
            Output Setting = new Output();
            Setting.support_force = 1;
            Setting.stress = 1;
            // Without a name, nothing is emitted.
            if (!DA.GetData(0, ref name))
                return;
            DA.GetDataList(1, CheckList);
            // For example "My Analysis" becomes "My_Analysis", and a remark is shown.
            if (name.Contains(" "))
            {
                name = name.Replace(" ", "_");
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Spaces in name replaced by underbars!");
            }
            // A name that spans more than one line when split on the platform newline stops the
            // solve with a warning and leaves the output empty.
            if (name.Split(new[] { System.Environment.NewLine }, StringSplitOptions.None).Length > 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Name of analysis contains multiple lines!");
                return;
            }
            if (CheckList.Count > 0)
            {
                setOutput(CheckList, ref Setting);
            }

            // The cleaned name goes into the linear analysis task, while the Output is attached to
            // the wrapper rather than to the task.
            Quarelin.StructuralElements.StructuralAnalysis anal = new Quarelin.StructuralElements.StructuralAnalysis(new AnalysisLinear(name));
            anal.Output = Setting;

            DA.SetData(0, anal);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Quarelin.Properties.Resources.vl;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{50b6bc1f-aebc-43ab-802b-7a74cecc2574}"); }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        //Method to convin selection from int-list to TedaStuff
        public void setOutput(List<int> CheckList, ref Output OutputSetting)
        {
            // Resets the Output to a fixed base, with geometry and cross sections on and support
            // forces off, so that the values in CheckList decide displacements, stresses and
            // support forces. Values other than 1, 2 and 3 are ignored, and duplicates only set
            // the same flags again; for example [2, 3] switches on stresses and support forces.
            OutputSetting.uncheck_all();
            OutputSetting.geom = 1;
            OutputSetting.stress_lines = 0;
            OutputSetting.nodal_stress = 0;
            OutputSetting.gauss_points = 0;
            OutputSetting.gauss_points_geo = 0;

            OutputSetting.coupling_points = 0;
            OutputSetting.connecting_points = 0;

            OutputSetting.par_lines = 0;
            OutputSetting.par_trim = 0;
            OutputSetting.support_pos = 0;
            OutputSetting.load_pos = 0;
            OutputSetting.cross_section = 1;
            OutputSetting.ele_props = 0;

            OutputSetting.stress_direction = 0;

            OutputSetting.support_force = 0;
            OutputSetting.result_min_max = 0;
            OutputSetting.fpn = 0;
            OutputSetting.output_frequency = 0;
            foreach (int Item in CheckList)
            {
                // Choice 1 switches on both displacement flags.
                if (Item == 1)
                {
                    OutputSetting.disp = 1;
                    OutputSetting.gauss_point_disp = 1;

                }
                if (Item == 2)
                {
                    OutputSetting.stress = 1;
                }

                if (Item == 3)
                {
                    OutputSetting.support_force = 1;
                }
            }

        }

        protected override void BeforeSolveInstance()
        {


            // Acts only when the choice input has exactly one source and that source is a value
            // list; any other wiring is left untouched.
            if (Params.Input[1].SourceCount > 0
                && Params.Input[1].SourceCount == 1
                && Params.Input[1].Sources[0] is GH_ValueList)
            {
                GH_ValueList ValueList = Params.Input[1].Sources[0] as GH_ValueList;

                // Set the list to CheckList-mode.
                ValueList.ListMode = GH_ValueListMode.CheckList;

                // Reset the list content if need be.
                if (ValueList.ListItems[0].Name != "Displacements"
                   || ValueList.ListItems[1].Name != "Stresses"
                   || ValueList.ListItems[2].Name != "SupportForces")
                {
                    // The list is rebuilt only when its first three names differ from the expected
                    // ones, so a user's selection in a matching list survives; a rebuilt list has
                    // all three entries selected.
                    ValueList.ListItems.Clear();
                    ValueList.ListItems.Add(new GH_ValueListItem("Displacements", "1"));
                    ValueList.ListItems.Add(new GH_ValueListItem("Stresses", "2"));
                    ValueList.ListItems.Add(new GH_ValueListItem("SupportForces", "3"));
                    ValueList.ListItems[0].Selected = true;
                    ValueList.ListItems[1].Selected = true;
                    ValueList.ListItems[2].Selected = true;

                    // Expiring the value list makes it recompute, so its new selection flows into
                    // this component.
                    ValueList.ExpireSolution(true);
                }
            }

        }

    }
}
