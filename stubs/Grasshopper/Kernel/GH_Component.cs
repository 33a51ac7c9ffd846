// Stand-in for Grasshopper: GH_Component (registration of parameters, solving with item iteration,
// data access and conversions, previews, menus, settings) and the interfaces it hands to components.
// Written from the plug-in's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo;
        bool SetData(int index, object data);
        bool SetDataList(int index, IEnumerable data);
        bool SetDataTree(int index, IGH_DataTree tree);
        void DisableGapLogic();
        void IncrementIteration();
    }

    public interface IGH_PreviewArgs
    {
        DisplayPipeline Display { get; }
        RhinoViewport Viewport { get; }
        Color WireColour { get; }
        DisplayMaterial ShadeMaterial { get; }
    }

    /// <summary>Preview arguments a host creates to call DrawViewportWires/DrawViewportMeshes; Display records the drawing.</summary>
    public class GH_PreviewArgs : IGH_PreviewArgs
    {
        public DisplayPipeline Display { get; set; } = new DisplayPipeline();
        public RhinoViewport Viewport { get; set; } = new RhinoViewport();
        public Color WireColour { get; set; } = Color.FromArgb(150, 0, 0);
        public DisplayMaterial ShadeMaterial { get; set; } = new DisplayMaterial();
    }

    public class GH_ComponentParamServer
    {
        public List<IGH_Param> Input { get; } = new List<IGH_Param>();
        public List<IGH_Param> Output { get; } = new List<IGH_Param>();
    }

    public abstract class GH_Component : GH_ActiveObject
    {
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
        {
            Params = new GH_ComponentParamServer();
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager(this));
        }

        public GH_ComponentParamServer Params { get; }
        public string Message { get; set; }
        public bool Hidden { get; set; }
        public GH_IconDisplayMode IconDisplayMode { get; set; }
        /// <summary>
        /// This stub always returns true, whereas Grasshopper decides whether a component can
        /// preview from its output parameters.
        /// </summary>
        public virtual bool IsPreviewCapable { get { return true; } }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);
        protected virtual void BeforeSolveInstance() { }
        protected virtual void AfterSolveInstance() { }

        /// <summary>
        /// Both draw methods are empty in this stub, whereas Grasshopper's base versions draw the
        /// preview geometry held in the component's outputs.
        /// </summary>
        public virtual void DrawViewportWires(IGH_PreviewArgs args) { }
        public virtual void DrawViewportMeshes(IGH_PreviewArgs args) { }

        protected virtual void AppendAdditionalComponentMenuItems(ToolStripDropDown menu) { }
        /// <summary>
        /// Only the component's own extra items are added; Grasshopper's version also builds the
        /// standard component menu around them.
        /// </summary>
        public override bool AppendMenuItems(ToolStripDropDown menu)
        {
            AppendAdditionalComponentMenuItems(menu);
            return true;
        }

        /// <summary>
        /// Read and Write store nothing in this stub, whereas Grasshopper's base versions write and
        /// read the component's state, including its parameters.
        /// </summary>
        public virtual bool Read(GH_IReader reader) { return true; }
        public virtual bool Write(GH_IWriter writer) { return true; }

        public static double DocumentTolerance()
        {
            return Rhino.RhinoDoc.ActiveDoc == null ? 0.01 : Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
        }

        internal override IEnumerable<GH_Param> InputParams { get { return Params.Input.OfType<GH_Param>(); } }
        internal override IEnumerable<GH_Param> OutputParams { get { return Params.Output.OfType<GH_Param>(); } }

        /// <summary>One solution of this component: collect inputs, then Before-, Solve- (per iteration) and AfterSolveInstance.</summary>
        internal override void ComputeData()
        {
            ClearRuntimeMessages();
            foreach (var p in InputParams) p.CollectData();
            foreach (var p in OutputParams) p.VolatileData.Clear();
            if (Locked) return;
            try
            {
                BeforeSolveInstance();
                var missing = InputParams.FirstOrDefault(p => !p.Optional && p.VolatileData.IsEmpty);
                if (missing != null)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input parameter " + missing.NickName + " failed to collect data");
                else
                {
                    int count = 1;
                    foreach (var p in InputParams.Where(p => p.Access == GH_ParamAccess.item))
                        count = Math.Max(count, p.VolatileData.DataCount);
                    var access = new DataAccess(this);
                    for (int i = 0; i < count; i++)
                    {
                        access.Iteration = i;
                        try { SolveInstance(access); }
                        catch (Exception e) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Solution exception:" + e.Message); }
                    }
                }
                AfterSolveInstance();
            }
            catch (Exception e) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Solution exception:" + e.Message); }
        }

        private class DataAccess : IGH_DataAccess
        {
            private readonly GH_Component m_component;
            internal int Iteration;

            public DataAccess(GH_Component component) { m_component = component; }

            /// <summary>
            /// Inputs are read flattened across all branches, whereas Grasshopper gives each
            /// iteration the items of a single branch and matches the branches of the inputs to one
            /// another.
            /// </summary>
            private List<IGH_Goo> Input(int index) { return m_component.Params.Input[index].VolatileData.FlattenData(); }
            private GH_Structure<IGH_Goo> Output(int index) { return m_component.Params.Output[index].VolatileData; }

            private bool Convert<T>(IGH_Goo goo, out T value)
            {
                if (GH_Convert.TryConvert(goo, out value)) return true;
                m_component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Data conversion failed from " + goo.TypeName + " to " + typeof(T).Name);
                return false;
            }

            public bool GetData<T>(int index, ref T destination)
            {
                var items = Input(index);
                if (items.Count == 0) return false;
                var goo = items[Math.Min(Iteration, items.Count - 1)];
                if (goo == null || !Convert(goo, out T value)) return false;
                destination = value;
                return true;
            }

            public bool GetDataList<T>(int index, List<T> list)
            {
                var items = Input(index);
                if (items.Count == 0) return false;
                foreach (var goo in items)
                    if (goo != null && Convert(goo, out T value)) list.Add(value);
                return true;
            }

            public bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo
            {
                tree = new GH_Structure<T>();
                var data = m_component.Params.Input[index].VolatileData;
                for (int i = 0; i < data.PathCount; i++)
                {
                    var branch = tree.EnsurePath(data.Paths[i]);
                    foreach (var goo in data.Branches[i])
                        if (goo != null && Convert(goo, out T value)) branch.Add(value);
                }
                return true;
            }

            public bool SetData(int index, object data)
            {
                Output(index).Append(GH_Convert.ToGoo(data), new GH_Path(0));
                return true;
            }

            public bool SetDataList(int index, IEnumerable data)
            {
                if (data == null) return false;
                var branch = Output(index).EnsurePath(new GH_Path(Iteration));
                foreach (var item in data) branch.Add(GH_Convert.ToGoo(item));
                return true;
            }

            public bool SetDataTree(int index, IGH_DataTree tree)
            {
                if (tree == null) return false;
                foreach (var path in tree.Paths)
                {
                    var branch = Output(index).EnsurePath(path);
                    foreach (var item in tree.Branch(path)) branch.Add(GH_Convert.ToGoo(item));
                }
                return true;
            }

            /// <summary>
            /// This does nothing in this stub, whereas Grasshopper uses it to switch off gap logic
            /// for the output paths of the current solution.
            /// </summary>
            public void DisableGapLogic() { }
            public void IncrementIteration() { Iteration++; }
        }

        protected class GH_InputParamManager
        {
            private readonly GH_Component m_component;
            internal GH_InputParamManager(GH_Component component) { m_component = component; }

            public IGH_Param this[int index] { get { return m_component.Params.Input[index]; } }

            private int Add(string type, string name, string nickname, string description, GH_ParamAccess access, IEnumerable defaults)
            {
                var p = new GH_Param(type, name, nickname, description, access) { m_owner = m_component };
                if (defaults != null)
                    foreach (var d in defaults) p.PersistentData.Append(GH_Convert.ToGoo(d), new GH_Path(0));
                m_component.Params.Input.Add(p);
                return m_component.Params.Input.Count - 1;
            }

            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default) { return Add("Boolean", name, nickname, description, access, new[] { @default }); }
            public int AddBrepParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Brep", name, nickname, description, access, null); }
            public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access, Color @default) { return Add("Colour", name, nickname, description, access, new[] { @default }); }
            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Curve", name, nickname, description, access, null); }
            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Generic Data", name, nickname, description, access, null); }
            public int AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Geometry", name, nickname, description, access, null); }
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Integer", name, nickname, description, access, null); }
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int @default) { return Add("Integer", name, nickname, description, access, new[] { @default }); }
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, IEnumerable<int> @default) { return Add("Integer", name, nickname, description, access, @default); }
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Number", name, nickname, description, access, null); }
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default) { return Add("Number", name, nickname, description, access, new[] { @default }); }
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, IEnumerable<double> @default) { return Add("Number", name, nickname, description, access, @default); }
            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Point", name, nickname, description, access, null); }
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access, string @default) { return Add("Text", name, nickname, description, access, new[] { @default }); }
            public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Vector", name, nickname, description, access, null); }
            public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access, Vector3d @default) { return Add("Vector", name, nickname, description, access, new[] { @default }); }
        }

        protected class GH_OutputParamManager
        {
            private readonly GH_Component m_component;
            internal GH_OutputParamManager(GH_Component component) { m_component = component; }

            private int Add(string type, string name, string nickname, string description, GH_ParamAccess access)
            {
                m_component.Params.Output.Add(new GH_Param(type, name, nickname, description, access) { m_owner = m_component });
                return m_component.Params.Output.Count - 1;
            }

            public void HideParameter(int index) { ((GH_Param)m_component.Params.Output[index]).Hidden = true; }

            public int AddBoxParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Box", name, nickname, description, access); }
            public int AddBrepParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Brep", name, nickname, description, access); }
            public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Colour", name, nickname, description, access); }
            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Curve", name, nickname, description, access); }
            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Generic Data", name, nickname, description, access); }
            public int AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Geometry", name, nickname, description, access); }
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Integer", name, nickname, description, access); }
            public int AddIntervalParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Domain", name, nickname, description, access); }
            public int AddLineParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Line", name, nickname, description, access); }
            public int AddMeshParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Mesh", name, nickname, description, access); }
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Number", name, nickname, description, access); }
            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Point", name, nickname, description, access); }
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Text", name, nickname, description, access); }
            public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add("Vector", name, nickname, description, access); }
        }
    }
}
