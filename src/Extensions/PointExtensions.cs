/*
 * Converts Rhino points between 2D and 3D, and moves a 3D point along one axis. Each method
 * returns new values.
 */
using Rhino.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace Extensions
{
    public static class PointExtensions
    {
        #region Point 변환
        /// <summary>
        /// Drops Z, so a round trip through ToPoint3d puts the point at Z = 0: (1,2,5) comes back
        /// as (1,2,0).
        /// </summary>
        public static Point2d ToPoint2d(this Point3d point)
        {
            return new Point2d(point.X, point.Y);
        }

        public static Point3d ToPoint3d(this Point2d point)
        {
            return new Point3d(point.X, point.Y, 0);
        }

        /// <summary>
        /// Returns List<Point2d> from List<Point3d>
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public static List<Point2d> ToPoint2d(this IEnumerable<Point3d> point)
        {
            // Builds a new list in input order; an empty sequence gives an empty list.
            List<Point2d> list = new List<Point2d>();
            foreach (Point3d p in point)
            {
                list.Add(new Point2d(p.X, p.Y));
            }
            return list;
        }

        /// <summary>
        /// Returns List<Point3d> from List<Point2d>
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public static List<Point3d> ToPoint3d(this IEnumerable<Point2d> point)
        {
            // Places each point on the XY plane at Z = 0 and keeps the input order.
            List<Point3d> list = new List<Point3d>();
            foreach (Point2d p in point)
            {
                list.Add(new Point3d(p.X, p.Y, 0));
            }
            return list;
        }

        /// <summary>
        /// Point3d is a value type, so the caller's point is unchanged and a moved copy is
        /// returned: (1,2,3).MoveX(4) gives (5,2,3).
        /// </summary>
        public static Point3d MoveX(this Point3d point, double translation_x)
        {
            return new Point3d(point.X + translation_x, point.Y, point.Z);
        }

        public static Point3d MoveY(this Point3d point, double translation_y)
        {
            return new Point3d(point.X, point.Y + translation_y, point.Z);
        }

        public static Point3d MoveZ(this Point3d point, double translation_z)
        {
            return new Point3d(point.X, point.Y, point.Z + translation_z);
        }
        #endregion
    }
}
