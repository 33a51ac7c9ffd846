// Stand-in for RhinoCommon's Rhino.Geometry.Mesh, MeshFace, MeshingParameters and the mesh vertex, face and
// vertex colour lists. A brep face meshes into a quad grid of its own surface points (trims are not cut out).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    /// <summary>
    /// Holds a mesh as three internal lists (points, faces, colours) that Append, Compact and
    /// CombineIdentical edit directly. The vertex list keeps a reference to its owning mesh, so
    /// merging vertices can also renumber face corners and colours. Append and Compact carry
    /// colours over only while their count equals the vertex count, and otherwise clear them.
    /// </summary>
    public struct MeshFace
    {
        public int A, B, C, D;
        public MeshFace(int a, int b, int c) { A = a; B = b; C = c; D = c; }
        public MeshFace(int a, int b, int c, int d) { A = a; B = b; C = c; D = d; }
        public bool IsQuad { get { return C != D; } }
    }

    public class MeshingParameters
    {
        internal int Density;
        MeshingParameters(int density) { Density = density; }
        /// <summary>
        /// In this stub a preset sets only the number of grid cells along each side of a face (8 or
        /// 16), and SimplePlanes is stored but never read. RhinoCommon's presets tune many meshing
        /// tolerances, and there SimplePlanes changes how planar faces are meshed.
        /// </summary>
        public static MeshingParameters FastRenderMesh { get { return new MeshingParameters(8); } }
        public static MeshingParameters QualityRenderMesh { get { return new MeshingParameters(16); } }
        public bool SimplePlanes { get; set; }
        public double MaximumEdgeLength { get; set; }
    }

    public class Mesh : GeometryBase
    {
        public Mesh()
        {
            Vertices = new MeshVertexList(this);
            Faces = new MeshFaceList();
            VertexColors = new MeshVertexColorList();
        }

        public MeshVertexList Vertices { get; private set; }
        public MeshFaceList Faces { get; private set; }
        public MeshVertexColorList VertexColors { get; private set; }

        public override bool IsValid
        {
            get { return Faces.Count > 0 && Faces.F.All(f => new[] { f.A, f.B, f.C, f.D }.All(i => i >= 0 && i < Vertices.Count)); }
        }

        public void Append(Mesh other)
        {
            int n = Vertices.Count;
            Vertices.P.AddRange(other.Vertices.P);
            Faces.F.AddRange(other.Faces.F.Select(f => new MeshFace(f.A + n, f.B + n, f.C + n, f.D + n)));
            if (VertexColors.C.Count == n && other.VertexColors.C.Count == other.Vertices.Count) VertexColors.C.AddRange(other.VertexColors.C);
            else VertexColors.C.Clear();
        }

        /// <summary>Removes vertices no face uses.</summary>
        public bool Compact()
        {
            int[] map = Enumerable.Repeat(-1, Vertices.Count).ToArray();
            List<Point3d> pts = new List<Point3d>();
            List<Color> cols = new List<Color>();
            bool hasColors = VertexColors.C.Count == Vertices.Count;
            Func<int, int> use = i =>
            {
                if (map[i] < 0)
                {
                    map[i] = pts.Count;
                    pts.Add(Vertices.P[i]);
                    if (hasColors) cols.Add(VertexColors.C[i]);
                }
                return map[i];
            };
            for (int k = 0; k < Faces.F.Count; k++)
            {
                MeshFace f = Faces.F[k];
                Faces.F[k] = new MeshFace(use(f.A), use(f.B), use(f.C), use(f.D));
            }
            Vertices.P.Clear(); Vertices.P.AddRange(pts);
            VertexColors.C.Clear(); VertexColors.C.AddRange(cols);
            return true;
        }

        public Mesh DuplicateMesh()
        {
            Mesh m = new Mesh();
            m.Append(this);
            CopyUserDataTo(m);
            return m;
        }

        public override GeometryBase Duplicate() { return DuplicateMesh(); }

        public static Mesh[] CreateFromBrep(Brep brep, MeshingParameters meshingParameters)
        {
            List<Mesh> result = new List<Mesh>();
            foreach (BrepFace face in brep.Faces)
            {
                int nu = meshingParameters.Density, nv = nu;
                if (meshingParameters.MaximumEdgeLength > 0)
                {
                    Interval du = face.Domain(0), dv = face.Domain(1);
                    double lu = face.PointAt(du.T0, dv.Mid).DistanceTo(face.PointAt(du.Mid, dv.Mid)) + face.PointAt(du.Mid, dv.Mid).DistanceTo(face.PointAt(du.T1, dv.Mid));
                    double lv = face.PointAt(du.Mid, dv.T0).DistanceTo(face.PointAt(du.Mid, dv.Mid)) + face.PointAt(du.Mid, dv.Mid).DistanceTo(face.PointAt(du.Mid, dv.T1));
                    nu = Math.Max(nu, (int)Math.Ceiling(lu / meshingParameters.MaximumEdgeLength));
                    nv = Math.Max(nv, (int)Math.Ceiling(lv / meshingParameters.MaximumEdgeLength));
                }
                Mesh m = new Mesh();
                m.Vertices.AddVertices(TopoUtil.Grid(face, nu, nv));
                for (int i = 0; i < nu; i++)
                    for (int j = 0; j < nv; j++)
                    {
                        int a = i * (nv + 1) + j;
                        m.Faces.AddFace(a, a + nv + 1, a + nv + 2, a + 1);
                    }
                result.Add(m);
            }
            return result.ToArray();
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class MeshVertexList
    {
        internal readonly List<Point3d> P = new List<Point3d>();
        public int Count { get { return P.Count; } }
        public int Add(Point3d vertex) { P.Add(vertex); return P.Count - 1; }
        public void AddVertices(IEnumerable<Point3d> vertices) { P.AddRange(vertices); }
        public Point3d[] ToPoint3dArray() { return P.ToArray(); }

        /// <summary>Merges vertices at the same location (the two flags are ignored).</summary>
        public bool CombineIdentical(bool ignoreNormals, bool ignoreAdditional)
        {
            Dictionary<Point3d, int> first = new Dictionary<Point3d, int>();
            int[] map = new int[P.Count];
            List<Point3d> pts = new List<Point3d>();
            for (int i = 0; i < P.Count; i++)
            {
                if (!first.TryGetValue(P[i], out map[i])) { map[i] = pts.Count; first[P[i]] = pts.Count; pts.Add(P[i]); }
            }
            if (pts.Count == P.Count) return false;
            List<Color> cols = mesh.VertexColors.C;
            if (cols.Count == P.Count)
            {
                List<Color> nc = new List<Color>(new Color[pts.Count]);
                for (int i = 0; i < P.Count; i++) nc[map[i]] = cols[i];
                cols.Clear(); cols.AddRange(nc);
            }
            P.Clear(); P.AddRange(pts);
            List<MeshFace> f = mesh.Faces.F;
            for (int k = 0; k < f.Count; k++) f[k] = new MeshFace(map[f[k].A], map[f[k].B], map[f[k].C], map[f[k].D]);
            return true;
        }

        readonly Mesh mesh;
        internal MeshVertexList(Mesh mesh) { this.mesh = mesh; }
    }

    public class MeshFaceList
    {
        internal readonly List<MeshFace> F = new List<MeshFace>();
        public int Count { get { return F.Count; } }
        public int AddFace(int vertex1, int vertex2, int vertex3, int vertex4) { F.Add(new MeshFace(vertex1, vertex2, vertex3, vertex4)); return F.Count - 1; }
        public void AddFaces(IEnumerable<MeshFace> faces) { F.AddRange(faces); }
    }

    public class MeshVertexColorList
    {
        internal readonly List<Color> C = new List<Color>();
        public bool Add(Color color) { C.Add(color); return true; }
        public void Clear() { C.Clear(); }
        public int Count { get { return C.Count; } }
        /// <summary>
        /// The indexer is read-only here, unlike RhinoCommon, whose indexer can also set a colour.
        /// </summary>
        public Color this[int index] { get { return C[index]; } }
    }
}
