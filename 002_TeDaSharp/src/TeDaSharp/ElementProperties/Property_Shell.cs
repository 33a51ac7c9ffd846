/*
 * Each shell property holds a material id and a thickness and writes them as a SHELL_KL_NURBS
 * EL-PROP with full integration, either as text lines or as a JSON dictionary. isTheSame lets
 * TeDaSharpPlugIn.AddProperty give an equal shell the id it has already assigned.
 */
using System.Collections.Generic;
using System.Globalization;

namespace TeDaSharp.ElementProperties
{
    // Kirchhoff-Love shell property
    class PropertyShell : Property
    {
        int mid;
        double sTh;

        /// <summary>
        /// material ID
        /// </summary>
        public int materialID { get { return mid; } set { mid = value; } }

        /// <summary>
        /// thickness of the shell
        /// </summary>
        public double shellThickness { get { return sTh; } set { sTh = value; } }

        public PropertyShell() : base() { }

        /// <summary>
        /// When the thickness is left out it is 1.0, so a shell built with only an id and a
        /// material id is written with THICKNESS= 1.
        /// </summary>
        public PropertyShell(int id, int _mid, double _sThickness = 1.0) : base(id, false)
        {
            materialID = _mid;
            shellThickness = _sThickness;
        }

        // CARAT
        public override List<string> getCaratProperty(int _opt = 0)
        {
            // The invariant culture keeps the decimal point independent of the machine's locale: a
            // thickness of 0.5 is written as 0.5 and never as 0,5.
            return new List<string>
            {
                "!===================================================================",
                "EL-PROP " + propertyID + " : SHELL_KL_NURBS",
                "  MAT= EL-MAT " + materialID,
                "  THICKNESS= " + shellThickness.ToString(CultureInfo.InvariantCulture),
                "  INT_TYPE_SHELL_KL_NURBS = FULL"
            };
        }

        public override Dictionary<string, object> getCaratPropertyJSON()
        {
            return new Dictionary<string, object>
            {
                { "ID", propertyID },
                { "NAME", "SHELL_KL_NURBS" },
                { "MATERIAL", materialID },
                { "THICKNESS", shellThickness },
                { "INT_TYPE_SHELL_KL_NURBS", "FULL" }
            };
        }

        public override bool isTheSame(Property comparison)
        {
            PropertyShell p1 = comparison as PropertyShell;
            // propertyID is not compared, so a new, unregistered shell can match a registered one.
            // The doubles are compared exactly, so thicknesses that differ only by rounding get
            // separate EL-PROP entries.
            return p1 != null && p1.materialID == materialID && p1.shellThickness == shellThickness;
        }
    }
}
