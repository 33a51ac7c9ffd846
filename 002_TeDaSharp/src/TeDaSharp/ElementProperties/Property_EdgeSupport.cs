/*
 * Describes an edge support as five boolean flags and turns them into solver input in three forms:
 * text lines and a key–value map for an edge-coupling element property, and a list of process
 * definitions from getKratosProperty. Outside of comparison, the x, y and z flags only feed the
 * Kratos displacement and rotation values. The two flags with the 2 suffix choose which coupling
 * or process variant is produced. The global penalty factor is read from the plug-in instance on
 * each call, so the output reflects its value at export time, not at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rhino;
using Rhino.Geometry;
using Rhino.Input.Custom;

namespace TeDaSharp.ElementProperties
{
    /// <summary>
    /// isTheSame treats two instances as equal when all five flags match; the property ID is not
    /// compared.
    /// </summary>
    class PropertyEdgeSupport : Property
    {
        #region class fields
        bool rx;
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
        bool rx2;
        public bool notRestrictx2
        {
            get { return rx2; }
            set { rx2 = value; }
        }
        bool ry2;
        public bool notRestricty2
        {
            get { return ry2; }
            set { ry2 = value; }
        }
        #endregion

        #region constructors
        public PropertyEdgeSupport() : base() { }

        /// <summary>
        /// With the defaults (x, y and z true; x2 and y2 false), every export method gives a
        /// displacement-only result, and getKratosProperty prescribes 0.0 for all three components.
        /// </summary>
        public PropertyEdgeSupport(int id, bool nx = true, bool ny = true, bool nz = true, bool nx2 = false, bool ny2 = false) : base(id, false)
        {
            notRestrictx = nx;
            notRestricty = ny;
            notRestrictz = nz;
            notRestrictx2 = nx2;
            notRestricty2 = ny2;
        }
        #endregion

        #region methods
        /// <summary>
        /// The order of the checks matters: notRestricty2 is tested first, so when both suffix-2
        /// flags are true no element property is written at all. Otherwise notRestrictx2 adds
        /// rotational coupling with a second penalty line. _opt is not used.
        /// </summary>
        public override List<string> getCaratProperty(int _opt = 0)
        {
            if (notRestricty2)
                return new List<string>();

            else if (notRestrictx2)
            {

                return new List<string>(){
                    "!==================================================================",
                    "EL-PROP "+ propertyID + " : NURBS_BREP_EDGE_COUPLING",
                    "  BREP_TYPE = COUPLING_DISP_ROT",
                    "  BL_FACTOR_DISP = " + TeDaSharpPlugIn.Instance.GlobPenaltyFactor ,
                    "  BL_FACTOR_ROT = " + TeDaSharpPlugIn.Instance.GlobPenaltyFactor ,
                    "  INT_TYPE_NURBS_BREP_EDGE_COUPLING = FULL" };
            
            
            }
            else return new List<string>(){
                "!==================================================================",
                "EL-PROP "+ propertyID + " : NURBS_BREP_EDGE_COUPLING",
                "  BREP_TYPE = COUPLING_DISP",
                "  BL_FACTOR_DISP = " + TeDaSharpPlugIn.Instance.GlobPenaltyFactor,
                "  INT_TYPE_NURBS_BREP_EDGE_COUPLING = FULL" };

        }

        /// <summary>
        /// Unlike getCaratProperty, this method ignores notRestricty2. In the displacement-only
        /// case the penalty factor is stored as a string formatted with "0.00E00", while the
        /// rotational case stores the raw double.
        /// </summary>
        public override Dictionary<string,object> getCaratPropertyJSON()
        {
           
            if (notRestrictx2)
            {

                return new Dictionary<string, object>(){
                    {"ID",propertyID},
                    {"NAME","NURBS_BREP_EDGE_COUPLING"},
                    {"BREP_TYPE","COUPLING_DISP_ROT"},
                    {"BL_FACTOR_DISP",TeDaSharpPlugIn.Instance.GlobPenaltyFactor},
                    {"BL_FACTOR_ROT",TeDaSharpPlugIn.Instance.GlobPenaltyFactor},
                    {"INT_TYPE_NURBS_BREP_EDGE_COUPLING","FULL" }};

            }
            else return new Dictionary<string, object>(){
                    {"ID",propertyID},
                    {"NAME","NURBS_BREP_EDGE_COUPLING"},
                    {"BREP_TYPE","COUPLING_DISP"},
                    {"BL_FACTOR_DISP",TeDaSharpPlugIn.Instance.GlobPenaltyFactor.ToString("0.00E00")},
                    {"INT_TYPE_NURBS_BREP_EDGE_COUPLING","FULL"}};

        }

        /// <summary>
        /// A comparison of a different Property subtype makes the cast throw. A null comparison
        /// throws on the first flag access. Both cases are caught, logged as a warning and reported
        /// as not the same.
        /// </summary>
        public override bool isTheSame(Property comparison)
        {
            try
            {
                PropertyEdgeSupport p1 = (PropertyEdgeSupport)comparison;
                if (p1.notRestrictx == notRestrictx && p1.notRestricty == notRestricty && p1.notRestrictz == notRestrictz && p1.notRestrictx2 == notRestrictx2 && p1.notRestricty2 == notRestricty2)
                    return true;
                return false;
            }
            catch (Exception e1)
            {
                RhinoApp.WriteLine("WARNING: Not the same element type! Error from class PropertyEdgeSupport");
            }
            return false;
        }


        /// <summary>
        /// Builds the displacement process. When notRestrictx2 is set without notRestricty2, it
        /// also builds a rotation process for the same model part "Support_&lt;id&gt;", for example
        /// "Support_3" for ID 3.
        /// </summary>
        public override List<Dictionary<string,object>> getKratosProperty()
        {
            string variableName = "DISPLACEMENT";
            object[] _values = { 0.0, 0.0, 0.0 };
            // A false flag replaces that component with null, while true keeps a prescribed 0.0.
            // For example, nx = true, ny = false, nz = true yields {0.0, null, 0.0}.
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

            object[] _interval = { 0.0, "End" };
            Dictionary<string,object> param = new Dictionary<string,object>();
            Dictionary<string,object> flag = new Dictionary<string,object>();

            param.Add("mesh_id", 0);
            param.Add("model_part_name", "Support_"+propertyID.ToString());
            param.Add("variable_name", variableName);
            param.Add("value", _values);
            param.Add("interval", _interval);

            // The rotation parameters reuse the same _values and _interval arrays as the
            // displacement parameters, so both processes carry identical components.
            flag.Add("mesh_id", 0);
            flag.Add("model_part_name", "Support_" + propertyID.ToString());
            flag.Add("variable_name", "ROTATION");
            flag.Add("value", _values);
            flag.Add("interval", _interval);
            // notRestricty2 switches to the plain assign_vector_variable_process with displacement
            // only. If notRestrictx2 is also set, the rotation is dropped and only a console
            // message is printed.
            if (notRestricty2)
            {
                if (notRestrictx2)
                    Rhino.RhinoApp.WriteLine("Rotations cannot be applied strongly on control points!!");

                return new List<Dictionary<string, object>>()
                {new Dictionary<string,object>()
                {
                      {"python_module","assign_vector_variable_process"},
                      {"Parameters",param}
                }};
            }
            else if (notRestrictx2)
            {
                return new List<Dictionary<string, object>>()
                 {new Dictionary<string,object>()
            {
                {"python_module","assign_vector_variable_and_constraints_to_conditions_process"},
                 {"Parameters",param},
               
            },
            new Dictionary<string,object>()
            {
                {"python_module","assign_vector_variable_and_constraints_to_conditions_process"},
                 {"Parameters",flag}
               
            }
            };
            
            }
            else
            return new List<Dictionary<string, object>>()
            {new Dictionary<string,object>()
            {
                  {"python_module","assign_vector_variable_and_constraints_to_conditions_process"},
                  {"Parameters",param}
            }};
            
        }
        #endregion
    }
}
