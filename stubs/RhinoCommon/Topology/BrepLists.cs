// Stand-in for RhinoCommon's Rhino.Geometry.Collections brep lists (faces, edges, trims, loops, vertices,
// surfaces, 2D/3D curves): read-only indexed views into a Brep's own lists.
using System.Collections;
using System.Collections.Generic;

namespace Rhino.Geometry.Collections
{
    /// <summary>
    /// Read-only here, while RhinoCommon's brep lists also have Add methods for building a brep.
    /// </summary>
    public abstract class BrepComponentList<T> : IEnumerable<T>
    {
        readonly IList<T> items;
        internal BrepComponentList(IList<T> items) { this.items = items; }
        public int Count { get { return items.Count; } }
        public T this[int index] { get { return items[index]; } }
        public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class BrepFaceList : BrepComponentList<BrepFace> { internal BrepFaceList(IList<BrepFace> l) : base(l) { } }
    public class BrepEdgeList : BrepComponentList<BrepEdge> { internal BrepEdgeList(IList<BrepEdge> l) : base(l) { } }
    public class BrepTrimList : BrepComponentList<BrepTrim> { internal BrepTrimList(IList<BrepTrim> l) : base(l) { } }
    public class BrepLoopList : BrepComponentList<BrepLoop> { internal BrepLoopList(IList<BrepLoop> l) : base(l) { } }
    public class BrepVertexList : BrepComponentList<BrepVertex> { internal BrepVertexList(IList<BrepVertex> l) : base(l) { } }
    public class BrepSurfaceList : BrepComponentList<Surface> { internal BrepSurfaceList(IList<Surface> l) : base(l) { } }
    public class BrepCurveList : BrepComponentList<Curve> { internal BrepCurveList(IList<Curve> l) : base(l) { } }
}
