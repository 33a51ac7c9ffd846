/*
 * Holds the analysis data attached to one Rhino edge object: its topology ids, the conditions set
 * on it (support, prescribed displacement, cord, rod, edge and loop loads, couplings, connections,
 * vertex supports) and grouping ids. The add and delete methods edit those conditions. The
 * getCarat methods turn the set conditions into CARAT++ text lines or JSON dictionaries, and the
 * getKratos methods turn them into Kratos dictionaries. Index and counter arguments passed by ref
 * are shared with the caller, so the caller keeps element and condition numbering running across
 * many edges. Rhino calls the serializer overrides, which persist support, cord, load, rod and
 * displacement as JSON strings inside an archivable dictionary.
 */
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using System;
using System.Collections.Generic; 
using System.Runtime.InteropServices;
using System.Web.Script.Serialization;
using TeDaSharp.Elements; 

namespace TeDaSharp.UserData
{
    /// <summary>
    /// Rhino requires a fixed Guid on a custom UserData class so it can match the stored data to
    /// this class when a document is read back; changing it would stop earlier files from restoring
    /// this data.
    /// </summary>
    [Guid("E9F92FF3-F067-46BB-8F93-AD14B5C13554")]
    public class UserDataEdge : Rhino.DocObjects.Custom.UserData
    {
        #region properties

        // Topology & hierarchical relation
        private int id; public int ID { get => id; set => id = value; }
        /// <summary>
        /// Defaults to 1 in the integer constructors and is passed as the part number to every
        /// CARAT++ and JSON element writer below.
        /// </summary>
        private int partID; public int PartID { get => partID; set => partID = value; }
        /// <summary>
        /// Passed to the rod element writer together with relElID in getCaratPropertiesRod.
        /// </summary>
        private int _relPatchPar; public int relPatchPar { get => _relPatchPar; set => _relPatchPar = value; }
        /// <summary>
        /// Passed as the last argument to the loop load writer in getCaratPropertiesLoad.
        /// </summary>
        private int _relPatchLoop; public int relPatchLoop { get => _relPatchLoop; set => _relPatchLoop = value; }
        /// <summary>
        /// Passed to the rod element writer in getCaratPropertiesRod.
        /// </summary>
        private int _relElID; public int relElID { get => _relElID; set => _relElID = value; }

        // reference line
        private bool _has_ref; public bool has_ref { get => _has_ref; set => _has_ref = value; }

        // Constraints conditions
        private BRepElementEdgeSupport _support; public BRepElementEdgeSupport support { get => _support; set => _support = value; }
        /// <summary>
        /// Single-valued conditions (support, disp, cord, load, rod, load_loop) are null when not
        /// assigned; the export methods emit nothing for a null one, and ShouldWrite decides from
        /// five of them.
        /// </summary>
        private BRepElementEdgeDisplacement _disp; public BRepElementEdgeDisplacement disp { get => _disp; set => _disp = value; }
        /// <summary>
        /// Not created by any constructor, so it stays null until assigned from outside or copied
        /// from another instance.
        /// </summary>
        private List<BRepElementVertexDisplacement> _vertexdisp; public List<BRepElementVertexDisplacement> vertexdisp { get => _vertexdisp; set => _vertexdisp = value; }
        /// <summary>
        /// Created empty by both integer constructors; addVertexSupport and deleteVertexSupport
        /// call Clear on it, so it must not be null when they run.
        /// </summary>
        private List<BRepElementVertexSupport> _vertexsupp; public List<BRepElementVertexSupport> vertexsupp { get => _vertexsupp; set => _vertexsupp = value; }
        /// <summary>
        /// Created empty by both integer constructors; addEdgeConnecting searches and adds to it
        /// and getCaratPropertiesConnecting iterates it, so it must not be null there.
        /// </summary>
        private List<BRepElementEdgeConnecting> _edgeConnects; public List<BRepElementEdgeConnecting> edgeConnects { get => _edgeConnects; set => _edgeConnects = value; }
        private BRepElementEdgeCord _cord; public BRepElementEdgeCord cord { get => _cord; set => _cord = value; }
        private BRepElementEdgeLoad _load; public BRepElementEdgeLoad load { get => _load; set => _load = value; }
        private BRepElementEdgeRod _rod; public BRepElementEdgeRod rod { get => _rod; set => _rod = value; }
        /// <summary>
        /// Starts null and is created lazily by addEdgeCoupling; deleteEdgeCoupling sets it back to
        /// null instead of clearing it.
        /// </summary>
        private List<BRepElementEdgeCoupling> _coupling; public List<BRepElementEdgeCoupling> coupling { get => _coupling; set => _coupling = value; }
        /// <summary>
        /// Loop load exported together with the edge load in getCaratPropertiesLoad, after it,
        /// taking the next element index and counter.
        /// </summary>
        private BRepElementLoopLoad _load_loop; public BRepElementLoopLoad load_loop { get => _load_loop; set => _load_loop = value; }

