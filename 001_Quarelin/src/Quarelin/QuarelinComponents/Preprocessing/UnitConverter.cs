/*
 * Converts a value given in one of 31 units into the global length and force units chosen on the
 * first two inputs, and outputs the result with its unit label. The units cover length, force,
 * area, volume, length to the fourth power and stress. GetExponentsForUnit decodes the unit id
 * into exponents and local unit codes. SolveInstance then scales the value by powers of ten taken
 * from the differences between local and global codes. GetConvertedUnit writes the label from the
 * global codes. BeforeSolveInstance reshapes any value list wired to the three code inputs so its
 * item values match those codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Quarelin.StructuralElements;

namespace Quarelin.Preprocessing
{
    public class GHUnitConverter : GH_Component
    {
        /// <summary>
        /// Display names in unit-id order. Position i is the unit that GetExponentsForUnit decodes
        /// for id i, and BeforeSolveInstance writes i as that item's value. Reordering or inserting
        /// entries therefore requires the same change in that method.
        /// </summary>
        List<String> _units = new List<String>() { "m", "dm", "cm", "mm", "MN", "kN", "N", "m²", "dm²", "cm²", "mm²", "m³",
                "dm³", "cm³", "mm³", "m⁴", "dm⁴", "cm⁴", "mm⁴", "MN/m²", "kN/m²", "N/m²", "MN/dm²", "kN/dm²",
                "N/dm²", "MN/cm²", "kN/cm²", "N/cm²", "MN/mm²", "kN/mm²", "N/mm²" };
        public GHUnitConverter()
          : base("Unit Converter", "UC", "Converts units", "Quarelin", "Utilities")
        {
        }

        /// <summary>
        /// Sets the input parameters for this component
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Global codes are powers of ten relative to metres (0, -1, -2, -3 for m, dm, cm, mm)
            // and to newtons (6, 3, 0 for MN, kN, N). The defaults are m and kN.
            pManager.AddIntegerParameter("Length unit", "L", "Set global unit for length", GH_ParamAccess.item, 0);
            pManager.AddIntegerParameter("Force unit", "F", "Set global unit for force", GH_ParamAccess.item, 3);
            // Unit and value have no defaults, so the solve stops until both are supplied.
            pManager.AddIntegerParameter("Unit", "U", "Set unit to be converted", GH_ParamAccess.item);
            pManager.AddNumberParameter("Value", "V", "Set value to be converted", GH_ParamAccess.item);

        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Value", "V", "Converted Value", GH_ParamAccess.item);
            pManager.AddTextParameter("Unit", "U", "Converted Unit", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            int gl = 0;
            int gf = 3;
            int unit = 0;
            double value = 0;
            if (!DA.GetData(0, ref gl))
                return;
            if (!DA.GetData(1, ref gf))
                return;
            if (!DA.GetData(2, ref unit))
                return;
            if (!DA.GetData(3, ref value))
                return;

            // How often force and length appear above and below the fraction line of the input
            // unit.
            int exp_num_length = 0, exp_num_force = 0, exp_denom_length = 0, exp_denom_force = 0;
            // l and f start at the global codes. A unit with no force part or no length part then
            // leaves that side's offset at zero.
            int l = gl, f = gf;
            GetExponentsForUnit(unit, ref exp_num_length, ref exp_num_force, ref exp_denom_length, ref exp_denom_force, ref l, ref f);
            double convertedValue = 0;
            String convertedUnit = "";
            // Each side is scaled by 10 to the power of (local code minus global code), raised to
            // the net exponent. Example: 1 kN/cm² with globals m (0) and kN (3) gives l = -2 and a
            // net length exponent of -2. That yields (10^-2)^-2 = 10000 for length and 1 for
            // force, so the result is 10000.
            convertedValue = value * Math.Pow(Math.Pow(10, (l - gl)), (exp_num_length - exp_denom_length)) * Math.Pow(Math.Pow(10, (f - gf)), (exp_num_force - exp_denom_force));
            // The label is built from the global units, since the value is now expressed in them.
            convertedUnit = GetConvertedUnit(unit, exp_num_length, exp_num_force, exp_denom_length, exp_denom_force, gl, gf);
            DA.SetData(0, convertedValue);
            DA.SetData(1, convertedUnit);

        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Quarelin.Properties.Resources.wu;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("52DF2CA8-36C0-4EBC-B03E-1978B71F9B14"); }
        }
        /// <summary>
        /// Reads the packed number by decimal place, from the 100000s down to the 1s. The six
        /// digits are: numerator force exponent, numerator length exponent, denominator force
        /// exponent, denominator length exponent, force unit digit and length unit digit.
        /// </summary>
        public void GetExponentsForUnit(int unit_id, ref int exp_num_length, ref int exp_num_force, ref int exp_denom_length, ref int exp_denom_force, ref int local_unit_length, ref int local_unit_force)
        {
            exp_num_length = 0;
            exp_num_force = 0;
            exp_denom_length = 0;
            exp_denom_force = 0;
            // An id outside 0 to 30 leaves -1. Every division below turns it into 0, because C#
            // integer division truncates toward zero, and -1 matches no unit digit. All exponents
            // stay 0 and the local codes keep their passed-in values, so the value passes through
            // unchanged with the label "1".
            int exponents = -1;

            if (unit_id == 0)
            {
                exponents = 10001;
            } //"m"
            else if (unit_id == 1)
            {
                exponents = 10002;
            } //"dm"
            else if (unit_id == 2)
            {
                exponents = 10003;
            } //"cm"
            else if (unit_id == 3)
            {
                exponents = 10004;
            } //"mm"
            else if (unit_id == 4)
            {
                exponents = 100010;
            } //"MN"
            else if (unit_id == 5)
            {
                exponents = 100020;
            } //"kN"
            else if (unit_id == 6)
            {
                exponents = 100030;
            }//"N"
            else if (unit_id == 7)
            {
                exponents = 20001;
            } //"m²"
            else if (unit_id == 8)
            {
                exponents = 20002;
            } //"dm²"
            else if (unit_id == 9)
            {
                exponents = 20003;
            }//"cm²"
            else if (unit_id == 10)
            {
                exponents = 20004;
            } //"mm²"
            else if (unit_id == 11)
            {
                exponents = 30001;
            } //"m³"
            else if (unit_id == 12)
            {
                exponents = 30002;
            } //"dm³"
            else if (unit_id == 13)
            {
                exponents = 30003;
            }//"cm³"
            else if (unit_id == 14)
            {
                exponents = 30004;
            }//"mm³"
            else if (unit_id == 15)
            {
                exponents = 40001;
            } //"m⁴"
            else if (unit_id == 16)
            {
                exponents = 40002;
            } //"dm⁴"
            else if (unit_id == 17)
            {
                exponents = 40003;
            }//"cm⁴"
            else if (unit_id == 18)
            {
                exponents = 40004;
            } //"mm⁴"
            else if (unit_id == 19)
            {
                exponents = 100211;
            } //"MN/m²"
            else if (unit_id == 20)
            {
                exponents = 100221;
            }//"kN/m²"
            else if (unit_id == 21)
            {
                exponents = 100231;
            } //"N/m²"
            else if (unit_id == 22)
            {
                exponents = 100212;
            }//"MN/dm²"
            else if (unit_id == 23)
            {
                exponents = 100222;
            }//"kN/dm²"
            else if (unit_id == 24)
            {
                exponents = 100232;
            } //"N/dm²"
            else if (unit_id == 25)
            {
                exponents = 100213;
            } //"MN/cm²"
            else if (unit_id == 26)
            {
                exponents = 100223;
            } //"kN/cm²"
            else if (unit_id == 27)
            {
                exponents = 100233;
            } //"N/cm²"
            else if (unit_id == 28)
            {
                exponents = 100214;
            } //"MN/mm²"
            else if (unit_id == 29)
            {
                exponents = 100224;
            } //"kN/mm²"
            else if (unit_id == 30)
            {
                exponents = 100234;
            }//"N/mm²"

            // Trace for MN/m², packed as 100211: the digits give 1 for the numerator force, 0 for
            // the numerator length, 0 for the denominator force and 2 for the denominator length.
            // The force digit 1 becomes code 6, and the length digit 1 becomes code 0.
            int local_help = exponents / 100000;
            exponents = exponents - (local_help * 100000);
            exp_num_force = local_help;

            local_help = exponents / 10000;
            exponents = exponents - (local_help * 10000);
            exp_num_length = local_help;

            local_help = exponents / 1000;
            exponents = exponents - (local_help * 1000);
            exp_denom_force = local_help;

            local_help = exponents / 100;
            exponents = exponents - (local_help * 100);
            exp_denom_length = local_help;

            local_help = exponents / 10;
            exponents = exponents - (local_help * 10);
            // Force digits 1, 2 and 3 stand for MN, kN and N and map to the same codes the global
            // force input uses. A 0 digit leaves local_unit_force as passed in.
            if (local_help == 1)
            {
                local_unit_force = 6;
            }
            else if (local_help == 2)
            {
                local_unit_force = 3;
            }
            else if (local_help == 3)
            {
                local_unit_force = 0;
            }

            local_help = exponents;
            // Length digits 1 to 4 stand for m, dm, cm and mm and map to codes 0 to -3. A 0 digit,
            // as in pure force units, leaves local_unit_length as passed in.
            if (local_help == 1)
            {
                local_unit_length = 0;
            }
            else if (local_help == 2)
            {
                local_unit_length = -1;
            }
            else if (local_help == 3)
            {
                local_unit_length = -2;
            }
            else if (local_help == 4)
            {
                local_unit_length = -3;
            }
        }

        /// <summary>
        /// Builds the label as numerator force, then numerator length, then "/" with denominator
        /// force and length, using only the global codes and the exponents. Exponents 2 to 4 get a
        /// superscript; exponent 1 gets none.
        /// </summary>
        public String GetConvertedUnit(int unit_id, int exp_num_length, int exp_num_force, int exp_denom_length, int exp_denom_force, int global_unit_length, int global_unit_force)
        {
            String local_unit = "";

            if (exp_num_force != 0)
            {
                // A global code other than 6, 3 or 0 adds no unit name here.
                if (global_unit_force == 6)
                {
                    local_unit = local_unit + "MN";
                }
                else if (global_unit_force == 3)
                {
                    local_unit = local_unit + "kN";
                }
                else if (global_unit_force == 0)
                {
                    local_unit = local_unit + "N";
                }

                if (exp_num_force == 2)
                {
                    local_unit = local_unit + "²";
                }
                else if (exp_num_force == 3)
                {
                    local_unit = local_unit + "³";
                }
                else if (exp_num_force == 4)
                {
                    local_unit = local_unit + "⁴";
                }
            }
            if (exp_num_length != 0)
            {
                if (global_unit_length == 0)
                {
                    local_unit = local_unit + "m";
                }
                else if (global_unit_length == -1)
                {
                    local_unit = local_unit + "dm";
                }
                else if (global_unit_length == -2)
                {
                    local_unit = local_unit + "cm";
                }
                else if (global_unit_length == -3)
                {
                    local_unit = local_unit + "mm";
                }

                if (exp_num_length == 2)
                {
                    local_unit = local_unit + "²";
                }
                else if (exp_num_length == 3)
                {
                    local_unit = local_unit + "³";
                }
                else if (exp_num_length == 4)
                {
                    local_unit = local_unit + "⁴";
                }
            }
            // A numerator with neither force nor length becomes "1", so the label never starts
            // with "/". An unknown id yields just "1".
            if (exp_num_length == 0 && exp_num_force == 0)
            {
                local_unit = local_unit + "1";
            }
            // The slash is added once, only when some denominator exponent is nonzero. Example:
            // kN/cm² with globals m and kN gives "kN" + "/" + "m²".
            if (exp_denom_length != 0 || exp_denom_force != 0) { local_unit = local_unit + "/"; }
            if (exp_denom_force != 0)
            {
                if (global_unit_force == 6)
                {
                    local_unit = local_unit + "MN";
                }
                else if (global_unit_force == 3)
                {
                    local_unit = local_unit + "kN";
                }
                else if (global_unit_force == 0)
                {
                    local_unit = local_unit + "N";
                }

                if (exp_denom_force == 2)
                {
                    local_unit = local_unit + "²";
                }
                else if (exp_denom_force == 3)
                {
                    local_unit = local_unit + "³";
                }
                else if (exp_denom_force == 4)
                {
                    local_unit = local_unit + "⁴";
                }
            }
            if (exp_denom_length != 0)
            {
                if (global_unit_length == 0)
                {
                    local_unit = local_unit + "m";
                }
                else if (global_unit_length == -1)
                {
                    local_unit = local_unit + "dm";
                }
                else if (global_unit_length == -2)
                {
                    local_unit = local_unit + "cm";
                }
                else if (global_unit_length == -3)
                {
                    local_unit = local_unit + "mm";
                }

                if (exp_denom_length == 2)
                {
                    local_unit = local_unit + "²";
                }
                else if (exp_denom_length == 3)
                {
                    local_unit = local_unit + "³";
                }
                else if (exp_denom_length == 4)
                {
                    local_unit = local_unit + "⁴";
                }
            }
            return local_unit;
        }

        /// <summary>
        /// Runs before each solve. It rewrites value lists feeding the three code inputs so their
        /// item values are the codes SolveInstance decodes.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            // Only a single source that is a value list is adjusted; any other source is left
            // alone.
            if (Params.Input[0].SourceCount > 0 && Params.Input[0].SourceCount == 1 && Params.Input[0].Sources[0] is GH_ValueList)
            {
                GH_ValueList vitem = Params.Input[0].Sources[0] as GH_ValueList;
                vitem.ListMode = GH_ValueListMode.DropDown;
                // Items are replaced only when the first four names are not m, dm, cm, mm in that
                // order, so a correct list keeps its selection. A rebuilt list selects m.
                if (vitem.ListItems.Count < 4 || vitem.ListItems[0].Name != "m" || vitem.ListItems[1].Name != "dm" || vitem.ListItems[2].Name != "cm" || vitem.ListItems[3].Name != "mm")
                {
                    vitem.ListItems.Clear();
                    vitem.ListItems.Add(new GH_ValueListItem("m", "0"));
                    vitem.ListItems.Add(new GH_ValueListItem("dm", "-1"));
                    vitem.ListItems.Add(new GH_ValueListItem("cm", "-2"));
                    vitem.ListItems.Add(new GH_ValueListItem("mm", "-3"));
                    vitem.ListItems[0].Selected = true;
                    vitem.ListItems[1].Selected = false;
                    vitem.ListItems[2].Selected = false;
                    vitem.ListItems[3].Selected = false;
                    // Expiring the value list makes it recompute and pass its new selection
                    // downstream.
                    vitem.ExpireSolution(true);
                }
            }
            if (Params.Input[1].SourceCount > 0 && Params.Input[1].SourceCount == 1 && Params.Input[1].Sources[0] is GH_ValueList)
            {
                GH_ValueList vitem = Params.Input[1].Sources[0] as GH_ValueList;
                vitem.ListMode = GH_ValueListMode.DropDown;
                // The same check for force, with names MN, kN and N and values 6, 3 and 0. A
                // rebuilt list selects kN, matching the input default.
                if (vitem.ListItems.Count < 3 || vitem.ListItems[0].Name != "MN" || vitem.ListItems[1].Name != "kN" || vitem.ListItems[2].Name != "N")
                {
                    vitem.ListItems.Clear();
                    vitem.ListItems.Add(new GH_ValueListItem("MN", "6"));
                    vitem.ListItems.Add(new GH_ValueListItem("kN", "3"));
                    vitem.ListItems.Add(new GH_ValueListItem("N", "0"));
                    vitem.ListItems[0].Selected = false;
                    vitem.ListItems[1].Selected = true;
                    vitem.ListItems[2].Selected = false;
                    vitem.ExpireSolution(true);
                }
            }
            if (Params.Input[2].SourceCount > 0 && Params.Input[2].SourceCount == 1 && Params.Input[2].Sources[0] is GH_ValueList)
            {
                GH_ValueList vitem = Params.Input[2].Sources[0] as GH_ValueList;
                vitem.ListMode = GH_ValueListMode.DropDown;
                // The count check must come first, because the name loop below indexes the value
                // list at every position of _units. After a rebuild the method returns, since the
                // items now match.
                if (vitem.ListItems.Count != _units.Count)
                {
                    vitem.ListItems.Clear();
                    for (int i = 0; i < _units.Count; i++)
                    {
                        // Each item's value is its index as text, so the selected value is the
                        // unit id that GetExponentsForUnit decodes.
                        vitem.ListItems.Add(new GH_ValueListItem(_units[i], i.ToString()));
                    }
                    vitem.ExpireSolution(true);
                    return;
                }
                bool ok = true;
                for (int i = 0; i < _units.Count; i++)
                {
                    if (vitem.ListItems[i].Name != _units[i])
                    {
                        ok = false;
                        break;
                    }
                }
                if (!ok)
                {
                    vitem.ListItems.Clear();
                    for (int i = 0; i < _units.Count; i++)
                    {
                        vitem.ListItems.Add(new GH_ValueListItem(_units[i], i.ToString()));
                    }
                    vitem.ExpireSolution(true);
                }
            }
        }
    }
}
