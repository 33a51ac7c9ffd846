/*
 * Adds four settable values to the partial SectionProfileRHP class, each kept in a private field
 * and passed through a property unchanged.
 */
using Rhino.Geometry;

namespace Quarelin.Sections
{
    internal partial class SectionProfileRHP : Section
    {
        #region Fields
        /// <summary>
        /// Until a setter runs, these hold their type defaults: null for the string and zero for
        /// the numbers.
        /// </summary>
        private string manufacturer;
        private int dimensionalClass;
        private double toleranceClass;
        private double ultimateStress;
        #endregion

        #region Properties

        public string Manufacturer
        {
            get { return manufacturer; }
            set { manufacturer = value; }
        }

        public int DimensionalClass
        {
            get { return dimensionalClass; }
            set { dimensionalClass = value; }
        }

        /// <summary>
        /// The setters do no checks, so negative or NaN values are stored as given.
        /// </summary>
        public double ToleranceClass
        {
            get { return toleranceClass; }
            set { toleranceClass = value; }
        }

        public double UltimateStress
        {
            get { return ultimateStress; }
            set { ultimateStress = value; }
        }
        #endregion
    }




}