        // For groups of edges
        private int groupID; public int GroupID { get => groupID; set => groupID = value; }
        /// <summary>
        /// Initialised as a one-element list holding the group id, so a new edge starts coupled
        /// only to its own group.
        /// </summary>
        private List<int> couplingIDs; public List<int> CouplingIDs { get => couplingIDs; set => couplingIDs = value; }
        /// <summary>
        /// Copied by the copy constructor, DeepCopy and OnDuplicate, but not written by Write, so
        /// it is not kept in the saved file.
        /// </summary>
        private Rhino.DocObjects.ObjRef manual_coupling_curve; public Rhino.DocObjects.ObjRef manualCouplingCurve { get => manual_coupling_curve; set => manual_coupling_curve = value; }

        #endregion

        /// <summary>
        /// Starts the edge in group 0 with coupling ids {0} and part 1; every other condition stays
        /// null, and only the vertex support and edge connection lists are created.
        /// </summary>
        public UserDataEdge()
        {
            this.GroupID = 0;
            this.CouplingIDs = new List<int>() { 0 };
            this.PartID = 1;
            this.vertexsupp = new List<BRepElementVertexSupport>();
            this.edgeConnects = new List<BRepElementEdgeConnecting>();
        }

        /// <summary>
        /// Same as the default constructor except the group id; for example groupid 4 gives GroupID
        /// 4 and CouplingIDs {4}.
        /// </summary>
        public UserDataEdge(int groupid)
        {
            this.GroupID = groupid;
            this.CouplingIDs = new List<int>() { groupid };
            this.PartID = 1;
            this.vertexsupp = new List<BRepElementVertexSupport>();
            this.edgeConnects = new List<BRepElementEdgeConnecting>();
        }

        /// <summary>
        /// Copies every field by assignment, so list fields and the other reference-typed fields
        /// refer to the same objects as in ud_e; adding to vertexsupp through one instance shows in
        /// the other.
        /// </summary>
        public UserDataEdge(UserDataEdge ud_e)
        {
            this.ID = ud_e.ID;
            this.PartID = ud_e.PartID;
            this.relPatchPar = ud_e.relPatchPar;
            this.relPatchLoop = ud_e.relPatchLoop;
            this.relElID = ud_e.relElID;

            this.has_ref = ud_e.has_ref;

            this.support = ud_e.support;
            this.disp = ud_e.disp;
            this.vertexdisp = ud_e.vertexdisp;
            this.vertexsupp = ud_e.vertexsupp;
            this.edgeConnects = ud_e.edgeConnects;
            this.cord = ud_e.cord;
            this.load = ud_e.load;
            this.rod = ud_e.rod;
            this.coupling = ud_e.coupling;
            this.load_loop = ud_e.load_loop;

            this.GroupID = ud_e.GroupID;
            this.CouplingIDs = ud_e.CouplingIDs;
            this.manualCouplingCurve = ud_e.manualCouplingCurve;
        }

        /// <summary>
        /// Copies fields exactly as the copy constructor does, into this existing instance, and
        /// returns this so the call can be chained; lists are shared with ud_e, not duplicated.
        /// </summary>
        public UserDataEdge DeepCopy(UserDataEdge ud_e)
        {
            this.ID = ud_e.ID;
            this.PartID = ud_e.PartID;
            this.relPatchPar = ud_e.relPatchPar;
            this.relPatchLoop = ud_e.relPatchLoop;
            this.relElID = ud_e.relElID;

            this.has_ref = ud_e.has_ref;

            this.support = ud_e.support;
            this.disp = ud_e.disp;
            this.vertexdisp = ud_e.vertexdisp;
            this.vertexsupp = ud_e.vertexsupp;
            this.edgeConnects = ud_e.edgeConnects;
            this.cord = ud_e.cord;
            this.load = ud_e.load;
            this.rod = ud_e.rod;
            this.coupling = ud_e.coupling;
            this.load_loop = ud_e.load_loop;

            this.GroupID = ud_e.GroupID;
            this.CouplingIDs = ud_e.CouplingIDs;
            this.manualCouplingCurve = ud_e.manualCouplingCurve;
            return this;
        }

        #region METHODS

        #region ADD, CHANGE OR DELETE CONDITIONS

        /// <summary>
        /// Replaces any existing support with a new one built from the four flags; by default all
        /// three translations are fixed and rotation is free.
        /// </summary>
        public void addEdgeSupport(
            bool dispX = true,
            bool dispY = true,
            bool dispZ = true,
            bool rotation = false,
            List<List<double>> directions = null)
        {
            this.support = new BRepElementEdgeSupport(
                dispX,
                dispY,
                dispZ,
                rotation);

            // A null directions argument keeps whatever directions the new BRepElementEdgeSupport
            // created itself; otherwise the caller's list is assigned, not copied.
            if (directions != null)
            {
                this.support.directions = directions;
            }

            Rhino.RhinoApp.WriteLine("New support added!");
        }

