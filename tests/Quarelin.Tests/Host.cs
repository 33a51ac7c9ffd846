// Test host: plays Rhino and Grasshopper the way they load and run Quarelin, through the stand-ins.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Quarelin.Utilities;
using Rhino.Geometry;
using TeDaSharp;
using Xunit;

namespace Quarelin.Tests
{
    /// <summary>Static state (the expiry check, the plug-in instance, the active document) is shared: one non-parallel collection.</summary>
    [CollectionDefinition("Host", DisableParallelization = true)]
    public class HostCollection { }

    /// <summary>Base of every test class: starts behind the expiry check and restores it, with the TeDaSharp plug-in loaded as Rhino loads it.</summary>
    [Collection("Host")]
    public abstract class HostTest : IDisposable
    {
        /// <summary>
        /// Only one plug-in instance is created for the whole run. Tests that read
        /// TeDaSharpPlugIn.Instance, such as its LD curve list, rely on it.
        /// </summary>
        static HostTest() { if (TeDaSharpPlugIn.Instance == null) new TeDaSharpPlugIn(); }

        private readonly bool m_check;
        protected readonly GH_Document Doc = new GH_Document();

        protected HostTest(bool behindExpiryCheck = true)
        {
            // The current value is saved first, so Dispose restores it whether or not the check
            // was switched off.
            m_check = UtilitiesClass.checkExpiryDate;
            if (behindExpiryCheck) UtilitiesClass.checkExpiryDate = false;
        }

        public void Dispose() { UtilitiesClass.checkExpiryDate = m_check; }

        /// <summary>Creates a component, places it in the document and sets the given inputs (index → value or values).</summary>
        protected T Add<T>(params (int, object)[] inputs) where T : GH_Component, new()
        {
            var c = new T();
            Doc.AddObject(c, false);
            foreach (var (i, v) in inputs) Set(c, i, v);
            return c;
        }

        protected static void Set(GH_Component c, int input, object value)
        {
            // A string is an IEnumerable of chars. It is excluded so it stays one value, while any
            // other enumerable becomes one persistent item per element.
            var values = value is System.Collections.IEnumerable e && !(value is string) ? e.Cast<object>().ToArray() : new[] { value };
            ((GH_Param)c.Params.Input[input]).SetPersistentData(values);
        }

        /// <summary>
        /// Only adds the wire; nothing is computed until Solve.
        /// </summary>
        protected static void Wire(GH_Component from, int output, GH_Component to, int input) { to.Params.Input[input].AddSource(from.Params.Output[output]); }

        protected GH_ValueList ValueList(GH_Component to, int input)
        {
            var vl = new GH_ValueList();
            Doc.AddObject(vl, false);
            // The value list becomes the input's source. The component fills its items on the next
            // solve.
            to.Params.Input[input].AddSource(vl);
            return vl;
        }

        protected void Solve() { Doc.NewSolution(false); }

        /// <summary>All values of an output, unwrapped.</summary>
        protected static List<object> Out(GH_Component c, int output) { return c.Params.Output[output].VolatileData.FlattenData().Select(g => g?.ScriptVariable()).ToList(); }

        /// <summary>
        /// Gives the first value of type T, or default when there is none: null for classes, 0 for
        /// a double.
        /// </summary>
        protected static T Out<T>(GH_Component c, int output) { return Out(c, output).OfType<T>().FirstOrDefault(); }

        protected static IList<string> Errors(GH_Component c) { return c.RuntimeMessages(GH_RuntimeMessageLevel.Error); }

        protected static IList<string> Warnings(GH_Component c) { return c.RuntimeMessages(GH_RuntimeMessageLevel.Warning); }

        /// <summary>The component's context menu items, by text, as the canvas builds them.</summary>
        protected static Dictionary<string, ToolStripMenuItem> Menu(GH_Component c)
        {
            var menu = new ContextMenuStrip();
            c.AppendMenuItems(menu);
            var items = new Dictionary<string, ToolStripMenuItem>();
            // Separators and other non-menu items are skipped. A later item with the same text
            // overwrites an earlier one.
            foreach (var item in menu.Items.OfType<ToolStripMenuItem>()) items[item.Text] = item;
            return items;
        }

        /// <summary>What the recording display pipeline received from the component's previews.</summary>
        protected static List<Rhino.Display.DrawCall> Preview(GH_Component c)
        {
            var args = new GH_PreviewArgs();
            // Wires are drawn before meshes, so calls are recorded in that order.
            c.DrawViewportWires(args);
            c.DrawViewportMeshes(args);
            return args.Display.Calls;
        }

        /// <summary>A flat rectangular degree-1 patch [0,x]×[0,y] in the world XY plane.</summary>
        protected static Brep Rectangle(double x, double y, double z = 0)
        {
            // Degree 1 (order 2) with 2×2 control points. Each direction then has order + count −
            // 2 = 2 knots, set to 0 and the side length, so the parameter domain matches the size.
            var s = NurbsSurface.Create(3, false, 2, 2, 2, 2);
            s.Points.SetControlPoint(0, 0, new ControlPoint(0, 0, z, 1));
            s.Points.SetControlPoint(1, 0, new ControlPoint(x, 0, z, 1));
            s.Points.SetControlPoint(0, 1, new ControlPoint(0, y, z, 1));
            s.Points.SetControlPoint(1, 1, new ControlPoint(x, y, z, 1));
            s.KnotsU[0] = 0; s.KnotsU[1] = x; s.KnotsV[0] = 0; s.KnotsV[1] = y;
            return s.ToBrep();
        }

        protected static Curve Segment(Point3d a, Point3d b) { return Curve.CreateControlPointCurve(new[] { a, b }, 1); }
    }
}
