/*
 * Carries on a surface object a load, a support or both, along with the edges they apply to and
 * the group and coupling ids of the structural surfaces they reach. addLoad and addSupport build
 * the element from plain values and replace any earlier load or support, leaving the other one as
 * it is. A new instance starts with no edges, group 0 and the coupling list {0}. OnDuplicate
 * assigns every field, so the source and the copy share one edge list and one coupling list.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TeDaSharp.Elements;

namespace TeDaSharp.UserData
{
    /// <summary>
    /// user data of a surface that carries a boundary condition (surface load or surface support) onto the structural surfaces it meets
    /// </summary>
    [Guid("C47A9E03-61D2-4B8F-A5E6-9B3D07F2C184")]
    public class UserDataSurfaceBc : Rhino.DocObjects.Custom.UserData
    {
        private SurfaceLoad _load;
        private SurfaceSupport _support;
        private List<int> _edgeIndices;
        private int _groupID;
        private List<int> _couplingIDs;

        public SurfaceLoad load { get => _load; set => _load = value; }
        public SurfaceSupport support { get => _support; set => _support = value; }
        /// <summary>
        /// edges of the structural brep that are supported; empty = the whole surface
        /// </summary>
        public List<int> EdgeIndices { get => _edgeIndices; set => _edgeIndices = value; }
        public int GroupID { get => _groupID; set => _groupID = value; }
        public List<int> CouplingIDs { get => _couplingIDs; set => _couplingIDs = value; }

        public UserDataSurfaceBc()
        {
            this.EdgeIndices = new List<int>();
            this.GroupID = 0;
            // The default coupling list holds a single 0 rather than being empty, the same default
            // ElementData uses.
            this.CouplingIDs = new List<int>() { 0 };
        }

        public void addLoad(double directionX, double directionY, double directionZ, double factor, string type)
        {
            // Each call replaces the previous load object outright; loads do not accumulate.
            this.load = new SurfaceLoad(directionX, directionY, directionZ, factor, type);
        }

        public void addSupport(bool dispX, bool dispY, bool dispZ, bool clamped)
        {
            // The four -1 values are passed as they stand; only the three displacement flags and
            // clamped come from the caller.
            this.support = new SurfaceSupport(-1, -1, -1, -1, dispX, dispY, dispZ, clamped);
        }

        protected override void OnDuplicate(Rhino.DocObjects.Custom.UserData source)
        {
            UserDataSurfaceBc src = source as UserDataSurfaceBc;
            if (src != null)
            {
                this.load = src.load;
                this.support = src.support;
                this.EdgeIndices = src.EdgeIndices;
                this.GroupID = src.GroupID;
                this.CouplingIDs = src.CouplingIDs;
            }
        }
    }
}
