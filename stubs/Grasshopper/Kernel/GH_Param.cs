// Stand-in for Grasshopper: a parameter (component input/output or a stand-alone object such as a value list).
// One class serves every data type; it holds goo trees. Written from the plug-in's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    public interface IGH_Param : IGH_DocumentObject
    {
        string TypeName { get; }
        GH_ParamAccess Access { get; set; }
        bool Optional { get; set; }
        IList<IGH_Param> Sources { get; }
        int SourceCount { get; }
        GH_Structure<IGH_Goo> VolatileData { get; }
        void AddSource(IGH_Param source);
    }

    public class GH_Param : GH_ActiveObject, IGH_Param
    {
        private readonly List<IGH_Param> m_sources = new List<IGH_Param>();
        internal GH_Component m_owner;

        public GH_Param(string typeName, string name, string nickname, string description, GH_ParamAccess access)
            : base(name, nickname, description, "Params", "Primitive")
        {
            TypeName = typeName;
            Access = access;
        }

        public override Guid ComponentGuid { get { return new Guid("6a0f53e1-7f6e-4f39-9c54-2d1b0f2e8a11"); } }
        public string TypeName { get; }
        public GH_ParamAccess Access { get; set; }
        public bool Optional { get; set; }
        public bool Hidden { get; set; }
        public IList<IGH_Param> Sources { get { return m_sources; } }
        public int SourceCount { get { return m_sources.Count; } }
        public GH_Structure<IGH_Goo> VolatileData { get; } = new GH_Structure<IGH_Goo>();
        /// <summary>Data used when nothing is wired in: the registered default, or values the host sets.</summary>
        public GH_Structure<IGH_Goo> PersistentData { get; } = new GH_Structure<IGH_Goo>();

        internal override GH_DocumentObject TopLevelObject { get { return m_owner != null ? (GH_DocumentObject)m_owner : this; } }
        internal override IEnumerable<GH_Param> InputParams { get { return m_owner == null ? new[] { this } : Enumerable.Empty<GH_Param>(); } }
        internal override IEnumerable<GH_Param> OutputParams { get { return m_owner == null ? new[] { this } : Enumerable.Empty<GH_Param>(); } }

        public void AddSource(IGH_Param source)
        {
            m_sources.Add(source);
            ExpireSolution(false);
        }

        /// <summary>Replaces the persistent data by the given values (each wrapped into goo), on path {0}.</summary>
        public void SetPersistentData(params object[] values)
        {
            PersistentData.Clear();
            foreach (var v in values) PersistentData.Append(GH_Convert.ToGoo(v), new GH_Path(0));
            ExpireSolution(false);
        }

        /// <summary>Fills VolatileData from the sources' data, or from the persistent data when nothing is wired.</summary>
        internal virtual void CollectData()
        {
            VolatileData.Clear();
            if (m_sources.Count == 0) { Copy(PersistentData); return; }
            foreach (var source in m_sources) Copy(source.VolatileData);
        }

        private void Copy(GH_Structure<IGH_Goo> from)
        {
            for (int i = 0; i < from.PathCount; i++)
            {
                var branch = VolatileData.EnsurePath(from.Paths[i]);
                branch.AddRange(from.Branches[i]);
            }
        }

        internal override void ComputeData()
        {
            ClearRuntimeMessages();
            CollectData();
        }
    }
}
