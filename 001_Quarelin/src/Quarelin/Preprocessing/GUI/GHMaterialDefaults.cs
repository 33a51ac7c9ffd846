/*
 * A Grasshopper component that turns an integer material type from 1 to 6 into a linear elastic
 * isotropic material with preset stiffness, density and strength. It outputs the material object
 * along with each of its values. A right-click Units submenu sets one of three unit flags and
 * expires the solution, so SolveInstance rescales stiffness and strength from their kN/m² base
 * values. Before each solve, a single connected value list is rewritten to the six material names
 * if its first six entries differ. The unit flags and mUnit are written with the document and read
 * back on load, so the unit choice survives a reload.
 */
using System;

// Grasshopper Libraries
using Grasshopper.Kernel;
using Rhino.Geometry;

using Quarelin;
using Quarelin.Preprocessing.GUI;
using TeDaSharp;
using TeDaSharp.Analyses;
using TeDaSharp.Elements;
using TeDaSharp.Materials;

using Grasshopper.Kernel.Special;
using System.Windows.Forms;
using System.Drawing;
using GH_IO;
using GH_IO.Serialization;

namespace Quarelin.Preprocessing.GUI
{
    public class GHMaterialDefaults : GH_Component
    {
        /// <summary>
        /// Unit code set by the menu handlers: 1, 2 and 3 for the three pressure units, and 10 or
        /// 11 from Menu_Millimeter and Menu_Centimeter. SolveInstance does not read it; only the
        /// three flags below affect conversion, and mUnit is only stored and serialized.
        /// </summary>
        private int m_mUnit;
        /// <summary>
        /// Each handler sets at most one of these flags to true. When none is set, SolveInstance
        /// applies no conversion, which gives the same result as kN/m².
        /// </summary>
        private bool m_IskNm2;
        private bool m_IsNmm2;
        private bool m_IskNcm2;

        public int mUnit { get { return m_mUnit; } set { m_mUnit = value; } }
        public bool IskNm2 { get { return m_IskNm2; } set { m_IskNm2 = value; } }
        public bool IsNmm2 { get { return m_IsNmm2; } set { m_IsNmm2 = value; } }
        public bool IskNcm2 { get { return m_IskNcm2; } set { m_IskNcm2 = value; } }

