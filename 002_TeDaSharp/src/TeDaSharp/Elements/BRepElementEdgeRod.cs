/*
 * Represents a rod-type trimming edge with a material ID and beam section values (area, Iy, Iz,
 * It, torsion type). The value constructor registers these values as a PropertyEdgeBeam with the
 * plug-in singleton and keeps the returned ID in the inherited propertyID. The text output method
 * then writes that ID into its line. Design load support output is empty for this edge type.
 */
using System;

using TeDaSharp.ElementProperties;

namespace TeDaSharp.Elements
{
    public class BRepElementEdgeRod: BRepElementEdge
    {
        #region attribute
        private int matID;
        private double area;
        private double Iy_;
        private double Iz_;
        private double It_;

        private int tortype;

        private int index;
        #endregion

        #region properties
        private int MatID
        {
            get { return matID; }
            set { matID = value; }
        }
        public double Area
        {
            get { return area; }
            set { area = value; }
        }
        public double Iy
        {
            get { return Iy_; }
            set { Iy_ = value; }
        }
        public double Iz
        {
            get { return Iz_; }
            set { Iz_ = value; }
        }
        public double It
        {
            get { return It_; }
            set { It_ = value; }
        }
        public int TorType
        {
            get { return tortype; }
            set { tortype = value; }
        }
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        #endregion

        #region constructors
        /// <summary>
        /// Registers no property, so propertyID keeps whatever the base class gives it.
        /// </summary>
        public BRepElementEdgeRod(){}
        /// <summary>
        /// The defaults give unit section values and torsion type 0, so new BRepElementEdgeRod(3)
        /// registers material 3 with area, Iy, Iz and It all 1.0. The properties are assigned
        /// before AddProperty, so the registered beam property gets these final values.
        /// </summary>
        public BRepElementEdgeRod(int MaterialID, double area=1.0, double iy=1.0, double iz=1.0, double it=1.0, int tor=0)
        {
            this.MatID = MaterialID;
            this.Area = area;
            this.Iy = iy;
            this.Iz = iz;
            this.It = it;
            this.TorType = tor;

            propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyEdgeBeam(0,this.MatID,this.Area,this.Iy,this.Iz,this.It, this.TorType));
        }
        #endregion

        public override string getDesignLoadSupportParameters(int elementIndex, int surfaceIndex, int counter, bool has_ref)
        {
            return "";
        }

        /// <summary>
        /// The output order differs from the argument order: edgeIndex follows PATCH_PAR and
        /// surfaceIndex comes last. With propertyID 4, arguments (5, 1, 7, 2) give "DE-BREP-EL 5 1
        /// 4 PATCH_PAR 2 OF DE-EL 7", with wider spacing.
        /// </summary>
        public string getCaratBRepElementNURBSCord(int elementIndex, int partIndex, int surfaceIndex, int edgeIndex)
        {
            return "  DE-BREP-EL   "+elementIndex+"   " + partIndex + "   "+propertyID+"    PATCH_PAR  "+edgeIndex+"  OF   DE-EL  "+surfaceIndex;            
        }

    }
}
