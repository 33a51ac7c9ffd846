using System.Collections.Generic;

namespace TeDaSharp.UserData
{
    /// <summary>
    /// data shared by the structural surfaces and curves: ids in the input file and grouping
    /// </summary>
    public class ElementData
    {
        private int _id;
        private int _partID = 1;
        private int _groupID;
        private List<int> _couplingIDs = new List<int>() { 0 };
        private bool _isAnalysis;

        /// <summary>
        /// id of the design element (DE-EL) in the input file
        /// </summary>
        public int ID { get { return _id; } set { _id = value; } }
        /// <summary>
        /// id of the part (EL-PART)
        /// </summary>
        public int PartID { get { return _partID; } set { _partID = value; } }
        /// <summary>
        /// group of the element and the groups it couples with
        /// </summary>
        public int GroupID { get { return _groupID; } set { _groupID = value; } }
        public List<int> CouplingIDs { get { return _couplingIDs; } set { _couplingIDs = value; } }
        public bool isAnalysis { get { return _isAnalysis; } set { _isAnalysis = value; } }

        public virtual List<List<string>> getCaratProperties(int elementIndex)
        {
            return new List<List<string>> { new List<string>(), new List<string>() };
        }
    }
}
