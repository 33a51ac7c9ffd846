/*
 * Turns analysis and output settings into lines and key-value dictionaries for a Carat input file.
 * Output keeps integer flags for result kinds, with defaults set by its constructor. It renders
 * them as a "PC-OUT 1" block or a dictionary; a core set of keys is always written, and the
 * remaining flags appear only when nonzero. AnalysisLinear and AnalysisNonLinear override Analysis
 * methods to emit PC-BLOCK lines that point at PC-SOLVER 1, PC-OUT 1 and EL-DOMAIN 1. Both sort
 * the plugin's shared LoadCombinations list in place before listing it. The AnalysisNonLinear
 * constructor also writes a load curve into slot 0 of the plugin's curve list. OutputJSON holds a
 * further set of integer flags with its own defaults and reset.
 */
using System;
using System.Collections.Generic;
using Rhino;
using Rhino.Geometry;
using System.Windows.Forms;
using Rhino.Display;
using System.Web.Script.Serialization;


namespace TeDaSharp.Analyses
{
    /// <summary>
    /// Holds the output request for one PC-OUT block; every value is a plain int, so a flag is on
    /// when nonzero and prec and output_frequency carry counts.
    /// </summary>
    public class Output
    {
        /// <summary>
        /// 
        ///geom...........geometry
        /// 
        /// disp...........displacement
        /// 
        /// stress.........stress
        /// 
        /// nodal_stress.....extrapolated nodal stresses
        /// 
        /// gauss_points...........add gauss points to the output file
        /// 
        /// gauss_points_geo.......print only gauss point data for geometry.
        /// 
        /// coupling_points........print coupling points
        /// 
        /// connecting_points......print points for connection lines
        /// 
        /// par_lines..............print lines, where the rhino model has parameter lines
        /// 
        /// par_trim...............print parameter trimming lines
        /// 
        /// prec...................precision of consol output
        /// 
        /// support_pos ...........print support reaction
        /// 
        /// load_pos...............print loadings
        /// 
        /// output_frequency.......output frequency
        ///  
        /// </summary>
        int m_ID, m_geom, m_disp, m_stress, m_stress_lines, m_nodal_stress, m_gauss_points, m_gauss_points_geo,
            m_coupling_points, m_connecting_points, m_par_lines, m_par_trim, m_support_pos, m_load_pos, m_cross_section,
            m_ele_props, m_stress_direction, m_support_force, m_result_min_max, m_fpn, m_prec, m_output_frequency, m_gauss_point_disp;
        /// <summary>
        /// An empty value makes the render methods use the name passed to them; any other value
        /// replaces that name.
        /// </summary>
        string m_output_file_name;

        public int ID
        {
            get { return this.m_ID; }
            set { this.m_ID = value; }
        }

        public int geom
        {   get{return this.m_geom;}
            set{this.m_geom=value;}
           
        }
        public int disp
        {
            get { return this.m_disp; }
            set { this.m_disp = value; }
        }
        public int stress
        {
            get { return this.m_stress; }
            set { this.m_stress = value; }
        }
        public int stress_lines
        {
            get { return this.m_stress_lines; }
            set { this.m_stress_lines = value; }
        }
        public int nodal_stress
        {
            get { return this.m_nodal_stress; }
            set { this.m_nodal_stress = value; }
        }
        public int gauss_points
        {
            get { return this.m_gauss_points; }
            set { this.m_gauss_points = value; }
        }
        public int gauss_points_geo
        {
            get { return this.m_gauss_points_geo; }
            set { this.m_gauss_points_geo = value; }
        }
        public int coupling_points
        {
            get { return this.m_coupling_points; }
            set { this.m_coupling_points = value; }
        }
        public int connecting_points
        {
            get { return this.m_connecting_points; }
            set { this.m_connecting_points = value; }
        }
        public int par_lines
        {
            get { return this.m_par_lines; }
            set { this.m_par_lines = value; }
        }
        public int par_trim
        {
            get { return this.m_par_trim; }
            set { this.m_par_trim = value; }
        }
        public int support_pos
        {
            get { return this.m_support_pos; }
            set { this.m_support_pos = value; }
        }
        public int load_pos
        {
            get { return this.m_load_pos; }
            set { this.m_load_pos = value; }
        }

