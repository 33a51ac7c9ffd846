/*
 * Pipe cross section that stores an outer and inner diameter. On request it computes the section
 * values inherited from Section, stores them on the section and returns them in the order Area,
 * Iy, Iz, It, Wy, Wz, Az, Ay.
 */
using System;
using System.Collections.Generic;

namespace Quarelin.Sections
{
    public class SectionPipe : Section
    {
        private double diameter;
        private double innerdiameter;

        /// <summary>
        /// Gives Diameter of cross section 
        /// </summary>
        public double Diameter { get => diameter; set => diameter = value; }


        /// <summary>
        /// Gives Inner Diameter of cross section
        /// </summary>
        public double InnerDiameter { get => innerdiameter; set => innerdiameter = value; }



        /// <summary>
        /// Creates Pipe Section (Hollow Section)
        /// </summary>
        /// <param name="Diameter">Sets Diameter (can't be zero)</param>
        /// <param name="InnerDiameter">Sets innerdiameter (if zero , no innerdiameter</param>
       public SectionPipe(double Diameter, double InnerDiameter)
        {
            this.Diameter = Diameter;
            this.InnerDiameter = InnerDiameter;
            // Marks the section as having a drawable curve.
            hasSectionCrv = true;
        }

        //Gets Values of Pipe
        public override List<double> SectionValues()
        {
           double r = Diameter * 0.5;
           double r1 = InnerDiameter * 0.5;

            // With an inner diameter of zero this block runs, but the next block also runs because
            // 0 >= 0 and overwrites every value; with r1 = 0 those formulas depend on the outer
            // radius alone.
            if (InnerDiameter == 0)
            {
                Area = Math.Pow(diameter, 2) / 4 * Math.PI;
                Iy = Area / 16 * Math.Pow(diameter, 2);
                Iz = Iy;
                It = 0.09817477042468103 * Math.Pow(diameter, 4);
                Wy = 0.7853981633974483 * Math.Pow(r, 3);
                Wz = Wy;
                Az = 2 * Area / Math.PI;
                Ay = 2 * Area / Math.PI;
            }

            // Example: Diameter 2 and InnerDiameter 1 give r = 1, r1 = 0.5, Area = 0.75π ≈ 2.356,
            // Wy = Iy / 1 = Iy and Az = Ay = 1.5. A negative inner diameter skips both blocks, so
            // the returned values are whatever the properties held before.
            if (InnerDiameter >= 0)
            {
                Area = (r * r - r1 * r1) * Math.PI;
                Iy = 0.7853981633974483 * (Math.Pow(r, 4) - Math.Pow(r1, 4));
                Iz = Iy;
                It = 1.5707963267948966 * (Math.Pow(r, 4) - Math.Pow(r1, 4));
                Wy = Iy / r;
                Wz = Wy;
                Az = 2 * Area / Math.PI;
                Ay = 2 * Area / Math.PI;
            }
            // The values are read back from the properties just set, so they are both kept on the
            // section and returned.
            List<double> Pipe_Values = new List<double>()
            {
                Area, Iy, Iz, It, Wy, Wz, Az, Ay
            };
            return Pipe_Values;
        }

    }

}
