/*
 * Base element type holding integer identifiers for the element, its material, a reference and a
 * last id, plus an ElementHasReference value, all exposed as plain get/set properties without
 * checks. Its virtual JSON method returns nothing useful here, so derived types must override it
 * to supply entries.
 */
using System.Collections.Generic;

using Rhino.Geometry;

namespace TeDaSharp.Elements
{
    public class Element
    {
        /* basic parameters for all TeDaSharp.Elements */
        private int _ID;
        private int _materialID;
        private int _ref_id;
        private int _lastID;
        private ElementHasReference _elementHasReference;
        
        #region Properties

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public int materialID
        {
            get { return _materialID; }
            set { _materialID = value; }
        }
        public int Ref_ID
        {
            get { return _ref_id; }
            set { _ref_id = value; }
        }
        public int lastID
        {
            get { return _lastID; }
            set { _lastID = value; }
        }

        public ElementHasReference elementHasReference
        {
            get { return _elementHasReference; }
            set { _elementHasReference = value; }
        }

        #endregion

        /// <summary>
        /// This base version ignores both indices and returns a new empty dictionary on every call.
        /// </summary>
        public virtual Dictionary<string, object> getCaratElementJSON(int elementIndex, int partIndex = 1)
        {
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Leaves every integer field at zero and elementHasReference at its default value.
        /// </summary>
        public Element()
        {
            /* default */
        }
    }
}
