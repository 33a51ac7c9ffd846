// Stand-in for Grasshopper: data trees (GH_Path, GH_Structure<T>, DataTree<T>), written from the plug-in's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data
{
    /// <summary>Address of a branch in a data tree, e.g. {0;1}.</summary>
    public class GH_Path : IComparable<GH_Path>
    {
        private readonly int[] m_indices;

        public GH_Path(int index) { m_indices = new[] { index }; }
        public GH_Path(params int[] indices) { m_indices = (int[])indices.Clone(); }

        public int[] Indices { get { return (int[])m_indices.Clone(); } }
        public int Length { get { return m_indices.Length; } }

        public int CompareTo(GH_Path other)
        {
            for (int i = 0; i < Math.Min(m_indices.Length, other.m_indices.Length); i++)
                if (m_indices[i] != other.m_indices[i]) return m_indices[i].CompareTo(other.m_indices[i]);
            return m_indices.Length.CompareTo(other.m_indices.Length);
        }
        public override bool Equals(object obj) { return obj is GH_Path p && CompareTo(p) == 0; }
        public override int GetHashCode() { return m_indices.Aggregate(17, (h, i) => h * 31 + i); }
        public override string ToString() { return "{" + string.Join(";", m_indices) + "}"; }
    }

    /// <summary>A tree whose branches can be read without knowing the item type (what SetDataTree takes).</summary>
    public interface IGH_DataTree
    {
        IList<GH_Path> Paths { get; }
        IList Branch(GH_Path path);
    }

    /// <summary>Grasshopper's tree of goo: what every parameter holds.</summary>
    public class GH_Structure<T> : IGH_DataTree where T : IGH_Goo
    {
        private readonly SortedList<GH_Path, List<T>> m_data = new SortedList<GH_Path, List<T>>();

        public GH_Structure() { }

        public IList<GH_Path> Paths { get { return m_data.Keys; } }
        public IList<List<T>> Branches { get { return m_data.Values; } }
        public int PathCount { get { return m_data.Count; } }
        public int DataCount { get { return m_data.Values.Sum(b => b.Count); } }
        public bool IsEmpty { get { return DataCount == 0; } }
        public List<T> get_Branch(GH_Path path) { return m_data.TryGetValue(path, out var b) ? b : null; }
        IList IGH_DataTree.Branch(GH_Path path) { return get_Branch(path); }

        public List<T> EnsurePath(GH_Path path)
        {
            if (!m_data.TryGetValue(path, out var b)) { b = new List<T>(); m_data.Add(path, b); }
            return b;
        }
        public void Append(T data, GH_Path path) { EnsurePath(path).Add(data); }
        public void Append(T data) { Append(data, m_data.Count > 0 ? m_data.Keys[m_data.Count - 1] : new GH_Path(0)); }
        public void Clear() { m_data.Clear(); }
        public List<T> FlattenData() { return m_data.Values.SelectMany(b => b).ToList(); }
    }
}

namespace Grasshopper
{
    using Grasshopper.Kernel.Data;

    /// <summary>Tree of plain values used by scripts and components for tree outputs.</summary>
    public class DataTree<T> : IGH_DataTree
    {
        private readonly SortedList<GH_Path, List<T>> m_data = new SortedList<GH_Path, List<T>>();

        public DataTree() { }
        public DataTree(DataTree<T> other)
        {
            foreach (var kv in other.m_data) m_data.Add(kv.Key, new List<T>(kv.Value));
        }

        public IList<GH_Path> Paths { get { return m_data.Keys; } }
        public int BranchCount { get { return m_data.Count; } }
        public int DataCount { get { return m_data.Values.Sum(b => b.Count); } }
        public List<T> Branch(params int[] path) { return m_data.TryGetValue(new GH_Path(path), out var b) ? b : null; }
        IList IGH_DataTree.Branch(GH_Path path) { return m_data.TryGetValue(path, out var b) ? b : null; }

        public List<T> EnsurePath(GH_Path path)
        {
            if (!m_data.TryGetValue(path, out var b)) { b = new List<T>(); m_data.Add(path, b); }
            return b;
        }
        public void Add(T data, GH_Path path) { EnsurePath(path).Add(data); }
        public void AddRange(IEnumerable<T> data, GH_Path path) { EnsurePath(path).AddRange(data); }
        public void Clear() { m_data.Clear(); }
    }
}
