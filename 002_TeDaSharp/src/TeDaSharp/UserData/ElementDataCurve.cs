/*
 * Stores the analysis data attached to one curve: its element definition, vertex supports, vertex
 * connections, loads, curve supports, hinge flags, prescribed vertex displacements and additional
 * DOFs. The add methods change these lists in place, usually removing a matching entry before
 * appending the new one, and log each step to the Rhino command line. The getCarat and getKratos
 * methods read the lists in a fixed order (vertex supports, then connections, then displacements)
 * and turn each entry into text or JSON-style dictionaries. They advance an element index and a
 * counter passed by ref, so calls made one after another number their records without restarting,
 * and the order of those calls decides the numbering.
 */
using System;
using System.Collections.Generic;

using TeDaSharp.Elements;
using TeDaSharp.UserData;

namespace TeDaSharp.UserData
{
    public class ElementDataCurve : ElementData
    {
        #region Fields

        /// <summary>
        /// The curve element definition, which may be null. getCaratProperties and the hasReference
        /// checks test it for null before use, and addHasReferenceElementData does nothing while it
        /// is null.
        /// </summary>
        private ElementCurve element_property;
        private List<BRepElementVertexSupport> vertice_supports;
        private List<BRepElementVertexConnecting> vertice_connects;
        private List<CurveLoad> load_property;
        private List<CurveSupport> curve_supports;
        /// <summary>
        /// Three hinge flags, indexed 0 = start, 1 = end and 2 = mid, as addHingStartEnd sets them.
        /// Both list-creating constructors fill it with three false entries.
        /// </summary>
        private List<bool> hinge_property;
        private List<BRepElementVertexDisplacement> vertice_displacement_input;

        /// <summary>
        /// Neither the default nor the element constructor creates this list, so it stays null
        /// until addAdditionalDofs or the setter assigns one. clearAdditionalDofs allows for that
        /// null.
        /// </summary>
        private List<double> additionalDofsFloats;

        #endregion Fields

        public ElementCurve element { get { return element_property; } set { element_property = value; } }

        //getter & setter
        public List<BRepElementVertexSupport> verticeSupports { get { return vertice_supports; } set { vertice_supports = value; } }

        public List<BRepElementVertexConnecting> verticeConnects { get { return vertice_connects; } set { vertice_connects = value; } }

        public List<CurveLoad> load { get { return load_property; } set { load_property = value; } }

        public List<CurveSupport> curveSupports { get { return curve_supports; } set { curve_supports = value; } }

        /// <summary>
        /// The setter replaces the three-entry list outright. addHingStartEnd writes indices 0 to
        /// 2, so any list assigned here must keep at least three entries.
        /// </summary>
        public List<bool> hingStartEnd { get { return hinge_property; } set { hinge_property = value; } }

        public List<BRepElementVertexDisplacement> vertexDisplacements { get { return vertice_displacement_input; } set { vertice_displacement_input = value; } }

        public List<double> additionalDofs { get { return additionalDofsFloats; } set { additionalDofsFloats = value; } }

        /// <summary>
        /// Creates every list except additionalDofs and leaves element null, so a later
        /// addElementData call must supply the element.
        /// </summary>
        public ElementDataCurve()
        {
            verticeSupports = new List<BRepElementVertexSupport>();
            verticeConnects = new List<BRepElementVertexConnecting>();
            load = new List<CurveLoad>();
            curveSupports = new List<CurveSupport>();
            this.hingStartEnd = new List<bool> { false, false, false };
            vertexDisplacements = new List<BRepElementVertexDisplacement>();
        }

        /// <summary>
        /// Same initialisation as the default constructor, but element is set from the argument.
        /// </summary>
        public ElementDataCurve(ElementCurve elementProperty)
        {
            this.element = elementProperty;
            verticeSupports = new List<BRepElementVertexSupport>();
            verticeConnects = new List<BRepElementVertexConnecting>();
            load = new List<CurveLoad>();
            curveSupports = new List<CurveSupport>();
            this.hingStartEnd = new List<bool> { false, false, false };
            vertexDisplacements = new List<BRepElementVertexDisplacement>();
        }