        public int cross_section
        {
            get { return this.m_cross_section; }
            set { this.m_cross_section = value; }
        }
        public int ele_props
        {
            get { return this.m_ele_props; }
            set { this.m_ele_props = value; }
        }
        public int stress_direction
        {
            get { return this.m_stress_direction; }
            set { this.m_stress_direction = value; }
        }
        public int support_force
        {
            get { return this.m_support_force; }
            set { this.m_support_force = value; }
        }
        public int result_min_max
        {
            get { return this.m_result_min_max; }
            set { this.m_result_min_max = value; }
        }
        public int fpn
        {
            get { return this.m_fpn; }
            set { this.m_fpn = value; }
        }
        public int prec
        {
            get { return this.m_prec; }
            set { this.m_prec = value; }
        }
        public int output_frequency
        {
            get { return this.m_output_frequency; }
            set { this.m_output_frequency = value; }
        }
        public string output_file_name
        {
            get { return this.m_output_file_name; }
            set { this.m_output_file_name = value; }
        }
        public int gauss_point_disp
        {
            get { return this.m_gauss_point_disp; }
            set { this.m_gauss_point_disp = value; }
        }


        //konstruktor
        public Output()
        {
            // Defaults: GEOM, DISP, GAUSS_POINTS_GEO, COUPLING_POINTS, CONNECTING_POINTS,
            // ELE_PROPS, OUTPUT_FREQUENCY and GAUSS_POINTS_DISP start at 1, prec at 14, and every
            // other flag at 0; m_ID is not set and stays 0.
            this.geom = 1;
            this.disp = 1;
            this.stress = 0;
            this.stress_lines = 0;
            this.nodal_stress = 0;
            this.gauss_points = 0;
            this.gauss_points_geo = 1;
            this.coupling_points = 1;
            this.connecting_points = 1;
            this.par_lines = 0;
            this.par_trim = 0;
            this.support_pos = 0;
            this.load_pos = 0;
            this.cross_section = 0;
            this.ele_props = 1;
            this.stress_direction = 0;
            this.support_force = 0;
            this.result_min_max = 0;
            this.fpn = 0;
            this.prec = 14;
            this.output_frequency = 1;
            // With the empty default, getCaratOutput("model") writes " OUTPUT_FILE_NAME = model".
            this.output_file_name = "";
            this.gauss_point_disp = 1;

        }
        /// <summary>
        /// Overwrites every request field in one call, the file name included. The parameter order
        /// differs from the field declaration order (_gauss_point_disp comes just before
        /// _output_file_name), so positional callers must follow this signature.
        /// </summary>
        public void modify_Output(
            int _geom, int _disp, int _stress, int _stress_lines, int _nodal_stress, int _gauss_points, int _gauss_points_geo, int _coupling_points,
            int _connecting_points, int _par_lines, int _par_trim, int _support_pos, int _load_pos, int _cross_section, int _ele_props, int _stress_direction,
            int _support_force, int _result_min_max, int _fpn, int _prec, int _output_frequency, int _gauss_point_disp, string _output_file_name)
        {
            this.geom = _geom; this.disp = _disp; this.stress = _stress; this.stress_lines = _stress_lines; this.nodal_stress = _nodal_stress; this.gauss_points = _gauss_points;
            this.gauss_points_geo = _gauss_points_geo; this.coupling_points = _coupling_points; this.connecting_points = _connecting_points; this.par_lines = _par_lines; this.par_trim = _par_trim;
            this.support_pos = _support_pos; this.load_pos = _load_pos; this.cross_section = _cross_section; this.ele_props = _ele_props; this.stress_direction = _stress_direction; 
            this.support_force = _support_force; this.result_min_max = _result_min_max; this.fpn = _fpn; this.prec = _prec; this.output_frequency = _output_frequency;
            this.gauss_point_disp = _gauss_point_disp; this.output_file_name = _output_file_name;
        }
        ///<summary>
        ///returns a list, that contains the carat output
        ///</summary>
        public List<string> getCaratOutput(string name)
        {
            // A stored file name takes precedence over the argument, so the caller's name only
            // survives while output_file_name is empty.
            if (this.output_file_name != "" ) { name = output_file_name; }

            // These sixteen lines are always emitted, even for zero flags, so a reset object still
            // writes " GEOM = 0" and the like. For a default object the list starts "!====…",
            // "PC-OUT 1 : RHINO", " GEOM = 1", " DISP = 1", …, " PREC = 14", " FPN = 0".
            List<string> output = new List<string> { "!===================================================================", "PC-OUT 1 : RHINO",
                " GEOM = " + this.geom, " DISP = " + this.disp, " STRESS = " + this.stress,
                " STRESS_LINES = " + this.stress_lines, " NODAL_STRESS = " + this.nodal_stress,
                " GAUSS_POINTS = " + this.gauss_points, " GAUSS_POINTS_GEO = " + this.gauss_points_geo,
                " COUPLING_POINTS = " + this.coupling_points, " CONNECTING_POINTS = " + this.connecting_points,
                " PAR_LINES = " + this.par_lines, " PAR_TRIM = " + this.par_trim, " PREC = " + this.prec, " FPN = " + this.fpn,
                " OUTPUT_FILE_NAME = " + name };

            // From here on a zero value drops the line entirely. With defaults, SUPPORT_POS
            // through SUPPORT_FORCE and RESULT_MIN_MAX are skipped, while ELE_PROPS = 1,
            // GAUSS_POINTS_DISP = 1 and OUTPUT_FREQUENCY = 1 are appended in that order.
            if (this.support_pos != 0) { output.Add(" SUPPORT_POS = " + this.support_pos); }
            if (this.load_pos != 0) { output.Add(" LOAD_POS = " + this.load_pos); }
            if (this.cross_section != 0) { output.Add(" CROSS_SECTION = " + this.cross_section); }
            if (this.ele_props != 0) { output.Add(" ELE_PROPS = " + this.ele_props); }
            if (this.stress_direction != 0) { output.Add(" STRESS_DIRECTION = " + this.stress_direction); }
            if (this.support_force != 0) { output.Add(" SUPPORT_FORCE = " + this.support_force); }
            if (this.result_min_max != 0) { output.Add(" RESULT_MIN_MAX = " + this.result_min_max); }
            // The written key is GAUSS_POINTS_DISP, with an S, although the property is
            // gauss_point_disp.
            if (this.gauss_point_disp != 0) { output.Add(" GAUSS_POINTS_DISP = " + this.gauss_point_disp); }

            // Kept as the final line of the block whenever it is nonzero.
            if (this.output_frequency != 0) { output.Add(" OUTPUT_FREQUENCY = " + this.output_frequency); }

            return output;
        }

