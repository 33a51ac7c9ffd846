// Stand-in for RhinoCommon's user data, archivable dictionary, binary archives and Rhino lists (kept in memory).
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.FileIO;

namespace Rhino.DocObjects.Custom
{
    public abstract class UserData : IDisposable
    {
        protected UserData() { }

        internal CommonObject Owner { get; set; }

        public virtual bool ShouldWrite { get { return false; } }

        protected virtual void OnDuplicate(UserData source) { }
        protected virtual bool Read(BinaryArchiveReader archive) { return true; }
        protected virtual bool Write(BinaryArchiveWriter archive) { return true; }

        public void Dispose() { Owner = null; }

        // a new instance of the same type, filled by its OnDuplicate, as Rhino duplicates user data
        internal UserData DuplicateData()
        {
            UserData copy = (UserData)Activator.CreateInstance(GetType(), true);
            copy.OnDuplicate(this);
            return copy;
        }
    }

    public class UserDataList
    {
        private readonly CommonObject m_owner;
        internal readonly List<UserData> Items = new List<UserData>();

        internal UserDataList(CommonObject owner) { m_owner = owner; }

        public bool Add(UserData userdata)
        {
            if (userdata == null || Items.Contains(userdata)) return false;
            userdata.Owner = m_owner;
            Items.Add(userdata);
            return true;
        }

        public UserData Find(Type userdataType)
        {
            return Items.Find(u => u.GetType() == userdataType);
        }

        public bool Remove(UserData userdata)
        {
            if (!Items.Remove(userdata)) return false;
            userdata.Owner = null;
            return true;
        }
    }
}

namespace Rhino.Collections
{
    public class ArchivableDictionary
    {
        internal readonly Dictionary<string, object> Items = new Dictionary<string, object>();
        internal int Version;
        internal string Name;

        /// <summary>
        /// Internal in this stub, whereas RhinoCommon's parameterless constructor is public, so
        /// code outside this assembly has to use the version-and-name constructor.
        /// </summary>
        internal ArchivableDictionary() { }
        public ArchivableDictionary(int version, string name) { Version = version; Name = name; }

        public object this[string key]
        {
            get { return Items[key]; }
            set { Items[key] = value; }
        }

        public bool ContainsKey(string key) { return Items.ContainsKey(key); }
        public int GetInteger(string key) { return (int)Items[key]; }
        public bool Set(string key, int val) { Items[key] = val; return true; }
        public bool Set(string key, string val) { Items[key] = val; return true; }

        internal ArchivableDictionary Clone()
        {
            ArchivableDictionary d = new ArchivableDictionary(Version, Name);
            foreach (var kv in Items) d.Items[kv.Key] = kv.Value;
            return d;
        }
    }

    public class RhinoList<T> : List<T>
    {
        public RhinoList() { }
        public RhinoList(IEnumerable<T> collection) : base(collection) { }
    }

    public class Point3dList : RhinoList<Point3d>
    {
        public Point3dList() { }
        public Point3dList(IEnumerable<Point3d> collection) : base(collection) { }
    }
}

namespace Rhino.FileIO
{
    // in-memory archive: what a writer receives, a reader built on it returns in the same order
    public class BinaryArchiveWriter
    {
        internal readonly List<object> Items = new List<object>();

        internal BinaryArchiveWriter() { }

        public void WriteDictionary(Rhino.Collections.ArchivableDictionary dictionary) { Items.Add(dictionary.Clone()); }
    }

    public class BinaryArchiveReader
    {
        private readonly List<object> m_items;
        private int m_position;

        internal BinaryArchiveReader(BinaryArchiveWriter written) { m_items = written.Items; }

        public Rhino.Collections.ArchivableDictionary ReadDictionary()
        {
            return m_position < m_items.Count ? ((Rhino.Collections.ArchivableDictionary)m_items[m_position++]).Clone() : new Rhino.Collections.ArchivableDictionary();
        }
    }
}
