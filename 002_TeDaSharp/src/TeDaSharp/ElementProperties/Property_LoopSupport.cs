/*
 * Describes a support along a boundary loop, with one free-or-fixed flag per axis. The Carat
 * outputs write a fixed support block with the global penalty factor whatever the flags are.
 * getKratosProperty turns the flags into a displacement constraint process. isTheSame compares
 * only the three flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rhino;
using Rhino.Geometry;
using Rhino.Input.Custom;

namespace TeDaSharp.ElementProperties
{
    class PropertyLoopSupport : Property
    {
        #region class fields
        bool rx;
        /// <summary>
        /// True leaves the x direction unconstrained in the Kratos output; the constructor defaults
        /// all three flags to true.
        /// </summary>
        public bool notRestrictx
        {
            get { return rx; }
            set { rx = value; }
        }
        bool ry;
        public bool notRestricty
        {
            get { return ry; }
            set { ry = value; }
        }
        bool rz;
        public bool notRestrictz
        {
            get { return rz; }
            set { rz = value; }
        }
        #endregion

        #region constructors
        public PropertyLoopSupport() : base() { }

        public PropertyLoopSupport(int id, bool nx = true, bool ny = true, bool nz = true) : base(id, false)
        {
            notRestrictx = nx;
            notRestricty = ny;
            notRestrictz = nz;
        }
        #endregion

        #region methods
        /// <summary>
        /// _opt is not used. The same global penalty factor is written for both the displacement
        /// and the rotation factor.
        /// </summary>
        public override List<string> getCaratProperty(int _opt = 0)
        {
            List<string> pp = new List<string>();
            pp.Add("!==================================================================");
            pp.Add("EL-PROP " + propertyID + " : NURBS_BREP_LOOP");
            pp.Add("  BREP_TYPE = SUPPORT");
            pp.Add("  BL_FACTOR_DISP = " + TeDaSharpPlugIn.Instance.GlobPenaltyFactor);
            pp.Add("  BL_FACTOR_ROT = " + TeDaSharpPlugIn.Instance.GlobPenaltyFactor);
            pp.Add("  INT_TYPE_NURBS_BREP_LOOP = FULL");
            return pp;
        }

        public override Dictionary<string,object> getCaratPropertyJSON()
        {
            Dictionary<string, object> r = new Dictionary<string, object>();
            r.Add("ID", propertyID);
            r.Add("NAME", "NURBS_BREP_LOOP");
            r.Add("BREP_TYPE", "SUPPORT");
            // Only the displacement factor appears here, and it is stored as a number rather than
            // a formatted string.
            r.Add("BL_FACTOR_DISP", TeDaSharpPlugIn.Instance.GlobPenaltyFactor);
            r.Add("INT_TYPE_NURBS_BREP_LOOP", "FULL");
            return r;
        }

        public override bool isTheSame(Property comparison)
        {
            try
            {
                // If comparison is another Property type, the cast throws; if it is null, the
                // member access throws. Either case prints the warning and returns false. The
                // property ID is not compared.
                PropertyLoopSupport p1 = (PropertyLoopSupport)comparison;
                if (p1.notRestrictx == notRestrictx && p1.notRestricty == notRestricty && p1.notRestrictz == notRestrictz)
                    return true;
                return false;
            }
            catch (Exception e1)
            {
                RhinoApp.WriteLine("WARNING: Not the same element type! Error from class PropertyLoopSupport");
            }
            return false;
        }


        public override List<Dictionary<string,object>> getKratosProperty()
        {
            string variableName = "DISPLACEMENT";
            // Each axis starts at 0.0, and an axis whose notRestrict flag is false is set to null.
            // Example: nx false with ny and nz true gives {null, 0.0, 0.0}.
            object[] _values = { 0.0, 0.0, 0.0 };
            if (!notRestrictx)
            {
                _values[0] = null;
            }
            if (!notRestricty)
            {
                _values[1] = null;
            }
            if (!notRestrictz)
            {
                _values[2] = null;
            }

            // The interval runs from time 0.0 to the string End.
            object[] _interval = { 0.0, "End" };
            Dictionary<string,object> param = new Dictionary<string,object>();
            Dictionary<string,object> flag = new Dictionary<string,object>();
           
            param.Add("mesh_id", 0);
            // The model part name contains the property ID, so each support property addresses its
            // own group.
            param.Add("model_part_name", "IGAModelPart.SUPPORT_"+propertyID.ToString());
            param.Add("variable_name", variableName);
            param.Add("value", _values);
            param.Add("interval", _interval);

            flag.Add("mesh_id", 0);
            flag.Add("model_part_name", "IGAModelPart.SUPPORT_" + propertyID.ToString());
            flag.Add("variable_name", "ROTATION");
            flag.Add("value", _values);
            flag.Add("interval", _interval);

            // The returned list holds a single process, built from param.
            return new List<Dictionary<string, object>>()
            {new Dictionary<string,object>()
            {
                {"python_module","assign_vector_variable_and_constraints_to_conditions_process"},
                 {"kratos_module","KratosMultiphysics"},
                 {"help","This process sets a vector variable value over a condition"},
                 {"process_name", "AssignVectorByDirectionToConditionProcess"},
                {"Parameters",param}
            }};
        }
        #endregion
    }
}
