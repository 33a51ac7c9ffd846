// Stand-in for RhinoCommon's Rhino.Display (DisplayPipeline, DisplayMaterial, RhinoViewport, Text3d, ColorCMYK).
// DisplayPipeline draws nothing: every Draw* call is recorded in the public list DisplayPipeline.Calls as a
// DrawCall { Method = the Draw* method name, Geometry = the geometry passed (Line, Curve, Brep, Mesh, Text3d,
// IEnumerable of lines/points...), Color = the colour passed (Color.Empty for DrawBrepShaded/DrawMeshFalseColors) },
// so the host's side (tests) can read what a component would have drawn.
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;

namespace Rhino.Display
{
    public struct ColorCMYK
    {
        readonly double c, m, y, k;
        public ColorCMYK(double cyan, double magenta, double yellow, double key) { c = cyan; m = magenta; y = yellow; k = key; }

        public static implicit operator Color(ColorCMYK color)
        {
            Func<double, int> ch = x => Math.Max(0, Math.Min(255, (int)Math.Round(255 * (1 - x) * (1 - color.k))));
            return Color.FromArgb(ch(color.c), ch(color.m), ch(color.y));
        }
    }

    public class DisplayMaterial
    {
        public DisplayMaterial() { }
        public DisplayMaterial(DisplayMaterial other) { Transparency = other.Transparency; BackTransparency = other.BackTransparency; }
        public double Transparency { get; set; }
        public double BackTransparency { get; set; }
    }

    public class Text3d : IDisposable
    {
        public Text3d(string text, Plane plane, double height) { Text = text; TextPlane = plane; Height = height; }
        public string Text { get; set; }
        public Plane TextPlane { get; set; }
        public double Height { get; set; }
        public void Dispose() { }
    }

    public class RhinoViewport
    {
        /// <summary>
        /// Fixed answers: the far plane is always World XY, and GetWorldToScreenScale below always
        /// gives 1 pixel per unit, whereas RhinoCommon derives both from the viewport's camera and
        /// frustum.
        /// </summary>
        public bool GetFrustumFarPlane(out Plane plane) { plane = Plane.WorldXY; return true; }
        public bool GetWorldToScreenScale(Point3d pointInFrame, out double pixelsPerUnit) { pixelsPerUnit = 1.0; return true; }
    }

    public class DrawCall
    {
        public string Method;
        public object Geometry;
        public Color Color;
    }

    public class DisplayPipeline
    {
        public readonly List<DrawCall> Calls = new List<DrawCall>();

        void Record(string method, object geometry, Color color) { Calls.Add(new DrawCall { Method = method, Geometry = geometry, Color = color }); }

        public void Draw3dText(Text3d text, Color color) { Record("Draw3dText", text, color); }
        public void DrawArrow(Line line, Color color, double screenSize, double relativeSize) { Record("DrawArrow", line, color); }
        public void DrawBox(Box box, Color color) { Record("DrawBox", box, color); }
        public void DrawBrepShaded(Brep brep, DisplayMaterial material) { Record("DrawBrepShaded", brep, Color.Empty); }
        public void DrawBrepWires(Brep brep, Color color) { Record("DrawBrepWires", brep, color); }
        public void DrawCircle(Circle circle, Color color, int thickness) { Record("DrawCircle", circle, color); }
        public void DrawCone(Cone cone, Color color) { Record("DrawCone", cone, color); }
        public void DrawCurve(Curve curve, Color color) { Record("DrawCurve", curve, color); }
        public void DrawCurve(Curve curve, Color color, int thickness) { Record("DrawCurve", curve, color); }
        public void DrawLine(Line line, Color color) { Record("DrawLine", line, color); }
        public void DrawLine(Line line, Color color, int thickness) { Record("DrawLine", line, color); }
        public void DrawLines(IEnumerable<Line> lines, Color color) { Record("DrawLines", lines, color); }
        public void DrawMeshFalseColors(Mesh mesh) { Record("DrawMeshFalseColors", mesh, Color.Empty); }
        public void DrawPolyline(IEnumerable<Point3d> polyline, Color color, int thickness) { Record("DrawPolyline", polyline, color); }
        public void DrawSphere(Sphere sphere, Color color) { Record("DrawSphere", sphere, color); }
        public void DrawSurface(Surface surface, Color wireColor, int wireDensity) { Record("DrawSurface", surface, wireColor); }
    }
}
