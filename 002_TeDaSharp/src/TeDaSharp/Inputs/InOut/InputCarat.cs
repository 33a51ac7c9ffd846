/*
 * Turns the analysis model stored in Rhino objects' user data into a CARAT++ input text and, from
 * the GUI, writes it to disk and starts carat.exe on it. getInputText_GUI collects the geometry,
 * and getInputText_GH switches the thread to invariant culture before calling getInputText.
 * getInputText numbers the brep faces, curves and points, calls the per-geometry writers (the
 * getCaratElements overloads, getBoundarylBlockParameter, getCouplingEdges and the precomputation
 * methods), and merges the lists of text lines they return block by block in a fixed order.
 * Element numbers and control-point numbers stay unique because all writers share the same ref
 * counters. The brep writers store patch IDs and coupling domains on the curves' user data, so the
 * brep pass must run before the curve and point precomputation pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Rhino.Geometry;
using Rhino.Collections;
using Rhino.Geometry.Collections;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using TeDaSharp.UserData;
using TeDaSharp.Elements;
using TeDaSharp.ElementProperties;
using TeDaSharp.Materials;
using Rhino;
using System.Windows.Forms;



using System.Diagnostics;
using Rhino.Input.Custom;
using Rhino.Input;
using Rhino.UI;

namespace TeDaSharp.Analyses
{
    /// <summary>
    /// Writes CARAT++ input for the analysis passed to the constructor. Each section is returned as
    /// a list of text lines, and the virtual block methods can be overridden to change single
    /// sections without touching the rest of the assembly.
    /// </summary>
    public class InputCarat : Input
    {
        /// <summary>
        /// Passes the analysis to the base class and also assigns it to the inherited field
        /// analysis. Every method here reads that field to choose the solver, material form,
        /// property variant, part handling and load-curve treatment.
        /// </summary>
        public InputCarat(Analysis analysis) :
            base(analysis)
        {
            this.analysis = analysis;
        }

        /// <summary>
        /// run analysis grom GUI
        /// </summary>
        /// <returns></returns>
        public virtual bool startAnalysis()
        {
            //Get CARAT++Exe
            string path = Rhino.PlugIns.PlugIn.PathFromId(new Guid("CE983E9D-72DE-4A79-8832-7C374E6E26DE"));
            // PathFromId gives the path of the plug-in file. Backslashes are turned into slashes
            // so that one LastIndexOf finds the folder. Example: A/B/plugin.rhp gives path3 A/B/
            // and targetFolder A/B/ followed by the analysis name.
            string path2 = path.Replace("\\", "/");
            // useless is the position of the last slash, and Substring keeps that slash. With no
            // slash at all, useless is -1 and path3 becomes empty, so the folder is then relative
            // to the working directory.
            int useless = path2.LastIndexOf("/");
            string path3 = path2.Substring(0, useless + 1);
            string targetFolder = path3 + analysis.Name;
            // An existing folder is kept as it is. An input file with the same analysis name is
            // overwritten by the write that follows.
            System.IO.Directory.CreateDirectory(targetFolder);
            RhinoApp.WriteLine(path);
            // The input text is complete on disk before the solver is started. The file is named
            // after the analysis and placed inside the analysis folder.
            File.WriteAllLines(targetFolder + "/" + analysis.Name + ".txt", getInputText_GUI());
            try
            {
                // Both the executable path and the input path are quoted so that spaces survive.
                // carat.exe is looked for next to the plug-in file. The solver is started without
                // waiting for it, so this method returns while the solver may still be running.
                Process.Start("\"" + path3 + "carat.exe\"", "\"" + targetFolder + "/" + analysis.Name + ".txt\"");
            }
            catch (Exception)
            {
                // Any exception from Process.Start is reduced to this warning. The method returns
                // true in this branch as well, so the result does not say whether the solver
                // started.
                RhinoApp.WriteLine("WARNING: carat.exe not found!");
                return true;
            }
            return true;
        }

        /// <summary>
        /// run analysis grom GH
        /// </summary>
        /// <returns></returns>
        public virtual bool startAnalysis_GH()
        {
            // Does no work and returns true.
            return true;
        }

        /// <summary>
        /// Writes the same text as startAnalysis to the given path, with backslashes converted to
        /// slashes first. It does not create folders and does not start the solver.
        /// </summary>
        public virtual bool writeInput(string _path_with_filename)
        {
            System.IO.File.WriteAllLines(_path_with_filename.Replace("\\", "/"), getInputText_GUI());
            return true;
        }

        /// <summary>
        /// Collects the geometry of the Rhino objects that the base class reports as carrying user
        /// data, and hands it to getInputText_GH. The GUI path and the Grasshopper path therefore
        /// share one writer.
        /// </summary>
        protected virtual List<string> getInputText_GUI()
        {
            List<RhinoObject> activeElementsRhinoObject = getElementsWithUserData();
            List<RhinoObject> activeNonBrepElementsRhinoObject = getNonBrepElementsWithUserData();
            // Nothing is ever added to this list, so from the GUI the boundary-condition list
            // reaches the writer empty.
            List<RhinoObject> activeBcElementsRhinoObject = new List<RhinoObject>();
            List<GeometryBase> activeElements = new List<GeometryBase>();
            List<GeometryBase> activeNonBrepElements = new List<GeometryBase>();
            List<GeometryBase> activeBcElements = new List<GeometryBase>();
            foreach (Rhino.DocObjects.RhinoObject obj in activeElementsRhinoObject)
            {
                activeElements.Add(obj.Geometry);
            }
            foreach (Rhino.DocObjects.RhinoObject obj in activeNonBrepElementsRhinoObject)
            {
                activeNonBrepElements.Add(obj.Geometry);
            }
            foreach (Rhino.DocObjects.RhinoObject obj in activeBcElementsRhinoObject)
            {
                activeBcElements.Add(obj.Geometry);
            }
            // An empty combination list would make the LD-COM loop in getInputText write no load
            // lines at all. Combination 1 is added to the plug-in's shared list, so it stays there
            // for later runs.
            if (TeDaSharpPlugIn.Instance.LoadCombinations.Count == 0)
            {
                TeDaSharpPlugIn.Instance.LoadCombinations.Add(1); //Default value of 1
            }
            return getInputText_GH(activeElements, activeNonBrepElements, activeBcElements);
        }

        /// <summary>
        /// Entry point with explicit geometry lists: brep elements, non-brep elements (curves and
        /// points), and extra boundary-condition geometry, of which only curves and breps are used.
        /// </summary>
        public virtual List<string> getInputText_GH(List<GeometryBase> activeElements, List<GeometryBase> activeNonBrepElements, List<GeometryBase> activeBcElements)
        {
            // Carat++ reads numbers with a decimal point, whatever the culture of this machine
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The culture is swapped on the calling thread only while getInputText runs. finally
            // restores it even when writing throws, so number formatting elsewhere on that thread
            // is left as it was.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            try { return getInputText(activeElements, activeNonBrepElements, activeBcElements); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }

        /// <summary>
        /// Builds the complete input text in four passes. It assigns IDs to faces, curves and
        /// points; regroups the geometry into breps, curves and points; lets the writers produce
        /// text for each object while sharing the counters; and assembles the blocks in a fixed
        /// order, followed by the load combinations and load curves.
        /// </summary>
        protected virtual List<string> getInputText(List<GeometryBase> activeElements, List<GeometryBase> activeNonBrepElements, List<GeometryBase> activeBcElements) 
        {
            List<string> inputFile = new List<string>();
            List<string> elements = new List<string>();
            List<string> nurbsBlocks = new List<string>();
            List<string> loadsBCs = new List<string>();
            List<string> devs = new List<string>();
            // Each collection below becomes one section of the output. Several start with a
            // separator and a header, so the writers only need to append entries.
            List<string> relations = new List<string> { "!===================================================================", "DE-REFINEMENT" };
            List<string> OutputBlockRelations = new List<string> { "!===================================================================", "!        ID  DE-EL     LOC COORD  BC" };
            List<string> breps = new List<string> { "!===================================================================", "!                  ID  PART  PROP   NURBS_TOP", "DE-BREP-NURBS" };
            // Filled from membranePropertyIDs further down. Its leading space stays in front of
            // the first ID unless the cutting-pattern branch replaces the whole string.
            string caratMembranePropertyIDs = " ";
            List<string> membranePropertyIDs = new List<string>();

            // Part 1 is always present. Cutting-pattern analyses add one more part for each brep
            // after the first.
            List<int> parts = new List<int> { 1 };

            List<GeometryBase> newSurfacesCorner = new List<GeometryBase>();
            List<Curve> newSurfacesCorner_curves = new List<Curve>();

            // ID is the element number given to each brep face, then to each curve with user data,
            // then to each point with user data, in that order. Example: one brep with two faces,
            // one curve and one point give faces 1 and 2, curve 3 and point 4.
            int ID = 1;
            int PartIndex = 1;
            foreach (GeometryBase obj in activeElements)
            {
                int brepfaceID = 0;
                // ID equals 1 only before the first face, so the first brep stays in part 1. For
                // cutting patterns every later brep opens a new part. Example: three breps give
                // parts {1, 2, 3}.
                if (ID != 1 && analysis is AnalysisCuttingPattern)
                {
                    PartIndex++;
                    parts.Add(PartIndex);
                }
                // Entries of activeElements must be breps, because brep.Faces is read without a
                // null check.
                Brep brep = obj as Brep;
                foreach (BrepFace bface in brep.Faces)
                {
                    Surface srf = bface.UnderlyingSurface();
                    // Each face's underlying surface must carry UserDataSurface. The ID and part
                    // written here are what getCaratElements and getCouplingEdges later read back
                    // from the same surface.
                    UserDataSurface udata = srf.UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                    udata.myElementDataSurface.ID = ID;
                    udata.myElementDataSurface.PartID = PartIndex;

                    // A face with a reference geometry gives that geometry fresh user data
                    // numbered ID * IdShiftReferencePatches, which keeps it apart from the face
                    // ID. The geometry is then queued in newSurfacesCorner and later written only
                    // as a NURBS block.
                    if (udata.myElementDataSurface.element != null && udata.myElementDataSurface.element.elementHasReference != null)
                    {
                        GeometryBase refGeom = udata.myElementDataSurface.element.elementHasReference.ReferenceGeoObj;
                        if (refGeom is NurbsSurface)
                        {
                            NurbsSurface nsurf = refGeom as NurbsSurface;
                            // Any older UserDataSurface on the reference surface is removed first,
                            // so that Find later returns the new one carrying the shifted ID.
                            UserDataSurface urefdata = nsurf.UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                            if (urefdata != null)
                                nsurf.UserData.Remove(urefdata);
                            UserDataSurface urefdataML = new UserDataSurface();
                            nsurf.UserData.Add(urefdataML);
                            urefdataML.myElementDataSurface.ID = ID * IdShiftReferencePatches;
                            newSurfacesCorner.Add(nsurf);
                        }
                        else
                        {
                            // A brep reference is taken only for the first face. For later faces
                            // of a multi-face brep the warning is printed, and ID and brepfaceID
                            // are still advanced, so the numbering keeps pace with the face count.
                            if (brepfaceID > 0) { RhinoApp.WriteLine("WARNING: Reference geometry not possible for breps with several faces!"); ID++; brepfaceID++; continue; }
                            Brep brep_ref = refGeom as Brep;
                            // Only the first face of the reference brep receives the shifted ID.
                            Surface srf_ref = brep_ref.Faces[0].UnderlyingSurface();
                            UserDataSurface urefdata = srf_ref.UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                            if (urefdata != null)
                                srf_ref.UserData.Remove(urefdata);
                            UserDataSurface urefdataML = new UserDataSurface();
                            srf_ref.UserData.Add(urefdataML);
                            urefdataML.myElementDataSurface.ID = ID * IdShiftReferencePatches;
                            newSurfacesCorner.Add(brep_ref);
                        }
                    }
                    ID++;
                    brepfaceID++;
                }
            }

            // isNotCurve stores the positions in activeNonBrepElements of everything that is not a
            // curve. This lets points be numbered in a second loop after all curves.
            List<int> isNotCurve = new List<int>();
            int nonBrepCounter = 0;
            foreach (GeometryBase obj in activeNonBrepElements)
            {
                if (!(obj is Curve))
                {
                    isNotCurve.Add(nonBrepCounter);
                    nonBrepCounter++;
                    continue;
                }
                // A curve without UserDataCurve gets no ID and does not advance ID.
                UserDataCurve crvData = (obj as Curve).UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
                if (crvData != null)
                {
                    crvData.myElementDataCurve.ID = ID;
                    if (crvData.myElementDataCurve.element != null && crvData.myElementDataCurve.element.elementHasReference != null)
                    {
                        GeometryBase refGeom = crvData.myElementDataCurve.element.elementHasReference.ReferenceGeoObj;
                        // Same replacement as for surfaces: the reference curve gets fresh user
                        // data with the shifted ID and is queued for a NURBS block. The cast
                        // assumes that a curve's reference geometry is itself a curve.
                        UserDataCurve urefdata = refGeom.UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
                        if (urefdata != null)
                            refGeom.UserData.Remove(urefdata);
                        UserDataCurve urefdataML = new UserDataCurve();
                        refGeom.UserData.Add(urefdataML);
                        urefdataML.myElementDataCurve.ID = ID * IdShiftReferencePatches;

                        newSurfacesCorner_curves.Add((Curve)refGeom);
                    }
                    ID++;
                }
                nonBrepCounter++;
            }

            // Points are numbered only after every curve, so curve IDs form one consecutive run.
            // Non-curve objects that are not points are skipped and get no ID.
            for (int h = 0; h < isNotCurve.Count; h++)
            {
                GeometryBase obj = activeNonBrepElements[isNotCurve[h]];
                if (obj is Point)
                {
                    UserDataPoint pointData = (obj as Point).UserData.Find(typeof(UserDataPoint)) as UserDataPoint;
                    if (pointData != null)
                    {
                        pointData.ID = ID;
                        ID++;
                    }
                }
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            // The geometry is regrouped for getDesignBrepElements into breps, curves, and points
            // acting as boundary conditions.
            List<GeometryBase> inputBrepBreps = new List<GeometryBase>();
            List<GeometryBase> inputNonBrepBreps = new List<GeometryBase>();
            List<GeometryBase> inputBCBreps = new List<GeometryBase>();
            inputBrepBreps.AddRange(activeElements);


            // If there are no non-curves, the list is copied whole. Otherwise curves and points
            // are separated, and anything else is dropped.
            if (isNotCurve.Count == 0) inputNonBrepBreps.AddRange(activeNonBrepElements);
            else
            {
                for (int i = 0; i < activeNonBrepElements.Count; i++)
                {
                    if (activeNonBrepElements[i] is Curve) inputNonBrepBreps.Add(activeNonBrepElements[i]);
                    else if (activeNonBrepElements[i] is Point) inputBCBreps.Add(activeNonBrepElements[i]);
                }
            }

            // Extra boundary-condition curves and breps join the matching group. Other types are
            // ignored.
            foreach (GeometryBase obj in activeBcElements)
            {
                if (obj is Curve) inputNonBrepBreps.Add(obj);
                if (obj is Brep) inputBrepBreps.Add(obj);
            }

            // listOfAllTopoBreps is the combined topology list. The writers search it for coupling
            // curves, and the later precomputation pass walks through it.
            List<GeometryBase> allBreps = getDesignBrepElements(inputBrepBreps, inputNonBrepBreps);
            List<GeometryBase> listOfAllTopoBreps = new List<GeometryBase>();
            listOfAllTopoBreps.AddRange(allBreps);

            stopWatch.Stop();
            // These are the shared running numbers. nbelements numbers the DE-BREP-EL entries,
            // counterID is passed on as abs_loc_res, and PartID is passed as counterPARPoints, the
            // control-point counter. As a result, control points are numbered consecutively across
            // all patches.
            int nbelements = 1;
            int counterID = 1;
            int PartID = 0;

            foreach (GeometryBase obj in activeElements)
            {
                if (obj.HasBrepForm)
                {
                    // The brep writer returns seven lists by position: 0 NURBS and trimming text,
                    // 1 element lines, 2 DE-BREP entries, 3 relation lines, 4 output relation
                    // lines, 5 a single string of membrane property IDs, and 6 loads and boundary
                    // conditions.
                    List<List<string>> listsFromCaratBlock = getCaratElements(obj as Brep, listOfAllTopoBreps, ref nbelements, ref counterID, ref PartID);
                    nurbsBlocks.AddRange(listsFromCaratBlock[0]);
                    elements.AddRange(listsFromCaratBlock[1]);
                    breps.AddRange(listsFromCaratBlock[2]);
                    relations.AddRange(listsFromCaratBlock[3]);
                    OutputBlockRelations.AddRange(listsFromCaratBlock[4]);
                    // Membrane IDs are collected without duplicates, and each separator is stored
                    // as its own ", " entry. Example: writers returning " 3", " 3" and " 5" give
                    // the entries " 3", ", " and " 5".
                    if (listsFromCaratBlock[5][0].Length != 0 && !membranePropertyIDs.Contains(listsFromCaratBlock[5][0]))
                    {
                        if (membranePropertyIDs.Count != 0)
                            membranePropertyIDs.Add(", ");
                        membranePropertyIDs.Add(listsFromCaratBlock[5][0]);
                    }
                    loadsBCs.AddRange(listsFromCaratBlock[6]);
                }
            }
            foreach (GeometryBase obj in activeNonBrepElements)
            {
                if (!obj.HasBrepForm)
                {
                    if (obj is Curve)
                    {
                        // Curves use the same positional layout as breps. The extra Count test
                        // guards index 5 before its first string is read.
                        List<List<string>> listsFromCaratBlock = getCaratElements(obj as Curve, listOfAllTopoBreps, ref nbelements, ref counterID, ref PartID);
                        nurbsBlocks.AddRange(listsFromCaratBlock[0]);
                        elements.AddRange(listsFromCaratBlock[1]);
                        breps.AddRange(listsFromCaratBlock[2]);
                        relations.AddRange(listsFromCaratBlock[3]);
                        OutputBlockRelations.AddRange(listsFromCaratBlock[4]);
                        if (listsFromCaratBlock[5].Count != 0 && listsFromCaratBlock[5][0].Length != 0 && !membranePropertyIDs.Contains(listsFromCaratBlock[5][0]))
                        {
                            if (membranePropertyIDs.Count != 0)
                                membranePropertyIDs.Add(", ");
                            membranePropertyIDs.Add(listsFromCaratBlock[5][0]);
                        }
                        loadsBCs.AddRange(listsFromCaratBlock[6]);
                    }
                    if (obj is Point)
                    {
                        // Point writers return six lists, with loads at index 5. They search only
                        // inputNonBrepBreps, that is curves and points, for the curves they slide
                        // on or couple to.
                        List<List<string>> listsFromCaratBlock = getCaratElements(obj as Point, inputNonBrepBreps, ref nbelements, ref counterID, ref PartID);
                        nurbsBlocks.AddRange(listsFromCaratBlock[0]);
                        elements.AddRange(listsFromCaratBlock[1]);
                        breps.AddRange(listsFromCaratBlock[2]);
                        relations.AddRange(listsFromCaratBlock[3]);
                        OutputBlockRelations.AddRange(listsFromCaratBlock[4]);
                        loadsBCs.AddRange(listsFromCaratBlock[5]);
                    }
                }
            }
            //Add brepelementcoupling (edges)
            int connectingID = 1; // connecting numbering starts per convention with "1"
            // Multi-face breps get internal couplings along their shared edges. getCouplingEdges
            // returns null when a face lacks user data, and that brep then adds nothing here.
            foreach (GeometryBase breptogeo in inputBrepBreps)
            {
                Brep breptotest = breptogeo as Brep;
                if (breptotest != null)
                {
                    List<List<String>> multiFaceCoupling = getCouplingEdges(breptotest, connectingID, ref nbelements);
                    if (multiFaceCoupling != null)
                    {
                        breps.AddRange(multiFaceCoupling[0]);
                        relations.AddRange(multiFaceCoupling[1]);
                    }
                }
            }

            // This pass must follow the element pass above. getBoundarylBlockParameter stored
            // relPatchPar, connectingIDs_par and the coupling domains on the curves' user data,
            // and the precomputation writers read those values here.
            foreach (GeometryBase crvtogeo in listOfAllTopoBreps)
            {
                if (crvtogeo is Curve)
                {
                    List<List<string>> multiFaceCoupling = getPrecomputationElementsCurve(crvtogeo as Curve, ref nbelements, ref counterID);
                    nurbsBlocks.AddRange(multiFaceCoupling[0]);
                    elements.AddRange(multiFaceCoupling[1]);
                    breps.AddRange(multiFaceCoupling[2]);
                    relations.AddRange(multiFaceCoupling[3]);
                    OutputBlockRelations.AddRange(multiFaceCoupling[4]);
                    loadsBCs.AddRange(multiFaceCoupling[5]);
                }
                if (crvtogeo is Point)
                {
                    // Only the DE-BREP entries of a point's coupling or connection are produced
                    // and used.
                    List<List<string>> multiFaceCoupling = getPrecomputationElementsPoint(crvtogeo as Point, ref nbelements);
                    breps.AddRange(multiFaceCoupling[0]);
                }
            }

            // Reference geometry contributes only its NURBS blocks. The writer calls still advance
            // nbelements, counterID and the control-point counter.
            foreach (var subGeo in newSurfacesCorner)
            {
                GeometryBase gb = (GeometryBase)subGeo;
                if (gb.HasBrepForm)
                {
                    if (gb is NurbsSurface)
                    {
                        // A reference NURBS surface is wrapped in a brep so that the brep writer
                        // can be reused for it.
                        Brep brep = (gb as NurbsSurface).ToBrep();
                        List<List<string>> listsFromCaratBlock = getCaratElements(brep, listOfAllTopoBreps, ref nbelements, ref counterID, ref PartID);
                        nurbsBlocks.AddRange(listsFromCaratBlock[0]);
                    }
                    else
                    {
                        List<List<string>> listsFromCaratBlock = getCaratElements(gb as Brep, listOfAllTopoBreps, ref nbelements, ref counterID, ref PartID);
                        nurbsBlocks.AddRange(listsFromCaratBlock[0]);
                    }

                }
            }

            foreach (var subCrv in newSurfacesCorner_curves)
            {
                Curve crv = (Curve)subCrv;
                if (crv != null)
                {
                    List<List<string>> listsFromCaratBlock = getCaratElements(crv, listOfAllTopoBreps, ref nbelements, ref counterID, ref PartID);
                    nurbsBlocks.AddRange(listsFromCaratBlock[0]);
                }
            }

            // numStep becomes the largest final time over all load curves, and is at least 1.
            // Example: curves ending at times 10 and 25 give 25.
            int numStep = 1;
            if (analysis is AnalysisNonLinear || analysis is AnalysisCuttingPatternVaReS)
            {
                // The first curve slot is replaced by the analysis's own curve, so the list must
                // already hold at least one curve.
                TeDaSharpPlugIn.Instance.LDCurves[0] = analysis.get_LDC();
                foreach (LDCurve lDCurve in TeDaSharpPlugIn.Instance.LDCurves)
                {
                    if (lDCurve.TimeList[lDCurve.TimeList.Count - 1] > numStep)
                        numStep = lDCurve.TimeList[lDCurve.TimeList.Count - 1];
                }
                if (analysis is AnalysisNonLinear)
                    (analysis as AnalysisNonLinear).NumStep = numStep;
            }

            foreach (string membraneID in membranePropertyIDs)
            {
                caratMembranePropertyIDs += membraneID;
            }
            // For cutting patterns the membrane IDs are replaced by the list of part numbers.
            // Example: parts {1, 2, 3} build " 1, 2, 3,", and removing the last character leaves "
            // 1, 2, 3". parts always holds 1, so the string is never empty.
            if (analysis is AnalysisCuttingPattern)
            {
                caratMembranePropertyIDs = ""; //Member Ids for full analysis are set in analysis
                foreach(int parti in parts)
                {
                    caratMembranePropertyIDs = caratMembranePropertyIDs + " " + parti + ",";
                }
                caratMembranePropertyIDs = caratMembranePropertyIDs.Substring(0, caratMembranePropertyIDs.Length - 1);
            }
            // The analysis block receives the ID string and writes its own section around it.
            inputFile.AddRange(analysis.getCaratAnalysis(caratMembranePropertyIDs.Substring(0, caratMembranePropertyIDs.Length)));

            // Sections are appended in this order: analysis, solver, output options, parts,
            // materials, properties, geometry blocks, design header, elements, domain, breps,
            // relations, output relations, load combinations and load curves.
            inputFile.AddRange(getPCSolverELBlock());
            inputFile.AddRange(TeDaSharpPlugIn.Instance.OutputOptions.getCaratOutput(analysis.Name));
            inputFile.AddRange(getELPartBlock(parts));
            // The VaReS cutting pattern uses the Neo-Hookean material form and property variant 1.
            // All other analyses use the default material form and variant 0.
            foreach (ElementMaterial caratMaterl in TeDaSharpPlugIn.Instance.Materials)
            {
                if (analysis is AnalysisCuttingPatternVaReS)
                    inputFile.AddRange(caratMaterl.getCaratMaterialNeoHookean());
                else inputFile.AddRange(caratMaterl.getCaratMaterial());
            }
            foreach (Property caratPro in TeDaSharpPlugIn.Instance.Properties)
            {
                if (analysis is AnalysisCuttingPatternVaReS)
                    inputFile.AddRange(caratPro.getCaratProperty(1));
                else inputFile.AddRange(caratPro.getCaratProperty(0));
            }
            inputFile.AddRange(devs);
            inputFile.AddRange(nurbsBlocks);
            // The design header ends with DE-ELTOP-NURBS, so the element lines that follow are
            // read under it. In the same way, breps starts with its own DE-BREP-NURBS header.
            inputFile.AddRange(addCaratDesignBlock());
            inputFile.AddRange(elements);
            inputFile.AddRange(getCaratBlockDomain());
            inputFile.AddRange(breps);
            inputFile.AddRange(relations);
            inputFile.AddRange(OutputBlockRelations);
            // Every line in loadsBCs begins with its combination number and a space. The number is
            // stripped and the rest is kept, leading space included. Dirichlet lines of
            // combination 1 are repeated under every combination, and other lines appear only
            // under their own. Example: with combinations {1, 2}, a line starting "2 " appears
            // once under LD-COM 2, while a Dirichlet line starting "1 " appears under both.
            foreach (int combination in TeDaSharpPlugIn.Instance.LoadCombinations)
            {
                inputFile.Add("LD-COM " + combination);
                foreach (string r in loadsBCs)
                {
                    string BClineEntry = "";
                    int before_ID = r.IndexOf(" ");
                    // Convert.ToInt32 throws when the prefix is not a number, and a line without a
                    // space gives IndexOf -1, which makes Substring fail. Every line in loadsBCs
                    // must therefore carry the prefix.
                    int BCLine_load_combi = Convert.ToInt32(r.Substring(0, before_ID));
                    BClineEntry = r.Substring(before_ID, r.Length - before_ID);
                    if (BCLine_load_combi == 1 && BClineEntry.Contains("DIRICHLET"))
                    {
                        inputFile.Add(BClineEntry);
                    }
                    else if (BCLine_load_combi == combination)
                    {
                        inputFile.Add(BClineEntry);
                    }
                }
            }
            if (analysis is AnalysisNonLinear || analysis is AnalysisCuttingPatternVaReS)
            {
                int scale;
                // scale is the common final time that every curve must reach. If the first curve
                // is a global dummy and others exist, scale is the largest final time among the
                // others, and the dummy's last time is set to it. Otherwise the first curve's
                // final time is used. Example: other curves ending at 5 and 12 give scale 12.
                if (TeDaSharpPlugIn.Instance.LDCurves[0].isGlobalDummy && TeDaSharpPlugIn.Instance.LDCurves.Count > 1)
                {
                    List<int> indexedMax = new List<int>();
                    for (int f = 1; f < TeDaSharpPlugIn.Instance.LDCurves.Count; f++)
                    {
                        indexedMax.Add(TeDaSharpPlugIn.Instance.LDCurves[f].TimeList.Last<int>());
                    }
                    indexedMax.Sort();
                    scale = indexedMax.Last<int>();
                    LDCurve lastElem = TeDaSharpPlugIn.Instance.LDCurves[0];
                    TeDaSharpPlugIn.Instance.LDCurves[0].TimeList[lastElem.TimeList.Count-1] = scale; 
                }
                else scale = TeDaSharpPlugIn.Instance.LDCurves[0].TimeList.Last<int>();
                foreach (LDCurve lDCurve in TeDaSharpPlugIn.Instance.LDCurves)
                {
                    //Dummy curve - updated for multiple curves
                    if (lDCurve.isDummy)
                    {
                        // Dummy curves get the sentinel time -1 and value 0. They are stretched to
                        // numStep when their end time differs from it.
                        lDCurve.TimeforSameLength = -1;
                        lDCurve.ValueforSameLength = 0.0;
                        if (lDCurve.TimeList.Last<int>() != numStep)
                        {
                            lDCurve.scaleToLongest(numStep);
                        }

                    }
                    if (analysis is AnalysisCuttingPatternVaReS)
                    {
                        // VaReS needs a value at every integer step. Missing times are inserted at
                        // their position, with the value computed as ValueList.Last() /
                        // TimeList.Last() * i. Example: times {0, 3} with numStep 3 become {0, 1,
                        // 2, 3}.
                        for (int i = 1; i < numStep; i++)
                        {
                            if (lDCurve.TimeList[i] != lDCurve.TimeList[i - 1] + 1)
                            {
                                lDCurve.TimeList.Insert(i, i);
                                lDCurve.ValueList.Insert(i, lDCurve.ValueList.Last() / lDCurve.TimeList.Last() * i);
                            }
                        }
                    }
                    //If there are several curves, they have to be of same size
                    if (lDCurve.TimeList.Last<int>() != scale)
                    {
                        // A curve with a mismatching length only adds a message to GH_Messages and
                        // is still written.
                        analysis.GH_Messages.Add("local LD-Curves must be of same length");
                    } 
                    inputFile.AddRange(lDCurve.getCaratLDCurve());
                }
            }
            
            return inputFile;
        }

        /// <summary>
        /// Chooses the solver section by analysis type. Eigenfrequency uses subspace iteration with
        /// a Jacobi subsolver. Linear buckling uses subspace iteration whose subsystems are handled
        /// by solver 2, MKL Pardiso in core. Every other analysis gets Pardiso as solver 1 plus a
        /// skyline solver 2. Text after "!" on these lines is written as it stands.
        /// </summary>
        protected virtual List<string> getPCSolverELBlock()
		{
			if (analysis is AnalysisEigenfreq)
			{
				return ( new List<string> { "!===================================================================", "PC-SOLVER 1: EIGEN_SUBSPACE_IT", "  BANDWITH = CUTHILL_MCKEE", "  REL_TOLERANCE = 1E-09", "  MAX_NUM_ITER = 5000", "  SUBSOLVE_EIG = JACOBI" });
			}
			else if (analysis is AnalysisLinearBuckling)
			{
				return ( new List<string> { "!===================================================================", "PC-SOLVER 1: EIGEN_SUBSPACE_IT",
					" SUBSOLVE = MKL_PARDISO     !  CROUT_SKYLINE or MKL_PARDISO (MKL necessary!)  or CHOLMOD  (CHOLMOD necessary!)",
					" SUB_SOLVER = PC-SOLVER 2   !  optional parameter to define a specific solver in the input file (has to be of the same type as defined in SUBSOLVE). A new solver with default settings is automatically constructed if option is omitted.",
					" SUBSOLVE_EIG = LAPACK      !  JACOBI or QR or LAPACK->(TRILINOS or MKL necessary!) #### LAPACK is recommended (fast), second option could be QR and the least prefered JACOBI",
					" REL_TOLERANCE = 1E-6",
					" MAX_NUM_ITER = 5000",
					"!===================================================================",
					"PC-SOLVER 2: MKL_PARDISO",
					"   DATA_STORAGE = IN_CORE !SWAP !IN_CORE !OUT_OF_CORE"});
			}
			else
			{
				return (new List<string> { "!===================================================================", "PC-SOLVER 1: MKL_PARDISO", "  BANDWITH = CUTHILL_MCKEE", "PC-SOLVER 2 : CROUT_SKYLINE" });
			}
		}

        protected virtual List<string> getCaratBlockDomain()
        {
            // Puts all elements of topology 1 into domain 1.
            return (new List<string> { "!===================================================================", "EL-DOMAIN 1", "  ELEMENTS = EL-TOP 1" });
        }

        protected virtual List<string> getOutputBlock()
        {
            return null;
        }

        /// <summary>
        /// A single part is named Support, and several parts are named Part_n. Example: parts {1,
        /// 2} give EL-PART 1 with NAME=Part_1 and EL-PART 2 with NAME=Part_2.
        /// </summary>
        protected virtual List<string> getELPartBlock(List<int> parts)
        {
            List<string> listPART = new List<string> { "!===================================================================", "!###################################################################", "!####                          EL-BLOCK                         ####", "!###################################################################", "!===================================================================" };
            if (parts.Count == 1) listPART.AddRange(new List<string> { "EL-PART 1", "  NAME=Support" });
            else
            {
                foreach (int part in parts)
                {
                    listPART.AddRange(new List<string> { "EL-PART " + part, "  NAME=Part_" + part });
                }
            }
            return listPART;
        }

        /// <summary>
        /// Writes the header only. The DE-ELTOP-NURBS entries are the element lines appended right
        /// after it in getInputText.
        /// </summary>
        private List<string> addCaratDesignBlock()
        {
            return (new List<string> {"!###################################################################",
                "!####                        DESIGN-BLOCK                       ####",
                "!###################################################################",
                "!===================================================================",
                "!                  ID  PART  PROP   NURBS_TOP",
                "DE-ELTOP-NURBS"
            });
        }

        /// <summary>
        /// Writes one brep. For each face it writes the element and property lines, the vertex,
        /// load and support entries, and the NURBS patch. It then writes the trimming loops, and
        /// for each trim a 1D parameter patch plus edge supports, cables, loads and displacements.
        /// Finally it writes boundary patches for curves lying on the brep. It returns seven lists
        /// in the order getInputText consumes them. brepElID numbers the DE-BREP-EL entries,
        /// abs_loc_res is handed through to the user-data writers, and counterPARPoints numbers
        /// control points.
        /// </summary>
        private List<List<string>> getCaratElements(Brep obj, List<GeometryBase> activeNonBrepElementsInclFlatBrepsAsCrvs, ref int brepElID, ref int abs_loc_res, ref int counterPARPoints) 
        {
            List<string> elements = new List<string>();
            List<string> brepElements = new List<string>();
            List<string> loadsBCs = new List<string>();
            List<string> properties = new List<string>();
            List<string> propertiesBrep = new List<string>();
            string memProps = "";
            List<int> log = new List<int>();
            bool has_ref = false;

            Rhino.Geometry.Collections.BrepFaceList TempFaces = obj.Faces;

            List<string> breplist = new List<string>();

            int maxKontrPunkttrim = 0;

            foreach (var f in TempFaces)
            {
                var TempF = f.UnderlyingSurface();
                NurbsSurface TempFNurbs = TempF.ToNurbsSurface();
                // The first face without UserDataSurface stops the face loop, and the remaining
                // faces are skipped. The trimming passes below still read user data from every
                // face they visit.
                UserDataSurface udata = TempF.UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                if (udata == null)
                {
                    break;
                }
                // ID and PartID were set by the numbering pass in getInputText.
                int ID = udata.myElementDataSurface.ID;
                int PartID2 = udata.myElementDataSurface.PartID;

                List<List<string>> caratElements = udata.myElementDataSurface.getCaratProperties(ID);

                elements.AddRange(caratElements[0]);
                properties.AddRange(caratElements[1]);

                // Form-finding membranes add their property ID once per brep, with log preventing
                // repeats. Example: faces with properties 4, 4 and 7 give memProps " 4, 7".
                if (udata.myElementDataSurface.element != null && udata.myElementDataSurface.element.GetType() == typeof(ElementSurfaceMembrane)
                    && (udata.myElementDataSurface.element as ElementSurfaceMembrane).is_fofi && !log.Contains(udata.myElementDataSurface.element.propertyID))
                {
                    log.Add(udata.myElementDataSurface.element.propertyID);
                    if (memProps.Length > 1) memProps += ",";
                    memProps += " " + udata.myElementDataSurface.element.propertyID;
                }

                List<List<string>> caratNodes = udata.myElementDataSurface.getCaratPropertiesVertices(ref brepElID, PartID2, ID, ref abs_loc_res);
                brepElements.AddRange(caratNodes[0]);
                propertiesBrep.AddRange(caratNodes[1]);
                loadsBCs.AddRange(caratNodes[2]);


                List<List<string>> caratBcells = udata.myElementDataSurface.getCaratPropertiesLoads(ID, ref abs_loc_res);
                propertiesBrep.AddRange(caratBcells[0]);
                loadsBCs.AddRange(caratBcells[1]);
                List<List<string>> caratBcells2 = udata.myElementDataSurface.getCaratPropertiesSupports(ID, ref abs_loc_res);
                propertiesBrep.AddRange(caratBcells2[0]);
                loadsBCs.AddRange(caratBcells2[1]);

                // The face's patch takes the face ID as its patch ID. Passing false keeps the
                // surface's v direction unchanged.
                breplist.AddRange(writeCaratNurbsPatch2d(ID, TempFNurbs, false, ref counterPARPoints));
            }
            //TrimingUndTrimmingLoops-----------------------------------------------
            breplist.AddRange(new List<string> { "!###################################################################", "!####                        TRIMMING                           ####", "!###################################################################" });
            // count_loop numbers every loop in brep order, including skipped loop types, so each
            // loop number equals its position plus one. count_loop2 remembers the face that
            // received the last B_REP header, and a new header starts whenever the face index
            // changes.
            int count_loop = 0;
            int count_loop2 = -1;
            int diffID = 0;
            for (int i = 0; i < obj.Loops.Count(); i++)
            {
                var ij = obj.Loops[i];
                count_loop++;
                int id = (ij.Face.UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface).myElementDataSurface.ID;
                int outit = 0;
                if (ij.LoopType == BrepLoopType.Outer) outit = 0;
                else if (ij.LoopType == BrepLoopType.Inner) outit = 1;
                else continue;
                if (count_loop2 != ij.Face.FaceIndex)
                {
                    count_loop2 = ij.Face.FaceIndex;
                    breplist.Add("B_REP " + id.ToString());
                }
                // One loop line holds the loop number, 0 for outer or 1 for inner, and then each
                // trim's parameter patch ID followed by TRUE. The ID is IdShiftTrimmingCurves *
                // face ID + brep-wide trim index + 1, so trim 0 of face 2 gets 2 *
                // IdShiftTrimmingCurves + 1. The same formula is used below and in
                // getCouplingEdges, which ties the loops to the parameter patches.
                string bb = " B_REP_LOOP   " + count_loop + "  " + outit;
                for (int j = 0; j < ij.Trims.Count(); j++)
                {
                    int itemindex = ij.Trims[j].ComponentIndex().Index;
                    diffID = IdShiftTrimmingCurves * id + itemindex + 1;
                    bb += "  " + diffID + "  TRUE";
                }
                breplist.Add(bb);
            }
            //End trimmingloops-----------------------------------------------

            List<string> caratNurbsLinesParameter = new List<string> { "!===================================================================", "CTRL_PTS_PAR_DEF" };
            for (int loop_ij = 0; loop_ij < obj.Loops.Count(); loop_ij++)
            {
                var LOOP_IJ = obj.Loops[loop_ij];
                BrepTrimList Trimings = LOOP_IJ.Trims;
                UserDataSurface udata = LOOP_IJ.Face.UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                int id = udata.myElementDataSurface.ID;

                has_ref = false;
                // has_ref tells the edge writers whether this face carries a reference geometry.
                if (udata.myElementDataSurface.element != null && udata.myElementDataSurface.element.elementHasReference != null)
                    has_ref = true;

                for (int i = 0; i < Trimings.Count(); i++)
                {
                    //The Nurbs corresponding to the TRIM (in uv space)
                    BrepTrim trim = Trimings[i];
                    int itemindex = trim.ComponentIndex().Index;
                    diffID = IdShiftTrimmingCurves * id + itemindex + 1;
                    // Counts the visited trims. This count is used below to choose the first free
                    // boundary patch ID.
                    maxKontrPunkttrim++;

                    // Edge data lives on the 2D trim curve. Trims without it are written only as
                    // geometry.
                    UserDataEdge trimData = obj.Curves2D[trim.TrimCurveIndex].UserData.Find(typeof(UserDataEdge)) as UserDataEdge;
                    if (trimData != null)
                    {
                        trimData.set_HasReference(has_ref);
                        List<List<string>> caratEdges = trimData.getCaratPropertiesSupport(ref brepElID, diffID, id, ref abs_loc_res, has_ref);
                        brepElements.AddRange(caratEdges[0]);
                        properties.AddRange(caratEdges[1]);
                        propertiesBrep.AddRange(caratEdges[2]);


                        // Cable edges may return a property ID, which joins memProps behind a
                        // comma.
                        List<List<string>> caratEdges2 = trimData.getCaratPropertiesCords(ref brepElID, id, diffID);
                        brepElements.AddRange(caratEdges2[0]);
                        properties.AddRange(caratEdges2[1]);
                        if (memProps.Length > 0 && caratEdges2[2][0].Length != 0) memProps += ",";
                        memProps += caratEdges2[2][0];


                        List<List<string>> caratEdges3 = trimData.getCaratPropertiesLoad(ref brepElID, id, diffID, ref abs_loc_res);
                        brepElements.AddRange(caratEdges3[0]);
                        properties.AddRange(caratEdges3[1]);
                        propertiesBrep.AddRange(caratEdges3[2]);
                        loadsBCs.AddRange(caratEdges3[3]);

                        List<List<string>> caratEdges4 = trimData.getCaratPropertiesSupportDisplacement(ref brepElID, diffID, id, ref abs_loc_res);
                        brepElements.AddRange(caratEdges4[0]);
                        properties.AddRange(caratEdges4[1]);
                        propertiesBrep.AddRange(caratEdges4[2]);


                    }

                    int CurveIndex = trim.TrimIndex;
                    NurbsCurve TempCurveCurve = obj.Trims[CurveIndex].ToNurbsCurve();

                    // Rhino stores knot vectors without the two end knots of the usual NURBS
                    // definition (count = control points + degree - 1), so the first and last
                    // knots are written twice. Example: a degree 1 trim with knots {0, 1} is
                    // written as 0, 0, 1, 1. For periodic curves the extra end knots are instead
                    // extended outward by the first and last knot spacing, so knots {0, 1, 2, ...}
                    // start with -1.
                    string knots_pdeg = TempCurveCurve.Knots[0] + ", ";
                    if (TempCurveCurve.IsPeriodic == true)
                    {
                        knots_pdeg = TempCurveCurve.Knots[0] - (TempCurveCurve.Knots[1] - TempCurveCurve.Knots[0]) + ", ";
                    }
                    for (int i_greville = 0; i_greville < TempCurveCurve.Knots.Count(); i_greville++)
                    {
                        knots_pdeg += TempCurveCurve.Knots[i_greville] + ", ";
                    }
                    if (TempCurveCurve.IsPeriodic == true) knots_pdeg += (TempCurveCurve.Knots[TempCurveCurve.Knots.Count() - 1] + (TempCurveCurve.Knots[TempCurveCurve.Knots.Count() - 1] - TempCurveCurve.Knots[TempCurveCurve.Knots.Count() - 2]));
                    else knots_pdeg += TempCurveCurve.Knots[TempCurveCurve.Knots.Count() - 1];
                    breplist.Add("!###################################################################");
                    breplist.Add("!####                  NURBS-BLOCK-PARAMETER                    ####");
                    breplist.Add("!###################################################################");
                    breplist.Add("NURBS_PATCH_PAR  " + diffID + " : NURBS_1D");
                    breplist.Add("  CTRL_PTS = CTRL_PTS_PAR  " + diffID);
                    // Counts are written as number minus one, so 4 control points give NCTRL = 3.
                    breplist.Add("  NCTRL =  " + (TempCurveCurve.Points.Count() - 1));
                    breplist.Add("  PDEG  =  " + TempCurveCurve.Degree);
                    breplist.Add("  UKNOT =  " + knots_pdeg);
                    if (TempCurveCurve.IsPeriodic) breplist.Add("  PERIODIC_U = 1");
                    breplist.AddRange(new List<string> { "!===================================================================", "CTRL_PTS_PAR  " + diffID });
                    // Each control point gets the next global number. The header lists that
                    // number, and the coordinates in the face's parameter space, with the weight,
                    // go to the parameter list.
                    for (int ii = 0; ii < TempCurveCurve.Points.Count(); ii++)
                    {
                        counterPARPoints = counterPARPoints + 1;
                        breplist.Add("CTRLPT_PAR_ID " + counterPARPoints);
                        ControlPoint cp = TempCurveCurve.Points[ii];
                        caratNurbsLinesParameter.Add("  CTRLPT_PAR  " + counterPARPoints + "  " + cp.Location.X + "  " + cp.Location.Y + "  " + cp.Location.Z + "  " + cp.Weight);
                    }

                }
            }
            // Boundary patch IDs start above the trim IDs of the last face: id_final *
            // IdShiftTrimmingCurves + (the larger of visited trims and obj.Trims.Count) + 1.
            // Example: last face ID 3 and 8 trims give 3 * IdShiftTrimmingCurves + 9.
            int id_final = (obj.Faces[obj.Faces.Count-1].UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface).myElementDataSurface.ID;
            if (obj.Trims.Count > maxKontrPunkttrim) maxKontrPunkttrim = obj.Trims.Count;
            int boundary_id = (id_final* IdShiftTrimmingCurves) + (maxKontrPunkttrim + 1);
            List<List<string>> boundaryBlockParameter = getBoundarylBlockParameter(obj, activeNonBrepElementsInclFlatBrepsAsCrvs, boundary_id, ref counterPARPoints);
            breplist.AddRange(boundaryBlockParameter[0]);
            caratNurbsLinesParameter.AddRange(boundaryBlockParameter[1]);
            // The parameter coordinates follow all headers, so the CTRL_PTS_PAR_DEF section closes
            // this brep's text.
            breplist.AddRange(caratNurbsLinesParameter);

            return new List<List<string>> { breplist, elements, brepElements, properties, propertiesBrep, new List<string> { memProps }, loadsBCs };
        }

        /// <summary>
        /// Projects every curve in activeElements that carries UserDataEdge onto the faces of obj
        /// it refers to. Each projected curve is written as a parameter patch, with IDs counted up
        /// from boundaryID. Three cases are handled per curve: surface-curve couplings, supports,
        /// displacements and loads, and closed loop loads. Patch IDs and coupling domains are
        /// stored back on the curve's user data for getPrecomputationElementsCurve. Returns patch
        /// headers and control-point coordinate lines.
        /// </summary>
        private List<List<string>> getBoundarylBlockParameter(Brep obj, List<GeometryBase> activeElements, int boundaryID, ref int counterPARPoints)
        {
            List<string> breplist = new List<string>();
            List<string> caratNurbsLinesParameter = new List<string>();
            // Projections use ten times the document tolerance.
            double tol = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            UserDataSurface udataFirst = obj.Faces[0].UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
            int firstFaceID = udataFirst.myElementDataSurface.ID;
            bool has_ref = false;
            // has_ref is taken from the first face and applied to all curves handled here.
            if (udataFirst.myElementDataSurface.element != null && udataFirst.myElementDataSurface.element.elementHasReference != null)
                has_ref = true;

            for (int g = 0; g < activeElements.Count; g++)
            {
                GeometryBase subGeo = activeElements[g];
                if (subGeo is Curve)
                {
                    Curve ct = subGeo as Curve;
                    UserDataEdge udatacoupl = ct.UserData.Find(typeof(UserDataEdge)) as UserDataEdge;
                    if (udatacoupl == null)
                        continue;

                    //Surface-curve coupling
                    if (udatacoupl.coupling != null)
                    {
                        foreach (BRepElementEdgeCoupling coupl in udatacoupl.coupling)
                        {
                            if (coupl == null)
                                continue;
                            // A coupling applies to the faces whose IDs match either of its two
                            // ends. Other faces are skipped.
                            int connectingID1 = coupl.connectingIDs[0];
                            int connectingID2 = coupl.connectingIDs[1];
                            foreach (BrepFace Loc_TempF in obj.Faces)
                            {
                                int faceID = (Loc_TempF.UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface).myElementDataSurface.ID;
                                if (connectingID1 != faceID && connectingID2 != faceID)
                                    continue;
                                Curve[] intersection2 = Curve.PullToBrepFace(ct, Loc_TempF, tol * 10);
                                if (intersection2 == null || intersection2.Length == 0)
                                    continue;
                                // Several pulled pieces are merged into one polycurve, segment by
                                // segment. Pieces shorter than 1e-09 are left out, and merging
                                // stops at the first segment that does not connect, keeping
                                // whatever was appended so far.
                                if (intersection2.Length > 1)
                                {
                                    bool appendcheck = true;
                                    PolyCurve totalpolycurve = new PolyCurve();
                                    for (int i = 0; i < intersection2.Length; i++)
                                    {
                                        if (intersection2[i].GetLength() < 1e-09) continue; //Too small pieces will break pullback
                                        Curve[] lentemp = intersection2[i].DuplicateSegments();
                                        for (int j = 0; j < lentemp.Length; j++)
                                        {
                                            appendcheck = totalpolycurve.Append(lentemp[j]);
                                            if (!appendcheck) break;
                                        }
                                        if (!appendcheck) break;
                                    }
                                    intersection2 = new Curve[1] { totalpolycurve };
                                }
                                // Pullback maps the 3D curve into the face's uv space. A failed
                                // pullback skips this face.
                                Curve intersectionmerged = Loc_TempF.UnderlyingSurface().Pullback(intersection2[0], tol * 10);
                                if (intersectionmerged == null)
                                    continue;
                                NurbsCurve inter_nurbs = intersectionmerged.ToNurbsCurve();

                                breplist.AddRange(AddPatchParNurbsBlock(inter_nurbs, boundaryID));
                                for (int ii = 0; ii < inter_nurbs.Points.Count(); ii++)
                                {
                                    counterPARPoints = counterPARPoints + 1;
                                    breplist.Add("CTRLPT_PAR_ID " + counterPARPoints);
                                    ControlPoint cp = inter_nurbs.Points[ii];
                                    caratNurbsLinesParameter.Add("  CTRLPT_PAR  " + counterPARPoints + "  " + cp.Location.X + "  " + cp.Location.Y + "  " + cp.Location.Z + "  " + cp.Weight);
                                }
                                // The first and last knots give the parameter domain of the
                                // coupling on this face.
                                double[] couplingDomain = new double[] { inter_nurbs.Knots[0], inter_nurbs.Knots[inter_nurbs.Knots.Count() - 1] };
                                // When both ends name this face, both sides record the same patch.
                                // relPatchPar is set only for the first end.
                                if (connectingID1 == faceID)
                                {
                                    udatacoupl.relPatchPar = boundaryID;
                                    coupl.connectingIDs_par[0] = boundaryID;
                                    coupl.couplingDomain1 = couplingDomain;
                                }
                                if (connectingID2 == faceID)
                                {
                                    coupl.connectingIDs_par[1] = boundaryID;
                                    coupl.couplingDomain2 = new double[] { inter_nurbs.Knots[0], inter_nurbs.Knots[inter_nurbs.Knots.Count() - 1] };
                                }
                                // Each matching face uses up one boundary ID.
                                boundaryID++;
                            }
                        }
                    }

                    //Supports, displacements and loads on curves
                    if (udatacoupl.support != null || udatacoupl.disp != null || udatacoupl.load != null)
                    {
                        // Supports, displacements and loads use only the face numbered relElID.
                        // Every pulled piece becomes its own patch, and relPatchPar keeps the last
                        // one.
                        foreach (BrepFace Loc_TempF in obj.Faces)
                        {
                            int faceID = (Loc_TempF.UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface).myElementDataSurface.ID;
                            if (udatacoupl.relElID != faceID)
                                continue;
                            udatacoupl.has_ref = has_ref;
                            Curve[] pulled = Curve.PullToBrepFace(ct, Loc_TempF, tol * 10);
                            if (pulled == null || pulled.Length == 0)
                                continue;
                            foreach (Curve pulledCurve in pulled)
                            {
                                Curve pulledBack = Loc_TempF.UnderlyingSurface().Pullback(pulledCurve, tol * 10);
                                if (pulledBack == null)
                                    continue;
                                NurbsCurve inter_nurbs = pulledBack.ToNurbsCurve();
                                breplist.AddRange(AddPatchParNurbsBlock(inter_nurbs, boundaryID));
                                for (int ii = 0; ii < inter_nurbs.Points.Count(); ii++)
                                {
                                    counterPARPoints = counterPARPoints + 1;
                                    breplist.Add("CTRLPT_PAR_ID " + counterPARPoints);
                                    ControlPoint cp = inter_nurbs.Points[ii];
                                    caratNurbsLinesParameter.Add("  CTRLPT_PAR  " + counterPARPoints + "  " + cp.Location.X + "  " + cp.Location.Y + "  " + cp.Location.Z + "  " + cp.Weight);
                                }
                                udatacoupl.relPatchPar = boundaryID;
                                boundaryID++;
                            }
                        }
                    }

                    //Loop loads
                    if (udatacoupl.load_loop != null)
                    {
                        foreach (BrepFace Loc_TempF in obj.Faces)
                        {
                            int faceID = (Loc_TempF.UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface).myElementDataSurface.ID;
                            if (udatacoupl.relElID != faceID)
                                continue;
                            udatacoupl.has_ref = has_ref;
                            Curve[] pulled = Curve.PullToBrepFace(ct, Loc_TempF, tol * 10);
                            Curve joined = null;
                            Curve[] joinedCurves = null;
                            if (pulled != null && pulled.Length != 0)
                            {
                                joined = pulled[0];
                                for (int k = 1; k < pulled.Length; k++)
                                {
                                    // Pieces are joined pairwise, and joinedCurves[0] is taken as
                                    // the result of each join.
                                    joinedCurves = Curve.JoinCurves(new List<Curve> { joined, pulled[k] });
                                    joined = joinedCurves[0];
                                }
                            }
                            if (joinedCurves != null)
                                pulled = joinedCurves;
                            if (pulled == null || pulled.Length == 0)
                                continue;

                            joined = pulled[0];
                            joinedCurves = null;
                            for (int k = 1; k < pulled.Length; k++)
                            {
                                joinedCurves = Curve.JoinCurves(new List<Curve> { joined, pulled[k] });
                                joined = joinedCurves[0];
                            }
                            Curve loopCurve = joined;
                            // The loop load is written only when joining leaves exactly one curve.
                            if (loopCurve == null || pulled.Length != 1)
                                continue;

                            List<NurbsCurve> loopCurves = new List<NurbsCurve>();
                            loopCurves.Add(loopCurve.ToNurbsCurve());
                            List<int> loopPatchIDs = new List<int>();
                            // IDs for the loop's patches are reserved and listed in the loop
                            // block. boundaryID is then reset, so the patch blocks below reuse the
                            // same numbers.
                            int startID = boundaryID;
                            if (!loopCurves[0].IsClosed)
                            {
                                RhinoApp.WriteLine("Warning: Load is not considered in analysis. Loop load is only for single patch possible!");
                                continue;
                            }
                            foreach (NurbsCurve loopNurbs in loopCurves)
                            {
                                loopPatchIDs.Add(boundaryID);
                                boundaryID++;
                            }
                            boundaryID = startID;
                            // The loop is written as a B_REP with ID firstFaceID *
                            // IdShiftReferencePatches. The same ID is stored in relPatchLoop for
                            // the load writer.
                            breplist.AddRange(AddBrepLoopNurbsBlock(loopPatchIDs, firstFaceID * IdShiftReferencePatches));
                            udatacoupl.relPatchLoop = firstFaceID * IdShiftReferencePatches;
                            foreach (NurbsCurve loopNurbs in loopCurves)
                            {
                                breplist.AddRange(AddPatchParNurbsBlock(loopNurbs, boundaryID));
                                for (int ii = 0; ii < loopNurbs.Points.Count(); ii++)
                                {
                                    counterPARPoints = counterPARPoints + 1;
                                    breplist.Add("CTRLPT_PAR_ID " + counterPARPoints);
                                    ControlPoint cp = loopNurbs.Points[ii];
                                    caratNurbsLinesParameter.Add("  CTRLPT_PAR  " + counterPARPoints + "  " + cp.Location.X + "  " + cp.Location.Y + "  " + cp.Location.Z + "  " + cp.Weight);
                                }
                                boundaryID++;
                            }
                        }
                    }
                }
            }

            return new List<List<string>> { breplist, caratNurbsLinesParameter };
        }

        /// <summary>
        /// Writes the DE-BREP entries of one topology curve from values that
        /// getBoundarylBlockParameter stored on its UserDataEdge. It writes one coupling element
        /// per non-null coupling, then the support, load (plain or loop) and displacement entries.
        /// Of the six lists returned, only brepElements, properties, propertiesBrep and loadsBCs
        /// are filled; the other two stay empty.
        /// </summary>
        private List<List<string>> getPrecomputationElementsCurve(Curve obj, ref int BrepEl_ID, ref int abs_loc_res)
        {
            List<string> nurbsBlocks = new List<string>();
            List<string> elements = new List<string>();
            List<string> brepElements = new List<string>();
            List<string> properties = new List<string>();
            List<string> propertiesBrep = new List<string>();
            List<string> loadsBCs = new List<string>();

            UserDataEdge udatacoupl = obj.UserData.Find(typeof(UserDataEdge)) as UserDataEdge;
            if (udatacoupl != null)
            {
                int diffID_temp = udatacoupl.relPatchPar;
                int diffID_temp_el = udatacoupl.relElID;
                if (udatacoupl.coupling != null)
                {
                    foreach (BRepElementEdgeCoupling coupl in udatacoupl.coupling)
                    {
                        if (coupl != null)
                        {
                            // ids are the parameter patch IDs set during the brep pass, and ids2
                            // are the face IDs of the two ends.
                            int[] ids = new int[2] { coupl.connectingIDs_par[0], coupl.connectingIDs_par[1] };
                            int[] ids2 = new int[2] { coupl.connectingIDs[0], coupl.connectingIDs[1] };

                            List<List<string>> caratEdges5 = udatacoupl.getCaratPropertiesCoupling(BrepEl_ID, ids, ids2);
                            brepElements.AddRange(caratEdges5[0]);
                            properties.AddRange(caratEdges5[1]);
                            // The coupling writer takes the number by value, so it is advanced
                            // here.
                            BrepEl_ID = BrepEl_ID + 1;
                        }
                    }
                }
                if (udatacoupl.support != null)
                {
                    List<List<string>> caratEdges = udatacoupl.getCaratPropertiesSupport(ref BrepEl_ID, diffID_temp, diffID_temp_el, ref abs_loc_res, udatacoupl.has_ref);
                    brepElements.AddRange(caratEdges[0]);
                    properties.AddRange(caratEdges[1]);
                    propertiesBrep.AddRange(caratEdges[2]);
                }
                if (udatacoupl.load != null || udatacoupl.load_loop != null)
                {
                    List<List<string>> caratEdges2 = udatacoupl.getCaratPropertiesLoad(ref BrepEl_ID, diffID_temp_el, diffID_temp, ref abs_loc_res);
                    brepElements.AddRange(caratEdges2[0]);
                    properties.AddRange(caratEdges2[1]);
                    propertiesBrep.AddRange(caratEdges2[2]);
                    loadsBCs.AddRange(caratEdges2[3]);
                }
                if (udatacoupl.disp != null)
                {
                    List<List<string>> caratEdges3 = udatacoupl.getCaratPropertiesSupportDisplacement(ref BrepEl_ID, diffID_temp, diffID_temp_el, ref abs_loc_res);
                    brepElements.AddRange(caratEdges3[0]);
                    properties.AddRange(caratEdges3[1]);
                    propertiesBrep.AddRange(caratEdges3[2]);
                }
            }
            return new List<List<string>> { nurbsBlocks, elements, brepElements, properties, propertiesBrep, loadsBCs };
        }

        /// <summary>
        /// Coupling takes precedence over connecting. A point produces at most one DE-BREP entry
        /// and advances BrepEl_ID by one.
        /// </summary>
        private List<List<string>> getPrecomputationElementsPoint(Point obj, ref int BrepEl_ID)
        {
            List<string> brepElements = new List<string>();
            UserDataPoint pointData = obj.UserData.Find(typeof(UserDataPoint)) as UserDataPoint;
            if (pointData != null)
            {
                if (pointData.coupling != null)
                {
                    List<List<string>> caratPointCoupling = pointData.getCaratPropertiesCoupling(BrepEl_ID);
                    brepElements.AddRange(caratPointCoupling[0]);
                    BrepEl_ID = BrepEl_ID + 1;
                }
                else if (pointData.connecting != null)
                {
                    List<List<string>> caratPointConnecting = pointData.getCaratPropertiesConnecting(BrepEl_ID);
                    brepElements.AddRange(caratPointConnecting[0]);
                    BrepEl_ID = BrepEl_ID + 1;
                }
            }
            return new List<List<string>> { brepElements };
        }

        /// <summary>
        /// Writes one curve element: a 1D NURBS patch numbered with the curve's ID, its element and
        /// property lines, and its vertex, support and load entries. A curve without UserDataCurve
        /// returns empty lists and a single empty membrane string.
        /// </summary>
        private List<List<string>> getCaratElements(Curve obj, List<GeometryBase> activeTopoElements, ref int brepElID, ref int abs_loc_res, ref int counterPARPoints)
        {
            List<string> elements = new List<string>();
            List<string> brepElements = new List<string>();
            List<string> properties = new List<string>();
            List<string> propertiesBrep = new List<string>();
            List<string> loadsBCs = new List<string>();
            string memProps = "";
            List<string> nurbsBlocks = new List<string>();

            NurbsCurve crvNurbs = obj.ToNurbsCurve();
            // The knot vector is extended in the same way as for trims.
            string knots_pdeg = crvNurbs.Knots[0] + ", ";
            if (crvNurbs.IsPeriodic == true)
            {
                knots_pdeg = crvNurbs.Knots[0] - (crvNurbs.Knots[1] - crvNurbs.Knots[0]) + ", ";
            }
            for (int i_greville = 0; i_greville < crvNurbs.Knots.Count(); i_greville++)
            {
                knots_pdeg += crvNurbs.Knots[i_greville] + ", ";
            }
            if (crvNurbs.IsPeriodic == true) knots_pdeg += (crvNurbs.Knots[crvNurbs.Knots.Count() - 1] + (crvNurbs.Knots[crvNurbs.Knots.Count() - 1] - crvNurbs.Knots[crvNurbs.Knots.Count() - 2]));
            else knots_pdeg += crvNurbs.Knots[crvNurbs.Knots.Count() - 1];

            UserDataCurve crvData = obj.UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
            if (crvData != null)
            {
                int ID = crvData.myElementDataCurve.ID;
                List<List<string>> caratElements = crvData.myElementDataCurve.getCaratProperties(ID);
                elements.AddRange(caratElements[0]);
                properties.AddRange(caratElements[1]);

                if (crvData.myElementDataCurve.element != null && crvData.myElementDataCurve.element.GetType() == typeof(ElementCurveCable))
                {
                    ElementCurveCable cable = crvData.myElementDataCurve.element as ElementCurveCable;
                    // A cable enters memProps only if its prestress is nonzero and it is marked
                    // for form finding.
                    if (cable.prestress != 0.0 && cable.is_fofi)
                        memProps += " " + crvData.myElementDataCurve.element.propertyID;
                }

                List<List<string>> caratNodes = crvData.myElementDataCurve.getCaratPropertiesVertices(ref brepElID, ID, ref abs_loc_res);
                brepElements.AddRange(caratNodes[0]);
                propertiesBrep.AddRange(caratNodes[1]);
                loadsBCs.AddRange(caratNodes[2]);
                List<List<string>> caratSupports = crvData.myElementDataCurve.getCaratPropertiesSupports(ID, ref abs_loc_res);
                propertiesBrep.AddRange(caratSupports[0]);
                loadsBCs.AddRange(caratSupports[1]);
                List<List<string>> caratLoads = crvData.myElementDataCurve.getCaratPropertiesLoads(ID, ref abs_loc_res);
                propertiesBrep.AddRange(caratLoads[0]);
                loadsBCs.AddRange(caratLoads[1]);

                nurbsBlocks.AddRange(new List<string> { "!###################################################################", "!####                  NURBS-BLOCK-PARAMETER                    ####", "!###################################################################" });
                nurbsBlocks.AddRange(new List<string> { "NURBS_PATCH  " + ID + " : NURBS_1D", "  CTRL_PTS = CTRL_PTS_DEF  " + ID, "  NCTRL =  " + (crvNurbs.Points.Count() - 1), "  PDEG  =  " + crvNurbs.Degree, "  UKNOT =  " + knots_pdeg });
                if (obj.IsPeriodic) nurbsBlocks.Add("  PERIODIC_U = 1");
                nurbsBlocks.AddRange(new List<string> { "!===================================================================", "CTRL_PTS_DEF  " + ID });
                // additionalDofs is indexed like the control points. When present, each point also
                // gets ROT with its value.
                for (int ii = 0; ii < crvNurbs.Points.Count(); ii++)
                {
                    counterPARPoints = counterPARPoints + 1;
                    ControlPoint cp = crvNurbs.Points[ii];
                    if (crvData.myElementDataCurve.additionalDofs != null)
                        nurbsBlocks.Add("  CTRLPT  " + counterPARPoints + "  " + cp.Location.X + "  " + cp.Location.Y + "  " + cp.Location.Z + "  " + cp.Weight + "  ROT = " + crvData.myElementDataCurve.additionalDofs[ii]);
                    else
                        nurbsBlocks.Add("  CTRLPT  " + counterPARPoints + "  " + cp.Location.X + "  " + cp.Location.Y + "  " + cp.Location.Z + "  " + cp.Weight);
                }
            }
            return new List<List<string>> { nurbsBlocks, elements, brepElements, properties, propertiesBrep, new List<string> { memProps }, loadsBCs };
        }

        /// <summary>
        /// Writes a point that slides on, or couples, two curves. It finds among activeElements the
        /// curves overlapping Crv1 and Crv2, stores their element IDs, and then asks the point's
        /// user data for the entries. Points with neither sliding nor coupling return empty lists
        /// right away.
        /// </summary>
        private List<List<string>> getCaratElements(Point obj, List<GeometryBase> activeElements, ref int brepElID, ref int abs_loc_res, ref int counterPARPoints)
        {
            List<string> elements = new List<string>();
            List<string> brepElements = new List<string>();
            List<string> properties = new List<string>();
            List<string> propertiesBrep = new List<string>();
            List<string> loadsBCs = new List<string>();
            List<string> nurbsBlocks = new List<string>();

            UserDataPoint crvData = obj.UserData.Find(typeof(UserDataPoint)) as UserDataPoint;
            if (crvData != null)
            {
                int ID = crvData.ID;

                if(crvData.sliding != null)
                {
                    List<List<string>> caratPointsliding = crvData.getCaratProperties(ID);
                    elements.AddRange(caratPointsliding[0]);
                }

                bool placed_1 = false;
                bool placed_2 = false;
                double check_tol = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
                // A CouplingTolerance of -1 means the document tolerance is used.
                if (TeDaSharpPlugIn.Instance.CouplingTolerance != -1)
                    check_tol = TeDaSharpPlugIn.Instance.CouplingTolerance;

                Curve CrvP1 = null;
                Curve CrvP2 = null;
                bool sliding_bool = false;
                bool coupling_bool=false;
                if (crvData.sliding != null)
                {
                    CrvP1 = crvData.sliding.Crv1;
                    CrvP2 = crvData.sliding.Crv2;
                    sliding_bool = true;
                }
                else if (crvData.coupling != null)
                {
                    CrvP1 = (crvData.coupling as BRepElementVertexCouplingCrvCrv).Crv1;
                    CrvP2 = (crvData.coupling as BRepElementVertexCouplingCrvCrv).Crv2;
                    (crvData.coupling as BRepElementVertexCouplingCrvCrv).couplingIDs = new int[] { -1, -1 };
                    coupling_bool = true;
                } else
                {
                    return new List<List<string>> { nurbsBlocks, elements, brepElements, properties, propertiesBrep, loadsBCs };
                }
                // A curve that overlaps Crv1 over more than the tolerance fills the first slot,
                // and placedNow then skips the second test for that curve, so one curve cannot
                // fill both slots. The loop stops once both slots are filled.
                foreach (GeometryBase CrvControlCoup in activeElements)
                {
                    if (placed_1 == false)
                    {
                        bool placedNow = false;
                        Rhino.Geometry.Intersect.CurveIntersections CCX = Rhino.Geometry.Intersect.Intersection.CurveCurve(CrvControlCoup as Curve, CrvP1, check_tol * 10, check_tol * 10);
                        if (CCX.Count > 0)
                        {
                            for (int iii = 0; iii < CCX.Count; iii++)
                            {
                                // Only overlaps count, not crossing points. The intersection
                                // itself uses ten times the tolerance.
                                if (CCX[iii].IsOverlap && CCX[iii].OverlapA.Length > check_tol)
                                {
                                    UserDataCurve couldsure = (CrvControlCoup as Curve).UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
                                    if (sliding_bool)
                                        crvData.sliding.De1ID = couldsure.myElementDataCurve.ID;
                                    else if (coupling_bool)
                                        (crvData.coupling as BRepElementVertexCouplingCrvCrv).couplingIDs[0] = couldsure.myElementDataCurve.ID;
                                    placed_1 = true;
                                    placedNow = true;
                                }
                            }
                        }
                        if (placedNow)
                            continue;
                    }
                    if (placed_2 == false)
                    {
                        Rhino.Geometry.Intersect.CurveIntersections CCX2 = Rhino.Geometry.Intersect.Intersection.CurveCurve(CrvControlCoup as Curve, CrvP2, check_tol * 10, check_tol * 10);
                        if (CCX2.Count > 0)
                        {
                            for (int iiii = 0; iiii < CCX2.Count; iiii++)
                            {
                                if (CCX2[iiii].IsOverlap && CCX2[iiii].OverlapA.Length > check_tol)
                                {
                                    UserDataCurve couldsure2 = (CrvControlCoup as Curve).UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
                                    if (sliding_bool)
                                        crvData.sliding.De2ID = couldsure2.myElementDataCurve.ID;
                                    else if (coupling_bool)
                                        (crvData.coupling as BRepElementVertexCouplingCrvCrv).couplingIDs[1] = couldsure2.myElementDataCurve.ID;
                                    placed_2 = true;
                                }
                            }
                        }
                    }
                    if (placed_2 && placed_1)
                    {
                        break;
                    }
                }
                // The default three empty lists let the coupling branch fill only the first one.
                List<List<string>> caratPointscoupling = new List<List<string>> { new List<string>(), new List<string>(), new List<string>() };
                if (sliding_bool)
                {
                    caratPointscoupling = crvData.getCaratPropertiesSliding(ref brepElID, ID, ref abs_loc_res);
                }
                else if (coupling_bool)
                {
                    caratPointscoupling[0] = crvData.getCaratPropertiesCoupling(brepElID)[0];
                    brepElID = brepElID + 1;
                }
                brepElements.AddRange(caratPointscoupling[0]);
                propertiesBrep.AddRange(caratPointscoupling[1]);
                loadsBCs.AddRange(caratPointscoupling[2]);

                if (sliding_bool)
                {
                    // A sliding point is written as a NURBS_0D patch with one control point of
                    // weight 1 at its location, numbered from the shared control-point counter.
                    counterPARPoints = counterPARPoints + 1;
                    nurbsBlocks.Add("!###################################################################");
                    nurbsBlocks.Add("!####                  NURBS-BLOCK-PARAMETER                    ####");
                    nurbsBlocks.Add("!###################################################################");
                    nurbsBlocks.Add("NURBS_PATCH  " + ID + " : NURBS_0D");
                    nurbsBlocks.Add("  CTRL_PTS = CTRL_PTS_DEF  " + ID);
                    nurbsBlocks.Add("  NCTRL =  0");
                    nurbsBlocks.Add("!===================================================================");
                    nurbsBlocks.Add("CTRL_PTS_DEF  " + ID);
                    nurbsBlocks.Add("  CTRLPT  " + counterPARPoints + "  " + obj.Location.X + "  " + obj.Location.Y + "  " + obj.Location.Z + "  1");
                }
            }

            return new List<List<string>> { nurbsBlocks, elements, brepElements, properties, propertiesBrep, loadsBCs };
        }

        /// <summary>
        /// Couples the faces of one brep along shared edges. For an edge with n trims, the first
        /// trim is paired with each of the others, giving n - 1 DE-BREP-EL lines and n - 1 relation
        /// lines. Returns null as soon as a face lacks UserDataSurface.
        /// </summary>
        public List<List<String>> getCouplingEdges(Brep BRepObject, int BRepIndex, ref int BrepEl_ID)
        {
            List<string> Coupling_List = new List<String>();
            List<String> Relations_List = new List<String>();

            foreach (BrepEdge edge in BRepObject.Edges)
            {
                if (edge.TrimCount > 1)
                {
                    for (int i = 1; i < edge.TrimCount; i++)
                    {
                        //get BrepTrims
                        BrepTrim BRepTrimLoop1 = BRepObject.Trims[edge.TrimIndices()[0]];
                        BrepTrim BRepTrimLoop2 = BRepObject.Trims[edge.TrimIndices()[i]];

                        int loop1_BrepSrfN = BRepTrimLoop1.Face.SurfaceIndex;
                        UserDataSurface udata1 = BRepTrimLoop1.Brep.Surfaces[loop1_BrepSrfN].UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                        //a face without user data would otherwise cause a null reference
                        if (udata1 == null) return null;
                        int ID_1 = udata1.myElementDataSurface.ID;
                        Type type = udata1.myElementDataSurface.element != null ? udata1.myElementDataSurface.element.GetType() : null;
                        int ID_loop1 = udata1.myElementDataSurface.ID;
                        int PartID_loop1 = udata1.myElementDataSurface.PartID;

                        int loop2_BrepSrfN = BRepTrimLoop2.Face.SurfaceIndex;
                        UserDataSurface udata2 = BRepTrimLoop2.Brep.Surfaces[loop2_BrepSrfN].UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                        //a face without user data would otherwise cause a null reference
                        if (udata2 == null) return null;
                        Type type2 = udata2.myElementDataSurface.element != null ? udata2.myElementDataSurface.element.GetType() : null;
                        int ID_loop2 = udata2.myElementDataSurface.ID;

                        //Edge Coupling
                        //get TrimIndex
                        int loop1_Index = BRepTrimLoop1.ComponentIndex().Index;
                        int loop2_Index = BRepTrimLoop2.ComponentIndex().Index;
                        int coupl_ID = 0;
                        //check if Shell-Element
                        if (type == typeof(ElementSurfaceShell) && type2 == typeof(ElementSurfaceShell))
                        {
                            ElementSurfaceShell shell1 = udata1.myElementDataSurface.element as ElementSurfaceShell;
                            ElementSurfaceShell shell2 = udata2.myElementDataSurface.element as ElementSurfaceShell;
                            if (shell1.mHingeCoupling || shell2.mHingeCoupling)
                            {
                                BRepElementEdgeCoupling coupl_1 = new BRepElementEdgeCoupling();
                                coupl_ID = coupl_1.propertyID;
                                Relations_List.Add(coupl_1.getCaratRefinement(BrepEl_ID));
                            }
                            else
                            {
                                
                                BRepElementEdgeCouplingRotation coupl_1 = new BRepElementEdgeCouplingRotation();
                                coupl_ID = coupl_1.propertyID;
                                Relations_List.Add(coupl_1.getCaratRefinement(BrepEl_ID));
                            }
                        }
                        else
                        {
                            BRepElementEdgeCoupling coupl_1 = new BRepElementEdgeCoupling();
                            coupl_ID = coupl_1.propertyID;
                            Relations_List.Add(coupl_1.getCaratRefinement(BrepEl_ID));
                        }
                        double tol = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
                        if (TeDaSharpPlugIn.Instance.CouplingTolerance != -1)
                            tol = TeDaSharpPlugIn.Instance.CouplingTolerance;

                        NurbsCurve loop1_NC = BRepObject.Trims[edge.TrimIndices()[0]].ToNurbsCurve();
                        NurbsCurve loop2_NC = BRepObject.Trims[edge.TrimIndices()[i]].ToNurbsCurve();
                        double[] crdom1 = new double[2];
                        double[] crdom2 = new double[2];
                        // A reversed trim has its domain written from end to start, so knots
                        // running from 0 to 2 become [2 0].
                        if (!BRepTrimLoop1.IsReversed())
                        {
                            crdom1 = new double[2] { Convert.ToDouble(loop1_NC.Knots.First()), Convert.ToDouble(loop1_NC.Knots.Last()) }; }
                        else { crdom1 = new double[2] { Convert.ToDouble(loop1_NC.Knots.Last()), Convert.ToDouble(loop1_NC.Knots.First()) }; }
                        if (!BRepTrimLoop2.IsReversed())
                        {
                            crdom2 = new double[2] { Convert.ToDouble(loop2_NC.Knots.First()), Convert.ToDouble(loop2_NC.Knots.Last()) };
                        }
                        else { crdom2 = new double[2] { Convert.ToDouble(loop2_NC.Knots.Last()), Convert.ToDouble(loop2_NC.Knots.First()) }; }

                        // Patch IDs use IdShiftTrimmingCurves * face ID + trim index + 1, the same
                        // formula as the trimming loops in getCaratElements, so they name
                        // parameter patches written there. TOL is ten times the coupling
                        // tolerance.
                        Coupling_List.Add("  DE-BREP-EL   " + BrepEl_ID + "   " + PartID_loop1 + "   " + coupl_ID + "   PATCH_PAR  " + ((ID_loop1 * IdShiftTrimmingCurves) + (loop1_Index + 1)) + "  OF   DE-EL  " + ID_1 + " PATCH_PAR  " + ((ID_loop2 * IdShiftTrimmingCurves) + (loop2_Index + 1)) + "  OF   DE-EL " + ID_loop2 + " TOL=" + (tol * 10) + " [" + crdom1[0] + " " + crdom1[1] + "][" + crdom2[0] + " " + crdom2[1] + "] !|Multi-Face-Brep Internal Coupling");
                        BrepEl_ID++;

                    }
                }
            }
            return new List<List<String>> { Coupling_List, Relations_List };
        }

        /// <summary>
        /// Builds a start-to-end coupling of a closed curve with itself. Beams get a vertex
        /// coupling with both flags true, and cables get one with the second flag false. The curve
        /// must carry user data whose element is a beam or a cable.
        /// </summary>
        private List<List<string>> getPrecomputationElementsCurve(Curve obj, int BRepIndex, int coupleID, int BrepEl_Id)
        {
            //idea: get contained elements with this assumption: only beam elements have connecting elements at end

            List<string> elements = new List<string>(); //Precomp element
            List<string> relation = new List<string>(); //Koppel element

            Type type1 = (obj.UserData.Find(typeof(UserDataCurve)) as UserDataCurve).myElementDataCurve.element.GetType();
            BRepElementVertexCoupling coupling = null;
            if (type1 == typeof(ElementCurveBeam))
                coupling = new BRepElementVertexCoupling(0.0, 0.0, true, true, null);
            if (type1 == typeof(ElementCurveCable))
                coupling = new BRepElementVertexCoupling(0.0, 0.0, true, false, null);

            double tol = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            if (TeDaSharpPlugIn.Instance.CouplingTolerance != -1)
                tol = TeDaSharpPlugIn.Instance.CouplingTolerance;
            // tol is multiplied by ten here and again inside the written line, so TOL is 100 times
            // the base value; for example, 0.001 is written as 0.1.
            tol = tol * 10;

            relation.Add("  DE-BREP-EL   " + BrepEl_Id + " " + coupleID + " " + coupling.propertyID + " DE-EL " + BRepIndex + " DE-EL " + BRepIndex + " TOL=" + (tol * 10) + " [" + obj.Domain.T0 + "][" + obj.Domain.T1 + "]  !ClosedCurve Coupling Start|End");
            return new List<List<string>> { elements, relation };
        }

        /// <summary>
        /// Writes only the header of a 1D parameter patch, with knots extended as elsewhere.
        /// Callers add the CTRLPT_PAR_ID lines and the coordinates.
        /// </summary>
        public List<string> AddPatchParNurbsBlock(NurbsCurve CrvPara, int id)
        {
            List<string> breplist = new List<string>();
            string knots_pdeg = CrvPara.Knots[0] + ", ";
            if(CrvPara.IsPeriodic == true)
            {
                knots_pdeg = CrvPara.Knots[0] - (CrvPara.Knots[1] - CrvPara.Knots[0]) + ", ";
            }
            for (int i_greville = 0; i_greville < CrvPara.Knots.Count(); i_greville++)
                    {
                        knots_pdeg += CrvPara.Knots[i_greville] + ", ";
                    }
            if (CrvPara.IsPeriodic == true) knots_pdeg += (CrvPara.Knots[CrvPara.Knots.Count() - 1] + (CrvPara.Knots[CrvPara.Knots.Count() - 1] - CrvPara.Knots[CrvPara.Knots.Count() - 2]));
            else knots_pdeg += (CrvPara.Knots[CrvPara.Knots.Count() - 1]);
            breplist.AddRange(new List<string> { "!###################################################################", "!####                  NURBS-BLOCK-PARAMETER                    ####", "!###################################################################" });
            breplist.AddRange(new List<string> { "NURBS_PATCH_PAR  " + id + " : NURBS_1D", "  CTRL_PTS = CTRL_PTS_PAR  " + id, "  NCTRL =  " + (CrvPara.Points.Count() - 1), "  PDEG  =  " + CrvPara.Degree, "  UKNOT =  " + knots_pdeg });
            if (CrvPara.IsPeriodic == true) breplist.Add("  PERIODIC_U = 1");
            breplist.AddRange(new List<string> { "!===================================================================", "CTRL_PTS_PAR  " + id });
            return breplist;
        }

        /// <summary>
        /// Writes a trimming block with one outer loop (type 0) listing the given patch IDs.
        /// Example: IDs {12} and id 500 give " B_REP_LOOP   500  0  12  TRUE".
        /// </summary>
        public List<string> AddBrepLoopNurbsBlock(List<int> CrvPara_ids, int id)
        {
            List<string> breplist = new List<string>();
            string patch_pars = " B_REP_LOOP   " + id + "  0  ";
            for (int ii = 0; ii < CrvPara_ids.Count(); ii++)
            {
                patch_pars = patch_pars + CrvPara_ids[ii]  + "  TRUE";
            }
            breplist.AddRange(new List<string> { "!###################################################################", "!####                        TRIMMING                           ####", "!###################################################################" });
            breplist.Add("B_REP " + id);
            breplist.Add(patch_pars);

            return breplist;
        }

        /// <summary>
        /// Writes a 2D NURBS patch with both knot vectors extended as for curves, a TRIMMING
        /// reference to the B_REP with the same ID, and the control points numbered from the shared
        /// counter. With IsFlipped the v direction is mirrored: the v knots are negated and
        /// reversed, and rows are written from last to first. Example: v knots {1, 2} of degree 1
        /// become -2, -2, -1, -1.
        /// </summary>
        public List<String> writeCaratNurbsPatch2d(int PatchId, NurbsSurface Srf, bool IsFlipped, ref int counterPARPoints)
        {
            List<String> inputFileStrings = new List<String>();
            if (!IsFlipped)
            {
                string knots_pdeg = Srf.KnotsU[0] + ", ";
                if (Srf.IsPeriodic(0) == true) knots_pdeg = (Srf.KnotsU[0] - (Srf.KnotsU[1] - Srf.KnotsU[0])) + ", ";
                for (int i = 0; i < Srf.KnotsU.Count(); i++)
                {
                    knots_pdeg += Srf.KnotsU[i] + ", ";
                }
                if (Srf.IsPeriodic(0) == true) knots_pdeg += (Srf.KnotsU[Srf.KnotsU.Count() - 1] + (Srf.KnotsU[Srf.KnotsU.Count() - 1] - Srf.KnotsU[Srf.KnotsU.Count() - 2]));
                else knots_pdeg += Srf.KnotsU[Srf.KnotsU.Count() - 1];
                string knots_qdeg = Srf.KnotsV[0] + ", ";
                if (Srf.IsPeriodic(1) == true) knots_qdeg = Srf.KnotsV[0] - (Srf.KnotsV[1] - Srf.KnotsV[0]) + ", ";
                for (int i = 0; i < Srf.KnotsV.Count(); i++)
                {
                    knots_qdeg += Srf.KnotsV[i] + ", ";
                }
                if (Srf.IsPeriodic(1) == true) knots_qdeg += (Srf.KnotsV[Srf.KnotsV.Count() - 1] + (Srf.KnotsV[Srf.KnotsV.Count() - 1] - Srf.KnotsV[Srf.KnotsV.Count() - 2]));
                else knots_qdeg += Srf.KnotsV[Srf.KnotsV.Count() - 1];

                inputFileStrings.AddRange(new List<String> { "!###################################################################", "!####                        NURBS-BLOCK                        ####", "!###################################################################" });
                inputFileStrings.AddRange(new List<string> { "NURBS_PATCH  " + PatchId + " : NURBS_2D", "  CTRL_PTS = CTRL_PTS_DEF  " + PatchId, "  NCTRL =  " + (Srf.Points.CountU - 1), "  MCTRL =  " + (Srf.Points.CountV - 1), "  PDEG  =  " + Srf.Degree(0), "  QDEG  =  " + Srf.Degree(1), "  UKNOT =  " + knots_pdeg, "  VKNOT =  " + knots_qdeg });
                if (Srf.IsPeriodic(0) == true) inputFileStrings.Add("  PERIODIC_U = 1");
                if (Srf.IsPeriodic(1) == true) inputFileStrings.Add("  PERIODIC_V = 1");
                inputFileStrings.AddRange(new List<string> { "  TRIMMING = B_REP " + PatchId, "!===================================================================", "CTRL_PTS_DEF  " + PatchId });
                // v rows form the outer loop and u the inner one, so point (i, j) gets the
                // counter's start value plus j * CountU + i + 1.
                for (int j = 0; j < Srf.Points.CountV; j++)
                {
                    for (int i = 0; i < Srf.Points.CountU; i++)
                    {
                        counterPARPoints++;
                        ControlPoint cp = Srf.Points.GetControlPoint(i, j);
                        inputFileStrings.Add("  CTRLPT  " + counterPARPoints + "  " + cp.Location.X + "  " + cp.Location.Y + "  " + cp.Location.Z + "  " + cp.Weight);
                    }
                }

            }
            else
            {
                string knots_pdeg = Srf.KnotsU[0] + ", ";
                if (Srf.IsPeriodic(0) == true) knots_pdeg = (Srf.KnotsU[0] - (Srf.KnotsU[1] - Srf.KnotsU[0])) + ", ";
                for (int i = 0; i < Srf.KnotsU.Count(); i++)
                {
                    knots_pdeg += Srf.KnotsU[i] + ", ";
                }
                if (Srf.IsPeriodic(0) == true) knots_pdeg += (Srf.KnotsU[Srf.KnotsU.Count() - 1] + (Srf.KnotsU[Srf.KnotsU.Count() - 1] - Srf.KnotsU[Srf.KnotsU.Count() - 2]));
                else knots_pdeg += Srf.KnotsU[Srf.KnotsU.Count() - 1];
                string knots_qdeg = -Srf.KnotsV[Srf.KnotsV.Count() - 1] + ", ";
                if (Srf.IsPeriodic(1) == true) knots_qdeg = -Srf.KnotsV[Srf.KnotsV.Count() - 1] - (Srf.KnotsV[Srf.KnotsV.Count() - 1] - Srf.KnotsV[Srf.KnotsV.Count() - 2]) + ", ";
                for (int i = Srf.KnotsV.Count() - 1; i >= 0; i--)
                {
                    knots_qdeg += -Srf.KnotsV[i] + ", ";
                }
                if (Srf.IsPeriodic(1) == true) knots_qdeg += (-Srf.KnotsV[0] + (Srf.KnotsV[1] - Srf.KnotsV[0]));
                else knots_qdeg += -Srf.KnotsV[0];

                inputFileStrings.AddRange(new List<String> { "!###################################################################", "!####                        NURBS-BLOCK                        ####", "!###################################################################" });
                inputFileStrings.AddRange(new List<string> { "NURBS_PATCH  " + PatchId + " : NURBS_2D", "  CTRL_PTS = CTRL_PTS_DEF  " + PatchId, "  NCTRL =  " + (Srf.Points.CountU - 1), "  MCTRL =  " + (Srf.Points.CountV - 1), "  PDEG  =  " + Srf.Degree(0), "  QDEG  =  " + Srf.Degree(1), "  UKNOT =  " + knots_pdeg, "  VKNOT =  " + knots_qdeg });
                if (Srf.IsPeriodic(0) == true) inputFileStrings.Add("  PERIODIC_U = 1");
                if (Srf.IsPeriodic(1) == true) inputFileStrings.Add("  PERIODIC_V = 1");
                inputFileStrings.AddRange(new List<string> { "  TRIMMING = B_REP " + PatchId, "!===================================================================", "CTRL_PTS_DEF  " + PatchId });
                for (int j = Srf.Points.CountV - 1; j >= 0; j--)
                {
                    for (int i = 0; i < Srf.Points.CountU; i++)
                    {
                        counterPARPoints++;
                        ControlPoint cp = Srf.Points.GetControlPoint(i, j);
                        inputFileStrings.Add("  CTRLPT  " + counterPARPoints + "  " + cp.Location.X + "  " + cp.Location.Y + "  " + cp.Location.Z + "  " + cp.Weight);
                    }
                }
            }
            return inputFileStrings;
        }
    }
}
