/*
 * Builds the solver-input text for a cutting-pattern analysis as a list of lines. The constructor
 * fills plain properties with defaults, and getCaratAnalysis reads them only when it is called.
 * The number of comma-separated entries in the parts string decides how many boundary-condition
 * values are written, and every one of them equals BC_Config. Optional lines appear only for the
 * LS_CG patterning method and for flattening modes 2 and 5. The JSON form returns an empty
 * dictionary.
 */
using System;
using System.Collections.Generic;

namespace TeDaSharp.Analyses
{
    public class AnalysisCuttingPattern : Analysis
    {

        // Parameters for Cutting Pattern Analysis //

        private int _maxIterations;
        public int maxIterations
        {
            get { return _maxIterations; }
            set { _maxIterations = value; }
        }

        private int _bcConfig;
        public int BC_Config
        {
            get { return _bcConfig; }
            set { _bcConfig = value; }
        }

        private double _tolerance;
        public double tolerance
        {
            get { return _tolerance; }
            set { _tolerance = value; }
        }

        private string _relaxMode;
        public string relaxMode
        {
            get { return _relaxMode; }
            set { _relaxMode = value; }
        }

        private string _patterningMethod;
        public string patterningMethod
        {
            get { return _patterningMethod; }
            set { _patterningMethod = value; }
        }

        private int _flatteningMode;
        public int flatteningMode
        {
            get { return _flatteningMode; }
            set { _flatteningMode = value; }
        }

        private double _alphaMax;
        public double alphaMax
        {
            get { return _alphaMax; }
            set { _alphaMax = value; }
        }

        private double[] _r0;
        public double[] R0
        {
            get { return _r0; }
            set { _r0 = value; }
        }

        private double _radius;
        public double Radius
        {
            get { return _radius; }
            set { _radius = value; }
        }


        public AnalysisCuttingPattern() : base() { }

        /// <summary>
        /// A null r0 is replaced by a zeroed three-element array, so R0[0] to R0[2] can be indexed
        /// later. A non-null array is stored by reference, so later changes by the caller show up
        /// in the output.
        /// </summary>
        public AnalysisCuttingPattern(string name, int bc_config = 1, int maxIterations = 20, double tolerance = 0.001, int flattening_mode = 0,
            string relax_mode = "STATIC", string patterning_mode = "GALERKIN", double alpha_max = 0.1, double[] r0 = null, double radius = -1)
        : base(name)
        {
            this.BC_Config = bc_config;
            this.maxIterations = maxIterations;
            this.tolerance = tolerance;
            this.flatteningMode = flattening_mode;
            this.relaxMode = relax_mode;
            this.patterningMethod = patterning_mode;
            this.alphaMax = alpha_max;
            if (r0 == null) { this.R0 = new double[3]; } else { this.R0 = r0; }
            this.Radius = radius;
        }



        /// <summary>
        /// Parts is written verbatim after "PART ". Numbers such as tolerance are joined by string
        /// concatenation, so they use the current culture's number format.
        /// </summary>
        public override List<string> getCaratAnalysis(string Parts)
        {
            List<string> carat = new List<string>()
            {
                "!###################################################################",
                "!####                          PC-BLOCK                         ####",
                "!###################################################################",
                "!===================================================================",
                "PC-PROBLEM",
                "  MASTERJOB = PC-ANALYSIS 1",
                "!===================================================================",
                "PC-ANALYSIS 1: CUTTING_PATTERN",
                "  DOMAIN = EL-DOMAIN 1",
                "  MAX_ITER_EQUILIBRIUM = " + maxIterations,
                "  EQUILIBRIUM_ACCURACY = " + tolerance,
                "  COMPCASE = LD-COM 1",
                "  OUTPUT = PC-OUT 1"
            };

            string part_cmd = "  PATTERN = PART " + Parts;
            // The split runs on the whole command line, and only commas count. "1,2,3" gives 3
            // parts. An empty Parts still gives 1, because Split returns one element when there is
            // no separator.
            int numParts = part_cmd.Split(',').Length;

            string bc_cmd = "  BC_CONFIGURATION = TYPE ";
            // With BC_Config = 1 and numParts = 3, the loop yields "TYPE 1, 1, 1". No separator
            // follows the last value.
            for (int i = 0; i < numParts; i++)
            {
                bc_cmd += BC_Config;
                if (i != numParts - 1)
                {
                    bc_cmd += ", ";
                }
            }

            carat.Add(part_cmd);
            carat.Add(bc_cmd);

            carat.AddRange(new List<string>()
            {
                "  SOLVER = PC-SOLVER 1",
                "  RELAXATION_METHOD = " + relaxMode + "    !NONE, STATIC, GALERKIN, COMBINED",
                "  FLATTENING_AREA = " + flatteningMode + "           !0...Prestress area, 1...Mean surface normal",
                "  PATTERNING_METHOD = " + patterningMethod + "  !LS_NR, GALERKIN, LS_CG, NONE"

            });

            // This is an exact, case-sensitive match, so "ls_cg" adds no ALPHA_MAX line.
            if (patterningMethod == "LS_CG") carat.Add("  ALPHA_MAX = " + alphaMax);

            // In modes 2 and 5, R0 needs at least three elements, or indexing throws. Radius
            // defaults to -1 when the caller does not set it.
            if (flatteningMode == 2 || flatteningMode == 5)
            {
                carat.AddRange(new List<string>() {
                    "  RADIUS = " + Radius,
                    "  R0_X = " + R0[0],
                    "  R0_Y = " + R0[1],
                    "  R0_Z = " + R0[2]

                });

            }



            return carat;
        }

        /// <summary>
        /// Ignores its argument and always returns a new empty dictionary.
        /// </summary>
        public override Dictionary<string, object> getCaratAnalysisJSON(List<int> FormfindingElements)
        {
            var cuttingpattern_json = new Dictionary<string, object>();
            return cuttingpattern_json;
        }

    }
}
