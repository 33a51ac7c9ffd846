/*
 * Describes a membrane element: its material reference, thickness, prestress components, two
 * in-plane direction vectors and a prestress projection type. getCaratProperty writes Carat input
 * lines. It chooses either a rigid-mold block or a membrane block, and in the membrane block the
 * prestress and direction lines depend on projectionType. getCaratPropertyJSON writes a dictionary
 * form of the data. isTheSame checks every stored value plus is_fofi_ele from the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TeDaSharp.ElementProperties
{
    class PropertyMembrane : Property
    {
        #region Membrane properies
        /// <summary>
        /// material ID
        /// </summary>
        int mid;
        
        /// <summary>
        /// material ID
        /// </summary>
        public int materialID
        {
            get { return mid; }
            set { mid = value; }
        }

        /// <summary>
        /// thickness of the membrane
        /// </summary>
        double mTh;
        
        /// <summary>
        /// thickness of the membrane
        /// </summary>
        public double membraneThickness
        {
            get { return mTh; }
            set { mTh = value; }
        }
        
        /// <summary>
        /// directions of the material
        /// </summary>
        double[] dirA;
        
        /// <summary>
        /// directions of the material
        /// </summary>
        public double[] directionA
        {
            // The setter stores the given array reference. The export and comparison code read
            // indexes 0 to 2, so the array needs at least three entries.
            get { return dirA; }
            set { dirA = value; }
        }
        
        /// <summary>
        /// directions of the material
        /// </summary>
        double[] dirB;
        
        /// <summary>
        /// directions of the material
        /// </summary>
        public double[] directionB
        {
            get { return dirB; }
            set { dirB = value; }
        }
        
        /// <summary>
        /// S11 stress
        /// </summary>
        double s11;
        
        /// <summary>
        /// S11 stress
        /// </summary>
        public double stress11
        {
            get { return s11; }
            set { s11 = value; }
        }
        
        /// <summary>
        /// S22 stress
        /// </summary>
        double s22;
        
        /// <summary>
        /// S22 stress
        /// </summary>
        public double stress22
        {
            get { return s22; }
            set { s22 = value; }
        }

        /// <summary>
        /// S12 stress
        /// </summary>
        double s12;
        
        /// <summary>
        /// S12 stress
        /// </summary>
        public double stress12
        {
            get { return s12; }
            set { s12 = value; }
        }

        /// <summary>
        /// Prestress Module: -1 => Means not Prestress
        /// 1 => Prestress coordinate
        /// 2 => Prestress projected Surface Normal (Planar case)
        /// 3 => Prestress projected Cartesian axis Z (Planar case)
        /// 4 => Prestress Curvilinear Coordinates
        /// </summary>
        int p_stype;
        
        /// <summary>
        /// Prestress Module: -1 => Means not Prestress
        /// 1 => Prestress coordinate
        /// 2 => Prestress projected Surface Normal (Planar case)
        /// 3 => Prestress projected Cartesian axis Z (Planar case)
        /// 4 => Prestress Curvilinear Coordinates
        /// </summary>
        public int projectionType
        {
            // Values other than 2, 3 and 4 are written as plain projected prestress. Direction
            // lines are written only for types 1 and 2.
            get { return p_stype; }
            set { p_stype = value; }
        }
        #endregion

        /// <summary>
        /// Leaves the direction arrays null, so they must be assigned before any export or
        /// comparison reads them.
        /// </summary>
        public PropertyMembrane() : base() { }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">unique identifier of the property</param>
        /// <param name="_mid">material ID to which the element refers</param>
        /// <param name="_mThickness">thickness membrane</param>
        /// <param name="dA">direction A</param>
        /// <param name="dB">direction B</param>
        public PropertyMembrane(int id, int _mid, double _mThickness = 1.0D, double _s11 = 10.0D, double _s22 = 10.0D, double _s12 = 0.0, double[] dA = null, double[] dB = null, int _prestype = 1, bool visible = true) : base(id, visible)
        {
            materialID = _mid;
            membraneThickness = _mThickness;
            // Without given directions, A defaults to the global x axis and B to the global y
            // axis.
            if (dA == null)
                directionA = new double[]{ 1, 0, 0 };
            else
                directionA = dA;
            if (dB == null)
                directionB = new double[]{ 0, 1, 0 };
            else
                directionB = dB;
            stress11 = _s11;
            stress22 = _s22;
            stress12 = _s12;
            projectionType = _prestype;

        }
        
        #region methods
        public override List<string> getCaratProperty(int _opt = 0)
        {
            List<string> pp = new List<string>();
            // With _opt 1 the output is a rigid mold property under this ID, followed by a VaReS
            // membrane block fixed at ID 0. Material and thickness are not written in this branch.
            if (_opt == 1)//a mold is required
            {
                // In this branch the prestress values and both direction vectors are written,
                // while CONSIDER_PRESTRESS is set to FALSE.
                List<string> _temp = new List<string>{ "!===================================================================",
            "EL-PROP " + propertyID + " : RIGID_MOLD_NURBS",
            "  AREA = 1.0E-03",
            "  THICKNESS = 1.0E-03","!===================================================================",
            "EL-PROP 0 : MEMBRANE_NURBS_VaReS MULTIPLE",
            "  PS_TOL   = 1.0E-09         ! tolerance: enforce plane stress",
            "  PS_ITR   = 100             ! max iteration: enforce plane stress","  PS_DAMP  = 1.00",
            "  INT_TYPE_MEMBRANE_NURBS_VaReS = FULL","  CONSIDER_PRESTRESS = FALSE",
            "  PRESTRESS SIG11= " + stress11 +"   SIG22= " + stress22 +"   SIG12 =  " + stress12,
            "  A_X= " + dirA[0] +"     A_Y= "+ dirA[1] +"    A_Z= " + dirA[2] + "   !AREA FOR THE DEFINITION OF THE PRESTRESS",
            "  B_X= " + dirB[0] +"     B_Y= "+ dirB[1] +"    B_Z= " + dirB[2] + "   !VECTOR A AND VECTOR B DEFINE THE AREA" };
                pp.AddRange(_temp);


            }
            else
            { //not a mold is required
                pp.AddRange(new List<string>{ "!===================================================================",
            "EL-PROP " + propertyID + " : MEMBRANE_NURBS",
            "  MAT= EL-MAT " +  materialID,
            "  THICKNESS= " + membraneThickness,
            "  INT_TYPE_MEMBRANE_NURBS = FULL" });

                // Example: projectionType 3 writes PROJECTED_PRESTRESS=1 PROJECTION_TYPE =3 with
                // the stresses. Because the check below excludes 3, no A or B direction lines
                // follow.
                if (p_stype == 2 || p_stype == 3)
                    pp.Add("  PROJECTED_PRESTRESS=1 PROJECTION_TYPE =" + p_stype + " SIG11= " + stress11 +  "     SIG22 = " + stress22 +  "      SIG12= " + stress12);
                else if (p_stype == 4)
                    pp.Add("  CURVILINEAR_PRESTRESS = 1  SIG11= " + stress11 +  "     SIG22 = " + stress22 +  "      SIG12= " + stress12);
                else
                    pp.Add("  PROJECTED_PRESTRESS=1 SIG11= " + stress11 +  "     SIG22 = " + stress22 +  "      SIG12= " + stress12);


                // The direction vectors define the prestress area only for types 1 and 2.
                if (p_stype == 1 || p_stype == 2)
                {
                    pp.Add("  A_X= " + dirA[0] +"     A_Y= "+ dirA[1] +"    A_Z= " + dirA[2] + "   !AREA FOR THE DEFINITION OF THE PRESTRESS");
                    pp.Add("  B_X= " + dirB[0] +"     B_Y= "+ dirB[1] +"    B_Z= " + dirB[2] + "   !VECTOR A AND VECTOR B DEFINE THE AREA");

                }

            }
            return pp;
        }

        public override Dictionary<string,object> getCaratPropertyJSON()
        {
            // Builds a list of two single-vector dictionaries, A then B, from the first three
            // entries of each direction array.
            List<Dictionary<string,double>> direction = new List<Dictionary<string,double>>() { { new Dictionary<string, double>() { {"A_X", dirA[0]},{"A_Y", dirA[1]},{"A_Z", dirA[2]} } }, { new Dictionary<string, double>() { { "B_X", dirB[0] }, { "B_Y", dirB[1] }, { "B_Z", dirB[2] } } } };

            Dictionary<string, object> r = new Dictionary<string, object>();
            r.Add("ID", propertyID);
            r.Add("NAME", "MEMBRANE_NURBS");
            r.Add("MATERIAL", materialID);
            r.Add("THICKNESS", membraneThickness);
            // Set to 1 whatever projectionType holds. Neither the projection type nor the mold
            // option appears in the JSON.
            r.Add("PROJECTED_PRESTRESS", 1);
            r.Add("SIG11", stress11);
            r.Add("SIG22", stress22);
            r.Add("SIG12", stress12);
            r.Add("DIRECTIONS",direction);
            r.Add("INT_TYPE_MEMBRANE_NURBS", "FULL");
            
            return r;
        }
        #endregion

        #region criteria
        public override bool isTheSame(Property comparison)
        {
            try
            {
                // If comparison is a different Property type, the cast throws; if it is null, the
                // next line throws. Both are caught, print a warning and return false.
                PropertyMembrane p1 = (PropertyMembrane)comparison;

                // The fields are checked in turn, and the first difference returns false. All
                // floating-point values use exact equality, so rounding differences count as
                // different.
                if (p1.materialID != materialID)
                    return false;
                // If a direction array on either side has fewer than three entries, this throws
                // IndexOutOfRangeException. The catch below reports that case with the same
                // type-mismatch warning.
                if (p1.directionA[0] != directionA[0] || p1.directionA[1] != directionA[1] || p1.directionA[2] != directionA[2])
                    return false;
                if (p1.directionB[0] != directionB[0] || p1.directionB[1] != directionB[1] || p1.directionB[2] != directionB[2])
                    return false;
                if (p1.stress11 != stress11 || p1.stress22 != stress22 || p1.stress12 != stress12)
                    return false;
                if (p1.membraneThickness != membraneThickness)
                    return false;
                if(p1.projectionType!= projectionType)
                    return false;
                // The property ID is never compared, so two properties with different IDs but
                // equal values match.
                if(p1.is_fofi_ele != is_fofi_ele)
                    return false;

            }
            catch (Exception)
            {
                Rhino.RhinoApp.WriteLine("WARNING: Not the same element type! Error from class PropertyMembrane");
                return false;
            }
            // Reached only when every check above matched.
            return true;
        }
        #endregion
    }
}
