/*
 * Models connection points that tie two structural elements together at parameter locations on
 * surfaces (Breps) or curves, and writes each point as a DE-BREP-EL text line or a JSON
 * dictionary. The base class keeps the shared state: a second parameter pair u2/v2, displacement
 * and rotation flags, the two connected element IDs, and master/slave IDs. Its three subclasses
 * add the parameter domains for the Brep-Brep, Brep-curve and curve-curve cases. Every
 * parameterized constructor registers a PropertyVertexConnecting with the plug-in instance and
 * keeps the returned ID as propertyID. Callers must fill connectingIDs with element indices before
 * output: while either entry is still -1, the text methods return an empty string and the JSON
 * methods return an empty dictionary.
 */
using System.Collections.Generic;

using Rhino.Geometry;

using TeDaSharp;
using TeDaSharp.ElementProperties;

namespace TeDaSharp.Elements
{
    /// <summary>
    /// Defines a connecting point between two shapes (Crv or BRep).
    /// </summary>
    public class BRepElementVertexConnecting : BRepElementVertex
    {
        private double _u2;
        private double _v2;
        /// <summary>
        /// These values are passed into PropertyVertexConnecting when the property is registered,
        /// so changing disp or rot afterwards does not change what that property received.
        /// </summary>
        private bool _disp;
        private bool _rot;
        /// <summary>
        /// Holds two entries, where -1 means not yet assigned. The parameterized constructors start
        /// it at {-1, -1}, and every output method stays empty until both entries are set.
        /// </summary>
        private int[] _connectingIDs;
        /// <summary>
        /// Both master_id and slave_id default to -1 when a constructor is called without them.
        /// </summary>
        private int _master_id;
        private int _slave_id;

        /// <summary>
        /// UV connecting thi brep element.
        /// </summary>
        public double u2 { get { return _u2; } set { _u2 = value; } }

        /// <summary>
        /// UV connecting thi brep element.
        /// </summary>
        public double v2 { get { return _v2; } set { _v2 = value; } }

        public bool disp { get { return _disp; } set { _disp = value; } }

        public bool rot { get { return _rot; } set { _rot = value; } }

        /// <summary>
        /// The indices of the two structural elements joined by the connecting element.
        /// </summary>
        public int[] connectingIDs { get { return _connectingIDs; } set { _connectingIDs = value; } }

        /// <summary>
        /// The structural element assigned to be the master element in the connection.
        /// </summary>
        public int master_id { get { return _master_id; } set { _master_id = value; } }

        /// <summary>
        /// The structural element assigned to be the slave element in the connection.
        /// </summary>
        public int slave_id { get { return _slave_id; } set { _slave_id = value; } }

        public BRepElementVertexConnecting() : base() { }        

        /// <summary>
        /// This is the curve-style constructor: each side has a single parameter, so v and v2 are
        /// fixed at 0.0. The property is registered last so that it receives the final disp and rot
        /// values.
        /// </summary>
        public BRepElementVertexConnecting(double _u1, double _u2, bool _disp, bool _rot, int master_id = -1, int slave_id = -1) : base()
        {
            this.u = _u1;
            this.v = 0.0;
            this.u2 = _u2;
            this.v2 = 0.0;
            this.disp = _disp;
            this.rot = _rot;
            this.master_id = master_id;
            this.slave_id = slave_id;
            this.connectingIDs = new int[] { -1, -1 };

            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyVertexConnecting(0, this.disp, this.rot));
        }

        /// <summary>
        /// The base versions produce nothing; each subclass below overrides both output methods
        /// with its own domain layout.
        /// </summary>
        public virtual string getConnectingElementText(int ID)
        {
            return "";
        }

