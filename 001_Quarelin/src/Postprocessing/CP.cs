using System;
using System.Collections.Generic;

using Rhino.Geometry;

namespace Quarelin.Postprocessing
{
    public class CP
    {
        /// <summary>
        /// Get & Set the location of the control point.
        /// </summary>
        private Point3d loc;
        public Point3d Location { get { return loc; } set { loc = value; } }

        /// <summary>
        /// Get & Set the ID of the control point. 
        /// </summary>
        private int id;
        public int ID { get { return id; } set { id = value; } }

        /// <summary>
        /// Get & Set the ID of the patch to which the control point belongs. 
        /// </summary>
        private int patch;
        public int ID_Patch { get { return patch; } set { patch = value; } }

        /// <summary>
        /// Boolean value indicating whether the control point is active or not. 
        /// </summary>
        private bool active;
        public bool isActive { get { return active; } set { active = value; } }

        /// <summary>
        /// Get & Set the position topology of the control point. 
        /// </summary>
        private int[] pos;
        public int[] Position { get { return pos; } set { pos = value; } }

        /// <summary>
        /// Boolean value indicating whether it is a support point or not.
        /// </summary>
        private bool isVincolo;
        public bool isSupport { get { return isVincolo; } set { isVincolo = value; } }

        /// <summary>
        /// Weight of respective support
        /// </summary>
        private double weight;
        public double Weight { get {return weight; } set { weight = value; } }

        /// <summary>
        /// Results given on respective control point.
        /// </summary>
        /// <remarks>
        /// Size is equal to Number of LoadCombinations
        /// </remarks>
        /// <example>
        /// Access all point values of result "Deformation" for Loadcase #1 using
        /// _CP[i].getCPResult(1, "Deformation");
        /// </example>
        private Dictionary<int, ResultDictionary> cp_dic;
        public Dictionary<int, ResultDictionary> CP_Results { get { return cp_dic; } set { cp_dic = value; } }


        public CP(int ID, int ID_Patch, Point3d Location, int[] Position, double weight)
        {
            this.ID = ID;
            this.ID_Patch = ID_Patch;

            this.Location = Location;
            // The topology array is kept by reference, not copied.
            this.Position = Position;

            // Every new control point starts inactive and not a support; callers set these flags
            // afterwards.
            this.isActive = false;
            this.isSupport = false;

            this.Weight = weight;
        }

        /// <summary>
        /// Methods which adds a Result to the Control Point GP_Result dictionary 
        /// </summary>
        /// <param name="lc">Loadcase number for which Result is stored</param>
        /// <param name="name">Name of Result, e.g. "Displacement", "Region of Interest"</param>
        /// <param name="ResultValue">Vector of Result</param>
        /// <remarks>Instead of having the redundant Information of the LoadCase-Number stored in the Dictionary Result(Object) the "Key" serves as a Reference</remarks>
        public void AddResult(int lc, string name, double[] ResultValue)
        {
            // The results table is built lazily, so a point that never received a result keeps
            // CP_Results as null.
            if (CP_Results == null)
            {
                CP_Results = new Dictionary<int, ResultDictionary>();
            }

            if (!CP_Results.ContainsKey(lc))
            {
                ResultDictionary res_dic = new ResultDictionary();
                // LC_Number always mirrors the dictionary key, since entries are only created here
                // with the same lc.
                res_dic.LC_Number = lc;
                CP_Results.Add(lc, res_dic);
            }

            // Guards against a ResultDictionary whose inner table was set to null from outside
            // this class.
            if (CP_Results[lc].Results_ofLoadCase == null)
            {
                CP_Results[lc].Results_ofLoadCase = new Dictionary<string, Result>();
            }

            // Result entries are created on first use for each name, so one load case can hold any
            // number of named vectors.
            if (!CP_Results[lc].Results_ofLoadCase.ContainsKey(name))
            {
                Result res = new Result();
                res.Name = name;
                CP_Results[lc].Results_ofLoadCase.Add(name, res);
            }

            // A repeated call with the same load case and name replaces the earlier vector; the
            // array is stored by reference, so later changes the caller makes to it show up here.
            CP_Results[lc].Results_ofLoadCase[name].ResultValue = ResultValue;
        }

        /// <summary>
        /// This method Returns a Double Array containing the requested results. 
        /// </summary>
        /// <param name="lc">Loadcase number</param>
        /// <param name="name">Name of Result, e.g. "Displacement", "Region of Interest"</param>
        /// <returns>Vector of Result</returns>
        /// <exception cref="System.Exception">Result ... are not part of the DataBase!</exception>
        /// <exception cref="System.Exception">LoadCase ... is not part of the DataBase!</exception>
        public double[] getCPResult(int lc, string name)
        {
            // The load case is checked first, so a missing load case is reported even when the
            // name would also be missing.
            if (!CP_Results.TryGetValue(lc, out ResultDictionary rd))
            {
                throw new Exception("LoadCase " + lc + " is not part of the DataBase!");
            }
            else
            {
                if (!rd.Results_ofLoadCase.TryGetValue(name, out Result clc_Results))
                {
                    throw new Exception(" " + name + " Result for LoadCase " + lc + " are not part of the DataBase!");
                }
            }

            return rd.Results_ofLoadCase[name].ResultValue;
        }
    }

    /// <summary>
    /// Groups all named results of one load case under its number.
    /// </summary>
    public class ResultDictionary
    {
        private int lc_num;
        public int LC_Number { get { return lc_num; } set { lc_num = value; } }


        private Dictionary<string, Result> lc_res;
        public Dictionary<string, Result> Results_ofLoadCase { get { return lc_res; } set { lc_res = value; } }

    }

    /// <summary>
    /// Object containing a result vector with given name. 
    /// </summary>
    public class Result
    {
        private string name;
        private double[] res;
        public string Name { get { return name; } set { name = value; } }
        public double[] ResultValue { get { return res; } set { res = value; } }
    }

}
