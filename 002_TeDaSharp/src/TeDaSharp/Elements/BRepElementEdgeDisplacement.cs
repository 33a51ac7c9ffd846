/*
 * Represents prescribed displacements on a surface edge. Each of the three directions has a flag
 * saying whether it is prescribed and a value giving the displacement. The value constructor
 * registers a PropertyEdgeSupport built from the three flags with both trailing options false, and
 * keeps the id in propertyID. The text and dictionary writers then list only the flagged
 * directions, plus a load-curve id when one is attached.
 */
using System.Collections.Generic;
using System.Windows;

using TeDaSharp.ElementProperties;

namespace TeDaSharp.Elements
{
    public class BRepElementEdgeDisplacement: BRepElementEdge
    {
        #region attributes
        double dispX_;
        double dispY_;
        double dispZ_;

        bool bool_dispX_;
        bool bool_dispY_;
        bool bool_dispZ_;

        bool isVertex_;
        LDCurve ldCurve_;
        #endregion

        #region properties
        public double dispX
        {
            get{return dispX_;}
            set{dispX_ = value;}
        }

        public double dispY
        {
            get { return dispY_; }
            set { dispY_ = value; }
        }

        public double dispZ
        {
            get { return dispZ_; }
            set { dispZ_ = value; }
        }

        public bool bool_dispX
        {
            get { return bool_dispX_; }
            set { bool_dispX_= value; }
        }

        public bool bool_dispY
        {
            get { return bool_dispY_; }
            set { bool_dispY_ = value; }
        }

        public bool bool_dispZ
        {
            get { return bool_dispZ_; }
            set { bool_dispZ_ = value; }
        }

        public bool isVertex
        {
            get{return isVertex_;}
            set { isVertex_ = value; }
        }

        public LDCurve LdCurve
        {
            get { return ldCurve_; }
            set { ldCurve_ = value; }
        }
        #endregion
        
        #region constructors
        /// <summary>
        /// Registers no property and leaves every flag false, so both writers list no directions.
        /// </summary>
        public BRepElementEdgeDisplacement(){}
        public BRepElementEdgeDisplacement(bool b_dispX, bool b_dispY, bool b_dispZ, double dispX, double dispY, double dispZ, bool isVertex)
        {
            bool_dispX = b_dispX;
            bool_dispY = b_dispY;
            bool_dispZ = b_dispZ;
            this.dispX = dispX; this.dispY = dispY; this.dispZ = dispZ;
            this.isVertex = isVertex;
            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyEdgeSupport(0, b_dispX, b_dispY, b_dispZ, false, false));
        }
        #endregion

        /// <summary>
        /// Appends one NAME = value entry per flagged direction, with a comma only when an earlier
        /// direction was written. Example: only Y and Z flagged, with 0.1 and -0.2, gives "...
        /// DISP_Y_NONZERO = 0.1,  DISP_Z_NONZERO = -0.2". The load curve is appended whenever one
        /// is set, with no nonlinear check. The has_ref argument does not change the output.
        /// </summary>
        public override string getDesignLoadSupportParameters(int elementIndex, int surfaceIndex, int counter, bool has_ref)
        {
            string param = "DE-SUP   "+counter+"   "+surfaceIndex+"   DE-BREP  "+elementIndex+"    ";
            if(bool_dispX)
                param += " DISP_X_NONZERO = "+dispX;
            if(bool_dispY)
            {
                if(bool_dispX == true)
                    param+= ", ";
                param += " DISP_Y_NONZERO = "+dispY;
            }
            if(bool_dispZ)
            {
                if(bool_dispX == true || bool_dispY==true)
                    param+= ", ";
                param += " DISP_Z_NONZERO = "+dispZ;
            }
            if(ldCurve_ != null)
            {
                param +=" LD-CURVE " + ldCurve_.ID;
            }
            return param.Substring(0, param.Length);
        }

        /// <summary>
        /// Lists only the names of the flagged directions, without their values. LD-CURVE is -1
        /// when no curve is attached, so the key is present in every case.
        /// </summary>
        public override Dictionary<string, object> getDesignLoadSupportParametersJSON(int elementIndex, int surfaceIndex, int counter)
        {
            List<string> dofs = new List<string>();
            if (bool_dispX) dofs.Add("DISP_X_NONZERO");
            if (bool_dispY) dofs.Add("DISP_Y_NONZERO");
            if (bool_dispZ) dofs.Add("DISP_Z_NONZERO");

            int ldcurveid = -1;
            if (ldCurve_ != null) ldcurveid = ldCurve_.ID;
            return new Dictionary<string, object>
            {
                { "ID", counter },
                { "DE-EL", surfaceIndex },
                { "DE-BREP", elementIndex },
                { "DOFS", dofs },
                { "LD-CURVE", ldcurveid},
            };
        }

    }
}
