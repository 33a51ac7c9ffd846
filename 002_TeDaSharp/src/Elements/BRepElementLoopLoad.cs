/*
 * Holds a load applied along a trimming loop of a surface and writes it out as text lines and
 * dictionaries. The value constructor stores the three components, the factor and the description.
 * It then registers a matching PropertySurfaceLoadLoop with the plug-in and keeps the returned id
 * in propertyID, which the NURBS and Kratos outputs quote. The description string selects the load
 * type in each output method, and analysisIsNonlinear together with LdCurve decides whether a
 * load-curve reference is appended.
 */
using System;
using System.Collections.Generic;

using TeDaSharp.ElementProperties;

namespace TeDaSharp.Elements
{
    public class BRepElementLoopLoad: BRepElementLoop
    {
        #region attribute
        double loadX_;
        double loadY_;
        double loadZ_;
        double factor_;
        string description_;
        LDCurve ldCurve_;

        /// <summary>
        /// Set by callers. The DE-LOAD line ends with an LD-CURVE reference only when this is true
        /// and a load curve is attached.
        /// </summary>
        public bool analysisIsNonlinear;
        List<int> LdCom_id_;
        #endregion

        #region properties
        public double loadX
        {
            get{return loadX_;}
            set{loadX_ = value;}
        }
        public double loadY
        {
            get { return loadY_; }
            set { loadY_ = value; }
        }
        public double loadZ
        {
            get { return loadZ_; }
            set { loadZ_ = value; }
        }
        public double factor
        {
            get { return factor_; }
            set { factor_ = value; }
        }
        public string description
        {
            get { return description_; }
            set { description_ = value; }
        }
        public LDCurve LdCurve
        {
            get { return ldCurve_; }
            set { ldCurve_ = value; }
        }
        public List<int> LdCom_id
        {
            get { return LdCom_id_; }
            set { LdCom_id_ = value; }
        }


        #endregion
        
        #region constructors
        /// <summary>
        /// Registers no property with the plug-in, and every value keeps its default: factor is 0
        /// here, not the 1.0 default of the other constructor, and description is null.
        /// </summary>
        public BRepElementLoopLoad(){}
        public BRepElementLoopLoad(double loadX=0, double loadY=0, double loadZ=0, double factor=1.0, string description="")
        {
            this.description = description;
            this.loadX = loadX;
            this.loadY = loadY;
            this.loadZ = loadZ;
            this.factor = factor;
            // The property is built from the same values as the fields at this moment, so later
            // changes through the setters do not reach the registered property.
            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertySurfaceLoadLoop(0, loadX, loadY, loadZ, factor, description));
        }
        #endregion


        /// <summary>
        /// Builds one DE-LOAD line. Example: counter 3, surfaceIndex 2, elementIndex 5 and DEAD
        /// with loads 0, 0, -1 and factor 1.5 give "DE-LOAD  3   DEAD   2   DE-BREP  5   D1=0 D2=0
        /// D3=-1  VAL=1.5". PRES and PRES_FL carry only the factor. A description outside the five
        /// cases leaves the line empty apart from any load-curve suffix. Numbers are formatted with
        /// the current culture.
        /// </summary>
        public override string getDesignLoadSupportParameters(int elementIndex, int surfaceIndex, int counter, bool has_ref)
        {
            string param = "";
            switch (description)
            {
                case "DEAD":
                    param = "DE-LOAD  " + counter + "   DEAD   " + surfaceIndex + "   DE-BREP  " + elementIndex + "   D1=" + loadX + " D2=" + loadY + " D3=" + loadZ + "  VAL=" + factor;
                    break;
                case "SNOW":
                    param = "DE-LOAD  " + counter + "   SNOW   " + surfaceIndex + "   DE-BREP  " + elementIndex + "   D1=" + loadX + " D2=" + loadY + " D3=" + loadZ + "  VAL=" + factor;
                    break;
                case "PRES":
                    param = "DE-LOAD  " + counter + "   PRES   " + surfaceIndex + "   DE-BREP  " + elementIndex + "  VAL=" + factor;
                    break;
                case "PRES_FL":
                    param = "DE-LOAD  " + counter + "   PRES_FL   " + surfaceIndex + "   DE-BREP  " + elementIndex + "  VAL=" + factor;
                    break;
                case "MOMENT":
                    param = "DE-LOAD  " + counter + "   MOMENT   " + surfaceIndex + "   DE-BREP  " + elementIndex + "   D1=" + loadX + " D2=" + loadY + " D3=" + loadZ + "  VAL=" + factor;
                    break;
            }
            if (this.ldCurve_ != null && this.analysisIsNonlinear == true)
            {
                param += " LD-CURVE " + ldCurve_.ID;
            }
            return param;
        }

