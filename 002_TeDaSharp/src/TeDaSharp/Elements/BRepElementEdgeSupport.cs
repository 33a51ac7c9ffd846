/*
 * Represents a support on a surface edge. Three flags fix displacement components, rotation
 * requests a clamped condition, and directions holds optional direction vectors. The value
 * constructor registers a PropertyEdgeSupport from the same flags and stores the id in propertyID.
 * The copy constructor reuses that id and shares the directions list and the domain arrays.
 * Displacement and clamping are written as separate DE-SUP records, so a caller that wants both
 * calls getDesignLoadSupportParameters and getDesignClampedSupportParameters.
 */
using System.Collections.Generic;

using TeDaSharp.ElementProperties;

namespace TeDaSharp.Elements
{
    public class BRepElementEdgeSupport: BRepElementEdge
    {
        #region attributes
        private bool dispX_;
        private bool dispY_;
        private bool dispZ_;
        private bool rotation_;

        /// <summary>
        /// Each inner list is one direction. Only lists with at least three entries are written,
        /// and only their first three values are used.
        /// </summary>
        private List<List<double>> directions_;
        #endregion

        #region properites
        public bool dispX
        {
            get { return dispX_; }
            set { dispX_ = value; }
        }

        public bool dispY
        {
            get { return dispY_; }
            set { dispY_ = value; }
        }

        public bool dispZ
        {
            get { return dispZ_; }
            set { dispZ_ = value; }
        }

        public bool rotation
        {
            get { return rotation_; }
            set { rotation_ = value; }
        }

        public List<List<double>> directions
        {
            get { return directions_; }
            set { directions_ = value; }
        }
        
        #endregion

        #region constructors
        public BRepElementEdgeSupport(){}
        public BRepElementEdgeSupport(bool dispX = true, bool dispY = true, bool dispZ = true, bool rotation = false, List<List<double>> directs = null)
        {
            this.dispX = dispX;
            this.dispY = dispY;
            this.dispZ = dispZ;
            this.rotation = rotation;
            // A null argument becomes an empty list, so the writer's loop never meets a null list
            // from this constructor.
            if (directs == null)
            {
                this.directions = new List<List<double>>();
            }
            else
            {
                this.directions = directs;
            }

            this.propertyID = TeDaSharpPlugIn.Instance.AddProperty(new PropertyEdgeSupport(0, dispX, dispY, dispZ, rotation, false));
        }

        /// <summary>
        /// Shares directions, DomainU and DomainV by reference rather than copying their contents,
        /// and registers no new property.
        /// </summary>
        public BRepElementEdgeSupport(BRepElementEdgeSupport edgesupport)
        {
            propertyID = edgesupport.propertyID;
            dispX = edgesupport.dispX;
            dispY = edgesupport.dispY;
            dispZ = edgesupport.dispZ;
            rotation = edgesupport.rotation;
            directions = edgesupport.directions;

            DomainU = edgesupport.DomainU;
            DomainV = edgesupport.DomainV;
        }
        #endregion


        /// <summary>
        /// Returns empty when no component is fixed, so no DE-SUP line is made. With has_ref the
        /// NONZERO names are written, otherwise the plain DISP names, each followed by a comma. The
        /// final Substring drops the last character. With only dispX and no directions that is the
        /// comma, giving "... DISP_X"; with one direction (1, 0, 0) it is the space after
        /// "DIRECTION_1 = 1,0,0".
        /// </summary>
        public override string getDesignLoadSupportParameters(int elementIndex, int surfaceIndex, int counter, bool has_ref)
        {
            if (dispX == false && dispY == false && dispZ == false)
            {
                return "";
            }

            string dispstring = "DE-SUP   " + counter + "   " + surfaceIndex + "   DE-BREP  " + elementIndex + "    ";

            if (has_ref == true)
            {
                if (dispX == true) dispstring += " DISP_X_NONZERO,";
                if (dispY == true) dispstring += " DISP_Y_NONZERO,";
                if (dispZ == true) dispstring += " DISP_Z_NONZERO,";
            }
            else
            {
                if (dispX == true) dispstring += " DISP_X,";
                if (dispY == true) dispstring += " DISP_Y,";
                if (dispZ == true) dispstring += " DISP_Z,";
            }

            if (directions != null && directions.Count != 0)
            {
                int count = 1;
                foreach (List<double> direction in directions)
                {
                    // Shorter lists are skipped without using up a number, so the numbering stays
                    // consecutive over the written directions. The invariant culture always prints
                    // decimals with a point.
                    if (direction.Count > 2)
                    {
                        dispstring += "   DIRECTION_" + count + " = " + direction[0].ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + direction[1].ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + direction[2].ToString(System.Globalization.CultureInfo.InvariantCulture);
                        count++;
                    }
                    // Once any direction has been written, this adds a space after each remaining
                    // list. The last of these spaces is the character that the final Substring
                    // removes.
                    if (count > 1) dispstring += " ";
                }
            }
            return dispstring.Substring(0, dispstring.Length - 1);
        }

        /// <summary>
        /// Lists the fixed components by their plain names only. NONZERO names, directions and
        /// rotation are left out.
        /// </summary>
        public override Dictionary<string, object> getDesignLoadSupportParametersJSON(int elementIndex, int surfaceIndex, int counter)
        {
            List<string> dofs = new List<string>();
            if (dispX) dofs.Add("DISP_X");
            if (dispY) dofs.Add("DISP_Y");
            if (dispZ) dofs.Add("DISP_Z");

            return new Dictionary<string, object>
            {
                { "ID", counter },
                { "DE-EL", surfaceIndex },
                { "DE-BREP", elementIndex },
                { "DOFS", dofs },
            };
        }


        /// <summary>
        /// Produces a CLAMPED record only when rotation is set; otherwise it returns an empty
        /// string.
        /// </summary>
        public string getDesignClampedSupportParameters(int elementIndex, int surfaceIndex, int counter)
        {
            string disp_string = "";
            if (rotation == true)
            {
                disp_string = "DE-SUP   " + counter + "   " + surfaceIndex + "   DE-BREP  " + elementIndex + "    ";
                disp_string += " CLAMPED";
            }
            return disp_string;
        }

        /// <summary>
        /// An empty dictionary, not null, stands for no clamping.
        /// </summary>
        public Dictionary<string, object> getDesignClampedSupportParametersJSON(int elementIndex, int surfaceIndex, int counter)
        {
            if (rotation == false)
            {
                return new Dictionary<string, object>();
            }
            else
            {
                var dofs = new List<string> { "CLAMPED" };
                return new Dictionary<string, object>
                {
                    { "ID", counter },
                    { "DE-EL", surfaceIndex },
                    { "DE-BREP", elementIndex },
                    { "DOFS", dofs },
                };
            }
        }


        /// <summary>
        /// Builds a node-type entry for brep elementIndex with an empty name and no variables. The
        /// part Support_ plus propertyID is shared by every support holding that property id.
        /// </summary>
        public Dictionary<string, object> getKratosProperty(int elementIndex)
        {
            var variables = new System.Collections.ArrayList();
            var parameters = new Dictionary<string, object> {
                { "type", "node" },
                { "name", "" },
                { "properties_id", 1 },
                { "shape_function_derivatives_order", 2 },
                { "variables", variables },
            };
            var brep_ids = new int[] {
                elementIndex
            };
            return new Dictionary<string, object> {
                { "brep_ids", brep_ids },
                { "geometry_type", "Brep" },
                { "iga_model_part", "Support_" + propertyID },
                { "parameters", parameters },
            };
        }
    }
}
