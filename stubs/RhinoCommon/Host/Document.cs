// Stand-in for RhinoCommon's application and document side: Rhino.RhinoApp, Rhino.RhinoDoc (one in-memory active
// document), Rhino.DocObjects (RhinoObject, ObjRef, ObjectEnumeratorSettings), Rhino.DocObjects.Tables
// (ObjectTable, ViewTable), Rhino.PlugIns.PlugIn, and the namespaces the code only names in using directives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;

namespace Rhino
{
    public static class RhinoApp
    {
        public static void WriteLine(string message) { Console.WriteLine(message); }
    }

    public class RhinoDoc
    {
        static RhinoDoc active;
        RhinoDoc() { }

        public static RhinoDoc ActiveDoc { get { return active ?? (active = new RhinoDoc()); } }
        public double ModelAbsoluteTolerance { get; set; } = 0.001;
        public double ModelAngleToleranceRadians { get; set; } = Math.PI / 180.0;
        public ObjectTable Objects { get; } = new ObjectTable();
        public ViewTable Views { get; } = new ViewTable();
    }
}

namespace Rhino.DocObjects
{
    public class RhinoObject
    {
        internal RhinoObject(GeometryBase geometry) { Geometry = geometry; }
        public GeometryBase Geometry { get; private set; }
    }

    public class ObjRef { }

    public class ObjectEnumeratorSettings
    {
        public bool NormalObjects { get; set; } = true;
    }
}

namespace Rhino.DocObjects.Tables
{
    public class ObjectTable
    {
        readonly List<RhinoObject> objects = new List<RhinoObject>();
        internal ObjectTable() { }

        /// <summary>Adds geometry to the document (the host's side puts objects here).</summary>
        public Guid Add(GeometryBase geometry) { objects.Add(new RhinoObject(geometry)); return Guid.NewGuid(); }

        public RhinoObject[] FindByFilter(ObjectEnumeratorSettings filter) { return filter.NormalObjects ? objects.ToArray() : new RhinoObject[0]; }
    }

    public class ViewTable
    {
        internal ViewTable() { }
        public void Redraw() { }
    }
}

namespace Rhino.PlugIns
{
    /// <summary>A loaded plug-in registers itself when the host creates it.</summary>
    public abstract class PlugIn
    {
        static readonly List<PlugIn> loaded = new List<PlugIn>();

        protected PlugIn() { loaded.Add(this); }

        /// <summary>The file of the loaded plug-in whose assembly carries [assembly: Guid(id)], or null.</summary>
        public static string PathFromId(Guid pluginId)
        {
            foreach (PlugIn p in loaded)
            {
                Assembly a = p.GetType().Assembly;
                GuidAttribute g = a.GetCustomAttributes(typeof(GuidAttribute), false).OfType<GuidAttribute>().FirstOrDefault();
                if (g != null && new Guid(g.Value) == pluginId) return a.Location;
            }
            return null;
        }
    }
}

namespace Rhino.Input { internal class InputPlaceholder { } }
namespace Rhino.Input.Custom { internal class InputCustomPlaceholder { } }
namespace Rhino.Render { internal class RenderPlaceholder { } }
namespace Rhino.Runtime { internal class RuntimePlaceholder { } }
namespace Rhino.UI { internal class UIPlaceholder { } }
