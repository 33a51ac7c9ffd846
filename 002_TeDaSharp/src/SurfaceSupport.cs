/*
 * Models a fixed support at a point or along an edge of a surface, built on StrongSupport's
 * displacement and rotation flags. It holds raw (u, v) parameters and normalized ones, where -1
 * marks an unset coordinate. The constructor uses the normalized pair to decide which kind of
 * support property to register with the plug-in and stores the returned id, which the condition
 * dictionary later uses in its SUPPORT_ model part name. The text methods write a DE-SUP line
 * either from the displacement flags or as a clamp. The dictionary methods describe the condition
 * entry, the embedded point and the vertex topology.
 */
using System;
using System.Collections.Generic;
using TeDaSharp;
using TeDaSharp.ElementProperties;

namespace TeDaSharp.Elements
{
    public class SurfaceSupport : StrongSupport
    {
        private double _u;
        private double _v;
        private double _u_normalized;
        private double _v_normalized;

        public double u { get { return _u; } set { _u = value; } }
        public double v { get { return _v; } set { _v = value; } }

        public double u_normalized { get { return _u_normalized; } set { _u_normalized = value; } }
        public double v_normalized { get { return _v_normalized; } set { _v_normalized = value; } }

        public SurfaceSupport() { }


        public SurfaceSupport(double u, double v, double u_normalized, double v_normalized, bool b_dispX, bool b_dispY, bool b_dispZ, bool b_rot = false, double dispX = 0.0, double dispY = 0.0, double dispZ = 0.0, List<List<double>> directs = null)
        {
            this.u = u;
            this.v = v;
            this.u_normalized = u_normalized;
            this.v_normalized = v_normalized;
            this.bool_dispX = b_dispX;
            this.bool_dispY = b_dispY;
            this.bool_dispZ = b_dispZ;
            this.bool_rot = b_rot;
            this.bool_rot_tor = false;
            this.dispX = dispX;
            this.dispY = dispY;
            this.dispZ = dispZ;
            // A null list is replaced by an empty one; a list passed by the caller is kept by
            // reference.
            if (directs == null) this.directions = new List<List<double>> { };
            else this.directions = directs;
            this.propertyID = 0;
            // Exactly one normalized coordinate set, e.g. u_normalized 0.5 with v_normalized -1,
            // registers an edge support; both set registers a vertex support; neither leaves
            // propertyID at 0. The vertex property receives bool_rot_tor, which is false here,
            // rather than b_rot.
            if ((u_normalized != -1.0 && v_normalized == -1.0) || (u_normalized == -1.0 && v_normalized != -1.0))
                this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyEdgeSupport(0, b_dispX, b_dispY, b_dispZ, b_rot, ny2: true));
            if (u_normalized != -1.0 && v_normalized != -1.0)
                this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyVertexSupport(0, b_dispX, b_dispY, b_dispZ, this.bool_rot_tor, has_ref: true));
        }
        public String getDesignLoadSupportParametersDisp(int elementIndex, int counter, bool has_ref)
        {
            string str_u_norm = "";
            if (this.u_normalized != -1.0)
                str_u_norm = " u=" + Convert.ToString(this.u_normalized);
            string str_v_norm = "";
            if (this.v_normalized != -1.0)
                str_v_norm = " v=" + Convert.ToString(this.v_normalized);
            // Counter 1, element 2, u_normalized 0.5 and v unset give "DE-SUP   1   2    u=0.5"
            // before the displacement part is appended.
            string query = "DE-SUP   " + counter + "   " + elementIndex + "   " + str_u_norm + str_v_norm;
            // With a reference element, each fixed direction is written as a NONZERO keyword
            // without a value; the dispX, dispY and dispZ values are not used in this branch.
            if (has_ref)
            {
                if (bool_dispX)
                    query += " DISP_X_NONZERO";
                if (bool_dispY)
                {
                    if (bool_dispX)
                        query += ",";
                    query += " DISP_Y_NONZERO";
                }
                if (bool_dispZ)
                {
                    if (bool_dispX || bool_dispY)
                        query += ",";
                    query += " DISP_Z_NONZERO";
                }
            }
            else //No reference element
            {
                // A comma goes before Y when X was written and before Z when X or Y was; with X
                // and Z fixed, dispZ 0.1 and no reference, this appends " DISP_X, DISP_Z_NONZERO =
                // 0.1".
                if (bool_dispX)
                {
                    if (dispX != 0)
                        query += " DISP_X_NONZERO = " + dispX;
                    else
                        query += " DISP_X";
                }
                if (bool_dispY)
                {
                    if (bool_dispX)
                        query += ",";
                    if (dispY != 0)
                        query += " DISP_Y_NONZERO = " + dispY;
                    else
                        query += " DISP_Y";
                }
                if (bool_dispZ)
                {
                    if (bool_dispX || bool_dispY)
                        query += ",";
                    if (dispZ != 0)
                        query += " DISP_Z_NONZERO = " + dispZ;
                    else
                        query += " DISP_Z";
                }
            }
            if (this.directions != null && this.directions.Count != 0)
            {
                int j = 1;
                // Entries with fewer than three components are skipped and do not advance j, so
                // the written directions are numbered 1, 2, ... without gaps; components past the
                // third are ignored.
                foreach (var direc in this.directions)
                {
                    if (direc.Count > 2)
                    {
                        query += "   DIRECTION_" + j + " = " + direc[0] + "," + direc[1] + "," + direc[2];
                        j++;
                    }
                }
            }
            return query;
        }
        public String getDesignLoadSupportParametersClamp(int elementIndex, int counter, bool has_ref)
        {
            string str_u_norm = "";
            if (this.u_normalized != -1.0)
                str_u_norm = " u=" + Convert.ToString(this.u_normalized);
            string str_v_norm = "";
            if (this.v_normalized != -1.0)
                str_v_norm = " v=" + Convert.ToString(this.v_normalized);
            string query = "DE-SUP   " + counter + "   " + elementIndex + "   " + str_u_norm + str_v_norm;
            // The clamp line ignores the displacement flags and values and only distinguishes
            // whether a reference element exists.
            if (has_ref)
            {
                query += " CLAMPED_NONZERO";
            }
            else
            {
                query += " CLAMPED";
            }
            return query;
        }

        public Dictionary<string, object> getKratosProperty(int elementIndex)
        {
            var shape_functions = new List<Dictionary<string, object>> {
                new Dictionary<string, object> {
                    {"cad_variable", "NURBS_SHAPE_FUNCTIONS"},
                    {"iga_variable", "SHAPE_FUNCTION_VALUES"}
                }
            };
            var parameters = new Dictionary<string, object>
            {
                { "properties_id", 1 },
                { "control_points", new List<string> {{"CONTROL_POINT_IDS"}} },
                { "variables", shape_functions },
            };
            // The cad model part points at the integration point for elementIndex, while the iga
            // part name uses propertyID; properties_id is fixed at 1.
            var output = new Dictionary<string, object> {
                { "condition_name", "SupportStrongDiscreteCondition" },
                { "cad_model_part", new List<string>{"IntegrationDomain.POINTS.POINT_" + elementIndex}},
                { "iga_model_part", "SUPPORT_" +  this.propertyID},
                { "parameters", parameters }
            };

            return output;
        }

        public Dictionary<string, object> getEmbeddedGeometryJSON(int trimIndex)
        {
            var output = new Dictionary<string, object>
            {
                { "trim_index", trimIndex },
                { "point", new List<double>{u, v, 0} }
            };

            return output;
        }

        public Dictionary<string, object> getVertexJSON(int elementIndex, int brep_id, int trimIndex)
        {
            var trimmings = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object>{
                { "brep_id", brep_id },
                { "trim_index", trimIndex}
                }
            };
            // The outer brep_id is the element index, and the single topology entry pairs the
            // separate brep_id argument with the trim index.
            var output = new Dictionary<string, object>
            {
                { "brep_id", elementIndex },
                { "topology", trimmings }
            };

            return output;
        }
    }
}
