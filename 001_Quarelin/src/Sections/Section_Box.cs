/*
 * Computes the cross-section properties of a rectangular box, either solid or hollow, and stores
 * them in the base Section properties. The constructor only stores the dimensions and sets
 * hasSectionCrv. SectionValues then fills every property and returns them in the order Area, Iy,
 * Iz, It, Wy, Wz, Az, Ay, so callers can read either the returned list or the properties.
 */
using System;
using System.Collections.Generic;

namespace Quarelin.Sections
{
    public class SectionBox : Section
    {
        double sectionHeight;
        double sectionWidth;
        double sectionThickness;

        /// <summary>
        /// Gives Height of cross section (y-axis)
        /// </summary>
        public double height { get => sectionHeight; set => sectionHeight = value; }

        /// <summary>
        /// Gives width of cross section (x-axis)
        /// </summary>
        public double width { get => sectionWidth; set => sectionWidth = value; }
        /// <summary>
        /// Gives thickness of cross section the reference is Z-Axis
        /// </summary>
        public double thickness { get => sectionThickness; set => sectionThickness = value; }

        /// <summary>
        /// Creates box- cross section
        /// </summary>
        /// <param name="height"> default value =0</param>
        /// <param name="width">default value=0</param>
        /// <param name="thickness">default value =0</param>
       public SectionBox(double height, double width, double thickness)
        {
            this.height = height;
            this.width = width;
            this.thickness = thickness;
            hasSectionCrv = true;
        }

        /// <summary>
        /// Returns section value
        /// </summary>
        /// <returns>List of Section Values </returns>
        public override List<double> SectionValues()
        {

            Area = width * height;
            double b = width;
            double a = height;
            double s = thickness;
            double alpha;

            // A thickness of exactly zero is treated as a solid rectangle, and any other value as
            // a hollow box with walls of that thickness.
            if (thickness == 0)
            {
                Area = height * width;
                Iy = width * Math.Pow(height, 3) / 12;
                Iz = height * Math.Pow(width, 3) / 12;
                Az = 0.66666 * Area;
                Ay = 0.66666 * Area;


                double t;
                // The torsion formula expects b to be the shorter side, so the sides are swapped
                // when needed. For example, width 1 and height 2 give b = 1, a = 2, alpha ≈ 0.2289
                // and It ≈ 0.458.
                if (b > a)
                {
                    t = b;
                    b = a;
                    a = t;
                }

                alpha = (1.0 - 0.63 * b / a + 0.052 / Math.Pow((a / b), 5)) / 3.0;
                It = alpha * a * b * b * b;

                Wy = width * Math.Pow(height, 2) / 6;
                Wz = height * Math.Pow(width, 2) / 6;


                List<double> box_values_1 = new List<double>()
                {
                    Area, Iy, Iz, It, Wy, Wz, Az, Ay
                };

                return box_values_1;
            }

            else
            {


                // The hollow area is the outer rectangle minus the inner one. For example, height
                // 10, width 6 and thickness 1 give 60 − 8·4 = 28.
                Area = height * width - (height - 2 * thickness) * (width - 2 * thickness);

                // The shear areas split the total area in proportion to height and width, so the
                // 10×6 example gives Az = 28·10/16 = 17.5.
                Az = Area * height / (width + height);
                Ay = Area * width / (width + height);


                double b1 = width - 2 * thickness;
                double h1 = height - 2 * thickness;

                Iy = width * Math.Pow(height, 3) / 12 - b1 * Math.Pow(h1, 3) / 12;

                Iz = height * Math.Pow(width, 3) / 12 - h1 * Math.Pow(b1, 3) / 12;

                // In this branch a and b are height and width unswapped. Since s cancels once,
                // this equals 2a²b²s/(a+b).
                It = 2 * Math.Pow(a, 2) * Math.Pow(b, 2) * s * s / (a * s + b * s);

                Wy = Iy / (height / 2);


                Wz = Iz / (width / 2);


                List<double> box_values_2 = new List<double>
            {
                Area, Iy, Iz, It, Wy, Wz, Az, Ay
            };

                return box_values_2;


            }




        }
    }
}
