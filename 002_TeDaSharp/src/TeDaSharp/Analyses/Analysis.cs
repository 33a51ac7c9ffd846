using System.Collections.Generic;

namespace TeDaSharp.Analyses
{
    /// <summary>
    /// base of all analyses: writes the PC-ANALYSIS block of the solver input
    /// </summary>
    public class Analysis
    {
        private string _name;
        private List<string> _ghMessages = new List<string>();

        /// <summary>
        /// name of the analysis (name of the input and output files)
        /// </summary>
        public string Name { get { return _name; } set { _name = value; } }

        /// <summary>
        /// messages collected while the input is written; no input is passed on if there are any
        /// </summary>
        public List<string> GH_Messages { get { return _ghMessages; } set { _ghMessages = value; } }

        /// <summary>
        /// load-displacement curve of the analysis (a field: get_LDC is the method of the analyses that have one)
        /// </summary>
        public LDCurve LDC;

        public Analysis() { }

        public Analysis(string name)
        {
            Name = name;
        }

        public virtual LDCurve get_LDC()
        {
            return LDC;
        }

        public virtual List<string> getCaratAnalysis(string FormfindingElements)
        {
            return new List<string>();
        }

        public virtual Dictionary<string, object> getCaratAnalysisJSON(List<int> FormfindingElements)
        {
            return new Dictionary<string, object>();
        }
    }
}
