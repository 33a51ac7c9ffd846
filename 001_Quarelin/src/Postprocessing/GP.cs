using Rhino.Geometry;

using System;
using System.Globalization;
using Rhino.Display;

using System.Collections.Generic;
using System.Linq;

using System.Drawing;

namespace Quarelin.Postprocessing
{
    /// <summary>
    /// A Gauss point read from one line of the solver output file, with its results grouped by load
    /// case number.
    /// </summary>
    public class GP
    {
        /// <summary>
        /// Get & Set the ID of the Gauss Point (GP) 
        /// </summary>
        private int id;
        public int ID { get { return id; } set { id = value; } }

        /// <summary>
        /// Get & Set the patch ID for which the GP belongs 
        /// </summary>
        private int patch;
        public int ID_Patch { get { return patch; } set { patch = value; } }

        /// <summary>
        /// Get & Set parameter value of the Gauss Points (read from the output file)
        /// </summary>
        private double[] uv;
        public double[] UV { get { return uv; } set { uv = value; } }

        /// <summary>
        /// Boolean value indicating whether the Gauss Point is a support Point
        /// </summary>
        private bool isVincolo;
        public bool isSupport { get { return isVincolo; } set { isVincolo = value; } }

        /// <summary>
        /// Results given on respective Gauss Point.
        /// </summary>
        private Dictionary<int, ResultDictionary> gp_dic;
        public Dictionary<int, ResultDictionary> GP_Results { get { return gp_dic; } set { gp_dic = value; } }


        public GP(){ }

        /// <summary>
        /// Constructor with input string variable
        /// </summary>
        /// <param name="line">Input Strings</param>
        public GP(string line)
        {
            // Splitting on single spaces leaves empty tokens wherever spaces repeat. Removing them
            // turns "GP  12 3 0.5" into four tokens. Token 0 is never read.
            List<string> Temp = line.Split(' ').ToList();
            Temp.RemoveAll(String.IsNullOrEmpty);

            ID = Convert.ToInt32(Temp[1]);
            ID_Patch = Convert.ToInt32(Temp[2]);

            // Exactly five tokens gives a (u, v) pair. Any other count keeps only token 3, so UV
            // holds one value. A line with fewer than four tokens throws.
            if (Temp.Count == 5)
            {
                // InvariantCulture makes "0.25" parse with a dot, whatever the machine locale is.
                UV = new double[] { Convert.ToDouble(Temp[3], CultureInfo.InvariantCulture), Convert.ToDouble(Temp[4], CultureInfo.InvariantCulture) };
            }
            else
            {
                UV = new double[] { Convert.ToDouble(Temp[3], CultureInfo.InvariantCulture) };
            }

            isSupport = false;
        }

        /// <summary>
        /// Method to Print out information GP-ID and associated PatchID.
        /// </summary>
        /// <returns>String with Information</returns>
        public override string ToString()
        {
            // UV has either one or two entries, as the constructor sets it, so only those two
            // cases are formatted.
            if (UV.Length == 1)
            {
                return string.Format("GP #{0}\n\t\tPatch: {1}\nUV:{2}", ID, ID_Patch, UV[0]);
            }
            return string.Format("GP #{0}\n\t\tPatch: {1}\nUV:{2},{3}", ID, ID_Patch, UV[0], UV[1]);
        }

        /// <summary>
        /// This method computes the 3D-location using the uv-parameter.
        /// </summary>
        /// <returns>Vertex</returns>
        public Point3d getLocation()
        {
            // The point is built straight from the parameter values and is not evaluated on any
            // surface. UV {0.25, 0.75} gives (0.25, 0.75, 0), and UV {0.25} gives (0.25, 0, 0).
            if (UV.Length == 1)
            {
                return new Point3d(UV[0], 0, 0);
            }
            else
            {
                return new Point3d(UV[0], UV[1], 0);
            }
        }

        /// <summary>
        /// Methods which adds a Result to the Gauss Point GP_Result dictionary 
        /// </summary>
        /// <param name="lc">Loadcase number for which Result is stored</param>
        /// <param name="name">Name of Result, e.g. "Displacement", "ROI"</param>
        /// <param name="ResultValue">Vector of Result</param>
        /// <remarks>Instead of having the redundant Information of the LoadCase-Number stored in the Dictionary Result(Object) the "Key" serves as a Reference</remarks>
        public void AddResult(int lc, string name, double[] ResultValue)
        {
            // Both dictionary levels are created on first use, so AddResult also works on a GP
            // made with the empty constructor.
            if (GP_Results == null)
            {
                GP_Results = new Dictionary<int, ResultDictionary>();
            }

            if (!GP_Results.ContainsKey(lc))
            {
                ResultDictionary res_dic = new ResultDictionary();
                res_dic.LC_Number = lc;
                GP_Results.Add(lc, res_dic);
            }

            if (GP_Results[lc].Results_ofLoadCase == null)
            {
                GP_Results[lc].Results_ofLoadCase = new Dictionary<string, Result>();
            }

            if (!GP_Results[lc].Results_ofLoadCase.ContainsKey(name))
            {
                Result res = new Result();
                res.Name = name;
                GP_Results[lc].Results_ofLoadCase.Add(name, res);
            }

            // A second call with the same load case and name replaces the stored array and does
            // not append to it.
            GP_Results[lc].Results_ofLoadCase[name].ResultValue = ResultValue;
        }

        /// <summary>
        /// This method Returns a Double Array containing the requested results. 
        /// </summary>
        /// <param name="lc">Loadcase number</param>
        /// <param name="name">Name of Result, e.g. "Displacement", "ROI"</param>
        /// <returns>Vector of Result</returns>
        /// <exception cref="System.Exception">Result ... are not part of the DataBase!</exception>
        /// <exception cref="System.Exception">LoadCase ... is not part of the DataBase!</exception>
        public double[] getGPResult(int lc, string Name, bool _strict = true)
        {
            double[] res = new double[3];

            // A missing load case always throws, even when _strict is false.
            if (!GP_Results.TryGetValue(lc, out ResultDictionary rd))
            {
                throw new Exception(" LoadCase " + lc + " is not part of the DataBase!");
            }
            else
            {
                // The name includes its quotation marks. For this result alone, a missing entry
                // returns null even when _strict is true.
                if (Name == "\"Base Vec of Cross Section\"")
                {
                    if (!rd.Results_ofLoadCase.TryGetValue(Name, out Result clc_Results))
                    {
                        res = null;
                    }
                    else
                    {
                        res = rd.Results_ofLoadCase[Name].ResultValue;
                    }
                }
                else
                {
                    if (!rd.Results_ofLoadCase.TryGetValue(Name, out Result clc_Results))
                    {
                        // For every other name, a missing entry throws under _strict and otherwise
                        // returns null, so non-strict callers must check for null.
                        if (_strict) { throw new Exception(" " + Name + " Results for LoadCase " + lc + " are not part of the DataBase!"); }
                        else { res = null; }
                    }
                    else
                    {
                        res = rd.Results_ofLoadCase[Name].ResultValue;
                    }
                }
            }
            return res;
        }
    }
}
