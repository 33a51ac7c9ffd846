/*
 * Models a shell-like structural element as a Rhino Brep whose faces pair by index with the
 * entries of FaceElementList. RefineGeometry turns each face into a refined NURBS surface, trims
 * it like the original face and stores a per-face Brep plus a merged one. The control-point
 * methods then read those per-face Breps, so they need RefineGeometry to have run first.
 * setCPPositionOfElementFromGeoRhino moves the control points and rebuilds the Breps the same way.
 * ApplyDeformation gathers each face's deformed geometry and joins it into one Brep where
 * possible.
 */
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using TeDaSharp.Analyses;
using TeDaSharp.Elements;
using TeDaSharp.Refinement;
using TeDaSharp.UserData;
using Quarelin.Postprocessing;

// This Class represents the Elements in the User Interface

namespace Quarelin.StructuralElements
{
    public class StructuralElement2D : StructuralElement
    {
        public enum DegreeIncreaser {
            Uniform,
            KnotInsertion
        }

        /// <summary>
        /// Entry i stands for Brep face i of Geometry; addReferenceGeometry, RefineGeometry and
        /// setCPPositionOfElementFromGeoRhino all pair the two by position.
        /// </summary>
        List<StructuralElement2DFace> faceElementList;
        public List<StructuralElement2DFace> FaceElementList {
            get { return faceElementList; }
            set { faceElementList = value; }
        }
        double thickness;
        public double Thickness {
            get { return thickness; }
            set { thickness = value; }
        }

        /// <summary>
        /// Removes any UserDataSurface from each face's underlying surface and any UserDataEdge
        /// from every 2D trim curve, then asks each face to attach fresh data. Returns false as
        /// soon as one face fails or anything throws, for example when Geometry is not a Brep and
        /// Surface is null.
        /// </summary>
        public override bool AddUserData() {
            //This method is used to done already existing Userdata
            //Will replace the UserData object for a census of restart
            Brep Surface = Geometry as Brep;
            try {
                for (int i = 0; i < Surface.Faces.Count; i++) {
                    UserDataSurface test = Surface.Faces[i].UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                    if (test != null) {
                        Surface.Faces[i].UnderlyingSurface().UserData.Remove(test);
                    }
                    
                    // This trim-curve loop sits inside the face loop, so it runs once for every
                    // face over all of the Brep's Curves2D.
                    for (int k = 0; k < Surface.Curves2D.Count; k++) {
                        UserDataEdge test_2 = new UserDataEdge();
                        test_2 = Surface.Curves2D[k].UserData.Find(typeof(UserDataEdge)) as UserDataEdge;
                        if(test_2 != null) {
                            Surface.Curves2D[k].UserData.Remove(test_2);
                        }
                    }
                }

                // Stripping comes first so that each face's AddUserData starts from surfaces and
                // curves with no earlier data left on them.
                foreach (StructuralElement2DFace faceElement in FaceElementList)
                {
                    if (!(faceElement.AddUserData()))
                    {
                        return false;
                    }

                }

                return true;

            }
            catch
            {
                return false;
            }
        }
        public override string getName()
        {
            return "StructuralElement2D";
        }
        /// <summary>
        /// Stores the whole reference Brep and gives face element i the underlying surface of Brep
        /// face i. Refgeo must be a Brep with at least as many faces as FaceElementList, or the
        /// cast or the indexing throws.
        /// </summary>
        public override void addReferenceGeometry(GeometryBase Refgeo) {
            int i = 0;
            Ref_Geometry = (Brep)Refgeo;
            foreach (StructuralElement2DFace Face in FaceElementList) 
            {
                Brep Ref_Brep = Refgeo as Brep;
                Face.Ref_Geometry = Ref_Brep.Faces[i].UnderlyingSurface();
                i++;
            }
        }

        /// <summary>
        /// Needs each face's Geometry to be a BrepFace whose underlying surface already carries a
        /// UserDataSurface. The first face without one stops the loop with an exception, and faces
        /// after it keep their old ID.
        /// </summary>
        public override void getIDfromUserData() {
            foreach (StructuralElement2DFace Face in FaceElementList) {
                UserDataSurface test = (Face.Geometry as BrepFace).UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                if (test != null) {
                    Face.ID = (test.myElementDataSurface as ElementData).ID;
                }
                else {
                    throw new Exception(" Failed when trying to retrieve ID from UserData: UserData does not exist!");
                }
            }
        }

