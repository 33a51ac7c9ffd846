// Stand-in for RhinoCommon's NurbsCurve and its knot and control point lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    /// <summary>
    /// Keeps the curve as a Rhino-convention knot array and homogeneous control points, which the
    /// Knots and Points views read and write in place. Both arrays are handed to Spline for
    /// evaluation, degree elevation and knot insertion.
    /// </summary>
    public class NurbsCurve : Curve
    {
        internal int m_dimension;
        internal int m_degree;
        internal bool m_rational;
        internal double[] m_knots;      // Rhino's convention: point count + degree - 1 knots
        internal double[][] m_cv;       // homogeneous (x*w, y*w, z*w, w)

        public NurbsCurve(NurbsCurve other)
        {
            m_dimension = other.m_dimension;
            m_degree = other.m_degree;
            m_rational = other.m_rational;
            m_knots = (double[])other.m_knots.Clone();
            m_cv = other.m_cv.Select(c => (double[])c.Clone()).ToArray();
            other.CopyUserDataTo(this);
        }

        // clamped uniform knots 0, 1, 2, ...; all points at the origin with weight 1
        public NurbsCurve(int dimension, bool rational, int order, int pointCount)
        {
            m_dimension = dimension;
            m_rational = rational;
            m_degree = order - 1;
            // RhinoCommon's constructor only allocates the knots and points and leaves them for
            // the caller to set, while this stub fills them with clamped uniform knots and points
            // at the origin.
            m_knots = new double[pointCount + order - 2];
            for (int i = 0; i < m_knots.Length; i++) m_knots[i] = Math.Max(0, Math.Min(i - m_degree + 1, pointCount - m_degree));
            m_cv = new double[pointCount][];
            for (int i = 0; i < pointCount; i++) m_cv[i] = new double[] { 0, 0, 0, 1 };
        }

        internal NurbsCurve(int dimension, int degree, double[] knots, double[][] cv)
        {
            m_dimension = dimension;
            m_degree = degree;
            m_knots = knots;
            m_cv = cv;
            m_rational = cv.Any(c => c[3] != 1);
        }

        public NurbsCurveKnotList Knots { get { return new NurbsCurveKnotList(this); } }
        public NurbsCurvePointList Points { get { return new NurbsCurvePointList(this); } }
        public bool IsRational { get { return m_rational; } }

        /// <summary>
        /// Only the point count and degree are checked here, while RhinoCommon's IsValid also
        /// checks the knot vector and the control points.
        /// </summary>
        public override bool IsValid { get { return m_cv.Length > m_degree && m_degree >= 1; } }

        public bool IncreaseDegree(int desiredDegree)
        {
            if (desiredDegree < m_degree) return false;
            if (desiredDegree == m_degree) return true;
            Spline.Elevate(ref m_knots, m_degree, ref m_cv, desiredDegree);
            m_degree = desiredDegree;
            return true;
        }

        public static bool IsDuplicate(NurbsCurve curveA, NurbsCurve curveB, bool ignoreParameterization, double tolerance)
        {
            if (curveA == null || curveB == null) return false;
            if (ReferenceEquals(curveA, curveB)) return true;
            if (curveA.m_degree != curveB.m_degree || curveA.m_cv.Length != curveB.m_cv.Length) return false;
            for (int i = 0; i < curveA.m_cv.Length; i++)
            {
                ControlPoint a = curveA.Points[i], b = curveB.Points[i];
                if (a.Location.DistanceTo(b.Location) > tolerance || Math.Abs(a.Weight - b.Weight) > 1e-12) return false;
            }
            Interval da = curveA.Domain, db = curveB.Domain;
            for (int i = 0; i < curveA.m_knots.Length; i++)
            {
                double ka = curveA.m_knots[i], kb = curveB.m_knots[i];
                if (ignoreParameterization) { ka = da.NormalizedParameterAt(ka); kb = db.NormalizedParameterAt(kb); }
                if (Math.Abs(ka - kb) > 1e-10 * (1 + Math.Abs(ka))) return false;
            }
            return true;
        }

        internal override NurbsCurve NurbsForm { get { return this; } }
        public override NurbsCurve ToNurbsCurve() { return new NurbsCurve(this); }
        public override GeometryBase Duplicate() { return new NurbsCurve(this); }

        public override Interval Domain
        {
            get { return new Interval(m_knots[m_degree - 1], m_knots[m_cv.Length - 1]); }
            set
            {
                Interval d = Domain;
                for (int i = 0; i < m_knots.Length; i++) m_knots[i] = value.ParameterAt(d.NormalizedParameterAt(m_knots[i]));
            }
        }

        public override int Degree { get { return m_degree; } }
        public override int SpanCount { get { return Breaks().Length - 1; } }
        public override Interval SpanDomain(int spanIndex)
        {
            double[] b = Breaks();
            return new Interval(b[spanIndex], b[spanIndex + 1]);
        }

        public override bool IsClosed { get { return m_cv.Length > 2 && PointAtStart.DistanceTo(PointAtEnd) <= 1e-10; } }
        public override bool IsPeriodic { get { return Spline.Periodic(m_knots, m_degree, m_cv); } }

        internal override double[] Breaks()
        {
            return m_knots.Skip(m_degree - 1).Take(m_cv.Length - m_degree + 1).Distinct().ToArray();
        }

        internal override Vector3d[] DerivativesAt(double t, int count)
        {
            return Spline.Rational(Spline.Eval(m_knots, m_degree, m_cv, t, count));
        }

        public override Point3d PointAt(double t)
        {
            Vector3d v = DerivativesAt(t, 0)[0];
            return new Point3d(v.X, v.Y, v.Z);
        }

        public override bool ChangeDimension(int desiredDimension)
        {
            m_dimension = desiredDimension;
            if (desiredDimension == 2) foreach (double[] c in m_cv) c[2] = 0;
            return true;
        }

        // same locus, opposite direction, domain [-t1, -t0]
        internal NurbsCurve Reversed()
        {
            NurbsCurve r = new NurbsCurve(this);
            r.m_knots = m_knots.Reverse().Select(x => -x).ToArray();
            r.m_cv = r.m_cv.Reverse().ToArray();
            return r;
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class NurbsCurveKnotList : IEnumerable<double>
    {
        private readonly NurbsCurve m_curve;

        internal NurbsCurveKnotList(NurbsCurve curve) { m_curve = curve; }

        public int Count { get { return m_curve.m_knots.Length; } }

        public double this[int index]
        {
            get { return m_curve.m_knots[index]; }
            set { m_curve.m_knots[index] = value; }
        }

        public bool InsertKnot(double value)
        {
            return Spline.Insert(ref m_curve.m_knots, m_curve.m_degree, ref m_curve.m_cv, value, false);
        }

        public IEnumerator<double> GetEnumerator() { return ((IEnumerable<double>)m_curve.m_knots).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class NurbsCurvePointList : IEnumerable<ControlPoint>
    {
        private readonly NurbsCurve m_curve;

        internal NurbsCurvePointList(NurbsCurve curve) { m_curve = curve; }

        public int Count { get { return m_curve.m_cv.Length; } }

        public ControlPoint this[int index]
        {
            get { double[] c = m_curve.m_cv[index]; return new ControlPoint(c[0], c[1], c[2], c[3]); }
            set { Set(index, value.X, value.Y, value.Z, value.W); }
        }

        private bool Set(int index, double x, double y, double z, double w)
        {
            m_curve.m_cv[index] = new[] { x, y, m_curve.m_dimension == 2 ? 0 : z, w };
            if (w != 1) m_curve.m_rational = true;
            return true;
        }

        public bool SetPoint(int index, Point3d point) { return Set(index, point.X, point.Y, point.Z, 1); }

        // Euclidean point and weight
        public bool SetPoint(int index, double x, double y, double z, double weight)
        {
            return Set(index, x * weight, y * weight, z * weight, weight);
        }

        // the Euclidean location is kept
        public bool SetWeight(int index, double weight)
        {
            ControlPoint cp = this[index];
            cp.Weight = weight;
            this[index] = cp;
            return true;
        }

        public Polyline ControlPolygon() { return new Polyline(this.Select(c => c.Location)); }

        public IEnumerator<ControlPoint> GetEnumerator()
        {
            for (int i = 0; i < Count; i++) yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
