/*
 * Holds the data of an element load as it is handed between components: direction components, a
 * factor, a type string, the load cases it belongs to, an optional load curve and coupling group
 * data. The surface subclass adds the loaded Brep. getName is virtual so callers can tell the
 * concrete kind, while ToString gives the short display label.
 */
using System.Collections.Generic;
using Rhino.Geometry;
using TeDaSharp;

namespace Quarelin.StructuralElements
{
    public class StructuralBcElementLoad
    {
        private LDCurve ldCurve;
        private List<int> ldComIDs;
        private double dirX;
        private double dirY;
        private double dirZ;
        private double loadFactor;
        private string loadType;
        private int groupID;
        private List<int> iDofCoupeling;

        // null: constant load
        public LDCurve LDCurve { get => ldCurve; set => ldCurve = value; }
        // ids of the load cases (load combinations) the load belongs to
        public List<int> LdComIDs { get => ldComIDs; set => ldComIDs = value; }

        /// <summary>
        /// The direction components are stored exactly as given; nothing here normalises them.
        /// </summary>
        public double directionX { get => dirX; set => dirX = value; }
        public double directionY { get => dirY; set => dirY = value; }
        public double directionZ { get => dirZ; set => dirZ = value; }
        public double factor { get => loadFactor; set => loadFactor = value; }
        // DEAD, SNOW, PRES, PRES_FL, ...
        public string type { get => loadType; set => loadType = value; }

        public int GroupID { get => groupID; set => groupID = value; }
        public List<int> CouplingIDs { get => iDofCoupeling; set => iDofCoupeling = value; }

        public virtual string getName()
        {
            return "StructuralBcElementLoad";
        }
    }
    /// <summary>
    /// A class for a load on a surface
    /// </summary>
    public class StructuralBcElementLoadSurface : StructuralBcElementLoad
    {
        private Brep brep;

        public Brep Brep { get => brep; set => brep = value; }

        //default constructor 
        public StructuralBcElementLoadSurface()
        {

        }

        /// <summary>
        /// GroupID is always 0 and CouplingIDs always [0] here, whatever the load. LDCurve is left
        /// null, which makes the load constant. The ldcomid list is stored by reference, so later
        /// changes by the caller show through.
        /// </summary>
        public StructuralBcElementLoadSurface(Brep Brep, double directionX, double directionY, double directionZ, double factor, string type, List<int> ldcomid)
        {
            this.Brep = Brep;
            this.directionX = directionX;
            this.directionY = directionY;
            this.directionZ = directionZ;
            this.factor = factor;
            this.type = type;
            this.GroupID = 0;
            this.CouplingIDs = new List<int>() { 0 };
            this.LdComIDs = ldcomid;
        }

        public override string getName()
        {
            return "StructuralBcElementLoadSurface";
        }

        public override string ToString()
        {
            return "SurfaceLoad";
        }
    }
}
