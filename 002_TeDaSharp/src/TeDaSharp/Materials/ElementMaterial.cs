/*
 * Holds the isotropic parameters that every material class shares. It writes the material as an
 * EL-MAT block, either as LIN_ELAST_ISOTROPIC text or JSON, or as NEO_HOOKEAN text. Subclasses
 * override the writers and isTheSame. TeDaSharpPlugIn.AddMaterial calls isTheSame so that an equal
 * material keeps the EL-MAT id already assigned.
 */
using System.Collections.Generic;
using System.Globalization;

namespace TeDaSharp.Materials
{
    /// <summary>
    /// material of the elements (EL-MAT); the linear elastic isotropic law is written by default
    /// </summary>
    public class ElementMaterial
    {
        #region Members
        private int _id;
        private string _nameID;
        private string _type;
        private double _youngsModulus;
        private double _nue;
        private double _density;
        private double _alphaT;
        private double _yieldStrength;

        /// <summary>
        /// id of the material in the input file (EL-MAT id)
        /// </summary>
        public int ID { get { return _id; } set { _id = value; } }
        /// <summary>
        /// name given by the user
        /// </summary>
        public string Name_ID { get { return _nameID; } set { _nameID = value; } }
        /// <summary>
        /// material law, e.g. LIN_ELAST_ISOTROPIC
        /// </summary>
        public string Type { get { return _type; } set { _type = value; } }
        public double YoungsModulus { get { return _youngsModulus; } set { _youngsModulus = value; } }
        public double Nue { get { return _nue; } set { _nue = value; } }
        public double Density { get { return _density; } set { _density = value; } }
        /// <summary>
        /// thermal expansion coefficient
        /// </summary>
        public double AlphaT { get { return _alphaT; } set { _alphaT = value; } }
        public double YieldStrength { get { return _yieldStrength; } set { _yieldStrength = value; } }
        #endregion

        /// <summary>
        /// The constructor is protected, so a material is only built through a subclass such as
        /// MaterialLinElastIsotrop or MaterialLinElastOrthotrop. ID is set here but is replaced
        /// when AddMaterial registers a new material.
        /// </summary>
        protected ElementMaterial(int id, string name, string type, double youngsModulus, double nue, double density, double alphaT, double yieldStrength)
        {
            ID = id;
            Name_ID = name;
            Type = type;
            YoungsModulus = youngsModulus;
            Nue = nue;
            Density = density;
            AlphaT = alphaT;
            YieldStrength = yieldStrength;
        }

        public virtual List<string> getCaratMaterial()
        {
            // The header is always LIN_ELAST_ISOTROPIC, whatever the Type property holds. Name_ID,
            // Type and YieldStrength are not written.
            return new List<string> { "!===================================================================",
                "EL-MAT " + ID + " : LIN_ELAST_ISOTROPIC",
                "  EMOD = " + YoungsModulus.ToString(CultureInfo.InvariantCulture),
                "  ALPHAT = " + AlphaT.ToString(CultureInfo.InvariantCulture),
                "  DENS = " + Density.ToString(CultureInfo.InvariantCulture),
                "  NUE = " + Nue.ToString(CultureInfo.InvariantCulture) };
        }

        /// <summary>
        /// the same material as hyperelastic Neo-Hooke law (cutting pattern VaReS)
        /// </summary>
        public List<string> getCaratMaterialNeoHookean()
        {
            // Only EMOD, DENS and NUE are written for this law. ALPHAT does not appear in this
            // block.
            return new List<string> { "!===================================================================",
                "EL-MAT " + ID + " : NEO_HOOKEAN",
                "  EMOD = " + YoungsModulus,
                "  DENS = " + Density,
                "  NUE = " + Nue };
        }

        public virtual Dictionary<string, object> getCaratMaterialJSON()
        {
            return new Dictionary<string, object>
            {
                { "ID", ID },
                { "NAME", "LIN_ELAST_ISOTROPIC" },
                { "EMOD", YoungsModulus },
                { "ALPHAT", AlphaT },
                { "DENS", Density },
                { "NUE", Nue }
            };
        }

        public virtual bool isTheSame(ElementMaterial comparison)
        {
            // ID is left out so that a new material can match a registered one. The GetType check
            // keeps an isotropic material from matching an orthotropic one that has the same
            // shared values. All doubles are compared exactly.
            return comparison.GetType() == GetType() && comparison.Name_ID == Name_ID && comparison.Type == Type && comparison.YoungsModulus == YoungsModulus
                && comparison.Nue == Nue && comparison.Density == Density && comparison.AlphaT == AlphaT && comparison.YieldStrength == YieldStrength;
        }
    }
}
