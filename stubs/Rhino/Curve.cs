// Stand-in for RhinoCommon's curves (Rhino 3D, the CAD host): Curve, NurbsCurve and PolylineCurve
// as one non-rational NURBS with a clamped knot vector, evaluated, measured, interpolated and fitted
// for real. MathNet.Numerics solves the linear systems. Only what the plug-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;

namespace Rhino.Geometry
{
    public abstract class Curve
    {
        internal int degree;
        internal double[] knots;
        internal Point3d[] cps;

        internal Curve(int degree, double[] knots, Point3d[] cps)
        {
            this.degree = degree;
            this.knots = knots;
            this.cps = cps;
        }

        /// <summary>
        /// Setting the domain maps the knots linearly onto the new interval.
        /// </summary>
        public Interval Domain
        {
            get { return new Interval(knots[degree], knots[cps.Length]); }
            set
            {
                double a = Domain.Min, scale = (value.Max - value.Min) / (Domain.Max - a);
                for (int i = 0; i < knots.Length; i++) knots[i] = value.Min + (knots[i] - a) * scale;
            }
        }

        public Point3d PointAtStart => cps[0];
        public Point3d PointAtEnd => cps[cps.Length - 1];

        public Point3d PointAt(double t) => DeBoor(cps, knots, degree, t);

        /// <summary>
        /// [0] is the point, [1] the first derivative.
        /// </summary>
        public Vector3d[] DerivativeAt(double t, int derivativeCount)
        {
            var result = new Vector3d[derivativeCount + 1];
            result[0] = PointAt(t) - Point3d.Origin;
            if (derivativeCount > 0) result[1] = Speed(t);
            return result;
        }

        public double GetLength() => LengthTable().Last().Item2;

        public Point3d PointAtLength(double length) => PointAt(ParameterAtLength(length, LengthTable()));

        /// <summary>
        /// Parameters at every multiple of segmentLength along the curve, from the start when
        /// includeEnds is set; null when the curve is shorter than segmentLength.
        /// </summary>
        public double[] DivideByLength(double segmentLength, bool includeEnds)
        {
            var table = LengthTable();
            double total = table.Last().Item2;
            if (total < segmentLength) return null;
            var ts = new List<double>();
            for (int k = includeEnds ? 0 : 1; k * segmentLength <= total + 1e-9; k++)
                ts.Add(ParameterAtLength(k * segmentLength, table));
            return ts.ToArray();
        }

        /// <summary>
        /// A least-squares fit with pointCount control points over the same domain; the ends stay
        /// where they are, the end tangents are not held. Null when pointCount is not above the degree.
        /// </summary>
        public NurbsCurve Rebuild(int pointCount, int degree, bool preserveTangents)
        {
            if (pointCount <= degree) return null;
            double a = Domain.Min, b = Domain.Max;
            var newKnots = UniformKnots(pointCount, degree, a, b);
            var fitted = new Point3d[pointCount];
            fitted[0] = PointAtStart;
            fitted[pointCount - 1] = PointAtEnd;
            int inner = pointCount - 2, samples = Math.Max(20 * pointCount, 200);
            if (inner > 0)
            {
                var A = Matrix<double>.Build.Dense(samples, inner);
                var B = Matrix<double>.Build.Dense(samples, 3);
                for (int k = 0; k < samples; k++)
                {
                    double t = a + (b - a) * k / (samples - 1);
                    var N = Basis(newKnots, degree, pointCount, t, out int first);
                    var rest = PointAt(t) - Point3d.Origin;
                    for (int j = 0; j <= degree; j++)
                    {
                        int i = first + j;
                        if (i == 0 || i == pointCount - 1) rest = rest - N[j] * (fitted[i] - Point3d.Origin);
                        else A[k, i - 1] = N[j];
                    }
                    B[k, 0] = rest.X; B[k, 1] = rest.Y; B[k, 2] = rest.Z;
                }
                var X = A.QR().Solve(B);
                for (int i = 0; i < inner; i++) fitted[i + 1] = new Point3d(X[i, 0], X[i, 1], X[i, 2]);
            }
            return new NurbsCurve(degree, newKnots, fitted);
        }

        public NurbsCurve ToNurbsCurve() => new NurbsCurve(degree, (double[])knots.Clone(), (Point3d[])cps.Clone());

        /// <summary>
        /// True for degree-1 curves, whose control points are the vertices.
        /// </summary>
        public bool TryGetPolyline(out Polyline polyline)
        {
            polyline = degree == 1 ? new Polyline(cps) : null;
            return degree == 1;
        }

        /// <summary>
        /// Clamped, uniform knots one apart: the domain is 0..(count - degree).
        /// </summary>
        public static Curve CreateControlPointCurve(IEnumerable<Point3d> points, int degree) =>
            NurbsCurve.ControlPointCurve(points.ToArray(), degree);

