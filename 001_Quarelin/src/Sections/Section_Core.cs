using System.Collections.Generic;
using System.Text;

namespace Quarelin.Sections
{
    public class Section
    {
        double area;
        double iy;
        double iz;
        double it;

        double wy=0;
        double wz=0;
        double az=0;
        double ay=0;

        bool curver;
        /// <summary>
        /// Sets & Gets Area
        /// </summary>
        public double Area { get => area; set => area = value; }
        public double Iy { get => iy; set => iy = value; }
        public double Iz { get => iz; set => iz = value; }
        public double It { get => it; set => it = value; }
        public double Wy { get => wy; set => wy = value; }
        public double Wz { get => wz; set => wz = value; }
        public double Az { get => az; set => az = value; }
        public double Ay { get => ay; set => ay = value; }

        /// <summary>
        /// Checks if the provided Crosssection has a visual representation
        /// </summary>
        public bool hasSectionCrv { get => curver; set => curver = value; }


        /// <summary>
        /// Basic Constructor
        /// </summary>
        public Section() { }
        /// <summary>
        /// Creats a Section with values
        /// </summary>
        /// <param name="Area">Sets area</param>
        /// <param name="Iy"> Sets y-Area axis</param>
        /// <param name="Iz">Sets z-Area axis</param>
        /// <param name="It"> Sets torsion</param>
        /// <param name="Az">Shear in z-direction</param>
        /// <param name="Ay">Shear in y-direction</param>
        public Section(double Area, double Iy, double Iz, double It, double Az=0, double Ay = 0)
        {
            this.Area = Area;
            this.Iy = Iy;
            this.Iz = Iz;
            this.It = It;
            Wy = Wy;
            Wz = Wz;
            this.Az = Az;
            this.Ay = Ay;
        }

        public virtual List<double> SectionValues()
        {
            return new List<double>();
        }


        /// <summary>
        /// Returns String
        /// </summary>
        /// <returns>List of sectionvalues as string</returns>
        public override string ToString()
        {

            StringBuilder sb = new StringBuilder();


            sb.AppendFormat("Area = {0}\n", Area);
            sb.AppendFormat("Iy = {0}\n", Iy);
            sb.AppendFormat("Iz = {0}\n", Iz);
            sb.AppendFormat("It = {0}\n", It);
            sb.AppendFormat("Wy = {0}\n", Wy);
            sb.AppendFormat("Wz = {0}\n", Wz);
            sb.AppendFormat("Az = {0}\n", Az);
            sb.AppendFormat("Ay = {0}", Ay);

            return sb.ToString();


        }


    }
}
