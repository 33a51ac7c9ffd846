/*
 * Grasshopper component that builds one surface load from a Brep, a load type, a direction, a
 * magnitude and a list of load cases, with an optional load-displacement curve and coupling
 * features. BeforeSolveInstance runs first. When a single value list feeds the load type input, it
 * forces that list into a dropdown holding DEAD, SNOW, PRES and PRES_FL with values "1" to "4".
 * SolveInstance then maps those values back to the type names, checks that the direction has unit
 * length and writes a StructuralBcElementLoadSurface to the output.
 */
using System;
using System.Collections.Generic;

using Grasshopper.Kernel;
using Rhino.Geometry;

using TeDaSharp;
using Quarelin.StructuralElements;
using Quarelin.Properties;

namespace Quarelin.Preprocessing
{
    public class GHSurfaceLoad : GH_Component
    {
        public GHSurfaceLoad()
          : base("Surface Load", "SrfLoad",
              "Surface Load",
              "Quarelin", "Loads")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "Surface Load", GH_ParamAccess.item);
            // The default "DEAD" applies when nothing is connected. A value list set up by
            // BeforeSolveInstance sends "1" to "4" instead, which SolveInstance translates back to
            // names.
            pManager.AddTextParameter("Loadtype", "T", "Type of Surface Load (Connect ValueList Component to choose)", GH_ParamAccess.item, "DEAD");
            pManager.AddVectorParameter("Direction", "D", "Orientation of Load (Vector)", GH_ParamAccess.item, new Vector3d(0, 0, -1));
            pManager.AddNumberParameter("Value", "V", "Value of Load", GH_ParamAccess.item, 1e1);
            // Inputs 4 and 5 are optional, so their GetData results are not used to stop the
            // solve.
            pManager.AddGenericParameter("LD Curve", "LD", "Load-Displacement Curve", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddGenericParameter("Coupling Features", "CF", "Coupling Features for smart coupling", GH_ParamAccess.item);
            pManager[5].Optional = true;

            // Defaults to the single load case 1; list access lets several cases be given.
            pManager.AddIntegerParameter("Load Case", "LC", "Load Case for linear combination", GH_ParamAccess.list, 1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("SurfaceLoad", "L", "Surface Load", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Brep b = null;
            string loadtype = "DEAD";
            Vector3d v = new Vector3d(0, 0, -1);
            double load = 10;
            LDCurve ld = null;
            List<int> loadcases = new List<int>();

            // Get Items
            if (!DA.GetData(0, ref b)) return;
            if (!DA.GetData(1, ref loadtype)) return;
            if (!DA.GetData(2, ref v)) return;
            if (!DA.GetData(3, ref load)) return;
            // ld stays null when no curve is connected, which keeps the load's default curve
            // below.
            DA.GetData(4, ref ld);

            // Clean Up Loadtype
            if (loadtype == "1")
            {
                // Value-list values "1" to "4" become the matching type names. Any other string,
                // such as one typed in directly, passes through unchanged.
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

            CouplingFeatures CF = new CouplingFeatures();
            // Without connected coupling features, the load gets group 0 and the single coupling
            // ID 0.
            if (!DA.GetData(5, ref CF))
                CF = new CouplingFeatures(0, new List<int> { 0 });

            // If the load-case list can't be read, the solve ends with no output.
            if (!DA.GetDataList(6, loadcases)) return;

            // Create StructuralSurfaceLoad
            StructuralBcElementLoadSurface load1 = new StructuralBcElementLoadSurface();

            // IsUnitVector passes only vectors of length 1 within tolerance, so (0,0,-1) passes
            // but (0,0,-10) is rejected rather than normalized. The IsZero test also excludes the
            // zero vector.
            if (v.IsUnitVector && !v.IsZero)
            {
                // This is a copy of v. Its components go to the load as given, since v has already
                // been checked to be unit length.
                Vector3d normalizedVector = new Vector3d(v.X, v.Y, v.Z);
                double st = load;
                // For PRES and PRES_FL the direction components are passed as 0, so the Direction
                // input has no effect on those types.
                if (loadtype == "PRES" || loadtype == "PRES_FL")
                {
                    load1 = new StructuralBcElementLoadSurface(b, 0, 0, 0, st, loadtype, loadcases);
                }
                else
                {
                    load1 = new StructuralBcElementLoadSurface(b, normalizedVector.X, normalizedVector.Y, normalizedVector.Z, st, loadtype, loadcases);
                }

                // null: default LD curve - constant load
                // otherwise replaces with user-defined curve
                if (ld != null)
                {
                    load1.LDCurve = ld;
                }
                // Coupling data and the LD curve are attached only inside the valid-direction
                // branch.
                load1.GroupID = CF.GroupID;
                load1.CouplingIDs = CF.CouplingIDs;
            }
            else
            {
                // With an invalid direction, load1 keeps its parameterless construction and is
                // still written to the output below.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Load Direction Vector needs to be unity vector!");
            }

            DA.SetData(0, load1);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.wq;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{8562065c-d86a-48d2-ab1c-21c1fd8e2c7d}"); }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        /// <summary>
        /// Runs before each solve so that the connected value list matches the "1" to "4" mapping
        /// used in SolveInstance.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            // EditValueList
            if (Params.Input[1].SourceCount > 0 &&
                Params.Input[1].SourceCount == 1 &&
                Params.Input[1].Sources[0] is Grasshopper.Kernel.Special.GH_ValueList &&
                Params.Input[1].Sources[0] is Grasshopper.Kernel.Special.GH_ValueList)
            {
                Grasshopper.Kernel.Special.GH_ValueList z = Params.Input[1].Sources[0] as Grasshopper.Kernel.Special.GH_ValueList;
                z.ListMode = Grasshopper.Kernel.Special.GH_ValueListMode.DropDown;

                // A list of the wrong length is rebuilt at once. ExpireSolution(true) recomputes
                // the list and the components downstream of it, including this one.
                if (z.ListItems.Count != 4)
                {
                    z.ListItems.Clear();
                    z.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("DEAD", "1"));
                    z.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("SNOW", "2"));
                    z.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("PRES", "3"));
                    z.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("PRES_FL", "4"));
                    z.ExpireSolution(true);
                }
                else
                {
                    // With four items, each name is compared in order and the list is rebuilt only
                    // when one differs. A matching list is left alone, so no new solve is
                    // triggered on every run.
                    bool mustchange = false;
                    if (z.ListItems[0].Name != "DEAD")
                    {
                        mustchange = true;
                    }
                    if (z.ListItems[1].Name != "SNOW")
                    {
                        mustchange = true;
                    }
                    if (z.ListItems[2].Name != "PRES")
                    {
                        mustchange = true;
                    }
                    if (z.ListItems[3].Name != "PRES_FL")
                    {
                        mustchange = true;
                    }
                    if (mustchange)
                    {
                        z.ListItems.Clear();
                        z.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("DEAD", "1"));
                        z.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("SNOW", "2"));
                        z.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("PRES", "3"));
                        z.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("PRES_FL", "4"));
                        z.ExpireSolution(true);
                    }
                }
            }
        }
    }
}
