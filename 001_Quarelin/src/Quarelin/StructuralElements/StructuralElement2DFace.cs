/*
 * Builds Rhino-side finite-element face elements and turns analysis results back into deformed
 * geometry. ApplyDeformation reads per-control-point results for one load case, moves a duplicate
 * of the face's NURBS surface, and re-trims it with the original face's trim curves. The shell and
 * membrane subclasses only differ in the properties they store. The membrane subclass also writes
 * those properties, plus any reference geometry, into user data on the underlying surface through
 * AddUserData.
 */
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using TeDaSharp;
using TeDaSharp.Analyses;
using TeDaSharp.Elements;
using TeDaSharp.Materials;
using TeDaSharp.Refinement;
using TeDaSharp.UserData;
using Quarelin.Postprocessing;

// This Class represents the Elements in the User Interface

namespace Quarelin.StructuralElements
{
    public class StructuralElement2DFace : StructuralElement2D
    {
        /// <summary>
        /// Works on RefinedGeometry, which must be a Brep. Only its first face is used, and the
        /// result is stored in DeformedGeometry as well as returned.
        /// </summary>
        public override void ApplyDeformation(int lc, double scaleFactor, double flyingNodeLimit, out List<GeometryBase> defGeo, out List<double> addDofs, out bool flyingNodeLimitReached)
        {
            // for GAPA
            double maxLengthNodeDisplacement = 1.0E+7;

            // Both out values are set before the loop. flyingNodeLimitReached turns true as soon
            // as any single point exceeds the limit.
            addDofs = new List<double>();
            flyingNodeLimitReached = false;

            // Preparation
            Brep Surface = RefinedGeometry as Brep;
            BrepFace Face = Surface.Faces[0];
            // The NURBS copy is the one that gets edited, so the face's own surface keeps its
            // control points for trimming below.
            NurbsSurface element_sfc = Face.UnderlyingSurface().ToNurbsSurface().Duplicate() as NurbsSurface;
            bool Surface_periodic_U = Face.UnderlyingSurface().IsPeriodic(0);
            bool Surface_periodic_V = Face.UnderlyingSurface().IsPeriodic(1);
            List<GeometryBase> listDeformedGeometry = new List<GeometryBase>();

            // For a periodic direction, the first Order-1 control points repeat at index i +
            // strider. For example, CountU 10 and OrderU 4 give strider 7, so points 0..2 are
            // mirrored at 7..9.
            int strider_U = element_sfc.Points.CountU - element_sfc.OrderU + 1;
            int strider_V = element_sfc.Points.CountV - element_sfc.OrderV + 1;

            // Each entry's Position is used as the (U, V) control-point index into the duplicated
            // surface.
            foreach (int key in CPs.Keys) {
                CP currentCP = CPs[key];

                Vector3d Displacement;

                // The following condition statement helps showing the geometry of an Analysis which has not been performed, yet.
                if (currentCP.CP_Results != null) {
                    ResultDictionary CP_loadCase;
                    // Throw the correct exception
                    if (!currentCP.CP_Results.TryGetValue(lc, out CP_loadCase)) { throw new Exception(" LoadCase " + lc + " is not part of the DataBase!"); }

                    Result currentCPResult;
                    // The first key found wins, tried in the order Displacement, Cutting pattern,
                    // Eigenvector, Buckling mode. The keys include literal quote characters.
                    if (!CP_loadCase.Results_ofLoadCase.TryGetValue("\"Displacement\"", out currentCPResult) && !CP_loadCase.Results_ofLoadCase.TryGetValue("\"Cutting pattern\"", out currentCPResult) && !CP_loadCase.Results_ofLoadCase.TryGetValue("\"Eigenvector\"", out currentCPResult) && !CP_loadCase.Results_ofLoadCase.TryGetValue("\"Buckling mode\"", out currentCPResult)) { throw new Exception(" Displacements for LoadCase " + lc + " are not part of the DataBase!"); }

                    double[] CPResults = currentCPResult.ResultValue;

                    // Only the first three result components are used as the x, y, z movement.
                    Displacement = new Vector3d(CPResults[0], CPResults[1], CPResults[2]);

                    // Added for GAPA.
                    // If the CP has been moved XX m -> delete CP movement
                    if (Displacement.Length > flyingNodeLimit) {
                        Displacement[0] = 0;
                        Displacement[1] = 0;
                        Displacement[2] = 0;
                        flyingNodeLimitReached = true;
                    }
                }
                else {
                    Displacement = new Vector3d(0, 0, 0);
                }

                // Caps the length at 1e7 while keeping the direction. This only acts on unscaled
                // results that passed the limit check above; scaleFactor is applied afterwards.
                if (Displacement.Length >= maxLengthNodeDisplacement) {
                    Displacement.Unitize();
                    Displacement *= maxLengthNodeDisplacement;
                }

                int CP_i = currentCP.Position[0];
                int CP_j = currentCP.Position[1];

                ControlPoint cp = element_sfc.Points.GetControlPoint(CP_i, CP_j);

                //Actual Modification of the displacement
                cp.Location += Displacement * scaleFactor;
                element_sfc.Points.SetControlPoint(CP_i, CP_j, cp);

                // Loop for u direction is  closed while v direction is open
                if (Surface_periodic_U && !Surface_periodic_V) {
                    // Only indices below Order-1 have a duplicate at the end of the row. Moving
                    // both keeps the seam closed.
                    if (CP_i < (element_sfc.OrderU - 1)) {
                        int preHelp_CP_i = currentCP.Position[0] + strider_U;

                        ControlPoint preHelp_cp = element_sfc.Points.GetControlPoint(preHelp_CP_i, CP_j);

                        //Actual Modification of the movement_Vector
                        preHelp_cp.Location += Displacement * scaleFactor;
                        element_sfc.Points.SetControlPoint(preHelp_CP_i, CP_j, preHelp_cp);
                    }
                }
                // Loop for v direction is  closed while u direction is open
                else if (!Surface_periodic_U && Surface_periodic_V) {
                    if (CP_j < (element_sfc.OrderV - 1)) {
                        int preHelp_CP_j = currentCP.Position[1] + strider_V;

                        ControlPoint preHelp_cp = element_sfc.Points.GetControlPoint(CP_i, preHelp_CP_j);

                        //Actual Modification of the movement_Vector
                        preHelp_cp.Location += Displacement * scaleFactor;
                        element_sfc.Points.SetControlPoint(CP_i, preHelp_CP_j, preHelp_cp);
                    }
                }
                          
            }

            // Deformed Geometry
            Brep deformedTrimmedSurface = Brep.CopyTrimCurves(Face, element_sfc as Surface, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
            if (deformedTrimmedSurface == null) {
                throw new Exception(" Failed to Apply Deformation on Element " + ID);
            }
            listDeformedGeometry.Add(deformedTrimmedSurface);
            DeformedGeometry = deformedTrimmedSurface;

            defGeo = listDeformedGeometry;
        }
    }

