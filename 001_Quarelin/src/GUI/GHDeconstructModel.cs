/*
 * Grasshopper component that takes a structural model and splits it into four outputs: the element
 * list, one geometry per element, Gauss point locations grouped in a tree, and the analysis input
 * text. SolveInstance reads the model first. It then takes the model's DefGeometry list when one
 * is present, or otherwise gathers each element's refined geometry. Next it builds the Gauss point
 * tree and checks the input text. Every error returns early, before any SetData call, so outputs
 * are set only when all checks pass.
 */
using System;
using System.Collections.Generic;

using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Data;

using Quarelin.StructuralElements;
using Quarelin.Properties;

namespace Quarelin.Preprocessing.GUI
{
    public class GHDeconstructModel : GH_Component
    {
        public GHDeconstructModel(): base("DeconstructModel", "DeModel",
            "Deconstruct Kiwi Analysis Model",
            "Quarelin", "Model")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Model", "M", "Structural Model", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Structural Elements", "E", "Structural Elements", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Refined Geometries", "G", "Refined Geometries", GH_ParamAccess.list);
            // Tree access lets each element or face put its Gauss points into a branch of its own,
            // as built in SolveInstance.
            pManager.AddGenericParameter("Gauss Points", "GP", "Gauss Point Locations in Parameter Space", GH_ParamAccess.tree);
            pManager.AddTextParameter("InputText", "T", "Input Analysis", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            StructuralModel model = new StructuralModel();
            // GetData returns false when nothing usable is connected, and the component then stops
            // before any output is set.
            if (!DA.GetData(0, ref model)) return;
            List<GeometryBase> geo = new List<GeometryBase>();

            if (model.StructElements == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, @"Model is not containing Structural Elements");
                return;
            }
            else
            {
                // A DefGeometry list is passed out as it is. Otherwise every element must supply
                // RefinedGeometry, and the first element without one raises an error and ends the
                // solve, so a partial geometry list is never output.
                if (model.DefGeometry == null)
                {
                    foreach (StructuralElement element in model.StructElements)
                    {
                        if (element.RefinedGeometry != null)
                        {
                            geo.Add(element.RefinedGeometry);
                        }
                        else
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, @"Element " + element.ID + " does not have a refined associated geometry object!");
                            return;
                        }
                    }
                }
                else
                {
                    geo = model.DefGeometry;
                }
            }

            // Branch indices come from gaussPointIDCounter, which advances only when a face or
            // element has GPts, so branches are numbered 0, 1, 2 without gaps. For example, a 2D
            // element with two faces followed by another element gives {0} and {1} for the faces
            // and {2} for the element, if all three have GPts.
            DataTree<Point3d> Gauss = new DataTree<Point3d>();
            int gaussPointIDCounter = 0;
            foreach (StructuralElement element in model.StructElements)
            {
                // Wenn Flaeche
                if (element is StructuralElement2D)
                {
                    // A 2D element contributes one branch per face rather than one for the whole
                    // element.
                    foreach (StructuralElement2DFace face in ((StructuralElement2D)element).FaceElementList)
                    {
                        if (face.GPts != null)
                        {
                            foreach (Point3d point in face.getGPs())
                            {
                                GH_Path path = new GH_Path(gaussPointIDCounter);
                                Gauss.Add(point, path);
                            }
                            gaussPointIDCounter++;
                        }
                    }
                }
                else
                {
                    if (element.GPts != null)
                    {
                        foreach (Point3d point in element.getGPs())
                        {
                            GH_Path path = new GH_Path(gaussPointIDCounter);
                            Gauss.Add(point, path);
                        }
                        gaussPointIDCounter++;
                    }
                }
            }

            // This check comes after the Gauss tree is built but before any SetData call, so a
            // missing InputText leaves every output empty.
            if (model.InputText == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, @"Model is not containing InputText");
                return;
            }

            DA.SetDataList(0, model.StructElements);
            DA.SetDataList(1, geo);
            DA.SetDataTree(2, Gauss);
            DA.SetDataList(3, model.InputText);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.uv;
            }
        }

        public override Guid ComponentGuid
        {
            // Grasshopper identifies this component type in saved definitions by this GUID, so
            // changing it stops existing files from finding the component.
            get { return new Guid("f3a0f829-7a0f-4e76-893c-db22b52c8f27"); }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }
    }
}
