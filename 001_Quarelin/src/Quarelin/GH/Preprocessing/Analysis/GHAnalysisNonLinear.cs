/*
 * Turns user settings into a non-linear StructuralAnalysis task for one load-displacement curve.
 * SolveInstance reads the inputs, replaces spaces in the name and rejects multi-line names. When
 * no global curve is connected it substitutes a dummy curve, then derives end time and end value
 * from the curve's last entries. The output flags come either from setOutput, driven by the
 * integer checklist, or from the frequency alone. Before each solve, BeforeSolveInstance rewrites
 * a single connected value list into a three-entry checklist whose values 1, 2 and 3 are the codes
 * setOutput understands.
 */
using System;
using System.Linq;
using TeDaSharp.Analyses;
using TeDaSharp;
using Grasshopper.Kernel;
using System.Drawing;
using Grasshopper.Kernel.Special;
using System.Collections.Generic;
using Quarelin.StructuralElements;

namespace Quarelin.Preprocessing
{
    /// <summary>
    /// Non Linear Analysis for one load curve
    /// </summary>
    public class GHAnalysisNonLinear : GH_Component
    {
        /// <summary>
        /// Registers the component on the "Analysis" tab of the "Quarelin" category.
        /// </summary>
        public GHAnalysisNonLinear() : base("Non-Linear Analysis", "NonLinA", "Non-Linear Analysis Task", "Quarelin", "Analysis") { }

        // Registers all the input parameters for this component.
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name of Analysis", GH_ParamAccess.item, "MyAnalysis");
            pManager.AddIntegerParameter("Iterations", "I", "max. Number of Interations per Step", GH_ParamAccess.item, 100);
            pManager.AddNumberParameter("Equilibrium Accurancy", "E", "Accurancy for Equilibrium", GH_ParamAccess.item,.001);
            // Expects integer codes 1, 2 or 3, normally from the value list that
            // BeforeSolveInstance prepares; other codes are read but have no effect in setOutput.
            pManager.AddIntegerParameter("OutputSetting", "O", "Set Output (Connect ValueList Component to choose)", GH_ParamAccess.list);
            pManager[3].Optional = true;

            pManager.AddGenericParameter("global LD Curve", "LD", "global Load-Displacement Curve", GH_ParamAccess.item);
            pManager[4].Optional = true;

            // Zero disables bisection of force control; the value is passed unchanged into
            // AnalysisNonLinear.
            pManager.AddIntegerParameter("Adaptive Force Control", "A", "Number of Level for Bisectioning the Force Control, 0 = turned off (default)", GH_ParamAccess.item, 0);

            pManager.AddIntegerParameter("Output Frequency", "F", "Output frequency of results", GH_ParamAccess.item, 1);
        }

