/*
 * Base of the structural elements. It holds the state shared by all of them: input, reference,
 * refined and deformed geometry, material, refinement settings, ids, coupling data and the
 * Gauss-point and control-point results. Every virtual method has a do-nothing or empty default,
 * so a caller can invoke any of them on any element and subclasses override only what applies to
 * them.
 */
using System.Collections.Generic;
using Rhino.Geometry;
using TeDaSharp.Materials;
using Quarelin.Postprocessing;

// Base of all Structural Elements in the User Interface

namespace Quarelin.StructuralElements
{
    public class StructuralElement
    {
        #region Fields
        private GeometryBase geometry;
        private GeometryBase refGeometry;
        private GeometryBase refinedGeometry;
        private GeometryBase deformedGeometry;
        private ElementMaterial material;
        /// <summary>
        /// Typed as object so both refinement kinds fit. Subclasses read it with "as", so a
        /// refinement of the wrong kind becomes null rather than throwing.
        /// </summary>
        private object refinement;
        private int id;
        private int groupID;
        private List<int> couplingIDs;
        private bool isFofi;
        private bool duplicateGPsRemoved;
        private List<double> additionalDofs;
        private Dictionary<int, GP> gPts;
        private Dictionary<int, CP> cPs;
        #endregion

        #region Properties
        public GeometryBase Geometry { get => geometry; set => geometry = value; }
        public GeometryBase Ref_Geometry { get => refGeometry; set => refGeometry = value; }
        public GeometryBase RefinedGeometry { get => refinedGeometry; set => refinedGeometry = value; }
        public GeometryBase DeformedGeometry { get => deformedGeometry; set => deformedGeometry = value; }
        public ElementMaterial Material { get => material; set => material = value; }
        // RefinementCurve for 1D elements, RefinementSurface for 2D elements
        public object Refinement { get => refinement; set => refinement = value; }
        public int ID { get => id; set => id = value; }
        public int GroupID { get => groupID; set => groupID = value; }
        public List<int> CouplingIDs { get => couplingIDs; set => couplingIDs = value; }
        public bool Is_Fofi { get => isFofi; set => isFofi = value; }
        public bool mDuplicateGPsRemoved { get => duplicateGPsRemoved; set => duplicateGPsRemoved = value; }
        public List<double> Additional_Dofs { get => additionalDofs; set => additionalDofs = value; }
        // Results: Gauss points and control points, keyed by their ids
        public Dictionary<int, GP> GPts { get => gPts; set => gPts = value; }
        public Dictionary<int, CP> CPs { get => cPs; set => cPs = value; }
        #endregion

        #region Methods
        public virtual void addReferenceGeometry(GeometryBase Refgeo)
        {
            Ref_Geometry = Refgeo;
        }

        /// <summary>
        /// The default reports false, meaning no user data was written; overrides return true once
        /// their data is attached.
        /// </summary>
        public virtual bool AddUserData()
        {
            return false;
        }

        public virtual void getIDfromUserData()
        {
        }

        /// <summary>
        /// The default leaves RefinedGeometry unchanged.
        /// </summary>
        public virtual void RefineGeometry(double tolerance, int option)
        {
        }

        public virtual void getCPlistOfElement(ref int CPid)
        {
        }

        /// <summary>
        /// CPid is passed by ref, so an override can replace or fill the caller's dictionary.
        /// </summary>
        public virtual void getCPlistOfElementFromGeoRhino(ref Dictionary<int, List<int>> CPid, int face_shift)
        {
        }

        public virtual void setCPPositionOfElementFromGeoRhino(Dictionary<int, List<int>> CPid, Dictionary<int, Point3d> listNode_dict)
        {
        }

        public virtual List<Point3d> getGPs()
        {
            return new List<Point3d>();
        }

        /// <summary>
        /// All out parameters must be assigned. The defaults are no geometry, no extra dofs and no
        /// flying-node hit.
        /// </summary>
        public virtual void ApplyDeformation(int lc, double scaleFactor, double flyingNodeLimit, out List<GeometryBase> defGeo, out List<double> addDofs, out bool flyingNodeLimitReached)
        {
            defGeo = new List<GeometryBase>();
            addDofs = new List<double>();
            flyingNodeLimitReached = false;
        }

        public virtual string getName()
        {
            return "StructuralElement";
        }
        #endregion
    }
}
