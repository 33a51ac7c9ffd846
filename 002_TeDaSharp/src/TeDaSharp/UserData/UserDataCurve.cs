using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TeDaSharp.UserData
{
    /// <summary>
    /// user data of a structural curve (beam, cable)
    /// </summary>
    [Guid("8D5F2C17-4A6B-4E93-B0C8-2F7E91D4A635")]
    public class UserDataCurve : Rhino.DocObjects.Custom.UserData
    {
        private ElementDataCurve _elementDataCurve;
        private List<double[]> _baseVecs;
        private int _lastTrimIndex;

        public ElementDataCurve myElementDataCurve { get => _elementDataCurve; set => _elementDataCurve = value; }
        /// <summary>
        /// cross-section base vectors along the curve: { t, x, y, z }
        /// </summary>
        public List<double[]> base_vecs { get => _baseVecs; set => _baseVecs = value; }
        /// <summary>
        /// last trim index given to a vertex on this curve (JSON input)
        /// </summary>
        public int last_trim_index { get => _lastTrimIndex; set => _lastTrimIndex = value; }

        public UserDataCurve()
        {
            this.myElementDataCurve = new ElementDataCurve();
            this.base_vecs = new List<double[]>();
        }

        protected override void OnDuplicate(Rhino.DocObjects.Custom.UserData source)
        {
            UserDataCurve src = source as UserDataCurve;
            if (src != null)
            {
                this.myElementDataCurve = src.myElementDataCurve;
                this.base_vecs = src.base_vecs;
                this.last_trim_index = src.last_trim_index;
            }
        }
    }
}
