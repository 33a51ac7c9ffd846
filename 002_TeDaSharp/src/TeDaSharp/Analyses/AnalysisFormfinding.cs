/*
 * Holds the step count, equilibrium iteration limit and accuracy for a formfinding analysis, and
 * renders them as a CARAT input block, either as text lines or as a dictionary for JSON. The text
 * form reads and sorts the plugin's shared load-combination list, so that list's order changes as
 * a side effect. Both forms point to domain, output and solver 1.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using Rhino;
using Rhino.Geometry;

namespace TeDaSharp.Analyses
{
    public class AnalysisFormfinding : Analysis
    {


        // Parameters for Formfinding Analysis //

        private int _maxSteps;
        public int maxSteps
        {
            get { return _maxSteps; }
            set { _maxSteps = value; }
        }

        private int _maxIterations;
        public int maxIterations
        {
            get { return _maxIterations; }
            set { _maxIterations = value; }
        }

        private double _tolerance;
        public double tolerance
        {
            get { return _tolerance; }
            set { _tolerance = value; }
        }

        public AnalysisFormfinding() : base() { }

        public AnalysisFormfinding(string name, int maxSteps = 10, int maxIterations = 1, double tolerance = 0.001)
            : base(name)
        {
            this.maxSteps = maxSteps;
            this.maxIterations = maxIterations;
            this.tolerance = tolerance;
        }

        public override List<string> getCaratAnalysis(string FormfindingElements)
        {
            List<string> carat = new List<string>(){
                "!###################################################################",
                "!####                          PC-BLOCK                         ####",
                "!###################################################################",
                "!===================================================================",
                "PC-PROBLEM",
                "  MASTERJOB = PC-ANALYSIS 1",
                "!===================================================================",
                "PC-ANALYSIS 1: FORMFINDING",
                "  DOMAIN = EL-DOMAIN 1",
                "  OUTPUT = PC-OUT 1",
                "  SOLVER = PC-SOLVER 1"
                };
            // Sorts the shared list in place so the combinations come out in ascending order, for
            // example 3 and 1 give "LD-COM 1, 3".
            TeDaSharpPlugIn.Instance.LoadCombinations.Sort();

            // At least one load combination must exist, because index 0 is read before the loop
            // checks the count.
            string carat_loadcombinationstring = "  COMPCASE = LD-COM " + TeDaSharpPlugIn.Instance.LoadCombinations[0];
            for (int i = 1; i < TeDaSharpPlugIn.Instance.LoadCombinations.Count; i++)
            {
                carat_loadcombinationstring = carat_loadcombinationstring + ", " + TeDaSharpPlugIn.Instance.LoadCombinations[i];
            }
            carat.Add(carat_loadcombinationstring);
            // Tolerance is formatted with the invariant culture so the decimal point stays "."
            // under any locale. FormfindingElements is appended straight after PROP_ID, so the
            // caller supplies any separator.
            carat.AddRange(new List<string>()
                {
                    "  FORMFINDING_STEP = " + maxSteps,
                    "  MAX_ITER_EQUILIBRIUM = " + maxIterations,
                    "  EQUILIBRIUM_ACCURACY = " + tolerance.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    "  FORMFINDING_ELEMENTS = PROP_ID" + FormfindingElements                    
                });

            return carat;
        }

        public override Dictionary<string, object> getCaratAnalysisJSON(List<int> FormfindingElements)
        {

            // COMPCASE is fixed at 1 here, whereas the text form lists every load combination.
            // Tolerance stays a double and is not formatted as a string.
            var formfinding_json = new Dictionary<string, object>
            {
                {"ID", 1},
                {"NAME", "FORMFINDING"},
                {"DOMAIN", 1},
                {"OUTPUT", 1},
                {"SOLVER", 1},
                {"COMPCASE", 1},
                {"FORMFINDING_STEP", maxSteps},
                {"MAX_ITER_EQUILIBRIUM", maxIterations},
                {"EQUILIBRIUM_ACCURACY", tolerance},
                {"FORMFINDING_ELEMENTS", FormfindingElements}             
            };
            return formfinding_json;
        }

    }
}
