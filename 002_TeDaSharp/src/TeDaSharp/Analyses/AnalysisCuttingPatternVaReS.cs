/*
 * Writes the solver-input text for a cutting-pattern analysis of the VaReS kind. The
 * solution_strategy string chooses between two fixed sets of analysis lines, and fixed stack,
 * flattening and coordinate-system blocks follow in every case. The full constructor also builds a
 * load curve from maxSteps and puts it into the plugin's shared LDCurves list at index 0,
 * replacing any existing first entry. Creating an instance therefore changes global state, and the
 * most recently constructed instance owns that slot. get_LDC hands back the same curve, and the
 * JSON form is always empty.
 */
using System.Collections.Generic;

namespace TeDaSharp.Analyses
{
    public class AnalysisCuttingPatternVaReS : Analysis
    {

        // Parameters for Cutting Pattern Analysis //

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
        private string _solutionStrategy;
        public string solution_strategy
        {
            get { return _solutionStrategy; }
            set { _solutionStrategy = value; }
        }


        private bool _prestress;
        public bool Prestress
        {
            get { return _prestress; }
            set { _prestress = value; }
        }

        /// <summary>
        /// Set only by the full constructor, from the integer list {0, maxSteps} and the value list
        /// {0, 1}. The text block points at LD-CURVE 1.
        /// </summary>
        private LDCurve _ldcGlobal;
        public LDCurve LDC_global
        {
            get { return _ldcGlobal; }
            set { _ldcGlobal = value; }
        }

        /// <summary>
        /// This constructor leaves LDC_global null and does not touch the plugin's curve list, so
        /// get_LDC returns null.
        /// </summary>
        public AnalysisCuttingPatternVaReS() : base() { }

        public AnalysisCuttingPatternVaReS(string name, int maxSteps = 10, int maxIterations =1,
            double tolerance = 0.001, string solutionstrategy = "Newton-Raphson", bool considerPrestress = false)
        : base(name)
        {
            this.maxSteps = maxSteps;
            this.maxIterations = maxIterations;
            this.tolerance = tolerance;
            this.solution_strategy = solutionstrategy;
            this.Prestress = considerPrestress;
            // The curve uses maxSteps as it is at construction time. With maxSteps = 10 it holds
            // {0, 10}. Setting maxSteps to 20 afterwards does not rebuild it, yet
            // CONVERGENCE_STEPS would then write 20.
            LDC_global = new LDCurve(1, new List<int> { 0, maxSteps }, new List<double> { 0, 1 });
            // Overwriting index 0 instead of always appending keeps one shared entry. Two
            // instances in a row leave only the second one's curve there.
            if (TeDaSharpPlugIn.Instance.LDCurves.Count > 0)
            {
                TeDaSharpPlugIn.Instance.LDCurves[0] = LDC_global;
            }
            else
            {
                TeDaSharpPlugIn.Instance.LDCurves.Add(LDC_global);
            }
        }

        public override LDCurve get_LDC()
        {
            return LDC_global;
        }

