/*
 * Base for B-Rep loop elements that writes a loop's reference to a surface element, either as a
 * text line or as a JSON-ready dictionary, using the property ID held here. Design load support
 * output defaults to empty and is virtual so subclasses can override it.
 */
using System;
using System.Collections.Generic;

using TeDaSharp.ElementProperties;


namespace TeDaSharp.Elements
{
    public class BRepElementLoop
    {
        private int propID;

        public int lastIndex;

        #region properties
        public int propertyID
        {
            get{return propID;}
            set{propID = value;}
        }
        #endregion
        
        #region constructors
        /// <summary>
        /// Protected, so only subclasses can create loops.
        /// </summary>
        protected BRepElementLoop(){}
        #endregion


        public virtual string getCaratBRepElementNURBS(int elementIndex, int partIndex, int looppar, int surfaceIndex)
        {
            // A loop parameter of 0 produces no line, while the JSON method below still builds an
            // entry for it.
            if (looppar != 0)
            {
                return "  DE-BREP-EL   " + elementIndex + "   " + partIndex + "   " + propertyID + "   LOOP_PAR " + looppar + " OF DE-EL " + surfaceIndex;
            }
            return "";
        }

        public virtual Dictionary<string, object> getCaratBRepElementNURBSJSON(int elementIndex, int partIndex, int looppar, int surfaceIndex)
        {
            // LOOPPAR and DE-EL each hold a one-element list rather than a bare number.
            return new Dictionary<string, object>
            {
                { "ID", elementIndex },
                { "PART", partIndex },
                { "PROP", propertyID },
                { "LOOPPAR", new List<int> {looppar} },
                { "DE-EL", new List<int> {surfaceIndex} },
            };
        }

        public virtual string getDesignLoadSupportParameters(int startIndex, int Index, int elementIndex, bool has_ref)
        {
            return "";
        }

        public virtual Dictionary<string, object> getDesignLoadSupportParametersJSON(int startIndex, int Index, int elementIndex)
        {
            return new Dictionary<string, object>();
        }


    }
}
