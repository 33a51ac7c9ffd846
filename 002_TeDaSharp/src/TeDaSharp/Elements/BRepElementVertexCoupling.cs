/*
 * Models coupling points that join two structural elements, surfaces (Breps) or curves, at
 * parameter locations. Each one registers a PropertyVertexCoupling with the plug-in and can be
 * written as a DE-BREP-EL text line or as JSON dictionaries. The base class keeps the displacement
 * and rotation flags and an optional three-component axis, and declares four output methods that
 * return empty results unless overridden. The Brep-Brep and Brep-curve subclasses override only
 * the text line. The curve-curve subclass also builds a geometry/embedded dictionary that both its
 * CARAT and Kratos JSON methods reuse. No constructor sets the coupling IDs or parameter domains,
 * so callers must assign them before any output.
 */
using System.Collections.Generic;

using Rhino.Geometry;

using TeDaSharp;
using TeDaSharp.ElementProperties;

namespace TeDaSharp.Elements
{
    public class BRepElementVertexCoupling : BRepElementVertex
    {
        private bool _disp;
        private bool _rot;

        /// <summary>
        /// An optional direction whose components are read as Axis[0], Axis[1] and Axis[2] when the
        /// property is registered; null means the property gets 0.0 for all three.
        /// </summary>
        private double[] _Axis;

        public bool disp { get { return _disp; } set { _disp = value; } }

        public bool rot { get { return _rot; } set { _rot = value; } }

        public double[] Axis { get { return _Axis; } set { _Axis = value; } }

        public BRepElementVertexCoupling() : base() { }

