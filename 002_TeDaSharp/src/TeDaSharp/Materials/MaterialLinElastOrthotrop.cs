/*
 * Adds a second Young's modulus and a shear modulus to the base material and writes the EL-MAT as
 * LIN_ELAST_ORTHOTROPIC. The base YoungsModulus is the first direction and Nue the 12 ratio. The
 * constructor takes alphaT before density and passes them to the base in the base's order, density
 * then alphaT.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TeDaSharp.Materials
{
    /// <summary>
    /// linear elastic orthotropic material (LIN_ELAST_ORTHOTROPIC), e.g. membranes with warp and weft direction
    /// </summary>
    public class MaterialLinElastOrthotrop : ElementMaterial
    {
        /// <summary>
        /// Modulus of the second direction, written as EMOD2. The first direction is the inherited
        /// YoungsModulus, written as EMOD1.
        /// </summary>
        private double _youngsModulus2;
        private double _shearModulus;

        /// <param name="nonlinear">material nonlinearity flag (0 = linear elastic), not written</param>
        public MaterialLinElastOrthotrop(int id, string name, string type, double youngsModulus1, double youngsModulus2, double nue, double alphaT, double density, double shearModulus, int nonlinear, double yieldStrength)
            : base(id, name, type, youngsModulus1, nue, density, alphaT, yieldStrength)
        {
            _youngsModulus2 = youngsModulus2;
            _shearModulus = shearModulus;
        }

        public override List<string> getCaratMaterial()
        {
            // Convert.ToString with the invariant culture writes a decimal point on any locale.
            return new List<string> { "!===================================================================",
                "EL-MAT " + ID + " : LIN_ELAST_ORTHOTROPIC",
                "  EMOD1 = " + Convert.ToString(YoungsModulus, CultureInfo.InvariantCulture),
                "  EMOD2 = " + Convert.ToString(_youngsModulus2, CultureInfo.InvariantCulture),
                "  GMOD12 = " + Convert.ToString(_shearModulus, CultureInfo.InvariantCulture),
                "  NUE12 = " + Convert.ToString(Nue, CultureInfo.InvariantCulture),
                "  ALPHAT = " + Convert.ToString(AlphaT, CultureInfo.InvariantCulture),
                "  DENS = " + Convert.ToString(Density, CultureInfo.InvariantCulture) };
        }

        public override Dictionary<string, object> getCaratMaterialJSON()
        {
            return new Dictionary<string, object>
            {
                { "ID", ID },
                { "NAME", "LIN_ELAST_ORTHOTROPIC" },
                { "EMOD1", YoungsModulus },
                { "EMOD2", _youngsModulus2 },
                { "GMOD12", _shearModulus },
                { "NUE12", Nue },
                { "ALPHAT", AlphaT },
                { "DENS", Density }
            };
        }

        public override bool isTheSame(ElementMaterial comparison)
        {
            MaterialLinElastOrthotrop m = comparison as MaterialLinElastOrthotrop;
            // base.isTheSame checks the exact type first. Because && stops at a false result, m is
            // only read after the cast is known to have succeeded, so a different material class
            // returns false without a null dereference.
            return base.isTheSame(comparison) && m._youngsModulus2 == _youngsModulus2 && m._shearModulus == _shearModulus;
        }
    }
}
