/*
 * Represents a one-dimensional structural element whose geometry is a Rhino curve. It refines that
 * curve into a NURBS curve, gives the refined curve's control points ids in the inherited CPs
 * dictionary, and builds a deformed copy of the curve from per-control-point results.
 * RefineGeometry has to run before either CP-listing method, because both cast RefinedGeometry and
 * throw when it is null. ApplyDeformation then reads CPs and uses each CP's Position[0] to find
 * its control point again in a copy of the refined curve.
 */
using Quarelin.Sections;
using Quarelin.Postprocessing;
using Rhino.Collections;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using TeDaSharp.Analyses;
using TeDaSharp.Refinement;
using TeDaSharp.UserData;
using Rhino;

namespace Quarelin.StructuralElements
{
    public class StructuralElement1D : StructuralElement
    {
        #region Fields
        private Section section;
        #endregion

        public Section Section { get => section; set => section = value; }

        #region Methods

        #region Override
        public override void addReferenceGeometry(GeometryBase Refgeo)
        {
            // The cast throws if Refgeo is not a Curve, so only curve geometry can be stored as
            // the reference.
            Ref_Geometry = (Curve)Refgeo;
        }

        public override void getIDfromUserData()
        {
            // Looks up the UserDataCurve attached to the element's curve. If it is missing, the
            // method throws instead of leaving ID unchanged.
            UserDataCurve ud = (this.Geometry as Curve).UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
            if (ud != null)
            {
                ID = ud.myElementDataCurve.ID;
            }
            else
            {
                throw new Exception("Failed when trying to retrieve ID from UserData: UserData does not exist!");
            }
        }

        /// <summary>
        /// Raises the degree first and inserts knots second, so the new knots go into the curve at
        /// its raised degree. Option 1 then sets every control point's z to 0 and keeps its weight.
        /// </summary>
        public override void RefineGeometry(double tolerance = 0, int option = 0)
        {
            NurbsCurve nc = (this.Geometry as Curve).ToNurbsCurve();
            RefinementCurve RC = Refinement as RefinementCurve;

            // In ep mode RC.PDeg is used as the target degree, not as an amount to add.
            IncreaseDegree_Curve(nc, RC.PDeg, DegreeIncreaser.ep);

            // A KnotInsertType of 1 inserts knots by approximate element size; any other value
            // subdivides the knot spans by RC.KnotSubDivU.
            if (RC.KnotInsertType == 1)
            {

                Input.KnotInsertionApproxEleSize_NurbsCurve(nc, RC.ApproxEleSizeU, true);
            }
            else
            {
                Input.KnotInsertionKnotSubDiv_NurbsCurve(nc, RC.KnotSubDivU);
            }

            if (option == 1)
            {
                for (int i = 0; i < nc.Points.Count; i++)
                {
                    ControlPoint pt = nc.Points[i];
                    nc.Points.SetPoint(i, pt.Location.X, pt.Location.Y, 0, pt.Weight);
                }
            }

            RefinedGeometry = nc;
        }

        #region DEGREE INCREASE
        /// <summary>
        /// Chooses how the degree argument is read: ep uses it as the new degree, and dp adds it to
        /// the current degree.
        /// </summary>
        public enum DegreeIncreaser
        {
            ep,
            dp
        };
        /// <summary>
        /// Example for a degree-2 curve with uDegree 3: ep asks for degree 3, and dp asks for
        /// degree 2 + 3 = 5. Other enum values leave the curve unchanged.
        /// </summary>
        public static void IncreaseDegree_Curve(NurbsCurve crv, int uDegree, DegreeIncreaser i = DegreeIncreaser.ep)
        {
            switch (i)
            {
                case DegreeIncreaser.ep:
                    crv.IncreaseDegree(uDegree);
                    break;
                case DegreeIncreaser.dp:


                    crv.IncreaseDegree(crv.Degree + uDegree);
                    break;
                default:
                    break;

            }
        }
        #endregion
        /// <summary>
        /// Numbers the control points one after another from CPid, and the counter advances once
        /// per point even when that id is already in CPs. The caller's counter therefore keeps
        /// running across elements: starting at 10 with 4 points gives ids 10–13 and leaves CPid at
        /// 14. Position {i, -1} records the index along the curve, with -1 filling the second
        /// parameter slot.
        /// </summary>
        public override void getCPlistOfElement(ref int CPid)
        {
            List<CP> CPlist = new List<CP>();
            NurbsCurve NC = (NurbsCurve)RefinedGeometry;
            if (NC == null)
            {
                throw new Exception("Patch" + ID + " does not have a Nurbs representations");
            }

            for (int i = 0; i < NC.Points.Count(); i++)
            {

                ControlPoint controlPoint = NC.Points[i];
                int[] pos = new int[] { i, -1 };
                CP cp = new CP(CPid, ID, controlPoint.Location, pos, controlPoint.Weight);
                if (CPs == null)
                {
                    CPs = new Dictionary<int, CP>();
                }

                if (!CPs.ContainsKey(CPid))
                {
                    CPs.Add(CPid, cp);
                }

                CPid++;
            }
        }

