/*
 * Holds an edge beam element's material, cross-section area, inertias about Y, Z and T, and a
 * torsion setting. It writes them as a NURBS_BREP_BEAM block of CARAT input text, or as a
 * dictionary for JSON output with the same values. isTheSame compares the stored values with
 * another property. It returns false, with a warning, when that property is not an edge beam.
 */
using Rhino;
using System;
using System.Collections.Generic;

namespace TeDaSharp.ElementProperties
{
    public class PropertyEdgeBeam : Property
    {
        double _prestress;
        int _materialID;
        double _area;
        double _Iy;
        double _Iz;
        double _It;
        /// <summary>
        /// Torsion setting, exposed as tor_type and written as TOR in both exports; Constructor 2
        /// fills it from its tor argument, 0 by default.
        /// </summary>
        int _torCoor;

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
        public double iy
        {
            get { return _Iy; }
            set { _Iy = value; }
        }
        public double iz
        {
            get { return _Iz; }
            set { _Iz = value; }
        }
        public double it
        {
            get { return _It; }
            set { _It = value; }
        }
        public int tor_type
        {
            get { return _torCoor; }
            set { _torCoor = value; }
        }
        #endregion

        // Constructor
        public PropertyEdgeBeam() : base() { }

        // Constructor 2
        public PropertyEdgeBeam(int propertyID, int materialID, double area = 1, double iy = 1, double iz = 1, double it = 1, int tor = 0)
            : base(propertyID, false)
        {
            // Area and the three inertias default to 1, and the base class always receives false
            // as its flag here.
            this.materialID = materialID;
            this.area = area;
            this.iy = iy;
            this.iz = iz;
            this.it = it;
            this.tor_type = tor;
        }
        // CARAT
        public override List<string> getCaratProperty(int _opt = 0)
        {
            // The CARAT block lists the integer TOR value after the section values, with FULL as
            // the integration type.
            return new List<string>
            {
                "!===================================================================",
                "EL-PROP " + propertyID + " : NURBS_BREP_BEAM",
                "  MAT= EL-MAT " + this.materialID,
                "  AREA = " + this.area,
                "  IY= " + this.iy,
                "  IZ= " + this.iz,
                "  IT= " + this.it,
                "  TOR = " + this.tor_type,
                "  INT_TYPE_NURBS_BREP_BEAM =  FULL ! USER !"
            };
        }
        // Grasshopper >> JSON >> web viewer
        public override Dictionary<string, object> getCaratPropertyJSON()
        {
            return new Dictionary<string, object>
            {
                { "ID" , propertyID },
                { "NAME" , "NURBS_BREP_BEAM" }, 
                { "MATERIAL" , this.materialID },
                { "AREA" , this.area },
                { "IY" , this.iy },
                { "IZ" , this.iz },
                { "IT" , this.it },
                { "TOR" , this.tor_type },
                { "INT_TYPE_NURBS_BREP_BEAM" , "FULL" }
            };
        }
        // useful functions
        public override bool isTheSame(Property comparison)
        {
            try
            {
                // A property of another type becomes null here, so the member access below throws;
                // the catch prints a warning and false is returned.
                PropertyEdgeBeam comp = comparison as PropertyEdgeBeam;
                // Material, area, the three inertias and the torsion setting must all match
                // exactly for true.
                if (comp.materialID == this.materialID && comp.area == this.area &&
                    comp.iy == this.iy && comp.iz == this.iz && comp.it == this.it && comp.tor_type == this.tor_type)
                {
                    return true;
                }
                else
                { return false; }
            }
            catch (Exception ex) 
            { 
                RhinoApp.WriteLine("WARNING: Not the same element type! Error from class PropertyEdgeBeam"); 
            }
            return false;
        }
    }
}