        /// <summary>
        /// The property is registered after u, v and the flags are set because those values are
        /// passed into PropertyVertexCoupling. An axis with fewer than three entries throws
        /// IndexOutOfRangeException here.
        /// </summary>
        public BRepElementVertexCoupling(double u, double v, bool disp, bool rot, double[] axis = null)
        {
            this.u = u;
            this.v = v;
            this.disp = disp;
            this.rot = rot;
            Axis = axis;
            if (Axis == null)
                this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyVertexCoupling(0, this.u, this.v, this.disp, this.rot, 0.0, 0.0, 0.0));
            else
                this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyVertexCoupling(0, this.u, this.v, this.disp, this.rot, Axis[0], Axis[1], Axis[2]));
        }

        /// <summary>
        /// These defaults produce nothing; subclasses override the forms they support.
        /// </summary>
        public virtual string getCouplingElementText(int ID)
        {
            return "";
        }

        public virtual Dictionary<string, object> getCouplingGeometryTextJSON(int ID)
        {
            return new Dictionary<string, object>();
        }

        public virtual Dictionary<string, object> getCaratCouplingElementTextJSON(int ID)
        {
            return new Dictionary<string, object>();
        }

        public virtual Dictionary<string, object> getKratosCouplingElementTextJSON(int ID)
        {
            return new Dictionary<string, object>();
        }
    }

    public class BRepElementVertexCouplingBrepBrep : BRepElementVertexCoupling
    {
        private int[] _couplingIDs;
        private double[] _couplingDomainBrep1;
        private double[] _couplingDomainBrep2;

        public int[] couplingIDs { get { return _couplingIDs; } set { _couplingIDs = value; } }

        public double[] couplingDomainBrep1 { get { return _couplingDomainBrep1; } set { _couplingDomainBrep1 = value; } }

        public double[] couplingDomainBrep2 { get { return _couplingDomainBrep2; } set { _couplingDomainBrep2 = value; } }

        public BRepElementVertexCouplingBrepBrep() : base() { }

        /// <summary>
        /// This runs the empty parameterless base constructor, so only this AddProperty call
        /// registers a property. Because u and v have not been set yet, the property receives their
        /// default 0.0 and a zero axis.
        /// </summary>
        public BRepElementVertexCouplingBrepBrep(bool disp, bool rot)
        {
            this.disp = disp;
            this.rot = rot;
            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyVertexCoupling(0, this.u, this.v, this.disp, this.rot, 0.0, 0.0, 0.0));
        }

        /// <summary>
        /// The tolerance comes from CouplingTolerance unless that holds the -1 sentinel, in which
        /// case the active Rhino document's absolute tolerance is used; either way it is multiplied
        /// by 10. For example, a document tolerance of 0.001 with CouplingTolerance -1 gives
        /// TOL=0.01. couplingIDs and both domain arrays must be assigned first, each with at least
        /// two entries.
        /// </summary>
        public override string getCouplingElementText(int ID)
        {
            double tol = Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            if (TeDaSharpPlugIn.Instance.CouplingTolerance != -1)
                tol = TeDaSharpPlugIn.Instance.CouplingTolerance;
            tol *= 10;

            return "  DE-BREP-EL   " + ID + "   " + 1 + "   "  + propertyID + "   DE-EL " + couplingIDs[0] + " DE-EL " + couplingIDs[1] + " TOL=" + tol + " " + "[" + couplingDomainBrep1[0] + " " + couplingDomainBrep1[1] + "][" + couplingDomainBrep2[0] + " " + couplingDomainBrep2[1] + "] !Coupling-1D: BRep|Brep";
        }
    }

    public class BRepElementVertexCouplingBrepCrv : BRepElementVertexCoupling
    {
        private int[] _couplingIDs;
        private double[] _couplingDomainBrep;
        private double _couplingDomainCrv;

        public int[] couplingIDs { get { return _couplingIDs; } set { _couplingIDs = value; } }

        public double[] couplingDomainBrep { get { return _couplingDomainBrep; } set { _couplingDomainBrep = value; } }

        public double couplingDomainCrv { get { return _couplingDomainCrv; } set { _couplingDomainCrv = value; } }

        public BRepElementVertexCouplingBrepCrv() : base() { }

        public BRepElementVertexCouplingBrepCrv(bool disp, bool rot)
        {
            this.disp = disp;
            this.rot = rot;
            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyVertexCoupling(0, this.u, this.v, this.disp, this.rot, 0.0, 0.0, 0.0));
        }

        /// <summary>
        /// Uses the same tolerance rule as the Brep-Brep case; the curve side is a single bracketed
        /// parameter after the Brep's [u v] pair.
        /// </summary>
        public override string getCouplingElementText(int ID)
        {
            double tol = Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            if (TeDaSharpPlugIn.Instance.CouplingTolerance != -1)
                tol = TeDaSharpPlugIn.Instance.CouplingTolerance;
            tol *= 10;

            return "  DE-BREP-EL   " + ID + "   " + 1 + "   " + propertyID + "   DE-EL " + couplingIDs[0] + " DE-EL " + couplingIDs[1] + " TOL=" + tol + " " + "[" + couplingDomainBrep[0] + " " + couplingDomainBrep[1] + "][" + couplingDomainCrv + "] !Coupling-1D: BRep|Crv";
        }
    }

    public class BRepElementVertexCouplingCrvCrv : BRepElementVertexCoupling
    {
        private int[] _couplingIDs;
        private Curve _Crv1;
        private Curve _Crv2;
        private double _couplingDomainCrv1;
        private double _couplingDomainCrv2;

        public int[] couplingIDs { get { return _couplingIDs; } set { _couplingIDs = value; } }

        public Curve Crv1 { get { return _Crv1; } set { _Crv1 = value; } }

        public Curve Crv2 { get { return _Crv2; } set { _Crv2 = value; } }

        public double couplingDomainCrv1 { get { return _couplingDomainCrv1; } set { _couplingDomainCrv1 = value; } }

        public double couplingDomainCrv2 { get { return _couplingDomainCrv2; } set { _couplingDomainCrv2 = value; } }

        public BRepElementVertexCouplingCrvCrv() : base() { }

        /// <summary>
        /// Unlike the other two subclass constructors, this one accepts an axis and passes its
        /// three components into the property, or zeros when no axis is given.
        /// </summary>
        public BRepElementVertexCouplingCrvCrv(bool disp, bool rot, double[] axis = null)
        {
            this.disp = disp;
            this.rot = rot;
            Axis = axis;
            if (Axis == null)
                this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyVertexCoupling(0, this.u, this.v, this.disp, this.rot, 0.0, 0.0, 0.0));
            else
                this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyVertexCoupling(0, this.u, this.v, this.disp, this.rot, Axis[0], Axis[1], Axis[2]));
        }

        public override string getCouplingElementText(int ID)
        {
            double tol = Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            if (TeDaSharpPlugIn.Instance.CouplingTolerance != -1)
                tol = TeDaSharpPlugIn.Instance.CouplingTolerance;
            tol *= 10;

            return "  DE-BREP-EL   " + ID + "   " + 1 + "   " + propertyID + "   DE-EL " + couplingIDs[0] + " DE-EL " + couplingIDs[1] + " TOL=" + tol + " " + "[" + couplingDomainCrv1 + "][" + couplingDomainCrv2 + "] !Coupling-1D: Crv|Crv";
        }

        /// <summary>
        /// The brep_id argument serves as this coupling's own ID under Geometry and as trim_index
        /// in both Embedded entries. Each Embedded point pads its curve parameter to three
        /// coordinates with zeros. couplingIDs must hold two entries before this is called.
        /// </summary>
        public override Dictionary<string, object> getCouplingGeometryTextJSON(int brep_id)
        {
            Dictionary<string, object> geom_dict = new Dictionary<string, object>() {
                    { "brep_id", brep_id },
                    { "3d_point", brep_id },
                    { "topology", new List<Dictionary<string, object>>() { 
                        new Dictionary<string, object>() { 
                            { "brep_id", couplingIDs[0] },
                            { "trim_index", couplingIDs[0] }
                        },
                        new Dictionary<string, object> () { 
                            { "brep_id", couplingIDs[1] },
                            { "trim_index", couplingIDs[1] }
                        }
                    }}
                };

            List<Dictionary<string, object>> geom_embedded = new List<Dictionary<string, object>>();
            geom_embedded.Add(new Dictionary<string, object>()
                {
                    { "brep_id", couplingIDs[0] },
                    { "trim_index", brep_id },
                    { "point", new List<double> () { couplingDomainCrv1, 0.0, 0.0 } }
                });

            geom_embedded.Add(new Dictionary<string, object>()
                {
                    { "brep_id", couplingIDs[1] },
                    { "trim_index", brep_id },
                    { "point", new List<double> () { couplingDomainCrv2, 0.0, 0.0 } }
                });

            return new Dictionary<string, object>() {
                {  "Geometry", geom_dict },
                {  "Embedded", geom_embedded }
            };
        }

        /// <summary>
        /// Takes Geometry and Embedded from getCouplingGeometryTextJSON(ID) and adds a BRepElements
        /// record with part 1, a fixed TOL of 0.1 and one-element domain lists.
        /// </summary>
        public override Dictionary<string, object> getCaratCouplingElementTextJSON(int ID)
        {
            Dictionary<string, object> geom_dict = getCouplingGeometryTextJSON(ID);

            Dictionary<string, object> geom_element = new Dictionary<string, object>() {
                    { "ID", ID },
                    { "PART", 1 },
                    { "PROP", propertyID },
                    { "DE-EL1", couplingIDs[0] },
                    { "DE-EL2", couplingIDs[1] },
                    { "TOL", 0.1 },
                    { "DOMAIN1", new List<double>() { couplingDomainCrv1 } },
                    { "DOMAIN2", new List<double>() { couplingDomainCrv2 } }
                };

            return new Dictionary<string, object>() {
                    { "Geometry", geom_dict["Geometry"] },
                    { "Embedded", geom_dict["Embedded"] },
                    { "BRepElements", geom_element }
            };
        }

        /// <summary>
        /// Shares Geometry and Embedded with the CARAT form; ProjectParameter is filled with an
        /// empty dictionary.
        /// </summary>
        public override Dictionary<string, object> getKratosCouplingElementTextJSON(int ID)
        {
            Dictionary<string, object> geom_dict = getCouplingGeometryTextJSON(ID);

            Dictionary<string, object> json_dict = new Dictionary<string, object>();

            return new Dictionary<string, object>() {
                { "Geometry", geom_dict["Geometry"] },
                { "Embedded", geom_dict["Embedded"] },
                { "ProjectParameter", json_dict }
            };
        }
    }
}
