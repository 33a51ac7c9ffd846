using System;
using System.Linq;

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
    /// <summary>
    /// Builds a new element from the deformed input and attaches the reference element's geometry
    /// to it. The geometry kinds must match: a surface goes with a shell or membrane, and a curve
    /// goes with a beam or cable.
    /// </summary>
    public class GHReferenceGeometry : GH_Component
    {        
        public GHReferenceGeometry()
          : base("ReferenceGeometry", "RefGeo", "Add a Reference Geometry", "Quarelin", "Elements")
        {

        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Deformed Structural Element", "DE", "Deformed Structural Element", GH_ParamAccess.item);
            pManager.AddGenericParameter("Reference Structural Element", "RE", "Reference Structural Element", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Structural Element", "E", "Structural Element with Reference Geometry", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            StructuralElement element = new StructuralElement();
            StructuralElement refElement = new StructuralElement();
            GeometryBase refGeom = null;

            if (!DA.GetData(0, ref element)) { return; }                                 
            if (!DA.GetData(1, ref refElement)) { return; }

            refGeom = refElement.Geometry;

            // if geometry of reference element exist
            bool proceed = false;
            if (refGeom is Brep || refGeom is NurbsSurface)
            {
                if (element is StructuralElement2DShell)
                {                    
                    // The reference is added to a newly constructed element rather than to the
                    // input instance.
                    StructuralElement2DShell newElement = new StructuralElement2DShell(element as StructuralElement2DShell);

                    if (refGeom is Brep)
                    {
                        StructuralElement2D baseElement = element as StructuralElement2D;

                        // Amount of Faces have to fit
                        if((refElement as StructuralElement2D).FaceElementList.Count != baseElement.FaceElementList.Count)
                        {
                            this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Number of Faces does not match!");
                            return;
                        }

                        newElement.addReferenceGeometry(refGeom as Brep);
                    }
                    else if (refGeom is NurbsSurface)
                    {
                        // A NurbsSurface is converted with ToBrep because addReferenceGeometry
                        // receives a Brep here.
                        newElement.addReferenceGeometry((refGeom as NurbsSurface).ToBrep());
                    }

                    DA.SetData(0, newElement);
                }
                else if (element is StructuralElement2DMembrane)
                {
                    StructuralElement2DMembrane newElement = new StructuralElement2DMembrane(element as StructuralElement2DMembrane);

                    newElement.addReferenceGeometry(refGeom is NurbsSurface ? (refGeom as NurbsSurface).ToBrep() : refGeom as Brep);

                    DA.SetData(0, newElement);
                }

                // proceed depends only on the reference geometry type. An element of a
                // non-matching type therefore leaves the output empty and raises no error.
                proceed = true;
            }
            if(refGeom is Curve)
            {
                if (element is StructuralElement1DBeam)
                {
                    StructuralElement1DBeam newElement = new StructuralElement1DBeam(element as StructuralElement1DBeam);

                    newElement.addReferenceGeometry(refGeom as Curve);

                    DA.SetData(0, newElement);
                }
                else if (element is StructuralElement1DCable)
                {
                    StructuralElement1DCable newElement = new StructuralElement1DCable(element as StructuralElement1DCable);

                    newElement.addReferenceGeometry(refGeom as Curve);

                    DA.SetData(0, newElement);
                }

                proceed = true;
            }

            // The error appears only when the reference geometry is neither a surface nor a curve.
            if (!proceed)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Structural Elements need to be of same Type!");
                return;
            }
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ReferenceGeometry;

            }
        }

        /// <summary>
        /// Each component must have a unique Guid to identify it.
        /// It is vital this Guid doesn't change otherwise old ghx files
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("5d796f48-a113-49cb-b602-401e2973b9af"); }
        }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;
    }
}
