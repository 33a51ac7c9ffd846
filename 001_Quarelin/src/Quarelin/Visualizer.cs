namespace Quarelin
{
    using System;
    using System.Drawing;

    using Grasshopper.Kernel;
    using Rhino.Display;
    using Rhino.Geometry;
    using Rhino.Render;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Draws the preview geometry of the structural model.
    /// </summary>
    public class VisualizerGH
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VisualizerGH"/> class.
        /// </summary>
        public VisualizerGH()
        {
            // Every size factor starts at 1.0, which gives the base sizes written in the draw
            // methods.
            this.scale_fac_crosssec = 1.0;
            this.scale_fac_supp = 1.0;
            this.scale_fac_coup = 1.0;
            this.scale_fac_cct = 1.0;
            this.scale_fac_sld = 1.0;
            this.scale_fac_load = 1.0;
            this.scale_fac_ref = 1.0;

            // Colors are set on every construction, so a new instance never starts with empty
            // Color values.
            this.set_Visualizer_Default_Colors();
        }

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="scale_fac_crosssec">The scale_fac_crosssec.</param>
        /// <param name="scale_fac_supp">The scale_fac_supp.</param>
        /// <param name="scale_fac_load">The scale_fac_load.</param>
        /// <param name="scale_fac_coup">The scale_fac_coup.</param>
        /// <param name="scale_fac_cct">The scale_fac_cct.</param>
        /// <param name="scale_fac_ref">The scale_fac_ref.</param>
        public VisualizerGH(
            double scale_fac_crosssec,
            double scale_fac_supp,
            double scale_fac_load,
            double scale_fac_coup,
            double scale_fac_cct,
            double scale_fac_ref)
        {
            this.scale_fac_crosssec = scale_fac_crosssec;
            this.scale_fac_supp = scale_fac_supp;
            this.scale_fac_coup = scale_fac_coup;
            this.scale_fac_cct = scale_fac_cct;
            this.scale_fac_sld = scale_fac_cct;
            this.scale_fac_load = scale_fac_load;
            this.scale_fac_ref = scale_fac_ref;

            this.set_Visualizer_Default_Colors();
        }

        /// <summary>
        /// Sets the default colors.
        /// </summary>
        public void set_Visualizer_Default_Colors()
        {
            // These values replace any colors assigned earlier, so calling this again resets all
            // customised colors.
            this.beamColor = Color.LightGray;
            this.cableColor = Color.White;
            this.supportColor = Color.FromArgb(232, 65, 119);
            this.loadColor = Color.FromArgb(232, 65, 119);
            this.connectColor = Color.White;
            this.slidingColor = Color.FromArgb(135, 16, 55);
            this.SupportForceColor = Color.Black;
            this.RefinedPatchColor = Color.DarkRed;
            this.DisplacementColor = Color.PaleVioletRed;
        }

        /// <summary>
        /// The update_Visualizer_Scale_from_input_parameter.
        /// </summary>
        /// <param name="scale_fac_crosssec">The scale_fac_crosssec.</param>
        /// <param name="scale_fac_supp">The scale_fac_supp.</param>
        /// <param name="scale_fac_load">The scale_fac_load.</param>
        /// <param name="scale_fac_coup">The scale_fac_coup.</param>
        /// <param name="scale_fac_cct">The scale_fac_cct.</param>
        /// <param name="scale_fac_ref">The scale_fac_ref.</param>
        public void set_VisualizerGH_scales(
            double scale_fac_crosssec,
            double scale_fac_supp,
            double scale_fac_load,
            double scale_fac_coup,
            double scale_fac_cct,
            double scale_fac_ref)
        {
            // Only the sizes change here; any colors set earlier are kept.
            this.scale_fac_crosssec = scale_fac_crosssec;
            this.scale_fac_supp = scale_fac_supp;
            this.scale_fac_coup = scale_fac_coup;
            this.scale_fac_cct = scale_fac_cct;
            this.scale_fac_sld = scale_fac_cct;
            this.scale_fac_load = scale_fac_load;
            this.scale_fac_ref = scale_fac_ref;
        }

        /// <summary>
        /// The drawPointSupport.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="supportPoint">The supportPoint.</param>
        /// <param name="dispX">The dispX.</param>
        /// <param name="dispY">The dispY.</param>
        /// <param name="dispZ">The dispZ.</param>
        /// <param name="rot">The rot.</param>
        public void drawPointSupport(IGH_PreviewArgs args, Point3d supportPoint, bool dispX, bool dispY, bool dispZ, bool rot)
        {
            // At scale 1 the cones are 0.5 long with a 0.25 base radius. Both values scale
            // linearly with scale_fac_supp.
            double length = 0.5 * this.scale_fac_supp;
            double radius = 0.25 * this.scale_fac_supp;

            if (dispX)
            {
                // Rhino places the cone apex at the plane origin with the base along the plane
                // normal. The apex therefore touches the support point, and the body sits on the
                // negative side of the restrained axis.
                Plane newPXPlane = new Plane(supportPoint, new Vector3d(-1, 0, 0));
                args.Display.DrawCone(new Cone(newPXPlane, length, radius), this.supportColor);
            }

            if (dispY)
            {
                Plane newPYPlane = new Plane(supportPoint, new Vector3d(0, -1, 0));
                args.Display.DrawCone(new Cone(newPYPlane, length, radius), this.supportColor);
            }

            if (dispZ)
            {
                Plane newPZPlane = new Plane(supportPoint, new Vector3d(0, 0, -1));
                args.Display.DrawCone(new Cone(newPZPlane, length, radius), this.supportColor);
            }

            if (rot)
            {
                Plane newPRPlane = new Plane(supportPoint, new Vector3d(0, 0, -1));
                // The rotation marker is a cube with edge 2 × radius, centred on the point, which
                // is 0.5 at scale 1.
                Interval rXintv = new Interval(-radius, radius);
                Interval rYintv = new Interval(-radius, radius);
                Interval rZintv = new Interval(-radius, radius);
                args.Display.DrawBox(new Box(newPRPlane, rXintv, rYintv, rZintv), this.supportColor);
            }
        }

        /// <summary>
        /// The drawPointSupport_across_Directions.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="supportPoint">The supportPoint.</param>
        /// <param name="directions">The directions.</param>
        public void drawPointSupportwDirections(IGH_PreviewArgs args, Point3d supportPoint, List<Vector3d> directions)
        {
            double length = 0.5 * this.scale_fac_supp;
            double radius = 0.25 * this.scale_fac_supp;

            foreach (Vector3d dir in directions)
            {
                // Each direction gives one cone with its apex at the point and its base along that
                // direction. An empty list draws nothing.
                Plane newPXPlane = new Plane(supportPoint, dir);
                args.Display.DrawCone(new Cone(newPXPlane, length, radius), this.supportColor);
            }
        }

        /// <summary>
        /// The drawCurveSupport.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="Crv">The Crv.</param>
        /// <param name="dispX">The dispX.</param>
        /// <param name="dispY">The dispY.</param>
        /// <param name="dispZ">The dispZ.</param>
        /// <param name="rot">The rot.</param>
        /// <param name="directions">The directions.</param>
        public void drawCurveSupport(IGH_PreviewArgs args, Curve Crv, bool dispX, bool dispY, bool dispZ, bool rot, List<Vector3d> directions)
        {
            // Divide the curve into evenly distributed points
            int div_count = Convert.ToInt32(Crv.GetLength() * 1.5);
            if (div_count == 0)
            {
                div_count = 5;
            }

            Point3d[] Points;
            // With ends included, an open curve yields div_count + 1 points and a closed curve
            // yields div_count points.
            Crv.DivideByCount(div_count, true, out Points);

            // The first else binds to the inner if. Null or empty directions fall back to the axis
            // flags, and only a non-empty list draws the cones along the given directions.
            if (directions != null)
                if (directions.Count != 0)
                    foreach (Point3d pt in Points.ToList())
                    {
                        drawPointSupportwDirections(args, pt, directions);
                    }
                else
                    foreach (Point3d pt in Points.ToList())
                    {
                        this.drawPointSupport(args, pt, dispX, dispY, dispZ, rot);
                    }
            else
                foreach (Point3d pt in Points.ToList())
                {
                    this.drawPointSupport(args, pt, dispX, dispY, dispZ, rot);
                }
        }

        /// <summary>
        /// The drawPointLoad.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="Point">The Point.</param>
        /// <param name="loadX">The loadX.</param>
        /// <param name="loadY">The loadY.</param>
        /// <param name="loadZ">The loadZ.</param>
        /// <param name="size">The size.</param>
        public void drawPointLoad(
            IGH_PreviewArgs args,
            Point3d Point,
            double loadX,
            double loadY,
            double loadZ,
            double size)
        {
            Vector3d dirVc = new Vector3d(loadX * this.scale_fac_load, loadY * this.scale_fac_load, loadZ * this.scale_fac_load);

            // The line starts one vector length before the point and ends at it, so the arrow tip
            // touches the loaded point. For example, a load of (0,0,-10) with scale_fac_load 0.1
            // gives dirVc (0,0,-1), drawn from Point+(0,0,1) down to Point.
            Line line = new Line(Point - dirVc, dirVc);
            args.Display.DrawArrow(line, this.loadColor, size, 0);
        }

        /// <summary>
        /// The drawCurveLoad.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="Crv">The Crv.</param>
        /// <param name="loadX">The loadX.</param>
        /// <param name="loadY">The loadY.</param>
        /// <param name="loadZ">The loadZ.</param>
        /// <param name="size">The size.</param>
        public void drawCurveLoad(
            IGH_PreviewArgs args,
            Curve Crv,
            double loadX,
            double loadY,
            double loadZ,
            double size)
        {

            // Divide the curve into evenly distributed points

            int div_count = Convert.ToInt32(Crv.GetLength() * 1.5);
            if (div_count == 0)
            {
                div_count = 5;
            }

            Point3d[] Points;
            Crv.DivideByCount(div_count, true, out Points);

            foreach (Point3d pt in Points.ToList())
            {
                this.drawPointLoad(args, pt, loadX, loadY, loadZ, size);
            }
        }

        /// <summary>
        /// The drawSurfaceLoad.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="Brep">The Brep.</param>
        /// <param name="loadX">The loadX.</param>
        /// <param name="loadY">The loadY.</param>
        /// <param name="loadZ">The loadZ.</param>
        /// <param name="size">The size.</param>
        public void drawSurfaceLoad(
            IGH_PreviewArgs args,
            Brep Brep,
            double loadX,
            double loadY,
            double loadZ,
            double size)
        {
            // Loads are drawn at the sampled face points with the same vector everywhere, whatever
            // the surface slope.
            List<Point3d> dirVc = SurfaceDivide(Brep);

            foreach (Point3d pt in dirVc)
            {
                this.drawPointLoad(args, pt, loadX, loadY, loadZ, size);
            }
        }

        /// <summary>
        /// The drawSurfacePressureLoad.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="Brep">The Brep.</param>
        /// <param name="value">The value.</param>
        /// <param name="size">The size.</param>
        public void drawSurfacePressureLoad(
            IGH_PreviewArgs args,
            Brep Brep,
            double value,
            double size)
        {
            List<Tuple<Point3d, Vector3d>> dirVc_tuple = SurfaceDividePressure(Brep);

            // Each arrow runs along the face normal times value, so a negative value reverses
            // every arrow. drawPointLoad then applies scale_fac_load on top.
            foreach (Tuple<Point3d, Vector3d> tup in dirVc_tuple)
            {
                this.drawPointLoad(args, tup.Item1, tup.Item2.X * value, tup.Item2.Y * value, tup.Item2.Z * value, size);
            }
        }

        /// <summary>
        /// The drawSurfaceSnowLoad.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="Brep">The Brep.</param>
        /// <param name="loadX">The loadX.</param>
        /// <param name="loadY">The loadY.</param>
        /// <param name="loadZ">The loadZ.</param>
        /// <param name="size">The size.</param>
        public void drawSurfaceSnowLoad(
            IGH_PreviewArgs args,
            Brep Brep,
            double loadX,
            double loadY,
            double loadZ,
            double size)
        {
            Vector3d ld_dir = new Vector3d(loadX, loadY, loadZ);
            List<Tuple<Point3d, Vector3d>> dirVc_tuple = SurfaceDivideSnow(Brep, ld_dir);

            foreach (Tuple<Point3d, Vector3d> tup in dirVc_tuple)
            {
                // The vectors are already reduced by the surface slope, and drawPointLoad applies
                // scale_fac_load to them afterwards.
                this.drawPointLoad(
                    args,
                    tup.Item1,
                    tup.Item2.X,
                    tup.Item2.Y,
                    tup.Item2.Z,
                    size);
            }
        }

        /// <summary>
        /// The drawPointCoupling.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="Pt">The Pt.</param>
        /// <param name="Type">The Type.</param>
        public void drawPointCoupling(IGH_PreviewArgs args, Point3d Pt, int Type)
        {
            // Type 1 draws a cube with edge 0.2 × scale_fac_coup centred on the point. Any other
            // value draws a sphere of radius 0.1 × scale_fac_coup.
            if (Type == 1)
            {
                args.Display.DrawBox(new Box(new BoundingBox(
                    Pt.X - 0.1 * this.scale_fac_coup, Pt.Y - 0.1 * this.scale_fac_coup, Pt.Z - 0.1 * this.scale_fac_coup,
                    Pt.X + 0.1 * this.scale_fac_coup, Pt.Y + 0.1 * this.scale_fac_coup, Pt.Z + 0.1 * this.scale_fac_coup)), this.connectColor);
            }
            else
            {
                args.Display.DrawSphere(new Sphere(Pt, 0.1 * this.scale_fac_coup), this.connectColor);
            }
        }

        /// <summary>
        /// The drawCurveCoupling.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="Crv">The Crv.</param>
        /// <param name="Type">The Type.</param>
        public void drawCurveCoupling(IGH_PreviewArgs args, Curve Crv, int Type)
        {
            // Divide the curve into evenly distributed points

            int div_count = Convert.ToInt32(Crv.GetLength() * 1.5);
            if (div_count == 0)
            {
                div_count = 5;
            }

            Point3d[] Points;
            Crv.DivideByCount(div_count, true, out Points);

            // Only this exact value draws boxes along the curve. Every other value draws spheres,
            // which is a different test from the one in drawPointCoupling.
            if (Type == 9999999)
            {
                foreach (Point3d pt in Points)
                {
                    args.Display.DrawBox(new Box(new BoundingBox(
                        pt.X - 0.1 * this.scale_fac_coup, pt.Y - 0.1 * this.scale_fac_coup, pt.Z - 0.1 * this.scale_fac_coup,
                        pt.X + 0.1 * this.scale_fac_coup, pt.Y + 0.1 * this.scale_fac_coup, pt.Z + 0.1 * this.scale_fac_coup)), this.connectColor);
                }
            }
            else
            {
                foreach (Point3d pt in Points)
                {
                    args.Display.DrawSphere(new Sphere(pt, 0.1 * this.scale_fac_coup), this.connectColor);
                }
            }
        }

        /// <summary>
        /// The drawPointConnect.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="pt1">The pt1.</param>
        /// <param name="pt2">The pt2.</param>
        public void drawPointConnect(IGH_PreviewArgs args, Point3d pt1, Point3d pt2)
        {
            double scale_fac = 1.3;
            // At scale_fac_cct 1 this gives 0.325, the same radius as the sliding and axis
            // markers.
            double radius = 0.25 * scale_fac * this.scale_fac_cct;

            args.Display.DrawSphere(new Sphere(pt1, radius), this.connectColor);
            args.Display.DrawSphere(new Sphere(pt2, radius), this.connectColor);
            args.Display.DrawLine(new Line(pt1, pt2), this.connectColor);
        }

        /// <summary>
        /// The drawPointSliding.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="pt1">The pt1.</param>
        /// <param name="crv1">The crv1.</param>
        /// <param name="crv2">The crv2.</param>
        public void drawPointSliding(IGH_PreviewArgs args, Point3d pt1, Curve crv1, Curve crv2)
        {
            double scale_fac = 1.3;
            // The sphere is sized like the connection spheres but drawn in the sliding color.
            double sphereRadius = 0.25 * scale_fac * this.scale_fac_cct;

            args.Display.DrawSphere(new Sphere(pt1, sphereRadius), this.slidingColor);
        }

        /// <summary>
        /// The drawPointCouplingAxis.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="pt1">The pt1.</param>
        /// <param name="axis">The axis.</param>
        public void drawPointCouplingAxis(IGH_PreviewArgs args, Point3d pt1, Vector3d axis)
        {
            double scale_fac = 1.3;
            double sphereRadius = 0.25 * scale_fac * this.scale_fac_cct;

            args.Display.DrawSphere(new Sphere(pt1, sphereRadius), this.slidingColor);
            // Vector3d is a struct, so unitizing changes only this copy and never the caller's
            // axis. A zero axis cannot be unitized, and then both line ends coincide with pt1.
            axis.Unitize();
            // Each line end lies 1.5 sphere radii from the centre. At scale 1 the radius is 0.25 ×
            // 1.3 = 0.325, so each end is 0.4875 away and the line is 0.975 long.
            Point3d pt_plus = new Point3d(pt1.X + axis.X * 1.5 * sphereRadius, pt1.Y + axis.Y * 1.5 * sphereRadius, pt1.Z + axis.Z * 1.5 * sphereRadius);
            Point3d pt_minus = new Point3d(pt1.X - axis.X * 1.5 * sphereRadius, pt1.Y - axis.Y * 1.5 * sphereRadius, pt1.Z - axis.Z * 1.5 * sphereRadius);
            args.Display.DrawLine(new Line(pt_minus, pt_plus), this.slidingColor, 3);
        }

        /// <summary>
        /// The drawBeamSection.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="interpolation_pts_ul">The interpolation_pts_ul.</param>
        /// <param name="interpolation_pts_ur">The interpolation_pts_ur.</param>
        /// <param name="interpolation_pts_dl">The interpolation_pts_dl.</param>
        /// <param name="interpolation_pts_dr">The interpolation_pts_dr.</param>
        public void drawBeamSection(IGH_PreviewArgs args,
            List<Point3d> interpolation_pts_ul,
            List<Point3d> interpolation_pts_ur,
            List<Point3d> interpolation_pts_dl,
            List<Point3d> interpolation_pts_dr)
        {
            Curve crv_ul = Curve.CreateInterpolatedCurve(interpolation_pts_ul, 3);
            Curve crv_ur = Curve.CreateInterpolatedCurve(interpolation_pts_ur, 3);
            Curve crv_dl = Curve.CreateInterpolatedCurve(interpolation_pts_dl, 3);
            Curve crv_dr = Curve.CreateInterpolatedCurve(interpolation_pts_dr, 3);

            args.Display.DrawCurve(crv_ul, this.beamColor, 3);
            args.Display.DrawCurve(crv_ur, this.beamColor, 3);
            args.Display.DrawCurve(crv_dl, this.beamColor, 3);
            args.Display.DrawCurve(crv_dr, this.beamColor, 3);

            // connect upper_pts with lower_pts
            for (int i = 0; i < interpolation_pts_ul.Count; i++)
            {
                // The order ul, ur, dr, dl, ul walks around the rectangle and returns to the
                // start. Swapping dr and dl would draw crossing diagonals instead of the section
                // outline.
                List<Point3d> points = new List<Point3d> { interpolation_pts_ul[i], interpolation_pts_ur[i], interpolation_pts_dr[i], interpolation_pts_dl[i], interpolation_pts_ul[i] };
                args.Display.DrawPolyline(points, this.beamColor, 3);
            }
        }

        /// <summary>
        /// The drawBeamSectionPipe.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="interpolation_pts_ul">The interpolation_pts_ul.</param>
        /// <param name="interpolation_pts_ur">The interpolation_pts_ur.</param>
        /// <param name="interpolation_pts_dl">The interpolation_pts_dl.</param>
        /// <param name="interpolation_pts_dr">The interpolation_pts_dr.</param>
        public void drawBeamSectionPipe(IGH_PreviewArgs args,
            List<Point3d> interpolation_pts_ul,
            List<Point3d> interpolation_pts_ur,
            List<Point3d> interpolation_pts_dl,
            List<Point3d> interpolation_pts_dr)
        {
            Curve crv_ul = Curve.CreateInterpolatedCurve(interpolation_pts_ul, 3);
            Curve crv_ur = Curve.CreateInterpolatedCurve(interpolation_pts_ur, 3);
            Curve crv_dl = Curve.CreateInterpolatedCurve(interpolation_pts_dl, 3);
            Curve crv_dr = Curve.CreateInterpolatedCurve(interpolation_pts_dr, 3);

            args.Display.DrawCurve(crv_ul, this.beamColor, 3);
            args.Display.DrawCurve(crv_ur, this.beamColor, 3);
            args.Display.DrawCurve(crv_dl, this.beamColor, 3);
            args.Display.DrawCurve(crv_dr, this.beamColor, 3);

            // draw a circle through the section points
            for (int i = 0; i < interpolation_pts_ul.Count; i++)
            {
                var section = new List<Point3d>();
                section.Add(interpolation_pts_ul[i]);
                section.Add(interpolation_pts_ur[i]);
                section.Add(interpolation_pts_dr[i]);
                section.Add(interpolation_pts_dl[i]);
                section.Add(interpolation_pts_ul[i]);

                // The circle passes through three corners of the section. If those corners are
                // collinear, they define no circle.
                Circle cir = new Circle(interpolation_pts_ul[i], interpolation_pts_ur[i], interpolation_pts_dl[i]);
                args.Display.DrawCircle(cir, this.beamColor, 3);
            }
        }

        /// <summary>
        /// The drawBeamSectionPipe.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="Crv">The Crv.</param>
        /// <param name="Radius">The Radius.</param>
        public void drawBeamSectionPipe(IGH_PreviewArgs args, Curve Crv, double Radius)
        {
            // The tolerances come from the active Rhino document, so this needs one to be open. If
            // CreatePipe returns no Breps, nothing is drawn.
            foreach (Brep pipe in Brep.CreatePipe(
                    Crv,
                    Radius,
                    true,
                    PipeCapMode.None,
                    true,
                    Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance,
                    Rhino.RhinoDoc.ActiveDoc.ModelAngleToleranceRadians))
            {
                foreach (Surface srf in pipe.Surfaces)
                {
                    args.Display.DrawSurface(srf, this.beamColor, 3);
                }
            }
        }

        /// <summary>
        /// The drawCableSection.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="Crv">The Crv.</param>
        /// <param name="Radius">The Radius.</param>
        public void drawCableSection(IGH_PreviewArgs args, Curve Crv, double Radius)
        {
            // Same pipe construction as the beam pipe, differing only in the cable color.
            foreach (Brep pipe in Brep.CreatePipe(
                    Crv,
                    Radius,
                    true,
                    PipeCapMode.None,
                    true,
                    Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance,
                    Rhino.RhinoDoc.ActiveDoc.ModelAngleToleranceRadians))
            {
                foreach (Surface srf in pipe.Surfaces)
                {
                    args.Display.DrawSurface(srf, this.cableColor, 3);
                }
            }
        }

        /// <summary>
        /// The drawSurfaceElementSection.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="Srf">The Srf.</param>
        /// <param name="offset">The offset.</param>
        public void drawSurfaceElementSection(IGH_PreviewArgs args, Surface Srf, double offset)
        {
            // The two offsets lie on opposite sides of the surface, so the drawn thickness is 2 ×
            // offset. Their color is fixed here and is not part of the color settings.
            Rhino.Geometry.Surface curve_offset_upper = Srf.Offset(offset, Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
            Rhino.Geometry.Surface curve_offset_lower = Srf.Offset(-offset, Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

            args.Display.DrawSurface(curve_offset_upper, Color.MidnightBlue, 3);
            args.Display.DrawSurface(curve_offset_lower, Color.MidnightBlue, 3);
        }

        /// <summary>
        /// Summary.
        /// </summary>
        /// <param name="Brep">The Brep.</param>
        /// <returns>The <see cref="List{Point3d}"/>.</returns>
        public static List<Point3d> SurfaceDivide(Brep Brep)
        {
            List<Point3d> resultSet = new List<Point3d>();
            double A = AreaMassProperties.Compute(Brep).Area;


            int x = 5;
            int y = x;

            foreach (var face in Brep.Faces)
            {
                var srf = face.UnderlyingSurface();

                // The start and length of the surface's domain in both directions
                var x0 = srf.Domain(0).T0;
                var x1 = srf.Domain(0).Length;
                var y0 = srf.Domain(1).T0;
                var y1 = srf.Domain(1).Length;

                List<Point3d> points = new List<Point3d>();
                for (int i = 0; i <= x; i++)
                {
                    for (int j = 0; j <= y; j++)
                    {
                        // With x = 5, each direction gets 6 evenly spaced parameters including
                        // both ends, for 36 samples per face. For example, the domain [0,10] gives
                        // 0, 2, 4, 6, 8 and 10.
                        var u = x0 + i * (x1 / x);
                        var v = y0 + j * (y1 / y);
                        points.Add(new Point3d(u, v, 0));
                    }
                }

                foreach (var pt in points)
                {
                    var check3dpt = srf.PointAt(pt.X, pt.Y);

                    double u;
                    double v;
                    Point3d org;
                    ComponentIndex ci;
                    Vector3d normal;

                    // Samples are taken over the whole untrimmed domain of each face, so this test
                    // keeps only those within 0.01 of the Brep. Samples on edges shared by two
                    // faces can be added once per face.
                    if (Brep.ClosestPoint(check3dpt, out org, out ci, out u, out v, 0.01, out normal))
                    {
                        resultSet.Add(check3dpt);
                    }
                }
            }
            return resultSet;
        }

        /// <summary>
        /// Summary.
        /// </summary>
        /// <param name="Brep">The Brep.</param>
        /// <returns>The <see cref="List{T}"/> of points and normals.</returns>
        public static List<Tuple<Point3d, Vector3d>> SurfaceDividePressure(Brep Brep)
        {
            List<Tuple<Point3d, Vector3d>> resultSet = new List<Tuple<Point3d, Vector3d>>();
            double A = AreaMassProperties.Compute(Brep).Area;

            int x = 5;
            int y = x;

            foreach (var face in Brep.Faces)
            {
                var srf = face.UnderlyingSurface();

                // The start and length of the surface's domain in both directions
                var x0 = srf.Domain(0).T0;
                var x1 = srf.Domain(0).Length;
                var y0 = srf.Domain(1).T0;
                var y1 = srf.Domain(1).Length;

                List<Point3d> points = new List<Point3d>();
                for (int i = 0; i <= x; i++)
                {
                    for (int j = 0; j <= y; j++)
                    {
                        var u = x0 + i * (x1 / x);
                        var v = y0 + j * (y1 / y);
                        points.Add(new Point3d(u, v, 0));
                    }
                }

                foreach (var pt in points)
                {
                    var check3dpt = srf.PointAt(pt.X, pt.Y);
                    double u;
                    double v;
                    srf.ClosestPoint(check3dpt, out u, out v);
                    var close = srf.PointAt(u, v);
                    // A sample is kept only if the closest point on the whole Brep lies within
                    // 0.0001 of the face surface's own closest point. This drops samples that fall
                    // in trimmed-away parts of the underlying surface, or that sit nearer to
                    // another face.
                    if (Brep.ClosestPoint(check3dpt).DistanceTo(close) < 0.0001)
                    {
                        // The normal comes from the untrimmed underlying surface at the projected
                        // parameters. Its direction follows that surface's uv orientation.
                        var nrm = srf.NormalAt(u, v);
                        Tuple<Point3d, Vector3d> Tup = new Tuple<Point3d, Vector3d>(check3dpt, nrm);
                        resultSet.Add(Tup);
                    }
                }
            }
            return resultSet;
        }

        /// <summary>
        /// Summary.
        /// </summary>
        /// <param name="Brep">The Brep.</param>
        /// <param name="ld_dir">The ld_dir.</param>
        /// <returns>The <see cref="List{T}"/> of points and load vectors.</returns>
        public static List<Tuple<Point3d, Vector3d>> SurfaceDivideSnow(Brep Brep, Vector3d ld_dir)
        {
            List<Tuple<Point3d, Vector3d>> resultSet = new List<Tuple<Point3d, Vector3d>>();
            double A = AreaMassProperties.Compute(Brep).Area;

            int x = 5;
            int y = x;

            foreach (var face in Brep.Faces)
            {
                var srf = face.UnderlyingSurface();

                // The start and length of the surface's domain in both directions
                var x0 = srf.Domain(0).T0;
                var x1 = srf.Domain(0).Length;
                var y0 = srf.Domain(1).T0;
                var y1 = srf.Domain(1).Length;

                List<Point3d> points = new List<Point3d>();
                for (int i = 0; i <= x; i++)
                {
                    for (int j = 0; j <= y; j++)
                    {
                        var u = x0 + i * (x1 / x);
                        var v = y0 + j * (y1 / y);
                        points.Add(new Point3d(u, v, 0));
                    }
                }

                foreach (var pt in points)
                {
                    var check3dpt = srf.PointAt(pt.X, pt.Y);
                    double u;
                    double v;
                    srf.ClosestPoint(check3dpt, out u, out v);
                    var close = srf.PointAt(u, v);
                    if (Brep.ClosestPoint(check3dpt).DistanceTo(close) < 0.0001)
                    {
                        var nrm = srf.NormalAt(u, v);
                        nrm.Unitize();
                        // The copy is unitized, so ld_dir itself keeps its length for the scaling
                        // two lines below. A zero load vector cannot be unitized; in that case the
                        // product is zero and every sample gets a zero vector.
                        Vector3d ld_dir_buf = new Vector3d(ld_dir);
                        ld_dir_buf.Unitize();
                        var product = ld_dir_buf * nrm;

                        // Taking the absolute value makes the result the same whichever side the
                        // surface normal points to, so face orientation cannot flip a snow arrow
                        // upward.
                        if (product < 0)
                        {
                            product = -product;
                        }

                        // The load keeps its full magnitude and is scaled by the absolute cosine
                        // between its direction and the face normal. A face square to the load
                        // gets the whole vector, and a face parallel to it gets zero. For example,
                        // a face tilted 30° under (0,0,-2) gets about 0.866 × (0,0,-2) =
                        // (0,0,-1.732).
                        Tuple<Point3d, Vector3d> Tup = new Tuple<Point3d, Vector3d>(check3dpt, product * ld_dir);
                        resultSet.Add(Tup);
                    }
                }
            }
            return resultSet;
        }

        /// <summary>
        /// The drawForce.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="Point">The Point.</param>
        /// <param name="loadX">The loadX.</param>
        /// <param name="loadY">The loadY.</param>
        /// <param name="loadZ">The loadZ.</param>
        /// <param name="size">The size.</param>
        public void drawPointSupportForce(
          IGH_PreviewArgs args,
          Point3d Point,
          double loadX,
          double loadY,
          double loadZ,
          double size)
        {
            // Reaction forces use the load scale and the same geometry as drawPointLoad, so
            // reactions and loads of equal value draw at equal length with their tips on the
            // point.
            Vector3d dirVc = new Vector3d(loadX * scale_fac_load, loadY * scale_fac_load, loadZ * scale_fac_load);

            Rhino.Geometry.Line line = new Rhino.Geometry.Line(Point - dirVc, dirVc);
            args.Display.DrawArrow(line, this.SupportForceColor, size, 0);
        }

        /// <summary>
        /// draw_Control_Point.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="Pt">The Pt.</param>
        public void drawControlPoint(IGH_PreviewArgs args, Point3d Pt)
        {
            // The marker radius follows scale_fac_ref, which is 0.1 at scale 1.
            args.Display.DrawSphere(new Sphere(Pt, 0.1 * this.scale_fac_ref), this.RefinedPatchColor);
        }

        /// <summary>
        /// The drawBrepWires.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="srf">The Brp.</param>
        public void drawRefinedBrepWires(IGH_PreviewArgs args, Brep srf)
        {
            args.Display.DrawBrepWires(srf, this.RefinedPatchColor);
        }

        /// <summary>
        /// draw_Displacement.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="Point">The Point.</param>
        /// <param name="dispX">The dispX.</param>
        /// <param name="dispY">The dispY.</param>
        /// <param name="dispZ">The dispZ.</param>
        /// <param name="size">The size.</param>
        public void drawPointDisplacement(IGH_PreviewArgs args, Point3d Point, double dispX, double dispY, double dispZ, double size)
        {
            Vector3d dirVc = new Vector3d(dispX * this.scale_fac_load, dispY * this.scale_fac_load, dispZ * this.scale_fac_load);

            // Unlike the loads, the displacement arrow starts at the point and leaves it. Its
            // length uses scale_fac_load, so it changes together with the load arrows.
            Rhino.Geometry.Line line = new Rhino.Geometry.Line(Point, dirVc);
            args.Display.DrawArrow(line, this.DisplacementColor, size, 0);
        }

        /// <summary>
        /// The drawDisplacement.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="Crv">The Crv.</param>
        /// <param name="dispX">The dispX.</param>
        /// <param name="dispY">The dispY.</param>
        /// <param name="dispZ">The dispZ.</param>
        /// <param name="size">The size.</param>
        public void drawCurveDisplacement(
            IGH_PreviewArgs args,
            Curve Crv,
            double dispX,
            double dispY,
            double dispZ,
            double size)
        {
            // Divide the curve into evenly distributed points

            int div_count = Convert.ToInt32(Crv.GetLength() * 1.5);
            if (div_count == 0)
            {
                div_count = 5;
            }

            Point3d[] Points;
            Crv.DivideByCount(div_count, true, out Points);

            foreach (Point3d pt in Points.ToList())
            {
                this.drawPointDisplacement(args, pt, dispX, dispY, dispZ, size);
            }
        }

        /// <summary>
        /// The drawCablePrestress.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="Crv">The Crv.</param>
        /// <param name="prestress">The prestress.</param>
        /// <param name="size">The size.</param>
        public void drawCablePrestresses(
            IGH_PreviewArgs args,
            Curve Crv,
            double prestress,
            double size)
        {
            // The arrows are placed at the two curve ends only, whatever the cable's length.
            Point3d startPoint = Crv.PointAtStart;
            Point3d endPoint = Crv.PointAtEnd;
            Vector3d dirVc_start = Crv.TangentAtStart;
            Vector3d dirVc_end = Crv.TangentAtEnd;

            // Unitizing first makes the arrow length depend only on prestress and not on the
            // curve's parametrization.
            dirVc_start.Unitize();
            dirVc_end.Unitize();

            // Positive prestress draws both arrows from the cable ends into the cable, with the
            // end arrow reversed against the end tangent. Negative prestress points them outward.
            // Their length is the raw prestress value, not scaled by any factor.
            Rhino.Geometry.Line line_start = new Rhino.Geometry.Line(startPoint, dirVc_start * prestress);
            Rhino.Geometry.Line line_end = new Rhino.Geometry.Line(endPoint, -dirVc_end * prestress);

            args.Display.DrawArrow(line_start, cableColor, size, 0);
            args.Display.DrawArrow(line_end, cableColor, size, 0);
        }




        // -------------------------- Setter and Getter -------------------------- //

        /// <summary>
        /// Gets or sets the scale_fac_crosssec.
        /// </summary>
        public double scale_fac_crosssec { get; set; }

        /// <summary>
        /// Gets or sets the scale_fac_supp.
        /// </summary>
        public double scale_fac_supp { get; set; }

        /// <summary>
        /// Gets or sets the scale_fac_load.
        /// </summary>
        public double scale_fac_load { get; set; }

        /// <summary>
        /// Gets or sets the scale_fac_coup.
        /// </summary>
        public double scale_fac_coup { get; set; }

        /// <summary>
        /// Gets or sets the scale_fac_cct.
        /// </summary>
        public double scale_fac_cct { get; set; }

        public double scale_fac_sld { get; set; }

        public double scale_fac_ref { get; set; }

        /// <summary>
        /// Gets or sets the beamColor.
        /// </summary>
        public Color beamColor { get; set; }

        /// <summary>
        /// Gets or sets the cableColor.
        /// </summary>
        public Color cableColor { get; set; }

        /// <summary>
        /// Gets or sets the supportColor.
        /// </summary>
        public Color supportColor { get; set; }

        /// <summary>
        /// Gets or sets the loadColor.
        /// </summary>
        public Color loadColor { get; set; }

        /// <summary>
        /// Gets or sets the connectColor.
        /// </summary>
        public Color connectColor { get; set; }

        public Color slidingColor { get; set; }

        /// <summary>
        /// Gets or sets the SupportForceColor.
        /// </summary>
        public Color SupportForceColor { get; set; }

        /// <summary>
        /// Gets or sets the RefinedPatchColor.
        /// </summary>
        public Color RefinedPatchColor { get; set; }

        /// <summary>
        /// Gets or sets the DisplacementColor.
        /// </summary>
        public Color DisplacementColor { get; set; }
    }
}
