using System;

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
    public class GHLicenceInfo : GH_Component
    {
        /// Each implementation of GH_Component must provide a public  
        /// constructor without any arguments. 
        /// Category represents the Tab in which the component will appear,  
        /// Subcategory the panel. If you use non-existing tab or panel names,  
        /// new tabs/panels will automatically be created.  
        public GHLicenceInfo()
          : base("Licence", "Li", "Licence Information", "Quarelin", "Utilities")        
        {
 
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {

        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Info", "I", "Information", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string expiryText = "";

            if (UtilitiesClass.checkExpiryDate)
            {
                expiryText = "Expiry Date: " + UtilitiesClass.expiryDate.ToLongDateString() + " \n \n";
            }
            else
            {
                expiryText = "Kiwi!3d BETA 0.5.0 has no expiry date. Please check regularly for updates! \n \n";
            }


            string infoText = "Development: \n \n" + "Chair for Structural Analysis, Example University \n" + "& \n" + "Sample Engineering Ltd, Exampleville \n \n"
                                    + "Website:  www.plugin-website.example \n \n"
                                    + "Licence: \n"
                                    + "This is a WIP version. Therefore, we accept no responsibility or warranty for results obtained by the application of this software. \n"
                                    + "Any project/dissemination activities must reference/credit the software/authors. \n \n"
                                    + expiryText + "Have fun!";
            DA.SetData(0, infoText);
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {

                return Properties.Resources.Info;
            }            
        }

        /// <summary>
        /// Each component must have a unique Guid to identify it.
        /// It is vital this Guid doesn't change otherwise old ghx files
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("436df7aa-cdc5-463e-95cd-20eb1ba4fe86"); }
        }

        public override GH_Exposure Exposure => GH_Exposure.tertiary | GH_Exposure.obscure;

    }
}