        /// <summary>
        /// Passes through every point at parameters 0, 1, ..., n-1 (knots by averaging); the degree
        /// drops to n-1 when there are too few points. Null for fewer than two points.
        /// </summary>
        public static Curve CreateInterpolatedCurve(IEnumerable<Point3d> points, int degree)
        {
            var pts = points.ToArray();
            int n = pts.Length;
            if (n < 2) return null;
            degree = Math.Min(degree, n - 1);
            var U = InterpolationKnots(n, degree);
            return new NurbsCurve(degree, U, Solve(pts, U, degree));
        }

        internal static double[] InterpolationKnots(int n, int degree)
        {
            var U = new double[n + degree + 1];
            for (int i = 0; i <= degree; i++) { U[i] = 0; U[n + i] = n - 1; }
            for (int j = 1; j < n - degree; j++)
            {
                double sum = 0;
                for (int i = j; i < j + degree; i++) sum += i;
                U[j + degree] = sum / degree;
            }
            return U;
        }

        // Used only by TweenCurves, whose builders nothing calls.
        public static Curve[] CreateTweenCurves(Curve curve0, Curve curve1, int numCurves, double tolerance) =>
            throw new NotSupportedException("The Rhino stand-in has no tween curves.");

        public Curve Trim(double t0, double t1) =>
            throw new NotSupportedException("The Rhino stand-in does not trim curves.");

        public bool ClosestPoint(Point3d testPoint, out double t) =>
            throw new NotSupportedException("The Rhino stand-in has no closest point search.");

        public bool Rotate(double angle, Vector3d axis, Point3d center) => Transform(Geometry.Transform.Rotation(angle, axis, center));

        public bool Translate(double x, double y, double z) => Transform(Geometry.Transform.Translation(x, y, z));

        public Curve DuplicateCurve()
        {
            var copy = (Curve)MemberwiseClone();
            copy.knots = (double[])knots.Clone();
            copy.cps = (Point3d[])cps.Clone();
            return copy;
        }

        bool Transform(Transform xform)
        {
            for (int i = 0; i < cps.Length; i++) cps[i] = xform.Apply(cps[i]);
            return true;
        }

        public override string ToString() => GetType().Name + " degree " + degree + ": " + string.Join(" ", cps);

        /// <summary>
        /// The knots and 'pieces' even steps inside each knot span (one step for degree 1, where
        /// the curve is straight between knots).
        /// </summary>
        List<double> Parameters(int pieces)
        {
            var spans = SpanBounds();
            var result = new List<double> { spans[0] };
            if (degree == 1) pieces = 1;
            for (int s = 0; s + 1 < spans.Count; s++)
                for (int k = 1; k <= pieces; k++) result.Add(spans[s] + (spans[s + 1] - spans[s]) * k / pieces);
            return result;
        }

        /// <summary>
        /// The points at Parameters(pieces), with their parameters.
        /// </summary>
        internal List<Tuple<double, Point3d>> Samples(int pieces) =>
            Parameters(pieces).Select(t => Tuple.Create(t, PointAt(t))).ToList();

        internal BoundingBox GetBoundingBox() => new BoundingBox(Samples(32).Select(s => s.Item2));

        List<double> SpanBounds() =>
            knots.Skip(degree).Take(cps.Length - degree + 1).Distinct().ToList();

        Vector3d Speed(double t)
        {
            if (degree == 0) return new Vector3d();
            var Q = new Point3d[cps.Length - 1];
            for (int i = 0; i < Q.Length; i++)
            {
                double den = knots[i + degree + 1] - knots[i + 1];
                Q[i] = den == 0 ? Point3d.Origin : Point3d.Origin + (degree / den) * (cps[i + 1] - cps[i]);
            }
            var U = knots.Skip(1).Take(knots.Length - 2).ToArray();
            return DeBoor(Q, U, degree - 1, t) - Point3d.Origin;
        }

        static readonly double[] GaussX = { -0.9061798459386640, -0.5384693101056831, 0, 0.5384693101056831, 0.9061798459386640 };
        static readonly double[] GaussW = { 0.2369268850561891, 0.4786286704993665, 0.5688888888888889, 0.4786286704993665, 0.2369268850561891 };

        double LengthBetween(double t0, double t1)
        {
            double sum = 0, half = (t1 - t0) / 2, mid = (t0 + t1) / 2;
            for (int g = 0; g < GaussX.Length; g++) sum += GaussW[g] * Speed(mid + half * GaussX[g]).Length;
            return sum * half;
        }

        /// <summary>
        /// Parameters with the arc length from the start, 16 steps a knot span.
        /// </summary>
        List<Tuple<double, double>> LengthTable()
        {
            var table = new List<Tuple<double, double>>();
            double length = 0, previous = Domain.Min;
            foreach (var t in Parameters(16))
            {
                length += LengthBetween(previous, t);
                table.Add(Tuple.Create(t, length));
                previous = t;
            }
            return table;
        }

