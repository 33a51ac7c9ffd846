/*
 * Collects Rhino document objects that carry the plugin's user data and works out how they
 * connect, support and load one another for an analysis; it also provides in-place NURBS
 * refinement helpers. getDesignBrepElements drives the process. It tests every brep pair, every
 * brep–curve pair and every curve pair through the three connectivity helpers, then links tagged
 * master/slave vertices. The helpers share one ID counter passed by ref, attach new edge or point
 * user data to the intersection geometry they create, and append to plugin-wide lists such as
 * CouplElementsGeometry/CouplElementsType, SupCrv* and Load*. These lists are read in parallel, so
 * each entry in one list needs its matching entry in the other. The static refinement methods
 * raise the degree of a surface or curve, or insert knots into it, either by equal span division
 * or from an approximate target element size.
 */
#region Usings
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Runtime;
using TeDaSharp.Elements;
using TeDaSharp.UserData;
#endregion

namespace TeDaSharp.Analyses
{
    /// <summary>
    /// Holds the analysis being prepared and two ID offsets. Within this class the offsets are only
    /// set, by the constructor; the connectivity work numbers its coupling elements from its own
    /// local counter instead.
    /// </summary>
    public class Input
    {
        #region Members
        #region private Members
        /// <summary>
        /// Backing field for the analysis property; the constructor assigns it from its argument.
        /// </summary>
        private Analysis _analysis;
        /// <summary>
        /// Backing field for the trimming-curve ID offset; the constructor sets it to 1000.
        /// </summary>
        private int _idShiftTrimmingCurves;
        /// <summary>
        /// Backing field for the reference-patch ID offset; the constructor sets it to 10000, ten
        /// times the trimming-curve offset.
        /// </summary>
        private int _idShiftReferencePatches;
        #endregion
        #region public Members
        /// <summary>
        /// the current analysis for which the input is obtained
        /// </summary>
        public Analysis analysis { get { return _analysis; } set { _analysis = value; } }
        /// <summary>
        /// shift value of ID numbering for trimming curves
        /// </summary>
        public int IdShiftTrimmingCurves { get { return _idShiftTrimmingCurves; } set { _idShiftTrimmingCurves = value; } }
        /// <summary>
        /// shfit value of ID numbering for reference patches
        /// </summary>
        public int IdShiftReferencePatches { get { return _idShiftReferencePatches; } set { _idShiftReferencePatches = value; } }
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// standard constructor that takes a referenced analysis
        /// </summary>
        /// <param name="analysis">analysis</param>
        public Input(Analysis analysis)
        {
            // Stores the analysis through the property, so the backing field and the property
            // always hold the same reference.
            this.analysis = analysis;
            // Default offset for trimming-curve IDs; callers can overwrite it through the public
            // property after construction.
            IdShiftTrimmingCurves = 1000;
            // Default offset for reference-patch IDs, kept an order of magnitude above the
            // trimming-curve offset.
            IdShiftReferencePatches = 10000;
        }
        #endregion

        #region Functions
        /// <summary>
        /// this function scans for elements having user data attached
        /// </summary>
        public static List<RhinoObject> getElementsWithUserData()
        {
            // Asks the active document for normal objects, that is, those not hidden or locked.
            // The result is a snapshot array, so objects added later are not seen.
            RhinoObject[] rhenum = ((RhinoDoc)RhinoDoc.ActiveDoc).Objects.FindByFilter(new ObjectEnumeratorSettings()
            {
                NormalObjects = true
            });
            // Keeps only objects whose geometry can be expressed as a brep. The exact type is
            // checked again below.
            List<RhinoObject> brepElements = rhenum.Where((RhinoObject e) => e.Geometry.HasBrepForm).ToList();
            List<RhinoObject> list = rhenum.Where((RhinoObject e) => !e.Geometry.HasBrepForm).ToList();
            List<RhinoObject> listBrepElementsWithUserData = new List<RhinoObject>();
            // Walks the brep-capable objects and keeps those with analysis user data on either a
            // surface or a 2D trim curve.
            foreach (RhinoObject obj in brepElements)
            {
                // Only real Brep instances are inspected. Other geometry that merely has a brep
                // form, such as an extrusion, is dropped even if it carries user data.
                if (obj.Geometry is Brep)
                {
                    // An object qualifies if any of its surfaces carries UserDataSurface. The
                    // else-if below means an object matching both tests is added only once.
                    if ((obj.Geometry as Brep).Surfaces.Any((Surface e) => ((CommonObject)e).UserData.Find(typeof(UserDataSurface)) != null))
                    {
                        listBrepElementsWithUserData.Add(obj);
                    }
                    else if ((obj.Geometry as Brep).Curves2D.Any((Curve e) => ((CommonObject)e).UserData.Find(typeof(UserDataEdge)) != null))
                    {
                        // Second chance for breps without surface data: any 2D trim curve holding
                        // UserDataEdge also makes the object count.
                        listBrepElementsWithUserData.Add(obj);
                    }
                }
            }
            // The list keeps document order. It is empty when no brep carries either kind of user
            // data.
            return listBrepElementsWithUserData;
        }

