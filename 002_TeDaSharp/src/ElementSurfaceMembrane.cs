/*
 * Defines a membrane surface element that records thickness, two in-plane directions and three
 * prestress values, and registers them as a membrane property with the plug-in when it is
 * constructed. The parameterized constructor passes the material id to the base class and fills
 * any missing direction with a default. It then hands the resolved values to
 * TeDaSharpPlugIn.Instance.AddProperty and keeps the returned id in propertyID.
 * getKratosPropertyElement later turns an element index into a nested dictionary that describes
 * one element entry for output.
 */
using System.Collections.Generic;
using TeDaSharp;
using TeDaSharp.ElementProperties;

namespace TeDaSharp.Elements
{
    public class ElementSurfaceMembrane : ElementSurface
    {
        private double _thickness;
        private double[] _dir1;
        private double[] _dir2;
        private double _prestress1;
        private double _prestress2;
        private double _prestress12;
        private bool _is_fofi;
        public double thickness { get { return _thickness; } set { _thickness = value; } }
        public double[] dir1 { get { return _dir1; } set { _dir1 = value; } }
        public double[] dir2 { get { return _dir2; } set { _dir2 = value; } }
        public double prestress1 { get { return _prestress1; } set { _prestress1 = value; } }
        public double prestress2 { get { return _prestress2; } set { _prestress2 = value; } }
        public double prestress12 { get { return _prestress12; } set { _prestress12 = value; } }
        public bool is_fofi { get { return _is_fofi; } set { _is_fofi = value; } }

        public ElementSurfaceMembrane() { }

        public ElementSurfaceMembrane(int materialID, double thickness = 1.0, double prestress1 = 10.0, double prestress2 = 10.0, double prestress12 = 0.0, double[] dir1 = null, double[] dir2 = null, int projectionType = 1, bool _is_fofi=true) 
            :base(materialID)
        {
            this.thickness = thickness;
            // A null direction falls back to a new unit vector along x for dir1 or along y for
            // dir2; an array passed by the caller is stored by reference, so later changes to it
            // show through dir1 and dir2.
            if (dir1 == null)
                this.dir1 = new double[] { 1.0, 0.0, 0.0 };
            else
                this.dir1 = dir1;
            if (dir2 == null)
                this.dir2 = new double[] { 0.0, 1.0, 0.0 };
            else
                this.dir2 = dir2;
            this.prestress1 = prestress1;
            this.prestress2 = prestress2;
            this.prestress12 = prestress12;
            this.is_fofi = _is_fofi;
            // Uses this.dir1 and this.dir2 rather than the parameters, so the property receives
            // the defaulted vectors; 0 is passed as the first argument, and the id returned by
            // AddProperty is the one kept.
            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyMembrane(0, materialID, thickness, prestress1, prestress2, prestress12, this.dir1, this.dir2, projectionType, this.is_fofi));

        }
        public override Dictionary<string, object> getKratosPropertyElement(int elementIndex)
        {
            var variables = new string[] { "INTEGRATION_WEIGHT"};
            // properties_id is taken from materialID, not from the registered propertyID, and
            // brep_ids holds only the given element index.
            var parameters = new Dictionary<string, object>
                {
                    {"type", "element"},
                    { "name", "MembraneDiscreteElement"},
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
