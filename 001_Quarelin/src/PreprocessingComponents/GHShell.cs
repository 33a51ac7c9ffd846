/*
 * Grasshopper component that wraps each input Brep into one shell structural element. All the
 * elements share the same material, thickness, refinement, coupling features and hinge flag.
 * SolveInstance reads the inputs in order and returns without output when a required read fails or
 * the thickness is not positive; when no coupling features are connected, it substitutes defaults.
 * For each Brep it then checks the NURBS form of every surface and, where a surface is periodic,
 * swaps in a refinement whose subdivision in that direction is forced to 1.
 */
using System;
using System.Collections.Generic;

using Grasshopper.Kernel;

// using the Plugin
using TeDaSharp;
using TeDaSharp.Materials;
using TeDaSharp.Refinement;

// Link to Rhinocommon
using Rhino.Geometry;
using System.Drawing;

namespace Quarelin.PreprocessingComponents
{
    public class GHShell : GH_Component
    {

        public GHShell()
          : base("Shell Element", "Shell",
              "Shell",
              "Quarelin", "Elements")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "Geometry of Shell Element", GH_ParamAccess.list);
            pManager.AddGenericParameter("Material", "M", "Material of Shell Element", GH_ParamAccess.item);
            // Thickness must be greater than zero. SolveInstance rejects zero or negative values
            // with an error and produces no output.
            pManager.AddNumberParameter("Thickness", "T", "Thickness of Shell Element (e.g. in [m])", GH_ParamAccess.item, 0.1);
            pManager.AddGenericParameter("Refinement", "R", "Refinement for Surface Geometry", GH_ParamAccess.item);
            pManager.AddGenericParameter("Coupling Features", "CF", "Coupling Features for smart coupling", GH_ParamAccess.item);
            // Only the coupling features input is optional. The refinement input still needs a
            // value, because a failed read returns.
            pManager[4].Optional = true;
            pManager.AddBooleanParameter("Hinge Coupling", "H", "Hinge Coupling", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("ShellElement", "E", "Structural Shell Element", GH_ParamAccess.item);
        }

        protected override void BeforeSolveInstance()
        {

            base.BeforeSolveInstance();
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Brep> breps = new List<Brep>();
            ElementMaterial material = null;
            double thickness = 0.1;

            //Refinement et al.. Set Values
            RefinementSurface refinement = new RefinementSurface(3, 3, 5, 5, 0, 1, 0);     // in case shell is a nurbs surface 
            CouplingFeatures cf = new CouplingFeatures();                                  // use coupling features
            bool hingeCoupling = false;                                                         // use hinge coupling

            if (!DA.GetDataList(0, breps))
            {
                return;
            }
            if (!DA.GetData(1, ref material))
            {
                return;
            }
            if (!DA.GetData(2, ref thickness))
            {
                return;
            }
            if(thickness <= 0)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Thickness needs to be >0!");
                return;
            }
            if(!DA.GetData(3, ref refinement))
            {
                return;
            }
            if(!DA.GetData(4, ref cf))
            {
                // With nothing connected, group 0 is coupled with group 0, which matches the
                // default that the coupling features component produces.
                cf = new CouplingFeatures(0, new List<int>() { 0 });  // GroupID, CouplingIDs
            }
            if(!DA.GetData(5, ref hingeCoupling))
            {
                return;
            }

            // One shell element is made per Brep, in input order.
            List<StructuralElements.StructuralElement2DShell> shellElements = new List<StructuralElements.StructuralElement2DShell>();
            foreach (var brep in breps)
            {
                // Both values are reset for each Brep, so a periodic surface in one Brep does not
                // change the refinement of the next.
                bool periodicNurbs = false;
                RefinementSurface tmpRefinement = null;
                // When a Brep has several periodic surfaces, each one rebuilds tmpRefinement from
                // the input refinement, so the last periodic surface decides which directions are
                // set to 1.
                foreach (var surface in brep.Surfaces)
                {
                    var nurbsSurface = surface.ToNurbsSurface();
                    if(nurbsSurface != null)
                    {
                        if (nurbsSurface.IsPeriodic(0)) // if nurbssurface is periodic in U-direction     
                        {
                            // periodic needs to be set at refinement
                            periodicNurbs = true;
                            // Keeps the degrees, the V subdivision and the knot insertion type
                            // from the input and sets the U subdivision to 1. Example: input U = 4
                            // and V = 5 on a surface periodic only in U gives U = 1, V = 5 and a
                            // warning.
                            tmpRefinement = new RefinementSurface(refinement.PDeg, refinement.QDeg, 1, refinement.KnotSubDivV, (int)refinement.KnotInsertType, 1.0, 0);
                            if (refinement.KnotSubDivU > 1)
                            {
                                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Kiwi!3d cannot refine periodic surfaces. Refinement.U is set to 1!");
                            }
                        }
                        if (nurbsSurface.IsPeriodic(1)) // if nurbssurface is periodic in V-direction     
                        {
                            // periodic needs to be set at refinement
                            periodicNurbs = true;
                            // When both directions are periodic, this overwrites the U-periodic
                            // refinement; the conditional keeps U at 1, so both subdivisions end
                            // up as 1.
                            tmpRefinement = new RefinementSurface(refinement.PDeg, refinement.QDeg, nurbsSurface.IsPeriodic(0) ? 1 : refinement.KnotSubDivU, 1, (int)refinement.KnotInsertType, 1.0, 0);
                            if (refinement.KnotSubDivV > 1)
                            {
                                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Kiwi!3d cannot refine periodic surfaces. Refinement.V is set to 1!");
                            }
                        }
                    }                                   
                }
                // Non-periodic Breps all share the single input refinement object.
                if (periodicNurbs)
                {
                    shellElements.Add(new StructuralElements.StructuralElement2DShell(brep, material, thickness, tmpRefinement, cf, hingeCoupling, null));
                }
                else { 
                    shellElements.Add(new StructuralElements.StructuralElement2DShell(brep, material, thickness, refinement, cf, hingeCoupling, null));
                }
                
            }

            DA.SetDataList(0, shellElements);
        }

        public override bool IsPreviewCapable
        {
            get { return true; }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.wn;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{8fbfceee-5baa-4402-81a3-860c4f8298ad}"); }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

    }
}
