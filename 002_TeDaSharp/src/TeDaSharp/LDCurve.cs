using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TeDaSharp
{
    /// <summary>
    /// load-displacement (load-time) curve: load factor VAL at the step TIME, discrete points
    /// </summary>
    public class LDCurve
    {
        private int _id;
        private List<int> _timeList;
        private List<double> _valueList;
        private bool _isDummy;
        private bool _isGlobalDummy;
        private int _timeforSameLength;
        private double _valueforSameLength;

        public int ID { get { return _id; } set { _id = value; } }
        public List<int> TimeList { get { return _timeList; } set { _timeList = value; } }
        public List<double> ValueList { get { return _valueList; } set { _valueList = value; } }
        /// <summary>
        /// curve created by default for a load (not given by the user), stretched to the longest curve
        /// </summary>
        public bool isDummy { get { return _isDummy; } set { _isDummy = value; } }
        /// <summary>
        /// global curve created by default for the analysis (not given by the user)
        /// </summary>
        public bool isGlobalDummy { get { return _isGlobalDummy; } set { _isGlobalDummy = value; } }
        public int TimeforSameLength { get { return _timeforSameLength; } set { _timeforSameLength = value; } }
        public double ValueforSameLength { get { return _valueforSameLength; } set { _valueforSameLength = value; } }

        public LDCurve(int id, List<int> timeList, List<double> valueList)
        {
            ID = id;
            TimeList = timeList;
            ValueList = valueList;
        }

        /// <summary>
        /// stretches the time axis so that the last time equals the given (longest) time
        /// </summary>
        public void scaleToLongest(int longest)
        {
            int last = TimeList.Last();
            if (last == 0)
                return;
            for (int i = 0; i < TimeList.Count; i++)
                TimeList[i] = (int)Math.Round((double)TimeList[i] * longest / last);
        }

        public List<string> getCaratLDCurve()
        {
            List<string> curve = new List<string> { "!===================================================================", "LD-CURVE " + ID + "  TYPE=DISCRETE" };
            for (int i = 0; i < TimeList.Count; i++)
                curve.Add("  TIME=" + TimeList[i] + "  VAL=" + ValueList[i].ToString("R", CultureInfo.InvariantCulture));
            return curve;
        }

        public Dictionary<string, object> getCaratLDCurveJSON()
        {
            return new Dictionary<string, object>
            {
                { "ID", ID },
                { "TYPE", "DISCRETE" },
                { "TIME", TimeList },
                { "VAL", ValueList }
            };
        }
    }
}