        ///<summary>
        ///returns the carat output as dictionary in JSON syntax
        ///</summary>
        public Dictionary<string, object> getCaratOutputJSON(string name)
        {
            // Same name rule as getCaratOutput, so the text and dictionary forms agree on
            // OUTPUT_FILE_NAME.
            if (this.output_file_name != "") { name = output_file_name; }

            // ID is fixed at 1 and NAME at "RHINO", regardless of m_ID. The keys match the text
            // form without its leading spaces, and each key is distinct, so none of the later Add
            // calls can hit a duplicate key.
            Dictionary<string, object> output = new Dictionary<string, object> { { "ID",1 }, { "NAME","RHINO" },
                { "GEOM", geom }, { "DISP", disp }, { "STRESS", stress},
                { "STRESS_LINES", stress_lines }, { "NODAL_STRESS", nodal_stress },
                { "GAUSS_POINTS", gauss_points }, { "GAUSS_POINTS_GEO", gauss_points_geo },
                { "COUPLING_POINTS", coupling_points}, { "CONNECTING_POINTS", connecting_points},
                { "PAR_LINES", par_lines}, { "PAR_TRIM",par_trim}, { "PREC", prec},
                { "FPN", fpn },
                { "OUTPUT_FILE_NAME", name }
                };

            // As in the text form, zero-valued optional entries are left out of the dictionary
            // rather than stored as 0.
            if (this.support_pos != 0) { output.Add("SUPPORT_POS", support_pos); }
            if (this.load_pos != 0) { output.Add("LOAD_POS", load_pos); }
            if (this.cross_section != 0) { output.Add("CROSS_SECTION", cross_section); }
            if (this.ele_props != 0) { output.Add("ELE_PROPS", ele_props); }
            if (this.stress_direction != 0) { output.Add("STRESS_DIRECTION", stress_direction); }
            if (this.support_force != 0) { output.Add("SUPPORT_FORCE", support_force); }
            if (this.result_min_max != 0) { output.Add("RESULT_MIN_MAX", result_min_max); }
            if (this.gauss_point_disp != 0) { output.Add("GAUSS_POINTS_DISP", gauss_point_disp); }

            if (this.output_frequency != 0) { output.Add("OUTPUT_FREQUENCY", output_frequency); }

            return output;
        }

