/*
 * Describes the edge elements of a boundary-represented model and turns each one into solver
 * input: "DE-BREP-EL" text lines for the Carat format, matching dictionaries for JSON output, and
 * condition dictionaries for Kratos. The base class holds a property id, a refinement edge and two
 * parametric domains, and supplies default output methods. Each subclass constructor registers a
 * property object with the plug-in singleton and keeps the returned id, which is written as the
 * element's property field. Coupling text reads its tolerance from the active Rhino document or
 * the plug-in setting when the text is built, not when the element is created. Arrays of ids that
 * a constructor does not fill must be assigned before the text methods that index them are called.
 */
using System;
using System.Collections.Generic;

using Rhino;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Collections;

using TeDaSharp;
using TeDaSharp.Refinement;
using TeDaSharp.ElementProperties;

namespace TeDaSharp.Elements
{
    /// <summary>
    /// Base edge element that the connecting, cord and coupling elements build on; its output
    /// methods are virtual so subclasses can replace the text and JSON forms.
    /// </summary>
    public class BRepElementEdge
    {
        /// <summary>
        /// Holds the id returned by the plug-in's property registry; it stays at the int default of
        /// 0 unless a subclass constructor assigns it.
        /// </summary>
        private int property_id;
        public int lastIndex;
        /// <summary>
        /// Refinement data that both Carat refinement methods pass their element index to.
        /// </summary>
        private RefinementEdge element_refinement_edge;

        /// <summary>
        /// Parameter range as start and end; a -1 in either slot counts as unset and turns off the
        /// bracketed-domain form in getCaratBRepElementNURBS.
        /// </summary>
        private double[] domain_u;
        private double[] domain_v;

        public int propertyID
        {
            get { return property_id; }
            set { property_id = value; }
        }

        public RefinementEdge elementRefinementEdge
        {
            get { return element_refinement_edge; }
            set { element_refinement_edge = value; }
        }

        public double[] DomainU
        {
            get { return domain_u; }
            set { domain_u = value; }
        }

        public double[] DomainV
        {
            get { return domain_v; }
            set { domain_v = value; }
        }

        /// <summary>
        /// Only subclasses can construct this, and it runs before every subclass constructor body,
        /// so each derived element begins with its own refinement edge and with both domains unset.
        /// </summary>
        protected BRepElementEdge()
        {
            elementRefinementEdge = new RefinementEdge();

            DomainU = new double[] { -1.0, -1.0 };
            DomainV = new double[] { -1.0, -1.0 };
        }

        /// <summary>
        /// Passes the element index on, so the refinement output carries the same number as the
        /// element line it belongs to.
        /// </summary>
        public virtual string getCaratRefinement(int elementIndex)
        {
            return elementRefinementEdge.getCaratRefinement(elementIndex);
        }

        public virtual Dictionary<string, object> getCaratRefinementJSON(int elementIndex)
        {
            return elementRefinementEdge.getCaratRefinementJSON(elementIndex);
        }

        /// <summary>
        /// Picks one of three outputs: a bracketed domain when both DomainU values are set,
        /// otherwise a patch parameter reference when patchpar is non-zero, otherwise nothing;
        /// numbers are formatted with the current culture.
        /// </summary>
        public virtual string getCaratBRepElementNURBS(int elementIndex, int partIndex, int patchpar, int surfaceIndex)
        {
            if (DomainU[0] != -1.0 && DomainU[1] != -1.0)
            {
                // Example: element 5, part 1, property 3, DomainU {0.2, 0.8}, surface 7 gives "
                // DE-BREP-EL   5   1   3   [0.2 0.8] OF DE-EL 7", and patchpar is not written.
                return "  DE-BREP-EL   " + elementIndex + "   " + partIndex + "   " + propertyID + "   [" + DomainU[0] + " " + DomainU[1] +
                    "] OF DE-EL " + surfaceIndex;
            }
            else if (patchpar != 0)
            {
                // Reached only with an unset domain; for instance patchpar 2 gives "... PATCH_PAR
                // 2 OF DE-EL 7".
                return "  DE-BREP-EL   " + elementIndex + "   " + partIndex + "   " + propertyID + "   PATCH_PAR " + patchpar +
                    " OF DE-EL " + surfaceIndex;
            }

            // With no domain and patchpar 0 the edge yields an empty string, so a caller joining
            // lines adds nothing for it.
            return "";
        }