        double ParameterAtLength(double length, List<Tuple<double, double>> table)
        {
            int i = 1;
            while (i < table.Count - 1 && table[i].Item2 < length) i++;
            double t0 = table[i - 1].Item1, l0 = table[i - 1].Item2;
            double t = t0 + (table[i].Item1 - t0) * (length - l0) / Math.Max(table[i].Item2 - l0, 1e-300);
            // Newton steps on the arc length inside the step.
            for (int k = 0; k < 3 && degree > 1; k++)
            {
                double speed = Speed(t).Length;
                if (speed == 0) break;
                t = Math.Max(Domain.Min, Math.Min(Domain.Max, t - (l0 + LengthBetween(t0, t) - length) / speed));
            }
            return t;
        }

        internal static double[] UniformKnots(int count, int degree, double a, double b)
        {
            var U = new double[count + degree + 1];
            int spans = count - degree;
            for (int i = 0; i < U.Length; i++)
                U[i] = a + (b - a) * Math.Min(Math.Max(i - degree, 0), spans) / spans;
            return U;
        }

        /// <summary>
        /// The degree + 1 basis functions that are not zero at t; the first belongs to control
        /// point 'first'.
        /// </summary>
        internal static double[] Basis(double[] U, int p, int count, double t, out int first)
        {
            int k = Span(U, p, count, t);
            var N = new double[p + 1];
            var left = new double[p + 1];
            var right = new double[p + 1];
            N[0] = 1;
            for (int j = 1; j <= p; j++)
            {
                left[j] = t - U[k + 1 - j];
                right[j] = U[k + j] - t;
                double saved = 0;
                for (int r = 0; r < j; r++)
                {
                    double temp = N[r] / (right[r + 1] + left[j - r]);
                    N[r] = saved + right[r + 1] * temp;
                    saved = left[j - r] * temp;
                }
                N[j] = saved;
            }
            first = k - p;
            return N;
        }

        /// <summary>
        /// Control points through which the curve with knots U and degree p meets every point, at
        /// parameters 0, 1, ..., n-1.
        /// </summary>
        internal static Point3d[] Solve(Point3d[] pts, double[] U, int p)
        {
            int n = pts.Length;
            var A = Matrix<double>.Build.Dense(n, n);
            var B = Matrix<double>.Build.Dense(n, 3);
            for (int k = 0; k < n; k++)
            {
                var N = Basis(U, p, n, k, out int first);
                for (int j = 0; j <= p; j++) A[k, first + j] = N[j];
                B[k, 0] = pts[k].X; B[k, 1] = pts[k].Y; B[k, 2] = pts[k].Z;
            }
            var X = A.Solve(B);
            var result = new Point3d[n];
            for (int i = 0; i < n; i++) result[i] = new Point3d(X[i, 0], X[i, 1], X[i, 2]);
            return result;
        }

        static int Span(double[] U, int p, int count, double t)
        {
            int k = p;
            while (k < count - 1 && t >= U[k + 1]) k++;
            return k;
        }

        static Point3d DeBoor(Point3d[] P, double[] U, int p, double t)
        {
            t = Math.Max(U[p], Math.Min(U[P.Length], t));
            int k = Span(U, p, P.Length, t);
            var d = new Point3d[p + 1];
            for (int j = 0; j <= p; j++) d[j] = P[k - p + j];
            for (int r = 1; r <= p; r++)
                for (int j = p; j >= r; j--)
                {
                    int i = k - p + j;
                    double den = U[i + p - r + 1] - U[i];
                    double alpha = den == 0 ? 0 : (t - U[i]) / den;
                    d[j] = (1 - alpha) * d[j - 1] + alpha * d[j];
                }
            return d[p];
        }
    }

    public class NurbsCurve : Curve
    {
        internal NurbsCurve(int degree, double[] knots, Point3d[] cps) : base(degree, knots, cps) { }

        public List<ControlPoint> Points => cps.Select(p => new ControlPoint(p)).ToList();

        internal static NurbsCurve ControlPointCurve(Point3d[] points, int degree) =>
            new NurbsCurve(degree, UniformKnots(points.Length, degree, 0, points.Length - degree), points);
    }

    /// <summary>
    /// A degree-1 curve through its vertices, at parameters 0, 1, ..., n-1.
    /// </summary>
    public class PolylineCurve : Curve
    {
        public PolylineCurve(IEnumerable<Point3d> points) : this(points.ToArray()) { }

        PolylineCurve(Point3d[] points)
            : base(1, UniformKnots(points.Length, 1, 0, points.Length - 1), points) { }

        public Point3d Point(int index) => cps[index];
    }

    public struct ControlPoint
    {
        public ControlPoint(Point3d location) { Location = location; }

        public Point3d Location { get; }
    }

    public struct Circle
    {
        /// <summary>
        /// A circle parallel to the world XY plane.
        /// </summary>
        public Circle(Point3d center, double radius) { Center = center; Radius = radius; }

        public Point3d Center { get; }
        public double Radius { get; }
    }

    // Used only by TweenCurves, whose builders nothing calls.
    public struct Arc
    {
        public Arc(Point3d startPoint, Point3d pointOnInterior, Point3d endPoint) { }

        public NurbsCurve ToNurbsCurve() =>
            throw new NotSupportedException("The Rhino stand-in has no rational curves, so no arcs.");
    }
}