        /// <summary>
        /// Copies references rather than contents. Both objects then share the same list instances,
        /// so adding a load or support through either one changes the other. The base members
        /// copied here are isAnalysis, GroupID and CouplingIDs.
        /// </summary>
        public ElementDataCurve(ElementDataCurve elementData)
        {
            this.element = elementData.element;
            this.verticeSupports = elementData.verticeSupports;
            this.verticeConnects = elementData.verticeConnects;
            this.load = elementData.load;
            this.curveSupports = elementData.curveSupports;
            this.hingStartEnd = elementData.hingStartEnd;
            this.vertexDisplacements = elementData.vertexDisplacements;
            this.additionalDofs = elementData.additionalDofs;
            this.isAnalysis = elementData.isAnalysis;
            this.GroupID = elementData.GroupID;
            this.CouplingIDs = elementData.CouplingIDs;
        }

        /// <summary>
        /// Always replaces the element. The message only reports that an element was already
        /// present before the replacement.
        /// </summary>
        public void addElementData(ElementCurve elementProperty)
        {
            if (this.element != null)
                Rhino.RhinoApp.WriteLine("Old element removed.");
            
            this.element = elementProperty;
        }

        /// <summary>
        /// Clears only the element reference. Loads, supports and the other lists are kept.
        /// </summary>
        public void deleteElementData()
        {
            if (this.element != null)
                this.element = null;
        }

        /// <summary>
        /// Non-overwrite path: the first load equal in position_u, factor, all three directions and
        /// type is removed, then the new one is appended. Re-adding an identical load therefore
        /// leaves one copy, not two.
        /// </summary>
        public void addLoad(CurveLoad load, bool _overwrite)
        {
            // overwrite only takes effect when loads already exist. On an empty list the call
            // falls through to the normal add below.
            if (this.load.Count != 0)
            {
                if (_overwrite == true)
                {
                    // Curve loads and point loads are both removed here, leaving the new load as
                    // the only entry.
                    this.load.Clear();
                    this.load.Add(load);

                    Rhino.RhinoApp.WriteLine("Old loads removed.");
                    return;
                }
            }
            if (this.load.Exists(e => e.position_u == load.position_u && e.factor == load.factor && e.directionX == load.directionX && e.directionY == load.directionY && e.directionZ == load.directionZ && e.type == load.type))
            {
                CurveLoad l = this.load.Find(e => e.position_u == load.position_u && e.factor == load.factor && e.directionX == load.directionX && e.directionY == load.directionY && e.directionZ == load.directionZ && e.type == load.type);
                this.load.Remove(l);
                Rhino.RhinoApp.WriteLine("Old Vertex support on Curve removed.");
            }
            this.load.Add(load);
            Rhino.RhinoApp.WriteLine("Curve Load on Curve added.");
        }

        /// <summary>
        /// Removes every load, whatever its position_u, unlike deleteCurveLoad and clearPtLoads,
        /// which each keep one kind.
        /// </summary>
        public void deleteLoad()
        {
            if (load.Count != 0)
            {
                load.Clear();
            }
        }

        /// <summary>
        /// Loads with position_u of -1 are the ones this class keeps apart from positioned point
        /// loads: clearPtLoads keeps them and this method removes them. Only the first such load is
        /// removed per call.
        /// </summary>
        public void deleteCurveLoad()
        {
            if (load.Exists(e => e.position_u == -1))
            {
                CurveLoad l = load.Find(e => e.position_u == -1);
                load.Remove(l);
                Rhino.RhinoApp.WriteLine("Load on Curve removed.");
            }
            else
                Rhino.RhinoApp.WriteLine("Load not found.");
        }

        /// <summary>
        /// Matches on parameter distance within 0.1 and removes only the first hit. For example, u
        /// = 0.5 matches loads whose position_u lies between 0.4 and 0.6. A u near -1 can also
        /// match a load at position -1.
        /// </summary>
        public void deleteVertexLoad(double u)
        {
            if (load.Exists(e => Math.Abs(e.position_u - u) <= 0.1))
            {
                CurveLoad l = load.Find(e => Math.Abs(e.position_u - u) <= 0.1);
                load.Remove(l);
                Rhino.RhinoApp.WriteLine("Load on Curve removed.");
            }
            else
                Rhino.RhinoApp.WriteLine("Load not found.");
        }

