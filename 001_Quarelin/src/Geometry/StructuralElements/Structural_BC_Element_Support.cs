/*
 * Stores support boundary conditions. A base class holds a geometry, flags for translations,
 * clamping and rotations, constraint direction vectors, a group id and coupling ids. A subclass
 * ties these to a Brep and a list of edge indices. The subclass's full constructor sets every flag
 * and the directions from its arguments, sets GroupID to 0 and sets CouplingIDs to a single 0.
 * getName and ToString return fixed labels, and getName is virtual so each subclass can report its
 * own name.
 */
using Rhino.Geometry;
using System.Collections.Generic;
using Rhino;
using TeDaSharp.UserData;
using TeDaSharp.Refinement;
using System.Windows.Forms;
using TeDaSharp.Analyses;

namespace Quarelin.StructuralElements
{
    public class StructuralBcElementSupport
    {
        /// <summary>
        /// Geometry is virtual, so subclasses can redirect it; the surface subclass stores its own
        /// Brep separately in Brp.
        /// </summary>
        private GeometryBase geometry;
        /// <summary>
        /// Despite the Error suffix, these fields are the constraint flags themselves, exposed
        /// through dispX through rotT3.
        /// </summary>
        private bool dispXError;
        private bool dispYError;
        private bool dispZError;
        private bool clamperError;
        private bool rotXError;
        private bool rotYError;
        private bool rotZError;
        private bool rotT1Error;
        private bool rotT2Error;
        private bool rotT3Error;
        /// <summary>
        /// The number of vectors is not tied to the flags; callers supply whatever list they use.
        /// </summary>
        private List<Vector3d> dirOfConstraints;

        private int groupID;
        private List<int> iDofCoupeling;

        public virtual GeometryBase Geometry { get => geometry; set => geometry = value; }

        public bool dispX { get => dispXError; set => dispXError = value; }
        public bool dispY { get => dispYError; set => dispYError = value; }
        public bool dispZ { get => dispZError; set => dispZError = value; }

        public bool clamped { get => clamperError; set => clamperError = value; }

        public bool rotX { get => rotXError; set => rotXError = value; }
        public bool rotY { get => rotYError; set => rotYError = value; }
        public bool rotZ { get => rotZError; set => rotZError = value; }

        public bool rotT1 { get => rotT1Error; set => rotT1Error = value; }
        public bool rotT2 { get => rotT2Error; set => rotT2Error = value; }
        public bool rotT3 { get => rotT3Error; set => rotT3Error = value; }

        public List<Vector3d> directions { get => dirOfConstraints; set => dirOfConstraints = value; }

        public int GroupID { get => groupID; set => groupID = value; }
        public List<int> CouplingIDs { get => iDofCoupeling; set => iDofCoupeling = value; }

        public virtual string getName()
        {
            return "StructuralBcElementSupport";
        }
    }
    /// <summary>
    /// A class for a support on a surface
    /// </summary>
    public class StructuralBcElementSupportSurface : StructuralBcElementSupport
    {
        #region Fields
        private Brep brp;

        private List<int> EdgeIndex;
        #endregion

        #region Properties
        public Brep Brp { get => brp; set => brp = value; }
        public List<int> EdgeIndices { get => EdgeIndex; set => EdgeIndex = value; }
        #endregion
        /// <summary>
        /// Leaves Brp, EdgeIndices, directions and CouplingIDs null and every flag false, so a
        /// caller has to set them before use.
        /// </summary>
        public StructuralBcElementSupportSurface()
        {

        }

        /// <summary>
        /// The Brep and both lists are stored by reference, so later changes the caller makes to
        /// these lists show through this support.
        /// </summary>
        public StructuralBcElementSupportSurface(Brep brp, List<int> indices, bool dispX, bool dispY, bool dispZ, bool clamped, bool rotX, bool rotY, bool rotZ, bool rotT1, bool rotT2, bool rotT3, List<Vector3d> directions)
        {
            this.Brp = brp;
            this.EdgeIndices = indices;
            this.dispX = dispX;
            this.dispY = dispY;
            this.dispZ = dispZ;
            this.clamped = clamped;
            this.rotX = rotX;
            this.rotY = rotY;
            this.rotZ = rotZ;
            this.rotT1 = rotT1;
            this.rotT2 = rotT2;
            this.rotT3 = rotT3;
            this.directions = directions;
            this.GroupID = 0;
            // Defaults to group 0 with a single coupling id of 0.
            this.CouplingIDs = new List<int> { 0 };

        }

        public override string getName()
        {
            return "StructuralBcElementSupportSurface";
        }
        #region Overrides
        /// <summary>
        /// Returns a shorter label than getName, which gives the full class name.
        /// </summary>
        public override string ToString()
        {
            return "SupportSurface";
        }
        #endregion
    }
}