    // A General Shell Face Element
    public class StructuralElement2DFaceShell : StructuralElement2DFace
    {

        bool fl_HingeCoupling;
        public bool mHingeCoupling {
            get { return fl_HingeCoupling; }
            set { fl_HingeCoupling = value; }
        }

        /// <summary>
        /// Takes group and coupling IDs from Coupling_Properties. The hinge flag is stored without
        /// further checks.
        /// </summary>
        public StructuralElement2DFaceShell(BrepFace Face, ElementMaterial Material, double Thickness, RefinementSurface Refinement, CouplingFeatures Coupling_Properties, bool HingeCoupling, BrepFace Brep_Ref) {
            Geometry = Face;
            this.Material = Material;
            this.Thickness = Thickness;
            this.Refinement = Refinement;
            GroupID = Coupling_Properties.GroupID;
            CouplingIDs = Coupling_Properties.CouplingIDs;
            mHingeCoupling = HingeCoupling;
            Ref_Geometry = Brep_Ref;
        }
        /// <summary>
        /// Assigns each member from the source element in turn.
        /// </summary>
        public StructuralElement2DFaceShell(StructuralElement2DFaceShell FaceElement) {
            Geometry = FaceElement.Geometry;
            Material = FaceElement.Material;
            Thickness = FaceElement.Thickness;
            Refinement = FaceElement.Refinement;
            GroupID = FaceElement.GroupID;
            CouplingIDs = FaceElement.CouplingIDs;
            Ref_Geometry = FaceElement.Ref_Geometry;
            mHingeCoupling = FaceElement.mHingeCoupling;
        }
    }

