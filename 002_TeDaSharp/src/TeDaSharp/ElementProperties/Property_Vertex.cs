/*
 * These four vertex property kinds all write a NURBS_BREP_VERTEX property through the two static
 * helpers on PropertyVertexCoupling. Each kind gives the helpers a BREP_TYPE kind and says whether
 * displacement and rotation are coupled. The helpers read the penalty factor from
 * TeDaSharpPlugIn.Instance each time they run. The factor in force when the input is written is
 * used, and the plug-in instance must exist by then. isTheSame lets TeDaSharpPlugIn.AddProperty
 * reuse the id of an equal property of the same class.
 */
using System.Collections.Generic;
using System.Globalization;

namespace TeDaSharp.ElementProperties
{
    // Vertex (point) brep elements: support, coupling, connecting and sliding points.
    // All are written as NURBS_BREP_VERTEX with a BREP_TYPE and the global penalty factor.
    class PropertyVertexSupport : Property
    {
        bool dx, dy, dz, rot, hasRef;
        public bool dispX { get { return dx; } set { dx = value; } }
        public bool dispY { get { return dy; } set { dy = value; } }
        public bool dispZ { get { return dz; } set { dz = value; } }
        public bool rotation { get { return rot; } set { rot = value; } }
        /// <summary>
        /// support of a structure with reference geometry
        /// </summary>
        public bool has_ref { get { return hasRef; } set { hasRef = value; } }

        public PropertyVertexSupport() : base() { }

        public PropertyVertexSupport(int id, bool dispX, bool dispY, bool dispZ, bool rotation, bool has_ref) : base(id, false)
        {
            this.dispX = dispX;
            this.dispY = dispY;
            this.dispZ = dispZ;
            this.rotation = rotation;
            this.has_ref = has_ref;
        }

        public override List<string> getCaratProperty(int _opt = 0)
        {
            // The text only shows whether any direction is held. dispX alone and all three
            // directions both give BREP_TYPE = SUPPORT_DISP, and has_ref is not written.
            return PropertyVertexCoupling.getCaratVertexProperty(propertyID, "SUPPORT", dispX || dispY || dispZ, rotation);
        }

        public override Dictionary<string, object> getCaratPropertyJSON()
        {
            return PropertyVertexCoupling.getCaratVertexPropertyJSON(propertyID, "SUPPORT", dispX || dispY || dispZ, rotation);
        }

        public override bool isTheSame(Property comparison)
        {
            PropertyVertexSupport p1 = comparison as PropertyVertexSupport;
            // Each flag is compared, has_ref included. Two supports whose output text is the same
            // can still get different ids.
            return p1 != null && p1.dispX == dispX && p1.dispY == dispY && p1.dispZ == dispZ && p1.rotation == rotation && p1.has_ref == has_ref;
        }
    }

    class PropertyVertexCoupling : Property
    {
        double pu, pv;
        bool disp, rot;
        /// <summary>
        /// Coupling axis as {x, y, z}, taken from the three separate constructor arguments.
        /// </summary>
        double[] axis;

        public PropertyVertexCoupling() : base() { }

        public PropertyVertexCoupling(int id, double u, double v, bool disp, bool rot, double axisX, double axisY, double axisZ) : base(id, false)
        {
            this.pu = u;
            this.pv = v;
            this.disp = disp;
            this.rot = rot;
            this.axis = new double[] { axisX, axisY, axisZ };
        }

        public override List<string> getCaratProperty(int _opt = 0)
        {
            List<string> pp = getCaratVertexProperty(propertyID, "COUPLING", disp, rot);
            // The AXIS line is added only when at least one component is non-zero. In the JSON
            // form, AXIS is always added, even as {0, 0, 0}.
            if (axis[0] != 0.0 || axis[1] != 0.0 || axis[2] != 0.0)
                pp.Add("  AXIS_X= " + axis[0] + "     AXIS_Y= " + axis[1] + "    AXIS_Z= " + axis[2]);
            return pp;
        }

        public override Dictionary<string, object> getCaratPropertyJSON()
        {
            Dictionary<string, object> r = getCaratVertexPropertyJSON(propertyID, "COUPLING", disp, rot);
            r.Add("AXIS", axis);
            return r;
        }

