// Stand-in for Grasshopper: 2D nodes and a Delaunay triangulation (Bowyer-Watson) of them.
// Written from the plug-in's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Grasshopper.Kernel.Geometry
{
    public class Node2
    {
        public Node2(double x, double y) { X = x; Y = y; }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public class Node2List
    {
        private readonly List<Node2> m_nodes = new List<Node2>();

        public Node2List() { }

        public int Count { get { return m_nodes.Count; } }
        public Node2 this[int index] { get { return m_nodes[index]; } }
        public void Append(Node2 node) { m_nodes.Add(node); }
    }
}

namespace Grasshopper.Kernel.Geometry.Delaunay
{
    /// <summary>A triangle of node indices, counter-clockwise.</summary>
    public struct Face
    {
        public Face(int a, int b, int c) { A = a; B = b; C = c; }

        public int A;
        public int B;
        public int C;
    }

    /// <summary>For each node, the indices of the nodes it shares a triangle edge with.</summary>
    public class Connectivity
    {
        private readonly List<List<int>> m_connections;

        internal Connectivity(List<List<int>> connections) { m_connections = connections; }

        public int Count { get { return m_connections.Count; } }
        public List<int> GetConnections(int index) { return m_connections[index]; }
    }

    public static class Solver
    {
        /// <summary>Delaunay triangles of the nodes (duplicate nodes are left out); jitter is not used.</summary>
        public static List<Face> Solve_Faces(Node2List nodes, int jitter_amount)
        {
            int n = nodes.Count;
            if (n < 3) return new List<Face>();
            var x = new double[n + 3];
            var y = new double[n + 3];
            for (int i = 0; i < n; i++) { x[i] = nodes[i].X; y[i] = nodes[i].Y; }
            double minX = x.Take(n).Min(), maxX = x.Take(n).Max(), minY = y.Take(n).Min(), maxY = y.Take(n).Max();
            double size = Math.Max(Math.Max(maxX - minX, maxY - minY), 1e-9) * 100.0;
            double cx = (minX + maxX) / 2, cy = (minY + maxY) / 2;
            x[n] = cx - size; y[n] = cy - size;
            x[n + 1] = cx + size; y[n + 1] = cy - size;
            x[n + 2] = cx; y[n + 2] = cy + size;

            var triangles = new List<Face> { new Face(n, n + 1, n + 2) };
            for (int p = 0; p < n; p++)
            {
                var bad = triangles.Where(t => InCircle(x, y, t, x[p], y[p])).ToList();
                var edges = new List<Tuple<int, int>>();
                foreach (var t in bad)
                    foreach (var e in new[] { Tuple.Create(t.A, t.B), Tuple.Create(t.B, t.C), Tuple.Create(t.C, t.A) })
                    {
                        int shared = edges.FindIndex(o => o.Item1 == e.Item2 && o.Item2 == e.Item1);
                        if (shared >= 0) edges.RemoveAt(shared); else edges.Add(e);
                    }
                triangles.RemoveAll(t => bad.Contains(t));
                foreach (var e in edges) triangles.Add(new Face(e.Item1, e.Item2, p));
            }
            return triangles.Where(t => t.A < n && t.B < n && t.C < n).ToList();
        }

        /// <summary>Node adjacency of the Delaunay triangulation.</summary>
        public static Connectivity Solve_Connectivity(Node2List nodes, double jitter_amount, bool include_convex_hull)
        {
            // Both jitter_amount and include_convex_hull are ignored here, so the adjacency always
            // contains the edges along the convex hull; in Grasshopper the flag decides whether
            // those hull edges are kept.
            var connections = Enumerable.Range(0, nodes.Count).Select(i => new List<int>()).ToList();
            foreach (var f in Solve_Faces(nodes, 0))
                foreach (var e in new[] { Tuple.Create(f.A, f.B), Tuple.Create(f.B, f.C), Tuple.Create(f.C, f.A) })
                {
                    if (!connections[e.Item1].Contains(e.Item2)) connections[e.Item1].Add(e.Item2);
                    if (!connections[e.Item2].Contains(e.Item1)) connections[e.Item2].Add(e.Item1);
                }
            return new Connectivity(connections);
        }

        // True when (px, py) lies strictly inside the circumcircle of the counter-clockwise triangle t.
        private static bool InCircle(double[] x, double[] y, Face t, double px, double py)
        {
            double ax = x[t.A] - px, ay = y[t.A] - py, bx = x[t.B] - px, by = y[t.B] - py, cx = x[t.C] - px, cy = y[t.C] - py;
            double det = (ax * ax + ay * ay) * (bx * cy - cx * by) - (bx * bx + by * by) * (ax * cy - cx * ay) + (cx * cx + cy * cy) * (ax * by - bx * ay);
            double scale = ax * ax + ay * ay + bx * bx + by * by + cx * cx + cy * cy;
            return det > 1e-12 * scale * scale;
        }
    }
}
