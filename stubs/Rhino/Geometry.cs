// Stand-in for RhinoCommon's Rhino.Geometry value types (Rhino 3D, the CAD host): points,
// vectors, lines, intervals, planes, bounding boxes, transforms and polylines. Only what the
// plug-in calls; computed plainly, with no native code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Rhino.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public static Point3d Origin => new Point3d(0, 0, 0);

        public double DistanceTo(Point3d other) => (this - other).Length;

        public void Transform(Transform xform) { this = xform.Apply(this); }

        public static Point3d operator +(Point3d a, Point3d b) => new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Point3d operator +(Point3d a, Vector3d b) => new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3d operator *(double t, Point3d a) => new Point3d(t * a.X, t * a.Y, t * a.Z);
        public static Point3d operator /(Point3d a, double t) => new Point3d(a.X / t, a.Y / t, a.Z / t);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z);
    }

    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        internal static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);

        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        /// <summary>
        /// The angle between the two vectors, from 0 to pi.
        /// </summary>
        public static double VectorAngle(Vector3d a, Vector3d b)
        {
            // A zero-length vector makes this quotient NaN, so the stub returns NaN, while
            // RhinoCommon returns RhinoMath.UnsetValue when either vector cannot be unitized.
            double cos = (a * b) / (a.Length * b.Length);
            return Math.Acos(Math.Max(-1, Math.Min(1, cos)));
        }

        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3d operator *(double t, Vector3d a) => new Vector3d(t * a.X, t * a.Y, t * a.Z);
        public static double operator *(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z);
    }

    public struct Interval
    {
        public Interval(double t0, double t1) { T0 = t0; T1 = t1; }

        internal double T0 { get; }
        internal double T1 { get; }
        public double Min => Math.Min(T0, T1);
        public double Max => Math.Max(T0, T1);
        public double ParameterAt(double normalizedParameter) => T0 + normalizedParameter * (T1 - T0);
    }

    public struct Plane
    {
        Plane(Point3d origin, Vector3d xAxis, Vector3d yAxis, Vector3d zAxis)
        {
            Origin = origin; XAxis = xAxis; YAxis = yAxis; ZAxis = zAxis;
        }

        internal Point3d Origin { get; }
        internal Vector3d XAxis { get; }
        internal Vector3d YAxis { get; }
        internal Vector3d ZAxis { get; }

        public static Plane WorldXY => new Plane(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis);

        internal Point3d PointAt(double x, double y, double z) => Origin + x * XAxis + y * YAxis + z * ZAxis;
    }

    public struct BoundingBox
    {
        public BoundingBox(IEnumerable<Point3d> points)
        {
            var list = points.ToList();
            // No points give an empty box, its minimum above its maximum, as in the host.
            if (list.Count == 0) { Min = new Point3d(1, 0, 0); Max = new Point3d(-1, 0, 0); return; }
            Min = new Point3d(list.Min(p => p.X), list.Min(p => p.Y), list.Min(p => p.Z));
            Max = new Point3d(list.Max(p => p.X), list.Max(p => p.Y), list.Max(p => p.Z));
        }

        internal Point3d Min { get; }
        internal Point3d Max { get; }
        public Point3d Center => 0.5 * (Min + Max);

        /// <summary>
        /// RhinoCommon's Inflate grows the box in place and returns nothing, while this stub leaves
        /// the box unchanged and returns a new, grown one.
        /// </summary>
        internal BoundingBox Inflate(double amount) =>
            new BoundingBox(new[] { Min + amount * new Vector3d(-1, -1, -1), Max + amount * new Vector3d(1, 1, 1) });

        /// <summary>
        /// Each box adds its Min and Max as plain points, so an empty box adds (1,0,0) and (-1,0,0)
        /// and widens the result, unlike RhinoCommon's union, which passes over an invalid box.
        /// </summary>
        internal static BoundingBox Union(IEnumerable<BoundingBox> boxes) =>
            new BoundingBox(boxes.SelectMany(b => new[] { b.Min, b.Max }));

        public override string ToString() => "[" + Min + " .. " + Max + "]";
    }

    /// <summary>
    /// A 4x4 affine transform, applied to points as column vectors.
    /// </summary>
    public struct Transform
    {
        /// <summary>
        /// A default Transform leaves this array null, so Apply and ToString throw on it here,
        /// while the host's default transform is the all-zero matrix.
        /// </summary>
        double[,] m;

        static Transform Identity()
        {
            var t = new Transform { m = new double[4, 4] };
            for (int i = 0; i < 4; i++) t.m[i, i] = 1;
            return t;
        }

        /// <summary>
        /// Turns by angle (radians, right-handed) about the axis through center.
        /// </summary>
        public static Transform Rotation(double angle, Vector3d axis, Point3d center)
        {
            double len = axis.Length;
            double x = axis.X / len, y = axis.Y / len, z = axis.Z / len;
            double c = Math.Cos(angle), s = Math.Sin(angle), k = 1 - c;
            var t = Identity();
            double[,] r =
            {
                { c + x * x * k, x * y * k - z * s, x * z * k + y * s },
                { y * x * k + z * s, c + y * y * k, y * z * k - x * s },
                { z * x * k - y * s, z * y * k + x * s, c + z * z * k },
            };
            double[] o = { center.X, center.Y, center.Z };
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++) t.m[i, j] = r[i, j];
                t.m[i, 3] = o[i] - (r[i, 0] * o[0] + r[i, 1] * o[1] + r[i, 2] * o[2]);
            }
            return t;
        }

        public static Transform Translation(Vector3d motion) => Translation(motion.X, motion.Y, motion.Z);

        public static Transform Translation(double dx, double dy, double dz)
        {
            var t = Identity();
            t.m[0, 3] = dx; t.m[1, 3] = dy; t.m[2, 3] = dz;
            return t;
        }

        internal Point3d Apply(Point3d p) => new Point3d(
            m[0, 0] * p.X + m[0, 1] * p.Y + m[0, 2] * p.Z + m[0, 3],
            m[1, 0] * p.X + m[1, 1] * p.Y + m[1, 2] * p.Z + m[1, 3],
            m[2, 0] * p.X + m[2, 1] * p.Y + m[2, 2] * p.Z + m[2, 3]);

        public override string ToString()
        {
            var rows = new List<string>();
            for (int i = 0; i < 3; i++)
                rows.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.####},{1:0.####},{2:0.####},{3:0.####}", m[i, 0], m[i, 1], m[i, 2], m[i, 3]));
            return "R[" + string.Join(" | ", rows) + "]";
        }
    }

    public struct Line
    {
        public Line(Point3d from, Point3d to) { From = from; To = to; }

        public Line(double x0, double y0, double z0, double x1, double y1, double z1)
            : this(new Point3d(x0, y0, z0), new Point3d(x1, y1, z1)) { }

        public Point3d From { get; private set; }
        public Point3d To { get; private set; }
        public double Length => From.DistanceTo(To);

        /// <summary>
        /// t = 0 gives From and t = 1 gives To.
        /// </summary>
        public Point3d PointAt(double t) => From + t * (To - From);

        /// <summary>
        /// RhinoCommon's Line.Transform returns a bool for success, while this stub returns
        /// nothing.
        /// </summary>
        public void Transform(Transform xform)
        {
            From = xform.Apply(From);
            To = xform.Apply(To);
        }

        public NurbsCurve ToNurbsCurve() => NurbsCurve.ControlPointCurve(new[] { From, To }, 1);

        public static bool operator ==(Line a, Line b) => a.From.Equals(b.From) && a.To.Equals(b.To);
        public static bool operator !=(Line a, Line b) => !(a == b);
        public override bool Equals(object obj) => obj is Line l && this == l;
        public override int GetHashCode() => From.GetHashCode() ^ To.GetHashCode();

        public override string ToString() => From + " -> " + To;
    }

    /// <summary>
    /// An ordered list of vertices.
    /// </summary>
    public class Polyline : List<Point3d>
    {
        public Polyline() { }

        public Polyline(IEnumerable<Point3d> points) : base(points) { }

        public double Length => Enumerable.Range(1, Math.Max(Count - 1, 0)).Sum(i => this[i - 1].DistanceTo(this[i]));

        public PolylineCurve ToPolylineCurve() => new PolylineCurve(this);

        public override string ToString() => "Polyline " + string.Join(" ", this);
    }
}
