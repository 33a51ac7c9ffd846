/*
 * Pairs Rhino geometry with TeDaSharp analysis data to describe supports, loads, prescribed
 * displacements, point couplings and beams. Support, load and displacement classes mostly store
 * geometry plus flags, direction components and group or coupling ids. The coupling point, sliding
 * point and beam also turn their settings into user data on their geometry through AddUserData.
 * Each of those methods first removes an earlier record of the same type, then adds a new one, and
 * returns false instead of throwing if any step fails. Two structs at the end carry the section
 * axes and prestress settings that the beam passes on.
 */
using System;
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
    /// Holds two points as a support. Unlike the coupling and sliding points, it sets no Geometry
    /// and has no AddUserData, so only the two points and the base flags describe it.
    /// </summary>
    public class StructuralElementConnectingPoint : StructuralBcElementSupport
    {
        Point3d mPoint1;
        Point3d mPoint2;

        public Point3d Point1
        {
            get { return mPoint1; }
            set { mPoint1 = value; }
        }

        public Point3d Point2
        {
            get { return mPoint2; }
            set { mPoint2 = value; }
        }


        //default constructor 
        public StructuralElementConnectingPoint()
        {

        }

        /// <summary>
        /// Holds all three translations and leaves every rotation flag, from rotX through rotT3,
        /// false. The two points are only stored.
        /// </summary>
        public StructuralElementConnectingPoint(Point3d _Point1, Point3d _Point2)
        {
            Point1 = _Point1;
            Point2 = _Point2;
            dispX = true;
            dispY = true;
            dispZ = true;
            clamped = clamped;
            rotX = false;
            rotY = false;
            rotZ = false;
            rotT1 = false;
            rotT2 = false;
            rotT3 = false;
        }

        /// <summary>
        /// getName returns the type's identifier and ToString a shorter display label. Every class
        /// below repeats this pairing.
        /// </summary>
        public override string getName()
        {

            return "StructuralElementConnectingPoint";
        }

        public override string ToString()
        {
            return "ConnectingPoints";
        }
    }


    /// <summary>
    /// Couples a point to two curves about a reference axis. The axis stays a vector until
    /// AddUserData turns it into a three-element array.
    /// </summary>
    public class StructuralElementCouplingPointAxis : StructuralBcElementSupport
    {
        Point3d mPoint1;
        Curve mCurve1;
        Curve mCurve2;
        Vector3d mAxis;

        public Point3d Point1
        {
            get { return mPoint1; }
            set { mPoint1 = value; }
        }

        public Curve Curve1
        {
            get { return mCurve1; }
            set { mCurve1 = value; }
        }

        public Curve Curve2
        {
            get { return mCurve2; }
            set { mCurve2 = value; }
        }

        public Vector3d Axis
        {
            get { return mAxis; }
            set { mAxis = value; }
        }


        //default constructor 
        public StructuralElementCouplingPointAxis()
        {

        }

        /// <summary>
        /// Wraps the point in a Rhino Point as Geometry, which AddUserData reads back. Translations
        /// are held and rotations left free, as in the connecting point.
        /// </summary>
        public StructuralElementCouplingPointAxis(Point3d _Point1, Curve _Curve1, Curve _Curve2, Vector3d axis)
        {
            Point1 = _Point1;
            Curve1 = _Curve1;
            Curve2 = _Curve2;

            // AddUserData casts Geometry back to Point. A Geometry of any other type makes that
            // cast yield null, so the method fails and returns false.
            this.Geometry = new Point(_Point1);

            Axis = axis;
            dispX = true;
            dispY = true;
            dispZ = true;
            clamped = clamped;
            rotX = false;
            rotY = false;
            rotZ = false;
            rotT1 = false;
            rotT2 = false;
            rotT3 = false;
        }


        /// <summary>
        /// Builds the coupling record on the point geometry. For each curve it takes the parameter
        /// of the closest point on that curve. The first parameter is stored both as u and as the
        /// first coupling domain. Any exception is swallowed and reported as false, including a
        /// null Curve1 or Curve2 or a Geometry that is not a Point.
        /// </summary>
        public bool AddUserData()
        {
            Point _geo = this.Geometry as Point;
            try
            {
                UserDataPoint myUserDataPoint = _geo.UserData.Find(typeof(UserDataPoint)) as UserDataPoint;
                // Removing an older record first leaves at most one UserDataPoint on the point
                // after a successful call.
                if (myUserDataPoint != null)
                {
                    _geo.UserData.Remove(myUserDataPoint);
                }

                UserDataPoint udP = new UserDataPoint();
                double t1 = -1;
                // The parameter is measured on the NURBS conversion of the curve. The sliding
                // point below asks the curves directly instead.
                Curve1.ToNurbsCurve().ClosestPoint(_geo.Location, out t1);

                double t2 = -1;
                Curve2.ToNurbsCurve().ClosestPoint(_geo.Location, out t2);

                // Example: an axis of (0, 0, 1) becomes the array {0, 0, 1}.
                double[] mRefr = { mAxis.X, mAxis.Y, mAxis.Z };

                // The two flags and the axis array go to the constructor. The parameters and
                // curves are filled in on the lines after it.
                udP.coupling = new BRepElementVertexCouplingCrvCrv(false, true, mRefr);
                udP.coupling.u = t1;
                (udP.coupling as BRepElementVertexCouplingCrvCrv).couplingDomainCrv1 = t1;
                (udP.coupling as BRepElementVertexCouplingCrvCrv).couplingDomainCrv2 = t2;
                (udP.coupling as BRepElementVertexCouplingCrvCrv).Crv1 = Curve1;
                (udP.coupling as BRepElementVertexCouplingCrvCrv).Crv2 = Curve2;

                // The record is added only after every field is set. If an earlier step throws,
                // the point keeps no UserDataPoint at all, because the old one was already
                // removed.
                _geo.UserData.Add(udP);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public override string getName()
        {

            return "StructuralElementCouplingPointAxis";
        }

        public override string ToString()
        {
            return "CouplingPointAxis";
        }
    }



    /// <summary>
    /// Base for prescribed displacements: a vector, an LDCurve and group and coupling ids. The
    /// parameterless constructor leaves CouplingIDs as an empty list. The other constructors here
    /// replace it with the single id 0.
    /// </summary>
    public class StructuralElementDisplacement
    {

        protected Vector3d mVector;
        /// <summary>
        /// Only stored here. Nothing in these classes reads it back.
        /// </summary>
        LDCurve mLDCurve;
        int mGroupID = 0;
        List<int> mCouplingIDs = new List<int>();

        public Vector3d Vector
        {
            get { return mVector; }
            set { mVector = value; }
        }

        public LDCurve LDCurve
        {
            get { return mLDCurve; }
            set { mLDCurve = value; }
        }
        public int GroupID
        {
            get { return mGroupID; }
            set { mGroupID = value; }
        }
        public List<int> CouplingIDs
        {
            get { return mCouplingIDs; }
            set { mCouplingIDs = value; }
        }

        //default constructor 
        public StructuralElementDisplacement()
        {

        }

        /// <summary>
        /// Stores Vector and LDCurve as given and resets GroupID to 0.
        /// </summary>
        public StructuralElementDisplacement(Vector3d Vector, LDCurve LDCurve)
        {
            this.Vector = Vector;
            this.LDCurve = LDCurve;
            this.GroupID = 0;
            this.CouplingIDs = new List<int>() { 0 };
        }

        /// <summary>
        /// Virtual so the curve and point subclasses can report their own identifiers.
        /// </summary>
        public virtual string getName()
        {
            return "StructuralElementDisplacement";
        }

        public override string ToString()
        {
            return "Displacement";
        }
    }

/// <summary>
/// Adds only a curve to the base displacement data.
/// </summary>
public class StructuralElementDisplacementCurve: StructuralElementDisplacement
{
        Curve mCurve;

        public Curve Curve
        {
            get { return mCurve; }
            set { mCurve = value; }
        }

        //default constructor 
        public StructuralElementDisplacementCurve()
        {

        }

        /// <summary>
        /// Sets the base properties directly rather than chaining to the base constructor. The base
        /// field initializer therefore runs first, and its empty list is then replaced by {0}.
        /// </summary>
        public StructuralElementDisplacementCurve(Curve Curve, Vector3d Vector, LDCurve LDCurve)
        {
            this.Curve = Curve;
            this.Vector = Vector;
            this.LDCurve = LDCurve;
            this.GroupID = 0;
            this.CouplingIDs = new List<int>() { 0 };
        }

        public override string getName()
        {
            return "StructuralElementDisplacementCurve";
        }

        public override string ToString()
        {
            return "CurveDisplacement";
        }
    }


/// <summary>
/// Point load on the StructuralBcElementLoad base. The direction is kept as three separate
/// components next to a factor and a type string.
/// </summary>
public class StructuralElementLoadPoint: StructuralBcElementLoad
    {
        Point3d mPoint;

        public Point3d Point
        {
            get { return mPoint; }
            set { mPoint = value; }
        }

        //default constructor 
        public StructuralElementLoadPoint()
        {

        }

        /// <summary>
        /// The ldcomid list is stored by reference, so later changes to the caller's list also
        /// appear in LdComIDs. Coupling ids start as {0}.
        /// </summary>
        public StructuralElementLoadPoint(Point3d Point, double directionX, double directionY, double directionZ, double factor, string type, List<int> ldcomid)
        {
            this.Point = Point;
            this.directionX = directionX;
            this.directionY = directionY;
            this.directionZ = directionZ;
            this.factor = factor;
            this.type = type;
            this.GroupID = 0;
            this.CouplingIDs = new List<int>() { 0 };
            this.LdComIDs = ldcomid;
        }

        public override string getName()
        {
            return "StructuralElementLoadPoint";
        }


        public override string ToString()
        {
            return "PointLoad";
        }
    }


/// <summary>
/// Point counterpart of the curve displacement: a position plus the base vector and LDCurve.
/// </summary>
public class StructuralElementDisplacementPoint : StructuralElementDisplacement
{
        Point3d mPoint;

        public Point3d Point
        {
            get { return mPoint; }
            set { mPoint = value; }
        }

        //default constructor 
        public StructuralElementDisplacementPoint()
        {

        }

        /// <summary>
        /// Same defaults as the other displacement constructors: group 0 and coupling ids {0}.
        /// </summary>
        public StructuralElementDisplacementPoint(Point3d Point, Vector3d Vector, LDCurve LDCurve)
        {
            this.Point = Point;
            this.Vector = Vector;
            this.LDCurve = LDCurve;
            this.GroupID = 0;
            this.CouplingIDs = new List<int>() { 0 };
        }

        public override string getName()
        {
            return "StructuralElementDisplacementPoint";
        }

        public override string ToString()
        {
            return "PointDisplacement";
        }
    }


    /// <summary>
    /// Point that slides along two curves. For each curve, a flag tells whether its parameter is
    /// fixed.
    /// </summary>
    public class StructuralElementSlidingPoint : StructuralBcElementSupport
    {

        Point3d mPoint1;
        Curve mCurve1;
        Curve mCurve2;
        /// <summary>
        /// Copied into FixedPara1 and FixedPara2 of the sliding record when AddUserData runs.
        /// </summary>
        bool mFixedCrv1;
        bool mFixedCrv2;

        public Point3d Point1
        {
            get { return mPoint1; }
            set { mPoint1 = value; }
        }

        public Curve Curve1
        {
            get { return mCurve1; }
            set { mCurve1 = value; }
        }

        public Curve Curve2
        {
            get { return mCurve2; }
            set { mCurve2 = value; }
        }

        public bool FixedCrv1
        {
            get { return mFixedCrv1; }
            set { mFixedCrv1 = value; }
        }
        public bool FixedCrv2
        {
            get { return mFixedCrv2; }
            set { mFixedCrv2 = value; }
        }


        //default constructor 
        public StructuralElementSlidingPoint()
        {

        }

        /// <summary>
        /// Like the coupling point, it stores a Rhino Point as Geometry for AddUserData.
        /// Translations are held and rotations left free.
        /// </summary>
        public StructuralElementSlidingPoint(Point3d _Point1, Curve _Curve1, bool fixedCrv1, Curve _Curve2, bool fixedCrv2)
        {

            Point1 = _Point1;
            Curve1 = _Curve1;
            Curve2 = _Curve2;
            this.Geometry = new Point(_Point1);
            FixedCrv1 = fixedCrv1;
            FixedCrv2 = fixedCrv2;
            dispX = true;
            dispY = true;
            dispZ = true;
            clamped = clamped;
            rotX = false;
            rotY = false;
            rotZ = false;
            rotT1 = false;
            rotT2 = false;
            rotT3 = false;
        }

        /// <summary>
        /// Builds the sliding record on the point geometry. It follows the same remove, build, add
        /// order as the coupling point and returns false on any exception. The closest-point
        /// parameters are measured on Curve1 and Curve2 themselves, not on NURBS conversions.
        /// </summary>
        public bool AddUserData()
        {
            Point _geo = this.Geometry as Point;
            try
            {

                UserDataPoint myUserDataPoint = _geo.UserData.Find(typeof(UserDataPoint)) as UserDataPoint;
                if (myUserDataPoint != null)
                {
                    _geo.UserData.Remove(myUserDataPoint);
                }

                UserDataPoint udP = new UserDataPoint();
                double t1 = -1;
                // t1 and t2 start at -1, but an out argument is always assigned by the call. The
                // starting value is never read.
                Curve1.ClosestPoint(_geo.Location, out t1);

                double t2 = -1;
                Curve2.ClosestPoint(_geo.Location, out t2);

                // The closest parameters go in the first and third positions of the constructor.
                // The flags and curves are set on the lines after it.
                udP.sliding = new BRepElementVertexSlidingPtCrv(t1, -1, t2, -1);
                udP.sliding.FixedPara1 = FixedCrv1;
                udP.sliding.FixedPara2 = FixedCrv2;
                udP.sliding.Crv1 = Curve1;
                udP.sliding.Crv2 = Curve2;
                // Added last, so a failure above leaves the point with no UserDataPoint.
                _geo.UserData.Add(udP);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public override string getName()
        {

            return "StructuralElementSlidingPoint";
        }

        public override string ToString()
        {
            return "SlidingPoints";
        }

    }


    /// <summary>
    /// Point support whose fixity flags all come from the caller.
    /// </summary>
    public class StructuralElementSupportPoint : StructuralBcElementSupport
    {
        Point3d mPoint;

        public Point3d Point
        {
            get { return mPoint; }
            set { mPoint = value; }
        }

        //default constructor 
        public StructuralElementSupportPoint()
        {

        }
        /// <summary>
        /// Every flag and the directions list are stored as passed, with no check on how they
        /// combine. The directions list is shared with the caller by reference.
        /// </summary>
        public StructuralElementSupportPoint(Point3d Point, bool dispX, bool dispY, bool dispZ, bool clamped, bool rotX, bool rotY, bool rotZ, bool rotT1, bool rotT2, bool rotT3, List<Vector3d> directions)
        {
            this.Point = Point;
            this.dispX = dispX;
            this.dispY = dispY;
            this.dispZ = dispZ;
            this.clamped = clamped;
            this.rotX = rotX;
            this.rotY = rotY;
            this.rotZ = rotZ;
            this.rotT1 = rotT1;
            this.rotT2 = rotT2;
            this.rotT3 = rotT3;
            this.directions = directions;
            this.GroupID = 0;
            this.CouplingIDs = new List<int>() { 0 };
            this.CouplingIDs = new List<int>() { 1 };
        }


        public override string getName()
        {

            return "StructuralElementSupportPoint";
        }

        public override string ToString()
        {
            return "PointSupport";
        }

    }


    /// <summary>
    /// Curve support with the same flags and directions as the point support.
    /// </summary>
    public class StructuralBcElementSupportCurve : StructuralBcElementSupport
    {
        Curve mCurve;
        public Curve Curve
        {
            get { return mCurve; }
            set { mCurve = value; }
        }

        //default constructor 
        public StructuralBcElementSupportCurve()
        {

        }
        /// <summary>
        /// Stores each flag as given. Group 0 and coupling ids {0} are the defaults.
        /// </summary>
        public StructuralBcElementSupportCurve(Curve Curve, bool dispX, bool dispY, bool dispZ, bool clamped, bool rotX, bool rotY, bool rotZ, bool rotT1, bool rotT2, bool rotT3, List<Vector3d> directions)
        {
            this.Curve = Curve;
            this.dispX = dispX;
            this.dispY = dispY;
            this.dispZ = dispZ;
            this.clamped = clamped;
            this.rotX = rotX;
            this.rotY = rotY;
            this.rotZ = rotZ;
            this.rotT1 = rotT1;
            this.rotT2 = rotT2;
            this.rotT3 = rotT3;
            this.directions = directions;
            this.GroupID = 0;
            this.CouplingIDs = new List<int>() { 0 };
        }

        public override string getName()
        {
            return "StructuralBcElementSupportCurve";
        }

        public override string ToString()
        {
            return "SupportCurve";
        }
    }


    /// <summary>
    /// Curve counterpart of the point load.
    /// </summary>
    public class StructuralBcElementLoadCurve : StructuralBcElementLoad
    {
        Curve mCurve;

        public Curve Curve
        {
            get { return mCurve; }
            set { mCurve = value; }
        }

        //default constructor 
        public StructuralBcElementLoadCurve()
        {

        }

        /// <summary>
        /// As in the point load, ldcomid is kept by reference.
        /// </summary>
        public StructuralBcElementLoadCurve(Curve Curve, double directionX, double directionY, double directionZ, double factor, string type, List<int> ldcomid)
        {
            this.Curve = Curve;
            this.directionX = directionX;
            this.directionY = directionY;
            this.directionZ = directionZ;
            this.factor = factor;
            this.type = type;
            this.GroupID = 0;
            this.CouplingIDs = new List<int>() { 0 };
            this.LdComIDs = ldcomid;
        }

        public override string getName()
        {
            return "StructuralBcElementLoadCurve";
        }

        public override string ToString()
        {
            return "CurveLoad";
        }

    }



    /// <summary>
    /// Beam element on a curve. It holds the material, section, refinement, hinge flags, section
    /// axes and prestress settings. AddUserData turns all of these into a TeDaSharp beam record
    /// attached to the curve.
    /// </summary>
    public class StructuralElement1DBeam : StructuralElement1D
    {
        double mDiameter = 0.0;
        /// <summary>
        /// Must hold at least three entries by the time AddUserData runs, which reads indexes 0, 1
        /// and 2.
        /// </summary>
        bool[] mHingeStartEnd;
        List<double> mSectionValues;
        CurveLoad mCurveLoad;
        /// <summary>
        /// Each entry pairs a curve parameter with an axis vector and becomes one base vector in
        /// the user data.
        /// </summary>
        List<SectionAxis> mSectionAxis;
        PrestressPropertiesBeam mPrestressProp;


        public double Diameter
        {
            get { return mDiameter; }
            set { mDiameter = value; }
        }

        public bool[] HingeStartEnd
        {
            get { return mHingeStartEnd; }
            set { mHingeStartEnd = value; }
        }

        public List<double> SectionValues
        {
            get { return mSectionValues; }
            set { mSectionValues = value; }
        }

        public CurveLoad CurveLoad
        {
            get { return mCurveLoad; }
            set { mCurveLoad = value; }
        }

        public List<SectionAxis> Sections
        {
            get { return mSectionAxis; }
            set { mSectionAxis = value; }
        }

        public PrestressPropertiesBeam PrestressProp
        {
            get { return mPrestressProp; }
            set { mPrestressProp = value; }
        }


        public StructuralElement1DBeam()
        {

        }

        /// <summary>
        /// Takes its group and coupling ids from Coupling_Properties, so a null there throws here.
        /// Additional_Dofs and Ref_Geometry are left unset, and both flags start false.
        /// </summary>
        public StructuralElement1DBeam(Curve Curve, ElementMaterial Material, Section Section, RefinementCurve Refinement, bool[] HingeStartEnd,  CurveLoad CurveLoad, List<SectionAxis> Sections, CouplingFeatures Coupling_Properties, PrestressPropertiesBeam Prestress)
        {
            Geometry = Curve;
            this.Material = Material;
            this.Section = Section;
            this.Refinement = Refinement;
            this.HingeStartEnd = HingeStartEnd;
            this.CurveLoad = CurveLoad;
            this.Sections = Sections;
            GroupID = Coupling_Properties.GroupID;
            CouplingIDs = Coupling_Properties.CouplingIDs;
            PrestressProp = Prestress;
            Is_Fofi = false;
            mDuplicateGPsRemoved = false;
        }

        /// <summary>
        /// Shallow copy. The curve, hinge array, Sections list, CouplingIDs and Ref_Geometry are
        /// shared with the source, so changing one of them through either beam affects both.
        /// PrestressProp is a struct and is copied by value.
        /// </summary>
        public StructuralElement1DBeam(StructuralElement1DBeam Beam)
        {
            Geometry = Beam.Geometry;
            Material = Beam.Material;
            Section = Beam.Section;
            Refinement = Beam.Refinement;
            HingeStartEnd = Beam.HingeStartEnd;
            CurveLoad = Beam.CurveLoad;
            Sections = Beam.Sections;
            GroupID = Beam.GroupID;
            CouplingIDs = Beam.CouplingIDs;
            Additional_Dofs = Beam.Additional_Dofs;
            PrestressProp = Beam.PrestressProp;
            Ref_Geometry = Beam.Ref_Geometry;
            Is_Fofi = Beam.Is_Fofi;
            mDuplicateGPsRemoved = Beam.mDuplicateGPsRemoved;
        }

        /// <summary>
        /// Translates the beam into a UserDataCurve on its geometry. Any failure, such as a
        /// Geometry that is not a Curve, null Sections, fewer than four section values or fewer
        /// than three hinge flags, is caught and returns false.
        /// </summary>
        public override bool AddUserData()
        {
            
            Curve _geo = this.Geometry as Curve;
            try
            {
                //remove if alerdy in
                UserDataCurve myUserDataCurve = _geo.UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
                if (myUserDataCurve != null)
                {
                    _geo.UserData.Remove(myUserDataCurve);
                }
                //new Userdatacurve

                UserDataCurve udC = new UserDataCurve();
                // The record is attached before it is filled. Later additions are made on the same
                // object and so appear on the curve. If a later step throws, this partly filled
                // record stays attached.
                _geo.UserData.Add(udC);


                // Fills base vectors only while the list is empty. Example: SectionAxis(0.5, (0,
                // 0, 1)) becomes {0.5, 0, 0, 1}, that is, the parameter followed by the axis
                // components.
                if (udC.base_vecs.Count < 1)
                {
                    for (int i = 0; i < Sections.Count; i++)
                    {
                        double[] vec_data_1 = { Sections[i].mT, Sections[i].mAxis.X, Sections[i].mAxis.Y, Sections[i].mAxis.Z };
                        udC.base_vecs.Add(vec_data_1);
                    }
                }

                // Additional degrees of freedom are copied only when the list exists and has
                // entries. Otherwise the element data keeps whatever UserDataCurve created.
                if (Additional_Dofs != null)
                {
                    if (Additional_Dofs.Count > 0)
                    {
                        udC.myElementDataCurve.additionalDofs = Additional_Dofs;
                    }
                }


                // Registers the material with the plugin instance and uses the returned id in the
                // beam record.
                int matID = TeDaSharpPlugIn.Instance.AddMaterial(Material);

                // The first four section values feed the beam constructor, so a shorter list
                // throws and the method returns false.
                List<double> sec = Section.SectionValues();

                double alpha_G = 0;
                double inner_diameter = 0;
                double o_diameter = 0;

                // A pipe whose inner diameter is below 1e-14 passes its diameter as the outer
                // diameter. Any other section leaves that argument at zero.
                if (Section is SectionPipe)
                {
                    if ((Section as SectionPipe).InnerDiameter < 0.00000000000001)
                    {
                        o_diameter = (Section as SectionPipe).Diameter;
                    }

                }


                // The prestress values come field by field from the struct. A beam built without
                // prestress still works, because a default struct holds false and zero.
                udC.myElementDataCurve.addElementData(new ElementCurveBeam(matID, 1, o_diameter, alpha_G, inner_diameter, sec[0], sec[1], sec[2], sec[3], udC.base_vecs, 2.0, 2.0, PrestressProp.mPrestressCurve, PrestressProp.mAutomaticPrestressBend1, PrestressProp.mAutomaticPrestressBend2, PrestressProp.mAutomaticPrestressTor, PrestressProp.mPrestress, PrestressProp.mPrestressBend1, PrestressProp.mPrestressBend2, PrestressProp.mPrestressTor));
                udC.myElementDataCurve.element.refinement = Refinement as RefinementCurve;
                // Group and coupling ids travel with the element data so that grouped or coupled
                // elements can be matched later.
                udC.myElementDataCurve.GroupID = GroupID;
                udC.myElementDataCurve.CouplingIDs = CouplingIDs;


                // Each set flag triggers its own call with only that position true. Example: flags
                // {true, false, true} make two calls, one for the start and one for the third
                // position.
                if (HingeStartEnd[0])
                {
                    udC.myElementDataCurve.addHingStartEnd(true, false, false);
                }
                if (HingeStartEnd[1])
                {
                    udC.myElementDataCurve.addHingStartEnd(false, true, false);
                }
                if (HingeStartEnd[2])
                {
                    udC.myElementDataCurve.addHingStartEnd(false, false, true);
                }

                // Works on a duplicate of the reference geometry, so Ref_Geometry itself is
                // unchanged. The duplicate takes the beam curve's domain, so one parameter value
                // refers to matching places on both curves. A reference that is not a Curve makes
                // the cast yield null and the method return false.
                if (Ref_Geometry != null)
                {
                    Curve c_new = (Ref_Geometry as Curve).DuplicateCurve();
                    c_new.Domain = _geo.Domain;
                    Curve mRefCurve = c_new;

                    udC.myElementDataCurve.addHasReferenceElementData(mRefCurve);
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
            return "StructuralElement1DBeam";
        }

        public override string ToString()
        {
            return "Beam";
        }
    }

    /// <summary>
    /// Curve parameter plus axis vector, read by the beam when it builds its base vectors.
    /// </summary>
    public struct SectionAxis
    {
        double t;
        Vector3d Axis;

        public double mT { get { return t; } set { t = value; } }
        public Vector3d mAxis { get { return Axis; } set { Axis = value; } }

        /// <summary>
        /// The : this() call zeroes both fields first. C# requires a struct's fields to be
        /// definitely assigned before its properties are used.
        /// </summary>
        public SectionAxis(double t, Vector3d axis) : this()
        {
            mT = t;
            mAxis = axis;
        }
    }

    /// <summary>
    /// Prestress settings that the beam passes one by one to the TeDaSharp beam record. A default
    /// instance has every flag false and every value zero.
    /// </summary>
    public struct PrestressPropertiesBeam
    {
        bool prestressCurve;
        bool automaticPrestressBend1;
        bool automaticPrestressBend2;
        bool automaticPrestressTor;
        double prestress;
        double prestressBend1;
        double prestressBend2;
        double prestressTor;

        public bool mPrestressCurve { get { return prestressCurve; } set { prestressCurve = value; } }
        public bool mAutomaticPrestressBend1 { get { return automaticPrestressBend1; } set { automaticPrestressBend1 = value; } }
        public bool mAutomaticPrestressBend2 { get { return automaticPrestressBend2; } set { automaticPrestressBend2 = value; } }
        public bool mAutomaticPrestressTor { get { return automaticPrestressTor; } set { automaticPrestressTor = value; } }
        public double mPrestress { get { return prestress; } set { prestress = value; } }
        public double mPrestressBend1 { get { return prestressBend1; } set { prestressBend1 = value; } }
        public double mPrestressBend2 { get { return prestressBend2; } set { prestressBend2 = value; } }
        public double mPrestressTor { get { return prestressTor; } set { prestressTor = value; } }

        /// <summary>
        /// As in SectionAxis, : this() is needed so the constructor can assign through the
        /// properties.
        /// </summary>
        public PrestressPropertiesBeam(bool prestressCurve, bool automaticPrestressBend1, bool automaticPrestressBend2, bool automaticPrestressTor, double prestress, double prestressBend1, double prestressBend2, double prestressTor) : this()
        {
            mPrestressCurve = prestressCurve;
            mAutomaticPrestressBend1 = automaticPrestressBend1;
            mAutomaticPrestressBend2 = automaticPrestressBend2;
            mAutomaticPrestressTor = automaticPrestressTor;
            mPrestress = prestress;
            mPrestressBend1 = prestressBend1;
            mPrestressBend2 = prestressBend2;
            mPrestressTor = prestressTor;
        }
    }


}
