/*
 * Creates one curve load from a curve, a load-type code, a unit direction vector, a magnitude,
 * optional load-displacement and coupling data, and a list of load cases. Numeric type codes "1"
 * to "5" coming from a value list are mapped to type names; any other text passes through
 * unchanged. The load element is built only when the direction is a unit vector; otherwise an
 * error is raised and a default-constructed element is output. BeforeSolveInstance keeps a single
 * connected value list in dropdown form with the five codes that SolveInstance maps.
 */
using System;
using TeDaSharp;
using Rhino.Geometry;
using Grasshopper.Kernel;
using System.Collections.Generic;
using Grasshopper.Kernel.Special;
using Quarelin.StructuralElements;

namespace Quarelin.Preprocessing
{
    public class GHLoadBcCurve : GH_Component
    {
        /// <summary>
        /// Registers the component on the "Loads" tab of the "Quarelin" category.
        /// </summary>
        public GHLoadBcCurve() : base("Curve Load", "CrvLoad", "Curve Load", "Quarelin", "Loads") { }

        // Registers all the input parameters for this component.
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Crv", "C", "Curve Load", GH_ParamAccess.item);
            // The text default is already a type name, while a connected value list delivers the
            // codes "1" to "5"; both forms end up as the same type names after the mapping in
            // SolveInstance.
            pManager.AddTextParameter("Loadtype", "T", "Type of Curve Load (Connect ValueList Component to choose)", GH_ParamAccess.item, "DEAD");
            pManager.AddVectorParameter("Direction", "D", "Direction of Load (Vector)", GH_ParamAccess.item, new Vector3d(0.0, 0.0, -1.0));
            pManager.AddNumberParameter("Value", "V", "Value of Load", GH_ParamAccess.item, 10);
            pManager.AddGenericParameter("LD Curve", "LD", "Load-Displacement Curve for Load", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddGenericParameter("Coupling Features", "CF", "Coupling Features for smart coupling", GH_ParamAccess.item);
            pManager[5].Optional = true;
            // Defaults to load case 1; several cases can be given, and all are handed to the
            // element as one list.
            pManager.AddIntegerParameter("Load Case", "LC", "Load Case for linear combination", GH_ParamAccess.list, 1);
        }

        // Registers all the output parameters for this component.
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("CurveLoad", "L", "Curve Load", GH_ParamAccess.item);
        }

        /// <summary>
        /// Reads the inputs, normalises the load type, checks the direction and outputs one load
        /// element.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Curve C = null;
            string loadtype = "";
            Vector3d v = new Vector3d(0, 0, -1);
            double value = 10;
            LDCurve LDC = null;
            List<int> LoadCasesList = new List<int>();

            // Curve, type, direction and value are required; if any has no data the solve stops
            // with no output.
            if (!DA.GetData(0, ref C))
            {
                return;
            }
            if (!DA.GetData(1, ref loadtype))
            {
                return;
            }
            if (!DA.GetData(2, ref v))
            {
                return;
            }
            if (!DA.GetData(3, ref value))
            {
                return;
            }
            // An absent load-displacement curve leaves LDC null, and the element then keeps
            // whatever curve its constructor set.
            DA.GetData(4, ref LDC);

            // Translates value-list codes into type names; for example "3" becomes "PRES". Text
            // such as "WIND" is not matched and reaches the element as it is.
            if (loadtype == "1")
            {
                loadtype = "DEAD";
            }
            if (loadtype == "2")
            {
                loadtype = "SNOW";
            }
            if (loadtype == "3")
            {
                loadtype = "PRES";
            }
            if (loadtype == "4")
            {
                loadtype = "PRES_FL";
            }
            if (loadtype == "5")
            {
                loadtype = "MOMENT";
            }

            // With no coupling features connected, group 0 with the single coupling ID 0 is used.
            CouplingFeatures CoFe = new CouplingFeatures();
            if (!DA.GetData(5, ref CoFe))
            {
                CoFe = new CouplingFeatures(0, new List<int>() { 0 });
            }

            if (!DA.GetDataList(6, LoadCasesList))
            {
                return;
            }


            // Pre-built so there is still an object to output when validation below fails.
            StructuralBcElementLoadCurve loadcurveGH = new StructuralBcElementLoadCurve();
            // The vector must already have length 1, since it is not normalised here. The default
            // (0, 0, -1) passes, while (0, 0, -10) fails and produces the error instead of being
            // scaled.
            if (v.IsUnitVector && !v.IsZero)
            {
                loadcurveGH = new StructuralBcElementLoadCurve(C, v.X, v.Y, v.Z, value, loadtype, LoadCasesList);
                if (LDC != null)
                { loadcurveGH.LDCurve = LDC; }
                loadcurveGH.GroupID = CoFe.GroupID;
                loadcurveGH.CouplingIDs = CoFe.CouplingIDs;
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Load Direction Vector needs to be unity vector!");
            }
            // Reached on both paths, so an invalid direction still outputs the default-constructed
            // element alongside the error.
            DA.SetData(0, loadcurveGH);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.uq;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("0f4881e7-3418-41ce-99d1-6f20200639ea"); }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        /// <summary>
        /// When exactly one value list feeds the load-type input, it is set to dropdown mode.
        /// Unless it holds exactly DEAD, SNOW, PRES, PRES_FL and MOMENT in that order, it is
        /// refilled with those items, valued "1" to "5", and expired to push the change. These
        /// values must match the mapping in SolveInstance.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            if (Params.Input[1].SourceCount > 0)
                if (Params.Input[1].SourceCount == 1)
                    if (Params.Input[1].Sources[0] is GH_ValueList)
                        if (Params.Input[1].Sources[0] is GH_ValueList)
                        {
                            var UserxList = Params.Input[1].Sources[0] as GH_ValueList;
                            UserxList.ListMode = GH_ValueListMode.DropDown;
                            if (UserxList.ListItems.Count != 5)
                            {
                                UserxList.ListItems.Clear();
                                UserxList.ListItems.Add(new GH_ValueListItem("DEAD", "1"));
                                UserxList.ListItems.Add(new GH_ValueListItem("SNOW", "2"));
                                UserxList.ListItems.Add(new GH_ValueListItem("PRES", "3"));
                                UserxList.ListItems.Add(new GH_ValueListItem("PRES_FL", "4"));
                                UserxList.ListItems.Add(new GH_ValueListItem("MOMENT", "5"));
                                UserxList.ExpireSolution(true);
                            }
                            else if (!(UserxList.ListItems[0].Name == "DEAD" && UserxList.ListItems[1].Name == "SNOW" && UserxList.ListItems[2].Name == "PRES" && UserxList.ListItems[3].Name == "PRES_FL" && UserxList.ListItems[4].Name == "MOMENT"))
                            {
                                UserxList.ListItems.Clear();
                                UserxList.ListItems.Add(new GH_ValueListItem("DEAD", "1"));
                                UserxList.ListItems.Add(new GH_ValueListItem("SNOW", "2"));
                                UserxList.ListItems.Add(new GH_ValueListItem("PRES", "3"));
                                UserxList.ListItems.Add(new GH_ValueListItem("PRES_FL", "4"));
                                UserxList.ListItems.Add(new GH_ValueListItem("MOMENT", "5"));
                                UserxList.ExpireSolution(true);
                            }
                        }
        }
    }
}
