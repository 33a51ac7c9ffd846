// Stand-in for GH_IO (Grasshopper's file serialisation library): the reader/writer interfaces components use
// in Read/Write, and an in-memory chunk implementing both so a host can round-trip a component's settings.
using System.Collections.Generic;

namespace GH_IO
{
    internal static class NamespacePlaceholder { }
}

namespace GH_IO.Serialization
{
    public interface GH_IReader
    {
        bool ItemExists(string itemName);
        bool GetBoolean(string itemName);
        int GetInt32(string itemName);
        double GetDouble(string itemName);
    }

    public interface GH_IWriter
    {
        void SetBoolean(string itemName, bool itemValue);
        void SetInt32(string itemName, int itemValue);
        void SetDouble(string itemName, double itemValue);
    }

    /// <summary>A named set of items, readable and writable.</summary>
    public class GH_Chunk : GH_IReader, GH_IWriter
    {
        private readonly Dictionary<string, object> m_items = new Dictionary<string, object>();

        public GH_Chunk(string name) { Name = name; }

        public string Name { get; }
        public bool ItemExists(string itemName) { return m_items.ContainsKey(itemName); }
        public bool GetBoolean(string itemName) { return (bool)m_items[itemName]; }
        public int GetInt32(string itemName) { return (int)m_items[itemName]; }
        public double GetDouble(string itemName) { return (double)m_items[itemName]; }
        public void SetBoolean(string itemName, bool itemValue) { m_items[itemName] = itemValue; }
        public void SetInt32(string itemName, int itemValue) { m_items[itemName] = itemValue; }
        public void SetDouble(string itemName, double itemValue) { m_items[itemName] = itemValue; }
    }
}
