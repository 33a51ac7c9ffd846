/*
 * Three Grasshopper components build and unpack section objects. One builds a SectionGeneral from
 * eight numbers. Another builds a SectionProfile from a profile name, which must match an entry of
 * the profile table that it also outputs. The third reads eight values back out of any Section.
 * Before each solve, the profile component rewrites a connected value list to the unit names m,
 * dm, cm and mm, so the Unit input receives 0 to 3. Sections pass between components as generic
 * parameters.
 */
using Grasshopper.Kernel;
using Quarelin.Sections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quarelin.Preprocessing.GUI
{
    public class GHSectionByNumbers : GH_Component
    {
        public GHSectionByNumbers()
          : base("Section by Numbers", "IyIzIt","Define Section by Numbers", "Quarelin", "Elements")
        {
        }
        /// <summary>
        /// The order in which inputs are registered sets the indices that SolveInstance reads, so
        /// these eight calls must keep their order.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Area", "A", "Area of Section", GH_ParamAccess.item);
            pManager.AddNumberParameter("Iy", "Iy", "Moment of Inertia Y-Axis of Section", GH_ParamAccess.item);
            pManager.AddNumberParameter("Iz", "Iz", "Moment of Inertia Z-Axis of Section", GH_ParamAccess.item);
            pManager.AddNumberParameter("It", "It", "Moment of Inertia Torsion of Section", GH_ParamAccess.item);
            pManager.AddNumberParameter("Wy", "Wy", "Section Modulus Y-Axis of Section", GH_ParamAccess.item);
            pManager.AddNumberParameter("Wz", "Wz", "Section Modulus Z-Axis of Section", GH_ParamAccess.item);
            pManager.AddNumberParameter("Az", "Az", "Effective Shear Area in z Direction", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Ay", "Ay", "Effective Shear Area in y Direction", GH_ParamAccess.item, 0.0);

            // NON-MANDATORY PARAMETERS
            pManager[6].Optional = true;
            // Only indices 6 and 7 (Az and Ay) are optional; their 0.0 defaults supply the value
            // when nothing is connected, so the GetData calls below still succeed for them.
            pManager[7].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Section", "S", "Section", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Variables
            double _A = 0;
            double _Iy = 0;
            double _Iz = 0;
            double _It = 0;
            double _Wy = 0;
            double _Wz = 0;
            double _Az = 0;
            double _Ay = 0;

            // If any input yields no data, the solve ends here without setting the Section output.
            if (!DA.GetData(0, ref _A)) return;
            if (!DA.GetData(1, ref _Iy)) return;
            if (!DA.GetData(2, ref _Iz)) return;
            if (!DA.GetData(3, ref _It)) return;
            if (!DA.GetData(4, ref _Wy)) return;
            if (!DA.GetData(5, ref _Wz)) return;
            if (!DA.GetData(6, ref _Az)) return;
            if (!DA.GetData(7, ref _Ay)) return;

            // The arguments follow input order A, Iy, Iz, It, Wy, Wz, Az, Ay; a change to either
            // order must be made in both places.
            SectionGeneral _Section = new SectionGeneral(_A, _Iy, _Iz,_It,_Wy, _Wz, _Az, _Ay);

            DA.SetData(0, _Section);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.wj;
            }
        }
        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("ab134c66-78f6-40ef-9912-235ee85bd74e"); }
        }
        /// <summary>
        /// Defines in what tab (exposure) the component should be shown
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.quinary;
            }
        }
    }
    public class GHSectionProfile : GH_Component
    {
        public GHSectionProfile()
          : base("Section from Profile", "Profile", "Define Section by Profile", "Quarelin", "Elements")
        {
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Type", "T", "Profile Type", GH_ParamAccess.item, "");
            pManager.AddIntegerParameter("Unit", "U", "To Select Unit Type add ValueList Component", GH_ParamAccess.item, 0); // 0 = m, 1 = dm, 2 = cm, 3 = mm

        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Section", "S", "Section", GH_ParamAccess.item);
            pManager.AddTextParameter("Section Table", "T", "Table of currently available profiles",GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Variables
            string _type = "";
            int _Unit = 0;

            // Return values are ignored, so an unconnected input keeps its default of "" or 0; an
            // empty type is caught below with a warning.
            DA.GetData(0, ref _type);
            DA.GetData(1, ref _Unit);

            // A fixed profile is built only to call SectioneLst for the table of known type names;
            // that section object is not output.
            SectionProfile dummy = new SectionProfile("IPE 80", 0);

            List<string> _types = dummy.SectioneLst();

            bool test = false;

            // The table is set before validation, so it still appears when the type is empty or
            // rejected and the user can pick a valid name from it.
            DA.SetDataList(1, _types);

            // A type must equal a table entry exactly, with the same case and spacing: "IPE 80"
            // passes, while "ipe 80" raises the error and leaves the Section output empty.
            if (_type!="")
            {
                foreach (string t in _types)
                {
                    if (t == _type)
                    {
                        test = true;
                        break;
                    }
                }

                if (test == false)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Type of profile is unknown! Check table (T) with currently available profiles!");
                    return;
                }
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input parameter T failed to collect data");
                return;
            }

            // _Unit is passed through unchecked; only the value list logic in BeforeSolveInstance
            // keeps it within 0 to 3 when a list is connected.
            SectionProfile _Section = new SectionProfile(_type, _Unit);

            DA.SetData(0, _Section);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.wm;
            }
        }
        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("8CCAE69A-73C2-461B-80BE-FB8980C00D04"); }
        }
        /// <summary>
        /// Defines in what tab (exposure) the component should be shown
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.quinary;
            }
        }

        /// <summary>
        /// Runs before every solve. It acts only when exactly one source feeds the Unit input and
        /// that source is a value list. It forces the list into drop-down mode, and it rebuilds the
        /// items unless they already start with m, dm, cm and mm.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            if (this.Params.Input[1].SourceCount > 0 && this.Params.Input[1].SourceCount == 1)
            {
                if (this.Params.Input[1].Sources[0] is Grasshopper.Kernel.Special.GH_ValueList)
                {
                    Grasshopper.Kernel.Special.GH_ValueList _vl = this.Params.Input[1].Sources[0] as Grasshopper.Kernel.Special.GH_ValueList;

                    // Set behaviour of ValueList
                    _vl.ListMode = Grasshopper.Kernel.Special.GH_ValueListMode.DropDown;

                    // The Count < 4 test comes first, so the four index reads that follow never
                    // run on a shorter list. A list with more than four items whose first four
                    // match is left unchanged.
                    if (_vl.ListItems.Count < 4 || _vl.ListItems[0].Name != "m" || _vl.ListItems[1].Name != "dm" || _vl.ListItems[2].Name != "cm" || _vl.ListItems[3].Name != "mm")
                    {
                        _vl.ListItems.Clear();
                        // Item values "0" to "3" are the integers SolveInstance receives for m,
                        // dm, cm and mm.
                        _vl.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("m", "0"));
                        _vl.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("dm", "1"));
                        _vl.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("cm", "2"));
                        _vl.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("mm", "3"));
                        // Expiring the value list makes it recompute, so this component gets the
                        // rebuilt value instead of the old item.
                        _vl.ExpireSolution(true);
                    }
                }
            }
        }
    }
    public class GHSectionDeconstruct : GH_Component
    {
        public GHSectionDeconstruct()
          : base("Deconstruct Section", "DeSection", "Deconstruct Section in single values", "Quarelin", "Elements")
        {
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Section", "S", "Section", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Area","A", "Area of Section", GH_ParamAccess.item);
            pManager.AddNumberParameter("Iy", "Iy", "Iy", GH_ParamAccess.item);
            pManager.AddNumberParameter("Iz", "Iz", "Iz", GH_ParamAccess.item);
            pManager.AddNumberParameter("It", "It", "It", GH_ParamAccess.item);
            pManager.AddNumberParameter("Wy", "Wy", "Wy", GH_ParamAccess.item);
            pManager.AddNumberParameter("Wz", "Wz", "Wz", GH_ParamAccess.item);
            pManager.AddNumberParameter("Az", "Az", "Shear Area Az", GH_ParamAccess.item);
            pManager.AddNumberParameter("Ay", "Ay", "Shear Area Ay", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Variables
            Section _Section = new Section();

            // If nothing is connected, the solve ends here; otherwise GetData replaces the default
            // Section with the incoming object.
            if (!DA.GetData(0, ref _Section)) return;

            // SectionValues is called again for each output; each output index i takes element i
            // of the returned array. This means that array needs at least eight entries in the
            // order the outputs are registered.
            DA.SetData(0, _Section.SectionValues()[0]);
            DA.SetData(1, _Section.SectionValues()[1]);
            DA.SetData(2, _Section.SectionValues()[2]);
            DA.SetData(3, _Section.SectionValues()[3]);
            DA.SetData(4, _Section.SectionValues()[4]);
            DA.SetData(5, _Section.SectionValues()[5]);
            DA.SetData(6, _Section.SectionValues()[6]);
            DA.SetData(7, _Section.SectionValues()[7]);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.uw;
            }
        }
        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("75824355-7a88-4745-84f2-b4175204adc5"); }
        }
        /// <summary>
        /// Defines in what tab (exposure) the component should be shown
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.quinary;
            }
        }
    }
}
