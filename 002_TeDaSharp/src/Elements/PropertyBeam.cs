/*
 * Holds a 3D beam element property (material, cross section, prestress, axes and two mass
 * parameters) and writes it as CARAT input text, as a dictionary for JSON output, or compares it
 * with another property. Constructor 2 settles the cross-section type from the requested type and
 * the given dimensions. For rectangles and circles it derives the area and inertias. Both export
 * methods then switch on that stored type to choose which section values to write. The axes list
 * is read by both exports and by isTheSame, so it must be assigned before any of them is called.
 */
using System;
using System.Collections.Generic;

namespace TeDaSharp.ElementProperties
{
    // Beam element
    class PropertyBeam : Property
    {
        // Identifiers
        int _materialID;
        /// <summary>
        /// Section kind fixed by Constructor 2: 2 for a rectangle from height and width, 1 for a
        /// circle from diameter, 0 for directly given area and inertias.
        /// </summary>
        int _crossSectionType;

        // Attributes
        double _diameter;       // Circle diameter
        double _height;         // Rectangle height (section direction in the U tangent axis)
        double _width;          // Rectangle width
        double _area;           // Area of the cross section
        double _Iy;             // Inertia of area about the Y axis 
        double _Iz;             // Inertia of area about the Z axis 
        double _It;             // Torsion of inertia about T axis

        // CARAT properties
        bool _isPreStressLoad;  // Is it preestress via load curve (1 in the prestress_loadcurve)
        bool _prestressAuto1;   // Set prestress 1 to auto
        bool _prestressAuto2;   // Set prestress 2 to auto
        bool _prestressAutoTor; // Set torsional prestress to auto
        double _prestress;      // Stress (N/mm2) or D - coefficient (no direction: line of forces only)
        double _prestressBend1; // N/mm2
        double _prestressBend2; // N/mm2
        double _prestressTor;   // N/mm2

        // Collection of axes per element
        List<double[]> _axes;

        // Kratos properties
        double[] _massParameters;

        #region GETTER AND SETTERS
        public int materialID
        {
            get { return _materialID; }
            set { _materialID = value; }
        }
        public int crossSectionType
        {
            get { return _crossSectionType; }
            set { _crossSectionType = value; }
        }
        public double diameter
        {
            get { return _diameter; }
            set { _diameter = value; }
        }
        public double height
        {
            get { return _height; }
            set { _height = value; }
        }
        public double width
        {
            get { return _width; }
            set { _width = value; }
        }
        public double area
        {
            get { return _area; }
            set { _area = value; }
        }
        public double iy
        {
            get { return _Iy; }
            set { _Iy = value; }
        }
        public double iz
        {
            get { return _Iz; }
            set { _Iz = value; }
        }
        public double it
        {
            get { return _It; }
            set { _It = value; }
        }
        public bool isPreStressLoad 
        { 
            get { return _isPreStressLoad; }
            set { _isPreStressLoad = value; }
        }
        public bool prestressAuto1
        {
            get { return _prestressAuto1; }
            set { _prestressAuto1 = value; }
        }
        public bool prestressAuto2
        {
            get { return _prestressAuto2; }
            set { _prestressAuto2 = value; }
        }
        public bool prestressAutoTor
        {
            get { return _prestressAutoTor; }
            set { _prestressAutoTor = value; }
        }
        public double prestress
        {
            get { return _prestress; }
            set { _prestress = value; }
        }
        public double prestressBend1
        {
            get { return _prestressBend1; }
            set { _prestressBend1 = value; }
        }
        public double prestressBend2
        {
            get { return _prestressBend2; }
            set { _prestressBend2 = value; }
        }
        public double prestressTor
        {
            get { return _prestressTor; }
            set { _prestressTor = value; }
        }
        /// <summary>
        /// Constructor 2 fills this with exactly two entries, defaulting to 2 and 2. isTheSame
        /// reads both indexes, so a shorter array makes it return false through its catch.
        /// </summary>
        public double[] massParameters
        {
            get { return _massParameters; }
            set { _massParameters = value; }
        }

        /// <summary>
        /// Each entry is read as at least four values: the U parameter, then three components
        /// written as N_X, N_Y and N_Z in JSON and under n1, n2, n3 in CARAT.
        /// </summary>
        public List<double[]> axes
        {
            get { return _axes; }
            set { _axes = value; }
        }
        #endregion

        // Constructor
        public PropertyBeam() : base() { }

