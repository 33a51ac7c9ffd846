/*
 * Attaches an ElementDataSurface to a Rhino object as user data. A new instance creates its own
 * element data, and OnDuplicate gives the copy the source's element data.
 */
using System.Runtime.InteropServices;

namespace TeDaSharp.UserData
{
    /// <summary>
    /// user data of a structural surface (the underlying surface of a brep face)
    /// </summary>
    [Guid("3B0E6A52-8C1D-4F7A-9E25-6D41C8A7B913")]
    public class UserDataSurface : Rhino.DocObjects.Custom.UserData
    {
        private ElementDataSurface _elementDataSurface;
        public ElementDataSurface myElementDataSurface { get => _elementDataSurface; set => _elementDataSurface = value; }

        public UserDataSurface()
        {
            this.myElementDataSurface = new ElementDataSurface();
        }

        protected override void OnDuplicate(Rhino.DocObjects.Custom.UserData source)
        {
            UserDataSurface src = source as UserDataSurface;
            // A source of another type is skipped, so this instance keeps the element data its
            // constructor made.
            if (src != null)
                this.myElementDataSurface = src.myElementDataSurface;
        }
    }
}