        /// <summary>
        /// Assigns the given object as is, with no console message, unlike the flag-based overload.
        /// </summary>
        public void addEdgeSupport(BRepElementEdgeSupport EdgeSupport)
        {
            this.support = EdgeSupport;
        }

        public void deleteEdgeSupport()
        {
            this.support = null;
            Rhino.RhinoApp.WriteLine("Support deleted!");
        }

        /// <summary>
        /// A u or v of -1 is the default passed straight to BRepElementVertexSupport.
        /// </summary>
        public void addVertexSupport(
            double u = -1,
            double v = -1,
            bool dispX = true,
            bool dispY = true,
            bool dispZ = true,
            bool rotation = false,
            bool Overwrite = true)
        {
            BRepElementVertexSupport new_vsupp = new BRepElementVertexSupport(u, v,
                dispX, dispY, dispZ);

            // With Overwrite the list is emptied first, so it ends with exactly one vertex
            // support; without it the new one is appended after any existing ones.
            if (Overwrite == true)
            {
                this.vertexsupp.Clear();
                this.vertexsupp.Add(new_vsupp);
            }
            else
            {
                this.vertexsupp.Add(new_vsupp);
            }
            Rhino.RhinoApp.WriteLine("New support added!");
        }

        /// <summary>
        /// Same overwrite rule as the other overload, using the caller's object and printing no
        /// message.
        /// </summary>
        public void addVertexSupport(BRepElementVertexSupport VertexSupport, bool Overwrite = true)
        {
            if (Overwrite == true)
            {
                this.vertexsupp.Clear();
                this.vertexsupp.Add(VertexSupport);
            }
            else
            {
                this.vertexsupp.Add(VertexSupport);
            }
        }

        public void deleteVertexSupport()
        {
            this.vertexsupp.Clear();
            Rhino.RhinoApp.WriteLine("Support deleted!");
        }

        /// <summary>
        /// Note the argument order differs from the BRepElementEdgeCord constructor, which takes
        /// materialID first and prestress second.
        /// </summary>
        public void addCord(double prestress, double area, int materialID, bool is_fofi)
        {
            this.cord = new BRepElementEdgeCord(
                materialID,
                prestress,
                area,
                is_fofi);

            Rhino.RhinoApp.WriteLine("New cord added!");
        }

        public void deleteCord()
        {
            this.cord = null;
            Rhino.RhinoApp.WriteLine("Cord deleted!");
        }

        /// <summary>
        /// Precondition: a cord must be set, by addCord or by Read restoring one; with cord null
        /// the first member access throws NullReferenceException.
        /// </summary>
        public void checkCord(out double prestress, out double area, out int materialID)
        {
            prestress = this.cord.prestress;
            area = this.cord.area;
            materialID = this.cord.materialID;
        }

        /// <summary>
        /// The ldcomids list is stored by reference as the load's LdCom_id; a null list makes
        /// getCaratPropertiesLoad fall back to one load case with id 1.
        /// </summary>
        public void addLoad(double loadX, double loadY, double loadZ, double factor, string description, List<int> ldcomids)
        {
            this.load = new BRepElementEdgeLoad(loadX, loadY, loadZ, factor, description);
            this.load.LdCom_id = ldcomids;

            Rhino.RhinoApp.WriteLine("New load added!");
        }

        public void deleteLoad()
        {
            this.load = null;
            Rhino.RhinoApp.WriteLine("Load deleted!");
        }

        public void addLoadLoop(double loadX, double loadY, double loadZ, double factor, string description)
        {
            this.load_loop = new BRepElementLoopLoad(loadX, loadY, loadZ, factor, description);

            Rhino.RhinoApp.WriteLine("New load added!");
        }

        public void deleteLoadLoop()
        {
            this.load_loop = null;
            Rhino.RhinoApp.WriteLine("Load deleted!");
        }

        /// <summary>
        /// Only the material id comes from the caller; the remaining constructor arguments are
        /// fixed constants.
        /// </summary>
        public void addRod(int materialID)
        {
            this.rod = new BRepElementEdgeRod(
                materialID,
                1,
                1,
                1,
                1,
                0);

            Rhino.RhinoApp.WriteLine("New rod added!");
        }

        public void deleteRod()
        {
            this.rod = null;
            Rhino.RhinoApp.WriteLine("Rod deleted!");
        }

        /// <summary>
        /// Creates the coupling list on first use, then appends, so repeated calls accumulate
        /// couplings rather than replacing them.
        /// </summary>
        public void addEdgeCoupling(double[] _domain1, double[] _domain2, bool disp = true, bool rot = true, int master_id = -1, int slave_id = -1)
        {
            if (this.coupling == null) { this.coupling = new List<BRepElementEdgeCoupling>(); }

            this.coupling.Add(new BRepElementEdgeCoupling(_domain1, _domain2, disp, rot, master_id, slave_id));

            Rhino.RhinoApp.WriteLine("New coupling added!");
        }

