/*
 * Holds a cross-section given directly by its values, with no section curve, and hands them back
 * as one flat list.
 */
using Quarelin.Sections;
using Rhino.FileIO;
using System.Collections.Generic;

namespace Quarelin.Sections
{
    internal class SectionGeneral : Section
    {
        public SectionGeneral(double area, double Iy, double Iz, double It, double Wy, double Wz, double Az, double Ay)
        {
            this.Area = area;
            this.Iy = Iy;
            this.Iz = Iz;
            this.It = It;
            this.Wy = Wy;
            this.Wz = Wz;
            this.Az = Az;
            this.Ay = Ay;
            this.hasSectionCrv = false;

        }

        /// <summary>
        /// Six-value form: Az and Ay are set to zero, so SectionValues still returns eight entries.
        /// </summary>
        public SectionGeneral(double area, double Iy, double Iz, double It, double Wy, double Wz)
        {
            this.Area = area;
            this.Iy = Iy;
            this.Iz = Iz;
            this.It = It;
            this.Wy = Wy;
            this.Wz = Wz;
            this.Az = 0;
            this.Ay = 0;
            this.hasSectionCrv = false;

        }

        /// <summary>
        /// The order is fixed, Area first and Ay last, so index 6 is Az and index 7 is Ay whichever
        /// constructor was used.
        /// </summary>
        public override List<double> SectionValues()
        {
            return new List<double> { Area, Iy, Iz, It, Wy, Wz, Az, Ay };
        }
    }
}
