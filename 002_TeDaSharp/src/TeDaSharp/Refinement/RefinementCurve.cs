using System.Collections.Generic;
using System.Globalization;

namespace TeDaSharp.Refinement
{
    /// <summary>
    /// refinement of a curve for the analysis: degree elevation to PDeg, then knot insertion
    /// (KnotInsertType 0: every knot span divided into KnotSubDivU parts, 1: elements of about ApproxEleSizeU)
    /// </summary>
    public class RefinementCurve
    {
        private int _pDeg;
        private int _knotSubDivU;
        private double _approxEleSizeU;
        private int _knotInsertType;

        public int PDeg { get { return _pDeg; } set { _pDeg = value; } }
        public int KnotSubDivU { get { return _knotSubDivU; } set { _knotSubDivU = value; } }
        public double ApproxEleSizeU { get { return _approxEleSizeU; } set { _approxEleSizeU = value; } }
        public int KnotInsertType { get { return _knotInsertType; } set { _knotInsertType = value; } }

        /// <summary>
        /// no refinement: degree 1 (never lowers a degree), one part per knot span
        /// </summary>
        public RefinementCurve() : this(1, 1, 1.0, 0) { }

        public RefinementCurve(int PDeg, int KnotSubDivU, double ApproxEleSizeU, int KnotInsertType)
        {
            this.PDeg = PDeg;
            this.KnotSubDivU = KnotSubDivU;
            this.ApproxEleSizeU = ApproxEleSizeU;
            this.KnotInsertType = KnotInsertType;
        }

        public string getCaratRefinement(int elementIndex)
        {
            return "  DE-EL " + elementIndex + "  PDEG=" + PDeg + " INSERT_TYPE=" + KnotInsertType +
                " SUBDIV_U=" + KnotSubDivU + " ELE_SIZE_U=" + ApproxEleSizeU.ToString("R", CultureInfo.InvariantCulture);
        }

        public Dictionary<string, object> getCaratRefinementJSON(int elementIndex)
        {
            return new Dictionary<string, object>
            {
                { "DE-EL", elementIndex },
                { "PDEG", PDeg },
                { "INSERT_TYPE", KnotInsertType },
                { "SUBDIV_U", KnotSubDivU },
                { "ELE_SIZE_U", ApproxEleSizeU }
            };
        }
    }
}
