/*
 * Turns a list of curves into structural beam elements for a Grasshopper definition. The shared
 * inputs are read once in SolveInstance: material, section, refinement, hinge flags, end axes, the
 * intermediate axis list, coupling features and prestress. The material type is then forced and
 * any prestress value is converted. Each curve then runs the same steps: take the start and end
 * parameters from its NURBS knots, choose a cross-section axis for each end, build an ordered axis
 * list and create one StructuralElement1DBeam. Each curve gets its own copy of the axis list, so
 * entries used up as end axes for one curve are still there for the next.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Quarelin.StructuralElements;
using TeDaSharp.Materials;
using Quarelin.Sections;
using TeDaSharp.Refinement;

namespace Quarelin.Preprocessing
{
    public class GHBeam : GH_Component
    {
        
        public GHBeam()
            : base("Beam Element", "Beam", "Curve to Structural Element Beam", "Quarelin", "Elements")
        {
        }

        /// <summary>
        /// SolveInstance reads these inputs by index, so inserting or reordering parameters here
        /// shifts every GetData call below.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "Geometry of Beam Element", GH_ParamAccess.list);
            pManager.AddGenericParameter("Material", "M", "Material", GH_ParamAccess.item);
            pManager.AddGenericParameter("Section", "S", "Section of Beam", GH_ParamAccess.item);
            pManager.AddGenericParameter("CurveRefinement", "R", "Refinement for Curve Geometry", GH_ParamAccess.item);
            pManager.AddVectorParameter("Axis of Cross Section ", "AS", "Axis of Cross Section at Start", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddVectorParameter("Axis of Cross Section ", "AE", "Axis of Cross Section at End", GH_ParamAccess.item);
            pManager[5].Optional = true;
            pManager.AddGenericParameter("Axis of Cross Section ", "AB", "Axis of Cross Section in between Start and End of Beam", GH_ParamAccess.list);
            pManager[6].Optional = true;
            pManager.AddGenericParameter("Coupling Features", "CF", "Coupling Features for smart coupling", GH_ParamAccess.item);
            pManager[7].Optional = true;
            pManager.AddGenericParameter("Prestress Properties", "P", "(Automatic) Prestress", GH_ParamAccess.item);
            pManager[8].Optional = true;
            // The three hinge inputs have a default of false, so their GetData checks in
            // SolveInstance do not stop the solve when they are left unconnected.
            pManager.AddBooleanParameter("Hinge Start", "HS", "Hinge at Start of Beam", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Hinge End", "HE", "Hinge at End of Beam", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Hinge Btw", "HB", "Hinge at Coupling in between Start and End of Beam", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Holds one beam per input curve, in input order.
            pManager.AddGenericParameter("Structural Beam Element", "E", "Structural Beam Element", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var curvelist = new List<Curve>();
            ElementMaterial material = null;
            Section section = null;
            // These defaults are only starting values, since inputs 0 to 3 and 9 to 11 must
            // deliver data or the method returns with no output.
            RefinementCurve refinement = new RefinementCurve(1, 1, 1.0, 0);
            var prizeCurve = false;
            var prizeBend1 = false;
            var prizeBend2 = false;
            // All flags false and all values zero, which stays in place when the optional
            // prestress input is not connected.
            var prestress = new PrestressPropertiesBeam(false, false, false, false, 0.0, 0.0, 0.0, 0.0);

            if (!DA.GetDataList(0, curvelist))
                return;
            if (!DA.GetData(1, ref material))
                return;
            if (!DA.GetData(2, ref section))
                return;
            if (!DA.GetData(3, ref refinement))
                return;
            if (!DA.GetData(9, ref prizeCurve))
                return;
            if (!DA.GetData(10, ref prizeBend1))
                return;
            if (!DA.GetData(11, ref prizeBend2))
                return;
            // The array order follows inputs 9, 10 and 11: start, end, then between.
            var hinges = new bool[] { prizeCurve, prizeBend1, prizeBend2 };


            // A zero vector marks an end axis as not given, which the per-curve code tests with
            // Length < 1e-14.
            Vector3d initialAxisStart = new Vector3d();
            DA.GetData(4, ref initialAxisStart);
            Vector3d initialAxisEnd = new Vector3d();
            DA.GetData(5, ref initialAxisEnd);

            var axisInput = new List<SectionAxis>();
            // Optional input with no return check, so the list just stays empty when nothing is
            // connected.
            DA.GetDataList(6, axisInput);

            var couplingfeat = new CouplingFeatures();
            if (!DA.GetData(7, ref couplingfeat))
                couplingfeat = new CouplingFeatures(0, new List<int> { 0 }); // number and value do not matter

            DA.GetData(8, ref prestress);
            // Any other material type is rebuilt as a linear elastic isotropic material, keeping
            // ID, name, Young's modulus, Nue, density and yield strength, with 0.0 and 0 passed
            // for the remaining two arguments.
            if(material.Type != "LIN_ELAST_ISOTROPIC")
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Beam can only use material with type LIN_ELAST_ISOTROPIC! Type will be adapted.");
                material = new MaterialLinElastIsotrop(material.ID, material.Name_ID, "LIN_ELAST_ISOTROPIC", material.YoungsModulus, material.Nue, material.Density, 0.0, 0, material.YieldStrength);
            }

            // A non-zero prestress value is divided by the section area, so 1000 with Area 0.01
            // becomes 100000; the other seven fields are copied unchanged.
            if(Math.Abs(prestress.mPrestress) > 1e-14)
            {
                prestress = new PrestressPropertiesBeam(prestress.mPrestressCurve, prestress.mAutomaticPrestressBend1, prestress.mAutomaticPrestressBend2, prestress.mAutomaticPrestressTor, 
                    prestress.mPrestress / section.Area, prestress.mPrestressBend1, prestress.mPrestressBend2, prestress.mPrestressTor);
            }

            var beams = new List<StructuralElement1DBeam>();
            // check curves for being periodic
            foreach(var curve in curvelist)
            {
                var nurbscurve = curve.ToNurbsCurve();
                if(nurbscurve == null)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Curve cannot be converted into a NURBS curve!");
                // For a clamped cubic with Rhino knots [0,0,0,1,1,1], Knots[Degree-1] = Knots[2] =
                // 0 and Knots[Count-Degree] = Knots[3] = 1, giving the start and end of the curve
                // domain.
                double hinge1 = nurbscurve.Knots[nurbscurve.Degree - 1];
                double hinge2 = nurbscurve.Knots[nurbscurve.Knots.Count - nurbscurve.Degree];

                Vector3d importAxisStart = new Vector3d();
                Vector3d importAxisEnd = new Vector3d();
                List<SectionAxis> rotAxisCopy;
                // Copied per curve because matched end entries are removed below, and axisInput
                // must stay intact for later curves.
                var axis = new List<SectionAxis>(axisInput);
                // The start axis comes from the first source that applies: the AS vector, then the
                // first list entry whose mT equals hinge1 within 1e-10, which is removed from the
                // copy, then a computed default.
                if (initialAxisStart.Length < 1e-14)
                {
                    var found = false;
                    if (axis.Count > 0)
                    {
                        if (Math.Abs(axis[0].mT - hinge1) < 1e-10)
                        {
                            importAxisStart = axis[0].mAxis;
                            axis.RemoveAt(0);
                            found = true;
                        }
                    }
                    if (!found)
                    {
                        Vector3d nSX;
                        // The helper vector is global Y when the tangent is vertical and global -Z
                        // otherwise. Its tangent component is then subtracted and the result
                        // normalized. For tangent (1,0,0), (0,0,-1) has dot product 0 and stays
                        // (0,0,-1).
                        Vector3d tS = curve.TangentAtStart;
                        if (Math.Abs(tS.X) < 1e-15 && Math.Abs(tS.Y) < 1e-15)
                        {
                            nSX = new Vector3d(0, 1, 0);
                        }
                        else
                        {
                            nSX = new Vector3d(0, 0, -1);
                        }
                        double scalarProd = tS.X * nSX.X + tS.Y* nSX.Y + tS.Z * nSX.Z;
                        nSX -= scalarProd * tS;
                        nSX /= nSX.Length;
                        importAxisStart = nSX;
                    }
                }
                else
                {
                    importAxisStart = initialAxisStart;
                }
                // The end axis follows the same rules, but matches the last list entry against
                // hinge2.
                if (initialAxisEnd.Length < 1e-14)
                {
                    var found = false;
                    if(axis.Count > 0)
                    {
                        if (Math.Abs(axis[axis.Count - 1].mT - hinge2) < 1e-10)
                        {
                            importAxisEnd = axis[axis.Count - 1].mAxis;
                            axis.RemoveAt(axis.Count - 1);
                            found = true;
                        }
                    }
                    if (!found)
                    {
                        Vector3d nSX;
                        Vector3d tS = curve.TangentAtEnd;
                        if (Math.Abs(tS.X) < 1e-15 && Math.Abs(tS.Y) < 1e-15)
                        {
                            nSX = new Vector3d(0, 1, 0);
                        }
                        else
                        {
                            nSX = new Vector3d(0, 0, -1);
                        }
                        double scalarProd = tS.X * nSX.X + tS.Y * nSX.Y + tS.Z * nSX.Z;
                        nSX -= scalarProd * tS;
                        nSX /= nSX.Length;
                        importAxisEnd = nSX;
                    }
                }
                else
                {
                    importAxisEnd = initialAxisEnd;
                }

                // The final list is the start axis at hinge1, then the remaining intermediate
                // entries in input order, then the end axis at hinge2.
                rotAxisCopy = new List<SectionAxis>();
                rotAxisCopy.Add(new SectionAxis(hinge1, importAxisStart));
                foreach (var ax in axis)
                {
                    rotAxisCopy.Add(ax);
                }
                rotAxisCopy.Add(new SectionAxis(hinge2, importAxisEnd));

                // check ascending order of points!
                for(int ii = 1; ii < rotAxisCopy.Count; ii++)
                {
                    if(rotAxisCopy[ii-1].mT >= rotAxisCopy[ii].mT)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Curve parameters have to be in ascending order!");
                    }
                }

                // For periodic curves a new refinement keeps degree and knot insert type, passes 0
                // as the last argument, and caps knot subdivision at 1 with a warning.
                if (curve.IsPeriodic)
                {
                    var refinementPeriodic = new RefinementCurve(refinement.PDeg, refinement.KnotSubDivU, refinement.KnotInsertType, 0); // only knot subdivision at the moment
                    if(refinementPeriodic.KnotSubDivU > 1)
                    {
                        refinementPeriodic.KnotSubDivU = 1;
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Kiwi!3d cannot refine periodic curves. Refinement.U is set to 1!");

                    }
                    // Each beam receives its own new, empty CurveLoad.
                    beams.Add(new StructuralElement1DBeam(curve, material, section, refinementPeriodic, hinges, new TeDaSharp.Elements.CurveLoad(), rotAxisCopy, couplingfeat, prestress));
                }
                else
                    beams.Add(new StructuralElement1DBeam(curve, material, section, refinement, hinges, new TeDaSharp.Elements.CurveLoad(), rotAxisCopy, couplingfeat, prestress));
            }
            // The output list has one entry per input curve.
            DA.SetDataList(0, beams);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ud;
            }
        }

        /// <summary>
        /// Grasshopper identifies the component by this GUID in saved definitions, so it must stay
        /// constant.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{d0c84251-fda0-45de-88f0-4479a8039a5b}"); }
        }

        /// <summary>
        /// Places the component in the secondary group of its toolbar panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;
    }
}
