using System.Collections.Generic;
using Rhino.Geometry;

namespace Quarelin.Sections
{
    partial class SectionProfileRHP : Section
    {
        public override List<double> SectionValues()
        {
            return new List<double>() { Area, Iy, Iz, It, Wy, Wz };
        }
    }
}
