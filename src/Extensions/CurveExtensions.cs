using System.Collections.Generic;
using Rhino.Geometry;

namespace Extensions
{
    public static class CurveExtensions
    {
        /// <summary>
        /// Sets the domain to 0..1, so PointAt(0) is the start and PointAt(1) the end.
        /// </summary>
        public static void Reparameterize(this Curve curve)
        {
            curve.Domain = new Interval(0, 1);
        }

        public static void Reparameterize(this List<Curve> curves)
        {
            foreach (var curve in curves)
            {
                curve.Reparameterize();
            }
        }
    }
}
