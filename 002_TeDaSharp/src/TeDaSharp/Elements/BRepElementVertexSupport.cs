/*
 * Describes a support at a parametric point of a BRep element: which translations and rotations
 * are held, and optional direction vectors. It produces a Carat DE-SUP line for translations and a
 * separate one for rotations, a JSON form of the translation support, and a Kratos penalty-point
 * condition. has_ref switches the Carat and JSON translation keywords, and the Carat clamp
 * keyword, to their _NONZERO forms.
 */
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Collections;

namespace TeDaSharp.Elements
{
    public class BRepElementVertexSupport : BRepElementVertex
    {
        private bool _dispX = false;
        private bool _dispY = false;
        private bool _dispZ = false;

        private bool _clamped = false;
        private bool _mrotX = false;
        private bool _mrotY = false;
        private bool _mrotZ = false;

        /// <summary>
        /// These flags work alongside the global X/Y/Z rotation flags. All three of either set is
        /// written as CLAMPED.
        /// </summary>
        private bool _mrotT1 = false;
        private bool _mrotT2 = false;
        private bool _mrotT3 = false;

        /// <summary>
        /// Each inner list is written as one DIRECTION_n entry using its first three values.
        /// </summary>
        private List<List<double>> _directions;
        

        #region properties
        public bool dispX
        {
            get { return _dispX; }
            set { _dispX = value; }
        }

        public bool dispY
        {
            get { return _dispY; }
            set { _dispY = value; }
        }

        public bool dispZ
        {
            get { return _dispZ; }
            set { _dispZ = value; }
        }

        public bool clamped
        {
            get { return _clamped; }
            set { _clamped = value; }
        }

        public bool mRotX
        {
            get { return _mrotX; }
            set { _mrotX = value; }
        }

        public bool mRotY
        {
            get { return _mrotY; }
            set { _mrotY = value; }
        }

        public bool mRotZ
        {
            get { return _mrotZ; }
            set { _mrotZ = value; }
        }

        public bool mRotT1
        {
            get { return _mrotT1; }
            set { _mrotT1 = value; }
        }

        public bool mRotT2
        {
            get { return _mrotT2; }
            set { _mrotT2 = value; }
        }

        public bool mRotT3
        {
            get { return _mrotT3; }
            set { _mrotT3 = value; }
        }

        public List<List<double>> directions
        {
            get { return _directions; }
            set { _directions = value; }
        }
        #endregion
        public BRepElementVertexSupport() : base()
        {
            
        }

        /// <summary>
        /// A null directs becomes an empty list, so later code can iterate it. A list that is
        /// passed in is stored as the same reference. Only the three displacement flags go into the
        /// registered property.
        /// </summary>
        public BRepElementVertexSupport(double u, double v, bool dispX, bool dispY, bool dispZ, bool clamped = false, bool rotX = false, bool rotY = false, bool rotZ = false, bool rotT1 = false, bool rotT2 = false, bool rotT3 = false, List<List<double>> directs = null) : base(u,v)
        {
            this.dispX = dispX;
            this.dispY = dispY;
            this.dispZ = dispZ;
            this.clamped = clamped;
            this.mRotX = rotX;
            this.mRotY = rotY;
            this.mRotZ = rotZ;
            this.mRotT1 = rotT1;
            this.mRotT2 = rotT2;
            this.mRotT3 = rotT3;
            if(directs == null)
            {
                this.directions = new List<List<double>>();
            }
            else
            {
                this.directions = directs;
            }

            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new ElementProperties.PropertyVertexSupport(0, dispX, dispY, dispZ, false, false));
        }

        /// <summary>
        /// Each keyword is appended with a trailing comma, and the last character of the whole
        /// string is dropped at the end. Example: X and Z held, no reference, no directions gives
        /// "... DISP_X, DISP_Z". With no flags at all, the dropped character is one of the trailing
        /// spaces after the element index.
        /// </summary>
        public override string getDesignLoadSupportParameters(int elementIndex, int surfaceIndex, int counter, bool has_ref)
        {
            string temp = "DE-SUP   " + counter.ToString() + "   " + surfaceIndex.ToString() + "   DE-BREP  " + elementIndex.ToString() + "    ";
            if(has_ref)
            {
                if (dispX) { temp = temp + " DISP_X_NONZERO,"; }
                if (dispY) { temp = temp + " DISP_Y_NONZERO,"; }
                if (dispZ) { temp = temp + " DISP_Z_NONZERO,"; }
            } else { 
                if (dispX) { temp = temp + " DISP_X,"; }
                if (dispY) { temp = temp + " DISP_Y,"; }
                if (dispZ) { temp = temp + " DISP_Z,"; }
            }

            if (this.directions != null && this.directions.Count != 0)
            {
                int i = 1;
                foreach(List<double> direction in this.directions)
                {
                    // Directions with fewer than three values are skipped and use no DIRECTION
                    // number. The keyword after DIRECTION_1 is DIRECTION_2, not a higher number.
                    if(direction.Count > 2)
                    {
                        temp = temp + "   DIRECTION_" + i + " = " + direction[0] + "," + direction[1] + "," + direction[2];
                        i++;
                    }

                    // Once a direction has been written, every later iteration adds one space. The
                    // final Substring then removes only one character, so extra spaces can remain.
                    if(i > 1)
                    {
                        temp = temp + " ";
                    }
                }
            }
            
            return temp.Substring(0, temp.Length - 1);
        }