        /// <summary>
        /// For each Brep face in order, a NURBS copy is raised to the degrees PDeg and QDeg, then
        /// gets knots inserted. KnotInsertType 0 inserts by subdivision count and 1 by approximate
        /// element size; any other value inserts none. Each face's Refinement must be a
        /// RefinementSurface, or refinement is null here.
        /// </summary>
        public override void RefineGeometry(double tolerance,int option = 0)
        {
            Brep Surface = Geometry as Brep;
            List<NurbsSurface> listRefinedSurfaces = new List<NurbsSurface>();

            foreach (BrepFace Face in Surface.Faces) 
            {
                listRefinedSurfaces.Add(Face.ToNurbsSurface());
            }

            int index = 0;
            foreach (NurbsSurface Face in listRefinedSurfaces)
            {
                RefinementSurface refinement = FaceElementList[index].Refinement as RefinementSurface;
                Input.IncreaseDegree_NurbsSurface(Face, refinement.PDeg, refinement.QDeg);
                if (refinement.KnotInsertType == 0)
                {
                    Input.KnotInsertionKnotSubDiv_NurbsSurface(Face, refinement.KnotSubDivU, refinement.KnotSubDivV);
                }
                else if (refinement.KnotInsertType == 1)
                {
                    Input.KnotInsertionApproxEleSize_NurbsSurface(Face, refinement.ApproxEleSizeU, refinement.ApproxEleSizeV, true);
                }

                // Option 1 flattens the patch into z = 0 and multiplies X and Y by the weight. For
                // example, location (2, 3, 5) with weight 0.5 becomes (1, 1.5, 0) with weight 0.5.
                if (option == 1)
                {
                    for (int i = 0; i < Face.Points.CountU; ++i)
                    {
                        for (int j = 0; j < Face.Points.CountV; ++j)
                        {
                            ControlPoint cp = Face.Points.GetControlPoint(i, j);
                            Face.Points.SetControlPoint(i, j, new ControlPoint(cp.Location.X * cp.Weight,  cp.Location.Y * cp.Weight, 0.0, cp.Weight));
                        }
                    }
                }
                index++;
            }

            List<Brep> listRefinedBrep = new List<Brep>();
            // Refined surface i takes the trims of original face i, which relies on
            // listRefinedSurfaces keeping the face order.
            for (int i = 0; i < listRefinedSurfaces.Count; i++)
            {
                // Projection of the Surface onto one plane
                Brep projectedBrep = Brep.CopyTrimCurves(Surface.Faces[i], listRefinedSurfaces[i] as Surface, tolerance);

                listRefinedBrep.Add(projectedBrep);
            }

            // Joining the all refined Breps together
            Brep jointRefinedBrep = Brep.MergeBreps(listRefinedBrep, 0.1);
            RefinedGeometry = jointRefinedBrep;

            // Each face keeps its own single-face Brep, and the CP methods read it back through
            // Faces[0].
            for (int i = 0; i < FaceElementList.Count; i++)
            {
                FaceElementList[i].RefinedGeometry = listRefinedBrep[i];
            }
        }