        /// <summary>
        /// The duplicate check compares dirs by reference, as List equality in C# does. A new list
        /// holding the same values therefore never matches, and both supports stay in the list.
        /// </summary>
        public void addVertexSupport(double u, double v, bool dispX = true, bool dispY = true, bool dispZ = true, bool clamped = false, bool rotX = false, bool rotY = false, bool rotZ = false, bool rotT1 = false, bool rotT2 = false, bool rotT3 = false, List<List<double>> dirs = null)
        {


            if (verticeSupports.Exists(e => e.u == u && e.v == v && e.dispX == dispX && e.dispY == dispY && e.dispZ == dispZ && e.mRotX == rotX && e.mRotY == rotY && e.mRotZ == rotZ && e.clamped == clamped && e.mRotT1 == rotT1 && e.mRotT2 == rotT2 && e.mRotT3 == rotT3 && e.directions == dirs))
            {
                BRepElementVertexSupport v1 = verticeSupports.Find(e => e.u == u && e.v == v && e.dispX == dispX && e.dispY == dispY && e.dispZ == dispZ && e.mRotX == rotX && e.mRotY == rotY && e.mRotZ == rotZ && e.clamped == clamped && e.mRotT1 == rotT1 && e.mRotT2 == rotT2 && e.mRotT3 == rotT3 && e.directions == dirs);
                verticeSupports.Remove(v1);
                Rhino.RhinoApp.WriteLine("Vertex support on Curve removed.");
            }


            // The stored support is always built with 0 as its second parameter and marked
            // onCurve, whatever v was passed.
            BRepElementVertexSupport vs = new BRepElementVertexSupport(u, 0, dispX, dispY, dispZ, clamped, rotX, rotY, rotZ, rotT1, rotT2, rotT3, dirs);
            vs.onCurve = true;
            verticeSupports.Add(vs);
            Rhino.RhinoApp.WriteLine("Vertex support on Curve added.");
        }

        /// <summary>
        /// Like deleteVertexLoad, this uses a 0.1 parameter tolerance and removes only the first
        /// support found within it.
        /// </summary>
        public void removeVertexSupport(double u)
        {
            if (verticeSupports.Exists(e => Math.Abs(e.u - u) <= 0.1))
            {
                BRepElementVertexSupport v1 = verticeSupports.Find(e => Math.Abs(e.u - u) <= 0.1);
                verticeSupports.Remove(v1);
                Rhino.RhinoApp.WriteLine("Vertex support on Curve removed.");
            }
            else
                Rhino.RhinoApp.WriteLine("Support on Curve not found.");
        }

        /// <summary>
        /// Connections are keyed by the parameter pair (u, u2) only. Re-adding the same pair with
        /// other disp, rot or id values replaces the old entry. Ids default to -1 when not given.
        /// </summary>
        public void addVertexConnectingCrvCrv(double u1, double u2, bool disp = true, bool rot = true, int master_id = -1, int slave_id = -1)
        {
            if (verticeConnects.Exists(e => e.u == u1 && e.u2 == u2))
            {
                BRepElementVertexConnecting v1 = verticeConnects.Find(e => e.u == u1 && e.u2 == u2);
                verticeConnects.Remove(v1);
                Rhino.RhinoApp.WriteLine("Vertex connection removed.");
            }
            verticeConnects.Add(new BRepElementVertexConnectingCrvCrv(u1, u2, disp, rot, master_id, slave_id));
            Rhino.RhinoApp.WriteLine("Vertex connection added.");
        }

