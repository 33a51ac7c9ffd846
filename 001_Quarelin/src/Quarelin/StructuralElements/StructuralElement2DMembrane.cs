/*
 * Builds a membrane as one StructuralElement2DFaceMembrane per face of its Brep, pairing face i
 * with reference face i. The full constructor passes the same settings to every face. The copy
 * constructor rebuilds the face list from copies of the source faces. The third constructor starts
 * from a copy and then rebuilds the faces on a new Brep, taking each face's settings from the old
 * face list.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using TeDaSharp.Materials;
using TeDaSharp.Refinement;

// A Membrane: one StructuralElement2DFaceMembrane for every face of its Brep

namespace Quarelin.StructuralElements
{
    public class StructuralElement2DMembrane : StructuralElement2D
    {
        public StructuralElement2DMembrane(Brep Brep, ElementMaterial Material, double Thickness, double Prestress1, double Prestress2, double Prestress12, Vector3d direction1, Vector3d direction2, RefinementSurface Refinement, CouplingFeatures Coupling_Properties, int projectionType, bool Is_Fofi, Brep Brep_Ref) {
            Geometry = Brep;
            this.Material = Material;
            this.Thickness = Thickness;
            this.Refinement = Refinement;
            GroupID = Coupling_Properties.GroupID;
            CouplingIDs = Coupling_Properties.CouplingIDs;
            this.Is_Fofi = Is_Fofi;
            Ref_Geometry = Brep_Ref;
            FaceElementList = new List<StructuralElement2DFace>();
            for (int i = 0; i < Brep.Faces.Count; i++) {
                // When a reference Brep is given, it must have at least as many faces as Brep, or
                // the index throws.
                FaceElementList.Add(new StructuralElement2DFaceMembrane(Brep.Faces[i], Material, Thickness, Prestress1, Prestress2, Prestress12, direction1, direction2, Refinement, Coupling_Properties, projectionType, Is_Fofi, Brep_Ref == null ? null : Brep_Ref.Faces[i]));
            }
        }
        public StructuralElement2DMembrane(StructuralElement2DMembrane Membrane) {
            Geometry = Membrane.Geometry;
            Material = Membrane.Material;
            Thickness = Membrane.Thickness;
            Refinement = Membrane.Refinement;
            GroupID = Membrane.GroupID;
            CouplingIDs = Membrane.CouplingIDs;
            Is_Fofi = Membrane.Is_Fofi;
            Ref_Geometry = Membrane.Ref_Geometry;
            FaceElementList = new List<StructuralElement2DFace>();
            foreach (StructuralElement2DFaceMembrane Face in Membrane.FaceElementList) {
                // Is_Fofi is set again on each copied face, after the face copy constructor has
                // run.
                FaceElementList.Add(new StructuralElement2DFaceMembrane(Face) { Is_Fofi = Face.Is_Fofi });
            }
        }
        // Same membrane on a new (e.g. deformed) Brep
        public StructuralElement2DMembrane(StructuralElement2DMembrane Membrane, Brep Brep, RefinementSurface Refinement) : this(Membrane) {
            Geometry = Brep;
            this.Refinement = Refinement;
            FaceElementList = new List<StructuralElement2DFace>();
            for (int i = 0; i < Brep.Faces.Count; i++) {
                // Math.Min maps surplus new faces onto the last old face. For example, 2 old faces
                // and 3 new ones use old faces 0, 1, 1. The old list must hold at least one face.
                StructuralElement2DFaceMembrane Face = Membrane.FaceElementList[Math.Min(i, Membrane.FaceElementList.Count - 1)] as StructuralElement2DFaceMembrane;
                // null is passed as the reference face, and the initializer then sets the old
                // face's Ref_Geometry, so the reference follows the old face rather than the new
                // Brep.
                FaceElementList.Add(new StructuralElement2DFaceMembrane(Brep.Faces[i], Face.Material, Face.Thickness, Face.Prestress1, Face.Prestress2, Face.Prestress12, Face.Direction1, Face.Direction2, Refinement, new CouplingFeatures(Face.GroupID, Face.CouplingIDs), Face.ProjectionType, Face.Is_Fofi, null) { Ref_Geometry = Face.Ref_Geometry });
            }
        }

        public override string getName() {
            return "StructuralElement2DMembrane";
        }

        public override string ToString() {
            return "Membrane";
        }
    }
}
