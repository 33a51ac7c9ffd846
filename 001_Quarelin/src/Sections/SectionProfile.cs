/*
 * Builds the numeric values of one named cross-section. The constructor turns a unit code into a
 * length factor. It then either hands names containing "RHP" to SectionProfileRHP and copies that
 * object's results, or looks the name up in three hard-coded if/else chains: one for Area, Iy, Iz,
 * It, Wy and Wz, one for ShearAreaZ and one for ShearAreaY. Each stored number is multiplied by
 * the factor raised to the power that chain uses for the property, and the shear results are
 * finally copied into Az and Ay. SectionValues reads the results back as an eight-item list, and
 * SectioneLst returns a fixed list of profile names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quarelin.Sections
{
    /// <summary>
    /// Holds one profile's values, all computed once in the constructor; nothing recomputes them
    /// later, so changing Profile or Unit afterwards leaves Area, Iy and the rest as they were.
    /// Area, Iy, Iz, It, Wy, Wz, Az and Ay come from Section and are written here, while ShearAreaZ
    /// and ShearAreaY belong to this class and feed Az and Ay only for names without "RHP".
    /// </summary>
    class SectionProfile : Section
    {
        #region Fields
        /// <summary>
        /// Name the values were looked up by, such as "HE 200 B". It is kept exactly as given, with
        /// no trimming or case change, so the spelling that did or did not match a branch stays
        /// visible.
        /// </summary>
        private string profile;
        /// <summary>
        /// Unit code given at construction. The constructor maps 0, 1 and 2 to the factors 0.001,
        /// 0.01 and 0.1, and 3 or any other integer to 1. It is read only while the constructor
        /// runs.
        /// </summary>
        private int unit;
        /// <summary>
        /// Backing value of ShearAreaZ. It stays at the double default 0 whenever the profile name
        /// matches no branch of the Z shear chain, which includes every name containing "RHP".
        /// </summary>
        private double _Az;
        /// <summary>
        /// Backing value of ShearAreaY, with the same rule: it is 0 unless a branch of the Y shear
        /// chain sets it, and it is never set for names containing "RHP".
        /// </summary>
        private double _Ay;
        #endregion
        #region Properties
        /// <summary>
        /// Plain accessor over profile. Assigning a new name here runs no lookup, so the numeric
        /// properties keep describing the name that was given to the constructor.
        /// </summary>
        public string Profile
        {
            get { return profile; }
            set { profile = value; }
        }
        /// <summary>
        /// Plain accessor over unit. Like Profile, setting it after construction changes no
        /// computed value, because the scale factor is worked out only inside the constructor.
        /// </summary>
        public int Unit
        {
            get { return unit; }
            set { unit = value; }
        }
        /// <summary>
        /// Scaled value taken from the Z shear chain. The constructor copies it into Az for names
        /// without "RHP", but a later set through this property does not reach Az.
        /// </summary>
        public double ShearAreaZ
        {
            get { return _Az; }
            set { _Az = value; }
        }
        /// <summary>
        /// Scaled value taken from the Y shear chain. The constructor copies it into Ay for names
        /// without "RHP" only, and a later set here leaves Ay unchanged.
        /// </summary>
        public double ShearAreaY
        {
            get { return _Ay; }
            set { _Ay = value; }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Fills every value in one pass: it picks the scale factor from _Unit, branches on
        /// _Profile to set the six main values, runs the two shear chains, then copies the shear
        /// results into Az and Ay unless the name is an RHP one. _Profile must not be null, since
        /// the first Contains call dereferences it and would throw NullReferenceException. Matching
        /// is exact and case-sensitive, so "ipe 80" or "IPE80" match no branch and leave the values
        /// untouched by this constructor.
        /// </summary>
        public SectionProfile(string _Profile, int _Unit)
        {
            // Unit is stored first because the scale chain below reads the property rather than
            // the parameter. If that chain ran before this assignment, it would test the default 0
            // and always pick 0.001.
            Unit = _Unit;
            Profile = _Profile;
            // These are only starting values. The chain below replaces scale and Math.Pow replaces
            // scale2 to scale4, so these 1s never reach a result.
            double scale = 1;
            double scale2 = 1;
            double scale3 = 1;
            double scale4 = 1;

            // Chooses the length factor. Worked numbers for the IPE 80 Area of 760: code 0 gives
            // 760 × 0.001² = 0.00076, code 1 gives 760 × 0.01² = 0.076, code 2 gives 760 × 0.1² =
            // 7.6, and code 3 leaves 760. A negative code or one above 3 falls to the final else
            // and also gives 1, so it behaves like 3 without any error.
            if (Unit == 0)
                scale = 0.001;
            else if (Unit == 1)
                scale = 0.01;
            else if (Unit == 2)
                scale = 0.1;
            else if (Unit == 3)
                scale = 1;
            else
                scale = 1;

            // Area and the two shear areas are multiplied by the factor squared. With code 1 that
            // is 0.0001, so an HE 100 A Area of 2120 becomes 0.212.
            scale2 = Math.Pow(scale, 2);
            // Wy and Wz use the cube of the factor. With code 2 that is 0.001, so the IPE 80 Wy of
            // 20E+3 becomes 20; with code 0 it is 1E-9, giving 2E-5. Math.Pow of a decimal
            // fraction yields a binary double, so results can differ from the exact decimal value
            // in the last bits.
            scale3 = Math.Pow(scale, 3);
            // Iy, Iz and It use the fourth power of the factor. With code 0 that is 1E-12, so the
            // HE 1000 M Iy of 7223E+6 becomes about 0.007223; with code 2 (1E-4) it becomes
            // 722300.
            scale4 = Math.Pow(scale, 4);
            #region IPE and HE Profile Values
            // Any name containing the substring "RHP" anywhere, compared ordinally and
            // case-sensitively, is routed to SectionProfileRHP and skips every table below. A name
            // such as "rhp 40 x 20 x 2.0" does not take this branch and, matching nothing else,
            // leaves the values unset. Because this test comes first, a table name that happened
            // to contain "RHP" would never reach its own branch.
            if (_Profile.Contains("RHP"))
            {
                // The RHP values are built by a separate object that receives the same name and
                // unit code. The unit scaling for these names is therefore whatever that class
                // applies, not the scale variables computed above.
                SectionProfileRHP sectionProfileRHP = new SectionProfileRHP(_Profile, Unit);
                bool valuesOK = sectionProfileRHP.SectionExist().Contains(_Profile);

                // Copies the values one by one from the RHP object into the inherited properties,
                // in the same order that SectionValues later reads them back.
                Area = sectionProfileRHP.Area;
                Iy = sectionProfileRHP.Iy;
                Iz = sectionProfileRHP.Iz;
                It = sectionProfileRHP.It;
                Wy = sectionProfileRHP.Wy;
                Wz = sectionProfileRHP.Wz;
                // Az and Ay are taken from the RHP object here rather than from the shear chains,
                // which have no RHP entries. The final "not RHP" check keeps these values from
                // being replaced by the unset ShearAreaZ and ShearAreaY.
                Az = sectionProfileRHP.Az;
                Ay = sectionProfileRHP.Ay;
            }
            else if (_Profile == "IPE 80")
            {
                // Each table branch sets the same six properties: Area with scale2, Iy, Iz and It
                // with scale4, and Wy and Wz with scale3. For IPE 80 with unit code 0, Area = 760
                // × 1E-6 = 7.6E-4, Iy = 801E+3 × 1E-12 = 8.01E-7, It = 7E+3 × 1E-12 = 7E-9 and Wy
                // = 20E+3 × 1E-9 = 2E-5. Az and Ay are not set in this chain; they come from the
                // two shear chains further down.
                Area = 760E+0 * scale2;
                Iy = 801E+3 * scale4;
                Iz = 84.9E+3 * scale4;
                It = 7.00E+3 * scale4;
                Wy = 20E+3 * scale3;
                Wz = 3.69E+3 * scale3;
            }
            else if (_Profile == "IPE 100")
            {
                // The E notation is only a way of writing the stored number: 1.71E+6 is 1,710,000
                // and 1030E+0 is 1030. With unit code 1, IPE 100 gives Area = 1030 × 1E-4 = 0.103
                // and Iy = 1.71E+6 × 1E-8 = 0.0171.
                Area = 1030E+0 * scale2;
                Iy = 1.71E+6 * scale4;
                Iz = 159E+3 * scale4;
                It = 12E+3 * scale4;
                Wy = 34.2E+3 * scale3;
                Wz = 5.79E+3 * scale3;
            }
            else if (_Profile == "IPE 120")
            {
                // Branch order does not change any result, because every test is an exact equality
                // and no two branches share a string. A name tested later does cost more
                // comparisons, and the last names sit behind well over a hundred string tests.
                Area = 1320E+0 * scale2;
                Iy = 3.18E+6 * scale4;
                Iz = 277E+3 * scale4;
                It = 17.4E+3 * scale4;
                Wy = 53.0E+3 * scale3;
                Wz = 8.65E+3 * scale3;
            }
            else if (_Profile == "IPE 140")
            {
                // With unit code 1, IPE 140 gives Area = 1640 × 1E-4 = 0.164, Iy = 5.41E+6 × 1E-8
                // = 0.0541 and Wy = 77.3E+3 × 1E-6 = 0.0773. All three come from the same factor
                // 0.01, only raised to different powers.
                Area = 1640E+0 * scale2;
                Iy = 5.41E+6 * scale4;
                Iz = 449E+3 * scale4;
                It = 24.5E+3 * scale4;
                Wy = 77.3E+3 * scale3;
                Wz = 12.3E+3 * scale3;
            }
            else if (_Profile == "IPE 160")
            {
                // With unit code 2, IPE 160 gives Iz = 683E+3 × 1E-4 = 68.3 and It = 36.0E+3 ×
                // 1E-4 = 3.6. The trailing ".0" in 36.0E+3 changes nothing in the value.
                Area = 2010E+0 * scale2;
                Iy = 8.69E+6 * scale4;
                Iz = 683E+3 * scale4;
                It = 36.0E+3 * scale4;
                Wy = 109E+3 * scale3;
                Wz = 16.7E+3 * scale3;
            }
            else if (_Profile == "IPE 180")
            {
                // Results depend only on the name and the unit code, so two objects built with
                // "IPE 180" and the same code carry identical values. With code 1, Iy = 13.17E+6 ×
                // 1E-8 = 0.1317.
                Area = 2390E+0 * scale2;
                Iy = 13.17E+6 * scale4;
                Iz = 1.01E+6 * scale4;
                It = 47.9E+3 * scale4;
                Wy = 146E+3 * scale3;
                Wz = 22.2E+3 * scale3;
            }
            else if (_Profile == "IPE 200")
            {
                // With unit code 0, IPE 200 gives Iy = 19.43E+6 × 1E-12 = 1.943E-5 and Wy = 194E+3
                // × 1E-9 = 1.94E-4. Very small results like these are why the values are kept as
                // double.
                Area = 2850E+0 * scale2;
                Iy = 19.43E+6 * scale4;
                Iz = 1.42E+6 * scale4;
                It = 69.8E+3 * scale4;
                Wy = 194E+3 * scale3;
                Wz = 28.5E+3 * scale3;
            }
            else if (_Profile == "IPE 220")
            {
                Area = 3340E+0 * scale2;
                Iy = 27.72E+6 * scale4;
                Iz = 2.05E+6 * scale4;
                It = 90.7E+3 * scale4;
                Wy = 252E+3 * scale3;
                Wz = 37.3E+3 * scale3;
            }
            else if (_Profile == "IPE 240")
            {
                // With unit code 3, or any unknown code, the factor is 1 and every power of it is
                // 1, so IPE 240 keeps Area = 3910 and Iy = 38,920,000 exactly as written.
                Area = 3910E+0 * scale2;
                Iy = 38.92E+6 * scale4;
                Iz = 2.84E+6 * scale4;
                It = 129E+3 * scale4;
                Wy = 324E+3 * scale3;
                Wz = 47.3E+3 * scale3;
            }
            else if (_Profile == "IPE 270")
            {
                Area = 4590E+0 * scale2;
                Iy = 57.90E+6 * scale4;
                Iz = 4.20E+6 * scale4;
                It = 159E+3 * scale4;
                Wy = 429E+3 * scale3;
                Wz = 62.2E+3 * scale3;
            }
            else if (_Profile == "IPE 300")
            {
                // With unit code 1, IPE 300 gives Wz = 80.5E+3 × 1E-6 = 0.0805 and It = 201E+3 ×
                // 1E-8 = 0.00201.
                Area = 5380E+0 * scale2;
                Iy = 83.56E+6 * scale4;
                Iz = 6.04E+6 * scale4;
                It = 201E+3 * scale4;
                Wy = 557E+3 * scale3;
                Wz = 80.5E+3 * scale3;
            }
            else if (_Profile == "IPE 330")
            {
                Area = 6260E+0 * scale2;
                Iy = 117.7E+6 * scale4;
                Iz = 7.88E+6 * scale4;
                It = 282E+3 * scale4;
                Wy = 713E+3 * scale3;
                Wz = 98.5E+3 * scale3;
            }
            else if (_Profile == "IPE 360")
            {
                // With unit code 2, IPE 360 gives Area = 7270 × 0.01 = 72.7 and Wy = 904E+3 ×
                // 0.001 = 904.
                Area = 7270E+0 * scale2;
                Iy = 162.7E+6 * scale4;
                Iz = 10.43E+6 * scale4;
                It = 373E+3 * scale4;
                Wy = 904E+3 * scale3;
                Wz = 123E+3 * scale3;
            }
            else if (_Profile == "IPE 400")
            {
                Area = 8450E+0 * scale2;
                Iy = 231.3E+6 * scale4;
                Iz = 13.18E+6 * scale4;
                It = 511E+3 * scale4;
                Wy = 1160E+3 * scale3;
                Wz = 146E+3 * scale3;
            }
            else if (_Profile == "IPE 450")
            {
                // With unit code 0, IPE 450 gives Iz = 16.76E+6 × 1E-12 = 1.676E-5 and Area = 9880
                // × 1E-6 = 0.00988.
                Area = 9880E+0 * scale2;
                Iy = 337.4E+6 * scale4;
                Iz = 16.76E+6 * scale4;
                It = 669E+3 * scale4;
                Wy = 1500E+3 * scale3;
                Wz = 176E+3 * scale3;
            }
            else if (_Profile == "IPE 500")
            {
                // With unit code 1, IPE 500 gives It = 893E+3 × 1E-8 = 0.00893. Each branch
                // assigns each of its six properties once, so no later line in this chain
                // overrides it.
                Area = 11550E+0 * scale2;
                Iy = 482.0E+6 * scale4;
                Iz = 21.42E+6 * scale4;
                It = 893E+3 * scale4;
                Wy = 1930E+3 * scale3;
                Wz = 214E+3 * scale3;
            }
            else if (_Profile == "IPE 550")
            {
                Area = 13440E+0 * scale2;
                Iy = 671.2E+6 * scale4;
                Iz = 26.68E+6 * scale4;
                It = 1230E+3 * scale4;
                Wy = 2440E+3 * scale3;
                Wz = 254E+3 * scale3;
            }
            else if (_Profile == "IPE 600")
            {
                // With unit code 2, IPE 600 gives Iy = 920.8E+6 × 1E-4 = 92080, the largest Iy
                // among the plain IPE sizes up to 600 in this chain.
                Area = 15600E+0 * scale2;
                Iy = 920.8E+6 * scale4;
                Iz = 33.87E+6 * scale4;
                It = 1650E+3 * scale4;
                Wy = 3070E+3 * scale3;
                Wz = 308E+3 * scale3;
            }
            else if (_Profile == "IPE 750 x 134")
            {
                // The IPE 750 names carry a second number after " x ", and the spacing must match
                // exactly: "IPE 750 x 134" matches but "IPE 750x134" does not. With unit code 2,
                // this branch gives Area = 17060 × 0.01 = 170.6 and Wy = 4018E+3 × 0.001 = 4018.
                Area = 17060E+0 * scale2;
                Iy = 1507E+6 * scale4;
                Iz = 47.88E+6 * scale4;
                It = 1220E+3 * scale4;
                Wy = 4018E+3 * scale3;
                Wz = 362E+3 * scale3;
            }
            else if (_Profile == "IPE 750 x 147")
            {
                // With unit code 0, IPE 750 x 147 gives Area = 18750 × 1E-6 = 0.01875 and Iy =
                // 1661E+6 × 1E-12 = 0.001661.
                Area = 18750E+0 * scale2;
                Iy = 1661E+6 * scale4;
                Iz = 52.89E+6 * scale4;
                It = 1620E+3 * scale4;
                Wy = 4411E+3 * scale3;
                Wz = 399E+3 * scale3;
            }
            else if (_Profile == "IPE 750 x 173")
            {
                Area = 22130E+0 * scale2;
                Iy = 2058E+6 * scale4;
                Iz = 68.73E+6 * scale4;
                It = 2740E+3 * scale4;
                Wy = 5402E+3 * scale3;
                Wz = 515E+3 * scale3;
            }
            else if (_Profile == "IPE 750 x 196")
            {
                // With unit code 1, IPE 750 x 196 gives Wy = 6241E+3 × 1E-6 = 6.241 and Area =
                // 25080 × 1E-4 = 2.508.
                Area = 25080E+0 * scale2;
                Iy = 2403E+6 * scale4;
                Iz = 81.75E+6 * scale4;
                It = 4090E+3 * scale4;
                Wy = 6241E+3 * scale3;
                Wz = 610E+3 * scale3;
            }
            else if (_Profile == "IPE 750 x 220")
            {
                Area = 28070E+0 * scale2;
                Iy = 2782E+6 * scale4;
                Iz = 94.40E+6 * scale4;
                It = 6090E+3 * scale4;
                Wy = 7143E+3 * scale3;
                Wz = 709900E+0 * scale3;
            }
            else if (_Profile == "IPE A 80")
            {
                // The IPE A names form a separate family whose strings differ from the IPE ones
                // only by the inserted "A". Because comparison is on the whole string, "IPE A 80"
                // never matches the "IPE 80" branch, nor the reverse. With unit code 0 this branch
                // gives Area = 640 × 1E-6 = 6.4E-4.
                Area = 640E+0 * scale2;
                Iy = 644E+3 * scale4;
                Iz = 68.5E+3 * scale4;
                It = 4.20E+3 * scale4;
                Wy = 16.5E+3 * scale3;
                Wz = 2.98E+3 * scale3;
            }
            else if (_Profile == "IPE A 100")
            {
                // With unit code 2, IPE A 100 gives Wz = 4.77E+3 × 0.001 = 4.77 and Iz = 131E+3 ×
                // 1E-4 = 13.1.
                Area = 880E+0 * scale2;
                Iy = 1.41E+6 * scale4;
                Iz = 131E+3 * scale4;
                It = 7.7E+3 * scale4;
                Wy = 28.8E+3 * scale3;
                Wz = 4.77E+3 * scale3;
            }
            else if (_Profile == "IPE A 120")
            {
                Area = 1100E+0 * scale2;
                Iy = 2.57E+6 * scale4;
                Iz = 224E+3 * scale4;
                It = 10.40E+3 * scale4;
                Wy = 43.8E+3 * scale3;
                Wz = 7.00E+3 * scale3;
            }
            else if (_Profile == "IPE A 140")
            {
                Area = 1340E+0 * scale2;
                Iy = 4.35E+6 * scale4;
                Iz = 364E+3 * scale4;
                It = 13.6E+3 * scale4;
                Wy = 63.3E+3 * scale3;
                Wz = 10.00E+3 * scale3;
            }
            else if (_Profile == "IPE A 160")
            {
                Area = 1620E+0 * scale2;
                Iy = 6.89E+6 * scale4;
                Iz = 544E+3 * scale4;
                It = 19.6E+3 * scale4;
                Wy = 87.8E+3 * scale3;
                Wz = 13.3E+3 * scale3;
            }
            else if (_Profile == "IPE A 180")
            {
                Area = 1960E+0 * scale2;
                Iy = 10.63E+6 * scale4;
                Iz = 819E+3 * scale4;
                It = 27.0E+3 * scale4;
                Wy = 120E+3 * scale3;
                Wz = 18.0E+3 * scale3;
            }
            else if (_Profile == "IPE A 200")
            {
                // With unit code 0, IPE A 200 gives Iy = 15.91E+6 × 1E-12 = 1.591E-5 and It =
                // 41.1E+3 × 1E-12 = 4.11E-8.
                Area = 2350E+0 * scale2;
                Iy = 15.91E+6 * scale4;
                Iz = 1.17E+6 * scale4;
                It = 41.1E+3 * scale4;
                Wy = 162E+3 * scale3;
                Wz = 23.4E+3 * scale3;
            }
            else if (_Profile == "IPE A 220")
            {
                Area = 2830E+0 * scale2;
                Iy = 23.17E+6 * scale4;
                Iz = 1.71E+6 * scale4;
                It = 56.9E+3 * scale4;
                Wy = 214E+3 * scale3;
                Wz = 31.2E+3 * scale3;
            }
            else if (_Profile == "IPE A 240")
            {
                Area = 3330E+0 * scale2;
                Iy = 32.90E+6 * scale4;
                Iz = 2.40E+6 * scale4;
                It = 83.5E+3 * scale4;
                Wy = 278E+3 * scale3;
                Wz = 40.0E+3 * scale3;
            }
            else if (_Profile == "IPE A 270")
            {
                Area = 3920E+0 * scale2;
                Iy = 49.17E+6 * scale4;
                Iz = 3.58E+6 * scale4;
                It = 103E+3 * scale4;
                Wy = 368E+3 * scale3;
                Wz = 53.0E+3 * scale3;
            }
            else if (_Profile == "IPE A 300")
            {
                // With unit code 1, IPE A 300 gives Area = 4650 × 1E-4 = 0.465 and Wy = 483E+3 ×
                // 1E-6 = 0.483.
                Area = 4650E+0 * scale2;
                Iy = 71.73E+6 * scale4;
                Iz = 5.19E+6 * scale4;
                It = 134E+3 * scale4;
                Wy = 483E+3 * scale3;
                Wz = 69.2E+3 * scale3;
            }
            else if (_Profile == "IPE A 330")
            {
                Area = 5470E+0 * scale2;
                Iy = 102.3E+6 * scale4;
                Iz = 6.85E+6 * scale4;
                It = 196E+3 * scale4;
                Wy = 626E+3 * scale3;
                Wz = 85.6E+3 * scale3;
            }
            else if (_Profile == "IPE A 360")
            {
                Area = 6400E+0 * scale2;
                Iy = 145.2E+6 * scale4;
                Iz = 9.44E+6 * scale4;
                It = 265E+3 * scale4;
                Wy = 812E+3 * scale3;
                Wz = 111E+3 * scale3;
            }
            else if (_Profile == "IPE A 400")
            {
                Area = 7310E+0 * scale2;
                Iy = 202.9E+6 * scale4;
                Iz = 11.71E+6 * scale4;
                It = 348E+3 * scale4;
                Wy = 1022E+3 * scale3;
                Wz = 130E+3 * scale3;
            }
            else if (_Profile == "IPE A 450")
            {
                Area = 8560E+0 * scale2;
                Iy = 297.6E+6 * scale4;
                Iz = 15.02E+6 * scale4;
                It = 457E+3 * scale4;
                Wy = 1331E+3 * scale3;
                Wz = 158E+3 * scale3;
            }
            else if (_Profile == "IPE A 500")
            {
                // With unit code 2, IPE A 500 gives It = 628E+3 × 1E-4 = 62.8 and Wz = 194E+3 ×
                // 0.001 = 194.
                Area = 10110E+0 * scale2;
                Iy = 429.3E+6 * scale4;
                Iz = 19.39E+6 * scale4;
                It = 628E+3 * scale4;
                Wy = 1728E+3 * scale3;
                Wz = 194E+3 * scale3;
            }
            else if (_Profile == "IPE A 550")
            {
                Area = 11730E+0 * scale2;
                Iy = 599.8E+6 * scale4;
                Iz = 24.32E+6 * scale4;
                It = 865E+3 * scale4;
                Wy = 2193E+3 * scale3;
                Wz = 232E+3 * scale3;
            }
            else if (_Profile == "IPE A 600")
            {
                // With unit code 3 the last IPE A branch keeps Wy = 2,778,000 and Area = 13,700
                // unchanged, since every power of 1 is 1.
                Area = 13700E+0 * scale2;
                Iy = 829.2E+6 * scale4;
                Iz = 31.16E+6 * scale4;
                It = 1190E+3 * scale4;
                Wy = 2778E+3 * scale3;
                Wz = 283E+3 * scale3;
            }
            else if (_Profile == "HE 100 A")
            {
                // HE names put the series letter after the size, as in "HE 100 A", so the same
                // size appears in four branches, one for each suffix A, AA, B and M. For HE 100 A
                // with unit code 2, Area = 2120 × 0.01 = 21.2, Iy = 3.492E+6 × 1E-4 = 349.2 and Wz
                // = 26.76E+3 × 0.001 = 26.76.
                Area = 2120E+0 * scale2;
                Iy = 3.492E+6 * scale4;
                Iz = 1.338E+6 * scale4;
                It = 52.40E+3 * scale4;
                Wy = 72.76E+3 * scale3;
                Wz = 26.76E+3 * scale3;
            }
            else if (_Profile == "HE 120 A")
            {
                Area = 2530E+0 * scale2;
                Iy = 6.062E+6 * scale4;
                Iz = 2.309E+6 * scale4;
                It = 59.9E+3 * scale4;
                Wy = 106.3E+3 * scale3;
                Wz = 38.48E+3 * scale3;
            }
            else if (_Profile == "HE 140 A")
            {
                // With unit code 0, HE 140 A gives Area = 3140 × 1E-6 = 0.00314 and Wy = 155.4E+3
                // × 1E-9 = 1.554E-4.
                Area = 3140E+0 * scale2;
                Iy = 10.33E+6 * scale4;
                Iz = 3.893E+6 * scale4;
                It = 81.3E+3 * scale4;
                Wy = 155.4E+3 * scale3;
                Wz = 55.62E+3 * scale3;
            }
            else if (_Profile == "HE 160 A")
            {
                Area = 3880E+0 * scale2;
                Iy = 16.73E+6 * scale4;
                Iz = 6.156E+6 * scale4;
                It = 121.9E+3 * scale4;
                Wy = 220.1E+3 * scale3;
                Wz = 76.95E+3 * scale3;
            }
            else if (_Profile == "HE 180 A")
            {
                Area = 4530E+0 * scale2;
                Iy = 25.10E+6 * scale4;
                Iz = 9.246E+6 * scale4;
                It = 148E+3 * scale4;
                Wy = 293.6E+3 * scale3;
                Wz = 102.70E+3 * scale3;
            }
            else if (_Profile == "HE 200 A")
            {
                Area = 5380E+0 * scale2;
                Iy = 36.92E+6 * scale4;
                Iz = 13.36E+6 * scale4;
                It = 209.8E+3 * scale4;
                Wy = 388.6E+3 * scale3;
                Wz = 133.6E+3 * scale3;
            }
            else if (_Profile == "HE 220 A")
            {
                Area = 6430E+0 * scale2;
                Iy = 54.10E+6 * scale4;
                Iz = 19.55E+6 * scale4;
                It = 284.6E+3 * scale4;
                Wy = 515.2E+3 * scale3;
                Wz = 177.7E+3 * scale3;
            }
            else if (_Profile == "HE 240 A")
            {
                Area = 7680E+0 * scale2;
                Iy = 77.63E+6 * scale4;
                Iz = 27.69E+6 * scale4;
                It = 415.5E+3 * scale4;
                Wy = 675.1E+3 * scale3;
                Wz = 230.7E+3 * scale3;
            }
            else if (_Profile == "HE 260 A")
            {
                Area = 8680E+0 * scale2;
                Iy = 104.5E+6 * scale4;
                Iz = 36.68E+6 * scale4;
                It = 523.7E+3 * scale4;
                Wy = 836.4E+3 * scale3;
                Wz = 282.1E+3 * scale3;
            }
            else if (_Profile == "HE 280 A")
            {
                Area = 9730E+0 * scale2;
                Iy = 136.7E+6 * scale4;
                Iz = 47.63E+6 * scale4;
                It = 621.0E+3 * scale4;
                Wy = 1013.0E+3 * scale3;
                Wz = 340.2E+3 * scale3;
            }
            else if (_Profile == "HE 300 A")
            {
                // With unit code 1, HE 300 A gives Iy = 182.6E+6 × 1E-8 = 1.826 and It = 851.7E+3
                // × 1E-8 = 0.008517.
                Area = 11250E+0 * scale2;
                Iy = 182.6E+6 * scale4;
                Iz = 63.10E+6 * scale4;
                It = 851.7E+3 * scale4;
                Wy = 1260E+3 * scale3;
                Wz = 420.6E+3 * scale3;
            }
            else if (_Profile == "HE 320 A")
            {
                Area = 12440E+0 * scale2;
                Iy = 229.3E+6 * scale4;
                Iz = 69.85E+6 * scale4;
                It = 1080E+3 * scale4;
                Wy = 1479E+3 * scale3;
                Wz = 465.7E+3 * scale3;
            }
            else if (_Profile == "HE 340 A")
            {
                Area = 13350E+0 * scale2;
                Iy = 276.9E+6 * scale4;
                Iz = 74.36E+6 * scale4;
                It = 1272E+3 * scale4;
                Wy = 1678E+3 * scale3;
                Wz = 495.7E+3 * scale3;
            }
            else if (_Profile == "HE 360 A")
            {
                Area = 14280E+0 * scale2;
                Iy = 330.9E+6 * scale4;
                Iz = 78.87E+6 * scale4;
                It = 1488E+3 * scale4;
                Wy = 1891E+3 * scale3;
                Wz = 525.8E+3 * scale3;
            }
            else if (_Profile == "HE 400 A")
            {
                Area = 15900E+0 * scale2;
                Iy = 450.7E+6 * scale4;
                Iz = 85.64E+6 * scale4;
                It = 1890E+3 * scale4;
                Wy = 2311E+3 * scale3;
                Wz = 570.9E+3 * scale3;
            }
            else if (_Profile == "HE 450 A")
            {
                Area = 17800E+0 * scale2;
                Iy = 637.2E+6 * scale4;
                Iz = 94.65E+6 * scale4;
                It = 2438E+3 * scale4;
                Wy = 2896E+3 * scale3;
                Wz = 631.0E+3 * scale3;
            }
            else if (_Profile == "HE 500 A")
            {
                Area = 19750E+0 * scale2;
                Iy = 869.7E+6 * scale4;
                Iz = 103.7E+6 * scale4;
                It = 3093E+3 * scale4;
                Wy = 3550E+3 * scale3;
                Wz = 691.1E+3 * scale3;
            }
            else if (_Profile == "HE 550 A")
            {
                // With unit code 2, HE 550 A gives Wz = 721.3E+3 × 0.001 = 721.3 and Area = 21180
                // × 0.01 = 211.8.
                Area = 21180E+0 * scale2;
                Iy = 1119E+6 * scale4;
                Iz = 108.2E+6 * scale4;
                It = 3515E+3 * scale4;
                Wy = 4146E+3 * scale3;
                Wz = 721.3E+3 * scale3;
            }
            else if (_Profile == "HE 600 A")
            {
                Area = 22650E+0 * scale2;
                Iy = 1412E+6 * scale4;
                Iz = 112.7E+6 * scale4;
                It = 3978E+3 * scale4;
                Wy = 4787E+3 * scale3;
                Wz = 751.4E+3 * scale3;
            }
            else if (_Profile == "HE 650 A")
            {
                Area = 24160E+0 * scale2;
                Iy = 1752E+6 * scale4;
                Iz = 117.2E+6 * scale4;
                It = 4483E+3 * scale4;
                Wy = 5474E+3 * scale3;
                Wz = 781.6E+3 * scale3;
            }
            else if (_Profile == "HE 700 A")
            {
                Area = 26050E+0 * scale2;
                Iy = 2153E+6 * scale4;
                Iz = 121.8E+6 * scale4;
                It = 5139E+3 * scale4;
                Wy = 6241E+3 * scale3;
                Wz = 811.9E+3 * scale3;
            }
            else if (_Profile == "HE 800 A")
            {
                Area = 28580E+0 * scale2;
                Iy = 3034E+6 * scale4;
                Iz = 126.4E+6 * scale4;
                It = 5969E+3 * scale4;
                Wy = 7682E+3 * scale3;
                Wz = 842.6E+3 * scale3;
            }
            else if (_Profile == "HE 900 A")
            {
                Area = 32050E+0 * scale2;
                Iy = 4221E+6 * scale4;
                Iz = 135.5E+6 * scale4;
                It = 7368E+3 * scale4;
                Wy = 9485E+3 * scale3;
                Wz = 903.2E+3 * scale3;
            }
            else if (_Profile == "HE 1000 A")
            {
                // Wz is written here as 933600E+0 rather than in the E+3 form of the other
                // branches; both notations give the same double. With unit code 1 it becomes
                // 933600 × 1E-6 = 0.9336.
                Area = 34680E+0 * scale2;
                Iy = 5538E+6 * scale4;
                Iz = 140.0E+6 * scale4;
                It = 8224E+3 * scale4;
                Wy = 11190E+3 * scale3;
                Wz = 933600E+0 * scale3;
            }
            else if (_Profile == "HE 100 AA")
            {
                // The AA suffix is a distinct string, so "HE 100 AA" is never caught by the "HE
                // 100 A" branch even though it starts with it; an equality test, unlike Contains,
                // keeps the two apart. With unit code 1, Area = 1560 × 1E-4 = 0.156.
                Area = 1560E+0 * scale2;
                Iy = 2.365E+6 * scale4;
                Iz = 920.6E+3 * scale4;
                It = 25.10E+3 * scale4;
                Wy = 51.98E+3 * scale3;
                Wz = 18.41E+3 * scale3;
            }
            else if (_Profile == "HE 120 AA")
            {
                Area = 1860E+0 * scale2;
                Iy = 4.134E+6 * scale4;
                Iz = 1.588E+6 * scale4;
                It = 27.8E+3 * scale4;
                Wy = 75.85E+3 * scale3;
                Wz = 26.47E+3 * scale3;
            }
            else if (_Profile == "HE 140 AA")
            {
                // With unit code 2, HE 140 AA gives Iz = 2.748E+6 × 1E-4 = 274.8 and Wy = 112.4E+3
                // × 0.001 = 112.4.
                Area = 2300E+0 * scale2;
                Iy = 7.195E+6 * scale4;
                Iz = 2.748E+6 * scale4;
                It = 35.4E+3 * scale4;
                Wy = 112.4E+3 * scale3;
                Wz = 39.26E+3 * scale3;
            }
            else if (_Profile == "HE 160 AA")
            {
                Area = 3040E+0 * scale2;
                Iy = 12.83E+6 * scale4;
                Iz = 4.787E+6 * scale4;
                It = 63.3E+3 * scale4;
                Wy = 173.4E+3 * scale3;
                Wz = 59.84E+3 * scale3;
            }
            else if (_Profile == "HE 180 AA")
            {
                Area = 3650E+0 * scale2;
                Iy = 19.67E+6 * scale4;
                Iz = 7.300E+6 * scale4;
                It = 83.3E+3 * scale4;
                Wy = 235.6E+3 * scale3;
                Wz = 81.11E+3 * scale3;
            }
            else if (_Profile == "HE 200 AA")
            {
                Area = 4410E+0 * scale2;
                Iy = 29.44E+6 * scale4;
                Iz = 10.68E+6 * scale4;
                It = 126.9E+3 * scale4;
                Wy = 316.6E+3 * scale3;
                Wz = 106.8E+3 * scale3;
            }
            else if (_Profile == "HE 220 AA")
            {
                Area = 5150E+0 * scale2;
                Iy = 41.70E+6 * scale4;
                Iz = 15.10E+6 * scale4;
                It = 159.3E+3 * scale4;
                Wy = 406.9E+3 * scale3;
                Wz = 137.3E+3 * scale3;
            }
            else if (_Profile == "HE 240 AA")
            {
                Area = 6040E+0 * scale2;
                Iy = 58.35E+6 * scale4;
                Iz = 20.77E+6 * scale4;
                It = 229.8E+3 * scale4;
                Wy = 521.0E+3 * scale3;
                Wz = 173.1E+3 * scale3;
            }
            else if (_Profile == "HE 260 AA")
            {
                Area = 6900E+0 * scale2;
                Iy = 79.81E+6 * scale4;
                Iz = 27.88E+6 * scale4;
                It = 303.1E+3 * scale4;
                Wy = 654.1E+3 * scale3;
                Wz = 214.5E+3 * scale3;
            }
            else if (_Profile == "HE 280 AA")
            {
                Area = 7800E+0 * scale2;
                Iy = 105.6E+6 * scale4;
                Iz = 36.64E+6 * scale4;
                It = 362.20E+3 * scale4;
                Wy = 799.8E+3 * scale3;
                Wz = 261.7E+3 * scale3;
            }
            else if (_Profile == "HE 300 AA")
            {
                // With unit code 0, HE 300 AA gives Wy = 975.6E+3 × 1E-9 = 9.756E-4 and Area =
                // 8890 × 1E-6 = 0.00889.
                Area = 8890E+0 * scale2;
                Iy = 138.0E+6 * scale4;
                Iz = 47.34E+6 * scale4;
                It = 493.5E+3 * scale4;
                Wy = 975.6E+3 * scale3;
                Wz = 315.6E+3 * scale3;
            }
            else if (_Profile == "HE 320 AA")
            {
                Area = 9460E+0 * scale2;
                Iy = 164.5E+6 * scale4;
                Iz = 49.59E+6 * scale4;
                It = 558.7E+3 * scale4;
                Wy = 1093E+3 * scale3;
                Wz = 330.6E+3 * scale3;
            }
            else if (_Profile == "HE 340 AA")
            {
                Area = 10050E+0 * scale2;
                Iy = 195.5E+6 * scale4;
                Iz = 51.85E+6 * scale4;
                It = 630.7E+3 * scale4;
                Wy = 1222E+3 * scale3;
                Wz = 345.6E+3 * scale3;
            }
            else if (_Profile == "HE 360 AA")
            {
                Area = 10660E+0 * scale2;
                Iy = 230.4E+6 * scale4;
                Iz = 54.10E+6 * scale4;
                It = 709.9E+3 * scale4;
                Wy = 1359E+3 * scale3;
                Wz = 360.7E+3 * scale3;
            }
            else if (_Profile == "HE 400 AA")
            {
                Area = 11770E+0 * scale2;
                Iy = 312.5E+6 * scale4;
                Iz = 58.61E+6 * scale4;
                It = 846.9E+3 * scale4;
                Wy = 1654E+3 * scale3;
                Wz = 390.8E+3 * scale3;
            }
            else if (_Profile == "HE 450 AA")
            {
                Area = 12710E+0 * scale2;
                Iy = 418.9E+6 * scale4;
                Iz = 60.88E+6 * scale4;
                It = 956.1E+3 * scale4;
                Wy = 1971E+3 * scale3;
                Wz = 405.8E+3 * scale3;
            }
            else if (_Profile == "HE 500 AA")
            {
                Area = 13690E+0 * scale2;
                Iy = 546.4E+6 * scale4;
                Iz = 63.14E+6 * scale4;
                It = 1077E+3 * scale4;
                Wy = 2315E+3 * scale3;
                Wz = 420.9E+3 * scale3;
            }
            else if (_Profile == "HE 550 AA")
            {
                Area = 15280E+0 * scale2;
                Iy = 728.7E+6 * scale4;
                Iz = 67.67E+6 * scale4;
                It = 1337E+3 * scale4;
                Wy = 2792E+3 * scale3;
                Wz = 451.1E+3 * scale3;
            }
            else if (_Profile == "HE 600 AA")
            {
                Area = 16410E+0 * scale2;
                Iy = 919.0E+6 * scale4;
                Iz = 69.93E+6 * scale4;
                It = 1498E+3 * scale4;
                Wy = 3218E+3 * scale3;
                Wz = 466.2E+3 * scale3;
            }
            else if (_Profile == "HE 650 AA")
            {
                Area = 17580E+0 * scale2;
                Iy = 1139E+6 * scale4;
                Iz = 72.21E+6 * scale4;
                It = 1675E+3 * scale4;
                Wy = 3676E+3 * scale3;
                Wz = 481.4E+3 * scale3;
            }
            else if (_Profile == "HE 700 AA")
            {
                Area = 19090E+0 * scale2;
                Iy = 1427E+6 * scale4;
                Iz = 76.73E+6 * scale4;
                It = 1952E+3 * scale4;
                Wy = 4260E+3 * scale3;
                Wz = 511.5E+3 * scale3;
            }
            else if (_Profile == "HE 800 AA")
            {
                Area = 21850E+0 * scale2;
                Iy = 2089E+6 * scale4;
                Iz = 81.34E+6 * scale4;
                It = 2568E+3 * scale4;
                Wy = 5426E+3 * scale3;
                Wz = 542.2E+3 * scale3;
            }
            else if (_Profile == "HE 900 AA")
            {
                Area = 25220E+0 * scale2;
                Iy = 3011E+6 * scale4;
                Iz = 90.41E+6 * scale4;
                It = 3349E+3 * scale4;
                Wy = 6923E+3 * scale3;
                Wz = 602.8E+3 * scale3;
            }
            else if (_Profile == "HE 1000 AA")
            {
                // With unit code 1, HE 1000 AA gives It = 4034E+3 × 1E-8 = 0.04034 and Wz = 633400
                // × 1E-6 = 0.6334.
                Area = 28220E+0 * scale2;
                Iy = 4065E+6 * scale4;
                Iz = 95.01E+6 * scale4;
                It = 4034E+3 * scale4;
                Wy = 8380E+3 * scale3;
                Wz = 633400E+0 * scale3;
            }
            else if (_Profile == "HE 100 B")
            {
                // HE B branches follow the same six-value pattern. For HE 100 B with unit code 0,
                // It = 92.5E+3 × 1E-12 = 9.25E-8 and Wy = 89.91E+3 × 1E-9 = 8.991E-5.
                Area = 2600E+0 * scale2;
                Iy = 4.495E+6 * scale4;
                Iz = 1.673E+6 * scale4;
                It = 92.50E+3 * scale4;
                Wy = 89.91E+3 * scale3;
                Wz = 33.45E+3 * scale3;
            }
            else if (_Profile == "HE 120 B")
            {
                Area = 3400E+0 * scale2;
                Iy = 8.644E+6 * scale4;
                Iz = 3.175E+6 * scale4;
                It = 138.4E+3 * scale4;
                Wy = 144.1E+3 * scale3;
                Wz = 52.92E+3 * scale3;
            }
            else if (_Profile == "HE 140 B")
            {
                Area = 4300E+0 * scale2;
                Iy = 15.09E+6 * scale4;
                Iz = 5.497E+6 * scale4;
                It = 200.6E+3 * scale4;
                Wy = 215.6E+3 * scale3;
                Wz = 78.52E+3 * scale3;
            }
            else if (_Profile == "HE 160 B")
            {
                Area = 5430E+0 * scale2;
                Iy = 24.92E+6 * scale4;
                Iz = 8.892E+6 * scale4;
                It = 312.4E+3 * scale4;
                Wy = 311.5E+3 * scale3;
                Wz = 111.2E+3 * scale3;
            }
            else if (_Profile == "HE 180 B")
            {
                Area = 6530E+0 * scale2;
                Iy = 38.31E+6 * scale4;
                Iz = 13.63E+6 * scale4;
                It = 421.6E+3 * scale4;
                Wy = 425.7E+3 * scale3;
                Wz = 151.4E+3 * scale3;
            }
            else if (_Profile == "HE 200 B")
            {
                // With unit code 2, HE 200 B gives Area = 7810 × 0.01 = 78.1 and Wy = 569.6E+3 ×
                // 0.001 = 569.6.
                Area = 7810E+0 * scale2;
                Iy = 56.96E+6 * scale4;
                Iz = 20.03E+6 * scale4;
                It = 592.8E+3 * scale4;
                Wy = 569.6E+3 * scale3;
                Wz = 200.3E+3 * scale3;
            }
            else if (_Profile == "HE 220 B")
            {
                Area = 9100E+0 * scale2;
                Iy = 80.91E+6 * scale4;
                Iz = 28.43E+6 * scale4;
                It = 765.7E+3 * scale4;
                Wy = 735.5E+3 * scale3;
                Wz = 258.5E+3 * scale3;
            }
            else if (_Profile == "HE 240 B")
            {
                Area = 10600E+0 * scale2;
                Iy = 112.6E+6 * scale4;
                Iz = 39.23E+6 * scale4;
                It = 1027E+3 * scale4;
                Wy = 938.3E+3 * scale3;
                Wz = 326.9E+3 * scale3;
            }
            else if (_Profile == "HE 260 B")
            {
                Area = 11840E+0 * scale2;
                Iy = 149.2E+6 * scale4;
                Iz = 51.35E+6 * scale4;
                It = 1238E+3 * scale4;
                Wy = 1148E+3 * scale3;
                Wz = 395.0E+3 * scale3;
            }
            else if (_Profile == "HE 280 B")
            {
                Area = 13140E+0 * scale2;
                Iy = 192.7E+6 * scale4;
                Iz = 65.95E+6 * scale4;
                It = 1437E+3 * scale4;
                Wy = 1376E+3 * scale3;
                Wz = 471.0E+3 * scale3;
            }
            else if (_Profile == "HE 300 B")
            {
                Area = 14910E+0 * scale2;
                Iy = 251.7E+6 * scale4;
                Iz = 85.63E+6 * scale4;
                // With unit code 1 the fourth-power factor is 1E-8, so the HE 300 B It of 1850E+3
                // becomes 0.0185; with code 3 it stays 1,850,000.
                It = 1850E+3 * scale4;
                Wy = 1678E+3 * scale3;
                Wz = 570.9E+3 * scale3;
            }
            else if (_Profile == "HE 320 B")
            {
                Area = 16130E+0 * scale2;
                Iy = 308.2E+6 * scale4;
                Iz = 92.39E+6 * scale4;
                It = 2251E+3 * scale4;
                Wy = 1926E+3 * scale3;
                Wz = 615.9E+3 * scale3;
            }
            else if (_Profile == "HE 340 B")
            {
                Area = 17090E+0 * scale2;
                Iy = 366.6E+6 * scale4;
                Iz = 96.90E+6 * scale4;
                It = 2572E+3 * scale4;
                Wy = 2156E+3 * scale3;
                Wz = 646.0E+3 * scale3;
            }
            else if (_Profile == "HE 360 B")
            {
                Area = 18060E+0 * scale2;
                Iy = 431.9E+6 * scale4;
                Iz = 101.4E+6 * scale4;
                It = 2925E+3 * scale4;
                Wy = 2400E+3 * scale3;
                Wz = 676.1E+3 * scale3;
            }
            else if (_Profile == "HE 400 B")
            {
                Area = 19780E+0 * scale2;
                Iy = 576.8E+6 * scale4;
                Iz = 108.2E+6 * scale4;
                It = 3557E+3 * scale4;
                Wy = 2884E+3 * scale3;
                Wz = 721.3E+3 * scale3;
            }
            else if (_Profile == "HE 450 B")
            {
                Area = 21800E+0 * scale2;
                Iy = 798.9E+6 * scale4;
                Iz = 117.2E+6 * scale4;
                It = 4405E+3 * scale4;
                Wy = 3551E+3 * scale3;
                Wz = 781.4E+3 * scale3;
            }
            else if (_Profile == "HE 500 B")
            {
                Area = 23860E+0 * scale2;
                Iy = 1072E+6 * scale4;
                Iz = 126.2E+6 * scale4;
                It = 5384E+3 * scale4;
                Wy = 4287E+3 * scale3;
                Wz = 841.6E+3 * scale3;
            }
            else if (_Profile == "HE 550 B")
            {
                Area = 25410E+0 * scale2;
                Iy = 1367E+6 * scale4;
                Iz = 130.8E+6 * scale4;
                It = 6003E+3 * scale4;
                Wy = 4971E+3 * scale3;
                Wz = 871.8E+3 * scale3;
            }
            else if (_Profile == "HE 600 B")
            {
                // With unit code 0, HE 600 B gives Iy = 1710E+6 × 1E-12 = 0.00171 and Area = 27000
                // × 1E-6 = 0.027.
                Area = 27000E+0 * scale2;
                Iy = 1710E+6 * scale4;
                Iz = 135.3E+6 * scale4;
                It = 6672E+3 * scale4;
                Wy = 5701E+3 * scale3;
                Wz = 902000E+0 * scale3;
            }
            else if (_Profile == "HE 650 B")
            {
                Area = 28630E+0 * scale2;
                Iy = 2106E+6 * scale4;
                Iz = 139.8E+6 * scale4;
                It = 7392E+3 * scale4;
                Wy = 6480E+3 * scale3;
                Wz = 932300E+0 * scale3;
            }
            else if (_Profile == "HE 700 B")
            {
                Area = 30640E+0 * scale2;
                Iy = 2569E+6 * scale4;
                Iz = 144.4E+6 * scale4;
                It = 8309E+3 * scale4;
                Wy = 7340E+3 * scale3;
                Wz = 962700E+0 * scale3;
            }
            else if (_Profile == "HE 800 B")
            {
                Area = 33420E+0 * scale2;
                Iy = 3591E+6 * scale4;
                Iz = 149.0E+6 * scale4;
                It = 9460E+3 * scale4;
                Wy = 8977E+3 * scale3;
                Wz = 993600E+0 * scale3;
            }
            else if (_Profile == "HE 900 B")
            {
                Area = 37130E+0 * scale2;
                Iy = 4941E+6 * scale4;
                Iz = 158.2E+6 * scale4;
                It = 11370E+3 * scale4;
                Wy = 10980E+3 * scale3;
                Wz = 1050E+3 * scale3;
            }
            else if (_Profile == "HE 1000 B")
            {
                // With unit code 1, HE 1000 B gives Area = 40000 × 1E-4 = 4 and Iy = 6447E+6 ×
                // 1E-8 = 64.47.
                Area = 40000E+0 * scale2;
                Iy = 6447E+6 * scale4;
                Iz = 162.8E+6 * scale4;
                It = 12540E+3 * scale4;
                Wy = 12890E+3 * scale3;
                // 1.085000E+006 is the number 1,085,000 written with a padded exponent. C# reads
                // it as the same double as 1085E+3, so it is scaled by scale3 like every other Wz.
                Wz = 1.085000E+006 * scale3;
            }
            else if (_Profile == "HE 100 M")
            {
                // HE M branches complete the chain. The series has no HE 360 M, matching
                // SectioneLst, so that name falls through every test. For HE 100 M with unit code
                // 2, Area = 5320 × 0.01 = 53.2 and Iy = 11.43E+6 × 1E-4 = 1143.
                Area = 5320E+0 * scale2;
                Iy = 11.43E+6 * scale4;
                Iz = 3.992E+6 * scale4;
                It = 682.1E+3 * scale4;
                Wy = 190.4E+3 * scale3;
                Wz = 75.310E+3 * scale3;
            }
            else if (_Profile == "HE 120 M")
            {
                Area = 6640E+0 * scale2;
                Iy = 20.18E+6 * scale4;
                Iz = 7.028E+6 * scale4;
                It = 916.60E+3 * scale4;
                Wy = 288.2E+3 * scale3;
                Wz = 111.60E+3 * scale3;
            }
            else if (_Profile == "HE 140 M")
            {
                Area = 8060E+0 * scale2;
                Iy = 32.91E+6 * scale4;
                Iz = 11.440E+6 * scale4;
                It = 1200E+3 * scale4;
                Wy = 411.40E+3 * scale3;
                Wz = 156.80E+3 * scale3;
            }
            else if (_Profile == "HE 160 M")
            {
                Area = 9710E+0 * scale2;
                Iy = 50.98E+6 * scale4;
                Iz = 17.59E+6 * scale4;
                It = 1624E+3 * scale4;
                Wy = 566.50E+3 * scale3;
                Wz = 211.90E+3 * scale3;
            }
            else if (_Profile == "HE 180 M")
            {
                Area = 11330E+0 * scale2;
                Iy = 74.83E+6 * scale4;
                Iz = 25.80E+6 * scale4;
                It = 2033E+3 * scale4;
                Wy = 748.30E+3 * scale3;
                Wz = 277.40E+3 * scale3;
            }
            else if (_Profile == "HE 200 M")
            {
                // With unit code 2, HE 200 M gives Wz = 354.5E+3 × 0.001 = 354.5 and It = 2594E+3
                // × 1E-4 = 259.4.
                Area = 13130E+0 * scale2;
                Iy = 106.4E+6 * scale4;
                Iz = 36.51E+6 * scale4;
                It = 2594E+3 * scale4;
                Wy = 967.40E+3 * scale3;
                Wz = 354.50E+3 * scale3;
            }
            else if (_Profile == "HE 220 M")
            {
                Area = 14940E+0 * scale2;
                Iy = 146.0E+6 * scale4;
                Iz = 50.12E+6 * scale4;
                It = 3153E+3 * scale4;
                Wy = 1217E+3 * scale3;
                Wz = 443.50E+3 * scale3;
            }
            else if (_Profile == "HE 240 M")
            {
                Area = 19960E+0 * scale2;
                Iy = 242.9E+6 * scale4;
                Iz = 81.53E+6 * scale4;
                It = 6279E+3 * scale4;
                Wy = 1799E+3 * scale3;
                Wz = 657.50E+3 * scale3;
            }
            else if (_Profile == "HE 260 M")
            {
                Area = 21960E+0 * scale2;
                Iy = 313.1E+6 * scale4;
                Iz = 104.5E+6 * scale4;
                It = 7190E+3 * scale4;
                Wy = 2159E+3 * scale3;
                Wz = 779.70E+3 * scale3;
            }
            else if (_Profile == "HE 280 M")
            {
                Area = 24020E+0 * scale2;
                Iy = 395.5E+6 * scale4;
                Iz = 131.6E+6 * scale4;
                It = 8073E+3 * scale4;
                Wy = 2551E+3 * scale3;
                Wz = 914.10E+3 * scale3;
            }
            else if (_Profile == "HE 300 M")
            {
                // With unit code 0, HE 300 M gives It = 14080E+3 × 1E-12 = 1.408E-5 and Area =
                // 30310 × 1E-6 = 0.03031.
                Area = 30310E+0 * scale2;
                Iy = 592.0E+6 * scale4;
                Iz = 194.0E+6 * scale4;
                It = 14080E+3 * scale4;
                Wy = 3482E+3 * scale3;
                Wz = 1252E+3 * scale3;
            }
            else if (_Profile == "HE 320 M")
            {
                Area = 31200E+0 * scale2;
                Iy = 681.3E+6 * scale4;
                Iz = 197.10E+6 * scale4;
                It = 15010E+3 * scale4;
                Wy = 3796E+3 * scale3;
                Wz = 1276E+3 * scale3;
            }
            else if (_Profile == "HE 340 M")
            {
                Area = 31580E+0 * scale2;
                Iy = 763.7E+6 * scale4;
                Iz = 197.10E+6 * scale4;
                It = 15060E+3 * scale4;
                Wy = 4052E+3 * scale3;
                Wz = 1276E+3 * scale3;
            }
            else if (_Profile == "HE 400 M")
            {
                Area = 32580E+0 * scale2;
                Iy = 1041E+6 * scale4;
                Iz = 193.4E+6 * scale4;
                It = 15150E+3 * scale4;
                Wy = 4820E+3 * scale3;
                Wz = 1260E+3 * scale3;
            }
            else if (_Profile == "HE 450 M")
            {
                Area = 33540E+0 * scale2;
                Iy = 1315E+6 * scale4;
                Iz = 193.4E+6 * scale4;
                It = 15290E+3 * scale4;
                Wy = 5501E+3 * scale3;
                Wz = 1260E+3 * scale3;
            }
            else if (_Profile == "HE 500 M")
            {
                Area = 34430E+0 * scale2;
                Iy = 1619E+6 * scale4;
                Iz = 191.5E+6 * scale4;
                It = 15390E+3 * scale4;
                Wy = 6180E+3 * scale3;
                Wz = 1252E+3 * scale3;
            }
            else if (_Profile == "HE 550 M")
            {
                Area = 35440E+0 * scale2;
                Iy = 1980E+6 * scale4;
                Iz = 191.6E+6 * scale4;
                It = 15540E+3 * scale4;
                Wy = 6923E+3 * scale3;
                Wz = 1252E+3 * scale3;
            }
            else if (_Profile == "HE 600 M")
            {
                // With unit code 1, HE 600 M gives Iz = 189.8E+6 × 1E-8 = 1.898 and Wy = 7660E+3 ×
                // 1E-6 = 7.66.
                Area = 36370E+0 * scale2;
                Iy = 2374E+6 * scale4;
                Iz = 189.8E+6 * scale4;
                It = 15640E+3 * scale4;
                Wy = 7660E+3 * scale3;
                Wz = 1244E+3 * scale3;
            }
            else if (_Profile == "HE 650 M")
            {
                Area = 37370E+0 * scale2;
                Iy = 2817E+6 * scale4;
                Iz = 189.8E+6 * scale4;
                It = 15790E+3 * scale4;
                Wy = 8433E+3 * scale3;
                Wz = 1245E+3 * scale3;
            }
            else if (_Profile == "HE 700 M")
            {
                Area = 38300E+0 * scale2;
                Iy = 3293E+6 * scale4;
                Iz = 188.0E+6 * scale4;
                It = 15890E+3 * scale4;
                Wy = 9198E+3 * scale3;
                Wz = 1240E+3 * scale3;
            }
            else if (_Profile == "HE 800 M")
            {
                Area = 40430E+0 * scale2;
                Iy = 4426E+6 * scale4;
                Iz = 186.3E+6 * scale4;
                It = 16460E+3 * scale4;
                Wy = 10870E+3 * scale3;
                Wz = 1230E+3 * scale3;
            }
            else if (_Profile == "HE 900 M")
            {
                Area = 42360E+0 * scale2;
                Iy = 5704E+6 * scale4;
                Iz = 184.5E+6 * scale4;
                It = 16710E+3 * scale4;
                Wy = 12540E+3 * scale3;
                Wz = 1220E+3 * scale3;
            }
            else if (_Profile == "HE 1000 M")
            {
                // This is the last branch of the main chain. A name that gets past it has matched
                // nothing, so this constructor assigns none of the six values and they keep
                // whatever they held after the base constructor. The shear chains then also miss,
                // so the final copy sets Az and Ay to 0.
                Area = 44420E+0 * scale2;
                Iy = 7223E+6 * scale4;
                Iz = 184.6E+6 * scale4;
                It = 17010E+3 * scale4;
                Wy = 14330E+3 * scale3;
                Wz = 1222000E+0 * scale3;
            }
            #endregion
            #region Shear areas Az and Ay
            // A second, independent chain over the same names. It starts with if, not else if, so
            // it runs for every profile, RHP ones included. RHP names match none of its strings,
            // which leaves ShearAreaZ at 0 for them. Only ShearAreaZ is set here, scaled by scale2
            // like Area.
            if (_Profile == "IPE 80")
            {
                // With unit code 0, IPE 80 gets ShearAreaZ = 264 × 1E-6 = 2.64E-4; with code 2 it
                // gets 2.64, and with code 3 it stays 264.
                ShearAreaZ = 264E+0 * scale2;
            }
            else if (_Profile == "IPE 100")
            {
                ShearAreaZ = 363E+0 * scale2;
            }
            else if (_Profile == "IPE 120")
            {
                ShearAreaZ = 473E+0 * scale2;
            }
            else if (_Profile == "IPE 140")
            {
                ShearAreaZ = 593E+0 * scale2;
            }
            else if (_Profile == "IPE 160")
            {
                ShearAreaZ = 726E+0 * scale2;
            }
            else if (_Profile == "IPE 180")
            {
                ShearAreaZ = 869E+0 * scale2;
            }
            else if (_Profile == "IPE 200")
            {
                // With unit code 1, IPE 200 gets ShearAreaZ = 1020 × 1E-4 = 0.102. The factor is
                // the same scale2 used for this profile's Area, so the two stay in the same units.
                ShearAreaZ = 1020E+0 * scale2;
            }
            else if (_Profile == "IPE 220")
            {
                ShearAreaZ = 1190E+0 * scale2;
            }
            else if (_Profile == "IPE 240")
            {
                ShearAreaZ = 1370E+0 * scale2;
            }
            else if (_Profile == "IPE 270")
            {
                ShearAreaZ = 1650E+0 * scale2;
            }
            else if (_Profile == "IPE 300")
            {
                ShearAreaZ = 1980E+0 * scale2;
            }
            else if (_Profile == "IPE 330")
            {
                ShearAreaZ = 2300E+0 * scale2;
            }
            else if (_Profile == "IPE 360")
            {
                ShearAreaZ = 2680E+0 * scale2;
            }
            else if (_Profile == "IPE 400")
            {
                ShearAreaZ = 3210E+0 * scale2;
            }
            else if (_Profile == "IPE 450")
            {
                ShearAreaZ = 3960E+0 * scale2;
            }
            else if (_Profile == "IPE 500")
            {
                ShearAreaZ = 4770E+0 * scale2;
            }
            else if (_Profile == "IPE 550")
            {
                ShearAreaZ = 5720E+0 * scale2;
            }
            else if (_Profile == "IPE 600")
            {
                ShearAreaZ = 6740E+0 * scale2;
            }
            else if (_Profile == "IPE 750 x 134")
            {
                // With unit code 1, IPE 750 x 134 gets ShearAreaZ = 8460 × 1E-4 = 0.846. The name
                // must be spelled exactly as in the main chain for both lookups to hit.
                ShearAreaZ = 8460E+0 * scale2;
            }
            else if (_Profile == "IPE 750 x 147")
            {
                ShearAreaZ = 9720E+0 * scale2;
            }
            else if (_Profile == "IPE 750 x 173")
            {
                ShearAreaZ = 10700E+0 * scale2;
            }
            else if (_Profile == "IPE 750 x 196")
            {
                ShearAreaZ = 11600E+0 * scale2;
            }
            else if (_Profile == "IPE A 80")
            {
                // IPE A shear entries use their own strings, so each is found only by its exact
                // name. IPE A 80 with unit code 2 gives 230 × 0.01 = 2.3.
                ShearAreaZ = 230E+0 * scale2;
            }
            else if (_Profile == "IPE A 100")
            {
                ShearAreaZ = 319E+0 * scale2;
            }
            else if (_Profile == "IPE A 120")
            {
                ShearAreaZ = 408E+0 * scale2;
            }
            else if (_Profile == "IPE A 140")
            {
                ShearAreaZ = 480E+0 * scale2;
            }
            else if (_Profile == "IPE A 160")
            {
                ShearAreaZ = 581E+0 * scale2;
            }
            else if (_Profile == "IPE A 180")
            {
                // With unit code 2, IPE A 180 gets ShearAreaZ = 705 × 0.01 = 7.05.
                ShearAreaZ = 705E+0 * scale2;
            }
            else if (_Profile == "IPE A 200")
            {
                ShearAreaZ = 824E+0 * scale2;
            }
            else if (_Profile == "IPE A 220")
            {
                ShearAreaZ = 1010E+0 * scale2;
            }
            else if (_Profile == "IPE A 240")
            {
                ShearAreaZ = 1150E+0 * scale2;
            }
            else if (_Profile == "IPE A 270")
            {
                ShearAreaZ = 1370E+0 * scale2;
            }
            else if (_Profile == "IPE A 300")
            {
                ShearAreaZ = 1700E+0 * scale2;
            }
            else if (_Profile == "IPE A 330")
            {
                ShearAreaZ = 2000E+0 * scale2;
            }
            else if (_Profile == "IPE A 360")
            {
                ShearAreaZ = 2210E+0 * scale2;
            }
            else if (_Profile == "IPE A 400")
            {
                ShearAreaZ = 2610E+0 * scale2;
            }
            else if (_Profile == "IPE A 450")
            {
                ShearAreaZ = 3200E+0 * scale2;
            }
            else if (_Profile == "IPE A 500")
            {
                ShearAreaZ = 3930E+0 * scale2;
            }
            else if (_Profile == "IPE A 550")
            {
                ShearAreaZ = 4640E+0 * scale2;
            }
            else if (_Profile == "IPE A 600")
            {
                ShearAreaZ = 5510E+0 * scale2;
            }
            else if (_Profile == "HE 100 A")
            {
                // HE A entries. With unit code 0, HE 100 A gets ShearAreaZ = 400 × 1E-6 = 4E-4.
                ShearAreaZ = 400E+0 * scale2;
            }
            else if (_Profile == "HE 120 A")
            {
                ShearAreaZ = 490E+0 * scale2;
            }
            else if (_Profile == "HE 140 A")
            {
                ShearAreaZ = 638E+0 * scale2;
            }
            else if (_Profile == "HE 160 A")
            {
                ShearAreaZ = 804E+0 * scale2;
            }
            else if (_Profile == "HE 180 A")
            {
                ShearAreaZ = 912E+0 * scale2;
            }
            else if (_Profile == "HE 200 A")
            {
                ShearAreaZ = 1110E+0 * scale2;
            }
            else if (_Profile == "HE 220 A")
            {
                // 1320.0E+0 is the same value as 1320; the decimal point changes nothing, and with
                // unit code 1 the result is 0.132.
                ShearAreaZ = 1320.0E+0 * scale2;
            }
            else if (_Profile == "HE 240 A")
            {
                ShearAreaZ = 1550E+0 * scale2;
            }
            else if (_Profile == "HE 260 A")
            {
                ShearAreaZ = 1690E+0 * scale2;
            }
            else if (_Profile == "HE 280 A")
            {
                ShearAreaZ = 1950E+0 * scale2;
            }
            else if (_Profile == "HE 300 A")
            {
                ShearAreaZ = 2230E+0 * scale2;
            }
            else if (_Profile == "HE 320 A")
            {
                ShearAreaZ = 2510E+0 * scale2;
            }
            else if (_Profile == "HE 340 A")
            {
                ShearAreaZ = 2820E+0 * scale2;
            }
            else if (_Profile == "HE 360 A")
            {
                ShearAreaZ = 3150E+0 * scale2;
            }
            else if (_Profile == "HE 400 A")
            {
                ShearAreaZ = 3870E+0 * scale2;
            }
            else if (_Profile == "HE 450 A")
            {
                ShearAreaZ = 4580E+0 * scale2;
            }
            else if (_Profile == "HE 500 A")
            {
                // With unit code 0, HE 500 A gets ShearAreaZ = 5330 × 1E-6 = 0.00533.
                ShearAreaZ = 5330E+0 * scale2;
            }
            else if (_Profile == "HE 550 A")
            {
                ShearAreaZ = 6150E+0 * scale2;
            }
            else if (_Profile == "HE 600 A")
            {
                ShearAreaZ = 7020E+0 * scale2;
            }
            else if (_Profile == "HE 650 A")
            {
                ShearAreaZ = 7940E+0 * scale2;
            }
            else if (_Profile == "HE 700 A")
            {
                ShearAreaZ = 9220E+0 * scale2;
            }
            else if (_Profile == "HE 800 A")
            {
                ShearAreaZ = 11000E+0 * scale2;
            }
            else if (_Profile == "HE 900 A")
            {
                ShearAreaZ = 13300E+0 * scale2;
            }
            else if (_Profile == "HE 1000 A")
            {
                ShearAreaZ = 15300E+0 * scale2;
            }
            else if (_Profile == "HE 100 AA")
            {
                // HE AA entries. With unit code 2, HE 100 AA gets ShearAreaZ = 336 × 0.01 = 3.36.
                ShearAreaZ = 336E+0 * scale2;
            }
            else if (_Profile == "HE 120 AA")
            {
                ShearAreaZ = 412E+0 * scale2;
            }
            else if (_Profile == "HE 140 AA")
            {
                ShearAreaZ = 499E+0 * scale2;
            }
            else if (_Profile == "HE 160 AA")
            {
                ShearAreaZ = 603E+0 * scale2;
            }
            else if (_Profile == "HE 180 AA")
            {
                ShearAreaZ = 760E+0 * scale2;
            }
            else if (_Profile == "HE 200 AA")
            {
                ShearAreaZ = 935E+0 * scale2;
            }
            else if (_Profile == "HE 220 AA")
            {
                ShearAreaZ = 1130E+0 * scale2;
            }
            else if (_Profile == "HE 240 AA")
            {
                ShearAreaZ = 1340E+0 * scale2;
            }
            else if (_Profile == "HE 260 AA")
            {
                ShearAreaZ = 1460E+0 * scale2;
            }
            else if (_Profile == "HE 280 AA")
            {
                ShearAreaZ = 1710E+0 * scale2;
            }
            else if (_Profile == "HE 300 AA")
            {
                ShearAreaZ = 1970E+0 * scale2;
            }
            else if (_Profile == "HE 320 AA")
            {
                ShearAreaZ = 2230E+0 * scale2;
            }
            else if (_Profile == "HE 340 AA")
            {
                ShearAreaZ = 2530E+0 * scale2;
            }
            else if (_Profile == "HE 360 AA")
            {
                ShearAreaZ = 2840E+0 * scale2;
            }
            else if (_Profile == "HE 400 AA")
            {
                ShearAreaZ = 3340E+0 * scale2;
            }
            else if (_Profile == "HE 450 AA")
            {
                ShearAreaZ = 3980E+0 * scale2;
            }
            else if (_Profile == "HE 500 AA")
            {
                // With unit code 3, HE 500 AA keeps ShearAreaZ = 4660 as written.
                ShearAreaZ = 4660E+0 * scale2;
            }
            else if (_Profile == "HE 550 AA")
            {
                ShearAreaZ = 5660E+0 * scale2;
            }
            else if (_Profile == "HE 600 AA")
            {
                ShearAreaZ = 6480E+0 * scale2;
            }
            else if (_Profile == "HE 650 AA")
            {
                ShearAreaZ = 7350E+0 * scale2;
            }
            else if (_Profile == "HE 700 AA")
            {
                ShearAreaZ = 8270E+0 * scale2;
            }
            else if (_Profile == "HE 800 AA")
            {
                ShearAreaZ = 10280E+0 * scale2;
            }
            else if (_Profile == "HE 900 AA")
            {
                ShearAreaZ = 12450E+0 * scale2;
            }
            else if (_Profile == "HE 1000 AA")
            {
                ShearAreaZ = 14850E+0 * scale2;
            }
            else if (_Profile == "HE 100 B")
            {
                // HE B entries. With unit code 1, HE 100 B gets ShearAreaZ = 480 × 1E-4 = 0.048.
                ShearAreaZ = 480E+0 * scale2;
            }
            else if (_Profile == "HE 120 B")
            {
                ShearAreaZ = 637E+0 * scale2;
            }
            else if (_Profile == "HE 140 B")
            {
                ShearAreaZ = 812E+0 * scale2;
            }
            else if (_Profile == "HE 160 B")
            {
                ShearAreaZ = 1070E+0 * scale2;
            }
            else if (_Profile == "HE 180 B")
            {
                ShearAreaZ = 1290E+0 * scale2;
            }
            else if (_Profile == "HE 200 B")
            {
                ShearAreaZ = 1530E+0 * scale2;
            }
            else if (_Profile == "HE 220 B")
            {
                ShearAreaZ = 1790E+0 * scale2;
            }
            else if (_Profile == "HE 240 B")
            {
                ShearAreaZ = 2060E+0 * scale2;
            }
            else if (_Profile == "HE 260 B")
            {
                ShearAreaZ = 2250E+0 * scale2;
            }
            else if (_Profile == "HE 280 B")
            {
                ShearAreaZ = 2560E+0 * scale2;
            }
            else if (_Profile == "HE 300 B")
            {
                ShearAreaZ = 2880E+0 * scale2;
            }
            else if (_Profile == "HE 320 B")
            {
                ShearAreaZ = 3210E+0 * scale2;
            }
            else if (_Profile == "HE 340 B")
            {
                ShearAreaZ = 3560E+0 * scale2;
            }
            else if (_Profile == "HE 360 B")
            {
                ShearAreaZ = 3940E+0 * scale2;
            }
            else if (_Profile == "HE 400 B")
            {
                ShearAreaZ = 4750E+0 * scale2;
            }
            else if (_Profile == "HE 450 B")
            {
                ShearAreaZ = 5570E+0 * scale2;
            }
            else if (_Profile == "HE 500 B")
            {
                ShearAreaZ = 6440E+0 * scale2;
            }
            else if (_Profile == "HE 550 B")
            {
                ShearAreaZ = 7380E+0 * scale2;
            }
            else if (_Profile == "HE 600 B")
            {
                // With unit code 1, HE 600 B gets ShearAreaZ = 8370 × 1E-4 = 0.837.
                ShearAreaZ = 8370E+0 * scale2;
            }
            else if (_Profile == "HE 650 B")
            {
                ShearAreaZ = 9410E+0 * scale2;
            }
            else if (_Profile == "HE 700 B")
            {
                ShearAreaZ = 10800E+0 * scale2;
            }
            else if (_Profile == "HE 800 B")
            {
                ShearAreaZ = 12800E+0 * scale2;
            }
            else if (_Profile == "HE 900 B")
            {
                ShearAreaZ = 15400E+0 * scale2;
            }
            else if (_Profile == "HE 1000 B")
            {
                ShearAreaZ = 17600E+0 * scale2;
            }
            else if (_Profile == "HE 100 M")
            {
                // HE M entries, again with no HE 360 M. With unit code 0, HE 100 M gets ShearAreaZ
                // = 960 × 1E-6 = 9.6E-4.
                ShearAreaZ = 960E+0 * scale2;
            }
            else if (_Profile == "HE 120 M")
            {
                ShearAreaZ = 1230E+0 * scale2;
            }
            else if (_Profile == "HE 140 M")
            {
                ShearAreaZ = 1510E+0 * scale2;
            }
            else if (_Profile == "HE 160 M")
            {
                ShearAreaZ = 1880E+0 * scale2;
            }
            else if (_Profile == "HE 180 M")
            {
                ShearAreaZ = 2200E+0 * scale2;
            }
            else if (_Profile == "HE 200 M")
            {
                ShearAreaZ = 2550E+0 * scale2;
            }
            else if (_Profile == "HE 220 M")
            {
                ShearAreaZ = 2910E+0 * scale2;
            }
            else if (_Profile == "HE 240 M")
            {
                ShearAreaZ = 3710E+0 * scale2;
            }
            else if (_Profile == "HE 260 M")
            {
                ShearAreaZ = 4050E+0 * scale2;
            }
            else if (_Profile == "HE 280 M")
            {
                ShearAreaZ = 4510E+0 * scale2;
            }
            else if (_Profile == "HE 300 M")
            {
                ShearAreaZ = 5500E+0 * scale2;
            }
            else if (_Profile == "HE 320 M")
            {
                ShearAreaZ = 5860E+0 * scale2;
            }
            else if (_Profile == "HE 340 M")
            {
                ShearAreaZ = 6240E+0 * scale2;
            }
            else if (_Profile == "HE 400 M")
            {
                ShearAreaZ = 7390E+0 * scale2;
            }
            else if (_Profile == "HE 450 M")
            {
                ShearAreaZ = 8360E+0 * scale2;
            }
            else if (_Profile == "HE 500 M")
            {
                // With unit code 2, HE 500 M gets ShearAreaZ = 9320 × 0.01 = 93.2.
                ShearAreaZ = 9320E+0 * scale2;
            }
            else if (_Profile == "HE 550 M")
            {
                ShearAreaZ = 10300E+0 * scale2;
            }
            else if (_Profile == "HE 600 M")
            {
                ShearAreaZ = 11300E+0 * scale2;
            }
            else if (_Profile == "HE 650 M")
            {
                ShearAreaZ = 12300E+0 * scale2;
            }
            else if (_Profile == "HE 700 M")
            {
                ShearAreaZ = 13400E+0 * scale2;
            }
            else if (_Profile == "HE 800 M")
            {
                ShearAreaZ = 15400E+0 * scale2;
            }
            else if (_Profile == "HE 900 M")
            {
                ShearAreaZ = 17400E+0 * scale2;
            }
            else if (_Profile == "HE 1000 M")
            {
                // This is the last Z entry. Any name with no branch in this chain keeps ShearAreaZ
                // at 0, and for names without "RHP" that 0 is copied into Az at the end. A new
                // profile therefore needs an entry in this chain as well as in the main one.
                ShearAreaZ = 19500E+0 * scale2;
            }

            // A third chain, for ShearAreaY, with the same shape and the same 0 default for names
            // it does not list. It runs after the Z chain, but neither depends on the other, so
            // their order could be swapped without changing any result.
            if (_Profile == "IPE 80")
            {
                // With unit code 0, IPE 80 gets ShearAreaY = 512 × 1E-6 = 5.12E-4; with code 2 it
                // gets 5.12.
                ShearAreaY = 512E+0 * scale2;
            }
            else if (_Profile == "IPE 100")
            {
                ShearAreaY = 673E+0 * scale2;
            }
            else if (_Profile == "IPE 120")
            {
                ShearAreaY = 857E+0 * scale2;
            }
            else if (_Profile == "IPE 140")
            {
                ShearAreaY = 1062E+0 * scale2;
            }
            else if (_Profile == "IPE 160")
            {
                ShearAreaY = 1284E+0 * scale2;
            }
            else if (_Profile == "IPE 180")
            {
                // With unit code 1, IPE 180 gets ShearAreaY = 1532 × 1E-4 = 0.1532.
                ShearAreaY = 1532E+0 * scale2;
            }
            else if (_Profile == "IPE 200")
            {
                ShearAreaY = 1799E+0 * scale2;
            }
            else if (_Profile == "IPE 220")
            {
                ShearAreaY = 2130E+0 * scale2;
            }
            else if (_Profile == "IPE 240")
            {
                ShearAreaY = 2483E+0 * scale2;
            }
            else if (_Profile == "IPE 270")
            {
                ShearAreaY = 2897E+0 * scale2;
            }
            else if (_Profile == "IPE 300")
            {
                ShearAreaY = 3367E+0 * scale2;
            }
            else if (_Profile == "IPE 330")
            {
                ShearAreaY = 3871E+0 * scale2;
            }
            else if (_Profile == "IPE 360")
            {
                ShearAreaY = 4526E+0 * scale2;
            }
            else if (_Profile == "IPE 400")
            {
                ShearAreaY = 5115E+0 * scale2;
            }
            else if (_Profile == "IPE 450")
            {
                ShearAreaY = 5834E+0 * scale2;
            }
            else if (_Profile == "IPE 500")
            {
                ShearAreaY = 6718E+0 * scale2;
            }
            else if (_Profile == "IPE 550")
            {
                ShearAreaY = 7614E+0 * scale2;
            }
            else if (_Profile == "IPE 600")
            {
                ShearAreaY = 8792E+0 * scale2;
            }
            else if (_Profile == "IPE 750 x 134")
            {
                // With unit code 2, IPE 750 x 134 gets ShearAreaY = 9270 × 0.01 = 92.7.
                ShearAreaY = 9270E+0 * scale2;
            }
            else if (_Profile == "IPE 750 x 147")
            {
                ShearAreaY = 9409E+0 * scale2;
            }
            else if (_Profile == "IPE 750 x 173")
            {
                ShearAreaY = 11987E+0 * scale2;
            }
            else if (_Profile == "IPE 750 x 196")
            {
                ShearAreaY = 14123E+0 * scale2;
            }
            else if (_Profile == "IPE A 80")
            {
                ShearAreaY = 414E+0 * scale2;
            }
            else if (_Profile == "IPE A 100")
            {
                ShearAreaY = 555E+0 * scale2;
            }
            else if (_Profile == "IPE A 120")
            {
                ShearAreaY = 694E+0 * scale2;
            }
            else if (_Profile == "IPE A 140")
            {
                ShearAreaY = 859E+0 * scale2;
            }
            else if (_Profile == "IPE A 160")
            {
                ShearAreaY = 1020E+0 * scale2;
            }
            else if (_Profile == "IPE A 180")
            {
                ShearAreaY = 1240E+0 * scale2;
            }
            else if (_Profile == "IPE A 200")
            {
                ShearAreaY = 1474E+0 * scale2;
            }
            else if (_Profile == "IPE A 220")
            {
                ShearAreaY = 1779E+0 * scale2;
            }
            else if (_Profile == "IPE A 240")
            {
                ShearAreaY = 2097E+0 * scale2;
            }
            else if (_Profile == "IPE A 270")
            {
                ShearAreaY = 2462E+0 * scale2;
            }
            else if (_Profile == "IPE A 300")
            {
                // With unit code 2, IPE A 300 gets ShearAreaY = 2889 × 0.01 = 28.89.
                ShearAreaY = 2889E+0 * scale2;
            }
            else if (_Profile == "IPE A 330")
            {
                ShearAreaY = 3359E+0 * scale2;
            }
            else if (_Profile == "IPE A 360")
            {
                ShearAreaY = 4072E+0 * scale2;
            }
            else if (_Profile == "IPE A 400")
            {
                ShearAreaY = 4516E+0 * scale2;
            }
            else if (_Profile == "IPE A 450")
            {
                ShearAreaY = 5195E+0 * scale2;
            }
            else if (_Profile == "IPE A 500")
            {
                ShearAreaY = 6047E+0 * scale2;
            }
            else if (_Profile == "IPE A 550")
            {
                ShearAreaY = 6891E+0 * scale2;
            }
            else if (_Profile == "IPE A 600")
            {
                ShearAreaY = 8031E+0 * scale2;
            }
            else if (_Profile == "HE 100 A")
            {
                // HE A entries. With unit code 1, HE 100 A gets ShearAreaY = 1685 × 1E-4 = 0.1685.
                ShearAreaY = 1685E+0 * scale2;
            }
            else if (_Profile == "HE 120 A")
            {
                ShearAreaY = 2005E+0 * scale2;
            }
            else if (_Profile == "HE 140 A")
            {
                ShearAreaY = 2476E+0 * scale2;
            }
            else if (_Profile == "HE 160 A")
            {
                ShearAreaY = 3006E+0 * scale2;
            }
            else if (_Profile == "HE 180 A")
            {
                ShearAreaY = 3546E+0 * scale2;
            }
            else if (_Profile == "HE 200 A")
            {
                ShearAreaY = 4159E+0 * scale2;
            }
            else if (_Profile == "HE 220 A")
            {
                ShearAreaY = 5015E+0 * scale2;
            }
            else if (_Profile == "HE 240 A")
            {
                ShearAreaY = 5974E+0 * scale2;
            }
            else if (_Profile == "HE 260 A")
            {
                ShearAreaY = 6736E+0 * scale2;
            }
            else if (_Profile == "HE 280 A")
            {
                ShearAreaY = 7536E+0 * scale2;
            }
            else if (_Profile == "HE 300 A")
            {
                ShearAreaY = 8702E+0 * scale2;
            }
            else if (_Profile == "HE 320 A")
            {
                ShearAreaY = 9624E+0 * scale2;
            }
            else if (_Profile == "HE 340 A")
            {
                ShearAreaY = 10247E+0 * scale2;
            }
            else if (_Profile == "HE 360 A")
            {
                ShearAreaY = 10870E+0 * scale2;
            }
            else if (_Profile == "HE 400 A")
            {
                ShearAreaY = 11818E+0 * scale2;
            }
            else if (_Profile == "HE 450 A")
            {
                ShearAreaY = 13043E+0 * scale2;
            }
            else if (_Profile == "HE 500 A")
            {
                // With unit code 0, HE 500 A gets ShearAreaY = 14268 × 1E-6 = 0.014268.
                ShearAreaY = 14268E+0 * scale2;
            }
            else if (_Profile == "HE 550 A")
            {
                ShearAreaY = 14894E+0 * scale2;
            }
            else if (_Profile == "HE 600 A")
            {
                ShearAreaY = 15520E+0 * scale2;
            }
            else if (_Profile == "HE 650 A")
            {
                ShearAreaY = 16147E+0 * scale2;
            }
            else if (_Profile == "HE 700 A")
            {
                ShearAreaY = 16802E+0 * scale2;
            }
            else if (_Profile == "HE 800 A")
            {
                ShearAreaY = 17475E+0 * scale2;
            }
            else if (_Profile == "HE 900 A")
            {
                ShearAreaY = 18736E+0 * scale2;
            }
            else if (_Profile == "HE 1000 A")
            {
                ShearAreaY = 19367E+0 * scale2;
            }
            else if (_Profile == "HE 100 AA")
            {
                // HE AA entries. With unit code 2, HE 100 AA gets ShearAreaY = 1168 × 0.01 =
                // 11.68.
                ShearAreaY = 1168E+0 * scale2;
            }
            else if (_Profile == "HE 120 AA")
            {
                ShearAreaY = 1388E+0 * scale2;
            }
            else if (_Profile == "HE 140 AA")
            {
                ShearAreaY = 1750E+0 * scale2;
            }
            else if (_Profile == "HE 160 AA")
            {
                ShearAreaY = 2328E+0 * scale2;
            }
            else if (_Profile == "HE 180 AA")
            {
                ShearAreaY = 2800E+0 * scale2;
            }
            else if (_Profile == "HE 200 AA")
            {
                ShearAreaY = 3329E+0 * scale2;
            }
            else if (_Profile == "HE 220 AA")
            {
                ShearAreaY = 3884E+0 * scale2;
            }
            else if (_Profile == "HE 240 AA")
            {
                ShearAreaY = 4499E+0 * scale2;
            }
            else if (_Profile == "HE 260 AA")
            {
                ShearAreaY = 5138E+0 * scale2;
            }
            else if (_Profile == "HE 280 AA")
            {
                ShearAreaY = 5817E+0 * scale2;
            }
            else if (_Profile == "HE 300 AA")
            {
                ShearAreaY = 6559E+0 * scale2;
            }
            else if (_Profile == "HE 320 AA")
            {
                ShearAreaY = 6880E+0 * scale2;
            }
            else if (_Profile == "HE 340 AA")
            {
                ShearAreaY = 7202E+0 * scale2;
            }
            else if (_Profile == "HE 360 AA")
            {
                ShearAreaY = 7524E+0 * scale2;
            }
            else if (_Profile == "HE 400 AA")
            {
                ShearAreaY = 8147E+0 * scale2;
            }
            else if (_Profile == "HE 450 AA")
            {
                ShearAreaY = 8470E+0 * scale2;
            }
            else if (_Profile == "HE 500 AA")
            {
                // With unit code 1, HE 500 AA gets ShearAreaY = 8794 × 1E-4 = 0.8794.
                ShearAreaY = 8794E+0 * scale2;
            }
            else if (_Profile == "HE 550 AA")
            {
                ShearAreaY = 9443E+0 * scale2;
            }
            else if (_Profile == "HE 600 AA")
            {
                ShearAreaY = 9768E+0 * scale2;
            }
            else if (_Profile == "HE 650 AA")
            {
                ShearAreaY = 10094E+0 * scale2;
            }
            else if (_Profile == "HE 700 AA")
            {
                ShearAreaY = 10720E+0 * scale2;
            }
            else if (_Profile == "HE 800 AA")
            {
                ShearAreaY = 11416E+0 * scale2;
            }
            else if (_Profile == "HE 900 AA")
            {
                ShearAreaY = 12675E+0 * scale2;
            }
            else if (_Profile == "HE 1000 AA")
            {
                ShearAreaY = 13336E+0 * scale2;
            }
            else if (_Profile == "HE 100 B")
            {
                // HE B entries. With unit code 0, HE 100 B gets ShearAreaY = 2108 × 1E-6 =
                // 0.002108.
                ShearAreaY = 2108E+0 * scale2;
            }
            else if (_Profile == "HE 120 B")
            {
                ShearAreaY = 2760E+0 * scale2;
            }
            else if (_Profile == "HE 140 B")
            {
                ShearAreaY = 3493E+0 * scale2;
            }
            else if (_Profile == "HE 160 B")
            {
                ShearAreaY = 4344E+0 * scale2;
            }
            else if (_Profile == "HE 180 B")
            {
                ShearAreaY = 5240E+0 * scale2;
            }
            else if (_Profile == "HE 200 B")
            {
                ShearAreaY = 6243E+0 * scale2;
            }
            else if (_Profile == "HE 220 B")
            {
                ShearAreaY = 7301E+0 * scale2;
            }
            else if (_Profile == "HE 240 B")
            {
                ShearAreaY = 8470E+0 * scale2;
            }
            else if (_Profile == "HE 260 B")
            {
                ShearAreaY = 9440E+0 * scale2;
            }
            else if (_Profile == "HE 280 B")
            {
                ShearAreaY = 10442E+0 * scale2;
            }
            else if (_Profile == "HE 300 B")
            {
                ShearAreaY = 11818E+0 * scale2;
            }
            else if (_Profile == "HE 320 B")
            {
                ShearAreaY = 12743E+0 * scale2;
            }
            else if (_Profile == "HE 340 B")
            {
                ShearAreaY = 13368E+0 * scale2;
            }
            else if (_Profile == "HE 360 B")
            {
                ShearAreaY = 13994E+0 * scale2;
            }
            else if (_Profile == "HE 400 B")
            {
                ShearAreaY = 14947E+0 * scale2;
            }
            else if (_Profile == "HE 450 B")
            {
                ShearAreaY = 16174E+0 * scale2;
            }
            else if (_Profile == "HE 500 B")
            {
                ShearAreaY = 17402E+0 * scale2;
            }
            else if (_Profile == "HE 550 B")
            {
                ShearAreaY = 18030E+0 * scale2;
            }
            else if (_Profile == "HE 600 B")
            {
                // With unit code 2, HE 600 B gets ShearAreaY = 18659 × 0.01 = 186.59.
                ShearAreaY = 18659E+0 * scale2;
            }
            else if (_Profile == "HE 650 B")
            {
                ShearAreaY = 19288E+0 * scale2;
            }
            else if (_Profile == "HE 700 B")
            {
                ShearAreaY = 19948E+0 * scale2;
            }
            else if (_Profile == "HE 800 B")
            {
                ShearAreaY = 20631E+0 * scale2;
            }
            else if (_Profile == "HE 900 B")
            {
                ShearAreaY = 21897E+0 * scale2;
            }
            else if (_Profile == "HE 1000 B")
            {
                ShearAreaY = 22531E+0 * scale2;
            }
            else if (_Profile == "HE 100 M")
            {
                // HE M entries. With unit code 2, HE 100 M gets ShearAreaY = 4528 × 0.01 = 45.28.
                ShearAreaY = 4528E+0 * scale2;
            }
            else if (_Profile == "HE 120 M")
            {
                ShearAreaY = 5598E+0 * scale2;
            }
            else if (_Profile == "HE 140 M")
            {
                ShearAreaY = 6749E+0 * scale2;
            }
            else if (_Profile == "HE 160 M")
            {
                ShearAreaY = 8042E+0 * scale2;
            }
            else if (_Profile == "HE 180 M")
            {
                ShearAreaY = 9356E+0 * scale2;
            }
            else if (_Profile == "HE 200 M")
            {
                ShearAreaY = 10795E+0 * scale2;
            }
            else if (_Profile == "HE 220 M")
            {
                ShearAreaY = 12271E+0 * scale2;
            }
            else if (_Profile == "HE 240 M")
            {
                ShearAreaY = 16574E+0 * scale2;
            }
            else if (_Profile == "HE 260 M")
            {
                ShearAreaY = 18176E+0 * scale2;
            }
            else if (_Profile == "HE 280 M")
            {
                ShearAreaY = 19794E+0 * scale2;
            }
            else if (_Profile == "HE 300 M")
            {
                // With unit code 0, HE 300 M gets ShearAreaY = 25188 × 1E-6 = 0.025188.
                ShearAreaY = 25188E+0 * scale2;
            }
            else if (_Profile == "HE 320 M")
            {
                ShearAreaY = 25728E+0 * scale2;
            }
            else if (_Profile == "HE 340 M")
            {
                ShearAreaY = 25728E+0 * scale2;
            }
            else if (_Profile == "HE 400 M")
            {
                ShearAreaY = 25568E+0 * scale2;
            }
            else if (_Profile == "HE 450 M")
            {
                ShearAreaY = 25568E+0 * scale2;
            }
            else if (_Profile == "HE 500 M")
            {
                ShearAreaY = 25488E+0 * scale2;
            }
            else if (_Profile == "HE 550 M")
            {
                ShearAreaY = 25488E+0 * scale2;
            }
            else if (_Profile == "HE 600 M")
            {
                ShearAreaY = 25408E+0 * scale2;
            }
            else if (_Profile == "HE 650 M")
            {
                ShearAreaY = 25408E+0 * scale2;
            }
            else if (_Profile == "HE 700 M")
            {
                ShearAreaY = 25328E+0 * scale2;
            }
            else if (_Profile == "HE 800 M")
            {
                ShearAreaY = 25311E+0 * scale2;
            }
            else if (_Profile == "HE 900 M")
            {
                ShearAreaY = 25231E+0 * scale2;
            }
            else if (_Profile == "HE 1000 M")
            {
                // This is the last Y entry. As in the Z chain, a name that is not listed keeps
                // ShearAreaY at 0, so a profile added to the main chain needs a matching entry
                // here too.
                ShearAreaY = 25231E+0 * scale2;
            }
            #endregion
            // Uses the same substring test as the top of the constructor, so the two decisions
            // always agree. Names routed to SectionProfileRHP keep the Az and Ay copied from it,
            // and all others take the shear values. Without this check, an RHP profile would have
            // its Az and Ay replaced by ShearAreaZ and ShearAreaY, which are 0 for every RHP name.
            if (!_Profile.Contains("RHP"))
            {
                // Copies values that are already scaled, so no factor is applied again here. For
                // IPE 80 with unit code 0, Az becomes 2.64E-4 and Ay becomes 5.12E-4.
                Az = ShearAreaZ;
                Ay = ShearAreaY;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Returns the eight inherited values, read at call time, in a fixed order. A caller that
        /// indexes the list relies on positions 0 to 7 being Area, Iy, Iz, It, Wy, Wz, Az and Ay. A
        /// new list is built on each call, so changing it does not change this object.
        /// </summary>
        public override List<double> SectionValues()
        {
            // ShearAreaZ and ShearAreaY are not in the list; Az and Ay appear instead. For RHP
            // names these are the values from SectionProfileRHP, and for all others the copies
            // made at the end of the constructor.
            List<double> globalValues = new List<double> { Area, Iy, Iz, It, Wy, Wz, Az, Ay};
            return globalValues;
        }
        #endregion
        #region Section Profile Custumization
        /// <summary>
        /// Returns the profile names this class offers, in a fixed order: IPE, IPE A, HE A, HE AA,
        /// HE B and HE M, then RHP sizes grouped by their first two numbers. Each non-RHP string
        /// here is spelled the same as a branch of the main chain, so passing it to the constructor
        /// finds its values; RHP strings are handed on to SectionProfileRHP.
        /// </summary>
        public List<string> SectioneLst()
        { 
            // The list is rebuilt from literals on every call, so callers may sort or edit their
            // copy freely. The #region lines inside the initializer are preprocessor directives
            // and add no items. Some RHP strings occur more than once, so Count exceeds the number
            // of distinct names, and a search such as IndexOf returns the first copy.
            List <string> profilS = new List<string>
            {
                #region IPE Profil Serie
                "IPE 80",
                "IPE 100",
                "IPE 120",
                "IPE 140",
                "IPE 160",
                "IPE 180",
                "IPE 200",
                "IPE 220",
                "IPE 240",
                "IPE 270",
                "IPE 300",
                "IPE 330",
                "IPE 360",
                "IPE 400",
                "IPE 450",
                "IPE 500",
                "IPE 550",
                "IPE 600",
                "IPE 750 x 134",
                "IPE 750 x 147",
                "IPE 750 x 173",
                "IPE 750 x 196",
                "IPE 750 x 220",
                "IPE A 80",
                "IPE A 100",
                "IPE A 120",
                "IPE A 140",
                "IPE A 160",
                "IPE A 180",
                "IPE A 200",
                "IPE A 220",
                "IPE A 240",
                "IPE A 270",
                "IPE A 300",
                "IPE A 330",
                "IPE A 360",
                "IPE A 400",
                "IPE A 450",
                "IPE A 500",
                "IPE A 550",
                "IPE A 600",
                #endregion
                #region HE A profiles
                "HE 100 A",
                "HE 120 A",
                "HE 140 A",
                "HE 160 A",
                "HE 180 A",
                "HE 200 A",
                "HE 220 A",
                "HE 240 A",
                "HE 260 A",
                "HE 280 A",
                "HE 300 A",
                "HE 320 A",
                "HE 340 A",
                "HE 360 A",
                "HE 400 A",
                "HE 450 A",
                "HE 500 A",
                "HE 550 A",
                "HE 600 A",
                "HE 650 A",
                "HE 700 A",
                "HE 800 A",
                "HE 900 A",
                "HE 1000 A",
                #endregion
                #region HE AA profiles
                "HE 100 AA",
                "HE 120 AA",
                "HE 140 AA",
                "HE 160 AA",
                "HE 180 AA",
                "HE 200 AA",
                "HE 220 AA",
                "HE 240 AA",
                "HE 260 AA",
                "HE 280 AA",
                "HE 300 AA",
                "HE 320 AA",
                "HE 340 AA",
                "HE 360 AA",
                "HE 400 AA",
                "HE 450 AA",
                "HE 500 AA",
                "HE 550 AA",
                "HE 600 AA",
                "HE 650 AA",
                "HE 700 AA",
                "HE 800 AA",
                "HE 900 AA",
                "HE 1000 AA",
                #endregion
                #region HE B profiles
                "HE 100 B",
                "HE 120 B",
                "HE 140 B",
                "HE 160 B",
                "HE 180 B",
                "HE 200 B",
                "HE 220 B",
                "HE 240 B",
                "HE 260 B",
                "HE 280 B",
                "HE 300 B",
                "HE 320 B",
                "HE 340 B",
                "HE 360 B",
                "HE 400 B",
                "HE 450 B",
                "HE 500 B",
                "HE 550 B",
                "HE 600 B",
                "HE 650 B",
                "HE 700 B",
                "HE 800 B",
                "HE 900 B",
                "HE 1000 B",
                #endregion
                #region HE M profiles
                "HE 100 M",
                "HE 120 M",
                "HE 140 M",
                "HE 160 M",
                "HE 180 M",
                "HE 200 M",
                "HE 220 M",
                "HE 240 M",
                "HE 260 M",
                "HE 280 M",
                "HE 300 M",
                "HE 320 M",
                "HE 340 M",
                "HE 400 M",
                "HE 450 M",
                "HE 500 M",
                "HE 550 M",
                "HE 600 M",
                "HE 650 M",
                "HE 700 M",
                "HE 800 M",
                "HE 900 M",
                "HE 1000 M",
                #endregion
                #region 175 x 175 Profiles
                "RHP 175 x 175 x 8.0",
                "RHP 175 x 175 x 10.0",
                "RHP 175 x 175 x 12.0",
                "RHP 175 x 175 x 12.5",
                #endregion
                #region 180 x 180 Profiles
                "RHP 180 x 180 x 3.0",
                "RHP 180 x 180 x 4.0",
                "RHP 180 x 180 x 5.0",
                "RHP 180 x 180 x 5.0",
                "RHP 180 x 180 x 5.6",
                "RHP 180 x 180 x 6.0",
                "RHP 180 x 180 x 6.0",
                "RHP 180 x 180 x 6.3",
                "RHP 180 x 180 x 6.3",
                "RHP 180 x 180 x 7.1",
                "RHP 180 x 180 x 7.1",
                "RHP 180 x 180 x 8.0",
                "RHP 180 x 180 x 8.0",
                "RHP 180 x 180 x 8.8",
                "RHP 180 x 180 x 8.8",
                "RHP 180 x 180 x 10.0",
                "RHP 180 x 180 x 10.0",
                "RHP 180 x 180 x 11.0",
                "RHP 180 x 180 x 12.0",
                "RHP 180 x 180 x 12.0",
                "RHP 180 x 180 x 12.5",
                "RHP 180 x 180 x 12.5",
                "RHP 180 x 180 x 14.2",
                "RHP 180 x 180 x 16.0",
                "RHP 180 x 180 x 16.0",
                #endregion
                #region 200 x 200 Profiles
                "RHP 200 x 200 x 4.0",
                "RHP 200 x 200 x 5.0",
                "RHP 200 x 200 x 5.0",
                "RHP 200 x 200 x 5.6",
                "RHP 200 x 200 x 6.0",
                "RHP 200 x 200 x 6.0",
                "RHP 200 x 200 x 6.3",
                "RHP 200 x 200 x 6.3",
                "RHP 200 x 200 x 7.1",
                "RHP 200 x 200 x 8.0",
                "RHP 200 x 200 x 8.0",
                "RHP 200 x 200 x 8.8",
                "RHP 200 x 200 x 10.0",
                "RHP 200 x 200 x 10.0",
                "RHP 200 x 200 x 11.0",
                "RHP 200 x 200 x 12.0",
                "RHP 200 x 200 x 12.0",
                "RHP 200 x 200 x 12.5",
                "RHP 200 x 200 x 12.5",
                "RHP 200 x 200 x 14.2",
                "RHP 200 x 200 x 16.0",
                "RHP 200 x 200 x 16.0",
                #endregion
                #region 220 x 220 Profiles
                "RHP 220 x 220 x 4.0",
                "RHP 220 x 220 x 5.0",
                "RHP 220 x 220 x 6.0",
                "RHP 220 x 220 x 6.0",
                #endregion
                #region 40 x 20 Profiles
                "RHP 40 x 20 x 2.0",
                "RHP 40 x 20 x 2.5",
                "RHP 40 x 20 x 3.0",
                #endregion
                #region 40 x 25 Profiles
                "RHP 40 x 25 x 3.0",
                #endregion
                #region 40 x 30 Profiles
                "RHP 40 x 30 x 3.0",
                "RHP 40 x 30 x 3.0",
                #endregion
                #region 45 x 25 Profiles
                "RHP 45 x 25 x 3.0",
                #endregion
                #region 45 x 30 Profiles
                "RHP 45 x 30 x 3.0",
                #endregion
                #region 45 x 35 Profiles
                "RHP 45 x 35 x 3.0",
                "RHP 45 x 35 x 4.0",
                #endregion
                #region 50 x 20 Profiles
                "RHP 50 x 20 x 3.0",
                #endregion
                #region 50 x 25 Profiles
                "RHP 50 x 25 x 2.0",
                "RHP 50 x 25 x 2.5",
                "RHP 50 x 25 x 2.5",
                "RHP 50 x 25 x 3.0",
                "RHP 50 x 25 x 3.0",
                #endregion
                #region 50 x 30 Profiles
                "RHP 50 x 30 x 2.0",
                "RHP 50 x 30 x 2.5",
                "RHP 50 x 30 x 2.5",
                "RHP 50 x 30 x 2.9",
                "RHP 50 x 30 x 3.0",
                "RHP 50 x 30 x 3.0",
                "RHP 50 x 30 x 3.2",
                "RHP 50 x 30 x 3.6",
                "RHP 50 x 30 x 4.0",
                "RHP 50 x 30 x 4.0",
                "RHP 50 x 30 x 4.5",
                "RHP 50 x 30 x 5.0",
                "RHP 50 x 30 x 5.6",
                "RHP 50 x 30 x 6.3",
                "RHP 50 x 30 x 7.1",
                #endregion
                #region 50 x 35 Profiles
                "RHP 50 x 35 x 3.0",
                #endregion
                #region 50 x 40 Profiles
                "RHP 50 x 40 x 3.0",
                "RHP 50 x 40 x 4.0",
                #endregion
                #region 60 x 20 Profiles
                "RHP 60 x 20 x 3.0",
                #endregion
                #region 60 x 25 Profiles
                "RHP 60 x 25 x 3.0",
                #endregion
                #region 60 x 30 Profiles
                "RHP 60 x 30 x 3.0",
                #endregion
                #region 60 x 40 Profiles
                "RHP 60 x 40 x 2.0",
                "RHP 60 x 40 x 2.5",
                "RHP 60 x 40 x 2.5",
                "RHP 60 x 40 x 2.9",
                "RHP 60 x 40 x 3.0",
                "RHP 60 x 40 x 3.2",
                "RHP 60 x 40 x 3.6",
                "RHP 60 x 40 x 4.0",
                "RHP 60 x 40 x 4.0",
                "RHP 60 x 40 x 4.5",
                "RHP 60 x 40 x 5.0",
                "RHP 60 x 40 x 5.0",
                "RHP 60 x 40 x 5.6",
                "RHP 60 x 40 x 6.0",
                "RHP 60 x 40 x 6.3",
                "RHP 60 x 40 x 7.1",
                "RHP 60 x 40 x 8.0",
                #endregion
                #region 70 x 30 Profiles
                "RHP 70 x 30 x 3.0",
                "RHP 70 x 30 x 4.0",
                "RHP 70 x 30 x 5.0",
                "RHP 70 x 30 x 6.0",
                #endregion
                #region 70 x 40 Profiles
                "RHP 70 x 40 x 2.9",
                "RHP 70 x 40 x 3.0",
                "RHP 70 x 40 x 3.2",
                "RHP 70 x 40 x 3.6",
                "RHP 70 x 40 x 4.0",
                "RHP 70 x 40 x 4.0",
                "RHP 70 x 40 x 4.5",
                "RHP 70 x 40 x 5.0",
                "RHP 70 x 40 x 5.0",
                "RHP 70 x 40 x 5.6",
                "RHP 70 x 40 x 6.0",
                "RHP 70 x 40 x 6.3",
                "RHP 70 x 40 x 7.1",
                "RHP 70 x 40 x 8.0",
                "RHP 70 x 40 x 8.8",
                "RHP 70 x 40 x 10.0",
                #endregion
                #region 70 x 50 Profiles
                "RHP 70 x 50 x 2.0",
                "RHP 70 x 50 x 2.5",
                "RHP 70 x 50 x 3.0",
                "RHP 70 x 50 x 3.2",
                "RHP 70 x 50 x 3.6",
                "RHP 70 x 50 x 4.0",
                "RHP 70 x 50 x 4.0",
                "RHP 70 x 50 x 4.5",
                "RHP 70 x 50 x 5.0",
                "RHP 70 x 50 x 5.0",
                "RHP 70 x 50 x 5.6",
                "RHP 70 x 50 x 6.0",
                "RHP 70 x 50 x 6.3",
                "RHP 70 x 50 x 7.1",
                "RHP 70 x 50 x 8.0",
                "RHP 70 x 50 x 8.8",
                "RHP 70 x 50 x 10.0",
                "RHP 70 x 50 x 11.0",
                "RHP 70 x 50 x 12.5",
                #endregion
                #region 80 x 30 Profiles
                "RHP 80 x 30 x 3.0",
                "RHP 80 x 30 x 4.0",
                #endregion
                #region 80 x 40 Profiles
                "RHP 80 x 40 x 2.0",
                "RHP 80 x 40 x 2.5",
                "RHP 80 x 40 x 2.9",
                "RHP 80 x 40 x 3.0",
                "RHP 80 x 40 x 3.2",
                "RHP 80 x 40 x 3.6",
                "RHP 80 x 40 x 4.0",
                "RHP 80 x 40 x 4.0",
                "RHP 80 x 40 x 4.5",
                "RHP 80 x 40 x 5.0",
                "RHP 80 x 40 x 5.0",
                "RHP 80 x 40 x 5.6",
                "RHP 80 x 40 x 6.0",
                "RHP 80 x 40 x 6.3",
                "RHP 80 x 40 x 7.1",
                "RHP 80 x 40 x 8.0",
                "RHP 80 x 40 x 8.8",
                "RHP 80 x 40 x 10.0",
                "RHP 80 x 40 x 11.0",
                "RHP 80 x 40 x 12.5",
                #endregion
                #region 80 x 45 Profiles
                "RHP 80 x 45 x 3.0",
                "RHP 80 x 45 x 4.0",
                #endregion
                #region 80 x 50 Profiles
                "RHP 80 x 50 x 3.2",
                "RHP 80 x 50 x 3.6",
                "RHP 80 x 50 x 4.0",
                "RHP 80 x 50 x 4.5",
                "RHP 80 x 50 x 5.0",
                "RHP 80 x 50 x 5.6",
                "RHP 80 x 50 x 6.3",
                "RHP 80 x 50 x 7.1",
                "RHP 80 x 50 x 8.0",
                "RHP 80 x 50 x 8.8",
                "RHP 80 x 50 x 10.0",
                "RHP 80 x 50 x 11.0",
                "RHP 80 x 50 x 12.5",
                #endregion
                #region 80 x 60 Profiles
                "RHP 80 x 60 x 2.0",
                "RHP 80 x 60 x 2.5",
                "RHP 80 x 60 x 3.0",
                "RHP 80 x 60 x 3.2",
                "RHP 80 x 60 x 3.6",
                "RHP 80 x 60 x 4.0",
                "RHP 80 x 60 x 4.0",
                "RHP 80 x 60 x 4.5",
                "RHP 80 x 60 x 5.0",
                "RHP 80 x 60 x 5.0",
                "RHP 80 x 60 x 5.6",
                "RHP 80 x 60 x 5.6",
                "RHP 80 x 60 x 6.0",
                "RHP 80 x 60 x 6.3",
                "RHP 80 x 60 x 6.3",
                "RHP 80 x 60 x 7.1",
                "RHP 80 x 60 x 7.1",
                "RHP 80 x 60 x 8.0",
                "RHP 80 x 60 x 8.0",
                "RHP 80 x 60 x 8.8",
                "RHP 80 x 60 x 10.0",
                "RHP 80 x 60 x 11.0",
                "RHP 80 x 60 x 12.5",
                #endregion
                #region 90 x 30 Profiles
                "RHP 90 x 30 x 3.0",
                "RHP 90 x 30 x 4.0",
                #endregion
                #region 90 x 40 Profiles
                "RHP 90 x 40 x 3.0",
                "RHP 90 x 40 x 4.0",
                "RHP 90 x 40 x 5.0",
                #endregion
                #region 90 x 50 Profiles
                "RHP 90 x 50 x 2.0",
                "RHP 90 x 50 x 2.5",
                "RHP 90 x 50 x 3.0",
                "RHP 90 x 50 x 3.0",
                "RHP 90 x 50 x 3.2",
                "RHP 90 x 50 x 3.6",
                "RHP 90 x 50 x 3.6",
                "RHP 90 x 50 x 4.0",
                "RHP 90 x 50 x 4.0",
                "RHP 90 x 50 x 4.5",
                "RHP 90 x 50 x 5.0",
                "RHP 90 x 50 x 5.0",
                "RHP 90 x 50 x 5.6",
                "RHP 90 x 50 x 6.0",
                "RHP 90 x 50 x 6.0",
                "RHP 90 x 50 x 6.3",
                "RHP 90 x 50 x 7.1",
                "RHP 90 x 50 x 8.0",
                "RHP 90 x 50 x 8.8",
                "RHP 90 x 50 x 10.0",
                "RHP 90 x 50 x 11.0",
                "RHP 90 x 50 x 12.5",
                #endregion
                #region 100 x 40 Profiles
                "RHP 100 x 40 x 2.5",
                "RHP 100 x 40 x 3.0",
                "RHP 100 x 40 x 4.0",
                "RHP 100 x 40 x 5.0",
                #endregion
                #region 100 x 50 Profiles
                "RHP 100 x 50 x 2.5",
                "RHP 100 x 50 x 3.0",
                "RHP 100 x 50 x 3.0",
                "RHP 100 x 50 x 3.6",
                "RHP 100 x 50 x 4.0",
                "RHP 100 x 50 x 4.0",
                "RHP 100 x 50 x 4.5",
                "RHP 100 x 50 x 5.0",
                "RHP 100 x 50 x 5.0",
                "RHP 100 x 50 x 5.6",
                "RHP 100 x 50 x 5.6",
                "RHP 100 x 50 x 6.0",
                "RHP 100 x 50 x 6.0",
                "RHP 100 x 50 x 6.3",
                "RHP 100 x 50 x 6.3",
                "RHP 100 x 50 x 7.1",
                "RHP 100 x 50 x 7.1",
                "RHP 100 x 50 x 8.0",
                "RHP 100 x 50 x 8.0",
                "RHP 100 x 50 x 8.8",
                "RHP 100 x 50 x 10.0",
                "RHP 100 x 50 x 11.0",
                "RHP 100 x 50 x 12.5",
                #endregion
                #region 100 x 60 Profiles
                "RHP 100 x 60 x 2.5",
                "RHP 100 x 60 x 3.0",
                "RHP 100 x 60 x 3.0",
                "RHP 100 x 60 x 3.6",
                "RHP 100 x 60 x 3.6",
                "RHP 100 x 60 x 4.0",
                "RHP 100 x 60 x 4.0",
                "RHP 100 x 60 x 4.5",
                "RHP 100 x 60 x 5.0",
                "RHP 100 x 60 x 5.0",
                "RHP 100 x 60 x 5.6",
                "RHP 100 x 60 x 5.6",
                "RHP 100 x 60 x 6.0",
                "RHP 100 x 60 x 6.0",
                "RHP 100 x 60 x 6.3",
                "RHP 100 x 60 x 6.3",
                "RHP 100 x 60 x 7.1",
                "RHP 100 x 60 x 7.1",
                "RHP 100 x 60 x 8.0",
                "RHP 100 x 60 x 8.0",
                "RHP 100 x 60 x 8.8",
                "RHP 100 x 60 x 8.8",
                "RHP 100 x 60 x 10.0",
                "RHP 100 x 60 x 11.0",
                "RHP 100 x 60 x 12.5",
                #endregion
                #region 100 x 80 Profiles
                "RHP 100 x 80 x 2.5",
                "RHP 100 x 80 x 3.0",
                "RHP 100 x 80 x 4.0",
                "RHP 100 x 80 x 4.0",
                "RHP 100 x 80 x 4.5",
                "RHP 100 x 80 x 5.0",
                "RHP 100 x 80 x 5.0",
                "RHP 100 x 80 x 5.6",
                "RHP 100 x 80 x 5.6",
                "RHP 100 x 80 x 6.0",
                "RHP 100 x 80 x 6.3",
                "RHP 100 x 80 x 6.3",
                "RHP 100 x 80 x 7.1",
                "RHP 100 x 80 x 7.1",
                "RHP 100 x 80 x 8.0",
                "RHP 100 x 80 x 8.0",
                "RHP 100 x 80 x 8.8",
                "RHP 100 x 80 x 8.8",
                "RHP 100 x 80 x 10.0",
                "RHP 100 x 80 x 11.0",
                "RHP 100 x 80 x 12.5",
                #endregion
                #region 110 x 60 Profiles
                "RHP 110 x 60 x 3.6",
                "RHP 110 x 60 x 4.0",
                "RHP 110 x 60 x 4.5",
                "RHP 110 x 60 x 5.0",
                "RHP 110 x 60 x 5.6",
                "RHP 110 x 60 x 6.3",
                "RHP 110 x 60 x 7.1",
                "RHP 110 x 60 x 8.0",
                "RHP 110 x 60 x 8.8",
                "RHP 110 x 60 x 10.0",
                "RHP 110 x 60 x 11.0",
                "RHP 110 x 60 x 12.5",
                #endregion
                #region 110 x 70 Profiles
                "RHP 110 x 70 x 3.0",
                "RHP 110 x 70 x 4.0",
                #endregion
                #region 120 x 40 Profiles
                "RHP 120 x 40 x 3.0",
                "RHP 120 x 40 x 4.0",
                "RHP 120 x 40 x 5.0",
                "RHP 120 x 40 x 6.0",
                "RHP 120 x 40 x 8.0",
                #endregion
                #region 120 x 50 Profiles
                "RHP 120 x 50 x 3.0",
                "RHP 120 x 50 x 4.0",
                #endregion
                #region 120 x 60 Profiles
                "RHP 120 x 60 x 2.5",
                "RHP 120 x 60 x 3.0",
                "RHP 120 x 60 x 3.6",
                "RHP 120 x 60 x 3.6",
                "RHP 120 x 60 x 4.0",
                "RHP 120 x 60 x 4.0",
                "RHP 120 x 60 x 4.5",
                "RHP 120 x 60 x 5.0",
                "RHP 120 x 60 x 5.0",
                "RHP 120 x 60 x 5.6",
                "RHP 120 x 60 x 5.6",
                "RHP 120 x 60 x 6.0",
                "RHP 120 x 60 x 6.0",
                "RHP 120 x 60 x 6.3",
                "RHP 120 x 60 x 6.3",
                "RHP 120 x 60 x 7.1",
                "RHP 120 x 60 x 7.1",
                "RHP 120 x 60 x 8.0",
                "RHP 120 x 60 x 8.0",
                "RHP 120 x 60 x 8.8",
                "RHP 120 x 60 x 8.8",
                "RHP 120 x 60 x 10.0",
                "RHP 120 x 60 x 11.0",
                "RHP 120 x 60 x 12.5",
                #endregion
                #region 120 x 80 Profiles
                "RHP 120 x 80 x 3.0",
                "RHP 120 x 80 x 3.6",
                "RHP 120 x 80 x 4.0",
                "RHP 120 x 80 x 4.0",
                "RHP 120 x 80 x 4.5",
                "RHP 120 x 80 x 5.0",
                "RHP 120 x 80 x 5.0",
                "RHP 120 x 80 x 5.6",
                "RHP 120 x 80 x 5.6",
                "RHP 120 x 80 x 6.0",
                "RHP 120 x 80 x 6.0",
                "RHP 120 x 80 x 6.3",
                "RHP 120 x 80 x 6.3",
                "RHP 120 x 80 x 7.1",
                "RHP 120 x 80 x 7.1",
                "RHP 120 x 80 x 8.0",
                "RHP 120 x 80 x 8.0",
                "RHP 120 x 80 x 8.8",
                "RHP 120 x 80 x 8.8",
                "RHP 120 x 80 x 10.0",
                "RHP 120 x 80 x 10.0",
                "RHP 120 x 80 x 11.0",
                "RHP 120 x 80 x 12.5",
                "RHP 120 x 80 x 14.2",
                #endregion
                #region 120 x 100 Profiles
                "RHP 120 x 100 x 3.0",
                "RHP 120 x 100 x 4.0",
                "RHP 120 x 100 x 5.0",
                "RHP 120 x 100 x 5.6",
                "RHP 120 x 100 x 6.0",
                "RHP 120 x 100 x 6.3",
                "RHP 120 x 100 x 7.1",
                "RHP 120 x 100 x 8.0",
                "RHP 120 x 100 x 8.8",
                "RHP 120 x 100 x 10.0",
                #endregion
                #region 140 x 70 Profiles
                "RHP 140 x 70 x 3.6",
                "RHP 140 x 70 x 4.0",
                "RHP 140 x 70 x 4.0",
                "RHP 140 x 70 x 4.5",
                "RHP 140 x 70 x 5.0",
                "RHP 140 x 70 x 5.0",
                "RHP 140 x 70 x 5.6",
                "RHP 140 x 70 x 6.0",
                "RHP 140 x 70 x 6.3",
                "RHP 140 x 70 x 7.0",
                "RHP 140 x 70 x 7.1",
                "RHP 140 x 70 x 8.0",
                "RHP 140 x 70 x 8.0",
                "RHP 140 x 70 x 8.8",
                "RHP 140 x 70 x 8.8",
                "RHP 140 x 70 x 10.0",
                "RHP 140 x 70 x 10.0",
                "RHP 140 x 70 x 11.0",
                "RHP 140 x 70 x 12.5",
                "RHP 140 x 70 x 14.2",
                #endregion
                #region 140 x 80 Profiles
                "RHP 140 x 80 x 3.0",
                "RHP 140 x 80 x 4.0",
                "RHP 140 x 80 x 4.0",
                "RHP 140 x 80 x 4.5",
                "RHP 140 x 80 x 5.0",
                "RHP 140 x 80 x 5.0",
                "RHP 140 x 80 x 5.6",
                "RHP 140 x 80 x 5.6",
                "RHP 140 x 80 x 6.0",
                "RHP 140 x 80 x 6.0",
                "RHP 140 x 80 x 6.3",
                "RHP 140 x 80 x 6.3",
                "RHP 140 x 80 x 7.1",
                "RHP 140 x 80 x 7.1",
                "RHP 140 x 80 x 8.0",
                "RHP 140 x 80 x 8.0",
                "RHP 140 x 80 x 8.8",
                "RHP 140 x 80 x 8.8",
                "RHP 140 x 80 x 10.0",
                "RHP 140 x 80 x 10.0",
                "RHP 140 x 80 x 11.0",
                "RHP 140 x 80 x 12.5",
                "RHP 140 x 80 x 14.2",
                #endregion
                #region 140 x 100 Profiles
                "RHP 140 x 100 x 3.0",
                "RHP 140 x 100 x 4.0",
                "RHP 140 x 100 x 5.0",
                "RHP 140 x 100 x 6.0",
                "RHP 140 x 100 x 8.0",
                "RHP 140 x 100 x 10.0",
                "RHP 140 x 100 x 12.0",
                "RHP 140 x 100 x 12.5",
                #endregion
                #region 150 x 40 Profiles
                "RHP 150 x 40 x 4.0",
                #endregion
                #region 150 x 50 Profiles
                "RHP 150 x 50 x 3.0",
                "RHP 150 x 50 x 4.0",
                "RHP 150 x 50 x 4.0",
                "RHP 150 x 50 x 4.5",
                "RHP 150 x 50 x 5.0",
                "RHP 150 x 50 x 5.0",
                "RHP 150 x 50 x 5.6",
                "RHP 150 x 50 x 6.0",
                "RHP 150 x 50 x 6.3",
                "RHP 150 x 50 x 7.1",
                "RHP 150 x 50 x 8.0",
                "RHP 150 x 50 x 8.0",
                #endregion
                #region 150 x 75 Profiles
                "RHP 150 x 75 x 3.0",
                "RHP 150 x 75 x 4.0",
                "RHP 150 x 75 x 5.0",
                "RHP 150 x 75 x 6.0",
                "RHP 150 x 75 x 7.0",
                "RHP 150 x 75 x 8.0",
                #endregion
                #region 150 x 100 Profiles
                "RHP 150 x 100 x 3.0",
                "RHP 150 x 100 x 4.0",
                "RHP 150 x 100 x 4.0",
                "RHP 150 x 100 x 4.5",
                "RHP 150 x 100 x 4.5",
                "RHP 150 x 100 x 5.0",
                "RHP 150 x 100 x 5.0",
                "RHP 150 x 100 x 5.6",
                "RHP 150 x 100 x 5.6",
                "RHP 150 x 100 x 6.0",
                "RHP 150 x 100 x 6.0",
                "RHP 150 x 100 x 6.3",
                "RHP 150 x 100 x 6.3",
                "RHP 150 x 100 x 7.1",
                "RHP 150 x 100 x 7.1",
                "RHP 150 x 100 x 8.0",
                "RHP 150 x 100 x 8.0",
                "RHP 150 x 100 x 8.8",
                "RHP 150 x 100 x 8.8",
                "RHP 150 x 100 x 10.0",
                "RHP 150 x 100 x 10.0",
                "RHP 150 x 100 x 11.0",
                "RHP 150 x 100 x 12.0",
                "RHP 150 x 100 x 12.0",
                "RHP 150 x 100 x 12.5",
                "RHP 150 x 100 x 12.5",
                "RHP 150 x 100 x 14.2",
                "RHP 150 x 100 x 16.0",
                #endregion
                #region 150 x 120 Profiles
                "RHP 150 x 120 x 3.0",
                "RHP 150 x 120 x 4.0",
                "RHP 150 x 120 x 5.0",
                "RHP 150 x 120 x 6.0",
                "RHP 150 x 120 x 8.0",
                "RHP 150 x 120 x 10.0",
                #endregion
                #region 160 x 80 Profiles
                "RHP 160 x 80 x 3.0",
                "RHP 160 x 80 x 4.0",
                "RHP 160 x 80 x 4.0",
                "RHP 160 x 80 x 4.5",
                "RHP 160 x 80 x 4.5",
                "RHP 160 x 80 x 5.0",
                "RHP 160 x 80 x 5.0",
                "RHP 160 x 80 x 5.6",
                "RHP 160 x 80 x 5.6",
                "RHP 160 x 80 x 6.0",
                "RHP 160 x 80 x 6.0",
                "RHP 160 x 80 x 6.3",
                "RHP 160 x 80 x 6.3",
                "RHP 160 x 80 x 7.1",
                "RHP 160 x 80 x 7.1",
                "RHP 160 x 80 x 8.0",
                "RHP 160 x 80 x 8.0",
                "RHP 160 x 80 x 8.8",
                "RHP 160 x 80 x 8.8",
                "RHP 160 x 80 x 10.0",
                "RHP 160 x 80 x 10.0",
                "RHP 160 x 80 x 11.0",
                "RHP 160 x 80 x 12.0",
                "RHP 160 x 80 x 12.0",
                "RHP 160 x 80 x 12.5",
                "RHP 160 x 80 x 12.5",
                "RHP 160 x 80 x 14.2",
                "RHP 160 x 80 x 16.0",
                #endregion
                #region 160 x 90 Profiles
                "RHP 160 x 90 x 3.0",
                "RHP 160 x 90 x 4.0",
                "RHP 160 x 90 x 4.0",
                "RHP 160 x 90 x 4.5",
                "RHP 160 x 90 x 4.5",
                "RHP 160 x 90 x 5.0",
                "RHP 160 x 90 x 5.0",
                "RHP 160 x 90 x 5.6",
                "RHP 160 x 90 x 5.6",
                "RHP 160 x 90 x 6.0",
                "RHP 160 x 90 x 6.3",
                "RHP 160 x 90 x 6.3",
                "RHP 160 x 90 x 7.1",
                "RHP 160 x 90 x 7.1",
                "RHP 160 x 90 x 8.0",
                "RHP 160 x 90 x 8.0",
                "RHP 160 x 90 x 8.8",
                "RHP 160 x 90 x 8.8",
                "RHP 160 x 90 x 10.0",
                "RHP 160 x 90 x 10.0",
                "RHP 160 x 90 x 12.0",
                "RHP 160 x 90 x 11.0",
                "RHP 160 x 90 x 12.5",
                "RHP 160 x 90 x 12.5",
                "RHP 160 x 90 x 14.2",
                "RHP 160 x 90 x 16.0",
                #endregion
                #region 160 x 100 Profiles
                "RHP 160 x 100 x 3.0",
                "RHP 160 x 100 x 4.0",
                "RHP 160 x 100 x 5.0",
                "RHP 160 x 100 x 6.0",
                "RHP 160 x 100 x 8.0",
                "RHP 160 x 100 x 10.0",
                "RHP 160 x 100 x 12.0",
                "RHP 160 x 100 x 12.5",
                #endregion
                #region 160 x 120 Profiles
                "RHP 160 x 120 x 3.0",
                "RHP 160 x 120 x 4.0",
                "RHP 160 x 120 x 5.0",
                "RHP 160 x 120 x 6.0",
                "RHP 160 x 120 x 8.0",
                "RHP 160 x 120 x 10.0",
                "RHP 160 x 120 x 12.0",
                "RHP 160 x 120 x 12.5",
                #endregion
                #region 160 x 140 Profiles
                "RHP 160 x 140 x 3.0",
                "RHP 160 x 140 x 4.0",
                "RHP 160 x 140 x 5.0",
                "RHP 160 x 140 x 6.0",
                "RHP 160 x 140 x 8.0",
                "RHP 160 x 140 x 10.0",
                "RHP 160 x 140 x 12.0",
                "RHP 160 x 140 x 12.5",
                #endregion
                #region 180 x 60 Profiles
                "RHP 180 x 60 x 4.5",
                "RHP 180 x 60 x 5.0",
                "RHP 180 x 60 x 5.6",
                "RHP 180 x 60 x 6.3",
                "RHP 180 x 60 x 7.1",
                #endregion
                #region 180 x 80 Profiles
                "RHP 180 x 80 x 4.0",
                "RHP 180 x 80 x 4.5",
                "RHP 180 x 80 x 4.5",
                "RHP 180 x 80 x 5.0",
                "RHP 180 x 80 x 5.0",
                "RHP 180 x 80 x 5.6",
                "RHP 180 x 80 x 5.6",
                "RHP 180 x 80 x 6.0",
                "RHP 180 x 80 x 6.3",
                "RHP 180 x 80 x 6.3",
                "RHP 180 x 80 x 7.1",
                "RHP 180 x 80 x 7.1",
                "RHP 180 x 80 x 8.0",
                "RHP 180 x 80 x 8.0",
                "RHP 180 x 80 x 8.8",
                "RHP 180 x 80 x 8.8",
                "RHP 180 x 80 x 10.0",
                "RHP 180 x 80 x 10.0",
                "RHP 180 x 80 x 11.0",
                "RHP 180 x 80 x 12.5",
                "RHP 180 x 80 x 14.2",
                "RHP 180 x 80 x 16.0",
                #endregion
                #region 180 x 100 Profiles
                "RHP 180 x 100 x 3.0",
                "RHP 180 x 100 x 4.0",
                "RHP 180 x 100 x 4.0",
                "RHP 180 x 100 x 5.0",
                "RHP 180 x 100 x 5.0",
                "RHP 180 x 100 x 5.6",
                "RHP 180 x 100 x 5.6",
                "RHP 180 x 100 x 6.0",
                "RHP 180 x 100 x 6.0",
                "RHP 180 x 100 x 6.3",
                "RHP 180 x 100 x 6.3",
                "RHP 180 x 100 x 7.1",
                "RHP 180 x 100 x 7.1",
                "RHP 180 x 100 x 8.0",
                "RHP 180 x 100 x 8.0",
                "RHP 180 x 100 x 8.8",
                "RHP 180 x 100 x 8.8",
                "RHP 180 x 100 x 10.0",
                "RHP 180 x 100 x 10.0",
                "RHP 180 x 100 x 11.0",
                "RHP 180 x 100 x 12.0",
                "RHP 180 x 100 x 12.0",
                "RHP 180 x 100 x 12.5",
                "RHP 180 x 100 x 12.5",
                "RHP 180 x 100 x 14.2",
                "RHP 180 x 100 x 16.0",
                "RHP 180 x 100 x 17.5",
                #endregion
                #region 180 x 120 Profiles
                "RHP 180 x 120 x 3.0",
                "RHP 180 x 120 x 4.0",
                "RHP 180 x 120 x 5.0",
                "RHP 180 x 120 x 5.6",
                "RHP 180 x 120 x 6.0",
                "RHP 180 x 120 x 6.3",
                "RHP 180 x 120 x 7.1",
                "RHP 180 x 120 x 8.0",
                "RHP 180 x 120 x 8.8",
                "RHP 180 x 120 x 10.0",
                #endregion
                #region 180 x 140 Profiles
                "RHP 180 x 140 x 3.0",
                "RHP 180 x 140 x 4.0",
                "RHP 180 x 140 x 5.0",
                "RHP 180 x 140 x 6.0",
                "RHP 180 x 140 x 8.0",
                "RHP 180 x 140 x 10.0",
                "RHP 180 x 140 x 12.0",
                "RHP 180 x 140 x 12.5",
                #endregion
                #region 200 x 40 Profiles
                "RHP 200 x 40 x 3.0",
                "RHP 200 x 40 x 4.0",
                "RHP 200 x 40 x 5.0",
                "RHP 200 x 40 x 5.6",
                "RHP 200 x 40 x 6.0",
                "RHP 200 x 40 x 6.3",
                "RHP 200 x 40 x 7.1",
                "RHP 200 x 40 x 8.0",
                #endregion
                #region 200 x 80 Profiles
                "RHP 200 x 80 x 3.0",
                "RHP 200 x 80 x 4.0",
                "RHP 200 x 80 x 5.0",
                "RHP 200 x 80 x 5.6",
                "RHP 200 x 80 x 6.0",
                "RHP 200 x 80 x 6.3",
                "RHP 200 x 80 x 7.1",
                "RHP 200 x 80 x 8.0",
                "RHP 200 x 80 x 8.8",
                "RHP 200 x 80 x 10.0",
                "RHP 200 x 80 x 12.0",
                "RHP 200 x 80 x 12.5",
                #endregion
                #region 200 x 100 Profiles
                "RHP 200 x 100 x 3.0",
                "RHP 200 x 100 x 4.0",
                "RHP 200 x 100 x 4.0",
                "RHP 200 x 100 x 5.0",
                "RHP 200 x 100 x 5.0",
                "RHP 200 x 100 x 5.6",
                "RHP 200 x 100 x 5.6",
                "RHP 200 x 100 x 6.0",
                "RHP 200 x 100 x 6.0",
                "RHP 200 x 100 x 6.3",
                "RHP 200 x 100 x 6.3",
                "RHP 200 x 100 x 7.1",
                "RHP 200 x 100 x 7.1",
                "RHP 200 x 100 x 8.0",
                "RHP 200 x 100 x 8.0",
                "RHP 200 x 100 x 8.8",
                "RHP 200 x 100 x 8.8",
                "RHP 200 x 100 x 10.0",
                "RHP 200 x 100 x 10.0",
                "RHP 200 x 100 x 11.0",
                "RHP 200 x 100 x 12.0",
                "RHP 200 x 100 x 12.0",
                "RHP 200 x 100 x 12.5",
                "RHP 200 x 100 x 12.5",
                "RHP 200 x 100 x 14.2",
                "RHP 200 x 100 x 16.0",
                "RHP 200 x 100 x 17.5",
                #endregion
                #region 200 x 120 Profiles
                "RHP 200 x 120 x 3.0",
                "RHP 200 x 120 x 4.0",
                "RHP 200 x 120 x 5.0",
                "RHP 200 x 120 x 6.0",
                "RHP 200 x 120 x 6.0",
                "RHP 200 x 120 x 6.3",
                "RHP 200 x 120 x 6.3",
                "RHP 200 x 120 x 7.1",
                "RHP 200 x 120 x 8.0",
                "RHP 200 x 120 x 8.0",
                "RHP 200 x 120 x 8.8",
                "RHP 200 x 120 x 8.8",
                "RHP 200 x 120 x 10.0",
                "RHP 200 x 120 x 10.0",
                "RHP 200 x 120 x 11.0",
                "RHP 200 x 120 x 12.0",
                "RHP 200 x 120 x 12.0",
                "RHP 200 x 120 x 12.5",
                "RHP 200 x 120 x 12.5",
                "RHP 200 x 120 x 14.2",
                "RHP 200 x 120 x 16.0",
                "RHP 200 x 120 x 17.5",
                #endregion
                #region 200 x 150 Profiles
                "RHP 200 x 150 x 3.0",
                "RHP 200 x 150 x 4.0",
                "RHP 200 x 150 x 5.0",
                "RHP 200 x 150 x 6.0",
                "RHP 200 x 150 x 6.3",
                "RHP 200 x 150 x 7.1",
                "RHP 200 x 150 x 8.0",
                "RHP 200 x 150 x 8.0",
                "RHP 200 x 150 x 8.8",
                "RHP 200 x 150 x 8.8",
                "RHP 200 x 150 x 10.0",
                "RHP 200 x 150 x 10.0",
                "RHP 200 x 150 x 11.0",
                "RHP 200 x 150 x 12.0",
                "RHP 200 x 150 x 12.5",
                "RHP 200 x 150 x 12.5",
                "RHP 200 x 150 x 14.2",
                "RHP 200 x 150 x 16.0",
                #endregion
                #region 200 x 160 Profiles
                "RHP 200 x 160 x 4.0",
                "RHP 200 x 160 x 5.0",
                "RHP 200 x 160 x 6.0",
                "RHP 200 x 160 x 8.0",
                "RHP 200 x 160 x 10.0",
                "RHP 200 x 160 x 12.0",
                "RHP 200 x 160 x 12.5",
                #endregion
                #region 220 x 120 Profiles
                "RHP 220 x 120 x 6.0",
                "RHP 220 x 120 x 6.3",
                "RHP 220 x 120 x 6.3",
                "RHP 220 x 120 x 7.1",
                "RHP 220 x 120 x 7.1",
                "RHP 220 x 120 x 8.0",
                "RHP 220 x 120 x 8.0",
                "RHP 220 x 120 x 8.8",
                "RHP 220 x 120 x 10.0",
                "RHP 220 x 120 x 10.0",
                "RHP 220 x 120 x 11.0",
                "RHP 220 x 120 x 12.5",
                "RHP 220 x 120 x 14.2",
                "RHP 220 x 120 x 16.0",
                "RHP 220 x 120 x 17.5",
                #endregion
                #region 220 x 140 Profiles
                "RHP 220 x 140 x 5.0",
                "RHP 220 x 140 x 6.0",
                "RHP 220 x 140 x 7.0",
                "RHP 220 x 140 x 8.0",
                "RHP 220 x 140 x 10.0",
                #endregion
                #region 250 x 100 Profiles
                "RHP 250 x 100 x 3.0",
                "RHP 250 x 100 x 4.0",
                "RHP 250 x 100 x 5.0",
                "RHP 250 x 100 x 5.6",
                "RHP 250 x 100 x 6.0",
                "RHP 250 x 100 x 6.3",
                "RHP 250 x 100 x 6.3",
                "RHP 250 x 100 x 7.1",
                "RHP 250 x 100 x 7.1",
                "RHP 250 x 100 x 8.0",
                "RHP 250 x 100 x 8.0",
                "RHP 250 x 100 x 8.8",
                "RHP 250 x 100 x 8.8",
                "RHP 250 x 100 x 10.0",
                "RHP 250 x 100 x 10.0",
                "RHP 250 x 100 x 11.0",
                "RHP 250 x 100 x 12.0",
                "RHP 250 x 100 x 12.5",
                "RHP 250 x 100 x 12.5",
                "RHP 250 x 100 x 14.2",
                "RHP 250 x 100 x 16.0",
                #endregion
                #region 250 x 150 Profiles
                "RHP 250 x 150 x 4.0",
                "RHP 250 x 150 x 5.0",
                "RHP 250 x 150 x 6.0",
                "RHP 250 x 150 x 6.0",
                "RHP 250 x 150 x 6.3",
                "RHP 250 x 150 x 6.3",
                "RHP 250 x 150 x 7.1",
                "RHP 250 x 150 x 8.0",
                "RHP 250 x 150 x 8.0",
                "RHP 250 x 150 x 8.8",
                "RHP 250 x 150 x 10.0",
                "RHP 250 x 150 x 10.0",
                "RHP 250 x 150 x 11.0",
                "RHP 250 x 150 x 12.0",
                "RHP 250 x 150 x 12.0",
                "RHP 250 x 150 x 12.5",
                "RHP 250 x 150 x 12.5",
                "RHP 250 x 150 x 14.2",
                "RHP 250 x 150 x 16.0",
                "RHP 250 x 150 x 16.0",
                #endregion
                #region 250 x 200 Profiles
                "RHP 250 x 200 x 4.0",
                "RHP 250 x 200 x 5.0",
                "RHP 250 x 200 x 6.0",
                "RHP 250 x 200 x 8.0",
                "RHP 250 x 200 x 10.0",
                "RHP 250 x 200 x 12.0",
                "RHP 250 x 200 x 12.5",
                #endregion
                #region 260 x 140 Profiles
                "RHP 260 x 140 x 5.0",
                "RHP 260 x 140 x 6.0",
                "RHP 260 x 140 x 6.3",
                "RHP 260 x 140 x 7.1",
                "RHP 260 x 140 x 8.0",
                "RHP 260 x 140 x 8.0",
                "RHP 260 x 140 x 8.8",
                "RHP 260 x 140 x 10.0",
                "RHP 260 x 140 x 10.0",
                "RHP 260 x 140 x 11.0",
                "RHP 260 x 140 x 12.5",
                "RHP 260 x 140 x 14.2",
                "RHP 260 x 140 x 16.0",
                #endregion
                #region 260 x 180 Profiles
                "RHP 260 x 180 x 4.0",
                "RHP 260 x 180 x 5.0",
                "RHP 260 x 180 x 6.0",
                "RHP 260 x 180 x 6.0",
                "RHP 260 x 180 x 6.3",
                "RHP 260 x 180 x 6.3",
                "RHP 260 x 180 x 7.1",
                "RHP 260 x 180 x 8.0",
                "RHP 260 x 180 x 8.0",
                "RHP 260 x 180 x 8.8",
                "RHP 260 x 180 x 10.0",
                "RHP 260 x 180 x 10.0",
                "RHP 260 x 180 x 11.0",
                "RHP 260 x 180 x 12.0",
                "RHP 260 x 180 x 12.0",
                "RHP 260 x 180 x 12.5",
                "RHP 260 x 180 x 12.5",
                "RHP 260 x 180 x 14.2",
                "RHP 260 x 180 x 16.0",
                "RHP 260 x 180 x 16.0",
                #endregion
                #region 300 x 100 Profiles
                "RHP 300 x 100 x 4.0",
                "RHP 300 x 100 x 5.0",
                "RHP 300 x 100 x 6.0",
                "RHP 300 x 100 x 6.3",
                "RHP 300 x 100 x 6.3",
                "RHP 300 x 100 x 7.1",
                "RHP 300 x 100 x 8.0",
                "RHP 300 x 100 x 8.0",
                "RHP 300 x 100 x 8.8",
                "RHP 300 x 100 x 10.0",
                "RHP 300 x 100 x 10.0",
                "RHP 300 x 100 x 11.0",
                "RHP 300 x 100 x 12.0",
                "RHP 300 x 100 x 12.5",
                "RHP 300 x 100 x 12.5",
                "RHP 300 x 100 x 14.2",
                "RHP 300 x 100 x 16.0",
                "RHP 300 x 100 x 16.0",
                #endregion
                #region 300 x 150 Profiles
                "RHP 300 x 150 x 4.0",
                "RHP 300 x 150 x 5.0",
                "RHP 300 x 150 x 6.0",
                "RHP 300 x 150 x 6.3",
                "RHP 300 x 150 x 7.1",
                "RHP 300 x 150 x 8.0",
                "RHP 300 x 150 x 8.0",
                "RHP 300 x 150 x 8.8",
                "RHP 300 x 150 x 10.0",
                "RHP 300 x 150 x 10.0",
                "RHP 300 x 150 x 11.0",
                "RHP 300 x 150 x 12.0",
                "RHP 300 x 150 x 12.5",
                "RHP 300 x 150 x 12.5",
                "RHP 300 x 150 x 16.0",
                #endregion
                #region 300 x 200 Profiles
                "RHP 300 x 200 x 4.0",
                "RHP 300 x 200 x 5.0",
                "RHP 300 x 200 x 6.0",
                "RHP 300 x 200 x 6.0",
                "RHP 300 x 200 x 6.3",
                "RHP 300 x 200 x 6.3",
                "RHP 300 x 200 x 7.1",
                "RHP 300 x 200 x 8.0",
                "RHP 300 x 200 x 8.0",
                "RHP 300 x 200 x 8.8",
                "RHP 300 x 200 x 10.0",
                "RHP 300 x 200 x 10.0",
                "RHP 300 x 200 x 11.0",
                "RHP 300 x 200 x 12.0",
                "RHP 300 x 200 x 12.0",
                "RHP 300 x 200 x 12.5",
                "RHP 300 x 200 x 12.5",
                "RHP 300 x 200 x 14.2",
                "RHP 300 x 200 x 16.0",
                "RHP 300 x 200 x 16.0",
                "RHP 300 x 200 x 17.5",
                #endregion
                #region 300 x 220 Profiles
                "RHP 300 x 220 x 5.0",
                "RHP 300 x 220 x 6.0",
                "RHP 300 x 220 x 8.0",
                "RHP 300 x 220 x 10.0",
                "RHP 300 x 220 x 12.0",
                "RHP 300 x 220 x 12.5",
                #endregion
                #region 350 x 250 Profiles
                "RHP 350 x 250 x 6.0",
                "RHP 350 x 250 x 6.3",
                "RHP 350 x 250 x 6.3",
                "RHP 350 x 250 x 7.1",
                "RHP 350 x 250 x 8.0",
                "RHP 350 x 250 x 8.0",
                "RHP 350 x 250 x 8.8",
                "RHP 350 x 250 x 10.0",
                "RHP 350 x 250 x 10.0",
                "RHP 350 x 250 x 11.0",
                "RHP 350 x 250 x 12.0",
                "RHP 350 x 250 x 12.0",
                "RHP 350 x 250 x 12.5",
                "RHP 350 x 250 x 12.5",
                "RHP 350 x 250 x 14.2",
                "RHP 350 x 250 x 16.0",
                "RHP 350 x 250 x 16.0",
                #endregion
                #region 400 x 200 Profiles
                "RHP 400 x 200 x 6.3",
                "RHP 400 x 200 x 7.1",
                "RHP 400 x 200 x 8.0",
                "RHP 400 x 200 x 8.0",
                "RHP 400 x 200 x 8.8",
                "RHP 400 x 200 x 10.0",
                "RHP 400 x 200 x 10.0",
                "RHP 400 x 200 x 11.0",
                "RHP 400 x 200 x 12.0",
                "RHP 400 x 200 x 12.0",
                "RHP 400 x 200 x 12.5",
                "RHP 400 x 200 x 12.5",
                "RHP 400 x 200 x 14.2",
                "RHP 400 x 200 x 16.0",
                "RHP 400 x 200 x 16.0",
                #endregion
                #region 400 x 300 Profiles
                "RHP 400 x 300 x 6.3",
                "RHP 400 x 300 x 7.1",
                "RHP 400 x 300 x 8.0",
                "RHP 400 x 300 x 8.0",
                "RHP 400 x 300 x 8.8",
                "RHP 400 x 300 x 10.0",
                "RHP 400 x 300 x 10.0",
                "RHP 400 x 300 x 11.0",
                "RHP 400 x 300 x 12.0",
                "RHP 400 x 300 x 12.5",
                "RHP 400 x 300 x 12.5",
                "RHP 400 x 300 x 14.2",
                "RHP 400 x 300 x 16.0",
                "RHP 400 x 300 x 16.0",
                #endregion
                #region 450 x 250 Profiles
                "RHP 450 x 250 x 6.3",
                "RHP 450 x 250 x 7.1",
                "RHP 450 x 250 x 8.0",
                "RHP 450 x 250 x 8.8",
                "RHP 450 x 250 x 10.0",
                "RHP 450 x 250 x 11.0",
                "RHP 450 x 250 x 12.0",
                "RHP 450 x 250 x 12.5",
                "RHP 450 x 250 x 14.2",
                "RHP 450 x 250 x 16.0",
                #endregion
                #region 500 x 200 Profiles
                "RHP 500 x 200 x 6.3",
                "RHP 500 x 200 x 7.1",
                "RHP 500 x 200 x 8.0",
                "RHP 500 x 200 x 8.8",
                "RHP 500 x 200 x 10.0",
                "RHP 500 x 200 x 11.0",
                "RHP 500 x 200 x 12.5",
                "RHP 500 x 200 x 14.2",
                "RHP 500 x 200 x 16.0",
                #endregion
                #region 500 x 300 Profiles
                "RHP 500 x 300 x 6.3",
                "RHP 500 x 300 x 7.1",
                "RHP 500 x 300 x 8.0",
                "RHP 500 x 300 x 8.8",
                "RHP 500 x 300 x 10.0",
                "RHP 500 x 300 x 11.0",
                "RHP 500 x 300 x 12.0",
                "RHP 500 x 300 x 12.5",
                "RHP 500 x 300 x 14.2",
                "RHP 500 x 300 x 16.0"
            #endregion
            };
            // The returned list is not kept by this class; the next call builds another one with
            // the same contents.
            return profilS;
        }
        #endregion
    }
}
