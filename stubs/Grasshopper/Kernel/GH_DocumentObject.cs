// Stand-in for Grasshopper: the base classes of everything on a canvas (description, document object with
// expiry and menus, active object with runtime messages) and the small kernel enums. Written from the plug-in's calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Grasshopper.Kernel
{
    [Flags]
    public enum GH_Exposure
    {
        hidden = -1,
        primary = 2,
        secondary = 4,
        tertiary = 8,
        quarternary = 16,
        quinary = 32,
        senary = 64,
        septenary = 128,
        obscure = 65536
    }

    public enum GH_RuntimeMessageLevel { Blank, Remark, Warning, Error }
    public enum GH_ParamAccess { item, list, tree }
    public enum GH_IconDisplayMode { application, icon, name }
    public enum GH_LoadingInstruction { Proceed, Abort }

    public interface IGH_InstanceDescription
    {
        string Name { get; set; }
        string NickName { get; set; }
        string Description { get; set; }
        string Category { get; set; }
        string SubCategory { get; set; }
    }

    public interface IGH_DocumentObject : IGH_InstanceDescription
    {
        Guid ComponentGuid { get; }
        void ExpireSolution(bool recompute);
        GH_Document OnPingDocument();
    }

    public class GH_InstanceDescription : IGH_InstanceDescription
    {
        public GH_InstanceDescription(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name; NickName = nickname; Description = description; Category = category; SubCategory = subCategory;
        }

        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
    }

    public abstract class GH_DocumentObject : GH_InstanceDescription, IGH_DocumentObject
    {
        internal GH_Document m_document;
        internal bool m_expired = true;

        protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory) { }

        public abstract Guid ComponentGuid { get; }
        public virtual GH_Exposure Exposure { get { return GH_Exposure.primary; } }
        protected virtual Bitmap Icon { get { return null; } }
        public Bitmap Icon_24x24 { get { return Icon; } }

        /// <summary>The object that sits in the document: itself, or the component owning this parameter.</summary>
        internal virtual GH_DocumentObject TopLevelObject { get { return this; } }
        internal virtual IEnumerable<GH_Param> InputParams { get { return Enumerable.Empty<GH_Param>(); } }
        internal virtual IEnumerable<GH_Param> OutputParams { get { return Enumerable.Empty<GH_Param>(); } }
        internal abstract void ComputeData();

        public GH_Document OnPingDocument()
        {
            var top = TopLevelObject;
            return top == this ? m_document : top.OnPingDocument();
        }

        /// <summary>Expires this object and everything downstream; with recompute the document solves again.</summary>
        public void ExpireSolution(bool recompute)
        {
            var doc = OnPingDocument();
            TopLevelObject.ExpireDownStream(doc, new HashSet<GH_DocumentObject>());
            if (recompute && doc != null) doc.NewSolution(false);
        }

        internal void ExpireDownStream(GH_Document doc, HashSet<GH_DocumentObject> done)
        {
            if (!done.Add(this)) return;
            m_expired = true;
            if (doc == null) return;
            var outputs = OutputParams.ToList();
            foreach (var obj in doc.Objects.OfType<GH_DocumentObject>().ToList())
                if (obj.InputParams.Any(p => p.Sources.Any(s => outputs.Contains(s))))
                    obj.ExpireDownStream(doc, done);
        }

        /// <summary>
        /// Records nothing in this stub, unlike Grasshopper, where this adds an undo record for the
        /// object to its owning document so the change can be undone.
        /// </summary>
        public void RecordUndoEvent(string undoName) { }

        /// <summary>Fills a context menu with the object's items (the host calls this where the canvas would on a right-click).</summary>
        public virtual bool AppendMenuItems(ToolStripDropDown menu) { return false; }

        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text)
        {
            return Menu_AppendItem(menu, text, null, true, false);
        }

        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click, bool enabled)
        {
            return Menu_AppendItem(menu, text, click, enabled, false);
        }

        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click, bool enabled, bool @checked)
        {
            var item = new ToolStripMenuItem(text) { Enabled = enabled, Checked = @checked };
            if (click != null) item.Click += click;
            menu.Items.Add(item);
            return item;
        }
    }

    public abstract class GH_ActiveObject : GH_DocumentObject
    {
        private readonly Dictionary<GH_RuntimeMessageLevel, List<string>> m_messages = new Dictionary<GH_RuntimeMessageLevel, List<string>>();

        protected GH_ActiveObject(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory) { }

        /// <summary>A locked (disabled) object is not solved.</summary>
        public bool Locked { get; set; }

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            if (!m_messages.TryGetValue(level, out var list)) m_messages[level] = list = new List<string>();
            list.Add(text);
        }

        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level)
        {
            return m_messages.TryGetValue(level, out var list) ? list.AsReadOnly() : (IList<string>)new string[0];
        }

        public void ClearRuntimeMessages() { m_messages.Clear(); }
    }
}