        public void deleteEdgeCoupling()
        {
            this.coupling = null;

            Rhino.RhinoApp.WriteLine("Coupling deleted!");

        }

        /// <summary>
        /// Keeps one connection per exact domain quadruple: if an entry has the same four bounds it
        /// is removed before the new one is added, so its ids are replaced. For example two calls
        /// with (0,1,0,1) leave one entry holding the second call's master and slave ids.
        /// </summary>
        public void addEdgeConnecting(
            double u1_s, double u1_e, double u2_s, double u2_e,
            int master_id = -1, int slave_id = -1,
            int master_parid = -1, int slave_parid = -1)
        {
            // The match uses exact double equality, so bounds that differ only by rounding count
            // as a different connection and both are kept.
            if (this.edgeConnects.Exists(x => x.connectingDomain1[0] == u1_s && x.connectingDomain1[1] == u1_e &&
                                        x.connectingDomain2[0] == u2_s && x.connectingDomain2[1] == u2_e))
            {
                var matchedEdgeConnect = this.edgeConnects.Find(x => x.connectingDomain1[0] == u1_s && x.connectingDomain1[1] == u1_e &&
                                                                     x.connectingDomain2[0] == u2_s && x.connectingDomain2[1] == u2_e);

                this.edgeConnects.Remove(matchedEdgeConnect);
                Rhino.RhinoApp.WriteLine("Edge connection removed.");
            }

            this.edgeConnects.Add(
                new BRepElementEdgeConnecting(
                    u1_s,
                    u1_e,
                    u2_s,
                    u2_e,
                    master_id,
                    slave_id,
                    master_parid,
                    slave_parid));

            Rhino.RhinoApp.WriteLine("Edge connection added.");
        }

        /// <summary>
        /// Pushes the same degree and knot subdivision settings to each of the five single
        /// conditions that is set; couplings, edge connections, vertex supports and the loop load
        /// are left unchanged.
        /// </summary>
        public void changeRefinement(int PDeg, int KnotSubDivU, int KnotInsertType)
        {
            if (this.load != null) this.load.elementRefinementEdge.changeRefinement(PDeg, KnotSubDivU, KnotInsertType);
            if (this.support != null) this.support.elementRefinementEdge.changeRefinement(PDeg, KnotSubDivU, KnotInsertType);
            if (this.rod != null) this.rod.elementRefinementEdge.changeRefinement(PDeg, KnotSubDivU, KnotInsertType);
            if (this.cord != null) this.cord.elementRefinementEdge.changeRefinement(PDeg, KnotSubDivU, KnotInsertType);
            if (this.disp != null) this.disp.elementRefinementEdge.changeRefinement(PDeg, KnotSubDivU, KnotInsertType);
        }

        public void set_HasReference(bool _has_ref)
        {
            has_ref = _has_ref;
        }

        /// <summary>
        /// Replaces any existing prescribed displacement; each flag selects whether the matching
        /// value is applied, and all flags default to false.
        /// </summary>
        public void addEdgeDisplacement(bool b_dispX = false, bool b_dispY = false, bool b_dispZ = false,
                double dispX = 0, double dispY = 0, double dispZ = 0, bool isVertex = false)
        {
            this.disp = new BRepElementEdgeDisplacement(b_dispX, b_dispY, b_dispZ, dispX, dispY, dispZ, isVertex);
            Rhino.RhinoApp.WriteLine("New displacement added!");
        }

        public void addEdgeDisplacement(BRepElementEdgeDisplacement EdgeDisplacement)
        {
            this.disp = EdgeDisplacement;
        }

        public void deleteEdgeDisplacement()
        {
            this.disp = null;
            Rhino.RhinoApp.WriteLine("Displacements deleted!");
        }

        #endregion

        #region CARAT++ CODE. ADD ELEMENTS TO LISTS

        /// <summary>
        /// Emits nothing when support is null. Otherwise writes one NURBS element line and one
        /// refinement line at elementIndex, up to two support lines, then advances elementIndex by
        /// one. The three returned lists are always in the order elements, refinements, supports.
        /// </summary>
        public List<List<string>> getCaratPropertiesSupport(ref int elementIndex, int patchparIndex, int surfaceIndex,
            ref int counter, bool has_ref)
        {
            List<string> bRepElements = new List<string>();
            List<string> refinements = new List<string>();
            List<string> supports = new List<string>();

            if (this.support != null)
            {
                bRepElements.Add(this.support.getCaratBRepElementNURBS(elementIndex, this.PartID, patchparIndex, surfaceIndex));

                // An empty element line means the support cannot be written; the method returns
                // early with empty lists and leaves elementIndex and counter unchanged, so no
                // number is used for it.
                if (bRepElements[bRepElements.Count - 1].Length == 0)
                {
                    return new List<List<string>>() { new List<string>(), refinements, supports };
                }
                refinements.Add(this.support.getCaratRefinement(elementIndex));

                // Each non-empty support line uses the current counter and then advances it. For
                // example with counter 3 and both lines non-empty, the load-support line uses 3,
                // the clamped line uses 4, and counter ends at 5.
                string support = this.support.getDesignLoadSupportParameters(elementIndex, surfaceIndex, counter, has_ref);
                if (support != "")
                {
                    supports.Add(support);
                    counter++;
                }

                string clampedSupport = this.support.getDesignClampedSupportParameters(elementIndex, surfaceIndex, counter);
                if (clampedSupport != "")
                {
                    supports.Add(clampedSupport);
                    counter++;
                }

                elementIndex++;
            }

            return new List<List<string>>() { bRepElements, refinements, supports };
        }

