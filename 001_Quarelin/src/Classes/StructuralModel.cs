/*
 * Holds one structural model: its name, input text, structural elements, analysis output and a set
 * of status flags. Most methods loop over StructElements and forward the call to each element.
 * Some collect the results from each face's dictionaries for 2D elements, and from the element's
 * own dictionaries otherwise. ApplyDeformedShape builds deformed copies of the elements for one
 * load case. The RemoveGP methods prune Gauss points that lack results, that lack displacement or
 * force results in load case 0, or that share a location. ToString reports element and Gauss point
 * counts, and it reports an unsolved model when any Gauss point dictionary is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TeDaSharp.Analyses;
using Quarelin.Postprocessing;
using Rhino.Geometry;
using TeDaSharp.Refinement;
using Grasshopper;


namespace Quarelin.StructuralElements
{
    public class StructuralModel
    {

        /// <summary>
        /// Leaves every field at its default: the lists are null, the flags are false and
        /// LastLoadCaseWResults is 0 rather than -1. Any method that loops over StructElements
        /// throws until a list is assigned.
        /// </summary>
        public StructuralModel()
        {
        }

        /// <summary>
        /// Constructor for the structural model
        /// </summary>
        /// <param name="Name">Name of the structural model</param>
        /// <param name="InputText">Input text that was given into the Model Generator</param>
        /// <param name="StructElements">List of structural elements, such as: StructuralElement1D (Beam, Cable), 2D (Shell, Membrane)</param>
        /// <param name="Output">Model output (GoS, SL, RS, AS)</param>
        /// <param name="AnalysisType">Type of analysis that is selected in the analysis component</param>
        /// <param name="isCarat">false = Kratos; true= carat</param>
        public StructuralModel(string Name, List<string> InputText, List<StructuralElement> StructElements, Output Output, string AnalysisType, bool isCarat)
        {
            this.Name = Name;
            this.InputText = InputText;
            this.StructElements = StructElements;
            this.Output = Output;
            this.IsSolved = false;
            this.IsDeformed = false;
            this.ResultsLoaded = false;
            this.isUpdated = false;
            this.DefGeoChanged = false;
            // -1 marks that no load case has results yet, since load case indices start at 0, as
            // the fixed index in RemoveGPwithOnlyStressOrDispResults shows.
            this.LastLoadCaseWResults = -1;
            this.AnalysisType = AnalysisType;
            this.mIsCarat = isCarat;
            // The two solver flags start as opposites, but their setters are independent, so later
            // code can set both flags or neither.
            this.mIsKratos = !isCarat;
        }


        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }
        public List<string> InputText
        {
            get { return mInputText; }
            set { mInputText = value; }
        }
        /// <summary>
        /// List of structural elements, such as: SE1DBeam, SE1DCable, SE2DShell, SE2DMembrane
        /// </summary>
        public List<StructuralElement> StructElements
        {
            get { return mStructElements; }
            set { mStructElements = value; }
        }
        public Output Output
        {
            get { return mOutput; }
            set { mOutput = value; }
        }
        public string Path
        {
            get { return mPath; }
            set { mPath = value; }
        }
        /// <summary>
        /// calculation of this model already done
        /// </summary>
        public bool IsSolved
        {
            get { return mIsSolved; }
            set { mIsSolved = value; }
        }
        /// <summary>
        /// skaled deformed model produced
        /// </summary>
        public bool IsDeformed
        {
            get { return mIsDeformed; }
            set { mIsDeformed = value; }
        }
        public bool ResultsLoaded
        {
            get { return mResultsLoaded; }
            set { mResultsLoaded = value; }
        }
        /// <summary>
        /// tells user that model is not up to date anymore and new calculation has to be completed
        /// </summary>
        public bool isUpdated
        {
            get { return mIsUpdated; }
            set { mIsUpdated = value; }
        }
        /// <summary>
        /// geometry of the structural elements has been changed
        /// </summary>
        public bool DefGeoChanged
        {
            get { return mDefGeoChanged; }
            set { mDefGeoChanged = value; }
        }
        /// <summary>
        /// Geometry of the deformed StructElements
        /// </summary>
        public List<GeometryBase> DefGeometry
        {
            get { return mDefGeometry; }
            set { mDefGeometry = value; }
        }
        /// <summary>
        /// Last recieved Results of the Analysis, contains index of the last loadcase of which results are present
        /// </summary>
        public int LastLoadCaseWResults
        {
            get { return mLastLoadCaseWResults; }
            set { mLastLoadCaseWResults = value; }
        }
        /// <summary>
        /// Type of analysis, safes the info whether the model was generated and solved by a CuttingpatternAnalysis Analysisrun, to print dx1 and md in ToString()
        /// </summary>
        public string AnalysisType
        {
            get { return mAnalysisType; }
            set { mAnalysisType = value; }
        }
        public bool mIsCarat
        {
            get { return mIsCaratSolver; }
            set { mIsCaratSolver = value; }
        }
        public bool mIsKratos
        {
            get { return mIsKratosSolver; }
            set { mIsKratosSolver = value; }
        }




        private string mName; //name of the structural model
        private List<string> mInputText; //string input the user provided
        private List<StructuralElement> mStructElements; //list of structural elements, such as beam, membran, shell and cable
        /// <summary>
        /// Same type as the Output property; the full name only avoids relying on the using
        /// directive.
        /// </summary>
        private TeDaSharp.Analyses.Output mOutput;

        private string mPath; //path to the structural model

        private bool mIsSolved; //calculation of this model already done
        private bool mIsDeformed; //skaled deformed model already produced
        private bool mResultsLoaded;
        private bool mIsUpdated; //tells user that the model is not up to date anymore and a new calculation has to be started
        private bool mDefGeoChanged; // geomtry of the structural elements has been changed

        private List<GeometryBase> mDefGeometry; //geometry of the deformed StructElements

        private int mLastLoadCaseWResults;  //last recieved Results of the Analysis, contains index of the last loadcase of which results are present


        private string mAnalysisType; //Type of analysis, safes the info whether the model was generated and solved by a CuttingpatternAnalysis Analysisrun, to print dx1 and md in ToString()

        //flags to identify solver
        private bool mIsCaratSolver;
        private bool mIsKratosSolver;



        /// <summary>
        /// Duplicates this structural model and all included structural elements
        /// </summary>
        public StructuralModel Duplicate()
        {
            // The constructor resets every status flag, so the flags are copied one by one
            // afterwards. The element list, input text and output are passed as the same
            // references, so an element changed through one model is changed in both. The Kratos
            // flag is rebuilt as the opposite of the Carat flag.
            StructuralModel SModel_duplicate = new StructuralModel(Name, InputText, StructElements, Output, AnalysisType, mIsCarat);
            SModel_duplicate.Path = Path;
            SModel_duplicate.IsSolved = IsSolved;
            SModel_duplicate.IsDeformed = IsDeformed;
            SModel_duplicate.ResultsLoaded = ResultsLoaded;
            SModel_duplicate.isUpdated = isUpdated;
            SModel_duplicate.DefGeoChanged = DefGeoChanged;
            SModel_duplicate.LastLoadCaseWResults = LastLoadCaseWResults;

            // When this model has no deformed geometry, the copy's DefGeometry stays null as well.
            // When it has one, both models share the same list.
            if (DefGeometry != null)
            {
                SModel_duplicate.DefGeometry = DefGeometry;
            }

            return SModel_duplicate;
        }


        /// <summary>
        /// gets ids from user data for all structural elements and assigns it to id_parsed
        /// </summary>
        public void getIDsfromUserData()
        {
            // Each element reads its own ID; the order of StructElements is the order of the
            // calls.
            foreach (StructuralElement se in StructElements)
            {
                se.getIDfromUserData();
            }
        }

        /// <summary>
        /// refines Geometry knot vector according to distance of knots
        /// </summary>
        public void RefineGeometry(double tolerance, int option)
        {
            // Tolerance and option go unchanged to every element, so all elements are refined with
            // the same settings.
            foreach (StructuralElement se in this.StructElements)
            {
                se.RefineGeometry(tolerance, option);
            }
        }

        /// <summary>
        /// returns the control points of the Structural Model
        /// </summary>
        public List<CP> getCPList(ref int CPid)
        {
            // Each element first builds its control points, getting CPid by reference so it can
            // update the value and the next element continues from it. The points are then read
            // back: 2D elements keep them per face, other elements keep them on the element.
            List<CP> CPlist = new List<CP>();
            foreach (StructuralElement se in this.StructElements)
            {

                se.getCPlistOfElement(ref CPid);

                if (se is StructuralElement2D)
                {
                    foreach (StructuralElement2DFace face in ((StructuralElement2D)se).FaceElementList)
                    {
                        foreach (int key in face.CPs.Keys)
                        {
                            // Unlike getCPListFromGeoRhino, this loop has no null check, so each
                            // face's CPs, or the element's CPs, must already exist. Points are
                            // appended in the dictionaries' enumeration order.
                            CPlist.Add(face.CPs[key]);
                        }

                    }
                }
                else
                {
                    foreach (int key in se.CPs.Keys)
                    {
                        CPlist.Add(se.CPs[key]);
                    }
                }

            }
            return CPlist;
        }

        public List<CP> getCPListFromGeoRhino(ref Dictionary<int, List<int>> CPid)
        {
            List<CP> CPlist = new List<CP>();

            foreach (StructuralElement se in this.StructElements)
            {
                // The value is 0 for every analysis type except the exact string
                // "AnalysisCuttingPatternVaReS", which gives 1000. The value goes to every element
                // of the model.
                int areaOfsechet = 0;
                if (this.AnalysisType == "AnalysisCuttingPatternVaReS")
                {
                    areaOfsechet = 1000;
                }
                // CPid is a map passed by reference; each element can add its entries, and
                // setCPPositionFromGeoRhino takes a map of the same type.
                se.getCPlistOfElementFromGeoRhino(ref CPid, areaOfsechet);

                if (se is StructuralElement2D)
                {
                    foreach (StructuralElement2DFace face in ((StructuralElement2D)se).FaceElementList)
                    {
                        // Faces or elements whose CPs are still null add nothing, so the returned
                        // list can be shorter than the element count suggests, or empty.
                        if (face.CPs != null)
                        {
                            foreach (int key in face.CPs.Keys)
                            {
                                CPlist.Add(face.CPs[key]);

                            }
                        }

                    }
                }
                else
                {
                    if (se.CPs != null)
                    {
                        foreach (int key in se.CPs.Keys)
                        {
                            CPlist.Add(se.CPs[key]);
                        }
                    }
                }

            }
            return CPlist;
        }

        /// <summary>
        /// Each element receives the same CPid map and node dictionary and sets its control point
        /// positions from them.
        /// </summary>
        public void setCPPositionFromGeoRhino(Dictionary<int, List<int>> CPid, Dictionary<int, Point3d> listNode_dict)
        {
            foreach (StructuralElement se in this.StructElements)
            {
                se.setCPPositionOfElementFromGeoRhino(CPid, listNode_dict);
            }
        }



        /// <summary>
        /// Generates a deformed Structural Element from a given loadcase and scale factor
        /// </summary>
        public void ApplyDeformedShape(int lc, double scaleFactor, double flyingNodeLimit, out List<GeometryBase> deformedGeo, out List<StructuralElement> deformedSE, out bool flyingNodeLimitReached)
        {
            // The outputs are set before the loop, so they are valid empty results when there are
            // no elements.
            deformedGeo = new List<GeometryBase>();
            deformedSE = new List<StructuralElement>();
            flyingNodeLimitReached = false;

            // Overwritten by every ApplyDeformation call; flyingNodeLimitReached keeps the result,
            // so it ends true if any element reports a flying node.
            bool flyingNodeInProcess = false;
            foreach (StructuralElement se in this.StructElements)
            {
                try
                {    List<GeometryBase> com_List;
                    List<double> cp;
                    se.ApplyDeformation(lc, scaleFactor, flyingNodeLimit, out com_List, out cp, out flyingNodeInProcess);
                    if (flyingNodeInProcess)
                    {
                        flyingNodeLimitReached = true;
                    }
                    deformedGeo.AddRange(com_List);

                    // One deformed element is made per returned geometry, so an element that
                    // yields three geometries adds three entries to deformedSE. Geometry from an
                    // element whose name matches none of the four strings still goes to
                    // deformedGeo but adds no element.
                    foreach (GeometryBase geoCom in com_List)
                    {
                        if (se.getName() == "StructuralElement1DBeam")
                        {
                            // Beam copy: it gets a fresh RefinementCurve, the extra values from cp
                            // as Additional_Dofs, the deformed geometry and the original's
                            // reference geometry. The AddUserData result is ignored for 1D
                            // elements.
                            deformedSE.Add(new StructuralElement1DBeam((StructuralElement1DBeam)se));
                            deformedSE[deformedSE.Count - 1].Refinement = new RefinementCurve();
                            deformedSE[deformedSE.Count - 1].Additional_Dofs = cp;
                            deformedSE[deformedSE.Count - 1].Geometry = geoCom;
                            deformedSE[deformedSE.Count - 1].Ref_Geometry = se.Ref_Geometry;
                            deformedSE[deformedSE.Count - 1].AddUserData();



                        }
                        else if (se.getName() == "StructuralElement1DCable")
                        {
                            deformedSE.Add(new StructuralElement1DCable((StructuralElement1DCable)se));
                            deformedSE[deformedSE.Count - 1].Refinement = new RefinementCurve();
                            deformedSE[deformedSE.Count - 1].Geometry = geoCom;
                            deformedSE[deformedSE.Count - 1].Ref_Geometry = se.Ref_Geometry;
                            deformedSE[deformedSE.Count - 1].AddUserData();
                        }
                        else if (se.getName() == "StructuralElement2DShell")
                        {
                            // The geometry is passed with "as Brep", so any non-Brep piece reaches
                            // the constructor as null. A false result from AddUserData aborts the
                            // whole method through the exception below.
                            deformedSE.Add(new StructuralElement2DShell((StructuralElement2DShell)se, geoCom as Brep, new RefinementSurface()));
                            deformedSE[deformedSE.Count - 1].Ref_Geometry = se.Ref_Geometry;
                            if (!deformedSE[deformedSE.Count - 1].AddUserData())
                            {
                                throw new Exception("Error when assigning UserData to Deformed Geometry");
                            }

                        }
                        else if (se.getName() == "StructuralElement2DMembrane")
                        {
                            deformedSE.Add(new StructuralElement2DMembrane((StructuralElement2DMembrane)se, geoCom as Brep, new RefinementSurface()));
                            deformedSE[deformedSE.Count - 1].Ref_Geometry = se.Ref_Geometry;
                            if (!deformedSE[deformedSE.Count - 1].AddUserData())
                            {
                                throw new Exception("Error when assigning UserData to Deformed Geometry");
                            }

                        }
                    }
                }
                catch (Exception e)
                {
                    // Any failure is rethrown as a plain Exception with the same message, losing
                    // the original type and stack trace. Elements after the failing one are not
                    // processed.
                    if (e.Message != null)
                    {
                        throw new Exception(e.Message);
                    }
                }

            }

        }




        /// <summary>
        /// deletes gausspoints where no results exists (flying nodes at e.g. notches left open to the cfd/fsi solver)
        /// </summary>
        public void RemoveGPwithoutResults()
        {
            // Support Gauss points are always kept, even without results; only non-support points
            // with null GP_Results are removed.
            foreach (StructuralElement se in this.StructElements)
            {
                if (se is StructuralElement2D)
                {
                    foreach (StructuralElement2DFace face in ((StructuralElement2D)se).FaceElementList)
                    {
                        if (face.GPts != null)
                        {
                            // Keys are collected first and removed afterwards, because removing
                            // from a dictionary while enumerating its Keys throws
                            // InvalidOperationException.
                            List<int> GPIds2Del = new List<int>();
                            foreach (int key in face.GPts.Keys)
                            {
                                GP gp_i = face.GPts[key];

                                if (!gp_i.isSupport)
                                {
                                    if (gp_i.GP_Results == null)
                                    {
                                        GPIds2Del.Add(key);
                                    }
                                }

                            }

                            foreach (int toDel in GPIds2Del)
                            {
                                face.GPts.Remove(toDel);
                            }
                        }
                    }
                }
                else
                {
                    // Every non-2D element is handled here, whatever its subtype.
                    if (se.GPts != null)
                    {

                        List<int> GPIds2Del = new List<int>();
                        foreach (int key in se.GPts.Keys)
                        {
                            GP gp_i = se.GPts[key];
                            if (!gp_i.isSupport)
                            {
                                if (gp_i.GP_Results == null)
                                {
                                    GPIds2Del.Add(key);
                                }
                            }

                        }

                        foreach (int toDel in GPIds2Del)
                        {
                            se.GPts.Remove(toDel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// deletes gausspoints where only displacement or stress exists (lost in CFD-FEM coupling)
        /// </summary>
        public void RemoveGPwithOnlyStressOrDispResults()
        {
            // Fixed at 0, so only the first load case decides which Gauss points survive.
            int lc_index = 0;
            foreach (StructuralElement se in this.StructElements)
            {
                if (se is StructuralElement2D)
                {
                    // Result names are wrapped in literal double quotes, for example "\"Gauss
                    // Point Displacement\"", to match how the results are keyed in getGPResult. 2D
                    // elements check the first principal normal force, 1D elements the normal
                    // force.
                    string dispResult = string.Format("\"{0}\"", "Gauss Point Displacement");
                    string stressResult = string.Format("\"{0}\"", "Principal normal force 1");

                    foreach (StructuralElement2DFace face in ((StructuralElement2D)se).FaceElementList)
                    {
                        if (face.GPts != null)
                        {
                            List<int> GPIds2Del = new List<int>();

                            foreach (int key in face.GPts.Keys)
                            {
                                GP gp_i = face.GPts[key];

                                if (!gp_i.isSupport)
                                {
                                    // A point is kept only if both lookups for load case 0 succeed
                                    // and return a first entry; any exception, such as a missing
                                    // result or an empty list, marks it for deletion. The values
                                    // read are not used further.
                                    try
                                    {
                                        double dispValue = gp_i.getGPResult(lc_index, dispResult, true)[0];
                                        double stressValue = gp_i.getGPResult(lc_index, stressResult, true)[0];

                                    }
                                    catch
                                    {
                                        GPIds2Del.Add(key);
                                    }

                                }

                            }

                            foreach (int toDel in GPIds2Del)
                            {
                                face.GPts.Remove(toDel);
                            }
                        }

                    }
                }
                else if (se is StructuralElement1D)
                {
                    string dispResult = string.Format("\"{0}\"", "Gauss Point Displacement");
                    string stressResult = string.Format("\"{0}\"", "Normal Force");


                    if (se.GPts != null)
                    {

                        List<int> GPIds2Del = new List<int>();

                        foreach (int key in se.GPts.Keys)
                        {

                            GP gp_i = se.GPts[key];

                            if (!gp_i.isSupport)
                            {
                                try
                                {
                                    double dispValue = gp_i.getGPResult(lc_index, dispResult, true)[0];
                                    double stressValue = gp_i.getGPResult(lc_index, stressResult, true)[0];
                                }
                                catch
                                {
                                    GPIds2Del.Add(key);
                                }
                            }
                        }

                        foreach (int toDel in GPIds2Del)
                        {
                            se.GPts.Remove(toDel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// deletes duplicate gausspoints with all results (top and down)
        /// </summary>
        public void RemoveGPwithSameLocation()
        {
            foreach (StructuralElement se in this.StructElements)
            {
                if (se is StructuralElement2D)
                {
                    List<StructuralElement2DFace> FaceElementList = ((StructuralElement2D)se).FaceElementList;
                    // mDuplicateGPsRemoved makes this run at most once per element, so repeated
                    // calls do nothing.
                    if (!se.mDuplicateGPsRemoved)
                    {
                        foreach (StructuralElement2DFace face in FaceElementList)
                        {

                            if (face.GPts != null)
                            {
                                // Points are grouped by U and V rounded to 14 decimals and joined
                                // as "u/v". For example, UV (0.25000000000000003, 0.5) and (0.25,
                                // 0.5) both give "0.25/0.5", and only the first in enumeration
                                // order survives, under its original key.
                                face.GPts = face.GPts
                                .GroupBy(d => string.Format("{0}/{1}", Math.Round(d.Value.UV[0], 14), Math.Round(d.Value.UV[1], 14)))
                                .Select(d => d.First())
                                .ToDictionary(d => d.Key, d => d.Value);
                            }
                        }
                        se.mDuplicateGPsRemoved = true;
                    }
                }
                else if (se is StructuralElement1D)
                {
                    if (!se.mDuplicateGPsRemoved)

                    {
                        if (se.GPts != null)
                        {
                            // 1D points are grouped by UV itself, without the rounding used for
                            // faces; whether two points match depends on how UV's type defines
                            // equality.
                            se.GPts = se.GPts
                            .GroupBy(d => d.Value.UV)
                            .Select(d => d.First())
                            .ToDictionary(d => d.Key, d => d.Value);
                        }
                        // The flag is set even when GPts was null, so Gauss points assigned later
                        // are not deduplicated by this method.
                        se.mDuplicateGPsRemoved = true;
                    }
                }
            }
        }


        public override string ToString()
        {
            string numberOfPaneels;

            try
            {
                // Sums the Gauss points of all faces and elements. For example, a shell with faces
                // of 4 and 6 points plus a beam with 3 gives 13. Any null GPts throws, and the
                // catch below reports the model as unsolved.
                int counter = 0;
                foreach (StructuralElement se in this.StructElements)
                {
                    if (se is StructuralElement2D)
                    {
                        foreach (StructuralElement2DFace face in ((StructuralElement2D)se).FaceElementList)
                        {
                            counter += face.GPts.Count;
                        }
                    }
                    else
                    {
                        counter += se.GPts.Count;
                    }
                }
                numberOfPaneels = counter.ToString();

            }
            catch (Exception)
            {
                numberOfPaneels = "0, Model not solved!";
            }


            StringBuilder toString = new StringBuilder();
            toString.AppendFormat("Model: {0}\n", this.Name);
            // This count is outside the try block, so a null StructElements list throws here
            // instead of being reported.
            toString.AppendFormat("Number of Elements: {0}\n", this.StructElements.Count);
            toString.AppendFormat("Number of GPs: {0}\n", numberOfPaneels);
            return toString.ToString();

        }

    }

}
