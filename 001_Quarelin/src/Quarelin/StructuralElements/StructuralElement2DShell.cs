/*
 * Builds a shell as one StructuralElement2DFaceShell per face of its Brep, with an optional
 * surface load. The three constructors follow the same pattern: full settings, copy, and copy
 * moved onto a new Brep with per-face settings taken from the old faces. AddUserData first strips
 * edge data from the Brep's 2D trim curves. It then replaces the UserDataSurface of each face's
 * underlying surface with shell data built from that face element.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using TeDaSharp;
using TeDaSharp.Elements;
using TeDaSharp.Materials;
using TeDaSharp.Refinement;
using TeDaSharp.UserData;

// A Shell: one StructuralElement2DFaceShell for every face of its Brep

namespace Quarelin.StructuralElements
{
    public class StructuralElement2DShell : StructuralElement2D
    {
        SurfaceLoad loadSrf;
        /// <summary>
        /// The copy constructors share this object by reference. When it is set, the same load is
        /// added to every face's user data.
        /// </summary>
        public SurfaceLoad LoadSrf {
            get { return loadSrf; }
            set { loadSrf = value; }
        }

        public StructuralElement2DShell(Brep Brep, ElementMaterial Material, double Thickness, RefinementSurface Refinement, CouplingFeatures Coupling_Properties, bool HingeCoupling, Brep Brep_Ref) {
            Geometry = Brep;
            this.Material = Material;
            this.Thickness = Thickness;
            this.Refinement = Refinement;
            GroupID = Coupling_Properties.GroupID;
            CouplingIDs = Coupling_Properties.CouplingIDs;
            Ref_Geometry = Brep_Ref;
            FaceElementList = new List<StructuralElement2DFace>();
            for (int i = 0; i < Brep.Faces.Count; i++) {
                // A given reference Brep must have at least as many faces as Brep.
                FaceElementList.Add(new StructuralElement2DFaceShell(Brep.Faces[i], Material, Thickness, Refinement, Coupling_Properties, HingeCoupling, Brep_Ref == null ? null : Brep_Ref.Faces[i]));
            }
        }
        public StructuralElement2DShell(StructuralElement2DShell Shell) {
            Geometry = Shell.Geometry;
            Material = Shell.Material;
            Thickness = Shell.Thickness;
            Refinement = Shell.Refinement;
            GroupID = Shell.GroupID;
            CouplingIDs = Shell.CouplingIDs;
            Ref_Geometry = Shell.Ref_Geometry;
            // LoadSrf is copied by reference, and the third constructor inherits it through
            // this(Shell).
            LoadSrf = Shell.LoadSrf;
            FaceElementList = new List<StructuralElement2DFace>();
            foreach (StructuralElement2DFaceShell Face in Shell.FaceElementList) {
                FaceElementList.Add(new StructuralElement2DFaceShell(Face));
            }
        }
        // Same shell on a new (e.g. deformed) Brep
        public StructuralElement2DShell(StructuralElement2DShell Shell, Brep Brep, RefinementSurface Refinement) : this(Shell) {
            Geometry = Brep;
            this.Refinement = Refinement;
            FaceElementList = new List<StructuralElement2DFace>();
            for (int i = 0; i < Brep.Faces.Count; i++) {
                // As with membranes, Math.Min reuses the last old face for surplus new faces; for
                // example, 1 old face and 3 new faces all use face 0.
                StructuralElement2DFaceShell Face = Shell.FaceElementList[Math.Min(i, Shell.FaceElementList.Count - 1)] as StructuralElement2DFaceShell;
                // The hinge coupling and reference geometry come from the old face. The refinement
                // is the new one passed in.
                FaceElementList.Add(new StructuralElement2DFaceShell(Brep.Faces[i], Face.Material, Face.Thickness, Refinement, new CouplingFeatures(Face.GroupID, Face.CouplingIDs), Face.mHingeCoupling, null) { Ref_Geometry = Face.Ref_Geometry });
            }
        }

        public override bool AddUserData() {
            // Replaces the UserData of every face by the shell data
            Brep Surface = Geometry as Brep;
            try {
                // Removing UserDataEdge from every 2D trim curve clears edge data from earlier
                // runs before the faces are rewritten.
                for (int k = 0; k < Surface.Curves2D.Count; k++) {
                    UserDataEdge edgeData = Surface.Curves2D[k].UserData.Find(typeof(UserDataEdge)) as UserDataEdge;
                    if (edgeData != null) {
                        Surface.Curves2D[k].UserData.Remove(edgeData);
                    }
                }
                // The foreach casts each item to StructuralElement2DFaceShell. An item of another
                // type throws, and the catch returns false.
                foreach (StructuralElement2DFaceShell Face in FaceElementList) {
                    Surface geo = (Face.Geometry as BrepFace).UnderlyingSurface();
                    UserDataSurface test = geo.UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                    if (test != null) {
                        geo.UserData.Remove(test);
                    }
                    UserDataSurface myUData = new UserDataSurface();
                    geo.UserData.Add(myUData);

                    // Despite its name, elementType holds the material id returned by AddMaterial.
                    int elementType = TeDaSharpPlugIn.Instance.AddMaterial(Face.Material);
                    myUData.myElementDataSurface.addElementData(new ElementSurfaceShell(elementType, Face.Thickness, Face.mHingeCoupling));
                    myUData.myElementDataSurface.element.refinement = Face.Refinement as RefinementSurface;
                    myUData.myElementDataSurface.GroupID = Face.GroupID;
                    myUData.myElementDataSurface.CouplingIDs = Face.CouplingIDs;
                    if (LoadSrf != null) {
                        myUData.myElementDataSurface.addLoad(LoadSrf, false);
                    }
                    if (Face.Ref_Geometry != null) {
                        // The reference surface is converted to NURBS and given the domains of the
                        // face's surface, so a (u,v) pair addresses corresponding points on both.
                        NurbsSurface Renurb = (Face.Ref_Geometry as Surface).ToNurbsSurface();
                        Renurb.SetDomain(0, geo.Domain(0));
                        Renurb.SetDomain(1, geo.Domain(1));
                        myUData.myElementDataSurface.addHasReferenceElementData(Renurb);
                    }
                }
                // true is returned only after every face has been written.
                return true;
            }
            catch {
                // On failure, faces processed before the exception keep their new user data.
                return false;
            }
        }

        public override string getName() {
            return "StructuralElement2DShell";
        }

        public override string ToString() {
            return "Shell";
        }
    }
}
