using System.Collections.Generic;
using Rhino.Geometry;
using TeDaSharp;
using TeDaSharp.Elements;
using TeDaSharp.Materials;
using TeDaSharp.Refinement;
using TeDaSharp.UserData;
using Quarelin.Sections;

namespace Quarelin.StructuralElements
{
    /// <summary>
    /// The constructor builds a pipe section from the diameter and evaluates it, so Section.Area is
    /// ready when AddUserData runs. AddUserData writes the material id, area, prestress,
    /// refinement, coupling data and an optional reference curve into the curve's user data,
    /// replacing any earlier UserDataCurve.
    /// </summary>
    public class StructuralElement1DCable : StructuralElement1D
    {
        double mDiameter = 0.0;
        double mPrestress = 0.0;
        bool mPrestressLDC = false;

        public double Diameter
        {
            get { return mDiameter; }
            set { mDiameter = value; }
        }

        // prestress as stress (force / area)
        public double Prestress
        {
            get { return mPrestress; }
            set { mPrestress = value; }
        }

        // prestress is controlled by the load curve
        public bool PrestressLDC
        {
            get { return mPrestressLDC; }
            set { mPrestressLDC = value; }
        }

        public StructuralElement1DCable(Curve Curve, ElementMaterial Material, double Diameter, double Prestress, bool PrestressLDC, RefinementCurve Refinement, CouplingFeatures Coupling_Properties, bool Is_Fofi)
        {
            Geometry = Curve;
            this.Material = Material;
            this.Diameter = Diameter;
            Section = new SectionPipe(Diameter, 0.0);
            // SectionValues must run before AddUserData reads Section.Area.
            Section.SectionValues();
            this.Prestress = Prestress;
            this.PrestressLDC = PrestressLDC;
            this.Refinement = Refinement;
            GroupID = Coupling_Properties.GroupID;
            CouplingIDs = Coupling_Properties.CouplingIDs;
            this.Is_Fofi = Is_Fofi;
            mDuplicateGPsRemoved = false;
        }

        /// <summary>
        /// Copies references only: Geometry, Section, Refinement and CouplingIDs are shared with
        /// the source cable, so changing one changes the other. ID and the results are not taken
        /// over.
        /// </summary>
        public StructuralElement1DCable(StructuralElement1DCable Cable)
        {
            Geometry = Cable.Geometry;
            Material = Cable.Material;
            Diameter = Cable.Diameter;
            Section = Cable.Section;
            Prestress = Cable.Prestress;
            PrestressLDC = Cable.PrestressLDC;
            Refinement = Cable.Refinement;
            GroupID = Cable.GroupID;
            CouplingIDs = Cable.CouplingIDs;
            Ref_Geometry = Cable.Ref_Geometry;
            Is_Fofi = Cable.Is_Fofi;
            mDuplicateGPsRemoved = Cable.mDuplicateGPsRemoved;
        }

        public override bool AddUserData()
        {
            // If Geometry is not a Curve, _geo is null, the first access throws, and the catch
            // returns false.
            Curve _geo = this.Geometry as Curve;
            try
            {
                //remove if already in
                UserDataCurve myUserDataCurve = _geo.UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
                // Removing any existing UserDataCurve first leaves only one on the curve, so
                // repeated calls don't stack data.
                if (myUserDataCurve != null)
                {
                    _geo.UserData.Remove(myUserDataCurve);
                }
                UserDataCurve udC = new UserDataCurve();
                _geo.UserData.Add(udC);

                // The id returned for the material is the reference stored in the element data.
                int matID = TeDaSharpPlugIn.Instance.AddMaterial(Material);

                // The PrestressLDC flag is passed as 1 or 0.
                udC.myElementDataCurve.addElementData(new ElementCurveCable(matID, Section.Area, Prestress, PrestressLDC ? 1 : 0, Is_Fofi));
                udC.myElementDataCurve.element.refinement = Refinement as RefinementCurve;
                udC.myElementDataCurve.GroupID = GroupID;
                udC.myElementDataCurve.CouplingIDs = CouplingIDs;

                if (Ref_Geometry != null)
                {
                    // The reference curve is duplicated, and the duplicate gets the element
                    // curve's domain so equal parameters correspond on both. Ref_Geometry itself
                    // is not modified.
                    Curve c_new = (Ref_Geometry as Curve).DuplicateCurve();
                    c_new.Domain = _geo.Domain;
                    udC.myElementDataCurve.addHasReferenceElementData(c_new);
                }

                return true;
            }
            catch
            {
                // Any exception yields false. The old user data may already have been removed and
                // the new data partly filled.
                return false;
            }
        }

        public override string getName()
        {
            return "StructuralElement1DCable";
        }

        public override string ToString()
        {
            return "Cable";
        }
    }
}
