/*
 * Represents a load along a surface edge, optionally limited to a parameter range of that edge,
 * and writes it as design-file lines, load cases and Kratos dictionaries. The value constructor
 * registers a PropertyEdgeLoad and marks DomainU and DomainV with -1 to mean no sub-range. The
 * copy constructor reuses the existing property id instead of registering a new one. The output
 * methods pick the load type from the description string, and LdCom_id ties the JSON load case to
 * specific load-combination ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rhino.Geometry;

using TeDaSharp.ElementProperties;

namespace TeDaSharp.Elements
{
    public class BRepElementEdgeLoad: BRepElementEdge
    {
        #region attributes
        double loadX_;
        double loadY_;
        double loadZ_;
        double factor_;
        string description_;
        LDCurve ldCurve_;

        /// <summary>
        /// Together with a non-null LdCurve, this decides whether the DE-LOAD line gets an LD-CURVE
        /// suffix.
        /// </summary>
        public bool analysisIsNonlinear;
        /// <summary>
        /// Load-combination ids this load belongs to. getCaratLoadCaseJSON checks membership here
        /// when it is asked for a specific id.
        /// </summary>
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
        /// Registers no property and does not assign DomainU or DomainV.
        /// getCaratBRepElementNURBSLoad indexes DomainU, so it must hold at least two entries
        /// before that call.
        /// </summary>
        public BRepElementEdgeLoad(){}
        public BRepElementEdgeLoad(double loadX=0, double loadY=0, double loadZ=0, double factor=1.0, string description="")
        {
            this.description = description;
            this.loadX = loadX;
            this.loadY = loadY;
            this.loadZ = loadZ;
            this.factor = factor;
            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyEdgeLoad(0, loadX, loadY, loadZ, factor, description));
            // A -1 at either end is the marker that makes getCaratBRepElementNURBSLoad fall back
            // to the whole-edge PATCH_PAR form.
            this.DomainU = new double[2] { -1, -1 };
            this.DomainV = new double[2] { -1, -1 };
        }

        /// <summary>
        /// Copies field by field without registering a new property. LdCurve, the LdCom_id list and
        /// the DomainU and DomainV arrays are shared by reference, so changing an element of one
        /// copy's domain array also changes the other's.
        /// </summary>
        public BRepElementEdgeLoad(BRepElementEdgeLoad edgeload)
        {
            propertyID = edgeload.propertyID;

            description = edgeload.description;
            loadX = edgeload.loadX;
            loadY = edgeload.loadY;
            loadZ = edgeload.loadZ;
            factor = edgeload.factor;
            LdCurve = edgeload.LdCurve;

            analysisIsNonlinear = edgeload.analysisIsNonlinear;
            LdCom_id = edgeload.LdCom_id;

            DomainU = edgeload.DomainU;
            DomainV = edgeload.DomainV;
        }
        #endregion

        /// <summary>
        /// Uses the same DE-LOAD layout as the loop load. PRES and PRES_FL write only VAL, and the
        /// other three types also write D1 to D3. An unknown description leaves only a possible
        /// LD-CURVE suffix, and has_ref is not read.
        /// </summary>
        public override string getDesignLoadSupportParameters(int elementIndex, int surfaceIndex, int counter, bool has_ref)
        {
            string param = "";
            switch (description)
            {
                case "DEAD":
                    param = "DE-LOAD  " + counter + "   DEAD   " + surfaceIndex + "   DE-BREP  " + elementIndex + "   D1=" + loadX + " D2=" + loadY + " D3=" + loadZ+"  VAL="+factor;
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
        /// MOMENT and PRES_FL become LD-ELEM, and every other description becomes LD-NODE; FAC is
        /// 1.0 whatever factor holds. For example, a MOMENT load with counter 2 and ldcom_id 3
        /// gives "3  TYPE=LD-ELEM   2   FAC= 1.0".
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
        /// With the default -1, any combination matches. Otherwise the real type is used only when
        /// LdCom_id contains the id, and any other id gets a plain LD-NODE entry. LdCom_id must be
        /// non-null whenever an id other than -1 is passed, because Contains is called on it.
        /// </summary>
        public Dictionary<string, object> getCaratLoadCaseJSON(int counter, int ldcom_id = -1)
        {
            if (ldcom_id == -1 || LdCom_id.Contains(ldcom_id))
            {
                return new Dictionary<string, object>
                {
                    { "ID", counter.ToString() },
                    { "TYPE", (description == "MOMENT" || description == "PRES_FL") ? "LD-ELEM" : "LD-NODE" },
                    { "FAC", 1.0 },
                };
            }
            else
            {
                return new Dictionary<string, object>
                {
                    { "ID", counter.ToString() },
                    { "TYPE", "LD-NODE" },
                    { "FAC", 1.0 },
                };
            }
        }

        /// <summary>
        /// Example: DomainU {0.25, 0.75} writes the range "[0.25 0.75]", while -1 at either end
        /// writes PATCH_PAR edgeIndex instead. propertyID links the line to the registered
        /// PropertyEdgeLoad.
        /// </summary>
        public string getCaratBRepElementNURBSLoad(int elementIndex, int partIndex, int surfaceIndex, int edgeIndex)
        {
            if (DomainU[0] != -1 && DomainU[1] != -1)
            {
                return "  DE-BREP-EL   " + elementIndex + "   " + partIndex + "   " + propertyID + "   [" + DomainU[0] + " " + DomainU[1] + "] OF DE-EL " + surfaceIndex;
            }
            else
            {
                return "  DE-BREP-EL   " + elementIndex + "   " + partIndex + "   " + propertyID + "   PATCH_PAR " + edgeIndex + " OF DE-EL " + surfaceIndex;
            }
        }

        /// <summary>
        /// Describes a condition on brep elementIndex that uses second-order shape-function
        /// derivatives, integration weights and tangents. The part name Load_ plus propertyID is
        /// shared by every load holding that property id.
        /// </summary>
        public Dictionary<string, object> getKratosProperty(int elementIndex)
        {
            var variables = new string[] {
                "INTEGRATION_WEIGHT",
                "TANGENTS",
            };
            var parameters = new Dictionary<string, object> {
                { "type", "condition" },
                { "name", "LoadCurveDiscreteCondition" },
                { "properties_id", 1 },
                { "shape_function_derivatives_order", 2 },
                { "variables", variables },
            };
            var brep_ids = new int[] {
                elementIndex
            };
            return new Dictionary<string, object> {
                { "brep_ids", brep_ids },
                { "geometry_type", "Brep" },
                { "iga_model_part", "Load_" + propertyID },
                { "parameters", parameters },
            };
        }

        /// <summary>
        /// Compares the same seven fields exactly, as the loop version does. propertyID, LdCom_id
        /// and the domain arrays are ignored, so loads on different ranges can compare equal.
        /// </summary>
        public bool IsSame(BRepElementEdgeLoad comparison) // compare the deep primitive fields
        {
            BRepElementEdgeLoad rhs = comparison;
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
