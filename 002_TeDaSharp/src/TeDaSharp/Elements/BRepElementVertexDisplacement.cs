/*
 * Describes a prescribed nonzero displacement, either at a parametric point (isVertex true) or
 * over a whole BRep element (isVertex false), and writes it as Carat input.
 * getDesignLoadSupportParameters builds the DE-SUP line, which carries only the axes whose flag is
 * set and optionally a load curve. getCaratLoadCase and getCaratLoadCaseJSON build the matching
 * BC-DIRICHLET load case entry. LdCom_id decides which load combinations the JSON entry belongs
 * to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Collections;

namespace TeDaSharp.Elements
{
    public class BRepElementVertexDisplacement : BRepElementVertex
    {
        private double _dispX = 0.0;
        private double _dispY = 0.0;
        private double _dispZ = 0.0;

        private bool _bool_dispX = false;
        private bool _bool_dispY = false;
        private bool _bool_dispZ = false;

        private bool _isVertex = false;

        private LDCurve _ldCurve;
        private List<int> _ld_com_ids;

        #region properties
        public double dispX
        {
            get { return _dispX; }
            set { _dispX = value; }
        }

        public double dispY
        {
            get { return _dispY; }
            set { _dispY = value; }
        }

        public double dispZ
        {
            get { return _dispZ; }
            set { _dispZ = value; }
        }

        public bool bool_dispX
        {
            get { return _bool_dispX; }
            set { _bool_dispX = value; }
        }

        public bool bool_dispY
        {
            get { return _bool_dispY; }
            set { _bool_dispY = value; }
        }

        public bool bool_dispZ
        {
            get { return _bool_dispZ; }
            set { _bool_dispZ = value; }
        }

        public bool isVertex
        {
            get { return _isVertex; }
            set { _isVertex = value; }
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

        public BRepElementVertexDisplacement() : base()
        {

        }

        /// <summary>
        /// The vertex-support property handed to AddProperty has all its flags false, whatever the
        /// displacement flags are. The id it returns becomes propertyID.
        /// </summary>
        public BRepElementVertexDisplacement(double u, double v, bool b_dispX, bool b_dispY, bool b_dispZ, double dispX, double dispY, double dispZ, bool isVertex) : base(u, v)
        {
            this.bool_dispX = b_dispX;
            this.bool_dispY = b_dispY;
            this.bool_dispZ = b_dispZ;
            this.dispX = dispX;
            this.dispY = dispY;
            this.dispZ = dispZ;
            this.isVertex = isVertex;
            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new ElementProperties.PropertyVertexSupport(0, false, false, false, false, false));
        }

        /// <summary>
        /// When isVertex is set, the line addresses the point by u, and by v unless v is -1.
        /// Otherwise it addresses the BRep element by elementIndex. The per-axis values follow,
        /// then the optional load curve.
        /// </summary>
        public override string getDesignLoadSupportParameters(int elementIndex, int surfaceIndex, int counter, bool has_ref)
        {
            string temp = "";
            if (isVertex)
            {
                temp = "DE-SUP   " + counter.ToString() + "   " + surfaceIndex.ToString() + "   u=" + this.u;

                if (this.v != -1)
                {
                    temp = temp + " v=" + this.v;
                }
            }

            if (!isVertex)
            {
                temp = "DE-SUP   " + counter.ToString() + "   " + surfaceIndex.ToString() + "   DE-BREP  " + elementIndex.ToString() + "    ";
            }

            // A comma goes before Y only if X was written, and before Z only if X or Y was
            // written, so the list never starts with one. Example: X=0.5 and Z=1 flagged gives "
            // DISP_X_NONZERO = 0.5,  DISP_Z_NONZERO = 1".
            if (bool_dispX){ temp = temp + " DISP_X_NONZERO = " + this.dispX; }
            if (bool_dispY){ if ( bool_dispX) { temp = temp + ", "; } temp = temp + " DISP_Y_NONZERO = " + this.dispY; }
            if (bool_dispZ) { if (bool_dispX || bool_dispY) { temp = temp + ", "; } temp = temp + " DISP_Z_NONZERO = " + this.dispZ; }

            // The load curve is referenced by its ID, so the LD-CURVE block with that ID has to be
            // written as well.
            if(LdCurve != null)
            {
                temp = temp + " LD-CURVE " + LdCurve.ID;
            }
            return temp;
        }

        /// <summary>
        /// counter must be the same number used for the DE-SUP line, so that this load case refers
        /// to that support.
        /// </summary>
        public string getCaratLoadCase(int counter, int ldcom_id = 1)
        {
            return (ldcom_id).ToString() + "  TYPE=BC-DIRICHLET   " + counter.ToString();
        }

        /// <summary>
        /// The default -1 accepts any combination without reading LdCom_id. For any other value,
        /// LdCom_id must be non-null. An empty dictionary means this support is not part of that
        /// combination.
        /// </summary>
        public Dictionary<string, object> getCaratLoadCaseJSON(int counter, int ldcom_id = -1)
        {
            if (ldcom_id == -1 || this.LdCom_id.Contains(ldcom_id))
            {
                return new Dictionary<string, object>
                {
                    { "TYPE", "BC-DIRICHLET" },
                    { "ID", counter.ToString() }
                };
            }
            return new Dictionary<string, object>();
        }
    }
}
