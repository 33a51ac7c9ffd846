/*
 * Grasshopper component that turns text and number inputs into one linear elastic material object,
 * either isotropic or orthotropic. SolveInstance reads the seven inputs in order and returns
 * without output if any read fails. It then normalizes the type text and picks the material class
 * by type. BeforeSolveInstance runs first on each solution: when a single value list feeds the
 * type input, it forces that list into a drop-down with exactly one item whose value is "1", and
 * SolveInstance maps that "1" back to the isotropic type name.
 */
using System;
using System.Collections.Generic;

using Grasshopper.Kernel;

// using the Plugin
using TeDaSharp;
using TeDaSharp.Materials;

// Link to Rhinocommon
using Rhino.Geometry;

namespace Quarelin.PreprocessingComponents
{
    public class GHMaterial : GH_Component
    {

        public GHMaterial()
          : base("Material", "Mat",
              "Material",
              "Quarelin", "Elements")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Every input has a default value, so the component produces a material even when
            // nothing is connected.
            pManager.AddTextParameter("Name", "N", "Name of Material (Optional)", GH_ParamAccess.item, "Steel");
            pManager.AddTextParameter("Type", "T", "Type of Material", GH_ParamAccess.item, "LIN_ELAST_ISOTROPIC");
            // List access. The first value is the modulus for isotropic materials and for the
            // first orthotropic direction, the second value is used only for the second
            // orthotropic direction, and any further values are ignored.
            pManager.AddNumberParameter("YoungsModulus", "E", "Youngs Modulus", GH_ParamAccess.list, new List<double>() { 200000 });
            pManager.AddNumberParameter("AlphaT", "A", "Temperature Coefficient", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Nue", "N", "Poisson's Ratio of Material", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Density", "D", "Density of Material", GH_ParamAccess.item, 78.5);
            pManager.AddNumberParameter("Strength", "fy", "Strength of Material", GH_ParamAccess.item, 235000);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Material", "M", "Material", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // These starting values are replaced by the input reads below, and a failed read
            // returns before any of them is used.
            var name = "Steel";
            var type = "LIN_ELAST_ISOTROPIC";
            List<double> young = new List<double>();
            double expansion = 0.0;
            double nue = 0.2;
            var density = 2.0;
            double strength = 0.0;

            if (!DA.GetData(0, ref name))
            {
                return;
            }
            if (!DA.GetData(1, ref type))
            {
                return;
            }
            // The value list built in BeforeSolveInstance gives its only item the value "1", so
            // that value arrives here instead of a type name and is mapped back.
            if (type == "1")
            { // if we get a wrong type using the dropdown menu, we set type to LIN_ELAST_ISOTROPIC
                type = "LIN_ELAST_ISOTROPIC";
            }
            if (!DA.GetDataList(2, young))
            {
                return;
            }
            if (!DA.GetData(3, ref expansion))
            {
                return;
            }
            if (!DA.GetData(4, ref nue))
            {
                return;
            }
            if (!DA.GetData(5, ref density))
            {
                return;
            }
            if (!DA.GetData(6, ref strength))
            {
                return;
            }

            // type checking does not work with this solver, so we check it manually
            if (type != "LIN_ELAST_ISOTROPIC" && type != "LIN_ELAST_ORTHOTROPIC")
            {  // if we get a wrong type, we report an error
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Type of Material is unknown to Carat++!");
            }

            
            ElementMaterial elementMat = null;
            if (type == "LIN_ELAST_ISOTROPIC")
            {
                elementMat = new MaterialLinElastIsotrop(0, name, type, young[0], nue, density, expansion, 0, strength);
            }
            else if (type == "LIN_ELAST_ORTHOTROPIC")
            {
                // Example: E = {200000, 100000} gives 200000 and 100000 for the two directions. E
                // = {200000} falls to the else branch, uses 200000 for both and adds a warning.
                if (young.Count > 1)
                {
                    elementMat = new MaterialLinElastOrthotrop(0, name, type, young[0], young[1], nue, expansion, density, 0.0, 0, strength);
                }
                else
                {
                    elementMat = new MaterialLinElastOrthotrop(0, name, type, young[0], young[0], nue, expansion, density, 0.0, 0, strength);
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Young's Modulus of second direction is set to the Young's Modulus of first direction");
                }
                
            }
            // This only reports an error; the material is still written to the output.
            if (TeDaSharpPlugIn.Instance == null)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "PlugIn Instance could not be found. Check if PlugIn is loaded!");
            }
            DA.SetData(0, elementMat);
        }

        /// <summary>
        /// Grasshopper calls this before SolveInstance. It changes only a value list wired directly
        /// into the type input and leaves any other kind of source alone.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            // check if circuit input is connected to a valueList
            if(Params.Input[1].SourceCount > 0 && Params.Input[1].SourceCount == 1)
            {
                // Acts only when exactly one source feeds the type input and that source is a
                // value list.
                if(Params.Input[1].Sources[0] is Grasshopper.Kernel.Special.GH_ValueList  && Params.Input[1].Sources[0] is Grasshopper.Kernel.Special.GH_ValueList)
                {
                    var valueList = Params.Input[1].Sources[0] as Grasshopper.Kernel.Special.GH_ValueList;
                    valueList.ListMode = Grasshopper.Kernel.Special.GH_ValueListMode.DropDown;  // we do not want a checklist

                    // We check if the wrong items are in the valueList (e.g. if we copy the component). If so we delete it (workaround)
                    if (valueList.ListItems.Count != 1)
                    {
                        // A list with zero or several items, such as one copied along with the
                        // component, is rebuilt with the single isotropic item and expired so it
                        // pushes the new value. Returning skips the name check, which the rebuilt
                        // item already passes.
                        valueList.ListItems.Clear();
                        valueList.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("LIN_ELAST_ISOTROPIC", "1"));
                        valueList.ExpireSolution(true);
                        return;
                    }
                    if (valueList.ListItems[0].Name != "LIN_ELAST_ISOTROPIC")
                    {
                        // A single item with any other name is replaced in the same way.
                        valueList.ListItems.Clear();
                        valueList.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("LIN_ELAST_ISOTROPIC", "1"));
                        valueList.ExpireSolution(true);
                    }

                }

            }
        }


        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.vo;
            }
        }

        /// <summary>
        /// The GUID identifies the component in saved definitions, so changing it stops files that
        /// already contain this component from finding it.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{481b095b-0236-4925-a8a7-184da729a19d}"); }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

    }
}