        /// <summary>
        /// JSON form of getCaratPropertiesSupport: always adds the load-support entry and advances
        /// counter, adds the clamped entry only if its dictionary is not empty, and advances
        /// elementIndex once. With support null it returns three empty collections and changes
        /// neither index.
        /// </summary>
        public Dictionary<string, object> getCaratPropertiesSupportJSON(ref int elementIndex, int patchparIndex, int surfaceIndex,
                ref int counter)
        {
            Dictionary<string, object> bRepElements = new Dictionary<string, object>();
            Dictionary<string, object> refinements = new Dictionary<string, object>();
            List<Dictionary<string, object>> supports = new List<Dictionary<string, object>>();

            if (this.support != null)
            {
                bRepElements = this.support.getCaratBRepElementNURBSJSON(elementIndex, this.PartID, patchparIndex, surfaceIndex);

                refinements = this.support.getCaratRefinementJSON(elementIndex);

                supports.Add(this.support.getDesignLoadSupportParametersJSON(elementIndex, surfaceIndex, counter));
                counter++;

                // The clamped entry is built with the counter already advanced past the
                // load-support entry, and adding it does not advance counter again.
                Dictionary<string, object> clampedSupport =
                    this.support.getDesignClampedSupportParametersJSON(elementIndex, surfaceIndex, counter);
                if (clampedSupport.Count > 0) supports.Add(clampedSupport);

                elementIndex++;

            }

            return new Dictionary<string, object>()
            {
                { "BRepElements", bRepElements },
                { "Refinements", refinements },
                { "Supports", supports },
            };
        }

        /// <summary>
        /// Same numbering scheme as getCaratPropertiesSupport for a prescribed displacement: one
        /// element, one refinement and one support line, then counter and elementIndex each go up
        /// by one. The reference flag is always passed as false.
        /// </summary>
        public List<List<string>> getCaratPropertiesSupportDisplacement(ref int elementIndex, int patchparIndex, int surfaceIndex,
            ref int counter)
        {
            List<string> bRepElements = new List<string>();
            List<string> refinements = new List<string>();
            List<string> supports = new List<string>();

            if (this.disp != null)
            {
                bRepElements.Add(this.disp.getCaratBRepElementNURBS(elementIndex, this.PartID, patchparIndex, surfaceIndex));

                refinements.Add(this.disp.getCaratRefinement(elementIndex));

                supports.Add(this.disp.getDesignLoadSupportParameters(elementIndex, surfaceIndex, counter, false));

                counter++;
                elementIndex++;
            }

            return new List<List<string>>() { bRepElements, refinements, supports };
        }

        /// <summary>
        /// JSON form of getCaratPropertiesSupportDisplacement, advancing counter and elementIndex
        /// by one each when disp is set.
        /// </summary>
        public Dictionary<string, object> getCaratPropertiesSupportDisplacementJSON(ref int elementIndex, int patchparIndex, int surfaceIndex,
                ref int counter)
        {
            Dictionary<string, object> bRepElements = new Dictionary<string, object>();
            Dictionary<string, object> refinements = new Dictionary<string, object>();
            List<Dictionary<string, object>> supports = new List<Dictionary<string, object>>();

            if (this.disp != null)
            {
                bRepElements = this.disp.getCaratBRepElementNURBSJSON(elementIndex, this.PartID, patchparIndex, surfaceIndex);

                refinements = this.disp.getCaratRefinementJSON(elementIndex);

                supports.Add(this.disp.getDesignLoadSupportParametersJSON(elementIndex, surfaceIndex, counter));

                counter++;
                elementIndex++;

            }

            return new Dictionary<string, object>()
            {
                { "BRepElements", bRepElements },
                { "Refinements", refinements },
                { "Supports", supports },
            };
        }

        /// <summary>
        /// The third returned list always holds one string: empty, or a space followed by the
        /// cord's property id when the cord is used for form finding, so callers can append it to a
        /// running list of form-finding elements.
        /// </summary>
        public List<List<string>> getCaratPropertiesCords(ref int elementIndex, int surfaceIndex, int edgeIndex)
        {
            List<string> bRepElements = new List<string>();
            List<string> refinements = new List<string>();
            string formEl = "";

            if (this.cord != null)
            {
                bRepElements.Add(this.cord.getCaratBRepElementNURBSCord(elementIndex, this.PartID, surfaceIndex, edgeIndex));

                refinements.Add(this.cord.getCaratRefinement(elementIndex));

                if (this.cord.is_fofi)
                {
                    formEl = formEl + " " + this.cord.propertyID;
                }
                elementIndex++;
            }

            return new List<List<string>>() { bRepElements, refinements, new List<string>() { formEl } };
        }