        /// <summary>
        /// Keyed by (u, v, u2). Both connection kinds share verticeConnects, so this key test also
        /// runs against curve-curve entries.
        /// </summary>
        public void addVertexConnectingBrepCrv(double u1, double v1, double u2, bool disp = true, bool rot = true, int master_id = -1, int slave_id = -1)
        {
            if (verticeConnects.Exists(e => e.u == u1 && e.v == v1 && e.u2 == u2))
            {
                BRepElementVertexConnecting v1_ = verticeConnects.Find(e => e.u == u1 && e.v == v1 && e.u2 == u2);
                verticeConnects.Remove(v1_);
                Rhino.RhinoApp.WriteLine("Vertex connection removed.");
            }
            verticeConnects.Add(new BRepElementVertexConnectingBrepCrv(u1, v1, u2, disp, rot, master_id, slave_id));
            Rhino.RhinoApp.WriteLine("Vertex connection added.");
        }

        /// <summary>
        /// Empties all connections of both kinds.
        /// </summary>
        public void clearVerticeConnects()
        {
            if (verticeConnects.Count != 0)
            {
                verticeConnects.Clear();
            }
        }

        /// <summary>
        /// Stores the caller's list itself, not a copy. Later changes to that list, including
        /// clearAdditionalDofs, are seen on both sides.
        /// </summary>
        public void addAdditionalDofs(List<double> _add_dofs)
        {
            this.additionalDofs = _add_dofs;
        }

        /// <summary>
        /// Empties the list but keeps the instance, so additionalDofs stays non-null once it has
        /// been set.
        /// </summary>
        public void clearAdditionalDofs()
        {
            if (additionalDofs != null && additionalDofs.Count != 0)
            {
                additionalDofs.Clear();
            }
        }

        /// <summary>
        /// Returns two lists: design elements first, refinement texts second. Each holds one entry
        /// when an element is set; otherwise both come back empty. The element's text is built from
        /// curveIndex, this data's PartID and 0.
        /// </summary>
        public override List<List<string>> getCaratProperties(int curveIndex)
        {
            List<string> surface_design_elements = new List<string>();
            List<string> surface_load_supports = new List<string>();

            if (element != null)
            {
                surface_design_elements.Add(element.getCaratDesignElement(curveIndex, this.PartID, 0));
                surface_load_supports.Add(element.getCaratRefinement(curveIndex));
            }
            return new List<List<string>> { surface_design_elements, surface_load_supports };
        }

        /// <summary>
        /// Hands the index straight to the element together with the constant 1. No own state is
        /// read here.
        /// </summary>
        public virtual Dictionary<string, object> getCaratElementJSON(int elementIndex)
        {
            return element.getCaratElementJSON(elementIndex, 1);
        }

        /// <summary>
        /// Forwards the index to the element's refinement JSON.
        /// </summary>
        public virtual Dictionary<string, object> getCaratRefinementJSON(int elementIndex)
        {
            return element.getCaratRefinementJSON(elementIndex);
        }

