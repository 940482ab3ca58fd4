/*
 * Copies Rhino surface knot vectors into plain lists so that LINQ can compare them.
 */
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Rhino.Geometry.Collections;

namespace Extensions
{
    public static class KnotExtensions
    {
        public static List<double> ToList(this NurbsSurfaceKnotList knots)
        {
            List<double> list = new List<double>();

            foreach (var kn in knots)
            {
                list.Add(kn);
            }

            return list;
        }

        /// <summary>
        /// Except returns each value of the first list that is absent from the second, once only,
        /// using exact double equality: [0,0,1,2,2] minus [0,1] gives [2].
        /// </summary>
        public static List<double> DistinctKnots(this NurbsSurfaceKnotList knots, NurbsSurfaceKnotList knots2)
        {
            var list1 = knots.ToList();
            var list2 = knots2.ToList();
            return list1.Except(list2).ToList();
        }
    }
}
