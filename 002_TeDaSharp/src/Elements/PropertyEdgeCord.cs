/*
 * Holds the material ID, cross-section area and prestress of an edge cord and writes them out as a
 * NURBS_BREP_CHORD property, once as CARAT input lines and once as a key-value map for JSON
 * export. The values come from the second constructor or the setters, and isTheSame lets callers
 * tell whether two cord properties carry identical values.
 */
using Rhino;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TeDaSharp.ElementProperties
{
    // Edge cord property
    public class PropertyEdgeCord : Property
    {
        double _prestress;
        int _materialID;
        double _area;

        #region GETTER AND SETTERS
        public double prestress
        {
            get { return _prestress; }
            set { _prestress = value; }
        }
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
        #endregion

        // Constructor
        public PropertyEdgeCord() : base() { }

        // Constructor 2
        public PropertyEdgeCord(int propertyID, int materialID, double prestress = 10, double area = 1, bool is_fofi_ele = true)
            : base(propertyID, is_fofi_ele)
        {
            this.prestress = prestress;
            this.materialID = materialID;
            this.area = area;
        }
        // CARAT
        public override List<string> getCaratProperty(int _opt = 0)
        {
            // Numbers use the invariant culture, so the decimal separator is always a point; for
            // example an area of 1.5 is written as "AREA = 1.5" whatever the machine locale.
            return new List<string>
            {
                "!===================================================================",
                "EL-PROP " + propertyID + " : NURBS_BREP_CHORD", 
                "  MAT= EL-MAT " + this.materialID,
                "  AREA = " + this.area.ToString(CultureInfo.InvariantCulture),
                "  PRESTRESS = " + this.prestress.ToString(CultureInfo.InvariantCulture),
                "  INT_TYPE_NURBS_BREP_CHORD= FULL"
            };
        }
        // Grasshopper >> JSON >> web viewer
        public override Dictionary<string, object> getCaratPropertyJSON()
        {
            return new Dictionary<string, object>
            {
                { "ID" , propertyID },
                { "NAME" , "NURBS_BREP_CHORD" }, 
                { "MATERIAL" , this.materialID },
                { "AREA" , this.area },
                { "PRESTRESS" , this.prestress },
                { "INT_TYPE_NURBS_BREP_CHORD" , "FULL" }
            };
        }
        // useful functions
        public override bool isTheSame(Property comparison)
        {
            try
            {
                // The as-cast gives null for a null argument or any other Property subtype, and
                // the member access on the next line then throws, which the catch below turns into
                // a warning and a false result.
                PropertyEdgeCord comp = comparison as PropertyEdgeCord;
                // Doubles are compared exactly, so a prestress of 10 and one of 10.0000001 count
                // as different.
                if (comp.materialID == this.materialID &&
                    comp.area == this.area && comp.prestress == this.prestress)
                { return true; }
                else
                { return false; }
            }
            catch (Exception ex) 
            { 
                RhinoApp.WriteLine("WARNING: Not the same element type! Error from class PropertyEdgeCord"); 
            }
            return false;
        }
    }
}
