using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using Quarelin.StructuralElements;
using Rhino.Geometry;

namespace Quarelin.Postprocessing.GUI
{
    /// <summary>
    /// Deformed Model component which converts a structural Model to deflected Geometry and creates a new
    /// Structural Model with the updated displacement vectors and forces.
    /// </summary>
    public class GHDeformedModel : GH_Component
    {
        /// <summary>
        /// Constructor of structural deflected model
        /// </summary>
        public GHDeformedModel() :
            base("DeformedModel", "DefMod", "Displays Deformed Model", "Quarelin", "Results")
        {
            mFlyingNodeLimit = 100000;
            mHasFlyingNodes = false;
        }
        /// <summary>
        /// Limit factor for flying nodes
        /// </summary>
        public double mFlyingNodeLimit { get; set; }
        /// <summary>
        /// There are nodes which couldn't be calculated (flying nodes) because the node offset is
        /// larger than the node offset limit.
        /// </summary>
        public bool mHasFlyingNodes { get; set; }

        /// <summary>
        /// The deformed model with the deformed structural elements are saved in this model
        /// </summary>
        public StructuralModel StoreModel;
        /// <summary>
        /// Sets the Last Loadcase which was converted to deflection vectors
        /// </summary>
        public int StoreLC;
        /// <summary>
        /// Memory list of deformed structural elements, we need this list to access
        /// Diagram for a certain structural element
        /// </summary>
        public List<StructuralElement> StoreStructElements;

        /// <summary>
        /// scale factor which is stored in the GH_Component, therefore it is possible the save the deflected model
        /// when the scale factor is changed
        /// </summary>
        public double StoreScale = 1;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Model", "M", "Model", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Load Case", "LC", 
                "Load Case for Display (Form Finding: Number of FoFi-Step)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Scale Factor", "S", 
                "Scale of Deflections", GH_ParamAccess.item, 1);
            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Model", "M", "Model", GH_ParamAccess.item);
            pManager.AddGeometryParameter("Geo", "G", "Deflected Geometry objects", GH_ParamAccess.list);
            pManager.AddGenericParameter("Deformed Structural Elements", "DE",
                "Deformed Structural Elements", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
        {
            StructuralModel model = null;
            int LC = -1;
            double s = 1;
            if (!DA.GetData(0, ref model)) return;
            if (model == null) { return; }

            if (!DA.GetData(1, ref LC)) { LC = model.LastLoadCaseWResults; }
            DA.GetData(2, ref s);

            if (!model.isUpdated && LC == StoreLC && s == StoreScale && StoreModel != null)
            {
                if (mHasFlyingNodes)
                {
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                        "Flying node limit was reached! The displacement of the respective control points is set to zero!");
                }

                StoreModel.DefGeoChanged = false;
                DA.SetData(0, StoreModel);
                if (StoreModel.DefGeometry != null)
                {
                    DA.SetDataList(1, StoreModel.DefGeometry);
                    DA.SetDataList(2, StoreStructElements);
                }
                else
                {
                    DA.SetDataList(1, null);
                    DA.SetDataList(2, null);
                }
                return;
            }

            if (!model.ResultsLoaded)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                        "No Results for Model provided. Please run Simulation first!");
                return;
            }
            if (!model.IsSolved) {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    "Model is not solved or Model-Input has changed, but Analysis has not been updated!");
            }

            List <StructuralElement> deformedStructElements;
            StructuralModel deformedModel = (StructuralModel)(model.Duplicate());

            List<GeometryBase> deformedGeo = null;
            try
            {
                //Clear Deformed Geometry of Model before Asigning new Deformation
                if (deformedModel.DefGeometry != null) { deformedModel.DefGeometry.Clear(); }

                deformedModel.ApplyDeformedShape(LC, s, mFlyingNodeLimit, out deformedGeo, 
                    out deformedStructElements, out bool limitOfFlyingNodesReached);
                mHasFlyingNodes = limitOfFlyingNodesReached;

                if (mHasFlyingNodes)
                {
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                        "Flying node limit was reached! The displacement of the respective control points is set to zero!");
                }
                if (deformedGeo != null)
                {
                    deformedModel.DefGeometry = deformedGeo;
                    deformedModel.IsDeformed = true;
                }
                else
                {
                    deformedModel.DefGeometry = null;
                    deformedModel.IsDeformed = false;
                }
            }
            catch (Exception ex)
            {
                deformedStructElements = null;
                deformedGeo = null;
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, ex.Message);
            }

            StoreModel = (StructuralModel)deformedModel.Duplicate();
            StoreModel.isUpdated = false;
            StoreLC = LC;
            StoreScale = s;
            StoreStructElements = deformedStructElements;

            deformedModel.DefGeoChanged = true;
            DA.SetData(0, deformedModel);
            DA.SetDataList(1, deformedGeo);
            DA.SetDataList(2, deformedStructElements);
        }

        /// <summary>
        /// Add Flying Node Limit as a submenu
        /// </summary>
        /// <param name="menu"></param>
        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            ToolStripMenuItem item = GH_DocumentObject.Menu_AppendItem(menu, "Flying Node Limit");
            if (item.DropDown is ToolStripDropDownMenu)
                ((ToolStripDropDownMenu)item.DropDown).ShowImageMargin = false;
            GH_MenuTextBox TextBox = new GH_MenuTextBox(item.DropDown, Convert.ToString(mFlyingNodeLimit), true);
            TextBox.KeyDown += TextBox_KeyDown;         
        }

        /// <summary>
        /// Event to handle flying node limit input
        /// </summary>
        void TextBox_KeyDown(GH_MenuTextBox sender, KeyEventArgs e)
        {
            Keys key = e.KeyCode;
            switch (key)
            {
                case Keys.Return:

                    try
                    {
                        String result = sender.Text;
                        mFlyingNodeLimit = Convert.ToDouble(result);
                    }
                    catch (FormatException)
                    {
                        this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, 
                            "Unable to convert '" + sender.Text + "' to a Double.");
                    }
                    catch (OverflowException)
                    {
                        this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                            sender.Text + " is outside the range of a Double.");
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.ux;

            }
        }

        /// <summary>
        /// Gets the exposure of this component, it will be visible 
        /// in the toolbar in which tools are displayed 
        /// </summary>
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("fa80fe2f-5666-4a55-9204-93f6854f8ae0"); }
        }
        /// <summary>
        /// Deserializes the Flying Node Limit for the Component
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            if (reader.ItemExists("FlyingNodeLimit"))
            {
                mFlyingNodeLimit = reader.GetDouble("FlyingNodeLimit");
            }

            return base.Read(reader);
        }
        /// <summary>
        /// Serializes the Flying Node Limit for the Grasshopper component
        /// </summary>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            writer.SetDouble("FlyingNodeLimit", mFlyingNodeLimit);

            return base.Write(writer);
        }
    }
}