        /// <summary>
        /// Unlike the text form, this always builds an entry and ignores DomainU; the single patch
        /// parameter and surface are wrapped in one-element lists, the same list shape the coupling
        /// dictionaries fill with two entries.
        /// </summary>
        public virtual Dictionary<string, object> getCaratBRepElementNURBSJSON(int elementIndex, int partIndex, int patchpar, int surfaceIndex)
        {
            return new Dictionary<string, object>
            {
                { "ID", elementIndex },
                { "PART", partIndex },
                { "PROP", propertyID },
                { "PATCHPAR", new List<int>() { patchpar } },
                { "DE-EL", new List<int>() { surfaceIndex } },
            };
        }

        /// <summary>
        /// The base version yields an empty string whatever the arguments; only an override adds
        /// load or support parameters.
        /// </summary>
        public virtual string getDesignLoadSupportParameters(int startIndex, int Index, int elementIndex, bool has_ref)
        {
            return "";
        }

        /// <summary>
        /// The base version gives an empty dictionary, so a caller can merge it without checking
        /// the element type.
        /// </summary>
        public virtual Dictionary<string, object> getDesignLoadSupportParametersJSON(int startIndex, int Index, int elementIndex)
        {
            return new Dictionary<string, object>();
        }
    }

    /// <summary>
    /// Connecting element between two patches; its two parameter ranges come in through the
    /// constructor, and the patch and element ids are assigned later.
    /// </summary>
    public class BRepElementEdgeConnecting : BRepElementEdge
    {
        /// <summary>
        /// Start and end parameters on the first and second edge, written in that order as the two
        /// bracketed ranges.
        /// </summary>
        private double[] connecting_domain_1;
        private double[] connecting_domain_2;

        /// <summary>
        /// Two DE-EL ids and two patch parameter ids, read at index 0 and 1 by
        /// getConnectingElementText; the constructor leaves them null.
        /// </summary>
        private int[] connecting_ids;
        private int[] connecting_pids;

        /// <summary>
        /// Default to -1 when the constructor arguments are left out.
        /// </summary>
        private int m_master_id;
        private int m_slave_id;

        private int m_master_par_id;
        private int m_slave_par_id;

        public double[] connectingDomain1
        {
            get { return connecting_domain_1; }
            set { connecting_domain_1 = value; }
        }

        public double[] connectingDomain2
        {
            get { return connecting_domain_2; }
            set { connecting_domain_2 = value; }
        }

        public int[] connectingIDs
        {
            get { return connecting_ids; }
            set { connecting_ids = value; }
        }

        public int[] connectingParIDs
        {
            get { return connecting_pids; }
            set { connecting_pids = value; }
        }

        public int master_id
        {
            get { return m_master_id; }
            set { m_master_id = value; }
        }

        public int slave_id
        {
            get { return m_slave_id; }
            set { m_slave_id = value; }
        }

        public int master_parid
        {
            get { return m_master_par_id; }
            set { m_master_par_id = value; }
        }

        public int slave_parid
        {
            get { return m_slave_par_id; }
            set { m_slave_par_id = value; }
        }

        /// <summary>
        /// Registers a new coupling property for every instance, so each connecting element writes
        /// its own property id; the four parameters are copied into fresh arrays, so later changes
        /// by the caller do not reach them.
        /// </summary>
        public BRepElementEdgeConnecting(double u1_s, double u1_e, double u2_s, double u2_e, int master_id = -1, int slave_id = -1, int master_parid = -1, int slave_parid = -1)
        {
            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyEdgeCoupling(0));

            connectingDomain1 = new double[2];
            connectingDomain2 = new double[2];

            connectingDomain1[0] = u1_s;
            connectingDomain1[1] = u1_e;
            connectingDomain2[0] = u2_s;
            connectingDomain2[1] = u2_e;

            this.master_id = master_id;
            this.slave_id = slave_id;
            this.master_parid = master_parid;
            this.slave_parid = slave_parid;
        }