        /// <summary>
        /// Emits design-element texts, load-support texts and load-case texts for vertex supports,
        /// connections and displacements, in that order. elementIndex advances once per emitted
        /// element. counter advances once per load-support record, so callers can continue
        /// numbering across curves.
        /// </summary>
        public List<List<string>> getCaratPropertiesVertices(ref int elementIndex, int surfaceIndex, ref int counter)
        {
            List<string> surface_design_elements = new List<string>();
            List<string> surface_load_supports = new List<string>();
            List<string> surface_load_cases = new List<string>();

            // hasReference is true only when an element exists and carries a reference object, as
            // set by addHasReferenceElementData.
            bool hasReference = false;
            if (element != null)
                if (element.elementHasReference != null)
                    hasReference = true;

            foreach (BRepElementVertexSupport vertex_support in verticeSupports)
            {
                surface_design_elements.Add(vertex_support.getCaratBRepElementNURBS(elementIndex, this.PartID, surfaceIndex));
                // A support can produce zero, one or two load-support records. For example, with
                // dispX and clamped set and counter at 4, it gets records 4 and 5, counter ends at
                // 6, and elementIndex still moves by 1.
                if (vertex_support.dispX || vertex_support.dispY || vertex_support.dispZ)
                {
                    surface_load_supports.Add(vertex_support.getDesignLoadSupportParameters(elementIndex, surfaceIndex, counter, hasReference));
                    counter++;
                }
                if (vertex_support.clamped)
                {
                    surface_load_supports.Add(vertex_support.getDesignLoadSupportParametersClamp(elementIndex, surfaceIndex, counter, hasReference));
                    counter++;
                }
                elementIndex++;
            }

            foreach (BRepElementVertexConnecting vertex_connecting in verticeConnects)
            {
                // An empty connection text means the connection produces nothing and does not use
                // up an element index.
                if (vertex_connecting.getConnectingElementText(elementIndex) != "")
                {
                    surface_design_elements.Add(vertex_connecting.getConnectingElementText(elementIndex));
                    elementIndex++;
                }
            }

            foreach (BRepElementVertexDisplacement vertex_displacement in vertexDisplacements)
            {
                // Every displacement uses up one element index and one counter. Only entries with
                // isVertex set also add a load case.
                surface_design_elements.Add(vertex_displacement.getCaratBRepElementNURBS(elementIndex, this.PartID, surfaceIndex));
                surface_load_supports.Add(vertex_displacement.getDesignLoadSupportParameters(elementIndex, surfaceIndex, counter, hasReference));
                if (vertex_displacement.isVertex == true)
                {
                    surface_load_cases.Add(vertex_displacement.getCaratLoadCase(counter, 1));
                }
                elementIndex++;
                counter++;
            }

            return new List<List<string>> { surface_design_elements, surface_load_supports, surface_load_cases };
        }

        /// <summary>
        /// JSON counterpart of getCaratPropertiesVertices, with one difference: each vertex support
        /// always yields exactly one load-support record and one counter step, whatever its flags.
        /// </summary>
        public Dictionary<string, object> getCaratPropertiesVerticesJSON(ref int elementIndex, int surfaceIndex, ref int counter)
        {
            List<Dictionary<string, object>> surface_design_elements = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> surface_load_supports = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> surface_load_cases = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> reference_geometries = new List<Dictionary<string, object>>();

            bool hasReference = false;
            if (element != null)
                if (element.elementHasReference != null)
                    hasReference = true;

            foreach (BRepElementVertexSupport vertex_support in verticeSupports)
            {
                surface_design_elements.Add(vertex_support.getCaratBRepElementNURBSJSON(elementIndex, this.PartID, surfaceIndex));
                surface_load_supports.Add(vertex_support.getDesignLoadSupportParametersJSON(elementIndex, surfaceIndex, counter, hasReference));
                // The index is advanced before the embedded geometry is built. With elementIndex
                // 10 on entry, the support element gets 10, its embedded geometry gets 11, and the
                // next item also starts from 11.
                elementIndex++;
                reference_geometries.Add(vertex_support.getEmbeddedGeometryJSON(elementIndex));
                counter++;
            }

            foreach (BRepElementVertexConnecting vertex_connecting in verticeConnects)
            {
                // The empty-text test uses the plain-text method, while the record itself comes
                // from the JSON method.
                if (vertex_connecting.getConnectingElementText(elementIndex) != "")
                {
                    surface_design_elements.Add(vertex_connecting.getConnectingElementTextJSON(elementIndex));
                    elementIndex++;
                    reference_geometries.Add(vertex_connecting.getEmbeddedGeometryJSON(elementIndex));
                }
            }

            foreach (BRepElementVertexDisplacement vertex_displacement in vertexDisplacements)
            {
                surface_design_elements.Add(vertex_displacement.getCaratBRepElementNURBSJSON(elementIndex, this.PartID, surfaceIndex));
                surface_load_supports.Add(vertex_displacement.getDesignLoadSupportParametersJSON(elementIndex, surfaceIndex, counter, hasReference));
                elementIndex++;
                reference_geometries.Add(vertex_displacement.getEmbeddedGeometryJSON(elementIndex));
                if (vertex_displacement.isVertex == true)
                {
                    // Load cases here are built with -1 where the text version passes 1.
                    surface_load_cases.Add(vertex_displacement.getCaratLoadCaseJSON(counter, -1));
                }
                counter++;
            }

            return new Dictionary<string, object> {{ "BRepElements", surface_design_elements}, { "LoadSupports", surface_load_supports }, { "LoadCases", surface_load_cases }, { "EmbeddedGeometries", reference_geometries }
            };
        }