        /// <summary>
        /// Unlike the text form, this leaves elementIndex unchanged and returns form-finding
        /// property ids as integers under "FormfindingElements".
        /// </summary>
        public Dictionary<string, object> getCaratPropertiesCordsJSON(ref int elementIndex, int surfaceIndex, int edgeIndex)
        {
            Dictionary<string, object> bRepElements = new Dictionary<string, object>();
            Dictionary<string, object> refinements = new Dictionary<string, object>();
            List<int> formEL = new List<int>();

            if (this.cord != null)
            {
                bRepElements =
                    this.cord.getCaratBRepElementNURBSJSON(elementIndex, this.PartID, surfaceIndex, edgeIndex);

                refinements = this.cord.getCaratRefinementJSON(elementIndex);

                if (this.cord.is_fofi)
                {
                    formEL.Add(this.cord.propertyID);
                }
            }

            return new Dictionary<string, object>()
            {
                { "BRepElements", bRepElements },
                { "Refinements", refinements },
                { "FormfindingElements", formEL },
            };
        }

        /// <summary>
        /// Returns four lists: elements, refinements, loads and load cases. The edge load is
        /// written first and the loop load second, each taking the current elementIndex and counter
        /// and then advancing both, so both present gives two consecutive numbers of each.
        /// </summary>
        public List<List<string>> getCaratPropertiesLoad(ref int elementIndex, int surfaceIndex, int edgeIndex, ref int counter)
        {
            List<string> bRepElements = new List<string>();
            List<string> refinements = new List<string>();
            List<string> loads = new List<string>();
            List<string> loadcases = new List<string>();

            if (this.load != null)
            {
                bRepElements.Add(this.load.getCaratBRepElementNURBS(elementIndex, this.PartID, edgeIndex, surfaceIndex));

                // A refinement line is written only when either end of the load domain is -1; a
                // load with both bounds set adds no refinement line.
                if (this.load.DomainU[0] == -1 || this.load.DomainU[1] == -1)
                {
                    refinements.Add(this.load.getCaratRefinement(elementIndex));
                }

                //this is the loads bit
                loads.Add(this.load.getDesignLoadSupportParameters(elementIndex, surfaceIndex, counter, false));

                // One load case line per load combination id, all sharing the same counter. For
                // example counter 7 with LdCom_id {1, 2} gives two load case lines for load 7,
                // then counter becomes 8.
                if (this.load.LdCom_id != null)
                {
                    foreach (int ldcomid in this.load.LdCom_id)
                    {
                        loadcases.Add(this.load.getCaratLoadCase(counter, ldcomid));
                    }
                }
                else
                {
                    // With no combination list the load is put into load case 1.
                    loadcases.Add(this.load.getCaratLoadCase(counter, 1)); //Baustatik-Zustand Standard
                }

                elementIndex++;
                counter++;

            }

            if (this.load_loop != null)
            {
                bRepElements.Add(this.load_loop.getCaratBRepElementNURBSLoad(elementIndex, this.PartID, surfaceIndex, relPatchLoop));
                loads.Add(this.load_loop.getDesignLoadSupportParameters(elementIndex, surfaceIndex, counter, false));

                // The loop load's LdCom_id list is iterated without a null check, so it must be
                // set whenever load_loop is.
                foreach (int ldcomid in this.load_loop.LdCom_id)
                {
                    loadcases.Add(this.load_loop.getCaratLoadCase(counter, ldcomid));
                }

                elementIndex++;
                counter++;
            }

            return new List<List<string>>() { bRepElements, refinements, loads, loadcases };
        }

        /// <summary>
        /// JSON form of the edge load only; counter is advanced before it is used, so the first
        /// load gets the caller's counter plus one. The loop load and elementIndex are not touched
        /// here.
        /// </summary>
        public Dictionary<string, object> getCaratPropertiesLoadJSON(ref int elementIndex, int surfaceIndex, int edgeIndex, ref int counter)
        {
            Dictionary<string, object> bRepElements = new Dictionary<string, object>();
            Dictionary<string, object> refinements = new Dictionary<string, object>();
            Dictionary<string, object> loads = new Dictionary<string, object>();
            Dictionary<string, object> loadcases = new Dictionary<string, object>();

            if (this.load != null)
            {
                counter++;
                bRepElements = this.load.getCaratBRepElementNURBSJSON(elementIndex, this.PartID, surfaceIndex, edgeIndex);
                refinements = this.load.getCaratRefinementJSON(elementIndex);
                loads = this.load.getDesignLoadSupportParametersJSON(elementIndex, surfaceIndex, counter);
                // The load case is requested with combination id -1 rather than the load's
                // LdCom_id list.
                loadcases = this.load.getCaratLoadCaseJSON(counter, -1);
            }

            return new Dictionary<string, object>()
            {
                { "BRepElements", bRepElements },
                { "Refinements", refinements },
                { "Loads", loads },
                { "LoadCases", loadcases },
            };
        }

