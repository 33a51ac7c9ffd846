/*
 * Grasshopper component that turns input Breps and membrane settings into one structural membrane
 * element per Brep and can draw prestress directions in the viewport. SolveInstance reads the
 * inputs, divides both prestress values and the shear term by the thickness, limits refinement on
 * periodic surfaces, and builds the elements. While it loops over each surface, it fills five
 * parallel preview lists with one entry per NURBS surface. DrawViewportWires reads those lists by
 * a shared index, only while the context-menu toggle is on. Read and Write store that toggle in
 * the saved document.
 */
using System;
using System.Collections.Generic;

using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.GUI;

using TeDaSharp.Materials;
using TeDaSharp.Refinement;

using Quarelin.StructuralElements;
using Grasshopper;

namespace Quarelin.Preprocessing
{
    public class GHMembrane : GH_Component
    {
        /// <summary>
        /// Backing field for the viewport toggle. Its value is kept across saves through Read and
        /// Write.
        /// </summary>
        bool showPrestressDirections;
        public bool ShowPrestressDirections
        {
            get
            {
                return showPrestressDirections;
            }
            set
            {
                showPrestressDirections = value;
            }
        }

        /// <summary>
        /// Preview cache refilled on every solve and read only by DrawViewportWires.
        /// </summary>
        List<NurbsSurface> previewSurfaces = new List<NurbsSurface>();

        /// <summary>
        /// These lists run parallel to previewSurfaces: entry i of each list belongs to surface i,
        /// because all five are appended together in one block.
        /// </summary>
        List<int> previewProjectionTypes = new List<int>();
        List<Vector3d> previewADirections = new List<Vector3d>();
        List<Vector3d> previewBDirections = new List<Vector3d>();
        List<RefinementSurface> previewRefinements = new List<RefinementSurface>();

