/*
 * Describes a load acting along a surface edge. The constructor splits a force vector into a unit
 * direction and a magnitude, and the export methods turn these into solver input. The Carat text
 * and JSON outputs emit a fixed edge-coupling block with the plug-in's global penalty factor,
 * whatever load is stored. getKratosProperty builds a process definition chosen by loadType.
 * isTheSame compares direction, magnitude and type, so equal loads can be recognised.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rhino;
using Rhino.Geometry;
using Rhino.Input.Custom;

namespace TeDaSharp.ElementProperties
{
    class PropertyEdgeLoad : Property
    {
        #region class fields
        double fx;
        /// <summary>
        /// After construction this holds the x component of the unit direction; the setter itself
        /// accepts any value.
        /// </summary>
        public double force_x
        {
            get { return fx; }
            set { fx = value; }
        }
        double fy;
        public double force_y
        {
            get { return fy; }
            set { fy = value; }
        }
        double fz;
        public double force_z
        {
            get { return fz; }
            set { fz = value; }
        }
        double magn;
        /// <summary>
        /// Length of the given force vector, or the fallback magn0 when all components are zero.
        /// </summary>
        public double magnitude
        {
            get { return magn; }
            set { magn = value; }
        }
        string ltype;
        public string loadType
        {
            get { return ltype; }
            set { ltype = value; }
        }
        #endregion

        #region constructors
        public PropertyEdgeLoad() : base() { }

        public PropertyEdgeLoad(int id, double fx0 = 0.0, double fy0 = 0.0, double fz0 = 0.0, double magn0=1.0, string ltype0 = "") : base(id, false)
        {
            // A zero vector cannot be normalized, so its magnitude falls back to magn0 (default
            // 1.0) and the components below become zero. Example: (3, 4, 0) gives magnitude 5.
            magnitude = (fx0 == 0.0 && fy0 == 0.0 && fz0 == 0.0) ? magn0 : Math.Sqrt(fx0 * fx0 + fy0 * fy0 + fz0 * fz0);
            loadType = ltype0;
            // Dividing by the magnitude gives a unit direction, e.g. (3, 4, 0) becomes (0.6, 0.8,
            // 0); magnitude must be set first because these lines read it.
            force_x = fx0 / magnitude;
            force_y = fy0 / magnitude;
            force_z = fz0 / magnitude;
        }
        #endregion

        #region methods
        /// <summary>
        /// _opt is not used, and the lines are the same whatever force or load type is stored.
        /// </summary>
        public override List<string> getCaratProperty(int _opt = 0)
        {
            List<string> pp = new List<string>();
            pp.Add("!==================================================================");
            pp.Add("EL-PROP " + propertyID + " : NURBS_BREP_EDGE_COUPLING");
            pp.Add("  BREP_TYPE = COUPLING_DISP");
            pp.Add("  BL_FACTOR_DISP = " + TeDaSharpPlugIn.Instance.GlobPenaltyFactor);
            pp.Add("  INT_TYPE_NURBS_BREP_EDGE_COUPLING = FULL");
            return pp;
        }

        public override Dictionary<string,object> getCaratPropertyJSON()
        {
            Dictionary<string, object> r = new Dictionary<string, object>();
            r.Add("ID", propertyID);
            r.Add("NAME", "NURBS_BREP_EDGE_COUPLING");
            r.Add("BREP_TYPE", "COUPLING_DISP");
            // Unlike the text output, the penalty factor is written here as a string in scientific
            // notation with two decimals.
            r.Add("BL_FACTOR_DISP", TeDaSharpPlugIn.Instance.GlobPenaltyFactor.ToString("0.00E00"));
            r.Add("INT_TYPE_NURBS_BREP_EDGE_COUPLING", "FULL");
            return r;
        }

        public override bool isTheSame(Property comparison)
        {
            // If comparison is another Property type, the cast throws; if it is null, the first
            // member access throws. Both cases print the warning and return false.
            try
            {
                PropertyEdgeLoad p1 = (PropertyEdgeLoad)comparison;
                // Uses exact floating-point equality, so directions that differ only by rounding
                // count as different loads. The property ID is not compared.
                if (p1.force_x == force_x && p1.force_y == force_y && p1.force_z == force_z && p1.magnitude == magnitude && p1.loadType == loadType)
                    return true;
                return false;
            }
            catch (Exception e1)
            {
                RhinoApp.WriteLine("WARNING: Not the same element type! Error from class PropertyEdgeLoad");
            }
            return false;
        }
        public override List<Dictionary<string,object>> getKratosProperty()
        {
            // The string match is case-sensitive. The default empty loadType, or any value other
            // than DEAD or PRES, yields an empty list, so no load process is written.
            switch (loadType)
            {
                case "DEAD":
                    // The unit direction is written separately from the modulus, so the process
                    // receives the force as magnitude times direction.
                    double[] forceVector = { force_x, force_y, force_z};
                    object[] _interval = { 0.0, "End" };
                    Dictionary<string,object> param = new Dictionary<string,object>();
                    param.Add("mesh_id", 0);
                    param.Add("model_part_name", "Load_" + propertyID.ToString());
                    param.Add("variable_name", "LINE_LOAD");
                    param.Add("modulus", magnitude);
                    param.Add("direction", forceVector);
                    param.Add("interval", _interval);

                    return new List<Dictionary<string,object>>()
                    {new Dictionary<string,object>()
                        {
                            {"python_module","assign_vector_by_direction_to_condition_process"},
                            {"kratos_module","KratosMultiphysics"},
                            {"help","This process sets a vector variable value over a condition"},
                            {"check","DirectorVectorNonZero direction"},
                            {"process_name", "AssignVectorByDirectionToConditionProcess"},
                            {"Parameters", param}

                        }};
                // Pressure is a scalar, so only the magnitude is written and the direction
                // components are not used.
                case "PRES":
                    object[] _interval2 = { 0.0, "End" };
                    Dictionary<string,object> param2 = new Dictionary<string,object>();
                   
                    param2.Add("mesh_id", 0);
                    param2.Add("model_part_name", "IGAModelPart.LOAD_" + propertyID.ToString());
                    param2.Add("variable_name", "PRESSURE");
                    param2.Add("value", magnitude);
                    param2.Add("interval", _interval2);

                    return new List<Dictionary<string,object>>()
                    {new Dictionary<string,object>()
                        {
                            {"python_module","assign_scalar_variable_to_conditions_process"},
                            {"kratos_module","KratosMultiphysics"},
                            {"help","This process sets a scalar variable value over a condition"},
                            {"check","DirectorVectorNonZero direction"},
                            {"process_name", "AssignScalarVariableToConditionProcess"},
                            {"Parameters", param2}

                        }};
                default:
                    return new List<Dictionary<string,object>>() { };
            }
        }
        #endregion
    }
}