        /// <summary>
        /// Writes the rod at the given elementIndex using relElID and relPatchPar as placement ids.
        /// elementIndex is passed by value, so the caller must advance its own index.
        /// </summary>
        public List<List<string>> getCaratPropertiesRod(int elementIndex, double[] range)
        {
            List<string> bRepElements = new List<string>();
            List<string> refinements = new List<string>();
            string formEl = "";

            if (this.rod != null)
            {
                bRepElements.Add(this.rod.getCaratBRepElementNURBSCord(elementIndex, this.PartID, this.relElID, this.relPatchPar));

                refinements.Add(this.rod.getCaratRefinement(elementIndex));
            }

            return new List<List<string>>() { bRepElements, refinements, new List<string>() { formEl } };
        }

        /// <summary>
        /// JSON form of the rod export; returns empty dictionaries when no rod is set.
        /// </summary>
        public Dictionary<string, object> getCaratPropertiesRodJSON(int elementIndex, int surfaceIndex, int edgeIndex)
        {
            Dictionary<string, object> bRepElements = new Dictionary<string, object>();
            Dictionary<string, object> refinements = new Dictionary<string, object>();

            if (this.rod != null)
            {
                bRepElements =
                    this.rod.getCaratBRepElementNURBSJSON(elementIndex, this.PartID, surfaceIndex, edgeIndex);

                refinements = this.rod.getCaratRefinementJSON(elementIndex);
            }

            return new Dictionary<string, object>()
            {
                { "BRepElements", bRepElements },
                { "Refinements", refinements },
            };
        }

        /// <summary>
        /// The coupling list must be non-null here, since foreach on null throws; null entries
        /// inside it are skipped. Every coupling is written with the same elementIndex.
        /// </summary>
        public List<List<string>> getCaratPropertiesCoupling(int elementIndex, int[] patchparIndex, int[] surfaceIndex)
        {
            List<string> bRepElements = new List<string>();
            List<string> refinements = new List<string>();

            foreach (BRepElementEdgeCoupling ec in this.coupling)
            {
                if (ec != null)
                {
                    bRepElements.Add(ec.getCouplingElementText(elementIndex, this.PartID, patchparIndex, surfaceIndex));

                    refinements.Add(ec.getCaratRefinement(elementIndex));
                }
            }

            return new List<List<string>>() { bRepElements, refinements };
        }

        /// <summary>
        /// Numbers the connections consecutively from elementIndex: starting at 10 with three
        /// connections gives 10, 11 and 12. The index is a value parameter, so the advance stays
        /// local and the caller's count is unchanged.
        /// </summary>
        public List<List<string>> getCaratPropertiesConnecting(int elementIndex, int[] patchparIndex, int[] surfaceIndex)
        {
            List<string> bRepElements = new List<string>();
            List<string> refinements = new List<string>();

            foreach (TeDaSharp.Elements.BRepElementEdgeConnecting con in this.edgeConnects)
            {


                bRepElements.Add(con.getConnectingElementText(elementIndex));

                refinements.Add(con.getCaratRefinement(elementIndex));
                elementIndex++;

            }

            return new List<List<string>>() { bRepElements, refinements };
        }

        /// <summary>
        /// Each non-null coupling reassigns both dictionaries, so what is returned comes from the
        /// last non-null coupling in the list.
        /// </summary>
        public Dictionary<string, object> getCaratPropertiesCouplingJSON(int elementIndex, int[] patchparIndex, int[] surfaceIndex)
        {
            Dictionary<string, object> bRepElements = new Dictionary<string, object>();
            Dictionary<string, object> refinements = new Dictionary<string, object>();

            foreach (BRepElementEdgeCoupling ec in this.coupling)
            {
                if (ec != null)
                {
                    bRepElements = ec.getCaratBRepElementNURBSCouplingJSON(elementIndex, this.PartID, patchparIndex, surfaceIndex);

                    refinements = ec.getCaratRefinementJSON(elementIndex);
                }
            }

            return new Dictionary<string, object>()
            {
                { "BRepElements", bRepElements },
                { "Refinements", refinements },
            };
        }

        #endregion

        #region KRATOS CODE. ADD ELEMENTS TO LISTS

        /// <summary>
        /// Returns an empty dictionary when no support is set, so callers can test Count instead of
        /// null.
        /// </summary>
        public Dictionary<string, object> getKratosPropertiesSupport(int elementIndex)
        {
            if (this.support != null)
            {
                return this.support.getKratosProperty(elementIndex);
            }
            else
            {
                return new Dictionary<string, object>();
            }
        }

