/*
 * Holds the analysis attributes attached to one surface element: the element definition itself
 * plus separate lists of vertex supports, vertex connections, surface and point supports, loads,
 * loop loads and prescribed vertex displacements. Input methods edit these lists. Most of them
 * replace a matching entry instead of adding a duplicate, and they report through the Rhino
 * command line. Output methods walk the lists in a fixed order and turn each entry into Carat text
 * lines, Carat JSON dictionaries or Kratos dictionaries. Element and counter indices are passed by
 * ref so numbering carries on across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Rhino.DocObjects;
using TeDaSharp.Elements;

namespace TeDaSharp.UserData
{
    /// <summary>
    /// Per-surface user data. The inherited members GroupID, CouplingIDs and PartID come from
    /// ElementData, and the lists below are only ever created in the constructors.
    /// </summary>
    public class ElementDataSurface : ElementData
    {
        // class variables
        private ElementSurface _element;
        /// <summary>
        /// Point supports on the surface. Added with exact-match replacement and removed by a 0.1
        /// radius search in parameter space.
        /// </summary>
        private List<BRepElementVertexSupport> _verticeSupports;
        /// <summary>
        /// Holds both surface-to-curve and surface-to-surface connections in one list, so the
        /// replacement checks in both add methods look at each other's entries as well.
        /// </summary>
        private List<BRepElementVertexConnecting> _verticeConnects;
        /// <summary>
        /// Holds the whole-surface support, stored with u and v of -1, next to point supports
        /// placed at real parameter coordinates.
        /// </summary>
        private List<SurfaceSupport> _surfaceSupports;
        /// <summary>
        /// Holds the surface load, stored with u and v of -1, next to vertex loads placed at real
        /// coordinates; clearVerticeLoads and deleteSurfaceLoad tell them apart by that -1.
        /// </summary>
        private List<SurfaceLoad> _load;
        private List<BRepElementLoopLoad> _loadLoop;
        private List<BRepElementVertexDisplacement> _vertexDisplacements;

        // getters and setters
        public ElementSurface element
        {
            get
            {
                return this._element;
            }
            set
            {
                this._element = value;
            }
        }

        public List<BRepElementVertexSupport> verticeSupports
        {
            get
            {
                return this._verticeSupports;
            }
            set
            {
                this._verticeSupports = value;
            }
        }

        public List<BRepElementVertexConnecting> verticeConnects
        {
            get
            {
                return this._verticeConnects;
            }
            set
            {
                this._verticeConnects = value;
            }
        }

        public List<SurfaceSupport> surfaceSupports
        {
            get
            {
                return this._surfaceSupports;
            }
            set
            {
                this._surfaceSupports = value;
            }
        }

        public List<SurfaceLoad> load
        {
            get
            {
                return this._load;
            }
            set
            {
                this._load = value;
            }
        }

        public List<BRepElementLoopLoad> load_loop
        {
            get
            {
                return this._loadLoop;
            }
            set
            {
                this._loadLoop = value;
            }
        }

        public List<BRepElementVertexDisplacement> vertexDisplacements {
            get
            {
                return this._vertexDisplacements;
            }
            set
            {
                this._vertexDisplacements = value;
            }
        }

        // constructor
        public ElementDataSurface()
        {
            // Every list starts empty, and the coupling IDs are reset to the single value 0. The
            // element stays null until addElementData or the other constructor sets it.
            this.verticeSupports = new List<BRepElementVertexSupport>();
            this.verticeConnects = new List<BRepElementVertexConnecting>();
            this.surfaceSupports = new List<SurfaceSupport>();
            this.load = new List<SurfaceLoad>();
            this.vertexDisplacements = new List<BRepElementVertexDisplacement>();
            this.load_loop = new List<BRepElementLoopLoad>();
            GroupID = 0;
            CouplingIDs.Clear();
            CouplingIDs.Add(0);
        }

        public ElementDataSurface(ElementSurface element)
        {
            // Same state as the parameterless constructor, except that the element is set right
            // away, so the output methods that dereference it can be called without a prior
            // addElementData.
            this.element = element;

            this.verticeSupports = new List<BRepElementVertexSupport>();
            this.verticeConnects = new List<BRepElementVertexConnecting>();
            this.load = new List<SurfaceLoad>();
            this.surfaceSupports = new List<SurfaceSupport>();
            this.vertexDisplacements = new List<BRepElementVertexDisplacement>();
            this.load_loop = new List<BRepElementLoopLoad>();
            GroupID = 0;
            CouplingIDs.Clear();
            CouplingIDs.Add(0);
        }

        // input methods
        public void addElementData(ElementSurface elementProperty)
        {
            // An existing element is replaced, not merged; the message is only informational.
            if (this.element != null)
            {
                Rhino.RhinoApp.WriteLine("Old element removed.");
            }
            this.element = elementProperty;
        }

        public void deleteElementData()
        {
            if(this.element != null)
            {
                this.element = null;
            }
        }

        public void addLoad(SurfaceLoad load, bool _overwrite)
        {
            // With _overwrite set and any loads present, every entry is dropped and only the new
            // load is left. That includes vertex loads as well as the surface load. Without
            // _overwrite the new load is appended, even when an equal one exists.
            if(this.load.Count != 0)
            {
                if (_overwrite)
                {
                    this.load.Clear();
                    this.load.Add(load);
                    Rhino.RhinoApp.WriteLine("Old element removed.");
                }
                else
                {
                    this.load.Add(load);
                }
            }
            else
            {
                this.load.Add(load);
            }
        }

        public void deleteVertexLoad(double u, double v)
        {
            // Matching uses an independent 0.1 tolerance on u and on v, so the search area is a
            // square, not a circle. For example, a load at (0.5, 0.5) matches a call with (0.58,
            // 0.42). Only the first match found is removed.
            if (this.load.Exists(e => Math.Abs(e.u - u) <= 0.1 && Math.Abs(e.v - v) <= 0.1))
            {
                SurfaceLoad vertexLoadToDelete = this.load.Find(e => Math.Abs(e.u - u) <= 0.1 && Math.Abs(e.v - v) <= 0.1);
                this.load.Remove(vertexLoadToDelete);
                Rhino.RhinoApp.WriteLine("Vertex load removed.");
            }
            else
            {
                Rhino.RhinoApp.WriteLine("Load not found.");
            }
        }

        public void deleteSurfaceLoad()
        {
            // The surface load is found by exact comparison with -1 on both coordinates. If
            // several exist, only the first one is removed.
            if (this.load.Exists(e => e.u == -1 && e.v == -1))
            {
                SurfaceLoad surfaceLoadToDelete = this.load.Find(e => e.u == -1 && e.v == -1);
                this.load.Remove(surfaceLoadToDelete);
                Rhino.RhinoApp.WriteLine("Surface load removed.");
            }
            else
            {
                Rhino.RhinoApp.WriteLine("Load not found.");
            }
        }

        public void addLoadLoop(BRepElementLoopLoad load_lp, bool _overwrite)
        {
            // Follows the same replace-or-append rule as addLoad, applied to the loop load list.
            if (this.load_loop.Count != 0)
            {
                if (_overwrite)
                {
                    this.load_loop.Clear();
                    this.load_loop.Add(load_lp);
                    Rhino.RhinoApp.WriteLine("Old element removed.");
                }
                else
                {
                    this.load_loop.Add(load_lp);
                }
            }
            else
            {
                this.load_loop.Add(load_lp);
            }
        }

        public void deleteLoadLoop()
        {
            if (this.load_loop.Count != 0)
            {
                this.load_loop.Clear();
            }
        }

        public void addSurfaceSupport(bool dispX = true, bool dispY = true, bool dispZ = true)
        {
            // Any existing whole-surface support is removed before the new one is added. Supports
            // added only through this method therefore leave at most one entry with u and v of -1,
            // and the new flags replace the old ones instead of merging with them.
            if (this.surfaceSupports.Exists(e => e.u == -1 && e.v == -1))
            {
                SurfaceSupport surfaceSupportToDelete = this.surfaceSupports.Find(e => e.u == -1 && e.v == -1);
                this.surfaceSupports.Remove(surfaceSupportToDelete);
                Rhino.RhinoApp.WriteLine("Surface support removed.");
            }

            // All four coordinates, raw and normalized, are -1. This is the marker that
            // removeSurfaceSupport and the -1 lookups match on.
            this.surfaceSupports.Add(new SurfaceSupport(-1, -1, -1, -1, dispX, dispY, dispZ));
            Rhino.RhinoApp.WriteLine("Surface support added.");
        }

        public void removeSurfaceSupport()
        {
            if (this.surfaceSupports.Exists(e => e.u == -1 && e.v == -1))
            {
                SurfaceSupport surfaceSupportToDelete = this.surfaceSupports.Find(e => e.u == -1 && e.v == -1);
                this.surfaceSupports.Remove(surfaceSupportToDelete);
                Rhino.RhinoApp.WriteLine("Surface support removed.");
            }
            else
            {
                Rhino.RhinoApp.WriteLine("Support not found.");
            }
        }

        public void addVertexSupport(double u, double v, bool dispX = true, bool dispY = true, bool dispZ = true, List<List<double>> dirs = null)
        {
            // An existing support counts as the same only when u, v and all three displacement
            // flags are equal. A support at the same point with different flags is kept next to
            // the new one.
            if (this.verticeSupports.Exists(e => e.u == u && e.v == v && e.dispX == dispX && e.dispY == dispY && e.dispZ == dispZ ))
            {
                BRepElementVertexSupport vertexSupportToDelete = this.verticeSupports.Find(e => e.u == u && e.v == v && e.dispX == dispX && e.dispY == dispY && e.dispZ == dispZ);
                // The old support's directions are carried over into dirs. A caller's list passed
                // as dirs is therefore extended in place. Contains on List<double> uses reference
                // equality, so a direction is skipped only when it is the same list instance.
                if(vertexSupportToDelete.directions != null)
                {
                    if (dirs == null)
                    {
                        dirs = new List<List<double>>();
                    }
                    foreach (List<double> d in vertexSupportToDelete.directions)
                    {
                        if (!dirs.Contains(d))
                        {
                            dirs.Add(d);
                        }
                    }
                }
                this.verticeSupports.Remove(vertexSupportToDelete);
                Rhino.RhinoApp.WriteLine("Vertex support removed.");
            }
            BRepElementVertexSupport support = new BRepElementVertexSupport(u, v, dispX, dispY, dispZ);
            // When dirs is still null, the constructor's own directions value is kept untouched.
            if(dirs != null)
            {
                support.directions = dirs;
            }
            this.verticeSupports.Add(support);
            Rhino.RhinoApp.WriteLine("Vertex support added.");
        }

        public void removeVertexSupport(double u, double v)
        {
            // Removal uses Euclidean distance in parameter space with radius 0.1. For example, a
            // support at (0.5, 0.5) and a call with (0.56, 0.58) give sqrt(0.0036 + 0.0064) = 0.1,
            // which still matches. Only the first hit is removed.
            if(this.verticeSupports.Exists(e=>Math.Sqrt(Math.Pow((e.u - u),2) + Math.Pow((e.v - v),2)) <= 0.1))
            {
                BRepElementVertexSupport vertexSupportToDelete = this.verticeSupports.Find(e => Math.Sqrt(Math.Pow((e.u - u), 2) + Math.Pow((e.v - v), 2)) <= 0.1);
                this.verticeSupports.Remove(vertexSupportToDelete);
                Rhino.RhinoApp.WriteLine("Vertex support removed.");
            }
            else
            {
                Rhino.RhinoApp.WriteLine("Support not found.");
            }
        }

        public void clearVerticeSupports()
        {
            if(this.verticeSupports.Count != 0)
            {
                this.verticeSupports.Clear();
            }
        }

        public void addPointSupport(double u, double v, double u_normalized, double v_normalized,bool dispX = true, bool dispY = true, bool dispZ = true, bool rot = false, bool rot_tor = false, List<List<double>> dirs = null)
        {
            // The replacement check compares raw u and v, not the normalized values, together with
            // the three displacement flags.
            if (this.surfaceSupports.Exists(e => e.u == u && e.v == v && e.bool_dispX == dispX && e.bool_dispY == dispY && e.bool_dispZ == dispZ))
            {
                SurfaceSupport surfaceSupportToDelete = this.surfaceSupports.Find(e => e.u == u && e.v == v && e.bool_dispX == dispX && e.bool_dispY == dispY && e.bool_dispZ == dispZ);
                this.surfaceSupports.Remove(surfaceSupportToDelete);
                Rhino.RhinoApp.WriteLine("Surface support removed.");
            }
            // Both raw and normalized coordinates are stored. Output methods receive the whole
            // support, while removePointSupport searches on the normalized pair.
            SurfaceSupport support = new SurfaceSupport(u, v, u_normalized, v_normalized, dispX, dispY, dispZ);
            if (dirs != null)
            {
                support.directions = dirs;
            }
            this.surfaceSupports.Add(support);
            Rhino.RhinoApp.WriteLine("Surface support added.");
            
        }

        public void removePointSupport(double u, double v)
        {
            // Matching is exact and on u_normalized and v_normalized, so callers must pass the
            // normalized coordinates that addPointSupport received, not the raw ones.
            if (this.surfaceSupports.Exists(e => e.u_normalized == u && e.v_normalized == v))
            {
                SurfaceSupport surfaceSupportToDelete = this.surfaceSupports.Find(e => e.u_normalized == u && e.v_normalized == v);
                this.surfaceSupports.Remove(surfaceSupportToDelete);
                Rhino.RhinoApp.WriteLine("Surface support removed.");
            }
            else
            {
                Rhino.RhinoApp.WriteLine("Support not found.");
            }
        }

        public void addVertexConnectingBrepCrv(double u1, double v1, double u2, bool disp = true, bool rot = true, int master_id = -1, int slave_id = -1)
        {
            // The key is the first point (u1, v1) and u2 only. Because the list is shared, a
            // surface-to-surface entry with the same three values is also replaced here.
            if (this.verticeConnects.Exists(e=>e.u == u1 && e.v == v1 && e.u2 == u2))
            {
                BRepElementVertexConnecting vertexConnectToDelete = this.verticeConnects.Find(e => e.u == u1 && e.v == v1 && e.u2 == u2);
                this.verticeConnects.Remove(vertexConnectToDelete);
                Rhino.RhinoApp.WriteLine("Vertex connection removed.");
            }
            this.verticeConnects.Add(new BRepElementVertexConnectingBrepCrv(u1, v1, u2, disp, rot, master_id, slave_id));
            Rhino.RhinoApp.WriteLine("Vertex connection added.");
        }

        public void addVertexConnectingBrepBrep(double u1, double v1, double u2, double v2, bool disp = true, bool rot = true, int master_id = -1, int slave_id = -1)
        {
            // The key here also includes v2, so only an entry matching all four coordinates is
            // replaced.
            if (this.verticeConnects.Exists(e => e.u == u1 && e.v == v1 && e.u2 == u2 && e.v2 == v2))
            {
                BRepElementVertexConnecting vertexConnectToDelete = this.verticeConnects.Find(e => e.u == u1 && e.v == v1 && e.u2 == u2 && e.v2 == v2);
                this.verticeConnects.Remove(vertexConnectToDelete);
                Rhino.RhinoApp.WriteLine("Vertex connection removed.");
            }
            this.verticeConnects.Add(new BRepElementVertexConnectingBrepBrep(u1, v1, u2, v2, disp, rot, master_id, slave_id));
            Rhino.RhinoApp.WriteLine("Vertex connection added.");
        }

        public void clearVerticeConnects()
        {
            if (this.verticeConnects.Count != 0)
            {
                this.verticeConnects.Clear();
            }
        }

        public void addVertexDisplacement(double u, double v, double dispX, double dispY, double dispZ, bool isVertex)
        {
            // A displacement is replaced only on an exact match of its position and all three
            // values. Any difference, however small, adds a second entry at the same point.
            if (this.vertexDisplacements.Exists(e => e.u == u && e.v == v && e.dispX == dispX && e.dispY == dispY && e.dispZ == dispZ))
            {
                BRepElementVertexDisplacement displacementToDelete = this.vertexDisplacements.Find(e => e.u == u && e.v == v && e.dispX == dispX && e.dispY == dispY && e.dispZ == dispZ);
                this.vertexDisplacements.Remove(displacementToDelete);
                Rhino.RhinoApp.WriteLine("Vertex Displacement removed.");
            }

            // Each flag is set when its prescribed value is nonzero. For example, (0, 0.02, 0)
            // gives flags false, true, false.
            var dispX_bool = false;
            if(dispX != 0)
            {
                dispX_bool = true;
            }

            var dispY_bool = false;
            if (dispY != 0)
            {
                dispY_bool = true;
            }

            var dispZ_bool = false;
            if (dispZ != 0)
            {
                dispZ_bool = true;
            }

            // When all three values are zero, every flag is switched on, so (0, 0, 0) gives true,
            // true, true instead of no active direction.
            if(!dispZ_bool && !dispY_bool && !dispX_bool)
            {
                dispX_bool = true;
                dispY_bool = true;
                dispZ_bool = true;
            }

            // No console message is written here, unlike the other add methods.
            this.vertexDisplacements.Add(new BRepElementVertexDisplacement(u, v, dispX_bool, dispY_bool, dispZ_bool, dispX, dispY, dispZ, isVertex));
        }

        public void clearVerticeDisplacements()
        {
            if (this.vertexDisplacements.Count != 0)
            {
                this.vertexDisplacements.Clear();
            }
        }

        public void clearVerticeLoads()
        {
            if (this.load.Count != 0)
            {
                // The loop iterates over a ToList snapshot because removing from the list while
                // enumerating it directly would throw InvalidOperationException. An entry is
                // removed only when both u and v differ from -1, so an entry with just one
                // coordinate of -1 stays.
                foreach(SurfaceLoad surfaceLoad in this.load.ToList())
                {
                    if (surfaceLoad.u != -1 && surfaceLoad.v != -1)
                    {
                        this.load.Remove(surfaceLoad);
                    }
                }
            }
        }

        // output methods
        public override List<List<string>> getCaratProperties(int surfaceIndex)
        {
            // Returns two lists, design elements and then refinement. Both are empty when no
            // element is set, so the caller always gets the same two-list shape.
            List<string> designElementsText = new List<string>();
            List<string> refinementText = new List<string>();
            if (element != null)
            {
                designElementsText.Add(element.getCaratDesignElement(surfaceIndex, this.PartID));
                refinementText.Add(element.getCaratRefinement(surfaceIndex));
            }
            
            return new List<List<string>> { designElementsText, refinementText };
        }

        public List<List<string>> getCaratPropertiesVertices(ref int elementIndex, int partIndex, int surfaceIndex, ref int counter)
        {
            List<string> designElementsText = new List<string>();
            List<string> designParametersText = new List<string>();
            List<string> designLoadCaseText = new List<string>();
            // has_reference is true once addHasReferenceElementData has attached a reference to
            // the element, and it is passed to every support and displacement parameter line.
            bool has_reference = false;
            if (element != null)
            { 
                if(element.elementHasReference != null)
                {
                    has_reference = true;
                }
            }
            // Supports are emitted first, then connections, then displacements. Every support and
            // displacement increases both elementIndex and counter, while connections increase
            // only elementIndex. For example, starting at elementIndex 10 and counter 3 with two
            // supports, one connection and one displacement, the supports take 10 and 11 with
            // counters 3 and 4, the connection takes 12, and the displacement takes 13 with
            // counter 5. The call leaves elementIndex at 14 and counter at 6.
            foreach (BRepElementVertexSupport support in this.verticeSupports)
            {
                designElementsText.Add(support.getCaratBRepElementNURBS(elementIndex, partIndex, surfaceIndex));
                designParametersText.Add(support.getDesignLoadSupportParameters(elementIndex, surfaceIndex, counter, has_reference));
                elementIndex += 1;
                counter += 1;
            }

            foreach (BRepElementVertexConnecting connect in this.verticeConnects)
            {
                // A connection whose text comes back empty is skipped and uses no element number.
                // The text is built twice, once for the check and once for the output.
                if(connect.getConnectingElementText(elementIndex) != "")
                {
                    designElementsText.Add(connect.getConnectingElementText(elementIndex));
                    elementIndex += 1;
                }
            }


            foreach (BRepElementVertexDisplacement displacement in vertexDisplacements)
            {
                designElementsText.Add(displacement.getCaratBRepElementNURBS(elementIndex, partIndex, surfaceIndex));
                designParametersText.Add(displacement.getDesignLoadSupportParameters(elementIndex, surfaceIndex, counter, has_reference));
                // Only displacements flagged as vertices get a load case line, always with load
                // case 1. All displacements still get element and parameter lines and use a
                // counter value.
                if (displacement.isVertex)
                {
                    designLoadCaseText.Add(displacement.getCaratLoadCase(counter, 1));
                }
                elementIndex += 1;
                counter += 1;
            }
            return new List<List<string>>() { designElementsText, designParametersText, designLoadCaseText };
        }

        public void addSurfaceReference(ObjRef surfaceReference)
        {
            // The element must be set before this call, because the reference is stored on it.
            this.element.SurfaceReference = surfaceReference;
        }

        public List<List<string>> getCaratPropertiesLoads(int elementIndex, ref int counter)
        {
            List<string> designParametersText = new List<string>();
            List<string> designLoadCaseText = new List<string>();
            // elementIndex is shared by every load line, and only counter advances, by one per
            // load. A load with LdCom_id {1, 3} writes one parameter line and two load case lines,
            // both with the same counter. A null LdCom_id gives a single line with load case 1.
            if (load.Count != 0)
            {
                foreach (SurfaceLoad surfaceLoad in this.load)
                {
                    designParametersText.Add(surfaceLoad.getDesignLoadSupportParameters(elementIndex, counter, false)); // has_reference = false

                    if (surfaceLoad.LdCom_id != null)
                    {
                        foreach (var l in surfaceLoad.LdCom_id)
                        {
                            designLoadCaseText.Add(surfaceLoad.getCaratLoadCase(counter, l));
                        }
                    }
                    else
                    {
                        designLoadCaseText.Add(surfaceLoad.getCaratLoadCase(counter, 1));
                    }

                    counter += 1;
                }
            }
            return new List<List<string>>() { designParametersText, designLoadCaseText };
        }

        public List<List<string>> getCaratPropertiesSupports(int elementIndex, ref int counter)
        {
            List<string> designParametersText = new List<string>();
            List<string> designLoadCaseText = new List<string>();
            if (this.surfaceSupports.Count != 0)
            {
                // Each support, including the whole-surface one, gives one displacement parameter
                // line and one line with load case 1, and uses one counter value.
                foreach (SurfaceSupport surfaceSupport in this.surfaceSupports)
                {
                    designParametersText.Add(surfaceSupport.getDesignLoadSupportParametersDisp(elementIndex, counter, false)); // has_reference = false

                    designLoadCaseText.Add(surfaceSupport.getCaratLoadCase(counter, 1)); 

                    counter += 1;
                }
            }
            return new List<List<string>>() { designParametersText, designLoadCaseText };
        }

        public Dictionary<string, Object> getCaratElementLoadsJSON(int elementIndex, ref int counter)
        {
            List<Dictionary<string, Object>> designParametersText = new List<Dictionary<string, Object>>();
            List<Dictionary<string, Object>> designLoadCaseText = new List<Dictionary<string, Object>>();
            if (load.Count != 0)
            {
                foreach (SurfaceLoad surfaceLoad in this.load)
                {
                    designParametersText.Add(surfaceLoad.getCaratDesignLoadSupportParametersJSON(elementIndex, counter));

                    // The JSON path always passes -1 as the load case and ignores LdCom_id, unlike
                    // the text output in getCaratPropertiesLoads.
                    designLoadCaseText.Add(surfaceLoad.getCaratLoadCaseJSON(counter, -1));

                    counter += 1;
                }
            }
            // The keys "Loads" and "LoadCases" are fixed names that a consumer of this dictionary
            // looks up.
            return new Dictionary<string, Object>() { {"Loads", designParametersText }, { "LoadCases", designLoadCaseText } };
        }

        public virtual Dictionary<string,Object> getCaratElementJSON(int elementIndex)
        {
            // Requires element to be set, because it is dereferenced without a null check.
            return this.element.getCaratElementJSON(elementIndex, 1);
        }

        public virtual Dictionary<string, Object> getCaratRefinementJSON(int elementIndex)
        {
            return this.element.getCaratRefinementJSON(elementIndex);
        }

        public Dictionary<string, Object> getKratosPropertyElement(int elementIndex)
        {
            return this.element.getKratosPropertyElement(elementIndex);
        }

        public List<Dictionary<string, Object>> getKratosProperties(int elementIndex)
        {
            List<Dictionary<string, Object>> kratosProperties = new List<Dictionary<string, Object>>();
            // Gives one Kratos property per load, all with the same elementIndex.
            if (load.Count != 0) 
            {
                foreach (SurfaceLoad surfaceLoad in this.load)
                {
                    kratosProperties.Add(surfaceLoad.getKratosProperty(elementIndex));
                }
            }
            return kratosProperties;
        }

        public Dictionary<string, Object> getKratosPropertiesVertices(ref int elementIndex, int faceID, ref int trimIndex)
        {
            List<Dictionary<string, Object>> propertiesDictionary = new List<Dictionary<string, Object>>();
            List<Dictionary<string, Object>> embeddedPointText = new List<Dictionary<string, Object>>();
            List<Dictionary<string, Object>> verticesText = new List<Dictionary<string, Object>>();
            // Only vertex supports are exported here; connections and displacements are not. Both
            // indices are increased before use, unlike the Carat vertex export. For example,
            // starting at elementIndex 5 and trimIndex 2 with two supports, they get ids 6 and 7
            // with trims 3 and 4, and the call leaves the indices at 7 and 4.
            if (this.verticeSupports.Count != 0)
            {
                foreach (BRepElementVertexSupport support in this.verticeSupports)
                {
                    elementIndex += 1;
                    trimIndex += 1;
                    propertiesDictionary.Add(support.getKratosProperty(elementIndex));
                    embeddedPointText.Add(support.getEmbeddedGeometryJSON(trimIndex));
                    verticesText.Add(support.getVertexJSON(elementIndex, faceID, trimIndex));
                }
            }
            // The three lists stay index-aligned: entry i in each belongs to the same support.
            return new Dictionary<string, Object>()
            {
                { "Properties", propertiesDictionary },
                { "EmbeddedPointsText", embeddedPointText },
                { "VerticesText", verticesText }
            };
        }

        public void addHasReferenceElementData(Brep refBrep)
        {
            // When no element is set, the call does nothing and reports nothing. Otherwise any
            // earlier reference is replaced, which makes getCaratPropertiesVertices mark supports
            // and displacements as having a reference.
            if(this.element != null)
            {
                this.element.elementHasReference = new ElementHasReference(refBrep);
            }
        }

        public void addHasReferenceElementData(NurbsSurface refSrf)
        {
            // Overload for a NURBS surface reference, with the same null handling and replacement
            // rule as the Brep version.
            if (this.element != null)
            {
                this.element.elementHasReference = new ElementHasReference(refSrf);
            }
        }
    }
}
