/*
 * Supplies the bitmaps used by the components through static read-only properties. Each property
 * is expression-bodied, so every read constructs a new 24x24 Bitmap rather than returning a cached
 * one.
 */
using System.Drawing;

// Placeholders for the missing art: the icons of the components are absent,
// every icon is a blank 24x24 bitmap.

namespace Quarelin.Properties
{
    /// <summary>
    /// Two reads of the same property return two distinct Bitmap objects. Code that keeps one owns
    /// a disposable GDI+ object and is responsible for it.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// new Bitmap(width, height) uses a 32-bit ARGB pixel format with all pixels zero, so the
        /// image is fully transparent.
        /// </summary>
        internal static Bitmap code_red => new Bitmap(24, 24);
        internal static Bitmap Info => new Bitmap(24, 24);
        internal static Bitmap LoadCaseCheck => new Bitmap(24, 24);
        internal static Bitmap MaterialDefaults2 => new Bitmap(24, 24);
        internal static Bitmap ReferenceGeometry => new Bitmap(24, 24);
        internal static Bitmap uc => new Bitmap(24, 24);
        internal static Bitmap ud => new Bitmap(24, 24);
        internal static Bitmap ue => new Bitmap(24, 24);
        internal static Bitmap uf => new Bitmap(24, 24);
        internal static Bitmap uh => new Bitmap(24, 24);
        internal static Bitmap ui => new Bitmap(24, 24);
        internal static Bitmap um => new Bitmap(24, 24);
        internal static Bitmap un => new Bitmap(24, 24);
        internal static Bitmap uo => new Bitmap(24, 24);
        internal static Bitmap up => new Bitmap(24, 24);
        internal static Bitmap uq => new Bitmap(24, 24);
        internal static Bitmap ur => new Bitmap(24, 24);
        internal static Bitmap us => new Bitmap(24, 24);
        internal static Bitmap uv => new Bitmap(24, 24);
        internal static Bitmap uw => new Bitmap(24, 24);
        internal static Bitmap ux => new Bitmap(24, 24);
        internal static Bitmap uy => new Bitmap(24, 24);
        internal static Bitmap uz => new Bitmap(24, 24);
        internal static Bitmap vf => new Bitmap(24, 24);
        internal static Bitmap vg => new Bitmap(24, 24);
        internal static Bitmap vl => new Bitmap(24, 24);
        internal static Bitmap vn => new Bitmap(24, 24);
        internal static Bitmap vo => new Bitmap(24, 24);
        internal static Bitmap vs => new Bitmap(24, 24);
        internal static Bitmap vv => new Bitmap(24, 24);
        internal static Bitmap vy => new Bitmap(24, 24);
        internal static Bitmap wa => new Bitmap(24, 24);
        internal static Bitmap we => new Bitmap(24, 24);
        internal static Bitmap wi => new Bitmap(24, 24);
        internal static Bitmap wj => new Bitmap(24, 24);
        internal static Bitmap wk => new Bitmap(24, 24);
        internal static Bitmap wl => new Bitmap(24, 24);
        internal static Bitmap wm => new Bitmap(24, 24);
        internal static Bitmap wn => new Bitmap(24, 24);
        internal static Bitmap wp => new Bitmap(24, 24);
        internal static Bitmap wq => new Bitmap(24, 24);
        internal static Bitmap wt => new Bitmap(24, 24);
        internal static Bitmap wu => new Bitmap(24, 24);
        internal static Bitmap wv => new Bitmap(24, 24);
    }
}
