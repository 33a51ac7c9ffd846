/*
 * Produces an eigenfrequency analysis block in two forms: text lines for the solver input file,
 * and a dictionary for JSON output. Both forms use the same fixed references numbered 1 and differ
 * only in layout. NumRoot is the single tunable value.
 */
using System.Collections.Generic;

namespace TeDaSharp.Analyses
{
    public class AnalysisEigenfreq : Analysis
    {
        // Parameters for Eigenfrequency Analysis //

        private int _numRoot;
        public int NumRoot
        {
            get { return _numRoot; }
            set { _numRoot = value; }
        }

        public AnalysisEigenfreq() : base() { }
        /// <summary>
        /// Calls base() and then sets Name. NumRoot stays 0 unless it is set later.
        /// </summary>
        public AnalysisEigenfreq(string Name) : base()
        {
            this.Name = Name;
        }

        public AnalysisEigenfreq(string Name, int num_root) : base()
        {
            this.Name = Name;
            NumRoot = num_root;
        }


        /// <summary>
        /// The argument is ignored. Lumped mass is always written as 0.
        /// </summary>
        public override List<string> getCaratAnalysis(string FormfindingElements)
        {
            var carat = new List<string>()
            {
                "!###################################################################",
                "!####                          PC-BLOCK                         ####",
                "!###################################################################",
                "!===================================================================",
                "PC-PROBLEM",
                "  MASTERJOB = PC-ANALYSIS 1",
                "!===================================================================",
                "PC-ANALYSIS 1: EIGENFREQUENCY",
                "  EIGEN_SOLVER = PC-SOLVER 1",
                "  OUTPUT = PC-OUT 1",
                "  COMPCASE = LD-COM 1",
                "  DOMAIN = EL-DOMAIN 1",
                "  NUM_ROOT = " + NumRoot.ToString(),
                "  MASS_LUMPED = 0"
            };
            return carat;
        }

        public override Dictionary<string, object> getCaratAnalysisJSON(List<int> FormfindingElements)
        {

            // Mirrors the text block. The key here is SOLVER, while the text uses EIGEN_SOLVER,
            // and every reference is fixed to 1.
            var eigenfreq_json = new Dictionary<string, object>
            {
                {"ID", 1},
                {"NAME", "EIGENFREQUENCY"},
                {"DOMAIN", 1},
                {"OUTPUT", 1},
                {"SOLVER", 1},
                {"COMPCASE", 1},
                {"NUM_ROOT", NumRoot},
                {"MASS_LUMPED", 0}
            };
            return eigenfreq_json;
        }

    }
}
