/*
 * Produces a linear-buckling analysis block as solver-input text lines and as a dictionary for
 * JSON output. The only tunable value is NumRoot. The block references two solvers: number 1 for
 * the eigenproblem and number 2 for the linear solve.
 */
using System.Collections.Generic;

namespace TeDaSharp.Analyses
{
    public class AnalysisLinearBuckling : Analysis
    {
        // Parameters for Linear Buckling Analysis //

        private int _numRoot;
        public int NumRoot
        {
            get { return _numRoot; }
            set { _numRoot = value; }
        }

        public AnalysisLinearBuckling() : base() { }
        /// <summary>
        /// Calls base() and then sets Name. NumRoot stays 0 until it is assigned.
        /// </summary>
        public AnalysisLinearBuckling(string Name) : base()
        {
            this.Name = Name;
        }

        public AnalysisLinearBuckling(string Name, int num_root) : base()
        {
            this.Name = Name;
            NumRoot = num_root;
        }


        /// <summary>
        /// The argument is ignored. Each line is fixed apart from NUM_ROOT.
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
                "PC-ANALYSIS 1: LINEAR_BUCKLING",
                "  EIGEN_SOLVER = PC-SOLVER 1",
                "  LINEAR_SOLVER = PC-SOLVER 2",
                "  OUTPUT = PC-OUT 1",
                "  COMPCASE = LD-COM 1",
                "  DOMAIN = EL-DOMAIN 1",
                "  NUM_ROOT = "+ NumRoot.ToString()
            };
            return carat;
        }

        public override Dictionary<string, object> getCaratAnalysisJSON(List<int> FormfindingElements)
        {

            // The keys and numbers match the text block, including EIGEN_SOLVER 1 and
            // LINEAR_SOLVER 2. The dictionary is built fresh on each call.
            var eigenfreq_json = new Dictionary<string, object>
            {
                {"ID", 1},
                {"NAME", "LINEAR_BUCKLING"},
                {"DOMAIN", 1},
                {"OUTPUT", 1},
                {"EIGEN_SOLVER", 1},
                {"LINEAR_SOLVER", 2},
                {"COMPCASE", 1},
                {"NUM_ROOT", NumRoot}
            };
            return eigenfreq_json;
        }

    }
}