        /// <summary>
        /// The FormfindingElements argument is not read here.
        /// </summary>
        public override List<string> getCaratAnalysis(string FormfindingElements)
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
                "PC-ANALYSIS 1: CUT-PAT_VaReS"

            };
            // Strategy names must match exactly, including case and hyphen. "newton-raphson" falls
            // through to the warning branch.
            if (solution_strategy == "Newton-Raphson") {
                carat.AddRange(new List<string>()
                {
                    "  SOLUTION_STRATEGY     = NEWTON_RAPHSON",
                    "  MOLD_STRUCT           = EL-TOP 1",
                    "  SURFACE               = MID_SURFACE           ! UPPER_SURFACE or MID_SURFACE  or LOWER_SURFACE",
                    "  SETUP_PLY             = STACK 1",
                    "  FLAT_GEO              = FLAT_STRATEGY 2",
                    "  COMPCASE              = LD-COM 1",
                    "  SOLVER                = PC-SOLVER 1",
                    "  CURVE                 = LD-CURVE 1",
                    "  MAX_ITER_EQUILIBRIUM  = " + maxIterations,
                    "  EQUILIBRIUM_ACCURACY  = " + tolerance,
                    "  NEWTON_RELAX          = 1.00e-00",
                    "  OUTPUT                = PC-OUT 1",

                });

                // Only this branch makes STRESS_OUTPUT depend on Prestress. The steepest-descent
                // branch always writes OFF.
                if (Prestress){
                    carat.Add("  STRESS_OUTPUT         = ON                   ! OFF");
                }
                else
                {
                    carat.Add("  STRESS_OUTPUT         = OFF                   ! ON");
                }
            }
            else if (solution_strategy == "Steepest Descent")
            {
                // Unlike the Newton-Raphson set, this one has no COMPCASE line. It writes
                // tolerance under ACCURACY and maxSteps as CONVERGENCE_STEPS, and some lines
                // contain literal tab characters.
                carat.AddRange(new List<string>()
                {
                    "  SOLUTION_STRATEGY     = STEEPEST_DESCENT",
                    "  MOLD_STRUCT           = EL-TOP 1",
                    "  SURFACE               = MID_SURFACE           ! UPPER_SURFACE or MID_SURFACE  or LOWER_SURFACE",
                    "  SETUP_PLY             = STACK 1",
                    "  FLAT_GEO              = FLAT_STRATEGY 2",
                    "  SOLVER                = PC-SOLVER 1",
                    "  CURVE                 = LD-CURVE 1",
                    "  MAX_ITER_EQUILIBRIUM  = " + maxIterations,
                    "  ACCURACY  = " + tolerance,
                    "  OUTPUT                = PC-OUT 1",
                    "  STRESS_OUTPUT         = OFF                   ! ON",
                    "  LINE_SEARCH_TYPE \t\t= BOUND_3_POINT \t\t! FIXED",
                    "  STEP_SIZE_MAX \t\t= 1.0E-01",
                    "  STEP_SIZE_MIN \t\t= 1.0E-06",
                    "  CONVERGENCE_TYPE \t\t= SURFACE_REL\t\t\t! MAX_STEPS or OBJECTIVE_REL",
                    "  CONVERGENCE_STEPS     = "+ maxSteps

                });
            }
            else
            {
                // Only a warning is printed. The method still returns the header and the trailing
                // blocks, but without any analysis settings.
                Rhino.RhinoApp.WriteLine("WARNING: No Solution Strategy chosen!");
            }

            // Appended whatever strategy was chosen. STACK 1, FLAT_STRATEGY 2, the solver and
            // EL-COS 1 are what SETUP_PLY, FLAT_GEO and PROJECT_COS above refer to. FLAT_STRATEGY
            // 1 is written but not referenced by either branch.
            carat.AddRange(new List<string>()
            {

            "!===================================================================",
            "STACK 1: SEPARATED",
            "!       PLY ID      PLY THK     EL-PROP     MAT-PROP    MAT-COS",
            "  PLY       1       1.00E-03        0           1           1",

            "!===================================================================",
            "!###################################################################",
            "!####            FLATTENING-BLOCK                         \t\t ####",
            "!###################################################################",
            "!===================================================================",

            "FLAT_STRATEGY 1 : PROJECT_2_PLANE",
            "  PROJECT_COS       = EL-COS 1",
            "  PROJECT_PLANE     = XY-PLANE      ! XY-PLANE or XZ-PLANE  or YZ-PLANE",
            "  OFFSET            = 0.00",
            "  SCALE             = OFF           ! AUTO or FACTOR or OFF",
            "  REGULARIZATION    = LAPLACE       ! OFF",
            "  NMB_STEPS         = 200",
            "  REL_TOLERANCE     = 0.1",
            "  APPROACH          = SIMPLE        !  EXACT  EQC",
            "!===================================================================",
            "",
            "!===================================================================",
            "FLAT_STRATEGY 2 : PROJECT_2_PLANE",
            "  PROJECT_COS       = EL-COS 1",
            "  PROJECT_PLANE     = XY-PLANE      ! XY-PLANE or XZ-PLANE  or YZ-PLANE",
            "  OFFSET            = 0.00",
            "  SCALE             = OFF           ! AUTO or FACTOR or OFF",
            "  REGULARIZATION    = OFF",

            "!===================================================================",
            "!###################################################################",
            "!####                          CS-BLOCK                         ####",
            "!###################################################################",
            "!===================================================================",
            "EL-COS 1: EUCLIDEAN",
            "  BASE_VEC_1 = 1.00, 0.00, 0.00",
            "  BASE_VEC_2 = 0.00, 1.00, 0.00",
            "  BASE_VEC_3 = 0.00, 0.00, 1.00",
            "!==================================================================="

            });
            
            return carat;
        }

        /// <summary>
        /// Ignores its argument and returns a new empty dictionary.
        /// </summary>
        public override Dictionary<string, object> getCaratAnalysisJSON(List<int> FormfindingElements)
        {
            var cuttingpattern_json = new Dictionary<string, object>();
            return cuttingpattern_json;
        }

    }
}
