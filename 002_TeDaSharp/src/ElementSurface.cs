/*
 * Models a surface element (membrane or shell) that keeps its refinement settings, property ID,
 * Rhino object reference and related edge IDs, and writes them out as Carat text lines or as
 * dictionaries for JSON. The protected constructor checks the material ID, warns but carries on if
 * the material is missing, and creates an empty refinement and edge list; subclasses then set
 * propertyID. The export methods only read the stored state, and the refinement calls hand off to
 * RefinementSurface.
 */
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino;
using TeDaSharp.ElementProperties;
using TeDaSharp.Refinement;
using TeDaSharp.UserData;

namespace TeDaSharp.Elements
{
    public class ElementSurface : Element
    {
        private RefinementSurface _refinement; //Comment: for membrane and shell
        private int _propertyID;
        private ObjRef _surfaceReference;
        private List<int> _relEdgesIDs;
        public RefinementSurface refinement
        {
            get { return _refinement; }
            set { _refinement = value; }
        }
        public int propertyID
        {
            get { return _propertyID; }
            set { _propertyID = value; }
        }
        public ObjRef SurfaceReference
        {
            get { return _surfaceReference; }
            set { _surfaceReference = value; }
        }
        public List<int> relEdgesIDs
        {
            get { return _relEdgesIDs; }
            set { _relEdgesIDs = value; }
        }

        /// <summary>
        /// Leaves refinement and relEdgesIDs null, so the refinement getters below need them set
        /// before use.
        /// </summary>
        protected ElementSurface() { }

        protected ElementSurface(int MaterialID)
        {
            this.SurfaceReference = null;
            this.materialID = MaterialID;
            // A missing material only prints a warning; the element is still built with that ID.
            if (!TeDaSharpPlugIn.Instance.CheckExistingMaterialID(MaterialID))
                RhinoApp.WriteLine("Warning: Material does not exist");
            this.refinement = new RefinementSurface();
            this.relEdgesIDs = new List<int>();
        }

        public string getCaratRefinement(int elementIndex)
        {
            return refinement.getCaratRefinement(elementIndex);
        }

        public Dictionary<string, object> getCaratRefinementJSON(int elementIndex)
        {
            return refinement.getCaratRefinementJSON(elementIndex);
        }

        /// <summary>
        /// For elementIndex 5, partIndex 1 and propertyID 2 this gives "  DE-EL   5   1   2   5";
        /// the index is written twice, once as the element and once as its NURBS number.
        /// </summary>
        public string getCaratDesignElement(int elementIndex, int partIndex = 1)
        {
            string temp = "  DE-EL   " + elementIndex + "   " + partIndex + "   " + this.propertyID + "   " + elementIndex;
            if (elementHasReference != null)
            { 
                int refID;
                // The referenced ID comes from the UserDataSurface attached to the surface itself,
                // or, for a Brep, to the underlying surface of its first face.
                if (elementHasReference.ReferenceGeoObj is NurbsSurface)
                    refID = ((elementHasReference.ReferenceGeoObj as NurbsSurface).UserData.Find(typeof(UserDataSurface)) as UserDataSurface).myElementDataSurface.ID;
                else
                    refID = ((elementHasReference.ReferenceGeoObj as Brep).Faces[0].UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface).myElementDataSurface.ID;
                temp += "    NURBS_REF    ";
                temp += refID;
            }
            return temp;
        }

        public override Dictionary<string, object> getCaratElementJSON(int elementIndex, int partIndex = 1)
        {
            var output = new Dictionary<string, object>() {
                    { "ID", elementIndex },
                    { "PART", partIndex },
                    { "PROP", propertyID },
                    { "NURBS", elementIndex }
                };
            // Unlike the text line, the JSON form writes the reference object's own ID rather than
            // the ID held in its surface user data.
            if(elementHasReference != null)
            {
                output.Add("NURBS_REF", elementHasReference.ID);
            }
            return output;
        }

        /// <summary>
        /// Returns an empty dictionary; shell elements override it with a Kratos element entry.
        /// </summary>
        public virtual Dictionary<string, object> getKratosPropertyElement(int elementIndex)
        {
            return new Dictionary<string, object>{};
        }
    }
}
