/*
 * Writes the Carat coupling for a point sliding on one or two curves. getSlidingElementText emits
 * one DE-BREP-EL line per curve and, for sides marked fixed, a DE-SUP line plus a matching
 * Dirichlet load case line. Element ids and support numbers are shared with the caller through ref
 * parameters, so successive calls keep numbering without gaps.
 */
using System.Collections.Generic;
using System.Linq;
using Rhino;

namespace TeDaSharp.Elements
{
    public class BRepElementVertexSlidingPtCrv : BRepElementVertexSliding
    {
        public BRepElementVertexSlidingPtCrv()
        {
            /* default */
        }

        /// <summary>
        /// FixedPara1 and FixedPara2 are not set here and stay false, so this constructor produces
        /// an unsupported coupling unless the flags are set afterwards.
        /// </summary>
        public BRepElementVertexSlidingPtCrv(double _u1, int de1id, double _u2 = -1, int de2id = -1)
        {
            this.u = _u1;
            this.v = 0;

            this.u2 = _u2;
            this.v2 = 0;

            this.De1ID = de1id;
            this.De2ID = de2id;

            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new ElementProperties.PropertyVertexSliding(0));
        }


        /// <summary>
        /// The result always has three lists, in this order: coupling element lines, support lines,
        /// load case lines. Each list holds the De1 entries first, then the De2 entries.
        /// </summary>
        public override List<List<string>> getSlidingElementText(ref int BrepEl_ID, int PatchID, ref int counterSUPPORTS)
        {
            List<List<string>> output_text = new List<List<string>>();

            // CouplingTolerance overrides the document tolerance unless it is -1, and the result
            // is then multiplied by ten. Example: a tolerance of 0.001 is written as TOL=0.01.
            double tol = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            if (TeDaSharpPlugIn.Instance.CouplingTolerance != -1)
            {
                tol = TeDaSharpPlugIn.Instance.CouplingTolerance;
            }
            tol *= 10; // tolerance is 10 times hight, to not miss intersections

           
            int ldCom_id = 1; //All dirichlet conditions are defined in LOADCASE 1

            List<string> text_de1_supports = new List<string>();
            List<string> text_de2_supports = new List<string>();
            List<string> text_de1_supports_loadcase = new List<string>();
            List<string> text_de2_supports_loadcase = new List<string>();

            /* Write de1 */
            List<string> text_de1 = new List<string>();

            text_de1.Add("  DE-BREP-EL   " + BrepEl_ID + "   " + 1 + "   " + this.propertyID + "   DE-EL "+PatchID+" DE-EL " + this.De1ID + " TOL=" + tol + " [0][" + this.u + "] !Coupling-0D: Point|Crv");

            // The DE-SUP line and its load case line use the same counterSUPPORTS value, which is
            // incremented only afterwards.
            if (this.FixedPara1)
            {
                text_de1_supports.Add("DE-SUP   " + counterSUPPORTS + "   " + this.De1ID + "   DE-BREP  " + BrepEl_ID + "     DISP_X");

                text_de1_supports_loadcase.Add(ldCom_id + "  TYPE=BC-DIRICHLET   " + counterSUPPORTS);

                counterSUPPORTS++;
            }

            // Each written coupling uses one id. Example: BrepEl_ID 5 on entry gives De1 id 5, De2
            // id 6, and the caller then sees 7.
            BrepEl_ID++;


            /* write de2 */
            List<string> text_de2 = new List<string>();

            // When De2ID is -1, nothing is written for the second side and BrepEl_ID is advanced
            // only once.
            if (this.De2ID != -1)
            {
                text_de2.Add("  DE-BREP-EL   " + BrepEl_ID + "   " + 1 + "   " + this.propertyID + "   DE-EL "+PatchID+" DE-EL " + this.De2ID + " TOL=" + tol + " [0][" + this.u2 + "] !Coupling-0D: Point|Crv");
                if (this.FixedPara2)
                {
                    text_de2_supports.Add("DE-SUP   " + counterSUPPORTS + "   " + this.De2ID + "   DE-BREP  " + BrepEl_ID + "     DISP_X");

                    text_de2_supports_loadcase.Add(ldCom_id + "  TYPE=BC-DIRICHLET   " + counterSUPPORTS);

                    counterSUPPORTS++;
                }
                BrepEl_ID++;
            }

            output_text.Add(text_de1.Concat(text_de2).ToList());
            output_text.Add(text_de1_supports.Concat(text_de2_supports).ToList());
            output_text.Add(text_de1_supports_loadcase.Concat(text_de2_supports_loadcase).ToList());

            return output_text;
        }
    }
}