        // Constructor 2
        public PropertyBeam(
            int ID,
            // common parameters
            int materialID, int crossSectionType, 
            double diameter = 0, double height = 0, double width = 0,
            double area = 0, double Iy = 0, double Iz = 0, double It = 0, 
            List <double[]> axes = null, 
            // kratos parameters
            double massParameter1 = 2, double massParameter2 = 2,
            // carat parameters
            bool isPreStressLoad = false, bool prestressAuto1 = false, bool prestressAuto2 = false, bool prestressAutoTor = false,
            double prestress = 0, double prestressBend1 = 0, double prestressBend2 = 0, double prestressTor = 0)
            : base(ID, false)
        {
            this.materialID = materialID;
            // Starts at 0 whatever was requested, and a branch below sets 1 or 2 only when the
            // matching dimensions are positive. For example, type 2 with width 0 matches no
            // branch, so the type stays 0 and the passed dimensions and section values are kept.
            this.crossSectionType = 0;
            this.diameter = diameter;
            this.height = height;
            this.width = width;
            this.area = area;
            this.iy = Iy;
            this.iz = Iz;
            this.it = It;

            // Rectangle: needs type 2 and both sides positive, and overwrites any passed area or
            // inertias. For example, width 2 and height 3 give area 6, Iy 2·27/12 = 4.5, Iz 8·3/12
            // = 2 and It 2³·3 = 24.
            if (this.height > 0 && this.width > 0 && crossSectionType == 2)
            {
                this.crossSectionType = 2;
                this.diameter = 0;
                this.area = this.width * this.height;
                this.iy = this.width * Math.Pow(this.height, 3) / 12;
                this.iz = Math.Pow(this.width, 3) * this.height / 12;
                this.it = Math.Pow(Math.Min(this.width, this.height), 3) * Math.Max(this.width, this.height);
            }
            else if (this.diameter > 0 && crossSectionType == 1)
            {
                // Circle: reached only when the rectangle test fails, the type is 1 and the
                // diameter is positive. For diameter 2 the area is π, Iy = Iz = π/16·4 ≈ 0.785
                // (π·d⁴/64) and It = π·d⁴/32 ≈ 1.571.
                this.crossSectionType = 1;
                this.height = 0;
                this.width = 0;
                this.area = Math.Pow(this.diameter, 2) / 4 * Math.PI;
                this.iy = this.area / 16 * Math.Pow(this.diameter, 2);
                this.iz = this.iy;
                this.it = Math.PI / 2 * 1 / 16 * Math.Pow(this.diameter, 4);
            }
            else if (crossSectionType == 0)
            {
                // Type 0 clears every dimension and keeps the area and inertias as passed, which
                // the exports then write directly.
                this.diameter = 0;
                this.height = 0;
                this.width = 0;
                this.area = area;
                this.iy = Iy;
                this.iz = Iz;
                this.it = It;
            }

            // CARAT
            this.isPreStressLoad = isPreStressLoad;
            this.prestressAuto1 = prestressAuto1;
            this.prestressAuto2 = prestressAuto2;
            this.prestressAutoTor = prestressAutoTor;
            this.prestress = prestress;
            this.prestressBend1 = prestressBend1;
            this.prestressBend2 = prestressBend2;
            this.prestressTor = prestressTor;

            // Axes description
            this.axes = axes;
            
            // Kratos mass
            this.massParameters = new[] { massParameter1, massParameter2 };
        }
        // CARAT
        public override List<string> getCaratProperty(int _opt = 0)
        {
            // Axis lines are built first but appended last, after the integration type and the
            // column header.
            List<string> carat_axes = new List<string>();
            for (int i = 0; i < axes.Count; i++)
            {
                // Only the first four values of each axis are written, e.g. {0.5, 0, 0, 1} becomes
                // "  AXIS    0.5   0   0   1"; an array shorter than four throws.
                carat_axes.Add("  AXIS    " + axes[i][0] + "   " + axes[i][1] + "   " + axes[i][2] + "   " + axes[i][3]);
            }

            // The block opens with a separator, the EL-PROP line with propertyID from the base
            // class, and the material reference.
            List<string> carat_prop = new List<string>
            {
                "!===================================================================",
                "EL-PROP " + propertyID + " : BEAM_3D_NURBS_KLRod",
                "  MAT= EL-MAT " + this.materialID,
            };

            // Cross section
            if (this.crossSectionType == 2)
            {
                carat_prop.Add("  HEIGHT = " + this.height);
                carat_prop.Add("  WIDTH = " + this.width);
            }

            if (this.crossSectionType == 1)
            {
                carat_prop.Add("  DIAMETER = " + this.diameter);
            }

            // Only type 0 writes area and inertias as active entries. For types 1 and 2 the
            // derived values follow the dimensions with a '!' prefix, the marker also used on the
            // axis header line.
            if (this.crossSectionType == 0)
            {
                carat_prop.AddRange(new List<string> {
                "  AREA = " + this.area,
                "  IY = " + this.iy,
                "  IZ = " + this.iz,
                "  IT = " + this.it,
                });
            }
            else
            {
                carat_prop.AddRange(new List<string> {
                "  !AREA = " + this.area,
                "  !IY = " + this.iy,
                "  !IZ = " + this.iz,
                "  !IT = " + this.it,
                });
            }

            // Cross section preestress
            if (this.isPreStressLoad == true)
            { carat_prop.Add("  PRESTRESS_LOADCURVE = 1"); }
            // PRESTRESS is always written; the load-curve line before it appears only when
            // isPreStressLoad is set.
            carat_prop.Add("  PRESTRESS = " + this.prestress);

            // Each AUTO flag replaces its number, so prestressBend1, prestressBend2 or
            // prestressTor is not written while its flag is true.
            if (this.prestressAuto1 == true)
            { carat_prop.Add("  PRESTRESS_BEND_1 = AUTO"); }
            else
            { carat_prop.Add("  PRESTRESS_BEND_1 = " + this.prestressBend1); }

            if (this.prestressAuto2 == true)
            { carat_prop.Add("  PRESTRESS_BEND_2 = AUTO"); }
            else
            { carat_prop.Add("  PRESTRESS_BEND_2 = " + this.prestressBend2); }

            if (this.prestressAutoTor == true)
            { carat_prop.Add("  PRESTRESS_TOR = AUTO"); }
            else
            { carat_prop.Add("  PRESTRESS_TOR = " + this.prestressTor); }

            // Axes
            carat_prop.AddRange(new List<string> {
                    "  INT_TYPE_BEAM_3D_NURBS_KLRod = FULL", //FULL or EQUI,  or EQUI and _GAUSS = 3  or  USER
                    "  !U        n1                n2              n3"
            });
            carat_prop.AddRange(carat_axes);
            
            return carat_prop;
        }
        // Grasshopper >> JSON >> web viewer
        public override Dictionary<string, object> getCaratPropertyJSON()
        {
            List<Dictionary<string, double>> carat_axes = new List<Dictionary<string, double>>();
            for (int i = 0; i < axes.Count; i++)
            {
                carat_axes.Add(new Dictionary<string, double> {
                    { "U" , axes[i][0] },
                    { "N_X" , axes[i][1] } ,
                    { "N_Y" , axes[i][2] } ,
                    { "N_Z" , axes[i][3] }
                });
            }

            // Cross section dict
            Dictionary <string, object> csSection = new Dictionary<string, object> { };
            // Section keys follow the stored type; a type outside 0 to 2, reachable only through
            // the setter, leaves this dictionary empty.
            if (this.crossSectionType == 2)
            {
                csSection.Add("HEIGHT", this.height);
                csSection.Add("WIDTH", this.width);
            }
            else if (this.crossSectionType == 1)
            {
                csSection.Add("DIAMETER", this.diameter);
            }
            else if (this.crossSectionType == 0)
            {
                csSection.Add("AREA", this.area);
                csSection.Add("IY", this.iy);
                csSection.Add("IZ", this.iz);
                csSection.Add("IT", this.it);
            }

            Dictionary<string, object> carat_prop = new Dictionary<string, object>
            {
                { "ID" , propertyID },
                { "NAME" , "MEMBRANE_NURBS" },
                { "MATERIAL" , this.materialID },
                { "CROSS_SECTION" , csSection },
                { "INT_TYPE_BEAM_3D_NURBS_KLRod" , "FULL" }
            };
            return carat_prop;
        }
        // useful functions
        public override bool isTheSame(Property comparison)
        {
            try
            {
                // as yields null for any other property type, so the first member access below
                // throws and the catch returns false.
                PropertyBeam comp = comparison as PropertyBeam;
                // Doubles use exact equality, so values differing only by rounding count as
                // different. Axis counts are checked here so the loop can index both lists.
                if (comp.materialID == this.materialID &&                    
                    comp.crossSectionType == this.crossSectionType &&
                    comp.diameter == this.diameter && comp.height == this.height && comp.width == this.width &&
                    comp.area == this.area && comp.iy == this.iy && comp.iz == this.iz && comp.it == this.it &&
                    comp.axes.Count == this.axes.Count && comp.massParameters[0] == this.massParameters[0] && comp.massParameters[1] == this.massParameters[1] &&
                    comp.isPreStressLoad == this.isPreStressLoad && comp.prestressAuto1 == this.prestressAuto1 && comp.prestressAuto2 == this.prestressAuto2 && comp.prestressAutoTor == this.prestressAutoTor &&
                    comp.prestress == this.prestress && comp.prestressBend1 == this.prestressBend1 && comp.prestressBend2 == this.prestressBend2 && comp.prestressTor == this.prestressTor)
                {
                    // Same-length axis lists are then compared on their first four values, in
                    // order.
                    for (int i = 0; i < comp.axes.Count; i++)
                    {
                        if (comp.axes[i][0] != this.axes[i][0] || comp.axes[i][1] != this.axes[i][1] || comp.axes[i][2] != this.axes[i][2] || comp.axes[i][3] != this.axes[i][3])
                        { return false; }
                    }
                    return true;
                }
                else
                { return false; }
            }
            catch (Exception ex) 
            { 
                // A wrong type, a null axis list or a short array all land here and end in false
                // after this warning.
                Rhino.RhinoApp.WriteLine("WARNING: Not the same element type! Error from class PropertyBeam"); 
            }
            return false;
        }
    }
}
