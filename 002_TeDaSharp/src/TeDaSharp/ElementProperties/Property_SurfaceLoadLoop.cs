/*
 * Describes the element property of a load applied on a loop inside a surface. The constructor
 * splits the given force vector into a unit direction and a magnitude. The CARAT text and JSON
 * output contain only the property id and fixed loop settings. isTheSame treats two properties as
 * equal when every force field and the load type match exactly.
 */
using System;
using System.Collections.Generic;

namespace TeDaSharp.ElementProperties
{
    // property of a load on a loop inside a surface (LOOP_PAR brep element)
    class PropertySurfaceLoadLoop : Property
    {
        double fx, fy, fz, magn;
        string ltype;
        public double force_x { get { return fx; } set { fx = value; } }
        public double force_y { get { return fy; } set { fy = value; } }
        public double force_z { get { return fz; } set { fz = value; } }
        public double magnitude { get { return magn; } set { magn = value; } }
        public string loadType { get { return ltype; } set { ltype = value; } }

        public PropertySurfaceLoadLoop() : base() { }

        public PropertySurfaceLoadLoop(int id, double fx0 = 0.0, double fy0 = 0.0, double fz0 = 0.0, double magn0 = 1.0, string ltype0 = "") : base(id, false)
        {
            // A non-zero force gives its own length; for example, (3,0,4) gives magnitude 5 and
            // direction (0.6,0,0.8). A zero force keeps magn0 (default 1.0) as the magnitude, and
            // the components become 0.
            magnitude = (fx0 == 0.0 && fy0 == 0.0 && fz0 == 0.0) ? magn0 : Math.Sqrt(fx0 * fx0 + fy0 * fy0 + fz0 * fz0);
            loadType = ltype0;
            force_x = fx0 / magnitude;
            force_y = fy0 / magnitude;
            force_z = fz0 / magnitude;
        }

        // CARAT
        public override List<string> getCaratProperty(int _opt = 0)
        {
            // The force direction, magnitude and load type do not appear in this block, only the
            // property id.
            return new List<string>
            {
                "!==================================================================",
                "EL-PROP " + propertyID + " : NURBS_BREP_LOOP",
                "  BREP_TYPE = LOAD",
                "  INT_TYPE_NURBS_BREP_LOOP = FULL"
            };
        }

        public override Dictionary<string, object> getCaratPropertyJSON()
        {
            return new Dictionary<string, object>
            {
                { "ID", propertyID },
                { "NAME", "NURBS_BREP_LOOP" },
                { "BREP_TYPE", "LOAD" },
                { "INT_TYPE_NURBS_BREP_LOOP", "FULL" }
            };
        }

        public override bool isTheSame(Property comparison)
        {
            PropertySurfaceLoadLoop p1 = comparison as PropertySurfaceLoadLoop;
            // The comparison uses exact double equality. A comparison of another type casts to
            // null and yields false.
            return p1 != null && p1.force_x == force_x && p1.force_y == force_y && p1.force_z == force_z && p1.magnitude == magnitude && p1.loadType == loadType;
        }
    }
}
