/*
 * Keeps one surface patch's refinement settings: degrees P and Q, subdivisions and approximate
 * element sizes in U and V, and the insert type. It writes them for the solver input either as one
 * DE-EL text line or as a dictionary with the same keys for JSON output. Both writers read the
 * properties at call time, so values set after construction show in the output. The parameterless
 * constructor gives degree 1 in both directions, one subdivision each, size 1.0 and insert type 0.
 */
using System.Collections.Generic;
using System.Globalization;

namespace TeDaSharp.Refinement
{
    /// <summary>
    /// refinement of a surface patch for the analysis: degree elevation to PDeg/QDeg, then knot insertion
    /// (KnotInsertType 0: every knot span divided into KnotSubDivU/V parts, 1: elements of about ApproxEleSizeU/V)
    /// </summary>
    public class RefinementSurface
    {
        private int _pDeg;
        private int _qDeg;
        private int _knotSubDivU;
        private int _knotSubDivV;
        private double _approxEleSizeU;
        private double _approxEleSizeV;
        private int _knotInsertType;

        public int PDeg { get { return _pDeg; } set { _pDeg = value; } }
        public int QDeg { get { return _qDeg; } set { _qDeg = value; } }
        public int KnotSubDivU { get { return _knotSubDivU; } set { _knotSubDivU = value; } }
        public int KnotSubDivV { get { return _knotSubDivV; } set { _knotSubDivV = value; } }
        public double ApproxEleSizeU { get { return _approxEleSizeU; } set { _approxEleSizeU = value; } }
        public double ApproxEleSizeV { get { return _approxEleSizeV; } set { _approxEleSizeV = value; } }
        public int KnotInsertType { get { return _knotInsertType; } set { _knotInsertType = value; } }

        /// <summary>
        /// no refinement: degree 1 (never lowers a degree), one part per knot span
        /// </summary>
        public RefinementSurface() : this(1, 1, 1, 1, 1.0, 1.0, 0) { }

        /// <summary>
        /// Arguments are stored as given with no range check, so a zero or negative degree,
        /// subdivision or size reaches the output unchanged.
        /// </summary>
        public RefinementSurface(int PDeg, int QDeg, int KnotSubDivU, int KnotSubDivV, double ApproxEleSizeU, double ApproxEleSizeV, int KnotInsertType)
        {
            this.PDeg = PDeg;
            this.QDeg = QDeg;
            this.KnotSubDivU = KnotSubDivU;
            this.KnotSubDivV = KnotSubDivV;
            this.ApproxEleSizeU = ApproxEleSizeU;
            this.ApproxEleSizeV = ApproxEleSizeV;
            this.KnotInsertType = KnotInsertType;
        }

        public string getCaratRefinement(int elementIndex)
        {
            // Sizes use the round-trip format under the invariant culture, so the decimal
            // separator is a dot whatever the system locale, and the text parses back to the same
            // double (1.0 is written as 1).
            return "  DE-EL " + elementIndex + "  PDEG=" + PDeg + " QDEG=" + QDeg + " INSERT_TYPE=" + KnotInsertType +
                " SUBDIV_U=" + KnotSubDivU + " SUBDIV_V=" + KnotSubDivV +
                " ELE_SIZE_U=" + ApproxEleSizeU.ToString("R", CultureInfo.InvariantCulture) + " ELE_SIZE_V=" + ApproxEleSizeV.ToString("R", CultureInfo.InvariantCulture);
        }

        public Dictionary<string, object> getCaratRefinementJSON(int elementIndex)
        {
            // Values stay numbers here rather than text, so how they are formatted is left to
            // whatever serialises the dictionary.
            return new Dictionary<string, object>
            {
                { "DE-EL", elementIndex },
                { "PDEG", PDeg },
                { "QDEG", QDeg },
                { "INSERT_TYPE", KnotInsertType },
                { "SUBDIV_U", KnotSubDivU },
                { "SUBDIV_V", KnotSubDivV },
                { "ELE_SIZE_U", ApproxEleSizeU },
                { "ELE_SIZE_V", ApproxEleSizeV }
            };
        }
    }
}