        ///<summary>
        ///set all ouput requests to zero
        ///</summary>
        public void uncheck_all()
        {
            // prec and output_file_name are not reset. After this call getCaratOutput still writes
            // the sixteen fixed lines with zeros, PREC keeps its value, and every optional line is
            // dropped.
            this.geom = 0;
            this.disp = 0;
            this.stress = 0;
            this.stress_lines = 0;
            this.nodal_stress = 0;
            this.gauss_points = 0;
            this.gauss_points_geo = 0;
            this.coupling_points = 0;
            this.connecting_points = 0;
            this.par_lines = 0;
            this.par_trim = 0;
            this.support_pos = 0;
            this.load_pos = 0;
            this.cross_section = 0;
            this.ele_props = 0;
            this.stress_direction = 0;
            this.support_force = 0;
            this.result_min_max = 0;
            this.fpn = 0;
            this.output_frequency = 0;
            this.gauss_point_disp = 0;
        }

    }

    ///<summary>
    ///linear analysis
    ///</summary>
    public class AnalysisLinear : Analysis
    {

        /// <summary>
        /// Leaves Name unset; the other constructor assigns it.
        /// </summary>
        public AnalysisLinear() { }

        public AnalysisLinear(string Name)
        {

            this.Name = Name;

        }

        /// <summary>
        /// Builds the PC-BLOCK header, the problem and analysis lines for a static linear run, and
        /// the COMPCASE line; the FormfindingElements argument does not enter the result.
        /// </summary>
        public override List<string> getCaratAnalysis(string FormfindingElements)
        {
            List<string> analysis = new List<string> { "!###################################################################", "!####                          PC-BLOCK                         ####", "!###################################################################",
                "!===================================================================", "PC-PROBLEM", "  MASTERJOB = PC-ANALYSIS 1",
                "!===================================================================", "PC-ANALYSIS 1 : STA_GEO_LIN", "  SOLVER = PC-SOLVER 1", 
                "  OUTPUT = PC-OUT 1",
            };
            // Sorts the plugin's shared list in place, so every later reader sees it reordered.
            // For combinations 3, 1 and 2 the next lines produce "  COMPCASE = LD-COM 1, 2, 3".
            TeDaSharpPlugIn.Instance.LoadCombinations.Sort();
            // Indexing entry 0 means at least one load combination must exist before this method
            // is called.
            string temp = "  COMPCASE = LD-COM " + TeDaSharpPlugIn.Instance.LoadCombinations[0];

            // Starts at 1 because entry 0 already sits in the prefix, which keeps the separator ",
            // " from leading the list.
            for (int i = 1; i < TeDaSharpPlugIn.Instance.LoadCombinations.Count; i++)
            {
                temp += ", " + TeDaSharpPlugIn.Instance.LoadCombinations[i];
            }
            analysis.Add(temp);

            analysis.Add("  DOMAIN = EL-DOMAIN 1");

            return analysis;
        }

            /// <summary>
            /// The dictionary form names SOLVER, OUTPUT, DOMAIN and COMPCASE only by the fixed id 1
            /// and does not list the load combinations.
            /// </summary>
            public override Dictionary<string, object> getCaratAnalysisJSON(List<int> FormfindingElements)
        {
            Dictionary<string, object> analysis = new Dictionary<string, object> { { "ID",1 }, { "NAME", "STA_GEO_LIN"}, 
                                                    { "DOMAIN", 1 }, { "OUTPUT", 1 }, {"SOLVER", 1 }, {"COMPCASE", 1 }
                                                    };
            return analysis;
        }
    }

    ///<summary>
    /// nonlinear analysis
    /// </summary>
    public class AnalysisNonLinear : Analysis
    {
        /// <summary>
        /// Settings written into the nonlinear analysis block: equilibrium accuracy, step count,
        /// iteration limit, adaptive bisection depth and the global load curve.
        /// </summary>
        double m_tolerance;
        int m_Time;
        double m_Value;
        int m_NumStep;
        int m_MaxIter;
        int m_Adaptive_Max_Level;
        LDCurve m_LDC_global;

        public double tolerance
        {
            get { return this.m_tolerance; }
            set { this.m_tolerance = value; }
        }
        public int Time
        {
            get { return this.m_Time; }
            set { this.m_Time = value; }
        }
        public double Value
        {
            get { return this.m_Value; }
            set { this.m_Value = value; }
        }
        public int NumStep
        {
            get { return this.m_NumStep; }
            set { this.m_NumStep = value; }
        }
        public int MaxIter
        {
            get { return this.m_MaxIter; }
            set { this.m_MaxIter = value; }
        }
        public int Adaptive_Max_Level
        {
            get { return this.m_Adaptive_Max_Level; }
            set { this.m_Adaptive_Max_Level = value; }
        }

