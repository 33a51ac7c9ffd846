/*
 * Rebuilds the preview data of the analysis model from the structural surfaces and curves. For
 * each Brep face or curve that carries element user data, it repeats that element's degree
 * elevation and knot insertion on a NURBS copy, then stores the refined patch, its control points,
 * an id label and a label position. The coupling geometry and its type list are copied from the
 * plug-in instance. ids and ids_pt grow in step, one entry per labelled face or curve, so index i
 * of both lists belongs together.
 */
using System.Collections.Generic;
using Quarelin.StructuralElements;
using Rhino.Geometry;
using TeDaSharp;
using TeDaSharp.Analyses;
using TeDaSharp.Refinement;
using TeDaSharp.UserData;

namespace Quarelin.PreprocessingComponents
{
    public partial class GHAnalysisModel
    {
        // fills the preview of the written model: patch ids and their label points ("Show Patch IDs"),
        // refined patches and their control points ("Show Refinement"), coupling points and curves ("Show PreProcessing")
        private void refineBrepStructuralGeometry(List<GeometryBase> structSurfaces, List<GeometryBase> structCrvs)
        {
            // Clearing first makes each call replace the preview instead of appending to the
            // previous one.
            ids.Clear();
            ids_pt.Clear();
            refPts.Clear();
            refPatches.Clear();
            // The list constructors take copies of the plug-in's collections, so later edits to
            // ptCrvs or ptCrvsClr leave the plug-in's lists unchanged.
            ptCrvs = new List<GeometryBase>(TeDaSharpPlugIn.Instance.CouplElementsGeometry);
            ptCrvsClr = new List<int>(TeDaSharpPlugIn.Instance.CouplElementsType);

            // surfaces: refined like StructuralElement2D.RefineGeometry
            foreach (GeometryBase geo in structSurfaces)
            {
                foreach (BrepFace face in (geo as Brep).Faces)
                {
                    UserDataSurface userData = face.UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface;
                    // Faces without UserDataSurface get no refined patch, no control points and no
                    // label.
                    if (userData == null) { continue; }
                    RefinementSurface refinement = userData.myElementDataSurface.element.refinement;
                    NurbsSurface srf = face.ToNurbsSurface();
                    // The degree is raised before knots are inserted. Type 0 uses the subdivision
                    // counts and type 1 the approximate element sizes. Any other type inserts no
                    // knots, so only the degree changes.
                    Input.IncreaseDegree_NurbsSurface(srf, refinement.PDeg, refinement.QDeg);
                    if (refinement.KnotInsertType == 0)
                        Input.KnotInsertionKnotSubDiv_NurbsSurface(srf, refinement.KnotSubDivU, refinement.KnotSubDivV);
                    else if (refinement.KnotInsertType == 1)
                        Input.KnotInsertionApproxEleSize_NurbsSurface(srf, refinement.ApproxEleSizeU, refinement.ApproxEleSizeV, true);

                    // The trim curves of the original face are copied onto the refined surface, so
                    // the preview patch keeps the face's trimmed outline.
                    refPatches.Add(Brep.CopyTrimCurves(face, srf, DocumentTolerance()));
                    foreach (ControlPoint cp in srf.Points) { refPts.Add(cp.Location); }

                    Interval u = face.Domain(0);
                    Interval v = face.Domain(1);
                    ids.Add(userData.myElementDataSurface.ID.ToString());
                    // The label sits at the parameter midpoint of the face domain. For example, u
                    // in [0,4] and v in [2,6] gives PointAt(2,4). On a trimmed face this point can
                    // lie outside the trimmed region.
                    ids_pt.Add(face.PointAt((u.T0 + u.T1) * 0.5, (v.T0 + v.T1) * 0.5));
                }
            }

            // curves: refined like StructuralElement1D.RefineGeometry
            foreach (GeometryBase geo in structCrvs)
            {
                Curve crv = geo as Curve;
                // Objects that are not curves, and curves without UserDataCurve, are skipped.
                UserDataCurve userData = crv == null ? null : crv.UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
                if (userData == null) { continue; }
                RefinementCurve refinement = userData.myElementDataCurve.element.refinement;
                NurbsCurve nc = crv.ToNurbsCurve();
                StructuralElement1D.IncreaseDegree_Curve(nc, refinement.PDeg);
                // Unlike the surface branch, every type other than 1 falls through to subdivision,
                // so type 0 and unknown values both subdivide.
                if (refinement.KnotInsertType == 1)
                    Input.KnotInsertionApproxEleSize_NurbsCurve(nc, refinement.ApproxEleSizeU, true);
                else
                    Input.KnotInsertionKnotSubDiv_NurbsCurve(nc, refinement.KnotSubDivU);

                foreach (ControlPoint cp in nc.Points) { refPts.Add(cp.Location); }
                ids.Add(userData.myElementDataCurve.ID.ToString());
                // The curve label uses half the arc length rather than the parameter midpoint, so
                // it stays centred on curves with uneven parameterisation.
                ids_pt.Add(crv.PointAtNormalizedLength(0.5));
            }
        }
    }
}