        public GHMembrane()
          : base("Membrane Element", "Membrane",
              "Membrane",
              "Quarelin", "Elements")
        {
            ShowPrestressDirections = false;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "Geometry of Membrane Element", GH_ParamAccess.list);
            pManager.AddGenericParameter("Material", "M", "Material of Membrane Element", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thickness", "T", "Thickness of Membrane Element in m", GH_ParamAccess.item, 0.001);
            pManager.AddNumberParameter("Prestress 1", "P1", "Prestress Force of Membrane Element in e.g. [kN/m]", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Prestress 2", "P2", "Prestress Force of Membrane Element in e.g. [kN/m]", GH_ParamAccess.item, 1.0);
            pManager.AddGenericParameter("Refinement", "R", "Refinement for Surface Geometry", GH_ParamAccess.item);
            pManager.AddGenericParameter("Coupling Features", "CF", "Coupling Features for smart coupling", GH_ParamAccess.item);
            pManager[6].Optional = true;
            pManager.AddBooleanParameter("Formfinding", "F", "Is Part of Formfinding", GH_ParamAccess.item, true);
            pManager.AddGenericParameter("Advanced Membrane Settings", "S", "Advanced Membrane Settings", GH_ParamAccess.item);
            pManager[8].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Structural Membrane Element", "E", "Structural Membrane Element", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Brep> breps = new List<Brep>();
            ElementMaterial elmat = null;
            double th = 0.1;
            double ps1 = 1e1;
            double ps2 = 1e1;
            RefinementSurface kns = new RefinementSurface(3, 3, 5, 5, 0, 1, 0);
            CouplingFeatures CF = new CouplingFeatures();
            bool isFormfinding = true;
            AdvancedMembraneOptions StressType = new AdvancedMembraneOptions();

            // The cache is cleared before any input check that can return early. After an error,
            // the viewport therefore draws nothing rather than stale surfaces.
            previewSurfaces.Clear();
            previewProjectionTypes.Clear();
            previewADirections.Clear();
            previewBDirections.Clear();
            previewRefinements.Clear();

            // Get Items

            if (!DA.GetDataList(0, breps)) return;
            if (!DA.GetData(1, ref elmat)) return;
            if (!DA.GetData(2, ref th)) return;
            // The thickness becomes a divisor further down, so zero or negative values stop the
            // solve here.
            if (th <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Thickness needs to be >0!");
                return;
            }
            if (!DA.GetData(3, ref ps1)) return;
            if (!DA.GetData(4, ref ps2)) return;
            if (!DA.GetData(5, ref kns)) return;
            // Input 6 is optional. When it has no data, it is replaced by this fixed coupling
            // setting instead of ending the solve.
            if (!DA.GetData(6, ref CF))
                CF = new CouplingFeatures(0, new List<int> { 0 });
            if (!DA.GetData(7, ref isFormfinding)) return;
            // Input 8 is optional. Missing data falls back to a freshly built
            // AdvancedMembraneOptions.
            if (!DA.GetData(8, ref StressType))
                StressType = new AdvancedMembraneOptions();

            // Temp refinement variables:

            int refineU = kns.KnotSubDivU;
            // The input subdivisions are saved so they can be restored after each Brep, since
            // periodic surfaces below may lower them to 1.
            int refineV = kns.KnotSubDivV;

            // From here, prestress is in force/m (otherwise calculation for more complex surfaces is tedious)

            int protype = StressType.mProjectionType;
            double ps12 = StressType.mSig12;

            // Normalize by thickness
            double Pn1 = ps1 / th;
            double Pn2 = ps2 / th;
            double Pn12 = ps12 / th;
            Vector3d Adir = StressType.mADir;
            Vector3d Bdir = StressType.mBDir; ;

            List<StructuralElement2DMembrane> structMembranes = new List<StructuralElement2DMembrane>();

            foreach (Brep breep in breps)
            {
                foreach (Surface surf in breep.Surfaces)
                {
                    // Check if NurbsSurface is periodic
                    NurbsSurface ns = surf.ToNurbsSurface();
                    if (ns != null)
                    {
                        // Exceptions:
                        if (ns.IsPeriodic(0) && kns.KnotSubDivU > 1)
                        {
                            // Set for this element back to 1 and give a warning
                            kns.KnotSubDivU = 1;
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Kiwi!3d cannot refine periodic surfaces. Refinement.U is set to 1!");
                        }
                        if (ns.IsPeriodic(1) && kns.KnotSubDivV > 1)
                        {
                            // Set for this element back to 1 and give a warning
                            kns.KnotSubDivV = 1;
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Kiwi!3d cannot refine periodic surfaces. Refinement.V is set to 1!");
                        }
                    }
                    // Add NurbsSurfaces for Draw Prestress Direction
                    if (ns != null)
                    {
                        // The refinement stored here is what the viewport uses to decide how many
                        // sample points each span gets.
                        previewSurfaces.Add(ns);
                        previewProjectionTypes.Add(protype);
                        previewADirections.Add(Adir);
                        previewBDirections.Add(Bdir);
                        previewRefinements.Add(kns);
                    }
                }
                // One element is made per Brep, not per surface, using the refinement as adjusted
                // by any periodic faces.
                structMembranes.Add(new StructuralElement2DMembrane(breep, elmat, th, Pn1, Pn2, Pn12, Adir, Bdir, kns, CF, protype, isFormfinding, null));
                // The saved input values are restored so the next Brep starts from the user's
                // refinement, not a value lowered by a previous periodic surface.
                kns.KnotSubDivU = refineU;
                kns.KnotSubDivV = refineV;
            }
            DA.SetDataList(0, structMembranes);
        }

        protected override void AppendAdditionalComponentMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            // The final argument shows a check mark that reflects the current toggle state.
            Menu_AppendItem(menu, "Show Prestress Directions", new EventHandler(Menu_ShowPrestress), true, ShowPrestressDirections);
        }

        void Menu_ShowPrestress(Object sender, EventArgs e)
        {
            ShowPrestressDirections = !ShowPrestressDirections;
            // A redraw is needed because toggling alone does not trigger a viewport refresh.
            Instances.RedrawAll();
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Older files without this key keep the value set in the constructor, false.
            if (reader.ItemExists("ShowPrestressDirections"))
            {
                ShowPrestressDirections = reader.GetBoolean("ShowPrestressDirections");
            }
            return base.Read(reader);
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            writer.SetBoolean("ShowPrestressDirections", ShowPrestressDirections);
            return base.Write(writer);
        }

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            // Hidden or locked components draw no prestress preview.
            if (Hidden) return;
            if (Locked) return;

