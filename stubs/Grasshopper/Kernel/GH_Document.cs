// Stand-in for Grasshopper: the document that holds and solves objects, the Instances singletons,
// the component server, assembly info/priority and GH_MathUtil. Written from the plug-in's calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

namespace Grasshopper.Kernel
{
    public class GH_Document
    {
        private readonly List<IGH_DocumentObject> m_objects = new List<IGH_DocumentObject>();
        private bool m_solving;
        private bool m_scheduled;
        private readonly List<GH_ScheduleDelegate> m_callbacks = new List<GH_ScheduleDelegate>();

        public delegate void GH_ScheduleDelegate(GH_Document doc);

        /// <summary>A new document becomes the one on the active canvas.</summary>
        public GH_Document() { Instances.ActiveCanvas.Document = this; }

        public string FilePath { get; set; }
        public IList<IGH_DocumentObject> Objects { get { return m_objects.AsReadOnly(); } }

        public bool AddObject(IGH_DocumentObject obj, bool update)
        {
            if (m_objects.Contains(obj)) return false;
            m_objects.Add(obj);
            if (obj is GH_DocumentObject d) { d.m_document = this; d.m_expired = true; }
            if (update) NewSolution(false);
            return true;
        }

        /// <summary>
        /// Solves every expired object, sources first. An object expired while the document is solving
        /// (e.g. a value list refilled in BeforeSolveInstance) is solved in a further pass, as a scheduled solution would.
        /// </summary>
        public void NewSolution(bool expireAllObjects)
        {
            if (m_solving) { m_scheduled = true; return; }
            if (expireAllObjects)
                foreach (var obj in m_objects.OfType<GH_DocumentObject>()) obj.m_expired = true;
            m_solving = true;
            try
            {
                int pass = 0;
                do
                {
                    m_scheduled = false;
                    var callbacks = m_callbacks.ToList();
                    m_callbacks.Clear();
                    foreach (var callback in callbacks) callback(this);
                    foreach (var obj in m_objects.OfType<GH_DocumentObject>().ToList()) Solve(obj);
                }
                while (m_scheduled && ++pass < 10);
            }
            finally { m_solving = false; m_scheduled = false; }
        }

        /// <summary>Runs the callback when the running solution is over (at once if none runs), then solves again; the delay is not kept.</summary>
        public void ScheduleSolution(int delay, GH_ScheduleDelegate callback)
        {
            m_callbacks.Add(callback);
            if (m_solving) m_scheduled = true;
            else NewSolution(false);
        }

        private static void Solve(GH_DocumentObject obj)
        {
            if (!obj.m_expired) return;
            obj.m_expired = false;
            foreach (var input in obj.InputParams)
                foreach (var source in input.Sources.OfType<GH_DocumentObject>())
                    Solve(source.TopLevelObject);
            obj.ComputeData();
        }
    }

    public class GH_ComponentServer
    {
        private readonly Dictionary<string, Bitmap> m_icons = new Dictionary<string, Bitmap>();
        private readonly Dictionary<string, char> m_symbols = new Dictionary<string, char>();

        public void AddCategoryIcon(string category, Bitmap icon) { m_icons[category] = icon; }
        public void AddCategorySymbolName(string category, char symbol) { m_symbols[category] = symbol; }
        public Bitmap GetCategoryIcon(string category) { return m_icons.TryGetValue(category, out var b) ? b : null; }
        public char GetCategorySymbolName(string category) { return m_symbols.TryGetValue(category, out var c) ? c : '\0'; }
    }

    public abstract class GH_AssemblyInfo
    {
        public virtual string Name { get { return null; } }
        public virtual Bitmap Icon { get { return null; } }
        public virtual string Description { get { return null; } }
        public virtual Guid Id { get { return Guid.Empty; } }
        public virtual string AuthorName { get { return null; } }
        public virtual string AuthorContact { get { return null; } }
    }

    public abstract class GH_AssemblyPriority
    {
        public abstract GH_LoadingInstruction PriorityLoad();
    }

    public static class GH_MathUtil
    {
        /// <summary>Wraps an index into the range [0, count).</summary>
        public static int WrapInteger(int value, int count)
        {
            int r = value % count;
            return r < 0 ? r + count : r;
        }
    }
}

namespace Grasshopper
{
    public static class Instances
    {
        private static GH_Canvas s_canvas;

        /// <summary>
        /// This getter never gives null in this stub, because it makes a canvas on first use; in
        /// Grasshopper it can be null when no canvas is open.
        /// </summary>
        public static GH_Canvas ActiveCanvas { get { return s_canvas ?? (s_canvas = new GH_Canvas()); } set { s_canvas = value; } }
        public static GH_ComponentServer ComponentServer { get; } = new GH_ComponentServer();
        /// <summary>
        /// This does nothing in this stub, unlike Grasshopper, which redraws the open canvases.
        /// </summary>
        public static void RedrawAll() { }
    }
}

namespace Grasshopper.GUI.Canvas
{
    public class GH_Canvas
    {
        public GH_Document Document { get; set; }
    }
}
