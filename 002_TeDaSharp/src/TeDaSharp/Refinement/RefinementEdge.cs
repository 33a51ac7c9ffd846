/*
 * Holds the degree, knot insertion type and subdivision used for the integration along one brep
 * element, and writes them as a DE-BREP-EL text line or as a dictionary with the same keys. All
 * three start at 1, 1 and 0 and change together only through changeRefinement.
 */
using System.Collections.Generic;

namespace TeDaSharp.Refinement
{
    /// <summary>
    /// refinement of the integration along a brep element (edge, parameter curve): degree, knot insertion type and subdivision
    /// </summary>
    public class RefinementEdge
    {
        private int _pDeg = 1;
        private int _knotSubDivU = 1;
        private int _knotInsertType = 0;

        public RefinementEdge() { }

        public void changeRefinement(int PDeg, int KnotSubDivU, int KnotInsertType)
        {
            _pDeg = PDeg;
            _knotSubDivU = KnotSubDivU;
            _knotInsertType = KnotInsertType;
        }

        public string getCaratRefinement(int elementIndex)
        {
            // No element size is written here, only degree, insert type and subdivision.
            return "  DE-BREP-EL " + elementIndex + "  PDEG=" + _pDeg + " INSERT_TYPE=" + _knotInsertType + " SUBDIV_U=" + _knotSubDivU;
        }

        public Dictionary<string, object> getCaratRefinementJSON(int elementIndex)
        {
            return new Dictionary<string, object>
            {
                { "DE-BREP-EL", elementIndex },
                { "PDEG", _pDeg },
                { "INSERT_TYPE", _knotInsertType },
                { "SUBDIV_U", _knotSubDivU }
            };
        }
    }
}
