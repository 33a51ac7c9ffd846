/*
 * Base for a sliding coupling that ties a point to up to two design elements (De1ID, De2ID), each
 * at its own curve parameter (u, u2). The constructor registers a sliding property with the
 * plug-in and keeps its id. The text methods here return empty results, and subclasses such as
 * BRepElementVertexSlidingPtCrv override them to produce the coupling lines.
 */
using System.Collections.Generic;
using Rhino;

namespace TeDaSharp.Elements
{
    public class BRepElementVertexSliding : BRepElementVertex
    {
        /// <summary>
        /// -1 is the "absent" marker for the second parameter and the second element. Subclasses
        /// check De2ID against -1 to decide whether to write a second coupling.
        /// </summary>
        private double _u2 = -1, _v2 = -1;
        private int _de1ID = -1;
        private int _de2ID = -1;
        /// <summary>
        /// When set, these flags add a DISP_X support on the coupling for that side. In the
        /// point-curve subclass, that support is fixed along the curve parameter.
        /// </summary>
        private bool _fixedPara1 = false;
        private bool _fixedPara2 = false;
        private Rhino.Geometry.Curve _crv1;
        private Rhino.Geometry.Curve _crv2;

        #region properties
        public double u2
        {
            get { return _u2; }
            set { _u2 = value; }
        }

        public double v2
        {
            get { return _v2; }
            set { _v2 = value; }
        }

        public int De1ID
        {
            get { return _de1ID; }
            set { _de1ID = value; }
        }

        public int De2ID
        {
            get { return _de2ID; }
            set { _de2ID = value; }
        }

        public bool FixedPara1
        {
            get { return _fixedPara1; }
            set { _fixedPara1 = value; }
        }

        public bool FixedPara2
        {
            get { return _fixedPara2; }
            set { _fixedPara2 = value; }
        }

        public Rhino.Geometry.Curve Crv1
        {
            get { return _crv1; }
            set { _crv1 = value; }
        }

        public Rhino.Geometry.Curve Crv2
        {
            get { return _crv2; }
            set { _crv2 = value; }
        }
        #endregion

        public BRepElementVertexSliding() : base()
        {

        }

        /// <summary>
        /// v and v2 are forced to 0, so only the curve parameters u and u2 locate the point. With
        /// the defaults, the coupling is one-sided.
        /// </summary>
        public BRepElementVertexSliding(double _u1, int de1id, bool fixed1, double _u2 = -1,int de2id = -1, bool fixed2 = false) : base()
        {
            this.u = _u1;
            this.v = 0;

            this.u2 = _u2;
            this.v2 = 0;

            this.De1ID = de1id;
            this.De2ID = de2id;
            this.FixedPara1 = fixed1;
            this.FixedPara2 = fixed2;

            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new ElementProperties.PropertyVertexSliding(0));
        }

        /// <summary>
        /// elementIndex is written twice: as the element's own id and as the last field.
        /// </summary>
        public string getCaratDesignElement(int elementIndex, int partIndex = 1, int ref_elementIndex = 0)
        {
            return "  DE-EL   " + elementIndex + "   " + partIndex + "   " + this.propertyID + "   " + elementIndex;
        }

        /// <summary>
        /// The base version writes nothing and leaves both ref counters untouched, so callers
        /// consume no ids for it.
        /// </summary>
        public virtual List<List<string>> getSlidingElementText(ref int BrepEl_ID, int PatchID, ref int counterSUPPORTS)
        {
            return new List<List<string>>();
        }

        /// <summary>
        /// Returns an empty string here. Subclasses can override it to emit a connecting element
        /// line for the given ID.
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
}