        public LDCurve LDC_global
        {
            get { return this.m_LDC_global; }
            set { this.m_LDC_global = value; }
        }



        /// <summary>
        /// With this constructor LDC_global stays null, and get_LDC returns null.
        /// </summary>
        public AnalysisNonLinear() { }

        /// <summary>
        /// NumIter fills MaxIter and _acc fills tolerance, so argument names and property names
        /// differ.
        /// </summary>
        public AnalysisNonLinear(string Name, int NumStep, int NumIter, double _acc, int Time, double Value, int Adaptive_Max_Level)
        {
            this.Name = Name;

            //load curve
            this.NumStep = NumStep;
            this.MaxIter = NumIter;
            this.Time = Time;
            this.Value = Value;
            this.tolerance = _acc;
            this.Adaptive_Max_Level = Adaptive_Max_Level;

            // Builds the curve from 1, the time list {0, Time} and the value list {0, 1}. The 1
            // matches the "CURVE = LD-CURVE 1" reference written by getCaratAnalysis and the
            // "CURVE", 1 entry in the dictionary.
            this.LDC_global = new LDCurve(1, new List<int> { 0, Time }, new List<double> { 0, 1 });
            // Slot 0 of the shared curve list is overwritten when it exists, so constructing a
            // second nonlinear analysis replaces the first one's curve there.
            if (TeDaSharpPlugIn.Instance.LDCurves.Count > 0) { TeDaSharpPlugIn.Instance.LDCurves[0] = LDC_global; }
            else { TeDaSharpPlugIn.Instance.LDCurves.Add(LDC_global); }

        }
        public override LDCurve get_LDC()
        {
            return LDC_global;
        }
        /// <summary>
        /// Same header and COMPCASE logic as the linear case, with PATHCONTROL = FORCE. It then
        /// adds the step, iteration, accuracy and curve lines, plus the bisection lines when
        /// requested.
        /// </summary>
        public override List<string> getCaratAnalysis(string FormfindingElements)
        {
            List<string> analysis = new List<string> { "!###################################################################", "!####                          PC-BLOCK                         ####", "!###################################################################",
                "!===================================================================", "PC-PROBLEM", "  MASTERJOB = PC-ANALYSIS 1",
                "!===================================================================", "PC-ANALYSIS 1: STA_GEO_NONLIN", "  PATHCONTROL = FORCE", 
                "  SOLVER = PC-SOLVER 1", "  OUTPUT = PC-OUT 1"};
            // Same in-place sort and non-empty requirement on LoadCombinations as in
            // AnalysisLinear.
            TeDaSharpPlugIn.Instance.LoadCombinations.Sort();
            string temp = "  COMPCASE = LD-COM " + TeDaSharpPlugIn.Instance.LoadCombinations[0];

            for (int i = 1; i < TeDaSharpPlugIn.Instance.LoadCombinations.Count; i++)
            {
                temp += ", " + TeDaSharpPlugIn.Instance.LoadCombinations[i];
            }
            analysis.Add(temp);

            // For NumStep 10, MaxIter 20 and tolerance 0.001 this appends "  NUM_STEP = 10", "
            // MAX_ITER_EQUILIBRIUM = 20", "  EQUILIBRIUM_ACCURACY = 0.001" (written via
            // double-to-string conversion) and "  CURVE = LD-CURVE 1".
            analysis.AddRange(new List<string>{"  DOMAIN = EL-DOMAIN 1", "  NUM_STEP = " + NumStep,
                    "  MAX_ITER_EQUILIBRIUM = " + MaxIter, "  EQUILIBRIUM_ACCURACY = " + tolerance,  "  CURVE = LD-CURVE 1"
            } );
            //only if the maximum level that the subintervals will be divided by 2 is greater than zero, the following lines should 
            //be written to the carat file, otherwise the approximation of the next subinterval is equal to the secant approximation
            if (this.Adaptive_Max_Level > 0)
            {
                // For Adaptive_Max_Level 3 this adds "  STEP_LENGTH_CONTROL = FORCE_BISECT" and "
                // STEP_LENGTH_CONTROL_INTS = 3"; for 0 or a negative value neither line is
                // written.
                analysis.AddRange(new List<string> { "  STEP_LENGTH_CONTROL = FORCE_BISECT", 
                        "  STEP_LENGTH_CONTROL_INTS = " + Adaptive_Max_Level.ToString() } );
            }
            return analysis;

        }

