// Stand-in for RhinoCommon's Brep components: BrepFace (a surface proxy), BrepEdge and BrepTrim (curve proxies),
// BrepLoop and BrepVertex. Each is a view into its Brep's lists; geometry is read from the brep's surfaces and curves.
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    public class BrepFace : Surface
    {
        readonly Brep brep;
        readonly int index, si;
        internal readonly List<int> LI = new List<int>();

        internal BrepFace(Brep brep, int index, int si) { this.brep = brep; this.index = index; this.si = si; }

        internal Brep Brep { get { return brep; } }
        public int FaceIndex { get { return index; } }
        public int SurfaceIndex { get { return si; } }

        public Surface UnderlyingSurface() { return brep.S[si]; }
        public Surface DuplicateSurface() { return UnderlyingSurface().Duplicate() as Surface; }
        /// <summary>
        /// The duplicateMeshes argument is ignored in this stub, whereas RhinoCommon copies the
        /// face's shading meshes as well when it is true.
        /// </summary>
        public Brep DuplicateFace(bool duplicateMeshes) { return Brep.CopyFaces(new[] { this }, -1); }

        /// <summary>True for a face with one outer loop running along its surface's domain borders.</summary>
        public bool IsSurface
        {
            get
            {
                if (LI.Count != 1) return false;
                Interval du = Domain(0), dv = Domain(1);
                double tol = 1e-9 * (1 + du.Length + dv.Length);
                foreach (int ti in brep.L[LI[0]].TI)
                {
                    Curve c = brep.C2[brep.T[ti].CI];
                    if (c.Degree != 1 || c.SpanCount != 1) return false;
                    Point3d a = c.PointAtStart, b = c.PointAtEnd;
                    bool onU = System.Math.Abs(a.X - b.X) <= tol && (System.Math.Abs(a.X - du.T0) <= tol || System.Math.Abs(a.X - du.T1) <= tol);
                    bool onV = System.Math.Abs(a.Y - b.Y) <= tol && (System.Math.Abs(a.Y - dv.T0) <= tol || System.Math.Abs(a.Y - dv.T1) <= tol);
                    if (!onU && !onV) return false;
                }
                return true;
            }
        }

        public override NurbsSurface ToNurbsSurface() { return UnderlyingSurface().ToNurbsSurface(); }
        public override Interval Domain(int direction) { return UnderlyingSurface().Domain(direction); }
        internal override NurbsSurface NurbsForm { get { return UnderlyingSurface().NurbsForm; } }
        public override GeometryBase Duplicate() { return DuplicateSurface(); }
        public override ComponentIndex ComponentIndex() { return new ComponentIndex(ComponentIndexType.BrepFace, index); }
    }

    public class BrepEdge : Curve
    {
        readonly Brep brep;
        readonly int index;
        internal readonly int CI, SVI, EVI;
        internal readonly List<int> TI = new List<int>();

        internal BrepEdge(Brep brep, int index, int ci, int svi, int evi) { this.brep = brep; this.index = index; CI = ci; SVI = svi; EVI = evi; }

        public Brep Brep { get { return brep; } }
        public int EdgeIndex { get { return index; } }
        public Curve EdgeCurve { get { return brep.C3[CI]; } }
        public BrepVertex StartVertex { get { return brep.V[SVI]; } }
        public BrepVertex EndVertex { get { return brep.V[EVI]; } }
        public int TrimCount { get { return TI.Count; } }
        public int[] TrimIndices() { return TI.ToArray(); }
        public int[] AdjacentFaces() { return TI.Select(t => brep.L[brep.T[t].LI].FI).ToArray(); }

        public override NurbsCurve ToNurbsCurve() { return EdgeCurve.ToNurbsCurve(); }
        public override Interval Domain { get { return EdgeCurve.Domain; } }
        internal override NurbsCurve NurbsForm { get { return EdgeCurve.NurbsForm; } }
        public override ComponentIndex ComponentIndex() { return new ComponentIndex(ComponentIndexType.BrepEdge, index); }
    }

    public class BrepTrim : Curve
    {
        readonly Brep brep;
        readonly int index;
        internal readonly int CI, EI, LI;
        internal readonly bool rev;

        internal BrepTrim(Brep brep, int index, int ci, int ei, int li, bool reversed) { this.brep = brep; this.index = index; CI = ci; EI = ei; LI = li; rev = reversed; }

        public Brep Brep { get { return brep; } }
        public int TrimIndex { get { return index; } }
        public int TrimCurveIndex { get { return CI; } }
        public BrepEdge Edge { get { return EI < 0 ? null : brep.E[EI]; } }
        public BrepFace Face { get { return brep.F[brep.L[LI].FI]; } }
        public bool IsReversed() { return rev; }

        public override NurbsCurve ToNurbsCurve() { return brep.C2[CI].ToNurbsCurve(); }
        public override Interval Domain { get { return brep.C2[CI].Domain; } }
        internal override NurbsCurve NurbsForm { get { return brep.C2[CI].NurbsForm; } }
        public override ComponentIndex ComponentIndex() { return new ComponentIndex(ComponentIndexType.BrepTrim, index); }
    }

    public class BrepLoop : GeometryBase
    {
        readonly Brep brep;
        readonly int index;
        internal readonly int FI;
        internal readonly List<int> TI = new List<int>();

        internal BrepLoop(Brep brep, int index, int fi, BrepLoopType type) { this.brep = brep; this.index = index; FI = fi; LoopType = type; }

        internal int LoopIndex { get { return index; } }
        public BrepLoopType LoopType { get; private set; }
        public BrepFace Face { get { return brep.F[FI]; } }
        public BrepTrimList Trims { get { return new BrepTrimList(TI.Select(i => brep.T[i]).ToList()); } }
        public override ComponentIndex ComponentIndex() { return new ComponentIndex(ComponentIndexType.BrepLoop, index); }
    }

    public class BrepVertex : Point
    {
        readonly Brep brep;
        readonly int index;

        internal BrepVertex(Brep brep, int index, Point3d location) : base(location) { this.brep = brep; this.index = index; }

        public int VertexIndex { get { return index; } }
        public override ComponentIndex ComponentIndex() { return new ComponentIndex(ComponentIndexType.BrepVertex, index); }
    }
}
