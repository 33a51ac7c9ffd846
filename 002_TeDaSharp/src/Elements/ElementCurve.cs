/*
 * Describes curve-based structural elements (beam, cable, sliding cable), position-bound supports
 * on a curve, and a holder for referenced geometry, and turns each into export records. Each
 * element constructor checks the material ID and gives the curve a fresh RefinementCurve. It then
 * registers a property object with the TeDaSharpPlugIn singleton and keeps the returned ID. That
 * ID later appears as PROP in the DE-EL text line and its JSON twin. Kratos dictionaries follow
 * one shared shape: element or condition name, cad and iga model part names built from the element
 * index, and parameters listing cad/iga variable pairs. Supports render as DE-SUP text lines or
 * JSON records whose TYPE tokens depend on the constrained axes and on whether a reference is
 * present.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rhino.DocObjects;
using Rhino.Geometry;
using TeDaSharp.UserData;
using TeDaSharp.Refinement;

namespace TeDaSharp.Elements
{ public class ElementCurve : Element
    {
        #region Member
        /// <summary>
        /// Refinement settings of the curve; the Carat refinement getters only forward to this
        /// object, so it must be assigned before they are called.
        /// </summary>
        private RefinementCurve _refinement;
        public RefinementCurve refinement { get { return _refinement; } set { _refinement = value; } }
        /// <summary>
        /// ID returned by the plugin when the subclass constructor registers its property; written
        /// as the PROP field on export.
        /// </summary>
        private int _propertyID;
        public int propertyID { get { return _propertyID; } set { _propertyID = value; } }
        #endregion

        #region Constructors
        /// <summary>
        /// Parameterless path that leaves refinement and propertyID unset, so callers must fill
        /// them before exporting.
        /// </summary>
        protected ElementCurve()
        { }
        protected ElementCurve(int MaterialID)
        {
            materialID = MaterialID;
            // An unknown material only prints a warning to the Rhino command line; construction
            // continues and the ID is kept anyway.
            if (TeDaSharpPlugIn.Instance.CheckExistingMaterialID(MaterialID) == false) { Rhino.RhinoApp.WriteLine("Warning: Material does not exist"); }
            refinement = new RefinementCurve();
        }
        #endregion

        /// <summary>
        /// Formats the refinement block for this element index by handing the index to the
        /// RefinementCurve.
        /// </summary>
        public string getCaratRefinement(int elementIndex)
        { return refinement.getCaratRefinement(elementIndex); }
        /// <summary>
        /// JSON counterpart of getCaratRefinement, also produced entirely by the RefinementCurve.
        /// </summary>
        public Dictionary<string, object> getCaratRefinementJSON(int elementIndex)
        { return refinement.getCaratRefinementJSON(elementIndex); }
        /// <summary>
        /// Builds one DE-EL line with fields ID, PART, PROP and NURBS, where the element index
        /// fills both ID and NURBS; e.g. index 3, part 1, propertyID 5 gives "  DE-EL   3   1   5
        /// 3".
        /// </summary>
        public string getCaratDesignElement(int elementIndex, int partIndex = 1, int ref_elementIndex = 0)
        {
            string retVal = "  DE-EL" +
                "   " + elementIndex +
                "   " + partIndex +
                "   " + propertyID +
                "   " + elementIndex;
            if (this.elementHasReference != null)
            {
                // Expects the referenced geometry to be a Curve carrying UserDataCurve; the ID
                // written comes from that user data's element record, and any other geometry makes
                // the cast yield null and the access throw.
                int ref_id = ((((elementHasReference.ReferenceGeoObj as Curve).UserData.Find(typeof(UserDataCurve))) as UserDataCurve).myElementDataCurve).ID;
                retVal += "    NURBS_REF    " + ref_id;
            }
            return retVal;
        }
        /// <summary>
        /// Same fields as the DE-EL line, keyed as ID, PART, PROP and NURBS, with NURBS again equal
        /// to the element index.
        /// </summary>
        public override Dictionary<string, object> getCaratElementJSON(int elementIndex, int partIndex = 1)
        {
            Dictionary<string, object> retVal = new Dictionary<string, object>
            {
                { "ID", elementIndex },
                { "PART", partIndex },
                { "PROP", propertyID },
                { "NURBS", elementIndex }
            };
            if (this.elementHasReference != null)
            {
                // Unlike the text line, the reference ID is read directly from the reference
                // element, not from the curve's user data.
                retVal.Add("NURBS_REF", elementHasReference.ID);
            }
            return retVal;
        }

        /// <summary>
        /// Default for curve types without a Kratos element description; beam, cable and sliding
        /// cable override it.
        /// </summary>
        public virtual Dictionary<string, object> getKratosPropertyElement(int elementIndex)
        {
            return new Dictionary<string, object>();
        }
    }

    #region Structural Elements
    #region Beam
    /// <summary>
    /// Beam curve whose constructor derives section area and moments of inertia from the chosen
    /// profile and registers a beam property with the plugin.
    /// </summary>
    public class ElementCurveBeam : ElementCurve
    {
        #region Member
        // Type of Profile: 0 - User profile, 1 - Rond, 2 - Rectangle
        private int _beam_type;
        public int Type { get { return _beam_type; } set { _beam_type = value; } }
        private double _diameter;
        public double Diameter { get { return _diameter; } set { _diameter = value; } }
        private double _height;
        public double Height { get { return _height; } set { _height = value; } }
        private double _width;
        public double Width { get { return _width; } set { _width = value; } }

        private double _area;
        public double Area { get { return _area; } set { _area = value; } }
        private double _Iy;
        public double Iy { get { return _Iy; } set { _Iy = value; } }
        private double _Iz;
        public double Iz { get { return _Iz; } set { _Iz = value; } }
        private double _It;
        public double It { get { return _It; } set { _It = value; } }
        /// <summary>
        /// Holds two integration values, filled as [gaussU, gaussV] by the constructor.
        /// </summary>
        private double[] _gaussU;
        public double[] Gauss { get { return _gaussU; } set { _gaussU = value; } }

        /// <summary>
        /// Optional local base vectors, stored as given and also passed unchanged to the registered
        /// property; may be null.
        /// </summary>
        private List<double[]> _base_vecs;
        public List<double[]> Base_vecs { get { return _base_vecs; } set { _base_vecs = value; } }

        private bool _is_prestress_ldcrv;
        public bool Is_prestress_ldcrv { get { return _is_prestress_ldcrv; } set { _is_prestress_ldcrv = value; } }
        
        private bool _is_prestress_bend1_auto;
        public bool Is_prestress_bend1_auto { get { return _is_prestress_bend1_auto; } set { _is_prestress_bend1_auto = value; } }

        private bool _is_prestress_bend2_auto;
        public bool Is_prestress_bend2_auto { get { return _is_prestress_bend2_auto; } set { _is_prestress_bend2_auto = value; } }

        private bool _is_prestress_tor_auto;
        public bool Is_prestress_tor_auto { get { return _is_prestress_tor_auto; } set { _is_prestress_tor_auto = value; } }

        private double _prestress;
        public double Prestress { get { return _prestress; } set { _prestress = value; } }

        private double _prestress_bend1;
        public double Prestress_bend1 { get { return _prestress_bend1; } set { _prestress_bend1 = value; } }

        private double _prestress_bend2;
        public double Prestress_bend2 { get { return _prestress_bend2; } set { _prestress_bend2 = value; } }

        private double _prestress_tor;
        public double Prestress_tor { get { return _prestress_tor; } set { _prestress_tor = value; } }

        #endregion

        #region Constructors
        public ElementCurveBeam()
        { }
        public ElementCurveBeam(int MaterialID, int beam_type,
            double diameter = 0, double height = 0, double width = 0,
            double area = 0, double iy = 0, double iz = 0, double it = 0, List<double[]> base_vecs = null,
            double gaussU = 2, double gaussV = 2,
            bool is_prestress_ldcurve = false, bool is_prestress_bend1_auto = false, bool is_prestress_bend2_auto = false, bool is_prestress_tor_auto = false,
            double prestress = 0, double prestress_bend1 = 0, double prestress_bend2 = 0, double prestress_tor = 0)
            : base(MaterialID)
        {
            // Type starts at user profile and is only changed by the geometry branches below, so
            // the beam_type argument does not decide it.
            Type = 0;
            Diameter = diameter;
            Height = height;
            Width = width;
            // Rectangle takes precedence: with height and width both positive it is used even if a
            // diameter is also given.
            if (Height > 0 && Width > 0)
            {
                Type = 2;
                Area = Width * Height;
                // Rectangle formulas; e.g. width 0.2, height 0.4 gives Area 0.08, Iy =
                // 0.2*0.4^3/12 ≈ 0.0010667, Iz = 0.2^3*0.4/12 ≈ 0.0002667.
                Iy = Width * Math.Pow(Height, 3) / 12;
                Iz = Math.Pow(Width, 3) * Height / 12;
                // Torsion uses the smaller side cubed times the larger side over 3; for 0.2 by 0.4
                // that is 0.008*0.4/3 ≈ 0.0010667.
                It = Math.Pow(Math.Min(Width, Height), 3) * Math.Max(Width, Height) / 3;
            }
            else if (Diameter > 0)
            {
                Type = 1;
                // Circle area is D²/4·π; e.g. D = 0.2 gives Area ≈ 0.0314159 and then Iy =
                // Area/16·D² ≈ 0.0000785, with Iz equal by symmetry.
                Area = Math.Pow(Diameter, 2) / 4 * Math.PI;
                Iy = (Area / 16) * Math.Pow(Diameter, 2);
                Iz = Iy;
                // Torsion here grows with the fourth power of the diameter, scaled by a fixed
                // coefficient.
                It = (0.09817477042468103) * Math.Pow(Diameter, 4);
            }
            else if (Height == 0 && Width == 0 && Diameter == 0)
            {
                Area = area;
                Iy = iy;
                Iz = iz;
                It = it;
            }
            Base_vecs = base_vecs;

            Gauss = new double[] { gaussU, gaussV };

            // Only the load-curve flag is stored on the element; the bending and torsion flags and
            // the prestress values go only into the registered property.
            Is_prestress_ldcrv = is_prestress_ldcurve;

            // Passes the computed Type, Area and inertias, not the raw area/iy/iz/it arguments, so
            // the property matches the branch taken above.
            propertyID = TeDaSharpPlugIn.Instance.AddProperty(new ElementProperties.PropertyBeam(0, MaterialID, Type, Diameter, Height, Width, Area, Iy, Iz,
                It, base_vecs, gaussU, gaussV, is_prestress_ldcurve, is_prestress_bend1_auto, is_prestress_bend2_auto, is_prestress_tor_auto, prestress, prestress_bend1, prestress_bend2, prestress_tor));
        }
        #endregion

        /// <summary>
        /// Describes the beam for Kratos as a MeshlessBeamElement on the integration curve named
        /// after the element index, with properties_id set to the material ID.
        /// </summary>
        public override Dictionary<string, object> getKratosPropertyElement(int elementIndex)
        {
            // Four cad-to-iga variable pairs: shape function values, first derivatives,
            // integration weight and second derivatives.
            List<Dictionary<string, object>> propertyDict = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object>
                {
                    { "cad_variable", "NURBS_SHAPE_FUNCTIONS" },
                    { "iga_variable", "SHAPE_FUNCTION_VALUES" }
                },
                new Dictionary<string, object>
                {
                    { "cad_variable", "NURBS_SHAPE_FUNCTION_DERIVATIVES" },
                    { "iga_variable", "SHAPE_FUNCTION_LOCAL_DERIVATIVES" }
                },
                new Dictionary<string, object>
                {
                    { "cad_variable", "INTEGRATION_WEIGHT" },
                    { "iga_variable", "INTEGRATION_WEIGHT" }
                },
                new Dictionary<string, object>
                {
                    { "cad_variable", "NURBS_SHAPE_FUNCTION_SECOND_DERIVATIVES" },
                    { "iga_variable", "SHAPE_FUNCTION_LOCAL_SECOND_DERIVATIVES" }
                }
            };

            Dictionary<string, object> parametersDict = new Dictionary<string, object>
            {
                { "properties_id", materialID },
                { "control_points", "CONTROL_POINT_IDS" },
                { "variables", propertyDict }
            };

            return new Dictionary<string, object>
            {
                { "element_name", "MeshlessBeamElement" },
                { "cad_model_part", new List<string>{"IntegrationDomain.CURVE.CURVE_" + elementIndex.ToString()} },
                { "iga_model_part", "STRUCTURAL_ANALYSIS_" + elementIndex.ToString() },
                { "parameters", parametersDict }
            };
        }
    }
    #endregion

    #region Cable
    /// <summary>
    /// Cable curve that stores its section and prestress settings and registers a cable property
    /// with the plugin.
    /// </summary>
    public class ElementCurveCable : ElementCurve
    {
        #region Member
        private double _area;
        public double area { get { return _area; } set { _area = value; } }
        private double _prestress;
        public double prestress { get { return _prestress; } set { _prestress = value; } }
        /// <summary>
        /// Load-curve switch kept as an int, not a bool, and passed through as an int to the
        /// property.
        /// </summary>
        private int _is_load_curve;
        public int is_load_curve { get { return _is_load_curve; } set { _is_load_curve = value; } }
        private double _gauss;
        public double gauss { get { return _gauss; } set { _gauss = value; } }
        private bool _is_fofi;
        public bool is_fofi { get { return _is_fofi; } set { _is_fofi = value; } }
        #endregion

        #region Constructors
        public ElementCurveCable()
        { }
        /// <summary>
        /// Defaults give unit area and unit prestress, two integration points and is_fofi set to
        /// true.
        /// </summary>
        public ElementCurveCable(int MaterialID, double area = 1, double prestress = 1,
            int is_load_curve = 0, bool is_fofi = true, double gaussU = 2)
            : base(MaterialID)
        {
            this.area = area;
            this.prestress = prestress;
            this.is_load_curve = is_load_curve;
            this.gauss = gaussU;
            this.is_fofi = is_fofi;

            // Registers the same values that are stored on the element; the returned ID becomes
            // the PROP field.
            propertyID = TeDaSharpPlugIn.Instance.AddProperty(new ElementProperties.PropertyCable(0, MaterialID, area, prestress, is_load_curve, gaussU, is_fofi));
        }
        #endregion

        /// <summary>
        /// Same variable layout as the beam, differing only in the element name
        /// MeshlessCableElement.
        /// </summary>
        public override Dictionary<string, object> getKratosPropertyElement(int elementIndex)
        {
            List<Dictionary<string, object>> propertyDict = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object>
                {
                    { "cad_variable", "NURBS_SHAPE_FUNCTIONS" },
                    { "iga_variable", "SHAPE_FUNCTION_VALUES" }
                },
                new Dictionary<string, object>
                {
                    { "cad_variable", "NURBS_SHAPE_FUNCTION_DERIVATIVES" },
                    { "iga_variable", "SHAPE_FUNCTION_LOCAL_DERIVATIVES" }
                },
                new Dictionary<string, object>
                {
                    { "cad_variable", "INTEGRATION_WEIGHT" },
                    { "iga_variable", "INTEGRATION_WEIGHT" }
                },
                new Dictionary<string, object>
                {
                    { "cad_variable", "NURBS_SHAPE_FUNCTION_SECOND_DERIVATIVES" },
                    { "iga_variable", "SHAPE_FUNCTION_LOCAL_SECOND_DERIVATIVES" }
                }
            };

            Dictionary<string, object> parametersDict = new Dictionary<string, object>
            {
                { "properties_id", materialID },
                { "control_points", "CONTROL_POINT_IDS" },
                { "variables", propertyDict }
            };

            return new Dictionary<string, object>
            {
                { "element_name", "MeshlessCableElement" },
                { "cad_model_part", new List<string>{"IntegrationDomain.CURVE.CURVE_" + elementIndex.ToString()} },
                { "iga_model_part", "STRUCTURAL_ANALYSIS_" + elementIndex.ToString() },
                { "parameters", parametersDict }
            };
        }
    }
    #endregion
    #endregion

    #region CurveSupport
    /// <summary>
    /// Support placed at curve parameter u, exported either as displacement, clamp or torsional
    /// clamp records, each in text and JSON form.
    /// </summary>
    public class CurveSupport : StrongSupport
    {
        /// <summary>
        /// Curve parameter of the support; the value -1.0 means no position is written in the text
        /// lines.
        /// </summary>
        private double _u;
        public double u { get { return _u; } set { _u = value; } }

        public CurveSupport()
        { }
        public CurveSupport(double u, bool bool_dispX, bool bool_dispY, bool bool_dispZ, bool bool_rot, bool bool_rot_tor,
            double dispX = 0, double dispY = 0, double dispZ = 0, double rot_tor = 0, List<List<double>> directs = null)
        {
                this.u = u;
                this.bool_dispX = bool_dispX;
                this.bool_dispY = bool_dispY;
                this.bool_dispZ = bool_dispZ;
                this.bool_rot = bool_rot;
                this.bool_rot_tor = bool_rot_tor;
                this.dispX = dispX;
                this.dispY = dispY;
                this.dispZ = dispZ;
                this.rot_tor = rot_tor;
                // A null direction list is replaced by an empty one, so later code can count it
                // without a null check.
                if (directs == null) { directions = new List<List<double>>(); }
                else { directions = directs; }
                // Supports are created with property ID 0.
                this.propertyID = 0;
        }
        /// <summary>
        /// Builds one DE-SUP line: counter, element index, optional position, then comma-separated
        /// displacement tokens, extra directions and a load curve.
        /// </summary>
        public string getDesignLoadSupportParametersDisp(int elementIndex, int counter, bool has_ref)
        {
            string strPosition = "";
            // Position is written with the invariant culture, so the decimal separator is always a
            // point.
            if (this.u != -1.0) strPosition += "u=" + System.Convert.ToString(u, System.Globalization.CultureInfo.InvariantCulture);
            string retVal = "DE-SUP" + "   " + counter + "   " + elementIndex + "   " + strPosition;

            
            // With a reference every constrained axis becomes a NONZERO token without a value,
            // since the prescribed values come from the reference.
            if (has_ref == true)
            {
                if (bool_dispX == true) retVal += " DISP_X_NONZERO";
                if (bool_dispY == true)
                {
                    // A comma is placed before a token only if an earlier axis was written, so no
                    // leading or doubled commas appear.
                    if (bool_dispX == true) retVal += ",";
                    retVal += " DISP_Y_NONZERO";
                }
                if (bool_dispZ == true)
                {
                    if (bool_dispX == true || bool_dispY == true) retVal += ",";
                    retVal += " DISP_Z_NONZERO";
                }
            }
            else
            {
                // Without a reference a non-zero prescribed value becomes "NONZERO = value", while
                // zero stays a plain fix; e.g. X fixed with 0, Y free, Z with 0.5, counter 2,
                // element 4, u 0 gives "DE-SUP   2   4   u=0 DISP_X, DISP_Z_NONZERO = 0.5".
                if (bool_dispX == true)
                {
                    if (dispX != 0) { retVal += " DISP_X_NONZERO = " + dispX.ToString(System.Globalization.CultureInfo.InvariantCulture); }
                    else { retVal += " DISP_X"; }
                }
                if (bool_dispY == true)
                {
                    if (bool_dispX == true) retVal += ",";
                    if (dispY != 0) retVal += " DISP_Y_NONZERO = " + dispY.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    else retVal += " DISP_Y";
                }
                if (bool_dispZ == true)
                {
                    if (bool_dispX == true || bool_dispY == true) retVal += ",";
                    if (dispZ != 0) retVal += " DISP_Z_NONZERO = " + dispZ.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    else retVal += " DISP_Z";
                }
            }
                

            if (directions != null && directions.Count != 0)
            {
                int dIndex = 1;
                foreach (List<double> direction in directions)
                {
                    // Entries with fewer than three components are skipped, and numbering only
                    // advances for written entries, so DIRECTION_n stays consecutive.
                    if (direction.Count > 2)
                    {
                        retVal += "   " + "DIRECTION_" + dIndex + " = " + direction[0].ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + direction[1].ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + direction[2].ToString(System.Globalization.CultureInfo.InvariantCulture);
                        dIndex += 1;
                    }
                }
            }

            // The load curve comes from the base support, and its ID is appended only when one is
            // assigned.
            if (LdCurve != null) retVal += " LD-CURVE " + LdCurve.ID;

            return retVal;
        }
        /// <summary>
        /// JSON form of the displacement support; it lists token names only, without the prescribed
        /// values or directions that the text line carries.
        /// </summary>
        public Dictionary<string, object> getDesignLoadSupportParametersDispJSON(int elementIndex, int counter, bool has_ref)
        {
            List<string> types = new List<string>();
            if (has_ref == true)
            {
                if (bool_dispX == true) types.Add("DISP_X_NONZERO");
                if (bool_dispY == true) types.Add("DISP_Y_NONZERO");
                if (bool_dispZ == true) types.Add("DISP_Z_NONZERO");
            }
            else
            {
                if (bool_dispX == true) types.Add("DISP_X");
                if (bool_dispY == true) types.Add("DISP_Y");
                if (bool_dispZ == true) types.Add("DISP_Z");
            }
            return new Dictionary<string, object>
            {
                { "ID", counter },
                { "DE_ID", elementIndex },
                { "POSITION", u },
                { "TYPE", types }
            };
        }
        /// <summary>
        /// Builds clamp records; a mix of clamped and free axes produces two DE-SUP lines, one for
        /// the clamped axes and one for the coupling axes.
        /// </summary>
        public string getDesignLoadSupportParametersClamp(int elementIndex, int counter, bool has_ref)
        {
            string strPosition = "";
            // Position here uses the current culture, so the decimal separator follows the machine
            // settings.
            if (this.u != -1.0) strPosition += "u=" + System.Convert.ToString(u);
            string retVal = "DE-SUP" + "   " + counter + "   " + elementIndex + "   " + strPosition;
            if (has_ref == true)
            {
                retVal += " CLAMPED_NONZERO";
            }
            else
            {
                // All three axes fixed give a full clamp and none fixed give a full coupling, each
                // on a single line.
                if (bool_dispX == true && bool_dispY == true && bool_dispZ == true) retVal += " CLAMPED";
                else if (bool_dispX == false && bool_dispY == false && bool_dispZ == false) retVal += " CLAMPED_COUPLING";
                else
                {
                    if (bool_dispX == true) retVal += " CLAMPED_X";
                    // Comma rules as in the displacement case; e.g. X and Z fixed with Y free
                    // gives " CLAMPED_X, CLAMPED_Z" and then a second line with "
                    // CLAMPED_Y_COUPLING".
                    if (bool_dispY == true || bool_dispZ == true) { if (bool_dispX == true) retVal += ","; }
                    if (bool_dispY == true) retVal += " CLAMPED_Y";
                    if (bool_dispY == true && bool_dispZ == true) retVal += ",";
                    if (bool_dispZ == true) retVal += " CLAMPED_Z";
                    // The second line takes the next counter value; the increment only affects
                    // this local copy, so the caller's counter does not move even though two IDs
                    // were written.
                    counter++;
                    retVal += "\nDE-SUP" + "   " + counter + "   " + elementIndex + "   " + strPosition;
                    if (bool_dispX == false) retVal += " CLAMPED_X_COUPLING";
                    if (bool_dispY == false || bool_dispZ == false) { if (bool_dispX == false) retVal += ","; }
                    if (bool_dispY == false) retVal += " CLAMPED_Y_COUPLING";
                    if (bool_dispY == false && bool_dispZ == false) retVal += ",";
                    if (bool_dispZ == false) retVal += " CLAMPED_Z_COUPLING";
                }
            }
            return retVal;
        }
        /// <summary>
        /// JSON form of the clamp support, always one record; in the mixed case it lists all three
        /// axes, each as clamped or coupling.
        /// </summary>
        public Dictionary<string, object> getDesignLoadSupportParametersClampJSON(int elementIndex, int counter, bool has_ref)
        {
            List<string> types = new List<string>();
            if (has_ref == true)
            {
                types.Add("CLAMPED_NONZERO");
            }
            else
            {
                if (bool_dispX == true && bool_dispY == true && bool_dispZ == true) types.Add("CLAMPED");
                else if (bool_dispX == false && bool_dispY == false && bool_dispZ == false) types.Add("CLAMPED_COUPLING");
                else
                {
                    types.Add(bool_dispX == true ? "CLAMPED_X" : "CLAMPED_X_COUPLING");
                    types.Add(bool_dispY == true ? "CLAMPED_Y" : "CLAMPED_Y_COUPLING");
                    types.Add(bool_dispZ == true ? "CLAMPED_Z" : "CLAMPED_Z_COUPLING");
                }
            }

            return new Dictionary<string, object>
            {
                { "ID", counter },
                { "DE_ID", elementIndex },
                { "POSITION", u },
                { "TYPE", types }
            };
        }
        /// <summary>
        /// Torsional clamp is a single token, switched to its NONZERO form when a reference exists;
        /// it formats u with the current culture.
        /// </summary>
        public string getDesignLoadSupportParametersClampTor(int elementIndex, int counter, bool has_ref)
        {
            string strPosition = "";
            if (this.u != -1.0) strPosition += "u=" + System.Convert.ToString(u);
            string retVal = "DE-SUP" + "   " + counter + "   " + elementIndex + "   " + strPosition;
            if (has_ref == true)
            {
                retVal += " CLAMPED_TOR_NONZERO";
            }
            else
            {
                retVal += " CLAMPED_TOR";
            }
            return retVal;
        }
        /// <summary>
        /// JSON form of the torsional clamp with the same single token.
        /// </summary>
        public Dictionary<string, object> getDesignLoadSupportParametersClampTorJSON(int elementIndex, int counter, bool has_ref)
        {
            List<string> types = new List<string>();
            if (has_ref == true)
            {
                types.Add("CLAMPED_TOR_NONZERO");
            }
            else
            {
                types.Add("CLAMPED_TOR");
            }

            return new Dictionary<string, object>
            {
                { "ID", counter },
                { "DE_ID", elementIndex },
                { "POSITION", u },
                { "TYPE", types }
            };
        }

        /// <summary>
        /// Describes the support for Kratos as a MeshlessSupportRotationCondition, with the tangent
        /// basis vector added to the variables in place of second derivatives.
        /// </summary>
        public Dictionary<string, object> getKratosProperty(int elementIndex)
        {
            List<Dictionary<string, object>> propertyDict = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object>
                {
                    { "cad_variable", "NURBS_SHAPE_FUNCTIONS" },
                    { "iga_variable", "SHAPE_FUNCTION_VALUES" }
                },
                new Dictionary<string, object>
                {
                    { "cad_variable", "NURBS_SHAPE_FUNCTION_DERIVATIVES" },
                    { "iga_variable", "SHAPE_FUNCTION_LOCAL_DERIVATIVES" }
                },
                new Dictionary<string, object>
                {
                    { "cad_variable", "INTEGRATION_WEIGHT" },
                    { "iga_variable", "INTEGRATION_WEIGHT" }
                },
                new Dictionary<string, object>
                {
                    { "cad_variable", "TANGENTS_BASIS_VECTOR" },
                    { "iga_variable", "TANGENTS" }
                }
            };

            Dictionary<string, object> parametersDict = new Dictionary<string, object>
            {
                { "properties_id", 1 },
                { "control_points", new List<string>{"CONTROL_POINT_IDS"} },
                { "variables", propertyDict }
            };

            return new Dictionary<string, object>
            {
                { "condition_name", "MeshlessSupportRotationCondition" },
                { "cad_model_part", new List<string>{"IntegrationDomain.CURVES.CURVE_" + elementIndex.ToString()} },
                { "iga_model_part", "SUPPORT_" + elementIndex },
                { "parameters", parametersDict }
            };
        }
    }
    #endregion

    #region Pulley
    #region Pulley_sliding cable
    /// <summary>
    /// Sliding cable that stores the same settings as the cable element and registers them as a
    /// cable property.
    /// </summary>
    public class ElementCurveSlidingCable : ElementCurve
    {
        #region Member
        private double _area;
        public double area { get { return _area; } set { _area = value; } }
        private double _prestress;
        public double prestress { get { return _prestress; } set { _prestress = value; } }
        private int _is_load_curve;
        public int is_load_curve { get { return _is_load_curve; } set { _is_load_curve = value; } }
        private double _gauss;
        public double gauss { get { return _gauss; } set { _gauss = value; } }
        private bool _is_fofi;
        public bool is_fofi { get { return _is_fofi; } set { _is_fofi = value; } }
        #endregion

        #region Constructors
        public ElementCurveSlidingCable()
        { }
        public ElementCurveSlidingCable(int MaterialID, double area = 1, double prestress = 1,
            int is_load_curve = 0, bool is_fofi = true, double gaussU = 2)
            : base(MaterialID)
        {
            this.area = area;
            this.prestress = prestress;
            this.is_load_curve = is_load_curve;
            this.gauss = gaussU;
            this.is_fofi = is_fofi;

            // Registers a PropertyCable, so in the property list it cannot be told apart from an
            // ordinary cable.
            propertyID = TeDaSharpPlugIn.Instance.AddProperty(new ElementProperties.PropertyCable(0, MaterialID, area, prestress, is_load_curve, gaussU, is_fofi));
        }
        #endregion

        /// <summary>
        /// Kratos description with the same element name as the cable, but with variable names
        /// given with their full application-qualified prefixes.
        /// </summary>
        public override Dictionary<string, object> getKratosPropertyElement(int elementIndex)
        {
            List<Dictionary<string, object>> propertyDict = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object>
                {
                    { "cad_variable", "KratosMultiphysics.NURBSBRepApplication.SHAPE_FUNCTION_VALUES" },
                    { "iga_variable", "KratosMultiphysics.IGAStructuralMechanicsApplication.SHAPE_FUNCTION_VALUES" }
                },
                new Dictionary<string, object>
                {
                    { "cad_variable", "KratosMultiphysics.NURBSBRepApplication.SHAPE_FUNCTION_DERIVATIVES" },
                    { "iga_variable", "KratosMultiphysics.IGAStructuralMechanicsApplication.SHAPE_FUNCTION_LOCAL_DERIVATIVES" }
                },
                new Dictionary<string, object>
                {
                    { "cad_variable", "KratosMultiphysics.NURBSBRepApplication.INTEGRATION_WEIGHT" },
                    { "iga_variable", "KratosMultiphysics.IGAStructuralMechanicsApplication.INTEGRATION_WEIGHT" }
                },
                new Dictionary<string, object>
                {
                    { "cad_variable", "KratosMultiphysics.NURBSBRepApplication.SHAPE_FUNCTION_SECOND_DERIVATIVES" },
                    { "iga_variable", "KratosMultiphysics.IGAStructuralMechanicsApplication.SHAPE_FUNCTION_LOCAL_SECOND_DERIVATIVES" }
                }
            };

            Dictionary<string, object> parametersDict = new Dictionary<string, object>
            {
                { "properties_id", materialID },
                { "control_points", "KratosMultiphysics.NURBSBRepApplication.CONTROL_POINT_IDS" },
                { "variables", propertyDict }
            };

            return new Dictionary<string, object>
            {
                { "element_name", "MeshlessCableElement" },
                { "cad_model_part", new List<string>{"IntegrationDomain.CURVE.CURVE_" + elementIndex.ToString()} },
                { "iga_model_part", "STRUCTURAL_ANALYSIS_" + elementIndex.ToString() },
                { "parameters", parametersDict }
            };
        }
    }
    #endregion
    #endregion

    #region Has Reference
    /// <summary>
    /// Wraps another geometry object; the DE-EL export reads the referenced curve's user data
    /// through ReferenceGeoObj.
    /// </summary>
    public class ElementHasReference : Element
    {
        private GeometryBase _ReferenceGeoObj;
        public GeometryBase ReferenceGeoObj { get { return _ReferenceGeoObj; } set { _ReferenceGeoObj = value; } }
        public ElementHasReference()
        { }
        public ElementHasReference(GeometryBase ReferenceGeoObj)
        { this.ReferenceGeoObj = ReferenceGeoObj; }
    }
    #endregion
}