        /// <summary>
        /// Part is fixed at 1 and TOL at 0.1. Example: ID 4, property 2, par ids {1,3}, ids
        /// {10,11}, domains [0 1] and [0.5 1] gives "... PATCH_PAR 1 OF DE-EL 10   PATCH_PAR 3 OF
        /// DE-EL 11 TOL=0.1 [0 1][0.5 1]  !Coupling-2D: BRep|BRep"; both id arrays must be set with
        /// two entries first.
        /// </summary>
        public virtual string getConnectingElementText(int ID)
        {
            return "  DE-BREP-EL   " + ID.ToString() + "   " + 1 + "   " + this.propertyID + "   PATCH_PAR " + connectingParIDs[0] + " OF DE-EL " + connectingIDs[0] +
                "   PATCH_PAR " + connectingParIDs[1] + " OF DE-EL " + connectingIDs[1] + " TOL=0.1 [" +
                connectingDomain1[0].ToString() + " " + connectingDomain1[1].ToString() + "][" + connectingDomain2[0].ToString() + " " + connectingDomain2[1].ToString() + "]  !Coupling-2D: BRep|BRep";
        }

        /// <summary>
        /// Reads the patch and surface ids from the arguments rather than from the stored arrays;
        /// each argument array needs at least two entries.
        /// </summary>
        public virtual Dictionary<string, object> getCaratBRepElementNURBSCouplingJSON(int elementIndex, int partIndex, int[] patchparIndex, int[] surfaceIndex)
        {
            return new Dictionary<string, object>
            {
                { "ID", elementIndex },
                { "PART", partIndex },
                { "PROP", propertyID },
                { "PATCHPAR", new List<int>() { patchparIndex[0], patchparIndex[1] } },
                { "DE-EL", new List<int>() { surfaceIndex[0], surfaceIndex[1] } },
                { "DOMAIN", new List<List<double>>() { new List<double>() { connectingDomain1[0], connectingDomain1[1] }, new List<double>() { connectingDomain2[0], connectingDomain2[1] } } },
            };
        }

