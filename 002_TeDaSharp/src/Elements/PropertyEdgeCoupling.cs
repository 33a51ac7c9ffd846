/*
 * Builds the solver properties for edge couplings: one class couples displacement only, the other
 * couples displacement and rotation. Each writes a NURBS_BREP_EDGE_COUPLING block for CARAT and a
 * matching JSON map, reading the penalty factor from the plug-in's shared GlobPenaltyFactor at the
 * moment the method runs. Each also emits Kratos process entries that set the chosen vector
 * variables to zero over a model part named after the property ID. Neither class holds state
 * beyond what its base keeps.
 */
using System.Collections.Generic;
using System.Globalization;

namespace TeDaSharp.ElementProperties
{
    // Coupling property
    class PropertyEdgeCoupling : Property
    {
        // Constructor
        public PropertyEdgeCoupling() : base() { }

        // Constructor2
        public PropertyEdgeCoupling(int ID) : base (ID, false) { }

        // CARAT
        public override List<string> getCaratProperty(int _opt = 0)
        {
            // The penalty factor is written with a two-decimal mantissa and an exponent of at
            // least two digits in the invariant culture; for example 1000000 becomes "1.00E06" and
            // 0.001 becomes "1.00E-03".
            return new List<string>
            {
                "!===================================================================",
                "EL-PROP " + propertyID + " : NURBS_BREP_EDGE_COUPLING",
                "  BREP_TYPE = COUPLING_DISP",
                "  BL_FACTOR_DISP = " + TeDaSharpPlugIn.Instance.GlobPenaltyFactor.ToString("0.00E00", CultureInfo.InvariantCulture),
                "  INT_TYPE_NURBS_BREP_EDGE_COUPLING = FULL"
            };
        }

        // Grasshopper >> JSON >> web viewer
        public override Dictionary<string, object> getCaratPropertyJSON()
        {
            // Unlike the text output, the penalty factor is stored here as the double itself
            // rather than as formatted text.
            return new Dictionary<string, object>
            {
                { "ID" , propertyID },
                { "NAME" , "NURBS_BREP_EDGE_COUPLING" },
                { "BREP_TYPE" , "COUPLING_DISP" },
                { "BL_FACTOR_DISP" , TeDaSharpPlugIn.Instance.GlobPenaltyFactor },
                { "INT_TYPE_NURBS_BREP_EDGE_COUPLING" , "FULL" }
            };
        }
        // useful functions
        public override bool isTheSame(Property comparison)
        {
            // True is returned for any argument without inspecting it, so any two coupling
            // properties compare as equal whatever their IDs.
            return true;
        }

        // Kratos
        public override List<Dictionary<string, object>> getKratosProperty()
        {
            // https://github.com/KratosMultiphysics/Kratos/wiki/File:MeshingApplicationVectorInterval.pptx
            object[] interval = { 0.0, "End" };
            // This is a zero displacement vector applied over the time interval from 0.0 to "End".
            // Property ID 7, for example, targets the model part "Coupling_7".
            object[] value = { 0.0, 0.0, 0.0 };
            Dictionary<string, object> par01 = new Dictionary<string, object>
            {
                { "mesh_id" , 0 },
                { "model_part_name" , "Coupling_" + this.propertyID },
                { "variable_name" , "DISPLACEMENT" },
                { "value" , value },
                { "interval" , interval }
            };
            // The list holds a single process entry because only DISPLACEMENT is assigned; the
            // rotation variant below returns two.
            return new List<Dictionary<string, object>>
            {
                new Dictionary<string, object>
                {
                    { "python_module" , "assign_vector_variable_and_constraints_to_conditions_process" },
                    { "kratos_module" , "KratosMultiphysics" },
                    { "help" , "This process sets a vector variable value over a condition" },
                    { "process_name" , "AssignVectorByDirectionToConditionProcess" },
                    { "Parameters" , par01 }
                }
            };
        }
    }

    // Coupling property
    class PropertyEdgeCouplingRotation : Property
    {
        // Constructor
        public PropertyEdgeCouplingRotation() : base() { }

