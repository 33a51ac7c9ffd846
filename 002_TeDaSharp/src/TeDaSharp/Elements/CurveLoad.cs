/*
 * Describes a load on a curve, or at one parameter of it when position_u is not -1, given as a
 * direction, a factor and a Carat load type string. getDesignLoadSupportParameters and
 * getCaratDesignLoadSupportParametersJSON write the DE-LOAD definition. getCaratLoadCase and
 * getCaratLoadCaseJSON write its load case entry, using element or node loading depending on the
 * type. getKratosProperty builds the matching Kratos load process settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Collections;


namespace TeDaSharp.Elements
{
    public class CurveLoad
    {
        private double _directionX;
        private double _directionY;
        private double _directionZ;
        /// <summary>
        /// Written as VAL in Carat output and as factor for Kratos. The direction components are
        /// written separately, not scaled by this value.
        /// </summary>
        private double _factor;
        private string _type;
        /// <summary>
        /// -1 means no position, and then no u= or U is written.
        /// </summary>
        private double _position_u;
        private LDCurve _ldCurve;
        private List<int> _ld_com_ids;

        #region properties
        public double directionX
        {
            get { return _directionX; }
            set { _directionX = value; }
        }
        public double directionY
        {
            get { return _directionY; }
            set { _directionY = value; }
        }
        public double directionZ
        {
            get { return _directionZ; }
            set { _directionZ = value; }
        }
        public double factor
        {
            get { return _factor; }
            set { _factor = value; }
        }
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }
        public double position_u
        {
            get { return _position_u; }
            set { _position_u = value; }
        }

        public LDCurve LdCurve
        {
            get { return _ldCurve; }
            set { _ldCurve = value; }
        }

        public List<int> LdCom_id
        {
            get { return _ld_com_ids; }
            set { _ld_com_ids = value; }
        }
        #endregion


        public CurveLoad()
        {

        }
        /// <summary>
        /// LdCom_id is not set here and stays null until assigned, which matters for
        /// getCaratLoadCaseJSON calls with a specific combination id.
        /// </summary>
        public CurveLoad(double directionX, double directionY, double directionZ, double factor, string type, double _position_u = -1, LDCurve _ld_crv = null)
        {
            this.directionX = directionX;
            this.directionY = directionY;
            this.directionZ = directionZ;
            this.factor = factor;
            this.type = type;
            this.position_u = _position_u;
            this.LdCurve = _ld_crv;
        }

        /// <summary>
        /// Example: type "PRES", elementIndex 3, counter 2, factor 5, no position gives "DE-LOAD
        /// 2  PRES  3    VAL=5". Any other type also gets "   D1=.. D2=.. D3=..". Any load curve id
        /// goes at the end.
        /// </summary>
        public string getDesignLoadSupportParameters(int elementIndex, int counter)
        {
            string temp = "";
            if (this.position_u != -1)
            {
                temp = temp + "u=" + System.Convert.ToString(this.position_u);
            }

            string temp2 = "";
            if (type != "PRES" && type != "PRES_FL")
            {
                temp2 = temp2 + "   D1=" + directionX + " D2=" + (directionY) + " D3=" + (directionZ);
            }

            string out_val = "DE-LOAD   " + counter.ToString() + "  " + this.type + "  " + elementIndex.ToString() + "  " + temp + temp2 + "  VAL=" + this.factor;
            if (LdCurve != null)
            {
                out_val = out_val + " LD-CURVE " + LdCurve.ID;
            }
            return out_val;
        }

        /// <summary>
        /// The type comparisons are exact and case-sensitive, so only "PRES" and "PRES_FL" leave
        /// out DIRECTION. U and LD-CURVE are added only when set.
        /// </summary>
        public Dictionary<string, object> getCaratDesignLoadSupportParametersJSON(int elementIndex, int counter)
        {
            Dictionary<string, object> support_dict = new Dictionary<string, object>
            {
                { "ID", counter },
                { "DE-EL", elementIndex },
                { "TYPE", type },
                { "VAL", factor }
            };

            if (this.position_u != -1)
            {
                support_dict.Add("U", position_u);
            }

            if (type != "PRES" && type != "PRES_FL")
            {
                support_dict.Add("DIRECTION", new Dictionary<string, object>
                {
                    { "D1", directionX },
                    { "D2", directionY },
                    { "D3", directionZ }
                });
            }

            if (LdCurve != null)
            {
                support_dict.Add("LD-CURVE", LdCurve.ID);
            }

            return support_dict;
        }

        /// <summary>
        /// MOMENT and PRES_FL loads become element loads (LD-ELEM), and every other type becomes a
        /// node load. The factor here is always 1.0 because the magnitude is already in VAL.
        /// </summary>
        public string getCaratLoadCase(int counter, int ldcom_id = 1)
        {
            if (type == "MOMENT" || type == "PRES_FL")
            {
                return (ldcom_id).ToString() + "  TYPE=LD-ELEM   " + counter.ToString() + "   FAC= 1.0";
            }
            return (ldcom_id).ToString() + "  TYPE=LD-NODE   " + counter.ToString() + "   FAC= 1.0";
        }

        /// <summary>
        /// With the default -1, the entry is always returned. Otherwise LdCom_id must be non-null
        /// and contain the id. An empty dictionary means this load is not part of that combination.
        /// </summary>
        public Dictionary<string, object> getCaratLoadCaseJSON(int counter, int ldcom_id = -1)
        {
            if(ldcom_id == -1 || this.LdCom_id.Contains(ldcom_id))
            {
                if (type == "MOMENT" || type == "PRES_FL")
                {
                    return new Dictionary<string, object>
                    {
                        { "ID", counter.ToString() },
                        { "TYPE", "LD-ELEM" },
                        { "FAC",1.0 }
                    };
                }
                return new Dictionary<string, object>
                {
                    { "ID", counter.ToString() },
                    { "TYPE", "LD-NODE" },
                    { "FAC", 1.0 }
                };
            }
            return new Dictionary<string, object>();
        }


        /// <summary>
        /// The model part name and brep_id both come from elementIndex, and mesh_id is fixed at 0.
        /// The direction is passed as written, and factor carries the magnitude.
        /// </summary>
        public Dictionary<string, object> getKratosProperty(int elementIndex)
        {
            Dictionary<string, object> parameters;

            parameters = new Dictionary<string, object>()
            {
                { "mesh_id", 0 },
                { "brep_id", elementIndex },
                { "model_part_name", "LOAD_"+ elementIndex },
                { "variable_name", "DISTRIBUTED_LOAD_FACTOR" },
                { "factor", factor },
                { "direction", new double[] {directionX,directionY, directionZ} }
            };

            return new Dictionary<string, object>()
            {
                { "python_module", "iga_apply_load_process" },
                { "kratos_module", "KratosMultiphysics.IGAStructuralMechanicsApplication" },
                { "help", "This process adds a dirichlet condition" },
                { "description", "Curve" },
                { "condition_type_description", "CURVE_DEAD" },
                { "condition_name", "MeshlessLoadCondition" },
                { "process_name","IGAApplyLoad" },
                { "parameters", parameters}
            };
        }
    }
}