        /// <summary>
        /// Chooses keywords the same way as the text form but gives them as a list, so no comma
        /// trimming is needed. Directions are not included. With no flags, TYPE is an empty list.
        /// </summary>
        public override Dictionary<string, object> getDesignLoadSupportParametersJSON(int elementIndex, int surfaceIndex, int counter, bool has_ref)
        {
            List<string> support_types = new List<string>();
            if (has_ref)
            {
                if (dispX) { support_types.Add("DISP_X_NONZERO"); }
                if (dispY) { support_types.Add("DISP_Y_NONZERO"); }
                if (dispZ) { support_types.Add("DISP_Z_NONZERO"); }
            }
            else
            {
                if (dispX) { support_types.Add("DISP_X"); }
                if (dispY) { support_types.Add("DISP_Y"); }
                if (dispZ) { support_types.Add("DISP_Z"); }
            }

            return new Dictionary<string, object> {
                { "ID", counter },
                { "DE_ID", surfaceIndex },
                { "DEBREP_ID", elementIndex },
                { "TYPE", support_types }
            };
        }

        /// <summary>
        /// With a reference, only CLAMPED_NONZERO is written, whatever the rotation flags are.
        /// Otherwise all three global or all three T rotations collapse to CLAMPED, and any other
        /// mix lists each held rotation. Example: mRotX and mRotY gives " ROT_X, ROT_Y".
        /// </summary>
        public string getDesignLoadSupportParametersClamp(int elementIndex, int surfaceIndex, int counter, bool has_ref)
        {
            string temp = "DE-SUP   " + counter.ToString() + "   " + surfaceIndex.ToString() + "   DE-BREP  " + elementIndex.ToString() + "    ";
            if (has_ref)
            {
                temp = temp + " CLAMPED_NONZERO,";
            }
            else {
                if ((mRotX && mRotY && mRotZ) || (mRotT1 && mRotT2 && mRotT3))
                {
                    temp = temp + " CLAMPED,";
                }
                else
                {
                    if (mRotX) { temp = temp + " ROT_X,"; }
                    if (mRotY) { temp = temp + " ROT_Y,"; }
                    if (mRotZ) { temp = temp + " ROT_Z,"; }
                    if (mRotT1) { temp = temp + " ROT_T1,"; }
                    if (mRotT2) { temp = temp + " ROT_T2,"; }
                    if (mRotT3) { temp = temp + " ROT_T3,"; }
                }
            }

            return temp.Substring(0, temp.Length - 1);        
        }
        
        /// <summary>
        /// The CAD part is named by elementIndex and the IGA part by propertyID. Control point ids
        /// and NURBS shape function values are the variables mapped between them.
        /// </summary>
        public Dictionary<string, object> getKratosProperty(int elementIndex)
        {
            List<Dictionary<string, object>> variables_list = new List<Dictionary<string, object>>()
            {
                new Dictionary<string, object>(){
                    { "cad_variable", "NURBS_SHAPE_FUNCTIONS" },
                    { "iga_variable", "SHAPE_FUNCTION_VALUES" }
                }
            };

            Dictionary<string, object> parameters_dict = new Dictionary<string, object>(){
                { "properties_id", 1 },
                { "control_points", new List<string>(){ "CONTROL_POINT_IDS" } },
                { "variables", variables_list }
            };

            return new Dictionary<string, object>()
            {
                { "condition_name", "SupportPenaltyPointDiscreteCondition" },
                { "cad_model_part", new List<string>(){
                        "IntegrationDomain.POINTS.POINT_" + elementIndex.ToString()} },
                { "iga_model_part", "LOAD_"+ propertyID },
                { "parameters", parameters_dict}
            };
        }
    }
}
