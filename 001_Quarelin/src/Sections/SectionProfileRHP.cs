using System.Collections.Generic;
using Rhino.Geometry;

namespace Quarelin.Sections
{
    partial class SectionProfileRHP : Section
    {
        // the RHP table names each profile "RHP h x b x t" in mm: its values are those of that hollow box section
        public SectionProfileRHP(string profile, int unit)
        {
            // Units 0, 1 and 2 scale the table's mm by 0.001, 0.01 and 0.1, so h 100 with unit 0
            // becomes 0.1; any other unit keeps mm.
            double scale = unit == 0 ? 0.001 : unit == 1 ? 0.01 : unit == 2 ? 0.1 : 1;
            // Needs three 'x'-separated numbers after "RHP", or indexing throws.
            string[] hbt = profile.Replace("RHP", "").Split('x');
            List<double> values = new SectionBox(double.Parse(hbt[0], System.Globalization.CultureInfo.InvariantCulture) * scale,
                double.Parse(hbt[1], System.Globalization.CultureInfo.InvariantCulture) * scale,
                double.Parse(hbt[2], System.Globalization.CultureInfo.InvariantCulture) * scale).SectionValues();
            // Index order must match SectionValues.
            Area = values[0]; Iy = values[1]; Iz = values[2]; It = values[3]; Wy = values[4]; Wz = values[5]; Az = values[6]; Ay = values[7];
        }
        public override List<double> SectionValues()
        {
            return new List<double>() { Area, Iy, Iz, It, Wy, Wz, Az, Ay };
        }
    }
}
