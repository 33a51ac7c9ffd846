/*
 * Describes a load applied to a surface: a direction vector, a scale factor, a type string and an
 * optional (u, v) position, where -1 means a coordinate is unset. The constructor registers a
 * matching surface-load property with the plug-in and keeps its id. The remaining methods render
 * the same load in several output forms: a text line and a dictionary for the design-load record,
 * a text line and a dictionary for the load case, and a dictionary for a condition entry. Callers
 * set analysisIsNonlinear and LdCurve beforehand, since together they decide whether a load-curve
 * reference is written.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using TeDaSharp.ElementProperties;

namespace TeDaSharp.Elements
{
    public class SurfaceLoad
    {
        private double _u;
        private double _v;
        private double _directionX, _directionY, _directionZ, _factor;
        private string _type;
        private LDCurve _LdCurve;

        /// <summary>
        /// Public flag read by both design-load methods; a load curve is written only when this is
        /// true and LdCurve is set.
        /// </summary>
        public bool analysisIsNonlinear;
        private int _propertyID;
        private List<int> _LdCom_id;
        public double u { get { return _u; } set { _u = value; } }
        public double v { get { return _v; } set { _v = value; } }
        public double directionX { get { return _directionX; } set { _directionX = value; } }
        public double directionY { get { return _directionY; } set { _directionY = value; } }
        public double directionZ { get { return _directionZ; } set { _directionZ = value; } }
        public double factor { get { return _factor; } set { _factor = value; } }
        public string type { get { return _type; } set { _type = value; } }

        public LDCurve LdCurve
        {
            get { return _LdCurve; }
            set { _LdCurve = value; }
        }

        public int propertyID
        {
            get { return _propertyID; }
            set { _propertyID = value; }
        }
        public List<int> LdCom_id
        {
            get { return _LdCom_id; }
            set { _LdCom_id = value; }
        }

        public SurfaceLoad() { }

        //Input: x, y, z and the factor of the vector to be applied on the element + type
        public SurfaceLoad(double directionX, double directionY, double directionZ, double factor, string type, double _u = -1, double _v = -1)
        {
            this.directionX = directionX;
            this.directionY = directionY;
            this.directionZ = directionZ;
            this.factor = factor;
            this.type = type;
            this.u = _u;
            this.v = _v;
            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertySurfaceLoad(0, directionX, directionY, directionZ, factor, type));
        }
        
        public string getDesignLoadSupportParameters(int elementIndex, int counter, bool has_ref)
        {
            string uv = "";
            // Position text is added only when both u and v differ from -1, so u=0.3 with v=-1
            // writes nothing here, unlike the dictionary form, which checks each coordinate
            // separately. Numbers are formatted with the current culture.
            if (this.u != -1.0 && this.v != -1.0)
                uv += "u=" + Convert.ToString(this.u) + " v=" + Convert.ToString(this.v);
            string query = "DE-LOAD  " + counter + "   " + this.type + "   " + elementIndex + " " + uv;
            // PRES and PRES_FL loads carry no direction; for example, counter 3, type PRES,
            // element 5, no position and factor 2 give "DE-LOAD  3   PRES   5   VAL=2".
            if (this.type != "PRES" && this.type != "PRES_FL")
                query += "  D1=" + this.directionX + " D2=" + this.directionY + " D3=" + this.directionZ;
            query += "  VAL=" + this.factor;
            if (this.LdCurve != null && analysisIsNonlinear)
                query += " LD-CURVE " + this.LdCurve.ID;
            return query;
        }

        public Dictionary<string, object> getCaratDesignLoadSupportParametersJSON(int elementIndex, int counter)
        {
            var output = new Dictionary<string, object> {
                { "ID", counter },
                { "DE-EL", elementIndex },
                { "TYPE", type },
                { "VAL", factor},
            };
            if(u != -1.0) output.Add("U", u);
            if(v != -1.0) output.Add("V", v); 
            if (type != "PRES" && type != "PRES_FL")
                output.Add("DIRECTION", new Dictionary<string, object> {
                    { "D1", directionX },
                    { "D2", directionY },
                    { "D3", directionZ },
                });
            if (LdCurve != null && analysisIsNonlinear)
                output.Add("LD-CURVE", LdCurve.ID);
            return output;
        }

        public string getCaratLoadCase(int counter, int ldcom_id = 1)
        {
            string load_case = "";
            // MOMENT and PRES_FL loads become element loads and every other type becomes a node
            // load, always with factor 1.0; counter 4 with the default ldcom_id gives "1
            // TYPE=LD-NODE   4   FAC= 1.0".
            if (this.type == "MOMENT" || this.type == "PRES_FL")
                load_case = ldcom_id +"  TYPE=LD-ELEM   " + counter + "   FAC= " + "1.0";
            else
                load_case = ldcom_id +"  TYPE=LD-NODE   " + counter + "   FAC= " + "1.0";
            return load_case;
        }

        public Dictionary<string, object> getCaratLoadCaseJSON(int counter, int ldcom_id=-1)
        {
            // Makes the same element/node choice as getCaratLoadCase, with the ID written as a
            // string.
            var output = new Dictionary<string, object> {
                { "ID", counter.ToString()},
                { "TYPE", (type == "MOMENT" || type == "PRES_FL") ? "LD-ELEM" : "LD-NODE" },
                { "FAC", 1.0 },
            };
            return output;
        }

        public Dictionary<string, object> getKratosProperty(int elementIndex)
        {
            var variables = new string[] { "INTEGRATION_WEIGHT", "TANGENTS", "TANGENTS_SLAVE" };
            var parameters = new Dictionary<string, object>
                {
                    {"type", "condition"},
                    { "name", "LoadSurfaceDiscreteCondition"},
                    { "properties_id", 1},
                    { "shape_function_derivatives_order", 2 },
                    { "variables", variables },
                };
            var brepIds = new int[] {elementIndex};
            // The model part name ends with the registered propertyID, which ties this entry to
            // the property created in the constructor; properties_id is fixed at 1.
            var output = new Dictionary<string, object> { 
                    { "brep_ids", brepIds}, 
                    { "geometry_type", "Geometry3D"},
                    { "iga_model_part", "Load_" + this.propertyID },
                    { "parameters", parameters }
                };
            return output;
        }
    }
}