        /// <summary>
        /// Numbers control points across all faces from the shared counter CPid, which the caller
        /// keeps through ref between elements. Points go in rows of V with U running fastest. For
        /// example, a 3×2 patch starting at 10 gets (0,0)=10, (1,0)=11, (2,0)=12, (0,1)=13 and so
        /// on up to 15.
        /// </summary>
        public override void getCPlistOfElement(ref int CPid) {
            foreach (StructuralElement2DFace FaceElement in FaceElementList) {
                NurbsSurface element_sfc = FaceElement.RefinedGeometry as NurbsSurface;
                // Falls back to the first face of the per-face Brep that RefineGeometry stores
                // when RefinedGeometry is not itself a NurbsSurface.
                if (element_sfc == null) { element_sfc = (FaceElement.RefinedGeometry as Brep).Faces[0].UnderlyingSurface().ToNurbsSurface(); }

                if (element_sfc == null) {
                    throw new Exception("Patch" + ID + " does not have a Nurbs representations");
                }

                int num_Cps_U = element_sfc.Points.CountU;
                int num_Cps_V = element_sfc.Points.CountV;

                int num_Cps_Ui = checked(num_Cps_U - 1);
                int num_Cps_Vi = checked(num_Cps_V - 1);

                // A surface periodic in both directions matches neither inner branch, so its face
                // gets no points from this method.
                if (element_sfc.IsPeriodic(0) || element_sfc.IsPeriodic(1)) {
                    if (element_sfc.IsPeriodic(0) && !element_sfc.IsPeriodic(1)) {

                        // Indexing is wrong for getCPfromElement()
                        int strider = element_sfc.Points.CountU - element_sfc.OrderU + 1;

                        // Selects the V-direction
                        for (int i = 0; i <= num_Cps_Vi; i++) {

                            // Only outputs the first column of a periodic surface
                            for (int j = 0; j <= num_Cps_Ui; j++) {
                                // Integer division is above zero only once j reaches strider, so
                                // the rest of the row is skipped without taking an ID.
                                if (j / strider > 0) {
                                    break;
                                }

                                ControlPoint item = element_sfc.Points.GetControlPoint(j, i);
                                int[] position = new int[2]
                                {
                                        j,
                                        i
                                };
                                // Each CP records this element's ID, not the face's ID, together
                                // with its (U,V) index.
                                CP cp = new CP(CPid, ID, item.Location, position, item.Weight);

                                if (FaceElement.CPs == null) {
                                    FaceElement.CPs = new Dictionary<int, CP>();
                                }
                                // An ID that is already present keeps its first CP, but the
                                // counter still moves on so that numbering stays in step.
                                if (!FaceElement.CPs.ContainsKey(CPid)) {
                                    FaceElement.CPs.Add(CPid, cp);
                                }

                                CPid++;
                            }

                        }
                    }
                    else if (!element_sfc.IsPeriodic(0) && element_sfc.IsPeriodic(1)) {
                        // Indexing is wrong for getCPfromElement()
                        int strider = element_sfc.Points.CountV - element_sfc.OrderV + 1;

                        for (int i = 0; i <= num_Cps_V - 1; i++) {
                            if (i / strider > 0) {
                                break;
                            }

                            for (int j = 0; j <= num_Cps_U - 1; j++) {
                                ControlPoint item = element_sfc.Points.GetControlPoint(j, i);
                                int[] position = new int[2] {
                                            j,
                                            i
                                    };
                                CP cp = new CP(CPid, ID, item.Location, position, item.Weight);

                                if (FaceElement.CPs == null) {
                                    FaceElement.CPs = new Dictionary<int, CP>();
                                }
                                if (!FaceElement.CPs.ContainsKey(CPid)) {
                                    FaceElement.CPs.Add(CPid, cp);
                                }

                                CPid++;
                            }
                        }
                    }
                }
                else {
                    for (int i = 0; i <= num_Cps_Vi; i++) {
                        //Selects the U-direction
                        for (int j = 0; j <= num_Cps_Ui; j++) {
                            ControlPoint item = element_sfc.Points.GetControlPoint(j, i);
                            int[] position = new int[2] {
                                            j,
                                            i
                                    };
                            CP cp = new CP(CPid, ID, item.Location, position, item.Weight);

                            if (FaceElement.CPs == null) {
                                FaceElement.CPs = new Dictionary<int, CP>();
                            }
                            if (!FaceElement.CPs.ContainsKey(CPid)) {
                                FaceElement.CPs.Add(CPid, cp);
                            }
                            CPid++;
                        }

                    }
                }

                // Any face that ends up with no points makes the whole call fail.
                if (FaceElement.CPs.Count <= 0) {
                    throw new Exception("Not all Elements could get CPs!");
                }
            }
            
        }
        /// <summary>
        /// Uses IDs handed out in advance instead of a counter. The list is looked up by the face's
        /// ID plus face_shift and read in the same V-major order. For example, face 3 with shift
        /// 100 reads key 103, and its list [7, 8, 9, 10] gives (0,0)=7, (1,0)=8, (0,1)=9, (1,1)=10.
        /// </summary>
        public override void getCPlistOfElementFromGeoRhino(ref Dictionary<int, List<int>> CPid, int face_shift) {
            foreach (StructuralElement2DFace FaceElement in FaceElementList) {
                // Unlike getCPlistOfElement, this method expects RefinedGeometry to be a Brep and
                // reads its first face.
                NurbsSurface element_sfc = (FaceElement.RefinedGeometry as Brep).Faces[0].UnderlyingSurface().ToNurbsSurface();

                if (element_sfc == null) {
                    throw new Exception("Patch" + ID + " does not have a Nurbs representations");
                }

                int num_Cps_U = element_sfc.Points.CountU;
                int num_Cps_V = element_sfc.Points.CountV;

                int num_Cps_Ui = checked(num_Cps_U - 1);
                int num_Cps_Vi = checked(num_Cps_V - 1);

                int ID_face = FaceElement.ID + face_shift;

                // check if first entry of CPs_of_Elements_of_Group exists
                if (CPid.ContainsKey(ID_face)) {
                    // check if there are enough CP available
                    if (CPid[ID_face].Count == num_Cps_U * num_Cps_V) {
                        int h = 0;
                        //Selects the V-direction
                        for (int i = 0; i <= num_Cps_Vi; i++) {
                            // Selects the U-direction
                            for (int j = 0; j <= num_Cps_Ui; j++) {
                                ControlPoint item = element_sfc.Points.GetControlPoint(j, i);
                                int[] position = new int[2] {
                                    j,
                                    i
                                };
                                // Z is set to 0 and the CP takes the face's own ID here.
                                CP cp = new CP(CPid[ID_face][h], FaceElement.ID, new Point3d(item.Location.X, item.Location.Y, 0.0), position, item.Weight);

                                if (FaceElement.CPs == null) {
                                    FaceElement.CPs = new Dictionary<int, CP>();
                                }

                                if (!FaceElement.CPs.ContainsKey(CPid[ID_face][h])) {
                                    FaceElement.CPs.Add(CPid[ID_face][h], cp);
                                }
                                h++;
                            }
                        }
                    }

                    if (FaceElement.CPs.Count <= 0) {
                        throw new Exception("Not all Elements could get CPs!");
                    }
                }
            }
        }