        /// Each implementation of GH_Component must provide a public  
        /// constructor without any arguments. 
        /// Category represents the Tab in which the component will appear,  
        /// Subcategory the panel. If you use non-existing tab or panel names,  
        /// new tabs/panels will automatically be created.  
        public GHMaterialDefaults()
          : base("MaterialDefaults", "MatDef", "Material Default Settings", "Quarelin", "Elements")
        {
            // The kN/m² default matches the base values in the SolveInstance switch, so a fresh
            // component outputs unscaled numbers.
            mUnit = 1;
            IskNm2 = true;
            IsNmm2 = false;
            IskNcm2 = false;
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // With the default of 1, an unconnected input produces STEEL.
            pManager.AddIntegerParameter("Type", "T", "To Select Material Type add ValueList Component", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Material", "M", "Material", GH_ParamAccess.item);
            pManager.AddNumberParameter("YoungsModulus", "E", "Youngs Modulus", GH_ParamAccess.item);
            pManager.AddNumberParameter("AlphaT", "A", "Temperature Coefficient", GH_ParamAccess.item);
            pManager.AddNumberParameter("Nue", "N", "Poisson's Ratio of Material", GH_ParamAccess.item);
            pManager.AddNumberParameter("Density", "D", "Density of Material", GH_ParamAccess.item);
            pManager.AddNumberParameter("Strength", "fy", "Strength of Material", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {            
            // SETTINGS
            int value = 0;
            // The return value of GetData is ignored. If it fails, value stays 0 and the range
            // check below reports an error.
            DA.GetData(0, ref value);

            string name = "";
            string mat = "LIN_ELAST_ISOTROPIC";
            // Once the range check passes, every switch case overwrites these starting values. The
            // mat string is the same for all six types.
            double E = 210000000.0;
            double alpha = 0.0;
            double nue = 0.0;
            double density = 78.5;
            double strength = 0.0;

            // value setting
            if (value < 1 || value > 6)
            {
                // Out-of-range types return before any SetData call, so every output stays empty.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Type of Material is unknown! To Select Material Type add ValueList Component.");
                return;
            }

            switch (value)
            {
                // E and strength are base values in kN/m². Alpha and nue are zero for all six
                // types, and density is not changed by the unit conversion below. ETFE has
                // strength 0, so it stays 0 in any unit.
                case 1: name = "STEEL"; E = 210000000; alpha = 0; nue = 0; density = 78.5; strength = 235000; break;
                case 2: name = "WOOD"; E = 10000000; alpha = 0; nue = 0; density = 3.5; strength = 25000; break;
                case 3: name = "GFRP"; E = 25000000; alpha = 0; nue = 0; density = 20; strength = 200000; break;
                case 4: name = "ETFE"; E = 1000000; alpha = 0; nue = 0; density = 20; strength = 0; break;
                case 5: name = "CONCRETE"; E = 35000000; alpha = 0; nue = 0; density = 25; strength = 25000; break;
                case 6: name = "ALUMINIUM"; E = 70000000; alpha = 0; nue = 0; density = 27; strength = 140000; break;
            }

            // Unit Conversions
            if(IsNmm2)
            {
                // 1 kN/m² equals 0.001 N/mm². For steel, E goes from 210000000 to 210000 and
                // strength from 235000 to 235.
                E = E * 0.001; //N_mm2
                strength = strength * 0.001;
            }
            else if (IskNcm2)
            {
                // The factor 0.0001 takes steel E from 210000000 to 21000 and strength from 235000
                // to 23.5.
                E = E * 0.0001; //N_cm2
                strength = strength * 0.0001;
            }

            // The argument order is id 0, name, mat, E, nue, density, alpha, a zero, then
            // strength. This differs from the output order, and the material receives the already
            // converted E and strength.
            MaterialLinElastIsotrop material = new MaterialLinElastIsotrop(0, name, mat,
                                                                        E,       // E Modulus
                                                                        nue,           // Poisson´s Ratio
                                                                        density,           // density
                                                                        alpha,           // termal expansion coefficient
                                                                        0,
                                                                        strength);

            // Output indices follow the registration order in RegisterOutputParams.
            DA.SetData(0, material);
            DA.SetData(1, E); // Youngs Modulus
            DA.SetData(2, alpha); // Temperature Coefficient
            DA.SetData(3, nue); // Poission's Ratio
            DA.SetData(4, density); // Density
            DA.SetData(5, strength); // fy
        }


        /// <summary>
        /// The Exposure property controls where in the panel a component icon 
        /// will appear. There are seven possible locations (primary to septenary), 
        /// each of which can be combined with the GH_Exposure.obscure flag, which 
        /// ensures the component will only be visible on panel dropdowns. 
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.MaterialDefaults2;
        
        /// <summary>
        /// Each component must have a unique Guid to identify it.
        /// It is vital this Guid doesn't change otherwise old ghx files
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("6c8c9b16-f87f-43be-ae9a-efe5b55c4ea1"); }
        }

        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);

            // The image margin lets the check marks appear. Each entry is checked according to its
            // current flag, so the menu shows the active unit.
            ToolStripMenuItem item = Menu_AppendItem(menu, "Units");
            if (item.DropDown is ToolStripDropDownMenu)
            {
                (item.DropDown as ToolStripDropDownMenu).ShowImageMargin = true;
            }

            Menu_AppendItem(item.DropDown, "kN/m²", Menu_KilonewtonPerMeterSquare, true, m_IskNm2);
            Menu_AppendItem(item.DropDown, "N/mm²", Menu_NewtonPerMillimeterSquare, true, m_IsNmm2);
            Menu_AppendItem(item.DropDown, "kN/cm²", Menu_KilonewtonPerCentimeterSquare, true, m_IskNcm2);
        }

        /// <summary>
        /// Each unit handler resets mUnit and all three flags together, keeping at most one flag
        /// true. ExpireSolution(true) then recomputes the outputs in the new unit.
        /// </summary>
        private void Menu_KilonewtonPerMeterSquare(Object sender, EventArgs e)
        {
            mUnit = 1;
            IskNm2 = true;
            IsNmm2 = false;
            IskNcm2 = false;

            ExpireSolution(true);
        }