        /// <summary>
        /// this function scans for elements WITHOUT brep geometry having user data attached
        /// </summary>
        public static List<RhinoObject> getNonBrepElementsWithUserData()
        {
            // Same snapshot of normal document objects as in getElementsWithUserData, taken again
            // so this method can run on its own.
            RhinoObject[] rhenum = ((RhinoDoc)RhinoDoc.ActiveDoc).Objects.FindByFilter(new ObjectEnumeratorSettings
            {
                NormalObjects = true
            });
            // Only geometry without a brep form can be a standalone analysis curve here.
            List<RhinoObject> list = (from e in rhenum
                                      where !e.Geometry.HasBrepForm
                                      select e).ToList();
            List<RhinoObject> listNonBrepElementsWithUserData = new List<RhinoObject>();
            foreach (RhinoObject obj in list)
            {
                // Non-curve geometry, such as points or meshes, is ignored even if it carries user
                // data.
                if (obj.Geometry is Curve)
                {
                    // Curves carrying edge data, such as support or load curves, qualify.
                    if ((object)((CommonObject)(obj.Geometry as Curve)).UserData.Find(typeof(UserDataEdge)) != null)
                    {
                        listNonBrepElementsWithUserData.Add(obj);
                    }
                    // This test is independent of the one above, so a curve carrying both
                    // UserDataEdge and UserDataCurve appears twice in the returned list.
                    if ((object)((CommonObject)(obj.Geometry as Curve)).UserData.Find(typeof(UserDataCurve)) != null)
                    {
                        listNonBrepElementsWithUserData.Add(obj);
                    }
                }
            }
            // Returns curve objects in document order, or an empty list.
            return listNonBrepElementsWithUserData;
        }
        /// <summary>
        /// get connectvitiy of Breps
        /// </summary>
        protected List<GeometryBase> getDesignBrepElements(List<GeometryBase> active2dElements, List<GeometryBase> active1dElements)
        {
            // Accumulates every coupling curve and coupling point produced by the three pairwise
            // passes, in the order they are found.
            List<GeometryBase> ListDesignBrepEles = new List<GeometryBase>();
            // Shared running ID, passed by ref into every helper. Each new coupling edge or point
            // takes the current value and increments it, so IDs are unique across all passes and
            // start at 1.
            int ID = 1;
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            // --------------------------------------------
            // first loop matches Brep - Brep connectivity
            // --------------------------------------------
            for (int i = 0; i < active2dElements.Count; i++)
            {
                // Starting j at i + 1 visits each unordered brep pair once; four breps give six
                // calls. A brep is never tested against itself.
                for (int j = i + 1; j < active2dElements.Count; j++)
                {
                    // The cast yields null for any element that is not a Brep, so the list is
                    // expected to hold only breps.
                    Brep brep1 = active2dElements[i] as Brep;
                    Brep brep2 = active2dElements[j] as Brep;
                    List<GeometryBase> CouplingElements;
                    // On success the helper has already numbered and registered its curves and
                    // points globally; here they are only collected for the return value.
                    if (getBRepBRepConnectivity(brep1, brep2, ref ID, out CouplingElements))
                        ListDesignBrepEles.AddRange(CouplingElements);
                }
            }
            stopwatch.Stop();
            // -------------------------------------------
            // loop matches brep - crv connectivity
            // -------------------------------------------
            for (int i = 0; i < active2dElements.Count; i++)
            {
                // Every brep is tested against every curve. Order matters: brep–brep results are
                // already in the list, so the duplicate test below can compare against them.
                for (int j = 0; j < active1dElements.Count; j++)
                {
                    Brep brep = active2dElements[i] as Brep;
                    Curve crv = active1dElements[j] as Curve;
                    List<GeometryBase> CouplingElements;
                    if (getBRepCrvConnectivity(brep, crv, ref ID, out CouplingElements))
                    {
                        // Collects the elements from this brep–curve result that survive the
                        // duplicate test; only these are added to the main list.
                        List<GeometryBase> connectVertices = new List<GeometryBase>();
                        // add connecting vertices to main list
                        // if connection is of curve type and vertices already exists, vertices are merged
                        bool exitLoop = false;
                        for (int k = 0; k < CouplingElements.Count; k++)
                        {
                            // Coupling points are never merged and are always kept.
                            if (!(CouplingElements[k] is Curve)) // if is point
                            {
                                connectVertices.Add(CouplingElements[k]);
                                continue;
                            }
                            else // if is curve
                            {
                                // Resets the flag for each new curve so an earlier match does not
                                // suppress later curves.
                                exitLoop = false;
                                // Compares the new coupling curve against every curve already
                                // collected, whether it came from a brep–brep or a brep–curve
                                // pass.
                                for (int l = 0; l < ListDesignBrepEles.Count; l++)
                                {
                                    if (ListDesignBrepEles[l] is Curve)
                                    {
                                        Curve crv1 = CouplingElements[k] as Curve;
                                        UserDataEdge userdataCurve1 = crv1.UserData.Find(typeof(UserDataEdge)) as UserDataEdge;
                                        Curve crv2 = ListDesignBrepEles[l] as Curve;
                                        UserDataEdge userdataCurve2 = crv2.UserData.Find(typeof(UserDataEdge)) as UserDataEdge;
                                        // The comparison only proceeds when at least one of the
                                        // two curves carries edge data; plain curves are not
                                        // compared.
                                        if (userdataCurve1 != null || userdataCurve2 != null)
                                        {
                                            NurbsCurve crv1_nurbs = crv1.ToNurbsCurve();
                                            NurbsCurve crv2_nurbs = crv2.ToNurbsCurve();
                                            // Duplicate test with ten times the model tolerance:
                                            // with a tolerance of 0.001 the curves must match
                                            // within 0.01, direction-insensitive because the third
                                            // argument is true.
                                            if (NurbsCurve.IsDuplicate(crv1_nurbs, crv2_nurbs, true, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance * Math.Pow(10, 1)))
                                            {
                                                // Only curves that both carry a load can be merged;
                                                // a duplicate without loads on both sides is still
                                                // added.
                                                if (userdataCurve1.load != null && userdataCurve2.load != null)
                                                {
                                                    if (userdataCurve1.load.IsSame(userdataCurve2.load))
                                                    {
                                                        // Same geometry and same load: the new curve is
                                                        // dropped so a load is not applied twice along one
                                                        // edge shared by two breps.
                                                        exitLoop = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // No matching duplicate was found, so the curve is kept.
                                if (!exitLoop)
                                {
                                    connectVertices.Add(CouplingElements[k]);
                                }
                            }
                        }
                        // Adds this pair's surviving points and curves after filtering, so later
                        // comparisons in this pass see them.
                        ListDesignBrepEles.AddRange(connectVertices);
                    }
                }
            }
            // ------------------------------------------
            // loop matches crv - crv connectivity
            // ------------------------------------------
            for (int i = 0; i < active1dElements.Count; i++)
            {
                // Curve–curve pass over unordered pairs, mirroring the brep–brep loop; each curve
                // is cast once per outer step.
                Curve crv1 = active1dElements[i] as Curve;
                for (int j = i + 1; j < active1dElements.Count; j++)
                {
                    Curve crv2 = active1dElements[j] as Curve;
                    List<GeometryBase> CouplingElements;
                    // Beam, cable and edge curves all go through the same helper, which decides
                    // from their user data whether a coupling, support or load results.
                    if (getCrvCrvConnectivity(crv1, crv2, ref ID, out CouplingElements))
                    {
                        ListDesignBrepEles.AddRange(CouplingElements);
                    }
                }
            }

            // for membrane faces - link meshparts together if they still connect
            for (int i = 0; i < active2dElements.Count; i++)
            {
                // Surface user data is read from the first face's underlying surface only; breps
                // without it are skipped.
                UserDataSurface usd = (active2dElements[i] as Brep).Faces[0].UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                if (usd == null)
                    continue;
                // Each vertex connection with a master tag other than -1 looks for a vertex
                // elsewhere whose slave tag has the same value.
                foreach (var vert in usd.myElementDataSurface.verticeConnects)
                {
                    if (vert.master_id != -1) // check for user defined master tag
                    {
                        bool breakLoops = false;
                        // The search covers every brep, including the current one, so a master and
                        // slave on the same surface also match.
                        for (int j = 0; j < active2dElements.Count; j++)
                        {
                            UserDataSurface usd2 = (active2dElements[j] as Brep).Faces[0].UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                            if (usd2 == null)
                                continue;
                            foreach (var vert2 in usd2.myElementDataSurface.verticeConnects)
                            {
                                if (vert2.slave_id == vert.master_id)
                                {
                                    // Records the pair as [this surface ID, matching surface ID].
                                    // The first match found ends the search.
                                    vert.connectingIDs = new int[] { usd.myElementDataSurface.ID, usd2.myElementDataSurface.ID };
                                    breakLoops = true;
                                    break;
                                }
                            }
                        }
                        // Surfaces are searched first. Curves are searched only if no surface
                        // slave was found.
                        if (!breakLoops) // match for crv-brep connectivity
                        {
                            // Unlike the surface search there is no early exit here, so when
                            // several curve vertices match, the last one found sets connectingIDs.
                            for (int j = 0; j < active1dElements.Count; j++)
                            {
                                UserDataCurve usd2 = (active1dElements[j] as Curve).UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
                                if (usd2 == null)
                                    continue;
                                foreach (var vert2 in usd2.myElementDataCurve.verticeConnects)
                                {
                                    if (vert2.slave_id == vert.master_id)
                                    {
                                        // Pairs the surface element ID with the curve element ID,
                                        // for example [3, 7] for surface 3 and cable 7.
                                        vert.connectingIDs = new int[] { usd.myElementDataSurface.ID, usd2.myElementDataCurve.ID };
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // for cable curves - add connectivity of hanger-cable vertices
            for (int i = 0; i < active1dElements.Count; i++)
            {
                // Hanger–cable linking runs over every curve that carries UserDataCurve; curves
                // without it are skipped.
                Curve crv1 = active1dElements[i] as Curve;
                UserDataCurve usd = crv1.UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
                if (usd == null)
                    continue;
                foreach (var vert in usd.myElementDataCurve.verticeConnects)
                {
                    // -1 marks a vertex without a master tag, so it takes part only as a possible
                    // slave.
                    if (vert.master_id == -1) // check for user defined master tag
                        continue;
                    // All curves are searched, including the current one, and the last matching
                    // slave wins because the loops never break.
                    for (int j = 0; j < active1dElements.Count; j++)
                    {
                        UserDataCurve usd2 = (active1dElements[j] as Curve).UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
                        if (usd2 == null)
                            continue;
                        foreach (var vert2 in usd2.myElementDataCurve.verticeConnects)
                        {
                            if (vert2.slave_id == vert.master_id)
                            {
                                // Stores [this curve ID, matching curve ID] on the master vertex.
                                vert.connectingIDs = new int[] { usd.myElementDataCurve.ID, usd2.myElementDataCurve.ID };
                            }
                        }
                    }
                }

                // add load and geometry to list
                foreach (var l in usd.myElementDataCurve.load)
                {
                    // Maps the load type text to a numeric style code: DEAD 1, SNOW 2, PRES 3,
                    // PRES_FL 4, MOMENT 5. Any other text leaves -1.
                    int type = -1;
                    if (l.type == "DEAD")
                        type = 1;
                    else if (l.type == "SNOW")
                        type = 2;
                    else if (l.type == "PRES")
                        type = 3;
                    else if (l.type == "PRES_FL")
                        type = 4;
                    else if (l.type == "MOMENT")
                        type = 5;

                    // Only loads with position_u equal to -1 are recorded. They are drawn on the
                    // whole input curve; other loads are not added to these lists.
                    if (l.position_u == -1)
                    {
                        // Geometry and style are appended together so LoadCrvGeometry[n] and
                        // LoadCrvStyle[n] always describe the same load.
                        TeDaSharpPlugIn.Instance.LoadCrvGeometry.Add(crv1);
                        // Style entry layout: direction X, Y, Z, then factor, then the type code,
                        // all stored as doubles.
                        TeDaSharpPlugIn.Instance.LoadCrvStyle.Add(new double[] {
                            l.directionX, l.directionY, l.directionZ, l.factor, type });
                    }
                }
            }
            // Returns only coupling elements. Vertex links, loads and styles were written into
            // user data and plugin lists as side effects.
            return ListDesignBrepEles;
        }
        /// <summary>
        /// this function scans for elements that are curves
        /// </summary>
        public static List<RhinoObject> getCurves()
        {
            // Another snapshot of normal objects, independent of the other scan methods.
            RhinoObject[] r = ((RhinoDoc)RhinoDoc.ActiveDoc).Objects.FindByFilter(new ObjectEnumeratorSettings()
            {
                NormalObjects = true
            });
            // Excludes anything with a brep form, so curves embedded in breps are not returned.
            List<RhinoObject> nonbrepObjects = (from e in r
                                                where !e.Geometry.HasBrepForm
                                                select e).ToList();
            // Returns only curve objects, with or without user data. The filters of
            // getNonBrepElementsWithUserData are not applied.
            return (from e in nonbrepObjects
                    where e.Geometry is Curve
                    select e).ToList();
        }
        #region Used for Test-Analysis
        /// <summary>
        /// get intersection between two breps
        /// </summary>
        protected bool getBRepBRepConnectivity(Brep Brep1, Brep Brep2, ref int ID, out List<GeometryBase> CouplingElements)
        {
            // Starts non-null so callers can read the list after most false returns; the
            // empty-intersection case replaces it with null.
            CouplingElements = new List<GeometryBase>();
            // The coupling tolerance setting replaces the document tolerance unless it is -1,
            // which means unset.
            double ModelAbsoluteTolerance = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            if (TeDaSharpPlugIn.Instance.CouplingTolerance != -1)
            {
                ModelAbsoluteTolerance = TeDaSharpPlugIn.Instance.CouplingTolerance;
            }
            // User data is read from the first face's underlying surface, so a multi-face brep is
            // classified by face 0.
            UserDataSurface userDataSurface1 = Brep1.Faces[0].UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
            System.Type shellType1;
            // Boundary-condition data marks a brep as a support or load region rather than a
            // structural surface.
            UserDataSurfaceBc userDataBC1 = Brep1.Faces[0].UnderlyingSurface().UserData.Find(typeof(UserDataSurfaceBc)) as UserDataSurfaceBc;
            UserDataSurface userDataSurface2 = Brep2.Faces[0].UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
            System.Type shellType2;
            UserDataSurfaceBc userDataBC2 = Brep2.Faces[0].UnderlyingSurface().UserData.Find(typeof(UserDataSurfaceBc)) as UserDataSurfaceBc;
            // For the second brep only, boundary-condition data may also sit on the brep itself,
            // so that location is tried as a fallback.
            if (userDataBC2 == null)
                userDataBC2 = Brep2.UserData.Find(typeof(UserDataSurfaceBc)) as UserDataSurfaceBc;
            // Two pairings are handled. Two structural surfaces produce couplings. A structural
            // first brep with a boundary-condition second brep receives supports and loads. Any
            // other combination returns false.
            if (userDataSurface1 != null && userDataSurface2 != null && userDataBC1 == null && userDataBC2 == null)  // brep-brep intersection
            {
                // The pair couples only if at least one side lists the other's group ID among its
                // coupling IDs; otherwise nothing is created.
                if (!userDataSurface2.myElementDataSurface.CouplingIDs.Contains(userDataSurface1.myElementDataSurface.GroupID)
                    && !userDataSurface1.myElementDataSurface.CouplingIDs.Contains(userDataSurface2.myElementDataSurface.GroupID))
                    return false;

                // A surface whose data has no element object cannot be coupled.
                ElementSurface surf1 = userDataSurface1.myElementDataSurface.element;
                if (surf1 == null)
                    return false;
                // The element's runtime type, shell or not, later picks the kind of edge coupling.
                shellType1 = surf1.GetType();
                int id1 = userDataSurface1.myElementDataSurface.ID;

                ElementSurface surf2 = userDataSurface2.myElementDataSurface.element;
                if (surf2 == null)
                    return false;
                shellType2 = surf2.GetType();
                int id2 = userDataSurface2.myElementDataSurface.ID;

                Curve[] overlapCurves;
                Point3d[] overlapPoints;

                // Intersects the two breps at the coupling tolerance. Curves become edge couplings
                // and isolated points become vertex couplings.
                bool result = Intersection.BrepBrep(Brep1, Brep2, ModelAbsoluteTolerance, out overlapCurves, out overlapPoints);
                // A successful intersection with no curves and no points means the breps do not
                // touch, so the out list becomes null and false is returned.
                if (result && overlapCurves.Length == 0 && overlapPoints.Length == 0)
                {
                    CouplingElements = null;
                    return false;
                }
                if (overlapCurves.Length != 0)
                {
                    for (int j = 0; j < overlapCurves.Length; j++)
                    {
                        // Default case: one curve processed as it is.
                        int crvLength = 1;
                        Curve[] crv = new Curve[crvLength];
                        crv[0] = overlapCurves[j];
                        // A PolyCurve is split into its segments so each segment gets its own
                        // coupling edge, ID and face lookup. Three segments give three couplings
                        // and three IDs.
                        if (overlapCurves[j].GetType() == typeof(PolyCurve))
                        {
                            crv = overlapCurves[j].DuplicateSegments();
                            crvLength = crv.Length;
                        }
                        for (int kk = 0; kk < crvLength; kk++)
                        {
                            // The midpoint by arc length locates the face on each brep that owns
                            // this segment, which matters when a brep has several faces.
                            Point3d midPoint = crv[kk].PointAtNormalizedLength(0.5);
                            int brepID = 0;
                            int brepPartID = 1;
                            // A segment whose midpoint has no face or edge within 0.1 ends the
                            // whole method with false.
                            Surface srf1 = this.getFaceOfBrepClosestPoint(Brep1, midPoint);
                            if (srf1 == null)
                                return false;
                            UserDataSurface userData1 = srf1.UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                            // The face-level element records the coupling ID before the counter
                            // moves on, so it equals the ID given to curve_userdata below.
                            userData1.myElementDataSurface.element.relEdgesIDs.Add(ID);
                            // The first brep's face supplies both the element ID and the part ID
                            // stored on the coupling edge; the second face supplies only its ID.
                            brepID = userData1.myElementDataSurface.ID;
                            brepPartID = userData1.myElementDataSurface.PartID;
                            int brepID2 = 0;
                            Surface srf2 = this.getFaceOfBrepClosestPoint(Brep2, midPoint);
                            if (srf2 == null)
                                return false;
                            UserDataSurface userData2 = srf2.UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                            userData2.myElementDataSurface.element.relEdgesIDs.Add(ID);
                            brepID2 = userData2.myElementDataSurface.ID;

                            // The new edge data is attached to the segment before its fields are
                            // set; the same object is referenced afterwards.
                            UserDataEdge curve_userdata = new UserDataEdge();
                            crv[kk].UserData.Add(curve_userdata);
                            curve_userdata.ID = ID;
                            // The counter advances once per coupling segment.
                            ID = ID + 1;

                            bool rotCoupling = false;
                            // A fresh UserDataEdge is expected to have no coupling list yet, so
                            // one is created before the append.
                            if (curve_userdata.coupling == null)
                                curve_userdata.coupling = new List<BRepElementEdgeCoupling>();
                            // Only shell-to-shell pairs can get a rotational coupling; any pair
                            // involving another surface type gets a plain edge coupling.
                            if (shellType1 == typeof(ElementSurfaceShell) && shellType2 == typeof(ElementSurfaceShell))
                            {
                                ElementSurfaceShell t1 = userData1.myElementDataSurface.element as ElementSurfaceShell;
                                ElementSurfaceShell t2 = userData2.myElementDataSurface.element as ElementSurfaceShell;

                                // A hinge flag on either shell selects a plain coupling. Without
                                // hinges, a rotation coupling carries the rotation across the
                                // shared edge as well.
                                if (t1.mHingeCoupling || t2.mHingeCoupling)
                                {
                                    curve_userdata.coupling.Add(new BRepElementEdgeCoupling());
                                    curve_userdata.relElID = brepID;
                                    curve_userdata.PartID = brepPartID;
                                    // connectingIDs[0] holds the first brep's face element and [1]
                                    // the second's, relying on the coupling object creating this
                                    // two-slot array.
                                    curve_userdata.coupling[curve_userdata.coupling.Count - 1].connectingIDs[0] = brepID;
                                    curve_userdata.coupling[curve_userdata.coupling.Count - 1].connectingIDs[1] = brepID2;
                                }
                                else
                                {
                                    curve_userdata.coupling.Add(new BRepElementEdgeCouplingRotation());
                                    curve_userdata.relElID = brepID;
                                    curve_userdata.PartID = brepPartID;
                                    curve_userdata.coupling[curve_userdata.coupling.Count - 1].connectingIDs[0] = brepID;
                                    curve_userdata.coupling[curve_userdata.coupling.Count - 1].connectingIDs[1] = brepID2;
                                    // Marks the entry so the type code recorded below reflects the
                                    // rotational coupling.
                                    rotCoupling = true;
                                }
                            }
                            else
                            {
                                // Non-shell pairs, such as membranes, use the plain coupling
                                // regardless of hinge flags.
                                curve_userdata.coupling.Add(new BRepElementEdgeCoupling());
                                curve_userdata.relElID = brepID;
                                curve_userdata.PartID = brepPartID;
                                curve_userdata.coupling[curve_userdata.coupling.Count - 1].connectingIDs[0] = brepID;
                                curve_userdata.coupling[curve_userdata.coupling.Count - 1].connectingIDs[1] = brepID2;
                            }

                            // The segment itself, now carrying its edge data, is the coupling
                            // element returned to the caller.
                            CouplingElements.Add(crv[kk]);
                            userDataSurface1.myElementDataSurface.element.relEdgesIDs.Add(curve_userdata.ID);
                            // Geometry and type are appended one after the other so the two
                            // coupling lists stay index-aligned.
                            TeDaSharpPlugIn.Instance.CouplElementsGeometry.Add(crv[kk]);
                            // Rotational couplings and plain ones are recorded with two different
                            // type codes.
                            if (rotCoupling)
                                TeDaSharpPlugIn.Instance.CouplElementsType.Add(9999999);
                            else
                                TeDaSharpPlugIn.Instance.CouplElementsType.Add(9999990);
                        }
                    }
                }
                if (overlapPoints.Length != 0)
                {
                    // Each isolated intersection point becomes a vertex coupling with its own ID.
                    for (int j = 0; j < overlapPoints.Length; j++)
                    {
                        // Wraps the point as Point geometry so user data can be attached to it.
                        Point connectVertice = new Point(overlapPoints[j]);
                        UserDataPoint edge_userData = new UserDataPoint();
                        connectVertice.UserData.Add(edge_userData);
                        edge_userData.ID = ID;
                        ID = ID + 1;
                        // Every brep–brep vertex coupling is built with the same constructor
                        // flags, true and false.
                        edge_userData.coupling = new BRepElementVertexCouplingBrepBrep(true, false);
                        // Type 0 is appended here, before the geometry further down. The pair ends
                        // up aligned only if no face lookup below returns early.
                        TeDaSharpPlugIn.Instance.CouplElementsType.Add(0);

                        // A typed reference to the same coupling object, so the brep-specific
                        // fields can be filled in.
                        BRepElementVertexCouplingBrepBrep edge_cpl = edge_userData.coupling as BRepElementVertexCouplingBrepBrep;

                        int brepID = 0;
                        int brepPartID = 1;
                        Surface srf1 = this.getFaceOfBrepClosestPoint(Brep1, overlapPoints[j]);
                        if (srf1 == null)
                            return false;
                        UserDataSurface userData1 = srf1.UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                        userData1.myElementDataSurface.element.relEdgesIDs.Add(edge_userData.ID);
                        brepID = userData1.myElementDataSurface.ID;
                        brepPartID = userData1.myElementDataSurface.PartID;
                        int brepID2 = 0;
                        Surface srf2 = this.getFaceOfBrepClosestPoint(Brep2, overlapPoints[j]);
                        if (srf2 == null)
                            return false;
                        UserDataSurface userData2 = srf2.UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                        userData2.myElementDataSurface.element.relEdgesIDs.Add(edge_userData.ID);
                        brepID2 = userData2.myElementDataSurface.ID;
                        double s, t;
                        // The surface parameters (s, t) of the point on each face give the
                        // coupling's location in each surface's own domain.
                        srf1.ClosestPoint(overlapPoints[j], out s, out t);
                        edge_cpl.couplingDomainBrep1 = new double[2] { s, t };
                        double s2, t2;
                        srf2.ClosestPoint(overlapPoints[j], out s2, out t2);
                        edge_cpl.couplingDomainBrep2 = new double[2] { s2, t2 };
                        // The pair is stored in brep order: the first brep's face element, then
                        // the second's.
                        edge_cpl.couplingIDs = new int[2] { brepID, brepID2 };

                        CouplingElements.Add(connectVertice);
                        TeDaSharpPlugIn.Instance.CouplElementsGeometry.Add(connectVertice);
                    }
                }

                // True even if one of the arrays was empty; at least one curve or point was
                // produced on this path.
                return true;
            }
            else if (userDataSurface1 != null && userDataSurface2 == null && userDataBC1 == null && userDataBC2 != null) // brep-load intersection
            {
                // Skipped when the two breps coincide within ten times the model tolerance.
                // Otherwise the boundary-condition brep must cut the structural brep into exactly
                // one single-face piece, or nothing is applied.
                if (!Brep1.IsDuplicate(Brep2, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance * Math.Pow(10, 1)))
                {
                    Brep[] surfInt = Brep.CreateBooleanIntersection(Brep1, Brep2, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                    if (surfInt == null)
                        return false;
                    if (surfInt.Length != 1)
                        return false;
                    if (surfInt[0].Faces.Count != 1)
                        return false;
                }

                // The same two-place lookup as for userDataBC2, so both variables refer to the
                // same boundary-condition data.
                UserDataSurfaceBc userDataBC = Brep2.Faces[0].UnderlyingSurface().UserData.Find(typeof(UserDataSurfaceBc)) as UserDataSurfaceBc;
                if (userDataBC == null)
                    userDataBC = Brep2.UserData.Find(typeof(UserDataSurfaceBc)) as UserDataSurfaceBc;

                List<List<int>> edgeIndizes = new List<List<int>>();
                // Edge indices restrict the support to particular edges of the first brep instead
                // of its whole surface.
                if (userDataBC2.EdgeIndices.Count > 0)
                {
                    foreach (var edgeIndice in userDataBC2.EdgeIndices)
                    {
                        // Finds every trim whose brep edge has the requested index. A trim without
                        // an edge is skipped, and an edge shared by two faces yields two trims.
                        var matchingTrim = Brep1.Trims.Where(e =>
                        {
                            var temp = e.Edge;
                            if (temp == null)
                                return false;
                            return temp.EdgeIndex == edgeIndice;
                        });
                        foreach (var e in matchingTrim)
                        {
                            // Edge data lives on the trim's 2D parameter curve, found through
                            // TrimCurveIndex; it is created when missing.
                            UserDataEdge edge_userData = Brep1.Curves2D[e.TrimCurveIndex].UserData.Find(typeof(UserDataEdge)) as UserDataEdge;
                            if (edge_userData == null)
                            {
                                edge_userData = new UserDataEdge();
                                (Brep1.Curves2D[e.TrimCurveIndex]).UserData.Add(edge_userData);
                                RhinoApp.WriteLine("New Userdata Added");
                            }
                            // Adds the boundary-condition flags (displacements X, Y, Z and
                            // rotation) to the edge. The last argument is passed as null.
                            edge_userData.addEdgeSupport(userDataBC2.support.bool_dispX, userDataBC2.support.bool_dispY, userDataBC2.support.bool_dispZ, userDataBC2.support.bool_rot, null);
                            // The 3D edge, not the 2D trim curve, is registered for display, with
                            // constraints and directions appended in step.
                            TeDaSharpPlugIn.Instance.SupCrvGeometry.Add(e.Edge);
                            TeDaSharpPlugIn.Instance.SupCrvConstraints.Add(new bool[] { userDataBC2.support.bool_dispX, userDataBC2.support.bool_dispY, userDataBC2.support.bool_dispZ, userDataBC2.support.bool_rot });
                            List<Vector3d> directions = new List<Vector3d>();

                            // Only direction entries with at least three components become
                            // vectors; shorter ones are skipped silently.
                            foreach (var dir in userDataBC2.support.directions)
                            {
                                if (dir.Count > 2)
                                    directions.Add(new Vector3d(dir[0], dir[1], dir[2]));
                            }
                            // The direction list is appended even when empty, keeping
                            // SupCrvDirections aligned with SupCrvGeometry and SupCrvConstraints.
                            TeDaSharpPlugIn.Instance.SupCrvDirections.Add(directions);
                        }
                    }
                }

                // Supports and loads are applied to every face of the structural brep, not just
                // face 0.
                foreach (var trimFace in Brep1.Faces)
                {
                    UserDataSurface userData1 = trimFace.UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                    // The group check uses face 0's surface data on every pass, so when it fails
                    // the method returns false at the first face, after any edge supports above
                    // were already recorded.
                    if (!userDataBC2.CouplingIDs.Contains(userDataSurface1.myElementDataSurface.GroupID)
                        && !userDataSurface1.myElementDataSurface.CouplingIDs.Contains(userDataBC2.GroupID))
                        return false;
                    // A surface-wide support is applied only when no edge indices were given;
                    // otherwise the support stays on the selected edges.
                    if (userDataBC2.support != null)
                    {
                        if (userDataBC2.EdgeIndices.Count == 0)
                            userData1.myElementDataSurface.addSurfaceSupport(userDataBC2.support.bool_dispX, userDataBC2.support.bool_dispY, userDataBC2.support.bool_dispZ);
                    }
                    if (userDataBC.load != null)
                    {
                        // Every face receives the same load. The second argument passed to addLoad
                        // is false.
                        userData1.myElementDataSurface.addLoad(userDataBC.load, false);
                        // Same text-to-code mapping as for curve loads: DEAD 1, SNOW 2, PRES 3,
                        // PRES_FL 4, MOMENT 5, otherwise -1.
                        int type = -1;
                        if (userDataBC.load.type == "DEAD")
                            type = 1;
                        else if (userDataBC.load.type == "SNOW")
                            type = 2;
                        else if (userDataBC.load.type == "PRES")
                            type = 3;
                        else if (userDataBC.load.type == "PRES_FL")
                            type = 4;
                        else if (userDataBC.load.type == "MOMENT")
                            type = 5;

                        // Each loaded face is duplicated as its own brep for the load display
                        // list, with a style row appended in step.
                        TeDaSharpPlugIn.Instance.LoadSrfGeometry.Add(trimFace.DuplicateFace(false));
                        TeDaSharpPlugIn.Instance.LoadSrfStyle.Add(new double[] {
                            userDataBC.load.directionX, userDataBC.load.directionY, userDataBC.load.directionZ, userDataBC.load.factor, type });
                    }
                }

                // True once the boundary-condition brep has been applied to every face.
                return true;
            }
            // Combinations not handled above, such as two boundary-condition breps, produce no
            // connectivity.
            return false;
        }
        /// <summary>
        /// get intersection between brep and crv
        /// </summary>
        protected bool getBRepCrvConnectivity(Brep Brep, Curve Crv, ref int ID, out List<GeometryBase> DesignBrepEles)
        {
            // Filled with coupling curves and points. Set to null only when the intersection is
            // empty.
            DesignBrepEles = new List<GeometryBase>();

            List<string> cp_id = new List<string>();
            List<string> cp_domainU = new List<string>();
            List<string> cp_domainV = new List<string>();

            // Same tolerance rule as the brep–brep case: the coupling tolerance replaces the
            // document value unless it is -1.
            double ModelAbsoluteTolerance = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            if (TeDaSharpPlugIn.Instance.CouplingTolerance != -1)
            {
                ModelAbsoluteTolerance = TeDaSharpPlugIn.Instance.CouplingTolerance;
            }

            // The brep must be a structural surface; without surface data or an element there is
            // nothing to couple to.
            UserDataSurface userData_one = Brep.Faces[0].UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
            if (userData_one == null)
                return false;
            ElementSurface surf1 = userData_one.myElementDataSurface.element;
            if (surf1 == null)
                return false;
            // The surface element type is used when a vertex coupling is chosen further down.
            System.Type shellType = surf1.GetType();
            int surfID = userData_one.myElementDataSurface.ID;

            // A structural curve, such as a beam or cable, must share a coupling group with the
            // surface, checked in either direction.
            UserDataCurve userData_two_crv = Crv.UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
            if (userData_two_crv != null)
            {
                if (!userData_two_crv.myElementDataCurve.CouplingIDs.Contains(userData_one.myElementDataSurface.GroupID)
                    && !userData_one.myElementDataSurface.CouplingIDs.Contains(userData_two_crv.myElementDataCurve.GroupID))
                    return false;
            }
            // Edge data marks a support or load curve; it is subject to the same group rule.
            UserDataEdge userData_two_edge = Crv.UserData.Find(typeof(UserDataEdge)) as UserDataEdge;
            if (userData_two_edge != null)
            {
                if (!userData_two_edge.CouplingIDs.Contains(userData_one.myElementDataSurface.GroupID)
                    && !userData_one.myElementDataSurface.CouplingIDs.Contains(userData_two_edge.GroupID))
                    return false;
            }

            NurbsCurve crvNurbs = Crv.ToNurbsCurve();
            // Intersects the curve's NURBS form with the brep at ten times the tolerance,
            // returning overlap curves and isolated points.
            var intersectionResult = Intersection.CurveBrep(crvNurbs, Brep, ModelAbsoluteTolerance * Math.Pow(10, 1), out Curve[] overlapCurves, out Point3d[] overlapPoints);

            // Success with nothing found means the curve misses the brep: the out list becomes
            // null and false is returned.
            if (intersectionResult && overlapCurves.Length == 0 && overlapPoints.Length == 0)
            {
                DesignBrepEles = null;
                return false;
            }
            if (overlapCurves.Length != 0)
            {
                // Only edge curves that carry a loop load need their overlap pieces made into one
                // continuous run.
                if (userData_two_edge != null)
                {
                    if (userData_two_edge.load_loop != null)
                    {
                        // check for sorting of trims by brep - they need to be in consecutive order throughout the loop
                        Curve crvList = overlapCurves[0];
                        // Stays null when there is a single overlap, so the original array is kept
                        // unchanged.
                        Curve[] joinedList = null;
                        // Joins pieces one at a time and carries the first join result forward:
                        // pieces A, B, C give join(A, B), then join(AB, C). The last join's full
                        // result replaces the overlaps.
                        for (int i = 1; i < overlapCurves.Length; i++)
                        {
                            joinedList = Curve.JoinCurves(new List<Curve>() { crvList, overlapCurves[i] });
                            crvList = joinedList[0];
                        }
                        if (joinedList != null)
                            overlapCurves = joinedList;
                    }
                }
                for (int k = 0; k < overlapCurves.Length; k++)
                {
                    // The overlap midpoint identifies which face of the brep the overlap lies on.
                    Point3d midPoint = overlapCurves[k].PointAtNormalizedLength(0.5);
                    int brepID = 0;
                    int brepPartID = 1;
                    Point3d closestPoint;
                    ComponentIndex ci;
                    double s, t;
                    Vector3d normal;
                    // Closest-point search limited to 0.1. It reports whether the nearest
                    // component is a face or an edge, with its index.
                    Brep.ClosestPoint(midPoint, out closestPoint, out ci, out s, out t, 0.1, out normal);
                    Surface surf;
                    if (ci.ComponentIndexType == ComponentIndexType.BrepFace)
                    {
                        surf = Brep.Faces[ci.Index].UnderlyingSurface();
                    }
                    else if (ci.ComponentIndexType == ComponentIndexType.BrepEdge)
                    {
                        // AdjacentFaces returns the index of the brep faces - need to use a brep function
                        int faceID = Brep.Edges[ci.Index].AdjacentFaces()[0];
                        surf = Brep.Faces[faceID].UnderlyingSurface();
                    }
                    else
                        continue;

                    // Structural curve case: the overlap becomes a curve coupling between the
                    // surface and the curve element.
                    if (userData_two_crv != null && userData_two_edge == null)
                    {
                        bool rotCoupling = false;
                        UserDataEdge curve_userdata = new UserDataEdge();
                        overlapCurves[k].UserData.Add(curve_userdata);
                        curve_userdata.ID = ID;
                        // The counter advances once per overlap coupling.
                        ID = ID + 1;
                        if (curve_userdata.coupling == null)
                            curve_userdata.coupling = new List<BRepElementEdgeCoupling>();
                        // The plain brep–curve edge coupling is the coupling kind appended in this
                        // branch.
                        curve_userdata.coupling.Add(new BRepElementEdgeCouplingBrepCrv());

                        UserDataSurface userData = surf.UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                        // The owning face element records the coupling ID so it knows about this
                        // edge.
                        userData.myElementDataSurface.element.relEdgesIDs.Add(curve_userdata.ID);
                        brepID = userData.myElementDataSurface.ID;
                        brepPartID = userData.myElementDataSurface.PartID;
                        if (shellType == typeof(ElementSurfaceShell))
                        {
                            curve_userdata.relElID = brepID;
                            curve_userdata.PartID = brepPartID;
                            // Slot 0 holds the surface element ID and slot 1 the curve element ID.
                            curve_userdata.coupling[curve_userdata.coupling.Count - 1].connectingIDs[0] = brepID;
                            curve_userdata.coupling[curve_userdata.coupling.Count - 1].connectingIDs[1] = userData_two_crv.myElementDataCurve.ID;
                        }
                        else
                        {
                            curve_userdata.relElID = brepID;
                            curve_userdata.PartID = brepPartID;
                            curve_userdata.coupling[curve_userdata.coupling.Count - 1].connectingIDs[0] = brepID;
                            curve_userdata.coupling[curve_userdata.coupling.Count - 1].connectingIDs[1] = userData_two_crv.myElementDataCurve.ID;
                        }

                        DesignBrepEles.Add(overlapCurves[k]);
                        // determine domain of the coupling on the curve
                        Point3d edgeStart = overlapCurves[k].PointAtStart;
                        Point3d edgeEnd = overlapCurves[k].PointAtEnd;
                        crvNurbs.ClosestPoint(edgeStart, out var a);
                        crvNurbs.ClosestPoint(edgeEnd, out var b);
                        // couplingDomain2 holds the start and end parameters on the input curve,
                        // in the overlap's own direction.
                        curve_userdata.coupling[curve_userdata.coupling.Count - 1].couplingDomain2 = new double[] { a, b};
                        
                        // Geometry and type entries are appended together to keep the coupling
                        // lists aligned.
                        TeDaSharpPlugIn.Instance.CouplElementsGeometry.Add(overlapCurves[k]);
                        if (rotCoupling)
                            TeDaSharpPlugIn.Instance.CouplElementsType.Add(9999999);
                        else
                            TeDaSharpPlugIn.Instance.CouplElementsType.Add(9999990);
                    }
                    else if (userData_two_edge != null && userData_two_crv == null)
                    {
                        // Edge case: only the face element ID is needed. The part ID keeps its
                        // initial value of 1 in this branch.
                        brepID = (surf.UserData.Find(typeof(UserDataSurface)) as UserDataSurface).myElementDataSurface.ID;
                        UserDataEdge curve_userdata = new UserDataEdge();
                        overlapCurves[k].UserData.Add(curve_userdata);
                        curve_userdata.ID = ID;
                        ID = ID + 1;

                        curve_userdata.relElID = brepID;
                        curve_userdata.PartID = brepPartID;
                        if (userData_two_edge.support != null)
                        {
                            // The edge shares the source support object rather than copying it.
                            curve_userdata.support = userData_two_edge.support;
                            // Registers the overlap piece, not the whole input edge, with its
                            // constraint flags and directions, all appended in step.
                            TeDaSharpPlugIn.Instance.SupCrvGeometry.Add(overlapCurves[k]);
                            TeDaSharpPlugIn.Instance.SupCrvConstraints.Add(new bool[] {
                                userData_two_edge.support.dispX, userData_two_edge.support.dispY, userData_two_edge.support.dispZ, userData_two_edge.support.rotation });
                            List<Vector3d> directions = new List<Vector3d>();

                            // Directions with fewer than three components are skipped, but the
                            // possibly empty list is still added for alignment.
                            foreach (var dir in userData_two_edge.support.directions)
                            {
                                if (dir.Count > 2)
                                    directions.Add(new Vector3d(dir[0], dir[1], dir[2]));
                            }
                            TeDaSharpPlugIn.Instance.SupCrvDirections.Add(directions);
                        }
                        if (userData_two_edge.load != null)
                        {
                            curve_userdata.load = userData_two_edge.load;
                            int type = -1;
                            // The type code here comes from the load's description text, using the
                            // same five labels; unknown text gives -1.
                            if (userData_two_edge.load.description == "DEAD")
                                type = 1;
                            else if (userData_two_edge.load.description == "SNOW")
                                type = 2;
                            else if (userData_two_edge.load.description == "PRES")
                                type = 3;
                            else if (userData_two_edge.load.description == "PRES_FL")
                                type = 4;
                            else if (userData_two_edge.load.description == "MOMENT")
                                type = 5;

                            // Load geometry is the overlap piece, and its style row carries the
                            // load components, factor and type code.
                            TeDaSharpPlugIn.Instance.LoadCrvGeometry.Add(overlapCurves[k]);
                            TeDaSharpPlugIn.Instance.LoadCrvStyle.Add(new double[] {
                                userData_two_edge.load.loadX, userData_two_edge.load.loadY, userData_two_edge.load.loadZ, userData_two_edge.load.factor, type });
                        }
                        // Loop load and displacement objects are carried over by reference to the
                        // new edge.
                        if (userData_two_edge.load_loop != null)
                        {
                            curve_userdata.load_loop = userData_two_edge.load_loop;
                        }
                        if (userData_two_edge.disp != null)
                        {
                            curve_userdata.disp = userData_two_edge.disp;
                        }
                        // Edge-derived overlaps are returned but are not added to the coupling
                        // display lists.
                        DesignBrepEles.Add(overlapCurves[k]);
                    }
                    else
                        return false;
                }
            }
            if (overlapPoints.Length != 0)
            {
                for (int j = 0; j < overlapPoints.Length; j++)
                {
                    // Stays 0 unless the brep point lies within 0.0001 of the intersection point,
                    // so a distant match leaves the surface ID at 0.
                    int brepID = 0;
                    Surface surf = null;
                    Point3d ClosestPoint;
                    ComponentIndex ci;
                    double s, t;
                    Vector3d normal;
                    // Same 0.1 closest-point search as for overlaps, used to find the face owning
                    // each intersection point.
                    Brep.ClosestPoint(overlapPoints[j], out ClosestPoint, out ci, out s, out t, 0.1, out normal);
                    if (ci.ComponentIndexType == ComponentIndexType.BrepFace)  // face
                    {
                        surf = Brep.Faces[ci.Index].UnderlyingSurface();
                        if (ClosestPoint.DistanceTo(overlapPoints[j]) < 0.0001)
                            brepID = (surf.UserData.Find(typeof(UserDataSurface)) as UserDataSurface).myElementDataSurface.ID;
                    }
                    else if (ci.ComponentIndexType == ComponentIndexType.BrepEdge) // edge
                    {
                        int[] faceIDs = Brep.Edges[ci.Index].AdjacentFaces();
                        // An edge hit resolves to its first adjacent face, as in the overlap case.
                        surf = Brep.Faces[faceIDs[0]].UnderlyingSurface();
                        if (ClosestPoint.DistanceTo(overlapPoints[j]) < 0.0001)
                            brepID = (surf.UserData.Find(typeof(UserDataSurface)) as UserDataSurface).myElementDataSurface.ID;
                    }
                    else
                        continue;

                    // Only structural curves create vertex couplings; points from edge data curves
                    // are ignored.
                    if (userData_two_crv != null && userData_two_edge == null)
                    {
                        // Reads the curve element's runtime type, which together with the surface
                        // type selects the vertex coupling branch.
                        System.Type crvType = userData_two_crv.myElementDataCurve.element.GetType();
                        Point connectVertice = new Point(overlapPoints[j]);
                        UserDataPoint edge_userData = new UserDataPoint();
                        connectVertice.UserData.Add(edge_userData);
                        edge_userData.ID = ID;
                        // The counter advances once per vertex coupling.
                        ID = ID + 1;

                        if (shellType == typeof(ElementSurfaceMembrane))
                        {
                            edge_userData.coupling = new BRepElementVertexCouplingBrepCrv(true, false);
                        }
                        else if (shellType == typeof(ElementSurfaceShell) && crvType == typeof(ElementCurveCable))
                        {
                            edge_userData.coupling = new BRepElementVertexCouplingBrepCrv(true, false);
                        }
                        else
                        {
                            edge_userData.coupling = new BRepElementVertexCouplingBrepCrv(true, false);
                        }
                        // A typed reference to the vertex coupling just created, so its surface
                        // and curve domains can be set.
                        BRepElementVertexCouplingBrepCrv edge_cpl = edge_userData.coupling as BRepElementVertexCouplingBrepCrv;
                        double s1, t1;
                        // (s1, t1) locate the point in the chosen face's surface parameters.
                        surf.ClosestPoint(overlapPoints[j], out s1, out t1);
                        edge_cpl.couplingDomainBrep = new double[2] { s1, t1 };
                        double tCrv;
                        // The point's parameter on the input curve. The 0 passed as maximum
                        // distance means no distance limit.
                        crvNurbs.ClosestPoint(overlapPoints[j], out tCrv, 0);
                        edge_cpl.couplingDomainCrv = tCrv;
                        // Stored as [surface ID, curve ID]; the surface ID is 0 when the closeness
                        // check above failed.
                        edge_cpl.couplingIDs = new int[2] { brepID, userData_two_crv.myElementDataCurve.ID };

                        // The point goes to the result and then to the global geometry and type
                        // lists, with type 0.
                        DesignBrepEles.Add(connectVertice);
                        TeDaSharpPlugIn.Instance.CouplElementsGeometry.Add(connectVertice);
                        TeDaSharpPlugIn.Instance.CouplElementsType.Add(0);
                    }
                }
            }
            // False when nothing usable was produced, for example when every overlap and point was
            // skipped.
            if (DesignBrepEles.Count == 0)
                return false;
            else
                return true;
        }
        /// <summary>
        /// get intersection between two crv
        /// </summary>
        protected bool getCrvCrvConnectivity(Curve Crv1, Curve Crv2, ref int ID, out List<GeometryBase> DesignBrepEles)
        {
            // Collects new coupling points and trimmed edge pieces for the caller.
            DesignBrepEles = new List<GeometryBase>();

            // Coupling tolerance overrides the document tolerance unless it is -1. The edge branch
            // below uses the document value instead.
            double ModelAbsoluteTolerance = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            if (TeDaSharpPlugIn.Instance.CouplingTolerance != -1)
            {
                ModelAbsoluteTolerance = TeDaSharpPlugIn.Instance.CouplingTolerance;
            }

            // Each curve is checked for both kinds of data. The branch depends on which curve has
            // which kind.
            UserDataCurve userData_one_crv = Crv1.UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
            UserDataEdge userData_one_edge = Crv1.UserData.Find(typeof(UserDataEdge)) as UserDataEdge;
            UserDataCurve userData_two_crv = Crv2.UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
            UserDataEdge userData_two_edge = Crv2.UserData.Find(typeof(UserDataEdge)) as UserDataEdge;
            // Two structural curves with no edge data produce vertex couplings. A structural first
            // curve with an edge second curve gets supports or loads. Other combinations return
            // false.
            if (userData_one_crv != null && userData_two_crv != null && userData_one_edge == null && userData_two_edge == null)
            {
                // Couples only if either curve lists the other's group ID.
                if (!userData_two_crv.myElementDataCurve.CouplingIDs.Contains(userData_one_crv.myElementDataCurve.GroupID)
                    && !userData_one_crv.myElementDataCurve.CouplingIDs.Contains(userData_two_crv.myElementDataCurve.GroupID))
                    return false;

                System.Type crvType1 = userData_one_crv.myElementDataCurve.element.GetType();
                System.Type crvType2 = userData_two_crv.myElementDataCurve.element.GetType();
                // NURBS forms are used so intersection parameters refer to the NURBS domains
                // tested below.
                NurbsCurve crv1_nurbs = Crv1.ToNurbsCurve();
                NurbsCurve crv2_nurbs = Crv2.ToNurbsCurve();
                // Both intersection and overlap tolerance are ten times the coupling tolerance:
                // 0.001 gives 0.01.
                var intersection = Intersection.CurveCurve(crv1_nurbs, crv2_nurbs, ModelAbsoluteTolerance * Math.Pow(10, 1), ModelAbsoluteTolerance * Math.Pow(10, 1));
                // When no intersection events are found, this branch ends and the method reaches
                // the final return false.
                if (intersection.Count > 0)
                {
                    for (int i = 0; i < intersection.Count; i++)
                    {
                        // Crossing points become vertex couplings. Overlaps are handled separately
                        // below.
                        if (intersection[i].IsPoint)
                        {
                            // Uses PointA, the location on the first curve.
                            Point connectVertice = new Point(intersection[i].PointA);

                            UserDataPoint userData = new UserDataPoint();
                            connectVertice.UserData.Add(userData);
                            userData.ID = ID;
                            ID = ID + 1;
                            // Tight parameter tolerance for deciding whether an intersection lies
                            // exactly at a curve end.
                            double tolerance = 1e-12;
                            // Hinge rules apply only between two beams; any pair with another
                            // curve type gets a plain coupling.
                            if(crvType1==typeof(ElementCurveBeam) && crvType2 == typeof(ElementCurveBeam))
                            {
                                bool hingeStartEnd = false;
                                // hingStartEnd[0] applies at a curve's start and [1] at its end.
                                // If the point sits at a hinged end of either curve, the hinged
                                // variant is used. For example, a parameter equal to crv1's T0
                                // with hingStartEnd[0] set gives a hinge.
                                if (Math.Abs(intersection[i].ParameterA - crv1_nurbs.Domain.T0) < tolerance && userData_one_crv.myElementDataCurve.hingStartEnd[0])
                                    hingeStartEnd = true;
                                else if (Math.Abs(intersection[i].ParameterA - crv1_nurbs.Domain.T1) < tolerance && userData_one_crv.myElementDataCurve.hingStartEnd[1])
                                    hingeStartEnd = true;
                                else if (Math.Abs(intersection[i].ParameterB - crv2_nurbs.Domain.T0) < tolerance && userData_two_crv.myElementDataCurve.hingStartEnd[0])
                                    hingeStartEnd = true;
                                else if (Math.Abs(intersection[i].ParameterB - crv2_nurbs.Domain.T1) < tolerance && userData_two_crv.myElementDataCurve.hingStartEnd[1])
                                    hingeStartEnd = true;
                                if (hingeStartEnd)
                                {
                                    // Hinged vertex: flags (true, false) and type code 0.
                                    userData.coupling = new BRepElementVertexCouplingCrvCrv(true, false);
                                    TeDaSharpPlugIn.Instance.CouplElementsType.Add(0);
                                }
                                else
                                {
                                    // An intersection away from all four ends is also hinged when
                                    // either beam has hingStartEnd[2] set, which is used here for
                                    // interior crossings.
                                    if (Math.Abs(intersection[i].ParameterA - crv1_nurbs.Domain.T0) > tolerance &&
                                        Math.Abs(intersection[i].ParameterA - crv1_nurbs.Domain.T1) > tolerance &&
                                        Math.Abs(intersection[i].ParameterB - crv2_nurbs.Domain.T0) > tolerance &&
                                        Math.Abs(intersection[i].ParameterB - crv2_nurbs.Domain.T1) > tolerance &&
                                        (userData_one_crv.myElementDataCurve.hingStartEnd[2] || userData_two_crv.myElementDataCurve.hingStartEnd[2]))
                                    {
                                        userData.coupling = new BRepElementVertexCouplingCrvCrv(true, false);
                                        TeDaSharpPlugIn.Instance.CouplElementsType.Add(0);
                                    }
                                    else
                                    {
                                        // Rigid vertex: flags (true, true) and type code 1, used
                                        // when no hinge rule applies.
                                        userData.coupling = new BRepElementVertexCouplingCrvCrv(true, true);
                                        TeDaSharpPlugIn.Instance.CouplElementsType.Add(1);
                                    }
                                }
                            }
                            else
                            {
                                userData.coupling = new BRepElementVertexCouplingCrvCrv(true, false);
                                TeDaSharpPlugIn.Instance.CouplElementsType.Add(0);
                            }

                            // A typed reference to the vertex coupling so the curve parameters can
                            // be stored.
                            BRepElementVertexCouplingCrvCrv edge_cpl = userData.coupling as BRepElementVertexCouplingCrvCrv;

                            // Parameters are on the NURBS forms of the two curves.
                            edge_cpl.couplingDomainCrv1 = intersection[i].ParameterA;
                            edge_cpl.couplingDomainCrv2 = intersection[i].ParameterB;
                            // Pair stored as [first curve element ID, second curve element ID].
                            edge_cpl.couplingIDs = new int[2] { userData_one_crv.myElementDataCurve.ID, userData_two_crv.myElementDataCurve.ID };

                            DesignBrepEles.Add(connectVertice);
                            // Geometry is appended after the type above, keeping the two coupling
                            // lists aligned.
                            TeDaSharpPlugIn.Instance.CouplElementsGeometry.Add(connectVertice);
                        }
                        if (intersection[i].IsOverlap)
                        {
                            // An overlap whose parameter interval on the first curve is shorter
                            // than the model tolerance is treated as a single touching point.
                            // Longer overlaps produce nothing here.
                            if (intersection[i].OverlapA.Length < ModelAbsoluteTolerance)
                            {
                                Point overlapPoint = new Point(intersection[i].PointA);

                                UserDataPoint userData = new UserDataPoint();
                                overlapPoint.UserData.Add(userData);
                                userData.ID = ID;
                                // Each such near-point overlap consumes one ID, like a crossing
                                // point.
                                ID = ID + 1;
                                double tolerance = 1e-12;
                                // The same beam hinge rules as for crossing points, using the
                                // overlap's reported parameters.
                                if (crvType1 == typeof(ElementCurveBeam) && crvType2 == typeof(ElementCurveBeam))
                                {
                                    bool hingeStartEnd = false;
                                    if (Math.Abs(intersection[i].ParameterA - crv1_nurbs.Domain.T0) < tolerance && userData_one_crv.myElementDataCurve.hingStartEnd[0])
                                        hingeStartEnd = true;
                                    else if (Math.Abs(intersection[i].ParameterA - crv1_nurbs.Domain.T1) < tolerance && userData_one_crv.myElementDataCurve.hingStartEnd[1])
                                        hingeStartEnd = true;
                                    else if (Math.Abs(intersection[i].ParameterB - crv2_nurbs.Domain.T0) < tolerance && userData_two_crv.myElementDataCurve.hingStartEnd[0])
                                        hingeStartEnd = true;
                                    else if (Math.Abs(intersection[i].ParameterB - crv2_nurbs.Domain.T1) < tolerance && userData_two_crv.myElementDataCurve.hingStartEnd[1])
                                        hingeStartEnd = true;
                                    if (hingeStartEnd)
                                    {
                                        // Hinged variant for an overlap point at a hinged end.
                                        userData.coupling = new BRepElementVertexCouplingCrvCrv(true, false);
                                        TeDaSharpPlugIn.Instance.CouplElementsType.Add(0);
                                    }
                                    else
                                    {
                                        if (Math.Abs(intersection[i].ParameterA - crv1_nurbs.Domain.T0) > tolerance &&
                                            Math.Abs(intersection[i].ParameterA - crv1_nurbs.Domain.T1) > tolerance &&
                                            Math.Abs(intersection[i].ParameterB - crv2_nurbs.Domain.T0) > tolerance &&
                                            Math.Abs(intersection[i].ParameterB - crv2_nurbs.Domain.T1) > tolerance &&
                                            (userData_one_crv.myElementDataCurve.hingStartEnd[2] || userData_two_crv.myElementDataCurve.hingStartEnd[2]))
                                        {
                                            userData.coupling = new BRepElementVertexCouplingCrvCrv(true, false);
                                            TeDaSharpPlugIn.Instance.CouplElementsType.Add(0);
                                        }
                                        else
                                        {
                                            // Rigid variant when no hinge rule applies.
                                            userData.coupling = new BRepElementVertexCouplingCrvCrv(true, true);
                                            TeDaSharpPlugIn.Instance.CouplElementsType.Add(1);
                                        }
                                    }
                                }
                                else
                                {
                                    userData.coupling = new BRepElementVertexCouplingCrvCrv(true, false);
                                    TeDaSharpPlugIn.Instance.CouplElementsType.Add(0);
                                }
                                // Stores the parameters and element pair exactly as for crossing
                                // points.
                                BRepElementVertexCouplingCrvCrv edge_cpl = userData.coupling as BRepElementVertexCouplingCrvCrv;
                                edge_cpl.couplingDomainCrv1 = intersection[i].ParameterA;
                                edge_cpl.couplingDomainCrv2 = intersection[i].ParameterB;
                                edge_cpl.couplingIDs = new int[2] { userData_one_crv.myElementDataCurve.ID, userData_two_crv.myElementDataCurve.ID };

                                DesignBrepEles.Add(overlapPoint);
                                TeDaSharpPlugIn.Instance.CouplElementsGeometry.Add(overlapPoint);
                            }
                        }
                    }
                    // True whenever intersection events exist, even if only long overlaps were
                    // found and nothing was added.
                    return true;
                }
            }
            else if (userData_one_crv != null && userData_two_crv == null && userData_one_edge == null && userData_two_edge != null)
            {
                if (userData_two_crv == null && userData_two_edge != null)
                {
                    // Group rule for a structural curve against an edge curve, checked in either
                    // direction.
                    if (!userData_two_edge.CouplingIDs.Contains(userData_one_crv.myElementDataCurve.GroupID)
                        && !userData_one_crv.myElementDataCurve.CouplingIDs.Contains(userData_two_edge.GroupID))
                        return false;

                    NurbsCurve crv1_nurbs = Crv1.ToNurbsCurve();
                    NurbsCurve crv2_nurbs = Crv2.ToNurbsCurve();
                    double ModelAbsoluteTolerance2 = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
                    // Uses ten times the document tolerance, ignoring the coupling tolerance
                    // override read at the top.
                    var intersection = Intersection.CurveCurve(crv1_nurbs, crv2_nurbs, ModelAbsoluteTolerance2 * Math.Pow(10, 1), ModelAbsoluteTolerance2 * Math.Pow(10, 1));
                    for (int i = 0; i < intersection.Count; i++)
                    {
                        // Only overlaps matter in this branch; crossing points between a
                        // structural curve and an edge curve are ignored.
                        if (intersection[i].IsOverlap)
                        {
                            // Equal overlap intervals and exactly equal end points mean the edge
                            // covers the whole structural curve, so the support and load apply to
                            // the element itself. The point comparison is exact, with no
                            // tolerance.
                            if (intersection[i].OverlapA == intersection[i].OverlapB
                                && Crv1.PointAtStart == Crv2.PointAtStart && Crv1.PointAtEnd == Crv2.PointAtEnd)
                            {
                                if (userData_two_edge.support != null)
                                {
                                    // A whole-curve support is added through addPointSupport with
                                    // -1 as its first argument; its last two arguments are false
                                    // and null.
                                    userData_one_crv.myElementDataCurve.addPointSupport(-1, userData_two_edge.support.dispX, userData_two_edge.support.dispY,
                                        userData_two_edge.support.dispZ, userData_two_edge.support.rotation, false, null);
                                    // The edge curve itself is registered for display, with
                                    // constraints and directions appended in step.
                                    TeDaSharpPlugIn.Instance.SupCrvGeometry.Add(Crv2);
                                    TeDaSharpPlugIn.Instance.SupCrvConstraints.Add(new bool[] {
                                        userData_two_edge.support.dispX, userData_two_edge.support.dispY, userData_two_edge.support.dispZ, userData_two_edge.support.rotation });
                                    List<Vector3d> directions = new List<Vector3d>();
                                    foreach (var dir in userData_two_edge.support.directions)
                                    {
                                        if (dir.Count > 2)
                                            directions.Add(new Vector3d(dir[0], dir[1], dir[2]));
                                    }
                                    TeDaSharpPlugIn.Instance.SupCrvDirections.Add(directions);
                                }
                                if (userData_two_edge.load != null)
                                {
                                    // Adds a new curve load built from the edge load's components,
                                    // factor and description.
                                    userData_one_crv.myElementDataCurve.addLoad(new CurveLoad(userData_two_edge.load.loadX, userData_two_edge.load.loadY,
                                        userData_two_edge.load.loadZ, userData_two_edge.load.factor, userData_two_edge.load.description), false);
                                    // addLoad appends, so the last entry is the load just added;
                                    // it receives the edge load's LdCom_id.
                                    userData_one_crv.myElementDataCurve.load[userData_one_crv.myElementDataCurve.load.Count - 1].LdCom_id = userData_two_edge.load.LdCom_id;

                                    // Same five-label mapping by description; unknown text leaves
                                    // -1.
                                    int type = -1;
                                    if (userData_two_edge.load.description == "DEAD")
                                        type = 1;
                                    else if (userData_two_edge.load.description == "SNOW")
                                        type = 2;
                                    else if (userData_two_edge.load.description == "PRES")
                                        type = 3;
                                    else if (userData_two_edge.load.description == "PRES_FL")
                                        type = 4;
                                    else if (userData_two_edge.load.description == "MOMENT")
                                        type = 5;

                                    TeDaSharpPlugIn.Instance.LoadCrvGeometry.Add(Crv2);
                                    TeDaSharpPlugIn.Instance.LoadCrvStyle.Add(new double[] {
                                        userData_two_edge.load.loadX, userData_two_edge.load.loadY, userData_two_edge.load.loadZ, userData_two_edge.load.factor, type });
                                }
                            }
                            else
                            {
                                // Partial overlap: the support or load covers only a stretch of
                                // the structural curve, so a new edge piece is created for it.
                                int crvID = userData_one_crv.myElementDataCurve.ID;
                                int crvPartID = userData_one_crv.myElementDataCurve.PartID;

                                UserDataEdge edge_userdata = new UserDataEdge();

                                List<Curve> newEdge = new List<Curve>(); // new list necessary for user data
                                // Trims Crv1 to the overlap's parameter interval on Crv1, giving
                                // the geometry of the supported or loaded stretch.
                                newEdge.Add(Crv1.Trim(intersection[i].OverlapA));
                                newEdge[0].UserData.Add(edge_userdata);
                                edge_userdata.ID = ID;
                                // The new edge takes the next shared ID.
                                ID = ID + 1;

                                // Links the edge to the structural curve element and its part.
                                edge_userdata.relElID = crvID;
                                edge_userdata.PartID = crvPartID;
                                if (userData_two_edge.support != null)
                                {
                                    // A new support object is built from the edge flags and
                                    // directions, then limited to the overlap's parameter range on
                                    // Crv1.
                                    edge_userdata.support = new BRepElementEdgeSupport(userData_two_edge.support.dispX, userData_two_edge.support.dispY, userData_two_edge.support.dispZ, userData_two_edge.support.rotation, userData_two_edge.support.directions);
                                    // DomainU spans the overlap on Crv1: an overlap of [2.0, 5.5]
                                    // gives DomainU [2.0, 5.5].
                                    edge_userdata.support.DomainU[0] = intersection[i].OverlapA.Min;
                                    edge_userdata.support.DomainU[1] = intersection[i].OverlapA.Max;
                                    // The trimmed piece is registered for display, with
                                    // constraints and directions appended in step.
                                    TeDaSharpPlugIn.Instance.SupCrvGeometry.Add(newEdge[0]);
                                    TeDaSharpPlugIn.Instance.SupCrvConstraints.Add(new bool[] {
                                        userData_two_edge.support.dispX, userData_two_edge.support.dispY, userData_two_edge.support.dispZ, userData_two_edge.support.rotation });
                                    List<Vector3d> directions = new List<Vector3d>();
                                    foreach (var dir in userData_two_edge.support.directions)
                                    {
                                        if (dir.Count > 2)
                                            directions.Add(new Vector3d(dir[0], dir[1], dir[2]));
                                    }
                                    TeDaSharpPlugIn.Instance.SupCrvDirections.Add(directions);
                                }
                                if (userData_two_edge.load != null)
                                {
                                    int type = -1;
                                    if (userData_two_edge.load.description == "DEAD")
                                        type = 1;
                                    else if (userData_two_edge.load.description == "SNOW")
                                        type = 2;
                                    else if (userData_two_edge.load.description == "PRES")
                                        type = 3;
                                    else if (userData_two_edge.load.description == "PRES_FL")
                                        type = 4;
                                    else if (userData_two_edge.load.description == "MOMENT")
                                        type = 5;

                                    // The edge load is copied into a new object and limited to the
                                    // same overlap range as the support.
                                    edge_userdata.load = new BRepElementEdgeLoad(userData_two_edge.load.loadX, userData_two_edge.load.loadY,
                                        userData_two_edge.load.loadZ, userData_two_edge.load.factor, userData_two_edge.load.description);
                                    edge_userdata.load.DomainU[0] = intersection[i].OverlapA.Min;
                                    edge_userdata.load.DomainU[1] = intersection[i].OverlapA.Max;
                                    // Load geometry is the trimmed piece, and its style row holds
                                    // the load components, factor and type code.
                                    TeDaSharpPlugIn.Instance.LoadCrvGeometry.Add(newEdge[0]);
                                    TeDaSharpPlugIn.Instance.LoadCrvStyle.Add(new double[] {
                                        userData_two_edge.load.loadX, userData_two_edge.load.loadY, userData_two_edge.load.loadZ, userData_two_edge.load.factor, type });
                                }
                                // Only partial-overlap pieces are returned; whole-curve
                                // assignments change the curve element directly.
                                DesignBrepEles.Add(newEdge[0]);
                            }
                        }
                    }
                    // Returns true once the edge branch runs, even if no overlaps were found.
                    return true;
                }
            }
            // Reached by unhandled data combinations and by two structural curves with no
            // intersection events.
            return false;
        }

        /// <summary>
        /// Returns the underlying surface of the face nearest Pt, resolving an edge hit to its
        /// first adjacent face. Returns null when the nearest component is neither a face nor an
        /// edge, or nothing lies within 0.1.
        /// </summary>
        public Surface getFaceOfBrepClosestPoint(Brep Brep, Point3d Pt)
        {
            Surface srf = null;

            Point3d closestPoint;
            ComponentIndex ci;
            double s, t;
            Vector3d normal;
            // Closest-point search on the whole brep, limited to a distance of 0.1. Only the
            // component index is used.
            Brep.ClosestPoint(Pt, out closestPoint, out ci, out s, out t, 0.1, out normal);
            if (ci.ComponentIndexType == ComponentIndexType.BrepFace)  // face
            {
                srf = Brep.Faces[ci.Index].UnderlyingSurface();
            }
            // The face and edge checks exclude each other because a component index has a single
            // type.
            if (ci.ComponentIndexType == ComponentIndexType.BrepEdge) // edge
            {
                int[] faceIDs = Brep.Edges[ci.Index].AdjacentFaces();
                // AdjacentFaces returns brep face indices, so the first one is used to pick the
                // face.
                srf = Brep.Faces[faceIDs[0]].UnderlyingSurface();
            }
            return srf;
        }

        /// <summary>
        /// Raises the surface degree in place. Mode 0 treats uDegree and vDegree as target degrees;
        /// mode 1 adds them to the current degrees. Other modes do nothing.
        /// </summary>
        public static void IncreaseDegree_NurbsSurface(NurbsSurface srf, int uDegree, int vDegree, int degreeIncreaser = 0)
        {
            if (degreeIncreaser == 0)
            {
                srf.IncreaseDegreeU(uDegree);
                srf.IncreaseDegreeV(vDegree);
            }
            else if (degreeIncreaser == 1)
            {
                // Mode 1 example: a degree 2 surface with uDegree 1 is raised to degree 3 in u.
                srf.IncreaseDegreeU(srf.Degree(0) + uDegree);
                srf.IncreaseDegreeV(srf.Degree(1) + vDegree);
            }
        }

        /// <summary>
        /// Splits every u span into u_Refinement equal parts, then does the same in v. Refinement 4
        /// on span [0, 1] inserts 0.25, 0.5 and 0.75. A value of 0 is skipped, and 1 or less
        /// inserts nothing.
        /// </summary>
        public static void KnotInsertionKnotSubDiv_NurbsSurface(NurbsSurface srf, int u_Refinement, int v_Refinement)
        {
            if (u_Refinement != 0)
            {
                List<double> newKnotsU = new List<double>();
                // Span vectors list distinct knot values, so span i runs from entry i to entry i +
                // 1.
                double[] uVec = srf.GetSpanVector(0);
                for (int i = 0; i < srf.SpanCount(0); i++)
                {
                    double knot1 = uVec[i];
                    double knot2 = uVec[i + 1];
                    // u_Refinement - 1 interior knots per span create u_Refinement equal
                    // sub-spans.
                    for (int j = 0; j < u_Refinement - 1; j++)
                    {
                        double diff = (j + 1) * (knot2 - knot1) / u_Refinement;
                        double newKnot = knot1 + diff;
                        newKnotsU.Add(newKnot);
                    }
                }
                // All new knots are collected before any insertion, so the spans read above are
                // not altered by the inserts.
                foreach (double val in newKnotsU)
                {
                    srf.KnotsU.InsertKnot(val);
                }
            }
            if (v_Refinement != 0)
            {
                List<double> newKnotsV = new List<double>();
                // The v-direction span vector, read after the u insertions so the v spans reflect
                // the current surface.
                double[] uVec = srf.GetSpanVector(1);
                for (int i = 0; i < srf.SpanCount(1); i++)
                {
                    double knot1 = uVec[i];
                    double knot2 = uVec[i + 1];
                    for (int j = 0; j < v_Refinement - 1; j++)
                    {
                        double diff = (j + 1) * (knot2 - knot1) / v_Refinement;
                        double newKnot = knot1 + diff;
                        newKnotsV.Add(newKnot);
                    }
                }
                // V knots are inserted after all of them are computed, for the same reason as in
                // u.
                foreach (double val in newKnotsV)
                {
                    srf.KnotsV.InsertKnot(val);
                }
            }
        }

        /// <summary>
        /// Inserts knots so elements are roughly u_Refinement by v_Refinement in model length. The
        /// physical edge lengths are estimated first and then mapped to parameter space.
        /// </summary>
        public static void KnotInsertionApproxEleSize_NurbsSurface(NurbsSurface srf, double u_Refinement, double v_Refinement, bool lengthLikeCarat = false)
        {
            double uLength, vLength;

            if (lengthLikeCarat)
            {
                double topLength = 0, bottomLength = 0, leftLength = 0, rightLength = 0;
                int uDegree = srf.Degree(0);
                int vDegree = srf.Degree(1);
                // The number of sampling divisions: knot count minus twice the degree plus two,
                // raised to at least 5. The sampling loops below use it.
                int domainU = srf.KnotsU.Count - 2 * uDegree + 2;
                int domainV = srf.KnotsV.Count - 2 * vDegree + 2;
                List<double> uVals = new List<double>();
                List<double> vVals = new List<double>();
                double uInterval, vInterval;
                // The floor of 5 keeps the polyline estimate from becoming too coarse on surfaces
                // with few knots.
                if (domainU < 5)
                    domainU = 5;
                if (domainV < 5)
                    domainV = 5;
                uInterval = srf.Domain(0).Length;
                vInterval = srf.Domain(1).Length;
                // First and last knots serve as the parameter bounds for sampling the edges.
                double minUDomain = srf.KnotsU[0];
                double maxUDomain = srf.KnotsU[srf.KnotsU.Count - 1];
                double minVDomain = srf.KnotsV[0];
                double maxVDomain = srf.KnotsV[srf.KnotsV.Count - 1];
                Point3d pntPrev = srf.PointAt(minUDomain, minVDomain);
                Point3d pntNext;
                // Samples the bottom edge (v at minimum) at fractions i/domainU for i = 1 to
                // domainU - 2, then jumps to the end. With domainU 5, the points lie at 0.2, 0.4
                // and 0.6 of the interval, and the last chord runs to 1.0.
                for (int i = 1; i < domainU - 1; i++)
                {
                    double divVal = minUDomain + Convert.ToDouble(i) / Convert.ToDouble(domainU) * uInterval;
                    pntNext = srf.PointAt(divVal, minVDomain);
                    Vector3d vec = new Vector3d(pntNext - pntPrev);
                    double vLong = vec.Length;
                    bottomLength = bottomLength + vLong;
                    pntPrev = pntNext;
                }
                // The closing chord to the corner finishes the bottom polyline length.
                pntNext = srf.PointAt(maxUDomain, minVDomain);
                Vector3d vec1 = new Vector3d(pntNext - pntPrev);
                double vec1Length = vec1.Length;
                bottomLength = bottomLength + vec1Length;

                // The top edge (v at maximum) is sampled in the same way.
                pntPrev = srf.PointAt(minUDomain, maxVDomain);
                for (int i = 1; i < domainU - 1; i++)
                {
                    double divVal = minUDomain + Convert.ToDouble(i) / Convert.ToDouble(domainU) * uInterval;
                    pntNext = srf.PointAt(divVal, maxVDomain);
                    Vector3d vec = new Vector3d(pntNext - pntPrev);
                    double vLong = vec.Length;
                    topLength = topLength + vLong;
                    pntPrev = pntNext;
                }
                pntNext = srf.PointAt(maxUDomain, maxVDomain);
                vec1 = new Vector3d(pntNext - pntPrev);
                vec1Length = vec1.Length;
                topLength = topLength + vec1Length;

                // The left edge (u at minimum) is sampled along v with domainV divisions.
                pntPrev = srf.PointAt(minUDomain, minVDomain);
                for (int i = 1; i < domainV - 1; i++)
                {
                    double divVal = minVDomain + Convert.ToDouble(i) / Convert.ToDouble(domainV) * vInterval;
                    pntNext = srf.PointAt(minUDomain, divVal);
                    Vector3d vec = new Vector3d(pntNext - pntPrev);
                    double vLong = vec.Length;
                    leftLength = leftLength + vLong;
                    pntPrev = pntNext;
                }
                pntNext = srf.PointAt(minUDomain, maxVDomain);
                vec1 = new Vector3d(pntNext - pntPrev);
                vec1Length = vec1.Length;
                leftLength = leftLength + vec1Length;

                // The right edge (u at maximum) is sampled along v.
                pntPrev = srf.PointAt(maxUDomain, minVDomain);
                for (int i = 1; i < domainV - 1; i++)
                {
                    double divVal = minVDomain + Convert.ToDouble(i) / Convert.ToDouble(domainV) * vInterval;
                    pntNext = srf.PointAt(maxUDomain, divVal);
                    Vector3d vec = new Vector3d(pntNext - pntPrev);
                    double vLong = vec.Length;
                    rightLength = rightLength + vLong;
                    pntPrev = pntNext;
                }
                pntNext = srf.PointAt(maxUDomain, maxVDomain);
                vec1 = new Vector3d(pntNext - pntPrev);
                vec1Length = vec1.Length;
                rightLength = rightLength + vec1Length;
                // Opposite edges are averaged: u length is the mean of bottom and top, and v
                // length the mean of left and right.
                uLength = (bottomLength + topLength) * 0.5;
                vLength = (leftLength + rightLength) * 0.5;
            }
            else
            {
                // Without the sampling option, lengths come from the edge curves of a brep made
                // from the surface.
                Brep brp = srf.ToBrep();
                double bottom, top, left, right;
                bottom = brp.Edges[0].EdgeCurve.GetLength();
                top = brp.Edges[1].EdgeCurve.GetLength();
                left = brp.Edges[2].EdgeCurve.GetLength();
                right = brp.Edges[3].EdgeCurve.GetLength();
                uLength = (bottom + left) * 0.5;
                vLength = (top + right) * 0.5;
            }

            double u_refinement = u_Refinement;
            double v_refinement = v_Refinement;

            /// SUBDIVIDE U-DIR
            if (u_refinement != 0)
            {
                // The ratio of target element size to physical length, applied to parameter
                // length. Targets at or above the surface length (ratio ≥ 1) and tiny ratios
                // insert nothing.
                double factor = u_refinement / uLength;
                List<double> newKnotsU = new List<double>();
                if (factor > 0.000001 && factor < 1)
                {
                    double totalLength = srf.Domain(0).Length;
                    // Parameter-space target: a u length of 10, a target of 2.5 and a domain
                    // length of 1 give 0.25.
                    double length = factor * totalLength;

                    // Each interval between consecutive knots longer than the target is divided.
                    // Repeated knots give zero-length intervals and are skipped.
                    for (int i = 0; i < srf.KnotsU.Count - 1; i++)
                    {
                        double knotRange = srf.KnotsU[i + 1] - srf.KnotsU[i];
                        if (knotRange > length)
                        {
                            // Rounds up so pieces never exceed the target. An interval of 1 with a
                            // target of 0.3 gives 4 pieces.
                            int divisor = Convert.ToInt32(Math.Ceiling(knotRange / length));
                            if (divisor != 0)
                            {
                                for (int j = 0; j < divisor - 1; j++)
                                {
                                    // Inserts divisor - 1 evenly spaced knots. For [0, 1] with
                                    // divisor 4 these are 0.25, 0.5 and 0.75.
                                    newKnotsU.Add(((1 + j) * (1 / Convert.ToDouble(divisor))) * (srf.KnotsU[i + 1] - srf.KnotsU[i]) + srf.KnotsU[i]);
                                }
                            }
                        }
                    }
                }
                // Insertion waits until all intervals have been read, so the knot list being
                // scanned does not change during the loop.
                foreach (var val in newKnotsU)
                {
                    srf.KnotsU.InsertKnot(val);
                }
            }

            /// SUBDIVIDE V-DIR
            if (v_refinement != 0)
            {
                // The v direction uses the same ratio rule with the v length estimate.
                double factor = v_refinement / vLength;
                List<double> newKnotsV = new List<double>();
                if (factor > 0.000001 && factor < 1)
                {
                    double totalLengthV = srf.Domain(1).Length;
                    // Converts the physical target to v parameter length.
                    double length = factor * totalLengthV;
                    for (int i = 0; i < srf.KnotsV.Count - 1; i++)
                    {
                        double knotRange = srf.KnotsV[i + 1] - srf.KnotsV[i];
                        if (knotRange > length)
                        {
                            // The same ceiling rule gives the number of equal pieces per v
                            // interval.
                            int divisor = Convert.ToInt32(Math.Ceiling(knotRange / length));
                            if (divisor != 0)
                            {
                                for (int j = 0; j < divisor - 1; j++)
                                {
                                    newKnotsV.Add(((1 + j) * (1 / Convert.ToDouble(divisor))) * (srf.KnotsV[i + 1] - srf.KnotsV[i]) + srf.KnotsV[i]);
                                }
                            }
                        }
                    }
                }
                // V knots are inserted after collection, leaving the u refinement unaffected.
                foreach (var val in newKnotsV)
                {
                    srf.KnotsV.InsertKnot(val);
                }
            }
        }

        /// <summary>
        /// Curve version of the degree raise: mode 0 sets the degree to uDegree, mode 1 adds
        /// uDegree to it, and other modes do nothing.
        /// </summary>
        public static void IncreaseDegree_NurbsCurve(NurbsCurve crv, int uDegree, int degreeIncreaser = 0)
        {
            if (degreeIncreaser == 0)
            {
                crv.IncreaseDegree(uDegree);
            }
            else if (degreeIncreaser == 1)
            {
                crv.IncreaseDegree(crv.Degree + uDegree);
            }
        }

        /// <summary>
        /// Splits each curve span into u_Refinement equal parts using the span domains. A
        /// refinement of 2 on span [0, 4] inserts 2.
        /// </summary>
        public static void KnotInsertionKnotSubDiv_NurbsCurve(NurbsCurve crv, int u_Refinement)
        {
            if (u_Refinement != 0)
            {
                List<double> newKnots = new List<double>();
                for (int i = 0; i < crv.SpanCount; i++)
                {
                    double knot1 = crv.SpanDomain(i).Min;
                    double knot2 = crv.SpanDomain(i).Max;
                    for (int j = 0; j < u_Refinement - 1; j++)
                    {
                        double diff = (j + 1) * (knot2 - knot1) / u_Refinement;
                        double newKnot = knot1 + diff;
                        newKnots.Add(newKnot);
                    }
                }
                // Inserted only after every span has been read, so the span indices stay valid
                // during collection.
                foreach (double val in newKnots)
                {
                    crv.Knots.InsertKnot(val);
                }
            }
        }

        /// <summary>
        /// Curve version of size-based refinement: estimates the curve length, converts the target
        /// size to parameter length, and divides long knot intervals.
        /// </summary>
        public static void KnotInsertionApproxEleSize_NurbsCurve(NurbsCurve crv, double u_Refinement, bool lengthLikeCarat = false)
        {
            double lengthRef = 0;

            if (lengthLikeCarat)
            {
                int degree = crv.Degree;
                // Division count as for surfaces: knot count minus twice the degree plus two,
                // raised to at least 5.
                int domain = crv.Knots.Count - 2 * degree + 2;
                List<double> divVals = new List<double>();
                if (domain < 5)
                    domain = 5;
                double interval = crv.Domain.Length;
                double min = crv.Knots[0];
                double max = crv.Knots[crv.Knots.Count - 1];
                Point3d pntPrev = crv.PointAt(min);
                // Polyline estimate through samples at i/domain of the parameter interval, closed
                // by a chord to the end point.
                for (int i = 1; i < domain - 1; i++)
                {
                    double divVal = min + Convert.ToDouble(i) / Convert.ToDouble(domain) * interval;
                    Point3d pntNext = crv.PointAt(divVal);
                    Vector3d vec = new Vector3d(pntNext - pntPrev);
                    lengthRef = lengthRef + vec.Length;
                    pntPrev = pntNext;
                }
                Point3d pntNext1 = crv.PointAt(max);
                Vector3d vec1 = new Vector3d(pntNext1 - pntPrev);
                lengthRef = lengthRef + vec1.Length;
            }
            else
            {
                // Otherwise the curve's own arc length is used.
                lengthRef = crv.GetLength();
            }

            double u_refinement = u_Refinement;

            /// SUBDIVIDE U-DIR
            if (u_refinement != 0)
            {
                // Ratios outside the range from 1e-6 up to, but not including, 1 insert nothing,
                // including targets longer than the curve.
                double factor = u_refinement / lengthRef;
                List<double> newKnots = new List<double>();
                if (factor > 0.000001 && factor < 1)
                {
                    double totalLength = crv.Domain.Length;
                    // A target of 2 on a curve 8 long with domain length 1 gives a parameter
                    // target of 0.25.
                    double length = factor * totalLength;
                    for (int i = 0; i < crv.Knots.Count - 1; i++)
                    {
                        double knotRange = crv.Knots[i + 1] - crv.Knots[i];
                        if (knotRange > length)
                        {
                            // Ceiling division: an interval of 0.6 with a target of 0.25 gives 3
                            // equal pieces and 2 new knots.
                            int divisor = Convert.ToInt32(Math.Ceiling(knotRange / length));
                            if (divisor != 0)
                            {
                                for (int j = 0; j < divisor - 1; j++)
                                {
                                    newKnots.Add(((1 + j) * (1 / Convert.ToDouble(divisor))) * (crv.Knots[i + 1] - crv.Knots[i]) + crv.Knots[i]);
                                }
                            }
                        }
                    }
                }
                // All knots are inserted after the scan, leaving the knot list intact while
                // intervals are measured.
                foreach (var val in newKnots)
                {
                    crv.Knots.InsertKnot(val);
                }
            }
        }
        #endregion
        #endregion
    }
}