        public override bool isTheSame(Property comparison)
        {
            PropertyVertexCoupling p1 = comparison as PropertyVertexCoupling;
            return p1 != null && p1.pu == pu && p1.pv == pv && p1.disp == disp && p1.rot == rot && p1.axis[0] == axis[0] && p1.axis[1] == axis[1] && p1.axis[2] == axis[2];
        }

        // text shared by the vertex properties: BREP_TYPE = <kind>[_DISP][_ROT] with the penalty factors of the coupled dofs
        internal static List<string> getCaratVertexProperty(int id, string kind, bool disp, bool rot)
        {
            // Example: kind COUPLING with disp true and rot false gives BREP_TYPE = COUPLING_DISP
            // followed by one BL_FACTOR_DISP line. With both flags false the kind stands alone and
            // no factor line follows.
            List<string> pp = new List<string> { "!==================================================================",
                "EL-PROP " + id + " : NURBS_BREP_VERTEX",
                "  BREP_TYPE = " + kind + (disp ? "_DISP" : "") + (rot ? "_ROT" : "") };
            // The same global factor is used for displacement and rotation. The default 1.0e7 in
            // format 0.00E00 is written as 1.00E07.
            if (disp)
                pp.Add("  BL_FACTOR_DISP = " + TeDaSharpPlugIn.Instance.GlobPenaltyFactor.ToString("0.00E00", CultureInfo.InvariantCulture));
            if (rot)
                pp.Add("  BL_FACTOR_ROT = " + TeDaSharpPlugIn.Instance.GlobPenaltyFactor.ToString("0.00E00", CultureInfo.InvariantCulture));
            return pp;
        }

        internal static Dictionary<string, object> getCaratVertexPropertyJSON(int id, string kind, bool disp, bool rot)
        {
            // The JSON form carries the penalty factors as plain doubles, not as formatted text.
            Dictionary<string, object> r = new Dictionary<string, object> { { "ID", id }, { "NAME", "NURBS_BREP_VERTEX" }, { "BREP_TYPE", kind + (disp ? "_DISP" : "") + (rot ? "_ROT" : "") } };
            if (disp)
                r.Add("BL_FACTOR_DISP", TeDaSharpPlugIn.Instance.GlobPenaltyFactor);
            if (rot)
                r.Add("BL_FACTOR_ROT", TeDaSharpPlugIn.Instance.GlobPenaltyFactor);
            return r;
        }
    }

    class PropertyVertexConnecting : Property
    {
        bool disp, rot;

        public PropertyVertexConnecting() : base() { }

        public PropertyVertexConnecting(int id, bool disp, bool rot) : base(id, false)
        {
            this.disp = disp;
            this.rot = rot;
        }

        public override List<string> getCaratProperty(int _opt = 0)
        {
            return PropertyVertexCoupling.getCaratVertexProperty(propertyID, "CONNECTING", disp, rot);
        }

        public override Dictionary<string, object> getCaratPropertyJSON()
        {
            return PropertyVertexCoupling.getCaratVertexPropertyJSON(propertyID, "CONNECTING", disp, rot);
        }

        public override bool isTheSame(Property comparison)
        {
            PropertyVertexConnecting p1 = comparison as PropertyVertexConnecting;
            return p1 != null && p1.disp == disp && p1.rot == rot;
        }
    }

    class PropertyVertexSliding : Property
    {
        public PropertyVertexSliding() : base() { }

        public PropertyVertexSliding(int id) : base(id, false) { }

        public override List<string> getCaratProperty(int _opt = 0)
        {
            // A sliding vertex always couples displacement only, so it is written as SLIDING_DISP
            // with one BL_FACTOR_DISP line.
            return PropertyVertexCoupling.getCaratVertexProperty(propertyID, "SLIDING", true, false);
        }

        public override Dictionary<string, object> getCaratPropertyJSON()
        {
            return PropertyVertexCoupling.getCaratVertexPropertyJSON(propertyID, "SLIDING", true, false);
        }

        public override bool isTheSame(Property comparison)
        {
            // A sliding property has no data, so every sliding vertex matches the first one
            // registered and they all share one EL-PROP id.
            return comparison is PropertyVertexSliding;
        }
    }
}