        /// <summary>
        /// Same empty-dictionary rule as getKratosPropertiesSupport, applied to the edge load.
        /// </summary>
        public Dictionary<string, object> getKratosPropertiesLoad(int elementIndex)
        {
            if (this.load != null)
            {
                return this.load.getKratosProperty(elementIndex);
            }
            else
            {
                return new Dictionary<string, object>();
            }
        }

        #endregion

        #region SERIALIZER

        /// <summary>
        /// Rhino calls this when the owning object is duplicated; fields are assigned from the
        /// source, so the copy shares lists and condition objects with it. A source of another
        /// UserData type leaves this instance unchanged.
        /// </summary>
        protected override void OnDuplicate(Rhino.DocObjects.Custom.UserData source)
        {
            UserDataEdge src = source as UserDataEdge;

            if (src != null)
            {
                this.ID = src.ID;
                this.PartID = src.PartID;
                this.relPatchPar = src.relPatchPar;
                this.relPatchLoop = src.relPatchLoop;
                this.relElID = src.relElID;
                this.vertexsupp = src.vertexsupp;
                this.manualCouplingCurve = src.manualCouplingCurve;
                this.support = src.support;
                this.cord = src.cord;
                this.load = src.load;
                this.rod = src.rod;
                this.disp = src.disp;
                this.vertexdisp = src.vertexdisp;
                this.edgeConnects = src.edgeConnects;

                this.has_ref = src.has_ref;

                this.load_loop = src.load_loop;

                this.GroupID = src.GroupID;
                this.CouplingIDs = src.CouplingIDs;
                this.coupling = src.coupling;
            }
        }

        /// <summary>
        /// Rhino writes this data into the file only when at least one of support, cord, load, rod
        /// or disp is set; an edge carrying only couplings, connections, vertex supports or a loop
        /// load is not saved.
        /// </summary>
        public override bool ShouldWrite
        {
            get
            {
                if (this.support != null) return true;

                if (this.cord != null) return true;

                if (this.load != null) return true;

                if (this.rod != null) return true;

                if (this.disp != null) return true;

                return false;
            }
        }

        /// <summary>
        /// Each of the five keys is optional; a missing key leaves the matching field as it was.
        /// Only these five conditions are restored, so ids, group data and lists keep their
        /// constructor values after reading.
        /// </summary>
        protected override bool Read(BinaryArchiveReader archive)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            Rhino.Collections.ArchivableDictionary dict = archive.ReadDictionary();

            if (dict.ContainsKey("Support"))
            {
                // The stored value is cast to string, so the archive must hold a string under this
                // key or the cast throws InvalidCastException.
                String restorestring = (string)dict["Support"];
                this.support = serializer.Deserialize<BRepElementEdgeSupport>(restorestring);
            }

            if (dict.ContainsKey("Cord"))
            {
                String restorestring = (string)dict["Cord"];
                this.cord = serializer.Deserialize<BRepElementEdgeCord>(restorestring);

            }

            if (dict.ContainsKey("Load"))
            {
                String restorestring = (string)dict["Load"];
                this.load = serializer.Deserialize<BRepElementEdgeLoad>(restorestring);

            }

            if (dict.ContainsKey("Rod"))
            {
                String restorestring = (string)dict["Rod"];
                this.rod = serializer.Deserialize<BRepElementEdgeRod>(restorestring);

            }

            if (dict.ContainsKey("Disp"))
            {
                String restorestring = (string)dict["Disp"];
                this.disp = serializer.Deserialize<BRepElementEdgeDisplacement>(restorestring);
            }

            return true;
        }

        /// <summary>
        /// Serializes all five conditions even when null, so every key is always present; a null
        /// condition is stored as the JSON text null and reads back as null.
        /// </summary>
        protected override bool Write(BinaryArchiveWriter archive)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer(new SimpleTypeResolver());

            string jsonString1 = serializer.Serialize(this.support);
            string jsonString2 = serializer.Serialize(this.cord);
            string jsonString3 = serializer.Serialize(this.load);
            string jsonString4 = serializer.Serialize(this.rod);
            string jsonString5 = serializer.Serialize(this.disp);

            // The dictionary carries version 1 and the name "Physical"; Read does not check
            // either.
            Rhino.Collections.ArchivableDictionary properties = new Rhino.Collections.ArchivableDictionary(1, "Physical");

            properties.Set("Support", jsonString1);
            properties.Set("Cord", jsonString2);
            properties.Set("Load", jsonString3);
            properties.Set("Rod", jsonString4);
            properties.Set("Disp", jsonString5);

            archive.WriteDictionary(properties);
            return true;
        }

        /// <summary>
        /// Drops references to the five single conditions before calling the base Dispose; lists
        /// and ids are left as they are.
        /// </summary>
        protected virtual void Dispose()
        {
            this.support = null;
            this.cord = null;
            this.load = null;
            this.rod = null;
            this.disp = null;

            base.Dispose();
        }

        #endregion

        #endregion
    }
}