        public override Dictionary<string, object> getCaratAnalysisJSON(List<int> FormfindingElements)
        {

            // Carries the same fixed ids and numeric settings as the text form. Adaptive_Max_Level
            // does not enter this dictionary.
            Dictionary<string, object> analysis = new Dictionary<string, object> { { "ID",1 }, { "NAME", "STA_GEO_NONLIN"},{"DOMAIN",1 }, 
                                                                                    { "OUTPUT",1 }, {"SOLVER",1 }, { "COMPCASE",1},
                                                                                    {"PATHCONTROL","FORCE" }, { "NUM_STEP", NumStep},
                                                                                    { "MAX_ITER_EQUILIBRIUM",MaxIter },{"EQUILIBRIUM_ACCURACY", tolerance },
                                                                                    { "CURVE", 1 }
            };
            return analysis;

        }


    }



    /// <summary>
    /// Output class for the *.json output file. Using this class makes is possible to create
    /// the *.json file with the raw output, which avoids a lot of jna carat function calls.
    /// </summary>
    public class OutputJSON
    {
        /// <summary>
        /// Integer flags for the JSON output request; they follow the same zero-is-off convention
        /// as Output, and m_ID is never assigned by this class's own methods.
        /// </summary>
        int m_ID, m_norm_surface, m_norm_curve, m_norm_trimming_curve, m_untrimmed_trimming_curve, m_local_knot_vec,
            m_shape_func, m_deriv_shape_func, m_deriv2_shape_func;
        
        public int ID
        {
            get { return this.m_ID; }
            set { this.m_ID = value; }
        }

        public int norm_surface
        {
            get { return this.m_norm_surface; }
            set { this.m_norm_surface = value; }
        }
        public int norm_curve
        {
            get { return this.m_norm_curve; }
            set { this.m_norm_curve = value; }
        }
        public int norm_trimming_curve
        {
            get { return this.m_norm_trimming_curve; }
            set { this.m_norm_trimming_curve = value; }
        }
        public int untrimmed_trimming_curve
        {
            get { return this.m_untrimmed_trimming_curve; }
            set { this.m_untrimmed_trimming_curve = value; }
        }
        public int local_knot_vec
        {
            get { return this.m_local_knot_vec; }
            set { this.m_local_knot_vec = value; }
        }
        public int shape_func
        {
            get { return this.m_shape_func; }
            set { this.m_shape_func = value; }
        }
        public int deriv_shape_func
        {
            get { return this.m_deriv_shape_func; }
            set { this.m_deriv_shape_func = value; }
        }
        public int deriv2_shape_func
        {
            get { return this.m_deriv2_shape_func; }
            set { this.m_deriv2_shape_func = value; }
        }


        //konstruktor
        public OutputJSON()
        {
             
            // Defaults: the four norm and trimming flags start at 0, and local_knot_vec plus the
            // three shape-function flags start at 1.
            this.norm_surface = 0;
            this.norm_curve = 0;
            this.norm_trimming_curve = 0;
            this.untrimmed_trimming_curve = 0;
            this.local_knot_vec = 1;
            this.shape_func = 1;
            this.deriv_shape_func = 1;
            this.deriv2_shape_func = 1;
        }

        /// <summary>
        /// Overwrites all eight flags at once, in the same order as the constructor assigns them;
        /// ID is left unchanged.
        /// </summary>
        public void modify_Output(
            int _norm_surface, int _norm_curve, int _norm_trimming_curve,int _untrimmed_trimming_curve, int _local_knot_vec,
            int _shape_func, int _deriv_shape_func, int _deriv2_shape_func)
        {
            this.norm_surface = _norm_surface; this.norm_curve = _norm_curve; 
            this.norm_trimming_curve = _norm_trimming_curve; this.untrimmed_trimming_curve = _untrimmed_trimming_curve; this.local_knot_vec = _local_knot_vec; this.shape_func = _shape_func; this.deriv_shape_func = _deriv_shape_func;
            this.deriv2_shape_func = _deriv2_shape_func;
        }

        ///<summary>
        ///set all ouput requests to zero
        ///</summary>
        public void uncheck_all()
        {
            // Resets all eight flags to 0, including the ones the constructor turns on; ID keeps
            // its value.
            this.norm_surface = 0;
            this.norm_curve = 0;
            this.norm_trimming_curve = 0;
            this.untrimmed_trimming_curve = 0;
            this.local_knot_vec = 0;
            this.shape_func = 0;
            this.deriv_shape_func = 0;
            this.deriv2_shape_func = 0;
        }


    }
}
