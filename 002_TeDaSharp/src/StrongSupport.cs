/*
 * Describes a Dirichlet support: one flag per displacement or rotation says whether it is fixed,
 * and matching values give prescribed displacements or torsion rotation, defaulting to zero. It
 * also holds direction vectors, a property ID, load-combination IDs and an LDCurve, and writes
 * itself as a Carat load-case line or JSON entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeDaSharp.ElementProperties;

namespace TeDaSharp.Elements
{
    public class StrongSupport
    {
        private double _dispX;
        private double _dispY;
        private double _dispZ;
        private double _rot_tor;

        private bool _bool_dispX;
        private bool _bool_dispY;
        private bool _bool_dispZ;
        private bool _bool_rot;
        private bool _bool_rot_tor;

        private List<List<double>> _directions;  //[0] -> list of x, y and z components of each direction
        private int _propertyID;

        /// <summary>
        /// Load-combination IDs consulted when filtering JSON output; no constructor here creates
        /// the list.
        /// </summary>
        private List<int> _LdCom_id;
        private LDCurve _LdCurve;

        public double dispX { get { return _dispX; } set { _dispX = value; } }
        public double dispY { get { return _dispY; } set { _dispY = value; } }
        public double dispZ { get { return _dispZ; } set { _dispZ = value; } }
        public double rot_tor { get { return _rot_tor; } set { _rot_tor = value; } }

        public bool bool_dispX { get { return _bool_dispX; } set { _bool_dispX = value; } }
        public bool bool_dispY { get { return _bool_dispY; } set { _bool_dispY = value; } }
        public bool bool_dispZ { get { return _bool_dispZ; } set { _bool_dispZ = value; } }
        public bool bool_rot { get { return _bool_rot; } set { _bool_rot = value; } }
        public bool bool_rot_tor { get { return _bool_rot_tor; } set { _bool_rot_tor = value; } }

        public List<List<double>> directions { get { return _directions; } set { _directions = value; } }

        public int propertyID
        {
            get { return _propertyID; }
            set { _propertyID = value; }
        }
        public List<int> LdCom_id
        {
            get { return _LdCom_id; }
            set { _LdCom_id = value; }
        }
        public LDCurve LdCurve
        {
            get { return _LdCurve; }
            set { _LdCurve = value; }
        }

        public StrongSupport() { }

        public StrongSupport(bool b_dispX, bool b_dispY, bool b_dispZ, bool b_rot = false, bool b_rot_tor = false, double dispX = 0.0, double dispY = 0.0, double dispZ = 0.0, double rot_tor = 0.0)
        {
            this.bool_dispX = b_dispX;
            this.bool_dispY = b_dispY;
            this.bool_dispZ = b_dispZ;
            this.bool_rot = b_rot;
            this.bool_rot_tor = b_rot_tor;
            this.dispX = dispX;
            this.dispY = dispY;
            this.dispZ = dispZ;
            this.rot_tor = rot_tor;
            // Property ID starts at 0; directions, LdCom_id and LdCurve stay null until set from
            // outside.
            this.propertyID = 0;
        }

        /// <summary>
        /// For counter 3 and the default ldcom_id 1 this returns "1  TYPE=BC-DIRICHLET   3"; the
        /// support's own flags and values are not written.
        /// </summary>
        public string getCaratLoadCase(int counter, int ldcom_id = 1)
        {
            string load_case = ldcom_id +"  TYPE=BC-DIRICHLET   " + counter.ToString();

            return load_case;
        }

        public Dictionary<string, object> getCaratLoadCaseJSON(int counter, int ldcom_id = -1)
        {
            // An ldcom_id of -1 disables filtering; any other value needs LdCom_id to be set, and
            // a combination not in it yields an empty dictionary so the support is left out.
            if (ldcom_id != -1 && !this.LdCom_id.Contains(ldcom_id)) return new Dictionary<string, object>();
            var output = new Dictionary<string, object> {
                { "TYPE", "BC-DIRICHLET" },
                { "ID", counter.ToString()},
            };
            return output;
        }
    }
}
