/*
 * Specialises the surface element as a shell with a thickness and a hinge-coupling flag, and
 * builds its Kratos element description.
 */
using System.Collections.Generic;
using TeDaSharp;
using TeDaSharp.ElementProperties;

namespace TeDaSharp.Elements
{
    public class ElementSurfaceShell : ElementSurface
    {
        private double _thickness;
        private bool _mHingeCoupling;
        public double thickness { get { return _thickness; } set { _thickness = value; } }

        public bool mHingeCoupling { get { return _mHingeCoupling; } set { _mHingeCoupling = value; } }

        /// <summary>
        /// Leaves thickness at 0 and registers no property, so propertyID stays at its default.
        /// </summary>
        public ElementSurfaceShell() { }

        public ElementSurfaceShell(int MaterialID, double thickness = 1.0, bool HingeCoupling = false) 
            :base(MaterialID)
        {
            this.thickness = thickness;
            this.mHingeCoupling = HingeCoupling;
            // A PropertyShell is registered with the plug-in during construction, and whatever ID
            // AddProperty returns becomes this element's property ID.
            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyShell(0, MaterialID, thickness));
        }
        /// <summary>
        /// For elementIndex 4 this yields brep_ids [4] and a ShellKLDiscreteElement entry whose
        /// properties_id is the material ID, not propertyID.
        /// </summary>
        public override Dictionary<string, object> getKratosPropertyElement(int elementIndex)
        {
            var variables = new string[] { "INTEGRATION_WEIGHT" };
            var parameters = new Dictionary<string, object>
                {
                    {"type", "element"},
                    { "name", "ShellKLDiscreteElement"},
                    { "properties_id", this.materialID },
                    { "shape_function_derivatives_order", 3 },
                    { "variables", variables },
                };
            var brepIds = new int[] {elementIndex};
            var output = new Dictionary<string, object> { 
                    { "brep_ids", brepIds}, 
                    { "geometry_type", "Geometry3D"},
                    { "iga_model_part", "StructuralAnalysis"},
                    { "parameters", parameters }
                };
            return output;
        }
    }
}
