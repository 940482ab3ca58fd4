// Stand-in for RhinoCommon's Rhino.Geometry.Intersect (Rhino 3D, the CAD host): the real crossings
// of two curves, found on fine polylines of both. Only what the plug-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry.Intersect
{
    public class IntersectionEvent
    {
        public double ParameterA { get; internal set; }
        public double ParameterB { get; internal set; }
        internal Point3d PointA { get; set; }
    }

    public class CurveIntersections : IEnumerable<IntersectionEvent>
    {
        internal readonly List<IntersectionEvent> events = new List<IntersectionEvent>();

        public int Count => events.Count;
        public IntersectionEvent this[int index] => events[index];

        public IEnumerator<IntersectionEvent> GetEnumerator() => events.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class Intersection
    {
        /// <summary>
        /// Every place where the curves come within tolerance of each other, once each. A crossing
        /// within tolerance of an end of curveA carries exactly that end's parameter.
        /// </summary>
        public static CurveIntersections CurveCurve(Curve curveA, Curve curveB, double tolerance, double overlapTolerance)
        {
            var result = new CurveIntersections();
            var a = curveA.Samples(64);
            var b = curveB.Samples(64);
            for (int i = 0; i + 1 < a.Count; i++)
                for (int j = 0; j + 1 < b.Count; j++)
                {
                    ClosestPoints(a[i].Item2, a[i + 1].Item2, b[j].Item2, b[j + 1].Item2, out double s, out double t);
                    var pa = a[i].Item2 + s * (a[i + 1].Item2 - a[i].Item2);
                    var pb = b[j].Item2 + t * (b[j + 1].Item2 - b[j].Item2);
                    if (pa.DistanceTo(pb) > tolerance || result.Any(e => e.PointA.DistanceTo(pa) <= tolerance)) continue;
                    double ta = a[i].Item1 + s * (a[i + 1].Item1 - a[i].Item1);
                    if (pa.DistanceTo(curveA.PointAtStart) <= tolerance) ta = curveA.Domain.Min;
                    else if (pa.DistanceTo(curveA.PointAtEnd) <= tolerance) ta = curveA.Domain.Max;
                    result.events.Add(new IntersectionEvent
                    {
                        ParameterA = ta,
                        ParameterB = b[j].Item1 + t * (b[j + 1].Item1 - b[j].Item1),
                        PointA = pa,
                    });
                }
            return result;
        }

        // Used only by Paths2, which no component uses.
        public static CurveIntersections CurveSurface(Curve curve, NurbsSurface surface, double tolerance, double overlapTolerance) =>
            throw new NotSupportedException("The Rhino stand-in has no curve-surface intersection.");

        /// <summary>
        /// The closest points of segments p1-q1 and p2-q2, as fractions s and t along them.
        /// </summary>
        static void ClosestPoints(Point3d p1, Point3d q1, Point3d p2, Point3d q2, out double s, out double t)
        {
            Vector3d d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            double a = d1 * d1, e = d2 * d2, f = d2 * r, c = d1 * r, b = d1 * d2;
            const double eps = 1e-24;
            s = 0; t = 0;
            if (a <= eps && e <= eps) return;
            if (a <= eps) { t = Clamp(f / e); return; }
            if (e <= eps) { s = Clamp(-c / a); return; }
            double denom = a * e - b * b;
            s = denom > 1e-12 * a * e ? Clamp((b * f - c * e) / denom) : 0;
            t = (b * s + f) / e;
            if (t < 0) { t = 0; s = Clamp(-c / a); }
            else if (t > 1) { t = 1; s = Clamp((b - c) / a); }
        }

        static double Clamp(double x) => Math.Max(0, Math.Min(1, x));
    }
}
