/*
 * Stores one vertex position as parameters (u, v) with a property ID and two flags, and writes it
 * as a DE-BREP-EL text line or as dictionaries for JSON output. The onCurve and onEdge flags
 * choose the output form: a vertex on a curve writes only u, otherwise u and v are both written.
 * The remaining output methods are virtual so derived vertex types can replace them; the
 * embedded-geometry and vertex methods already emit a point and a one-entry topology list.
 */
using System;
using System.Collections.Generic;

namespace TeDaSharp.Elements
{
    public class BRepElementVertex
    {
        private int _propertyID;
        private double _u;
        private double _v;

        /// <summary>
        /// Flags that choose the output form; onCurve is tested first, so when both are true the
        /// vertex is written as lying on a curve.
        /// </summary>
        public bool onCurve;
        public bool onEdge;

        public int propertyID { get { return _propertyID; } set { _propertyID = value; } }

        public double u { get { return _u; } set { _u = value; } }

        public double v { get { return _v; } set { _v = value; } }

        public BRepElementVertex() : base () { }

        public BRepElementVertex(double u, double v)
        {
            this.u = u;
            this.v = v;
        }

        /// <summary>
        /// The onCurve and plain cases end in OF DE-EL, but the onEdge case ends in OF DE-BREP;
        /// only the plain case writes both u and v inside the brackets, separated by two spaces.
        /// </summary>
        public string getCaratBRepElementNURBS(int elementIndex, int partIndex, int surfaceIndex)
        {
            string text = "";
            if (onCurve)
            {
                text = "  DE-BREP-EL   " + elementIndex + "   " + partIndex + "   " + propertyID + "   [" + u + "]  OF   DE-EL  " + surfaceIndex;
            }
            else if (onEdge)
            {
                text = "  DE-BREP-EL   " + elementIndex + "   " + partIndex + "   " + propertyID + "   [" + u + "]  OF   DE-BREP  " + surfaceIndex;
            }
            else
            {
                text = "  DE-BREP-EL   " + elementIndex + "   " + partIndex + "   " + propertyID + "   [" + u + "  " + v + "]  OF   DE-EL  " + surfaceIndex;
            }
            return text;
        }

        /// <summary>
        /// Unlike the text form, this does not check onEdge: a vertex that is onEdge but not
        /// onCurve gets both U and V. Each coordinate and the surface index are wrapped in
        /// one-element lists.
        /// </summary>
        public Dictionary<string, object> getCaratBRepElementNURBSJSON(int elementIndex, int partIndex, int surfaceIndex)
        {
            if (onCurve)
                return new Dictionary<string, object>() {
                    { "ID", elementIndex },
                    { "PART", partIndex },
                    { "PROP", propertyID },
                    { "DE-EL", new List<int>() {surfaceIndex} },
                    { "U", new List<double>() {u} }
                };
            else
                return new Dictionary<string, object>() {
                    { "ID", elementIndex },
                    { "PART", partIndex },
                    { "PROP", propertyID },
                    { "DE-EL",  new List<int>() {surfaceIndex} },
                    { "U",  new List<double>() {u} },
                    { "V",  new List<double>() {v} }
                };
        }

        public virtual string getDesignLoadSupportParameters(int startIndex, int Index, int elementIndex, bool has_ref)
        {
            return "";
        }

        public virtual Dictionary<string, object> getDesignLoadSupportParametersJSON(int startIndex, int Index, int elementIndex, bool has_ref)
        {
            return new Dictionary<string, object>();
        }

        public virtual Dictionary<string, object> getEmbeddedGeometryJSON(int trimIndex)
        {
            // The point is padded to three coordinates with a zero third component.
            return new Dictionary<string, object>() {
                    { "trim_index", trimIndex },
                    { "point", new List<double>() { u, v, 0.0 } }
            };
        }

        public virtual Dictionary<string, object> getVertexJSON(int elementIndex, int brep_id, int trimIndex)
        {
            // The topology list holds a single reference pairing brep_id with trimIndex, while the
            // outer brep_id key takes elementIndex.
            List<Dictionary<string, object>> topology = new List<Dictionary<string, object>>()
            { new Dictionary<string, object>()
              {
                  { "brep_id", brep_id },
                  { "trim_index", trimIndex }
              }
            };

            return new Dictionary<string, object>() {
                    { "brep_id", elementIndex },
                    { "topology", topology}
                };
        }
    }
}