        private void Menu_NewtonPerMillimeterSquare(Object sender, EventArgs e)
        {
            mUnit = 2;
            IskNm2 = false;
            IsNmm2 = true;
            IskNcm2 = false;

            ExpireSolution(true);
        }

        private void Menu_KilonewtonPerCentimeterSquare(Object sender, EventArgs e)
        {
            mUnit = 3;
            IskNm2 = false;
            IsNmm2 = false;
            IskNcm2 = true;

            ExpireSolution(true);
        }

        /// <summary>
        /// Clears all three flags, so SolveInstance converts nothing and outputs kN/m² values. Only
        /// mUnit records 10.
        /// </summary>
        private void Menu_Millimeter(Object sender, EventArgs e)
        {
            mUnit = 10;
            IskNm2 = false;
            IsNmm2 = false;
            IskNcm2 = false;

            ExpireSolution(true);
        }

        /// <summary>
        /// Same as Menu_Millimeter, with mUnit set to 11.
        /// </summary>
        private void Menu_Centimeter(Object sender, EventArgs e)
        {
            mUnit = 11;
            IskNm2 = false;
            IsNmm2 = false;
            IskNcm2 = false;

            ExpireSolution(true);
        }

        /// <summary>
        /// Acts only when exactly one source is connected and that source is a GH_ValueList. The
        /// list is switched to dropdown mode, and its first six item names are compared against the
        /// expected material names.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            //If this is not connected to the valuelist, it will automatilly do it
            if (Params.Input[0].SourceCount > 0 && Params.Input[0].SourceCount == 1 && Params.Input[0].Sources[0] is GH_ValueList)
            {
                GH_ValueList profiles = Params.Input[0].Sources[0] as GH_ValueList;

                profiles.ListMode = GH_ValueListMode.DropDown;
                if (profiles.ListItems[0].Name != "STEEL" ||
                    profiles.ListItems[1].Name != "WOOD" ||
                    profiles.ListItems[2].Name != "GFRP" ||
                    profiles.ListItems[3].Name != "ETFE (Membrane)" ||
                    profiles.ListItems[4].Name != "CONCRETE" ||
                    profiles.ListItems[5].Name != "ALUMINIUM")
                {
                    // The list is rebuilt with values "1" to "6", which map to the switch cases in
                    // SolveInstance. The display name "ETFE (Membrane)" differs from the "ETFE"
                    // name given to the material itself.
                    profiles.ListItems.Clear();
                    profiles.ListItems.Add(new GH_ValueListItem("STEEL", "1"));
                    profiles.ListItems.Add(new GH_ValueListItem("WOOD", "2"));
                    profiles.ListItems.Add(new GH_ValueListItem("GFRP", "3"));
                    profiles.ListItems.Add(new GH_ValueListItem("ETFE (Membrane)", "4"));
                    profiles.ListItems.Add(new GH_ValueListItem("CONCRETE", "5"));
                    profiles.ListItems.Add(new GH_ValueListItem("ALUMINIUM", "6"));

                    // Expiring the list makes it resend its selection, so the Type input receives
                    // a value from the rebuilt items.
                    profiles.ExpireSolution(true);
                }
            }


        }



        /// <summary>
        /// Each key is checked before it is read, so a file missing a key keeps the constructor
        /// default for that setting. The base class then reads the remaining component data.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            if (reader.ItemExists("IskNm2"))
                IskNm2 = reader.GetBoolean("IskNm2");
            if (reader.ItemExists("IsNmm2"))
                IsNmm2 = reader.GetBoolean("IsNmm2");
            if (reader.ItemExists("IskNcm2"))
                IskNcm2 = reader.GetBoolean("IskNcm2");
            if (reader.ItemExists("mUnit"))
                mUnit = reader.GetInt32("mUnit");

            return base.Read(reader);
        }

        /// <summary>
        /// Key names here must match the names used in Read, or saved unit choices are not
        /// restored.
        /// </summary>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            writer.SetBoolean("IskNm2", IskNm2);
            writer.SetBoolean("IsNmm2", IsNmm2);
            writer.SetBoolean("IskNcm2", IskNcm2);
            writer.SetInt32("mUnit", mUnit);

            return base.Write(writer);
        }

        
    }
}