        /// <summary>
        /// elementIndex is taken by value, so every load refers to the same element. Each load adds
        /// one support text and one counter step. For example, a load with LdCom_id {2, 5} at
        /// counter 7 yields two load-case texts, both for counter 7, and counter then becomes 8.
        /// </summary>
        public List<List<string>> getCaratPropertiesLoads(int elementIndex, ref int counter)
        {
            List<string> coupled_load_supports = new List<string>();
            List<string> coupled_load_cases = new List<string>();
            if (load.Count != 0)
            {
                for (int e = 0; e < load.Count; e++)
                {
                    coupled_load_supports.Add(load[e].getDesignLoadSupportParameters(elementIndex, counter));
                    // A null id list falls back to a single case with id 1. A non-null but empty
                    // list yields no load case for that load.
                    if (load[e].LdCom_id != null)
                    {
                        foreach (int LdCom_id in load[e].LdCom_id)
                        {
                            coupled_load_cases.Add(load[e].getCaratLoadCase(counter, LdCom_id));
                        }
                    }
                    else
                        coupled_load_cases.Add(load[e].getCaratLoadCase(counter, 1));

                    counter++;
                }
            }
            return new List<List<string>> { coupled_load_supports, coupled_load_cases };
        }

        /// <summary>
        /// One support and one load case per load, each sharing the current counter before it
        /// advances. The Embedded_Geometries entry is always an empty list here.
        /// </summary>
        public Dictionary<string, object> getCaratPropertiesLoadsJSON(int elementIndex, ref int counter)
        {
            List<Dictionary<string, object>> coupled_load_supports = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> coupled_load_cases = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> reference_geometries = new List<Dictionary<string, object>>();
            if (load.Count != 0)
            {
                for (int e = 0; e < load.Count; e++)
                {
                    coupled_load_supports.Add(load[e].getCaratDesignLoadSupportParametersJSON(elementIndex, counter));
                    coupled_load_cases.Add(load[e].getCaratLoadCaseJSON(counter, -1));
                    
                    counter++;
                }
            }
            return new Dictionary<string, object> { {"LoadSupportText", coupled_load_supports}, { "LoadCaseText", coupled_load_cases }, {
				    "Embedded_Geometries",
				    reference_geometries } };
        }

        /// <summary>
        /// Builds one Kratos property dictionary per load, all for the same elementIndex. No
        /// counter is involved.
        /// </summary>
        public List<Dictionary<string, object>> getKratosProperties(int elementIndex)
        {
            List<Dictionary<string, object>> coupled_load_supports = new List<Dictionary<string, object>>();
            if (load.Count != 0)
            {
                for (int e = 0; e < load.Count; e++)
                {
                    coupled_load_supports.Add(load[e].getKratosProperty(elementIndex));
                }
            }
            return coupled_load_supports;
        }

        /// <summary>
        /// The match ignores directions. The found support is removed only when both direction
        /// counts are equal and either both are empty/null or both name the same list instance.
        /// Otherwise the old support stays, and the new one is appended alongside it.
        /// </summary>
        public void addPointSupport(double u, bool dispX = true, bool dispY = true, bool dispZ = true, bool rot = false, bool rot_tor = false, System.Collections.Generic.List<System.Collections.Generic.List<double>> directions = null)
        {
            if (curveSupports.Exists(e => e.u == u && e.bool_dispX == dispX && e.bool_dispY == dispY && e.bool_dispZ == dispZ && e.bool_rot == rot && e.bool_rot_tor == rot_tor))
            {
                CurveSupport c = curveSupports.Find(e => e.u == u && e.bool_dispX == dispX && e.bool_dispY == dispY && e.bool_dispZ == dispZ && e.bool_rot == rot && e.bool_rot_tor == rot_tor);
                int existingCount = c.directions == null ? 0 : c.directions.Count;
                int newCount = directions == null ? 0 : directions.Count;
                if (existingCount == newCount)
                {
                    if (newCount == 0)
                    {
                        curveSupports.Remove(c);
                    }
                    else if (c.directions == directions)
                    {
                        curveSupports.Remove(c);
                    }
                }
                Rhino.RhinoApp.WriteLine("Curve support removed.");
            }
            // The four numeric arguments are passed as 0.0 and the last as null. Directions are
            // assigned afterwards, and only when given.
            CurveSupport cs = new CurveSupport(u, dispX, dispY, dispZ, rot, rot_tor, 0.0, 0.0, 0.0, 0.0, null);
            if (directions != null)
            {
                cs.directions = directions;
            }
            curveSupports.Add(cs);

            Rhino.RhinoApp.WriteLine("Curve support added.");
        }

