/*
 * Holds a cable element's material, area, density, prestress and prestress curve, and writes them
 * as a CORD_3D_NURBS block of CARAT input text or as a dictionary for JSON output. Constructor 2
 * hands fofiFlag to the base class, and isTheSame later checks it through is_fofi_ele alongside
 * the stored values.
 */
using Rhino;
using System;
using System.Collections.Generic;

namespace TeDaSharp.ElementProperties
{
    class PropertyCable : Property
    {
        int _materialID;
        double _area;
        /// <summary>
        /// Defaults to 2 in Constructor 2; compared in isTheSame but written by neither export.
        /// </summary>
        double _density;
        int _preStressCurve;
        double _preStress;

        #region GETTER AND SETTERS
        public int materialID
        {
            get { return _materialID; }
            set { _materialID = value; }
        }
        public double area
        {
            get { return _area; }
            set { _area = value; }
        }
        public double prestress
        {
            get { return _preStress; }
            set { _preStress = value; }
        }
        public int prestressCurve
        {
            get { return _preStressCurve; }
            set { _preStressCurve = value; }
        }
        public double density
        {
            get { return _density; }
            set { _density = value; }
        }
        #endregion

        // Constructor
        public PropertyCable() : base() { }

        // Constructor 2
        public PropertyCable(int ID, int materialID, double area = 1, double prestress = 1, 
            int prestressCurve = 0, double density = 2, bool fofiFlag = true)
            : base(ID, fofiFlag)
        {
            this.materialID = materialID;
            this.area = area;
            this.prestress = prestress;
            this.prestressCurve = prestressCurve;
            this.density = density;
        }
        // CARAT
        public override List<string> getCaratProperty(int _opt = 0)
        {
            // CARAT block of type CORD_3D_NURBS; PRESTRESS_CURVE is the integer curve number, 0 by
            // default.
            return new List<string>
            {
                "!===================================================================",
                "EL-PROP " + propertyID + " : CORD_3D_NURBS", 
                "  MAT= EL-MAT " + this.materialID,
                "  AREA = " + this.area,
                "  PRESTRESS= " + this.prestress,
                "  PRESTRESS_CURVE= " + this.prestressCurve,
                "  INT_TYPE_CORD_3D_NURBS = FULL  !USER", //FULL or EQUI or USER
                "  !GAUSS_U = 2"
            };
        }
        // Grasshopper >> JSON >> web viewer
        public override Dictionary<string, object> getCaratPropertyJSON()
        {
            return new Dictionary<string, object>
            {
                { "ID" , propertyID },
                { "NAME" , "CORD_3D_NURBS" }, 
                { "MATERIAL" , this.materialID },
                { "AREA" , this.area },
                { "PRESTRESS" , this.prestress },
                { "PRESTRESS_CURVE" , this.prestressCurve },
                { "INT_TYPE_CORD_3D_NURBS" , "FULL" }
            };
        }
        // useful functions
        public override bool isTheSame(Property comparison)
        {
            try
            {
                // as gives null for another property type, so the comparison below throws and the
                // catch returns false after printing a warning to the Rhino command line.
                PropertyCable comp = comparison as PropertyCable;
                // Exact equality on every double, and the base-class is_fofi_ele flag must match
                // as well.
                if (comp.materialID == this.materialID &&
                    comp.area == this.area && comp.density == this.density &&
                    comp.prestressCurve == this.prestressCurve && comp.prestress == this.prestress && comp.is_fofi_ele == this.is_fofi_ele)
                { return true; }
                else
                { return false; }
            }
            catch (Exception ex) 
            { 
                RhinoApp.WriteLine("WARNING: Not the same element type! Error from class PropertyCable"); 
            }
            return false;
        }
    }
}