        // Registers all the output parameters for this component.
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Analysis", "A", "Non-linear Analysis Task", GH_ParamAccess.item);
        }

        /// <summary>
        /// Assembles the analysis task; an error on the name leaves the output unset.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            int maxit = 100;
            double eps = 0.001;
            List<int> checklist = new List<int>();
            Output output = new Output();
            LDCurve LDC_global = null;
            int adaptiveForceControl = 0;
            int Frequency = 1;

            // Without a name the solve stops and nothing is output; the other inputs fall back to
            // the locals when absent.
            if (!DA.GetData(0, ref name))
            {
                return;
            }
            DA.GetData(1, ref maxit);
            DA.GetData(2, ref eps);
            DA.GetDataList(3, checklist);
            DA.GetData(4, ref LDC_global);
            DA.GetData(5, ref adaptiveForceControl);
            DA.GetData(6, ref Frequency);

            //corrects names for convenience
            if (name.Contains(" "))
            {
                // For example "My Analysis 1" becomes "My_Analysis_1", and a remark tells the
                // user.
                name = name.Replace(" ", "_");
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Spaces in name replaced by underbars!");
            }


            // Splits only on Environment.NewLine; any second piece means the name spans lines,
            // which raises an error and stops before any output is set.
            if (name.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Length > 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Name of analysis contains multiple lines!");
                return;
            }

            //GlobalDummy
            if (LDC_global == null)
            {
                // Dummy curve with ID 0, times {0, 10} and constant values {1, 1}, flagged so it
                // can be told apart from a user curve. Traced into the constructor below, it
                // yields end time 10 (passed twice) and end value 1.
                LDC_global = new LDCurve(0, new List<int>() { 0, 10 }, new List<double>() { 1, 1 });
                LDC_global.isGlobalDummy = true;
            }
            // A non-empty checklist rebuilds all output flags through setOutput. Otherwise the
            // default Output is kept and only a non-default frequency is written onto it.
            if (checklist.Count > 0)
            {
                setOutput(checklist, Frequency, ref output);
            }
            else if (Frequency != 1)
            {
                output.output_frequency = Frequency;
            }

            // The curve's last time is passed in two argument positions and its last value in one,
            // so an empty TimeList or ValueList would throw here. The curve itself is also
            // attached to the analysis.
            StructuralAnalysis analysisGH = new StructuralAnalysis(
                new AnalysisNonLinear(name,
                LDC_global.TimeList.Last(), maxit, eps,
                LDC_global.TimeList.Last(), LDC_global.ValueList.Last(), adaptiveForceControl)
            { LDC_global = LDC_global });

            analysisGH.Output = output;
            DA.SetData(0, analysisGH);
        }


        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.vv;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("c297ada1-56c1-47af-9432-2dd16a05ac7d"); }
        }

        /// <summary>
        /// Clears every flag with uncheck_all, sets a fixed baseline (geometry, cross sections and
        /// element properties on, the rest off), stores the frequency, then switches on flags for
        /// each code in the list. For example, the list {1, 3} turns on displacements, Gauss point
        /// displacements and support forces. Duplicate codes simply set the same flags again.
        /// </summary>
        public void setOutput(List<int> CheckList, int OutputFrequency, ref Output OutputSetting)
        {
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
            OutputSetting.ele_props = 1;
            OutputSetting.stress_direction = 0;
            // Reset to 0 here so that only code 3 in the loop can turn support-force output back
            // on.
            OutputSetting.support_force = 0;
            OutputSetting.result_min_max = 0;
            OutputSetting.fpn = 0;

            OutputSetting.output_frequency = OutputFrequency;

            foreach (var item in CheckList)
            {
                if (item == 1)
                {
                    OutputSetting.disp = 1;
                    OutputSetting.gauss_point_disp = 1;
                }
                if (item == 2)
                {
                    OutputSetting.stress = 1;
                }
                if (item == 3)
                {
                    OutputSetting.support_force = 1;
                }
            }
        }

        /// <summary>
        /// Runs before each solve. When exactly one source feeds the output input and it is a value
        /// list, it is forced into checklist mode. Unless it already holds exactly the entries
        /// Displacements, Stresses and SupportForces in that order, it is refilled with them,
        /// Displacements and SupportForces are preselected, and the list is expired so it pushes
        /// the new selection. A correct list is left untouched, so the user's own selection
        /// survives.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            if (Params.Input[3].SourceCount > 0)
                if (Params.Input[3].SourceCount == 1)
                    if (Params.Input[3].Sources[0] is GH_ValueList)
                    {
                        var UserxList = Params.Input[3].Sources[0] as GH_ValueList;
                        UserxList.ListMode = GH_ValueListMode.CheckList;
                        if (UserxList.ListItems.Count != 3)
                        {
                            UserxList.ListItems.Clear();
                            UserxList.ListItems.Add(new GH_ValueListItem("Displacements", "1"));
                            UserxList.ListItems.Add(new GH_ValueListItem("Stresses", "2"));
                            UserxList.ListItems.Add(new GH_ValueListItem("SupportForces", "3"));
                            UserxList.ListItems[0].Selected = true;
                            UserxList.ListItems[1].Selected = false;
                            UserxList.ListItems[2].Selected = true;
                            UserxList.ExpireSolution(true);
                        }
                        else
                            if (!(UserxList.ListItems[0].Name == "Displacements" && UserxList.ListItems[1].Name == "Stresses" && UserxList.ListItems[2].Name == "SupportForces"))
                        {
                            UserxList.ListItems.Clear();
                            UserxList.ListItems.Add(new GH_ValueListItem("Displacements", "1"));
                            UserxList.ListItems.Add(new GH_ValueListItem("Stresses", "2"));
                            UserxList.ListItems.Add(new GH_ValueListItem("SupportForces", "3"));
                            UserxList.ListItems[0].Selected = true;
                            UserxList.ListItems[1].Selected = false;
                            UserxList.ListItems[2].Selected = true;
                            UserxList.ExpireSolution(true);
                        }
                    }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

    }
}