    // A General Membrane Face Element 
    public class StructuralElement2DFaceMembrane : StructuralElement2DFace
    {
        /// <summary>
        /// The three prestress values, the two directions and the projection type are passed
        /// unchanged into ElementSurfaceMembrane by AddUserData.
        /// </summary>
        double prestress_1;
        public double Prestress1 {
            get { return prestress_1; }
            set { prestress_1 = value; }
        }
        double prestress_2;
        public double Prestress2 {
            get { return prestress_2; }
            set { prestress_2 = value; }
        }
        double prestress_12;
        public double Prestress12 {
            get { return prestress_12; }
            set { prestress_12 = value; }
        }

        int projectionType;
        public int ProjectionType {
            get { return projectionType; }
            set { projectionType = value; }
        }

        Vector3d direction1;
        public Vector3d Direction1 {
            get { return direction1; }
            set { direction1 = value; }
        }
        Vector3d direction2;
        public Vector3d Direction2 {
            get { return direction2; }
            set { direction2 = value; }
        }

        /// <summary>
        /// Stores all membrane inputs. Ref_Geometry ends up as Brep_Ref, which may be null.
        /// </summary>
        public StructuralElement2DFaceMembrane(BrepFace Face, ElementMaterial Material, double Thickness, double Prestress1, double Prestress2, double Prestress12, Vector3d direction1, Vector3d direction2, RefinementSurface Refinement, CouplingFeatures Coupling_Properties, int projectionType, bool Is_Fofi, BrepFace Brep_Ref) {
            Geometry = Face;
            this.Material = Material;
            this.Thickness = Thickness;
            this.Prestress1 = Prestress1;
            this.Prestress2 = Prestress2;
            this.Prestress12 = Prestress12;
            Direction1 = direction1;
            Direction2 = direction2;
            ProjectionType = projectionType;
            this.Refinement = Refinement;
            Ref_Geometry = null;
            GroupID = Coupling_Properties.GroupID;
            CouplingIDs = Coupling_Properties.CouplingIDs;
            this.Is_Fofi = Is_Fofi;
            Ref_Geometry = Brep_Ref;
        }
        public StructuralElement2DFaceMembrane(StructuralElement2DFaceMembrane FaceElement) {
            Geometry = FaceElement.Geometry;
            Material = FaceElement.Material;
            Thickness = FaceElement.Thickness;
            Refinement = FaceElement.Refinement;
            GroupID = FaceElement.GroupID;
            CouplingIDs = FaceElement.CouplingIDs;
            Ref_Geometry = FaceElement.Ref_Geometry;
            Prestress1 = FaceElement.Prestress1;
            Prestress2 = FaceElement.Prestress2;
            Prestress12 = FaceElement.Prestress12;
            Direction1 = FaceElement.Direction1;
            Direction2 = FaceElement.Direction2;
            ProjectionType = FaceElement.ProjectionType;
            Is_Fofi = FaceElement.Is_Fofi;
        }
        /// <summary>
        /// Replaces any UserDataSurface already on the underlying surface, so at most one is
        /// attached. It then fills the new one with the membrane data, refinement, group, coupling
        /// IDs and optional reference geometry. Any exception on the way is caught and reported as
        /// false.
        /// </summary>
        public override bool AddUserData() {
            try {
                Surface geo = ((Geometry as BrepFace).UnderlyingSurface());
                UserDataSurface test = geo.UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                if (test != null) {
                    geo.UserData.Remove(test);
                }
                UserDataSurface myUData = new UserDataSurface();
                geo.UserData.Add(myUData);

                // The integer returned by the plugin for this material is what the element data
                // stores as its element type.
                int elementType = TeDaSharpPlugIn.Instance.AddMaterial(Material);

                double[] dir1 = { Direction1.X, Direction1.Y, Direction1.Z };
                double[] dir2 = { Direction2.X, Direction2.Y, Direction2.Z };

                // The first and last span boundaries give the start and end of each parameter
                // domain. sw is (uStart, vStart), se is (uEnd, vStart) and ne is (uStart, vEnd).
                double[] uint_knot_vector_U = geo.GetSpanVector(0);
                double[] uint_knot_vector_V = geo.GetSpanVector(1);

                Point3d sw = geo.PointAt(uint_knot_vector_U[0], uint_knot_vector_V[0]);
                Point3d se = geo.PointAt(uint_knot_vector_U[uint_knot_vector_U.Length - 1], uint_knot_vector_V[0]);
                Point3d ne = geo.PointAt(uint_knot_vector_U[0], uint_knot_vector_V[uint_knot_vector_V.Length - 1]);

                // Replaces dir2 with (0, 0, 1) only when dir2 equals (0, 1, 0) within 1e-12 and
                // the corner sw shares x and y with se or with ne but differs from it in z. That
                // means one parameter edge from sw runs purely along z. For example, sw (0,0,0)
                // and se (0,0,3) trigger it.
                if (!((Math.Abs(dir2[0]) >= 0.000000000001) || ((Math.Abs(dir2[1] - 1) >= 0.000000000001) || ((Math.Abs(dir2[2]) >= 0.000000000001) || (!(((Math.Abs(sw[0] - se[0]) < 0.000000000001) && ((Math.Abs(sw[1] - se[1]) < 0.000000000001) && (Math.Abs(sw[2] - se[2]) > 0.000000000001))) || ((Math.Abs(sw[0] - ne[0]) < 0.000000000001) && ((Math.Abs(sw[1] - ne[1]) < 0.000000000001) && (Math.Abs(sw[2] - ne[2]) > 0.000000000001))))))))) {
                    dir2[0] = 0;
                    dir2[1] = 0;
                    dir2[2] = 1;
                }

                myUData.myElementDataSurface.addElementData(new ElementSurfaceMembrane(elementType, Thickness, Prestress1, Prestress2, Prestress12, dir1, dir2, ProjectionType, Is_Fofi));
                myUData.myElementDataSurface.element.refinement = Refinement as RefinementSurface;
                myUData.myElementDataSurface.GroupID = GroupID;
                myUData.myElementDataSurface.CouplingIDs = CouplingIDs;
                // Reference geometry is only added when present. Each branch below yields a NURBS
                // surface or a Brep.
                if (Ref_Geometry != null) {

                    if (Ref_Geometry is NurbsSurface) {
                        NurbsSurface Renurb = ((Ref_Geometry as NurbsSurface).Duplicate()) as NurbsSurface;
                        // Giving the reference copy the same U and V domains as the analysed
                        // surface lets one parameter pair address matching points on both.
                        Renurb.SetDomain(0, geo.Domain(0));
                        Renurb.SetDomain(1, geo.Domain(1));
                        NurbsSurface myRef_Geometry = Renurb;
                        myUData.myElementDataSurface.addHasReferenceElementData(myRef_Geometry);
                    }
                    else if (Ref_Geometry is BrepFace) {
                        // A BrepFace gives its untrimmed surface, which is re-domained and then
                        // converted to NURBS before being stored.
                        Surface Resurf = (Ref_Geometry as BrepFace).DuplicateSurface();
                        Resurf.SetDomain(0, geo.Domain(0));
                        Resurf.SetDomain(1, geo.Domain(1));
                        Surface myRef_Geometry = Resurf;
                        myUData.myElementDataSurface.addHasReferenceElementData(myRef_Geometry.ToNurbsSurface());
                    }
                    else {
                        // Any other type is cast to Brep. A failed cast throws and is turned into
                        // a false return by the catch.
                        myUData.myElementDataSurface.addHasReferenceElementData((Brep)Ref_Geometry);
                    }
                }

                return true;
            }
            catch {
                return false;
            }

        }
    }
}