        public virtual Dictionary<string, object> getConnectingElementTextJSON(int ID)
        {
            return new Dictionary<string, object>();
        }
    }

    /// <summary>
    /// Defines a connecting point between two Brep shapes.
    /// </summary>
    public class BRepElementVertexConnectingBrepBrep : BRepElementVertexConnecting
    {
        private double[] _connectingDomainBrep1;
        private double[] _connectingDomainBrep2;

        /// <summary>
        /// The surface parameters of the vertex on the first Brep.
        /// </summary>
        public double[] connectingDomainBrep1 { get { return _connectingDomainBrep1; } set { _connectingDomainBrep1 = value; } }

        /// <summary>
        /// The surface parameters of the vertex on the second Brep.
        /// </summary>
        public double[] connectingDomainBrep2 { get { return _connectingDomainBrep2; } set { _connectingDomainBrep2 = value; } }

        public BRepElementVertexConnectingBrepBrep() : base() { }

        /// <summary>
        /// This constructor implicitly runs the parameterless base constructor, so only its own
        /// AddProperty call executes; chaining to the parameterized base constructor would register
        /// a second property. The parameters are stored twice, as u/v/u2/v2 and as the two domain
        /// arrays, and the output methods read the arrays.
        /// </summary>
        public BRepElementVertexConnectingBrepBrep(double u1, double v1, double u2, double v2, bool disp, bool rot, int master_id = -1, int slave_id = -1)
        {
            this.disp = disp;
            this.rot = rot;
            this.u = u1;
            this.v = v1;
            this.u2 = u2;
            this.v2 = v2;
            this.master_id = master_id;
            this.slave_id = slave_id;
            this.connectingIDs = new int[] { -1, -1 };

            this.connectingDomainBrep1 = new double[] { u1, v1 };
            this.connectingDomainBrep2 = new double[] { u2, v2 };

            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyVertexConnecting(0, this.disp, this.rot));
        }

        /// <summary>
        /// Writes part 1 and a fixed TOL=0.1, then both (u v) pairs in brackets. For example, with
        /// ID 7, propertyID 4 and connectingIDs {2, 5}, the line begins "  DE-BREP-EL   7   1   4
        /// DE-EL 2 DE-EL 5 TOL=0.1" and ends with the Brep|Brep marker.
        /// </summary>
        public override string getConnectingElementText(int ID)
        {
            string text = "";
            if (connectingIDs[0] != -1 && connectingIDs[1] != -1)
                text = "  DE-BREP-EL   " + ID + "   " + 1 + "   " + propertyID + "   DE-EL " + connectingIDs[0] + " DE-EL " + connectingIDs[1] + " TOL=0.1 [" + connectingDomainBrep1[0] + " " + connectingDomainBrep1[1] + "][" + connectingDomainBrep2[0] + " " + connectingDomainBrep2[1] + "] !Connecting-1D: Brep|Brep";
            return text;
        }

        /// <summary>
        /// Key/value counterpart of the text line, except that PART is filled with ID rather than
        /// 1; each domain becomes a two-element list [u, v].
        /// </summary>
        public override Dictionary<string, object> getConnectingElementTextJSON(int ID)
        {
            Dictionary<string, object> _list = new Dictionary<string, object>();
            if (connectingIDs[0] != -1 && connectingIDs[1] != -1)
            {
                _list.Add("ID", ID);
                _list.Add("PART", ID);
                _list.Add("PROP", propertyID);
                _list.Add("DE-EL1", connectingIDs[0]);
                _list.Add("DE-EL2", connectingIDs[1]);
                _list.Add("TOL", 0.1);
                _list.Add("DOMAIN1", new List<double>() { connectingDomainBrep1[0], connectingDomainBrep1[1] });
                _list.Add("DOMAIN2", new List<double>() { connectingDomainBrep2[0], connectingDomainBrep2[1] });
            }
            return _list;
        }
    }

    /// <summary>
    /// Defines a connecting point between a Brep shape and a Crv.
    /// </summary>
    public class BRepElementVertexConnectingBrepCrv : BRepElementVertexConnecting
    {
        private double[] _connectingDomainBrep1;
        private double _connectingDomainCrv2;

        /// <summary>
        /// The surface parameters of the vertex on the Brep.
        /// </summary>
        public double[] connectingDomainBrep1 { get { return _connectingDomainBrep1; } set { _connectingDomainBrep1 = value; } }

        /// <summary>
        /// The curve parameter of the vertex on the Curve.
        /// </summary>
        public double connectingDomainCrv2 { get { return _connectingDomainCrv2; } set { _connectingDomainCrv2 = value; } }

        public BRepElementVertexConnectingBrepCrv() : base() { }

        /// <summary>
        /// v2 is left at its default 0.0 because the curve side has only one parameter;
        /// connectingDomainCrv2 repeats u2 and is the value the output methods read.
        /// </summary>
        public BRepElementVertexConnectingBrepCrv(double u1, double v1, double u2, bool disp, bool rot, int master_id = -1, int slave_id = -1)
        {
            this.disp = disp;
            this.rot = rot;
            this.u = u1;
            this.v = v1;
            this.u2 = u2;
            this.master_id = master_id;
            this.slave_id = slave_id;
            this.connectingIDs = new int[] { -1, -1 };

            this.connectingDomainBrep1 = new double[] { u1, v1 };
            this.connectingDomainCrv2 = u2;

            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyVertexConnecting(0, this.disp, this.rot));
        }

        /// <summary>
        /// The curve side appears as a single bracketed parameter after the Brep's [u v] pair.
        /// </summary>
        public override string getConnectingElementText(int ID)
        {
            string text = "";
            if (connectingIDs[0] != -1 && connectingIDs[1] != -1)
                text = "  DE-BREP-EL   " + ID + "   " + 1 + "   " + propertyID + "   DE-EL " + connectingIDs[0] + " DE-EL " + connectingIDs[1] + " TOL=0.1 [" + connectingDomainBrep1[0] + " " + connectingDomainBrep1[1] + "][" + connectingDomainCrv2 + "] !Connecting-1D: Brep|Crv";
            return text;
        }

        /// <summary>
        /// DOMAIN1 keeps the Brep's two parameters, while DOMAIN2 is a one-element list holding the
        /// curve parameter.
        /// </summary>
        public override Dictionary<string, object> getConnectingElementTextJSON(int ID)
        {
            Dictionary<string, object> _list = new Dictionary<string, object>();
            if (connectingIDs[0] != -1 && connectingIDs[1] != -1)
            {
                _list.Add("ID", ID);
                _list.Add("PART", ID);
                _list.Add("PROP", propertyID);
                _list.Add("DE-EL1", connectingIDs[0]);
                _list.Add("DE-EL2", connectingIDs[1]);
                _list.Add("TOL", 0.1);
                _list.Add("DOMAIN1", new List<double>() { connectingDomainBrep1[0], connectingDomainBrep1[1] });
                _list.Add("DOMAIN2", new List<double>() { connectingDomainCrv2 });
            }
            return _list;
        }
    }

    /// <summary>
    /// Defines a connecting point between two curve shapes.
    /// </summary>
    public class BRepElementVertexConnectingCrvCrv : BRepElementVertexConnecting
    {
        private double _connectingDomainCrv1;
        private double _connectingDomainCrv2;

        /// <summary>
        /// The curve parameter of the vertex on the first Curve.
        /// </summary>
        public double connectingDomainCrv1 { get { return _connectingDomainCrv1; } set { _connectingDomainCrv1 = value; } }

        /// <summary>
        /// The curve parameter of the vertex on the second Curve.
        /// </summary>
        public double connectingDomainCrv2 { get { return _connectingDomainCrv2; } set { _connectingDomainCrv2 = value; } }

        public BRepElementVertexConnectingCrvCrv() : base() { }

        /// <summary>
        /// v and v2 stay at their default 0.0; the two curve parameters are copied into
        /// connectingDomainCrv1 and connectingDomainCrv2, which the output methods use.
        /// </summary>
        public BRepElementVertexConnectingCrvCrv(double u1, double u2, bool disp, bool rot, int master_id = -1, int slave_id = -1)
        {
            this.disp = disp;
            this.rot = rot;
            this.u = u1;
            this.u2 = u2;
            this.master_id = master_id;
            this.slave_id = slave_id;
            this.connectingIDs = new int[] { -1, -1 };

            this.connectingDomainCrv1 = u1;
            this.connectingDomainCrv2 = u2;

            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyVertexConnecting(0, this.disp, this.rot));
        }

        /// <summary>
        /// Both sides are single parameters, so the fixed tolerance is followed by [u1][u2].
        /// </summary>
        public override string getConnectingElementText(int ID)
        {
            string text = "";
            if (connectingIDs[0] != -1 && connectingIDs[1] != -1)
                text = "  DE-BREP-EL   " + ID + "   " + 1 + "   " + propertyID + "   DE-EL " + connectingIDs[0] + " DE-EL " + connectingIDs[1] + " TOL=0.1 [" + connectingDomainCrv1 + "][" + connectingDomainCrv2 + "] !Connecting-1D: Crv|Crv";
            return text;
        }

        /// <summary>
        /// Both domains become one-element lists, and the result stays empty until both
        /// connectingIDs are set.
        /// </summary>
        public override Dictionary<string, object> getConnectingElementTextJSON(int ID)
        {
            Dictionary<string, object> _list = new Dictionary<string, object>();
            if (connectingIDs[0] != -1 && connectingIDs[1] != -1)
            {
                _list.Add("ID", ID);
                _list.Add("PART", ID);
                _list.Add("PROP", propertyID);
                _list.Add("DE-EL1", connectingIDs[0]);
                _list.Add("DE-EL2", connectingIDs[1]);
                _list.Add("TOL", 0.1);
                _list.Add("DOMAIN1", new List<double>() { connectingDomainCrv1 });
                _list.Add("DOMAIN2", new List<double>() { connectingDomainCrv2 });
            }
            return _list;
        }
    }
}