        /// <summary>
        /// Uses exact parameter equality, unlike the 0.1 tolerance of removeVertexSupport, and
        /// removes only the first match.
        /// </summary>
        public void removePointSupport(double u)
        {
            if (curveSupports.Exists(e => e.u == u))
            {
                CurveSupport cs = curveSupports.Find(e => e.u == u);
                curveSupports.Remove(cs);
                Rhino.RhinoApp.WriteLine("Curve support removed.");
            }
            else
                Rhino.RhinoApp.WriteLine("Support not found.");
        }

        /// <summary>
        /// Removes every curve support.
        /// </summary>
        public void clearPointSupports()
        {
            if (this.curveSupports.Count != 0)
                this.curveSupports.Clear();
        }

        /// <summary>
        /// Uses the same equality key as addLoad but never clears other loads, so an identical load
        /// is replaced and any other load is kept.
        /// </summary>
        public void addPointLoad(double u, double dirX, double dirY, double dirZ, double factor, string type)
        {
            if (load.Exists(e => e.position_u == u && e.type == type && e.directionX == dirX && e.directionY == dirY && e.directionZ == dirZ && e.factor == factor))
            {
                CurveLoad l = load.Find(e => e.position_u == u && e.type == type && e.directionX == dirX && e.directionY == dirY && e.directionZ == dirZ && e.factor == factor);
                load.Remove(l);
                Rhino.RhinoApp.WriteLine("Curve load removed.");
            }

            load.Add(new CurveLoad(dirX, dirY, dirZ, factor, type, u));
            Rhino.RhinoApp.WriteLine("Curve load added.");
        }

        /// <summary>
        /// Keeps entries with position_u of -1 and removes all positioned loads.
        /// </summary>
        public void clearPtLoads()
        {
            if (this.load.Count != 0)
            {
                this.load.RemoveAll(l => l.position_u != -1);
            }
        }

        /// <summary>
        /// The match ignores isVertex, so re-adding the same values with a different isVertex flag
        /// replaces the entry.
        /// </summary>
        public void addVertexDisplacement(double u, double dispX, double dispY, double dispZ, bool isVertex)
        {
            if (vertexDisplacements.Exists(e => e.u == u && e.dispX == dispX && e.dispY == dispY && e.dispZ == dispZ))
            {
                BRepElementVertexDisplacement v1 = vertexDisplacements.Find(e => e.u == u && e.dispX == dispX && e.dispY == dispY && e.dispZ == dispZ);
                vertexDisplacements.Remove(v1);
                Rhino.RhinoApp.WriteLine("Vertex Displacement removed.");
            }

            // Each direction is flagged only when its prescribed value is non-zero. For example,
            // (0, 0.5, 0) flags only Y.
            bool _dispX = false;
            if (dispX != 0.0)
                _dispX = true;

            bool _dispY = false;
            if (dispY != 0.0)
                _dispY = true;

            bool _dispZ = false;
            if (dispZ != 0.0)
                _dispZ = true;

            // When all three values are zero, all three directions are flagged, so (0, 0, 0) is
            // stored as a zero displacement in X, Y and Z.
            if (_dispZ == false && _dispY == false && _dispX == false)
            {
                _dispX = true;
                _dispY = true;
                _dispZ = true;
            }

            // The second parameter is always -1 here. Because Add appends, the onCurve flag set
            // next lands on this new entry.
            vertexDisplacements.Add(new BRepElementVertexDisplacement(u, -1, _dispX, _dispY, _dispZ, dispX, dispY, dispZ, isVertex));
            vertexDisplacements[vertexDisplacements.Count - 1].onCurve = true;
        }