        /// <summary>
        /// Lists are looked up by the plain face ID with no shift. The list length must match the
        /// grid, as in getCPlistOfElementFromGeoRhino, so that index m lines up with (j, i).
        /// </summary>
        public override void setCPPositionOfElementFromGeoRhino(Dictionary<int, List<int>> CPid, Dictionary<int, Point3d> listNode_dict) {
            Brep Surface = Geometry as Brep;

            List<NurbsSurface> listCPSurfaces = new List<NurbsSurface>();

            // First, all refined Geometries will be decomposed into their Surfaces
            foreach (StructuralElement2DFace FaceElement in FaceElementList) {
                NurbsSurface element_sfc = FaceElement.RefinedGeometry as NurbsSurface;
                // Here the underlying surface is only cast, not converted, so a face whose surface
                // is not already a NurbsSurface reaches the exception below.
                if (element_sfc == null) { element_sfc = (FaceElement.RefinedGeometry as Brep).Faces[0].UnderlyingSurface() as NurbsSurface; }

                if (element_sfc == null) {
                    throw new Exception("Patch" + ID + " does not have a Nurbs representations");
                }

                int num_Cps_U = element_sfc.Points.CountU;
                int num_Cps_V = element_sfc.Points.CountV;
                int num_Cps_Ui = checked(num_Cps_U - 1);
                int num_Cps_Vi = checked(num_Cps_V - 1);

                int face_ID = FaceElement.ID;

                // A face without a matching list keeps its points unchanged, but its surface is
                // still added so that list indices keep matching Brep faces.
                if (CPid.ContainsKey(face_ID) && CPid[face_ID].Count == num_Cps_U * num_Cps_V) {
                    int m = 0;
                    // for cw loop in v-direction
                    for (int i = 0; i <= num_Cps_Vi; i++) {
                        // for ccw loop in u-direction
                        for (int j = 0; j <= num_Cps_Ui; j++) {
                            ControlPoint CP_currently_handeled = element_sfc.Points.GetControlPoint(j, i);
                            int CP_ID = CPid[face_ID][m];

                            // ID 0 marks a point that stays where it is. Any other ID must be
                            // present both in listNode_dict and in the face's CPs, or the lookup
                            // throws.
                            if (CP_ID != 0) {
                                Point3d moved_Position = listNode_dict[CPid[face_ID][m]];
                                CP_currently_handeled.Location = moved_Position;
                                FaceElement.CPs[CP_ID].Location = moved_Position;
                                // ControlPoint is a struct, so the changed copy has to be written
                                // back into the grid.
                                element_sfc.Points.SetControlPoint(j, i, CP_currently_handeled);
                            }
                            m++;

                        }
                    }
                }
                listCPSurfaces.Add(element_sfc);
            }

            // After decomposing, all faces and their CPs will be converted into their underlying Surfaces; those can now be joined together
            List<Brep> listGeometryPatchBrep = new List<Brep>();
            // The trim tolerance comes from the active Rhino document, so a document must be open.
            double tolerance = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;

            for (int i = 0; i < listCPSurfaces.Count; i++) {
                Brep projectedBrep = Brep.CopyTrimCurves(Surface.Faces[i], listCPSurfaces[i] as Surface, tolerance);
                listGeometryPatchBrep.Add(projectedBrep);
            }

            // As in RefineGeometry, the merged Brep becomes the element's geometry and each face
            // gets its own Brep by index.
            Brep jointRefinedBrep = Brep.MergeBreps(listGeometryPatchBrep, 0.1);
            RefinedGeometry = jointRefinedBrep;

            for (int i = 0; i < FaceElementList.Count; i++)
            {
                FaceElementList[i].RefinedGeometry = listGeometryPatchBrep[i];
            }

        }

