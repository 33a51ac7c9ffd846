using System.Collections.Generic;
using Rhino.Geometry;

namespace Quarelin.Sections
{
    partial class SectionProfileRHP : Section
    {
        public SectionProfileRHP(string profile, int unit) { }
        public List<string> SectionExist() { return kl(); }
        public override List<double> SectionValues()
        {
            return new List<double>() { Area, Iy, Iz, It, Wy, Wz };
        }
    }
}