        /// <summary>
        /// Builds a Kratos condition description in which each CAD-side variable is paired with its
        /// IGA-side variable, listing the master quantities before the slave ones.
        /// </summary>
        public virtual Dictionary<string, object> getKratosProperty()
        {
            var attribute_variables = new List<Dictionary<string, object>>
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
                    { "cad_variable", "KratosMultiphysics.NURBSBRepApplication.TANGENTS_BASIS_VECTOR" },
                    { "iga_variable", "KratosMultiphysics.IGAStructuralMechanicsApplication.TANGENTS" }
                },
                new Dictionary<string, object>
                {
                    { "cad_variable", "KratosMultiphysics.NURBSBRepApplication.SHAPE_FUNCTION_SLAVE" },
                    { "iga_variable", "KratosMultiphysics.IGAStructuralMechanicsApplication.SHAPE_FUNCTION_VALUES_SLAVE" }
                },
                new Dictionary<string, object>
                {
                    { "cad_variable", "KratosMultiphysics.NURBSBRepApplication.SHAPE_FUNCTION_DERIVATIVES_SLAVE" },
                    { "iga_variable", "KratosMultiphysics.IGAStructuralMechanicsApplication.SHAPE_FUNCTION_LOCAL_DERIVATIVES_SLAVE" }
                },
                new Dictionary<string, object>
                {
                    { "cad_variable", "KratosMultiphysics.NURBSBRepApplication.TANGENTS_BASIS_VECTOR_SLAVE" },
                    { "iga_variable", "KratosMultiphysics.IGAStructuralMechanicsApplication.TANGENTS_SLAVE" }
                },
            };

            // properties_id is fixed at 1 and does not follow propertyID; the control points list
            // has a master entry and a slave entry.
            var parameters = new Dictionary<string, object>
            {
                { "properties_id", 1 },
                {
                    "control_points", new List<string>()
                    {
                        "KratosMultiphysics.NURBSBRepApplication.CONTROL_POINT_IDS",
                        "KratosMultiphysics.NURBSBRepApplication.CONTROL_POINT_IDS_SLAVE"
                    }
                },
                { "variables", attribute_variables },
            };

            // The result ties the condition name to a CAD model part list and one IGA model part,
            // with the parameters above nested inside.
            return new Dictionary<string, object>
            {
                { "condition_name", "MeshlessLagrangeCouplingCondition" },
                {
                    "cad_model_part", new List<string>()
                    {
                        "IntegrationDomain.COUPLING_EDGES"
                    }
                },
                { "iga_model_part", "CONTINUITY_EDGES" },
                { "parameters", parameters }
            };
        }
    }

    /// <summary>
    /// Cord edge element carrying prestress, material, cross-section area and a flag, all of which
    /// go into a registered cord property.
    /// </summary>
    public class BRepElementEdgeCord : BRepElementEdge
    {
        private double m_prestress;
        private int material_id;
        private double m_area;
        /// <summary>
        /// Stored as given and passed unchanged to PropertyEdgeCord.
        /// </summary>
        private bool m_is_fofi;

        public double prestress
        {
            get { return m_prestress; }
            set { m_prestress = value; }
        }

        public int materialID
        {
            get { return material_id; }
            set { material_id = value; }
        }

        public double area
        {
            get { return m_area; }
            set { m_area = value; }
        }

        public bool is_fofi
        {
            get { return m_is_fofi; }
            set { m_is_fofi = value; }
        }

        /// <summary>
        /// Runs only the base constructor, so propertyID stays 0 and the cord values keep their
        /// type defaults until set.
        /// </summary>
        public BRepElementEdgeCord()
        {

        }

        /// <summary>
        /// Defaults are prestress 10.0, area 1.0 and flag true; the values are stored first and
        /// then registered, so the fields and the property match at construction, but later
        /// property setters change only this object's fields.
        /// </summary>
        public BRepElementEdgeCord(int materialID, double prestress = 10.0, double area = 1.0, bool _is_fofi = true)
        {
            this.prestress = prestress;
            this.materialID = materialID;
            this.area = area;
            this.is_fofi = _is_fofi;

            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyEdgeCord(0, materialID, prestress, area, _is_fofi));
        }

        /// <summary>
        /// Always writes the patch parameter form with edgeIndex and ignores DomainU; its spacing
        /// differs from the base class line.
        /// </summary>
        public string getCaratBRepElementNURBSCord(int elementIndex, int partIndex, int surfaceIndex, int edgeIndex)
        {
            return "  DE-BREP-EL   " + elementIndex + "   " + partIndex + "   " + propertyID + "    PATCH_PAR  " + edgeIndex + "  OF   DE-EL  " + surfaceIndex;
        }
    }

    /// <summary>
    /// Coupling between a surface edge and a curve: the surface side is addressed by patch
    /// parameter and element, the curve side by element alone.
    /// </summary>
    public class BRepElementEdgeCouplingBrepCrv : BRepElementEdgeCoupling
    {
        /// <summary>
        /// The base parameterless constructor runs first (coupling property, -1 ids); this body
        /// then registers another coupling property and replaces propertyID and both domain arrays.
        /// </summary>
        public BRepElementEdgeCouplingBrepCrv()
        {
            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyEdgeCoupling(0));
            couplingDomain1 = new double[2];
            couplingDomain2 = new double[2];
        }

        /// <summary>
        /// Writes the element only when the first patch parameter and both surface ids are set;
        /// patchparIndex[1] is not read.
        /// </summary>
        public override string getCouplingElementText(int ID, int partIndex, int[] patchparIndex, int[] surfaceIndex)
        {
            // Falls back to the document's absolute tolerance unless the plug-in holds a value
            // other than -1.
            double tol = Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            if (TeDaSharpPlugIn.Instance.CouplingTolerance != -1.0)
                tol = TeDaSharpPlugIn.Instance.CouplingTolerance;

            // The written tolerance is ten times the chosen one; a model tolerance of 0.001 gives
            // TOL=0.01.
            tol *= 10.0;

            string text = "";

            if (patchparIndex[0] != -1 && surfaceIndex[0] != -1 && surfaceIndex[1] != -1)
            {
                text = "  DE-BREP-EL   " + ID.ToString() + "   " + partIndex + "   " + this.propertyID + "   PATCH_PAR " + patchparIndex[0].ToString() + " OF DE-EL " + surfaceIndex[0].ToString() +
                "   DE-EL " + surfaceIndex[1].ToString() + " TOL=" + tol + " [" +
                couplingDomain1[0].ToString() + " " + couplingDomain1[1].ToString() + "][" + couplingDomain2[0].ToString() + " " + couplingDomain2[1].ToString() + "]  !Coupling-2D: BRep|Crv";
            }
            else
            {
                // An incomplete element is reported on the Rhino command line and produces an
                // empty string, so it is left out of the output.
                RhinoApp.WriteLine("BRepElementEdgeCouplingBrepCrv was not valid and will be ignored!");
            }

            return text;
        }

        /// <summary>
        /// PATCHPAR holds only the surface side's parameter, while DE-EL and DOMAIN still hold two
        /// entries each.
        /// </summary>
        public override Dictionary<string, object> getCaratBRepElementNURBSCouplingJSON(int elementIndex, int partIndex, int[] patchparIndex, int[] surfaceIndex)
        {
            return new Dictionary<string, object>
            {
                { "ID", elementIndex },
                { "PART", partIndex },
                { "PROP", propertyID },
                { "PATCHPAR", new List<int>() { patchparIndex[0] } },
                { "DE-EL", new List<int>() { surfaceIndex[0], surfaceIndex[1] } },
                { "DOMAIN", new List<List<double>>() { new List<double>() { couplingDomain1[0], couplingDomain1[1] }, new List<double>() { couplingDomain2[0], couplingDomain2[1] } } },
            };
        }
    }

    /// <summary>
    /// Rotational coupling element; the base constructor runs first, and its coupling property id
    /// is then replaced by a newly registered rotation property.
    /// </summary>
    public class BRepElementEdgeCouplingRotation : BRepElementEdgeCoupling
    {
        public BRepElementEdgeCouplingRotation()
        {
            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyEdgeCouplingRotation(0));
        }
    }

    /// <summary>
    /// Coupling between two edges: stores the two parameter ranges and the connected ids, writes
    /// Carat lines with a document-based tolerance, and builds Kratos condition dictionaries.
    /// </summary>
    public class BRepElementEdgeCoupling : BRepElementEdge
    {
        private double[] coupling_domain_1;
        private double[] coupling_domain_2;

        /// <summary>
        /// Element and patch parameter ids read by getCouplingElementText(int ID); both
        /// constructors set them to {-1, -1}.
        /// </summary>
        private int[] connecting_ids;
        private int[] connecting_ids_par;

        private int m_master_id;
        private int m_slave_id;

        public double[] couplingDomain1
        {
            get { return coupling_domain_1; }
            set { coupling_domain_1 = value; }
        }

        public double[] couplingDomain2
        {
            get { return coupling_domain_2; }
            set { coupling_domain_2 = value; }
        }

        public int[] connectingIDs
        {
            get { return connecting_ids; }
            set { connecting_ids = value; }
        }

        public int[] connectingIDs_par
        {
            get { return connecting_ids_par; }
            set { connecting_ids_par = value; }
        }

        public int master_id
        {
            get { return m_master_id; }
            set { m_master_id = value; }
        }

        public int slave_id
        {
            get { return m_slave_id; }
            set { m_slave_id = value; }
        }

        /// <summary>
        /// Starts with zeroed domain arrays, master and slave at -1 and unset connecting ids.
        /// </summary>
        public BRepElementEdgeCoupling()
        {
            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyEdgeCoupling(0));
            couplingDomain1 = new double[2];
            couplingDomain2 = new double[2];
            master_id = -1;
            slave_id = -1;

            connectingIDs = new int[] { -1, -1 };
            connectingIDs_par = new int[] { -1, -1 };
        }

        /// <summary>
        /// The domain arrays are kept by reference, so later edits to the caller's arrays show in
        /// this element's output.
        /// </summary>
        public BRepElementEdgeCoupling(double[] _domain1, double[] _domain2, bool disp = true, bool rot = true, int master_id = -1, int slave_id = -1)
        {
            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyEdgeCoupling(0));
            couplingDomain1 = _domain1;
            couplingDomain2 = _domain2;

            this.master_id = master_id;
            this.slave_id = slave_id;

            connectingIDs = new int[] { -1, -1 };
            connectingIDs_par = new int[] { -1, -1 };

            // Only displacement-on with rotation-off keeps a plain coupling property; every other
            // combination, including both off, registers a rotation coupling property.
            if (disp && !rot)
            {
                this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyEdgeCoupling(0));
            }
            else
            {
                this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyEdgeCouplingRotation(0));
            }
        }

        /// <summary>
        /// Tolerance is worked out as in the BRep-curve variant; both sides are written with a
        /// patch parameter, so each argument array needs two entries.
        /// </summary>
        public virtual string getCouplingElementText(int ID, int partIndex, int[] patchparIndex, int[] surfaceIndex)
        {
            double tol = Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            if (TeDaSharpPlugIn.Instance.CouplingTolerance != -1.0)
                tol = TeDaSharpPlugIn.Instance.CouplingTolerance;

            tol *= 10.0;

            return "  DE-BREP-EL   " + ID.ToString() + "   " + partIndex + "   " + this.propertyID + "   PATCH_PAR " + patchparIndex[0].ToString() + " OF DE-EL " + surfaceIndex[0].ToString() +
                "   PATCH_PAR " + patchparIndex[1].ToString() + " OF DE-EL " + surfaceIndex[1].ToString() + " TOL=" + tol + " [" +
                couplingDomain1[0].ToString() + " " + couplingDomain1[1].ToString() + "][" + couplingDomain2[0].ToString() + " " + couplingDomain2[1].ToString() + "]  !Coupling-2D: BRep|BRep";
        }

        /// <summary>
        /// Uses part 1 and the stored connecting ids; if they were never assigned, the -1 values
        /// are written as they stand.
        /// </summary>
        public virtual string getCouplingElementText(int ID)
        {
            double tol = Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            if (TeDaSharpPlugIn.Instance.CouplingTolerance != -1.0)
                tol = TeDaSharpPlugIn.Instance.CouplingTolerance;

            tol *= 10.0;

            return "  DE-BREP-EL   " + ID.ToString() + "   " + 1 + "   " + this.propertyID + "   PATCH_PAR " + connectingIDs_par[0] + " OF DE-EL " + connectingIDs[0] +
                "   PATCH_PAR " + connectingIDs_par[1] + " OF DE-EL " + connectingIDs[1] + " TOL=" + tol + " [" +
                couplingDomain1[0].ToString() + " " + couplingDomain1[1].ToString() + "][" + couplingDomain2[0].ToString() + " " + couplingDomain2[1].ToString() + "]  !Coupling-2D: BRep|BRep";
        }

        /// <summary>
        /// Same content as the connecting element's dictionary, with the domains taken from the
        /// coupling fields.
        /// </summary>
        public virtual Dictionary<string, object> getCaratBRepElementNURBSCouplingJSON(int elementIndex, int partIndex, int[] patchparIndex, int[] surfaceIndex)
        {
            return new Dictionary<string, object>
            {
                { "ID", elementIndex },
                { "PART", partIndex },
                { "PROP", propertyID },
                { "PATCHPAR", new List<int>() { patchparIndex[0], patchparIndex[1] } },
                { "DE-EL", new List<int>() { surfaceIndex[0], surfaceIndex[1] } },
                { "DOMAIN", new List<List<double>>() { new List<double>() { couplingDomain1[0], couplingDomain1[1] }, new List<double>() { couplingDomain2[0], couplingDomain2[1] } } },
            };
        }

        /// <summary>
        /// Wraps the single element index in an array so brep_ids has the same shape as in the
        /// array overload.
        /// </summary>
        public virtual Dictionary<string, object> getKratosProperty(int elementIndex)
        {
            // The same three variables and condition settings are repeated in all three overloads.
            var variables = new string[] { "INTEGRATION_WEIGHT", "TANGENTS", "TANGENTS_SLAVE" };

            var parameters = new Dictionary<string, object>
            {
                { "type", "condition" },
                { "name", "CouplingPenaltyDiscreteCondition" },
                { "properties_id", 1 },
                { "shape_function_derivatives_order", 2 },
                { "variables", variables }
            };

            var brep_ids = new int[] { elementIndex };

            // The IGA model part name follows the property id, so property 3 gives "Coupling_3"
            // and elements sharing a property share a part.
            return new Dictionary<string, object>
            {
                { "brep_ids", brep_ids },
                { "geometry_type", "BrepCoupling" },
                { "iga_model_part", "Coupling_" + propertyID },
                { "parameters", parameters }
            };
        }

        /// <summary>
        /// The caller's array is stored as brep_ids without a copy.
        /// </summary>
        public virtual Dictionary<string, object> getKratosProperty(int[] elementIndices)
        {
            var variables = new string[] { "INTEGRATION_WEIGHT", "TANGENTS", "TANGENTS_SLAVE" };

            var parameters = new Dictionary<string, object>
            {
                { "type", "condition" },
                { "name", "CouplingPenaltyDiscreteCondition" },
                { "properties_id", 1 },
                { "shape_function_derivatives_order", 2 },
                { "variables", variables }
            };

            return new Dictionary<string, object>
            {
                { "brep_ids", elementIndices },
                { "geometry_type", "BrepCoupling" },
                { "iga_model_part", "Coupling_" + propertyID },
                { "parameters", parameters }
            };
        }

        /// <summary>
        /// Leaves out brep_ids entirely, for callers that add the geometry ids themselves.
        /// </summary>
        public virtual Dictionary<string, object> getKratosProperty()
        {
            var variables = new string[] { "INTEGRATION_WEIGHT", "TANGENTS", "TANGENTS_SLAVE" };

            var parameters = new Dictionary<string, object>
            {
                { "type", "condition" },
                { "name", "CouplingPenaltyDiscreteCondition" },
                { "properties_id", 1 },
                { "shape_function_derivatives_order", 2 },
                { "variables", variables }
            };

            return new Dictionary<string, object>
            {
                { "geometry_type", "BrepCoupling" },
                { "iga_model_part", "Coupling_" + propertyID },
                { "parameters", parameters }
            };
        }
    }

    /// <summary>
    /// Internal rotational BRep-curve coupling: the same line format as the plain BRep-curve
    /// element, but with a rotation coupling property.
    /// </summary>
    class BRepElementEdgeCouplingRotationBrepCrv : BRepElementEdgeCoupling
    {
        /// <summary>
        /// The base constructor has already registered a coupling property and set the ids to -1;
        /// this body replaces the property id and both domain arrays.
        /// </summary>
        public BRepElementEdgeCouplingRotationBrepCrv()
        {
            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyEdgeCouplingRotation(0));
            couplingDomain1 = new double[2];
            couplingDomain2 = new double[2];
        }

        /// <summary>
        /// Unlike the plain BRep-curve element, this one writes the line without checking the ids,
        /// so a -1 entry appears in the output as it stands.
        /// </summary>
        public override string getCouplingElementText(int ID, int partIndex, int[] patchparIndex, int[] surfaceIndex)
        {
            double tol = Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            if (TeDaSharpPlugIn.Instance.CouplingTolerance != -1.0)
                tol = TeDaSharpPlugIn.Instance.CouplingTolerance;

            tol *= 10.0;

            return "  DE-BREP-EL   " + ID.ToString() + "   " + partIndex + "   " + this.propertyID + "   PATCH_PAR " + patchparIndex[0].ToString() + " OF DE-EL " + surfaceIndex[0].ToString() +
                "   DE-EL " + surfaceIndex[1].ToString() + " TOL=" + tol + " [" +
                couplingDomain1[0].ToString() + " " + couplingDomain1[1].ToString() + "][" + couplingDomain2[0].ToString() + " " + couplingDomain2[1].ToString() + "]  !Coupling-2D: BRep|Crv";
        }

        /// <summary>
        /// Like the BRep-curve variant, PATCHPAR lists only the surface side's parameter.
        /// </summary>
        public override Dictionary<string, object> getCaratBRepElementNURBSCouplingJSON(int elementIndex, int partIndex, int[] patchparIndex, int[] surfaceIndex)
        {
            return new Dictionary<string, object>
            {
                { "ID", elementIndex },
                { "PART", partIndex },
                { "PROP", propertyID },
                { "PATCHPAR", new List<int>() { patchparIndex[0] } },
                { "DE-EL", new List<int>() { surfaceIndex[0], surfaceIndex[1] } },
                { "DOMAIN", new List<List<double>>() { new List<double>() { couplingDomain1[0], couplingDomain1[1] }, new List<double>() { couplingDomain2[0], couplingDomain2[1] } } },
            };
        }
    }
}