        /// <summary>
        /// MOMENT and PRES_FL become element loads, and every other description becomes a nodal
        /// load. FAC is fixed at 1.0, since the load's own factor is written in the DE-LOAD line.
        /// For example, counter 4 with the default ldcom_id gives "1  TYPE=LD-NODE   4   FAC= 1.0".
        /// </summary>
        public string getCaratLoadCase(int counter, int ldcom_id=1)
        {
            if (description == "MOMENT" || description == "PRES_FL")
            {
                return ldcom_id + "  TYPE=LD-ELEM   " + counter + "   FAC= 1.0";
            }
            else
            {
                return ldcom_id + "  TYPE=LD-NODE   " + counter + "   FAC= 1.0";
            }
        }


        /// <summary>
        /// Dictionary form of getCaratLoadCase, using the same element/node rule and the counter as
        /// a string ID; no load-combination id is written.
        /// </summary>
        public Dictionary<string, object> getCaratLoadCaseJSON(int counter)
        {
            return new Dictionary<string, object>
            {
                { "ID", counter.ToString() },
                { "TYPE", (description == "MOMENT" || description == "PRES_FL") ? "LD-ELEM" : "LD-NODE" },
                { "FAC", 1.0 },
            };            
        }

        /// <summary>
        /// Refers to the registered property through propertyID and places the load on loop
        /// parameter edgeIndex of surface surfaceIndex.
        /// </summary>
        public string getCaratBRepElementNURBSLoad(int elementIndex, int partIndex, int surfaceIndex, int edgeIndex)
        {
            return "  DE-BREP-EL   " + elementIndex + "   " + partIndex + "   " + propertyID + "   LOOP_PAR " + edgeIndex +" OF DE-EL "+surfaceIndex;
        }

        /// <summary>
        /// Describes a LoadCurveDiscreteCondition on the integration-domain edge named after
        /// elementIndex, for example EDGE_7, and maps each CAD variable to its IGA name. The target
        /// part LOAD_ plus propertyID is shared by every load holding that property id.
        /// </summary>
        public Dictionary<string, object> getKratosProperty(int elementIndex)
        {
            var variables = new List<Dictionary<string, object>> {
                new Dictionary<string, object> { {"cad_variable" , "NURBS_SHAPE_FUNCTIONS"}, { "iga_variable", "SHAPE_FUNCTION_VALUES" }},
                new Dictionary<string, object> { {"cad_variable" , "NURBS_SHAPE_FUNCTION_DERIVATIVES"}, { "iga_variable", "SHAPE_FUNCTION_LOCAL_DERIVATIVES" }},
                new Dictionary<string, object> { {"cad_variable" , "INTEGRATION_WEIGHT"}, { "iga_variable", "INTEGRATION_WEIGHT" }},
                new Dictionary<string, object> { {"cad_variable" , "TANGENTS_BASIS_VECTOR"}, { "iga_variable", "TANGENTS" }},

            };
            var parameters = new Dictionary<string, object> {
                { "properties_id", 1 },
                { "control_points", new List<string>{"CONTROL_POINT_IDS"} },
                { "variables", variables },
            };
            var cad_model_part = new List<string>
            {
                "IntegrationDomain.EDGES.EDGE_" + elementIndex.ToString()
            };
            return new Dictionary<string, object> {
                { "condition_name", "LoadCurveDiscreteCondition" },
                { "cad_model_part", cad_model_part },
                { "iga_model_part", "LOAD_" + propertyID },
                { "parameters", parameters },
            };
        }

        /// <summary>
        /// True when the seven listed fields match exactly: the doubles with ==, LdCurve with the
        /// == operator of LDCurve, and the flag. propertyID and LdCom_id are not compared, and a
        /// null argument throws NullReferenceException.
        /// </summary>
        public bool IsSame(BRepElementLoopLoad Comparison) // compare the deep primitive fields
        {
            BRepElementLoopLoad rhs = Comparison;
            if (rhs.loadX == this.loadX &&
                rhs.loadY == this.loadY &&
                rhs.loadZ == this.loadZ &&
                rhs.factor == this.factor &&
                rhs.description == this.description &&
                rhs.LdCurve == this.LdCurve &&
                rhs.analysisIsNonlinear == this.analysisIsNonlinear)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