        /// <summary>
        /// Returns the locations of the entries in GPts in the dictionary's key order.
        /// </summary>
        public override List<Point3d> getGPs() {
            List<Point3d> listPoints = new List<Point3d>();
            foreach (int key in GPts.Keys) {
                listPoints.Add(GPts[key].getLocation());
            }

            return listPoints;
        }

        /// <summary>
        /// Each face deforms itself for load case lc, and its geometry and extra DOF values are
        /// added in face order. The limit flag is true if any face reports reaching it.
        /// </summary>
        public override void ApplyDeformation(int lc, double scaleFactor, double flyingNodeLimit, out List<GeometryBase> defGeo, out List<double> addDofs, out bool flyingNodeLimitReached)
        {
            List<GeometryBase> listDefGeometry = new List<GeometryBase>();
            List<double> listAddDofs = new List<double>();
            flyingNodeLimitReached = false;
            // Each face call writes into helper, so its value is read right away before the next
            // face.
            bool helper = false; 
            foreach (StructuralElement2DFace Face in FaceElementList)
            {
                List<GeometryBase> listDefGeometryFace = new List<GeometryBase>();
                List<double> listAddDofsFace = new List<double>();

                Face.ApplyDeformation(lc, scaleFactor, flyingNodeLimit, out listDefGeometryFace, out listAddDofsFace, out helper);
                if (helper) { flyingNodeLimitReached = true; }
                listDefGeometry.AddRange(listDefGeometryFace);
                listAddDofs.AddRange(listAddDofsFace);
            }

            List<GeometryBase> listDefGeo = new List<GeometryBase>();

            try {
                List<Brep> brepListSurfaces = new List<Brep>();

                foreach (GeometryBase decGeo in listDefGeometry) {
                    brepListSurfaces.Add(decGeo as Brep);
                }
                // The join tolerance is ten times the document tolerance.
                Brep[] joinedFaceBrep = Brep.JoinBreps(brepListSurfaces, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance * 10);

                // Only a join into exactly one Brep is taken as the deformed element. Otherwise
                // the loose face geometries are returned and handed back to the faces.
                if (joinedFaceBrep.Length == 1) {
                    foreach (Brep joinedBrep in joinedFaceBrep) {
                        listDefGeo.Add(joinedBrep);
                    }
                    DeformedGeometry = joinedFaceBrep[0];
                }
                else {
                    foreach (GeometryBase deformedFaceBrep in listDefGeometry) {
                        listDefGeo.Add(deformedFaceBrep);
                    }

                    int counter = 0;
                    foreach (StructuralElement2DFace Face in FaceElementList)
                    {
                        // Pairing by counter assumes each face returned exactly one geometry, in
                        // face order.
                        Face.DeformedGeometry = listDefGeometry[counter];
                        counter++;
                    }
                }


            }
            catch {
                // If the conversion or the join throws, the same per-face fallback is used.
                foreach (GeometryBase geo in listDefGeometry) { listDefGeo.Add(geo); }

                int counter = 0;
                foreach (StructuralElement2DFace Face in FaceElementList)
                {
                    Face.DeformedGeometry = listDefGeometry[counter];
                    counter++;
                }
            }

            defGeo = listDefGeo;
            addDofs = listAddDofs;
        }

    }
}
