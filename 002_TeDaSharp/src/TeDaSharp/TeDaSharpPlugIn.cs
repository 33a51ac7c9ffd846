using System.Collections.Generic;
using Rhino.Geometry;
using TeDaSharp.Analyses;
using TeDaSharp.ElementProperties;
using TeDaSharp.Materials;

[assembly: System.Runtime.InteropServices.Guid("ce983e9d-72de-4a79-8832-7c374e6e26de")]

namespace TeDaSharp
{
    /// <summary>
    /// Rhino plug-in of TeDaSharp: holds the registries of the analysis model that is written to the solver input
    /// </summary>
    public class TeDaSharpPlugIn : Rhino.PlugIns.PlugIn
    {
        #region Members
        public static TeDaSharpPlugIn Instance { get; private set; }

        // registries written to the input file (EL-PROP, EL-MAT, LD-CURVE, LD-COM)
        public List<Property> Properties { get; } = new List<Property>();
        public List<ElementMaterial> Materials { get; } = new List<ElementMaterial>();
        public List<LDCurve> LDCurves { get; } = new List<LDCurve>();
        public List<int> LoadCombinations { get; } = new List<int>();
        public List<int> ElementIDs { get; } = new List<int>();
        public Output OutputOptions { get; set; } = new Output();

        // preview geometry of couplings, supports and loads and their styles
        public List<GeometryBase> CouplElementsGeometry { get; } = new List<GeometryBase>();
        public List<int> CouplElementsType { get; } = new List<int>();
        public List<Curve> SupCrvGeometry { get; } = new List<Curve>();
        public List<bool[]> SupCrvConstraints { get; } = new List<bool[]>();
        public List<List<Vector3d>> SupCrvDirections { get; } = new List<List<Vector3d>>();
        public List<Curve> LoadCrvGeometry { get; } = new List<Curve>();
        public List<double[]> LoadCrvStyle { get; } = new List<double[]>();
        public List<Brep> LoadSrfGeometry { get; } = new List<Brep>();
        public List<double[]> LoadSrfStyle { get; } = new List<double[]>();

        /// <summary>
        /// tolerance of the coupling search, -1 = model tolerance of the document
        /// </summary>
        public double CouplingTolerance { get; set; } = -1;
        /// <summary>
        /// penalty factor of the weak (brep) couplings and supports
        /// </summary>
        public double GlobPenaltyFactor { get; set; } = 1.0e7;
        /// <summary>
        /// counter of the connecting points
        /// </summary>
        public int cct_ct { get; set; }
        #endregion

        public TeDaSharpPlugIn()
        {
            Instance = this;
        }

        /// <summary>
        /// registers a property and returns its id (EL-PROP id); an equal property keeps its existing id
        /// </summary>
        public int AddProperty(Property property)
        {
            foreach (Property p in Properties)
                if (p.GetType() == property.GetType() && p.isTheSame(property))
                    return p.propertyID;
            property.propertyID = Properties.Count + 1;
            Properties.Add(property);
            return property.propertyID;
        }

        /// <summary>
        /// registers a material and returns its id (EL-MAT id); an equal material keeps its existing id
        /// </summary>
        public int AddMaterial(ElementMaterial material)
        {
            foreach (ElementMaterial m in Materials)
                if (m == material || m.isTheSame(material))
                    return m.ID;
            material.ID = Materials.Count + 1;
            Materials.Add(material);
            return material.ID;
        }

        /// <summary>
        /// registers a load curve and returns its id (LD-CURVE id); a curve already registered keeps its id
        /// </summary>
        public int AddLDCurve(LDCurve curve)
        {
            if (LDCurves.Contains(curve))
                return curve.ID;
            curve.ID = LDCurves.Count + 1;
            LDCurves.Add(curve);
            return curve.ID;
        }

        public bool CheckExistingMaterialID(int materialID)
        {
            return Materials.Exists(m => m.ID == materialID);
        }
    }
}