        /// <summary>
        /// Uses ids that were prepared per element, keyed by ID. Points are added only when the id
        /// list has exactly as many entries as the curve has control points; otherwise nothing is
        /// added. An id already in CPs keeps its existing entry.
        /// </summary>
        public override void getCPlistOfElementFromGeoRhino(ref Dictionary<int, List<int>> CPid, int face_shift)
        {
            List<CP> CPlist = new List<CP>();

            NurbsCurve NC = (NurbsCurve)RefinedGeometry;
            if (NC == null)
            {
                throw new Exception("Patch" + ID + " does not have a Nurbs representations");
            }

            if (CPid.ContainsKey(ID))
            {
                if (CPid[ID].Count == NC.Points.Count())
                {
                    for (int i = 0; i < NC.Points.Count(); i++)
                    {

                        ControlPoint controlPoint = NC.Points[i];
                        int[] pos = new int[] { i, -1 };
                        CP cp = new CP(CPid[ID][i], ID, controlPoint.Location, pos, controlPoint.Weight);
                        if (CPs == null)
                        {
                            CPs = new Dictionary<int, CP>();
                        }

                        if (!CPs.ContainsKey(CPid[ID][i]))
                        {
                            CPs.Add(CPid[ID][i], cp);
                        }


                    }
                }

            }

        }

        /// <summary>
        /// Returns the Gauss point locations in the dictionary's enumeration order.
        /// </summary>
        public override List<Point3d> getGPs()
        {
            List<Point3d> gps = new List<Point3d>();

            foreach (int key in GPts.Keys)
            {
                gps.Add(GPts[key].getLocation());
            }

            return gps;
        }

        public override string getName()
        {
            return "StructuralElement1D";
        }
        #endregion

        /// <summary>
        /// Works on a copy, so RefinedGeometry stays unchanged. For each CP the result is chosen in
        /// this order: Displacement, then Eigenvector, then Buckling mode. The first three values
        /// give the translation, and an optional fourth value, scaled, goes into addDofs.
        /// </summary>
        public override void ApplyDeformation(int lc, double scaleFactor, double flyingNodeLimit, out List<GeometryBase> defGeo,out List<double> addDofs, out bool flyingNodeLimitReached)
        {
            double maxVector = 10000000;
            
            flyingNodeLimitReached = false;
            NurbsCurve defCurve = new NurbsCurve((NurbsCurve)RefinedGeometry);
            
            bool addData = false;
            List<double> list_addData = new List<double>();
            
            foreach (int key in CPs.Keys)
            {

                CP cp = CPs[key];

                Vector3d translationVector;
                double em = 0;
                if (cp.CP_Results != null)
                {
                    ResultDictionary results;
                    if (!cp.CP_Results.TryGetValue(lc, out results))
                    {
                        throw new Exception(" LoadCase " + lc + " is not part of the DataBase!");

                    }
                    Result result;
                    // The dictionary keys include literal double quotes around the names.
                    if (!results.Results_ofLoadCase.TryGetValue("\"Displacement\"", out result))
                    {
                        if (!results.Results_ofLoadCase.TryGetValue("\"Eigenvector\"", out result))
                        {
                            if (!results.Results_ofLoadCase.TryGetValue("\"Buckling mode\"", out result))
                            {
                                throw new Exception(" Displacements for LoadCase " + lc + " are not part of the DataBase!");

                            }
                        }
                    }
                    double[] resultValue = result.ResultValue;
                    translationVector = new Vector3d(resultValue[0], resultValue[1], resultValue[2]);

                    em = 0;
                    if (resultValue.Length == 4)
                    {
                        em = resultValue[3] * scaleFactor;
                        addData = true;

                    }
                    // A translation longer than the limit is reset to zero and flagged. For
                    // example, with a limit of 5, (3,4,1) has length ≈5.10, so it is dropped.
                    if (translationVector.Length > flyingNodeLimit)
                    {
                        translationVector[0] = 0;
                        translationVector[1] = 0;
                        translationVector[2] = 0;
                        flyingNodeLimitReached = true;
                    }
                }
                else
                {
                    translationVector = new Vector3d(0, 0, 0);
                }

                // Caps the length at 1e7 before scaling, so (2e7,0,0) becomes (1e7,0,0).
                if (translationVector.Length >= maxVector)
                {
                    translationVector.Unitize();
                    translationVector *= maxVector;
                }


                int index = cp.Position[0];
                // Once any CP has set addData, every later CP adds an entry, which is 0 when it
                // has no fourth value.
                if (addData)
                {
                    list_addData.Add(em);
                }
                // ControlPoint is a struct, so the changed copy has to be written back to the
                // point list.
                ControlPoint controlPoint = (ControlPoint)defCurve.Points[index];
                controlPoint.Location += translationVector * scaleFactor;
                defCurve.Points[index] = controlPoint;
                
            }

            defGeo = new List<GeometryBase> { defCurve };
            if (defGeo == null)
            {
                throw new Exception("Failed to Apply Deformation on Element " + ID);
            }

            addDofs = list_addData;
            // The element keeps the deformed curve as well as returning it.
            DeformedGeometry = defCurve;



        }
        #endregion
    }
}