        // Constructor2
        public PropertyEdgeCouplingRotation(int ID) : base (ID, false) { }

        // CARAT
        public override List<string> getCaratProperty(int _opt = 0)
        {
            // The layout matches the displacement-only coupling, but BREP_TYPE is
            // COUPLING_DISP_ROT and a second penalty line is added for rotation, with both lines
            // taking the same GlobPenaltyFactor.
            return new List<string>
            {
                "!==================================================================",
                "EL-PROP " + propertyID + " : NURBS_BREP_EDGE_COUPLING",
                "  BREP_TYPE = COUPLING_DISP_ROT",
                "  BL_FACTOR_DISP = " + TeDaSharpPlugIn.Instance.GlobPenaltyFactor.ToString("0.00E00"),
                "  BL_FACTOR_ROT = " + TeDaSharpPlugIn.Instance.GlobPenaltyFactor.ToString("0.00E00"),
                "  INT_TYPE_NURBS_BREP_EDGE_COUPLING = FULL"
            };
        }
        // Grasshopper >> JSON >> web viewer
        public override Dictionary<string, object> getCaratPropertyJSON()
        {
            // Both penalty entries hold the same global value, so displacement and rotation are
            // weighted alike in this map.
            return new Dictionary<string, object>
            {
                { "ID" , propertyID },
                { "NAME" , "NURBS_BREP_EDGE_COUPLING" },
                { "BREP_TYPE" , "COUPLING_DISP_ROT" } ,
                { "BL_FACTOR_DISP" , TeDaSharpPlugIn.Instance.GlobPenaltyFactor },
                { "BL_FACTOR_ROT" , TeDaSharpPlugIn.Instance.GlobPenaltyFactor },
                { "INT_TYPE_NURBS_BREP_EDGE_COUPLING" , "FULL" }
            };
        }
        // useful functions
        public override bool isTheSame(Property comparison)
        {
            // As with the displacement-only coupling, true is returned for any argument.
            return true;
        }

        // Kratos
        public override List<Dictionary<string, object>> getKratosProperty()
        {
            // https://github.com/KratosMultiphysics/Kratos/wiki/File:MeshingApplicationVectorInterval.pptx
            object[] interval = { 0.0, "End" };
            object[] value = { 0.0, 0.0, 0.0 };
            // ROTATION gets its own zero array, so the two parameter maps do not share a value
            // object, while the interval array is shared by both.
            object[] value2 = { 0.0, 0.0, 0.0 };
            Dictionary<string, object> par01 = new Dictionary<string, object>
            {
                { "mesh_id" , 0 },
                { "model_part_name" , "Coupling_" + this.propertyID },
                { "variable_name" , "DISPLACEMENT" },
                { "value" , value },
                { "interval" , interval }
            };
            // This map targets the same model part as par01, so DISPLACEMENT and then ROTATION are
            // set on the same coupling conditions, in that order in the returned list.
            Dictionary<string, object> par02 = new Dictionary<string, object>
            {
                { "mesh_id" , 0 },
                { "model_part_name" , "Coupling_" + this.propertyID },
                { "variable_name" , "ROTATION" },
                { "value" , value2 },
                { "interval" , interval }
            };
            return new List<Dictionary<string, object>>
            {
                new Dictionary<string, object>
                {
                    { "python_module" , "assign_vector_variable_and_constraints_to_conditions_process" },
                    { "kratos_module" , "KratosMultiphysics" },
                    { "help" , "This process sets a vector variable value over a condition" },
                    { "process_name" , "AssignVectorByDirectionToConditionProcess" },
                    { "Parameters" , par01 }
                },
                new Dictionary<string, object>
                {
                    { "python_module" , "assign_vector_variable_and_constraints_to_conditions_process" },
                    { "kratos_module" , "KratosMultiphysics" },
                    { "help" , "This process sets a vector variable value over a condition" },
                    { "process_name" , "AssignVectorByDirectionToConditionProcess" },
                    { "Parameters" , par02 }
                }
            };
        }
    }
}