        /// <summary>
        /// Removes all prescribed displacements.
        /// </summary>
        public void clearVerticeDisplacements()
        {
            if (this.vertexDisplacements.Count != 0)
            {
                this.vertexDisplacements.Clear();
            }
        }

        /// <summary> Create the load support and load case texts of the curve supports.</summary>
        /// <param name="elementIndex">The index of the element.</param>
        /// <returns>Return the load supports and the load cases.</returns>
        public List<List<string>> getCaratPropertiesSupports(int elementIndex, ref int counter)
        {
            // Each record uses the same elementIndex and its own counter value, and each
            // load-support text comes with a load case for id 1.
            List<string> surface_load_supports = new List<string>();
            List<string> surface_load_cases = new List<string>();
            bool hasReference = false;
            if (element != null)
                if (element.elementHasReference != null)
                    hasReference = true;

            for (int i = 0; i < curveSupports.Count; i++)
            {
                // Any displacement flag gives a single displacement record, whichever of X, Y and
                // Z are set.
                if (curveSupports[i].bool_dispX == true || curveSupports[i].bool_dispY == true || curveSupports[i].bool_dispZ == true)
                {
                    surface_load_supports.Add(curveSupports[i].getDesignLoadSupportParametersDisp(elementIndex, counter, hasReference));
                    surface_load_cases.Add(curveSupports[i].getCaratLoadCase(counter, 1));
                    counter++;
                }
                if (curveSupports[i].bool_rot == true)
                {
                    surface_load_supports.Add(curveSupports[i].getDesignLoadSupportParametersClamp(elementIndex, counter, hasReference));
                    surface_load_cases.Add(curveSupports[i].getCaratLoadCase(counter, 1));
                    counter++;
                    // When rot is set and the displacement flags are not all equal, one extra load
                    // case is emitted with no load-support text. For example, dispX only plus rot
                    // at counter 3 gives a displacement record at 3, a clamp record at 4 and an
                    // extra case at 5, and counter ends at 6.
                    if (curveSupports[i].bool_dispX != curveSupports[i].bool_dispY || curveSupports[i].bool_dispX != curveSupports[i].bool_dispZ)
                    {
                        surface_load_cases.Add(curveSupports[i].getCaratLoadCase(counter, 1));
                        counter++;
                    }
                }
                // A torsion flag adds its own record and counter step, separate from the rot
                // clamp.
                if (curveSupports[i].bool_rot_tor == true)
                {
                    surface_load_supports.Add(curveSupports[i].getDesignLoadSupportParametersClampTor(elementIndex, counter, hasReference));
                    surface_load_cases.Add(curveSupports[i].getCaratLoadCase(counter, 1));
                    counter++;
                }
            }
            return new List<List<string>> { surface_load_supports, surface_load_cases };
        }


        /// <summary>
        /// Only switches flags on and never back off, so a hinge set earlier stays set. Writing
        /// indices 0 to 2 requires the list to hold at least three entries, or the indexer throws.
        /// </summary>
        public void addHingStartEnd(bool start = false, bool end = false, bool mid = false)
        {
            if (start == true)
            {
                hingStartEnd[0] = true;
            }

            if (end == true)
            {
                hingStartEnd[1] = true;
            }

            if (mid == true)
            {
                hingStartEnd[2] = true;
            }
        }

        /// <summary>
        /// The export methods set hasReference from the reference stored here. When no element is
        /// set, the curve is ignored.
        /// </summary>
        public void addHasReferenceElementData(Rhino.Geometry.Curve refCurve)
        {
            if (this.element != null)
                this.element.elementHasReference = new ElementHasReference(refCurve);
        }
    }
}