            if (ShowPrestressDirections)
            {
                // The counter ties each surface to its entries in the parallel preview lists.
                int counter = 0;
                System.Drawing.Color MainColor = args.WireColour;
                // Both colours are taken from the wire colour, so the A and B lines look the same.
                System.Drawing.Color SecColor= args.WireColour;

                foreach (NurbsSurface surface in previewSurfaces)
                {
                    List<Line> A = new List<Line>();
                    List<Line> B = new List<Line>();

                    double[] uspan = surface.GetSpanVector(0);
                    double[] vspan = surface.GetSpanVector(1);

                    // The normal of the plane spanned by the given A and B directions. Only
                    // projection type 2 uses it.
                    Vector3d CustomDir = Vector3d.CrossProduct(previewADirections[counter], previewBDirections[counter]);

                    int uUnitSubs = previewRefinements[counter].KnotSubDivU;
                    int vUnitSubs = previewRefinements[counter].KnotSubDivV;

                    for (int i = 0; i < surface.SpanCount(0); i++)
                    {
                        double uLength = uspan[i + 1] - uspan[i];

                        for (int j = 0; j < surface.SpanCount(1); j++)
                        {
                            double vLength = vspan[j + 1] - vspan[j];

                            for (int k = 0; k < uUnitSubs; k++)
                            {
                                for (int l = 0; l < vUnitSubs; l++)
                                {
                                    // Each knot span is split into the given number of equal
                                    // cells, and sampling happens at each cell's midpoint. For a
                                    // span from 0 to 1 with 2 subdivisions, k = 0 and 1 give u =
                                    // 0.25 and 0.75.
                                    double u = uspan[i] + (k + 0.5) / Convert.ToDouble(uUnitSubs) * uLength;
                                    double v = vspan[j] + (l + 0.5) / Convert.ToDouble(vUnitSubs) * vLength;

                                    //Design Geometry:
                                    Point3d point;

                                    //Normal at GP
                                    Vector3d[] norm;
                                    // Asking for the first derivative fills norm with the U and V
                                    // tangent vectors, in that order.
                                    surface.Evaluate(u, v, 1, out point, out norm);
                                    // The surface normal at the sample point. It is not
                                    // normalised, and its length varies with the parametrisation.
                                    Vector3d n = Vector3d.CrossProduct(norm[0], norm[1]);

                                    // Protype

                                    Vector3d A1 = previewADirections[counter];
                                    Vector3d B1 = previewBDirections[counter];

                                    // Any projection type other than 1 to 4 keeps the A and B
                                    // directions unchanged, without projecting them onto the
                                    // surface.
                                    switch (previewProjectionTypes[counter])
                                    {
                                        case (1):
                                            // Type 1: A is made perpendicular to the given B
                                            // direction and to the normal, and B is then rebuilt
                                            // in the tangent plane, perpendicular to A.
                                            A1 = Vector3d.CrossProduct(previewBDirections[counter], n);
                                            B1 = Vector3d.CrossProduct(n, A1);

                                            break;

                                        case (2):

                                            // Type 2: B becomes the tangent perpendicular to the
                                            // normal of the A–B plane, and A becomes the tangent
                                            // perpendicular to B.
                                            B1 = Vector3d.CrossProduct(CustomDir, n);
                                            A1 = Vector3d.CrossProduct(B1, n);
                                            break;

                                        case (3):

                                            // Type 3 uses the U tangent for A and the in-plane
                                            // perpendicular for B. Type 4 uses the raw U and V
                                            // tangents, which need not be orthogonal.
                                            A1 = norm[0];
                                            B1 = Vector3d.CrossProduct(n, A1);
                                            break;

                                        case (4):

                                            A1 = norm[0];
                                            B1 = norm[1];
                                            break;
                                    }

                                    // Each direction is drawn as a line of length 1 in model
                                    // units, whatever the size of the vector.
                                    A.Add(new Line(point, A1, 1.0));
                                    B.Add(new Line(point, B1, 1.0));

                                }

                            }
                        }
                    }



                    // All sample lines of one surface are drawn in a single call per direction.
                    args.Display.DrawLines(A, MainColor);
                    args.Display.DrawLines(B, SecColor);

                    counter += 1;
                }
            }

        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.vs;
            }
        }

        public override Guid ComponentGuid
        {
            // Grasshopper uses this GUID to recognise the component type in saved definitions, so
            // changing it would keep existing files from finding this component.
            get { return new Guid("{9c3ddb14-0105-4111-9e50-193f036e46a0}"); }
        }

        public override GH_Exposure Exposure
        {
            // Places the component in the secondary group of its toolbar panel.
            get { return GH_Exposure.secondary; }
        }
    }
}
