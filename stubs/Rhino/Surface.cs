// Stand-in for RhinoCommon's NurbsSurface (Rhino 3D, the CAD host): a grid of control points,
// made from given control points or interpolated through given points. Only what the plug-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    public class NurbsSurface
    {
        readonly Point3d[,] grid;

        NurbsSurface(Point3d[,] grid) { this.grid = grid; }

        /// <summary>
        /// The points are the control points, row by row: vCount points make one row.
        /// </summary>
        public static NurbsSurface CreateFromPoints(IEnumerable<Point3d> points, int uCount, int vCount, int uDegree, int vDegree)
        {
            var pts = points.ToArray();
            var grid = new Point3d[uCount, vCount];
            for (int i = 0; i < uCount; i++)
                for (int j = 0; j < vCount; j++) grid[i, j] = pts[i * vCount + j];
            return new NurbsSurface(grid);
        }

        /// <summary>
        /// The surface passes through the points, given row by row: each row is interpolated
        /// along v, then each column of the result along u, at parameters one apart.
        /// </summary>
        public static NurbsSurface CreateThroughPoints(IEnumerable<Point3d> points, int uCount, int vCount, int uDegree, int vDegree, bool uClosed, bool vClosed)
        {
            var grid = CreateFromPoints(points, uCount, vCount, uDegree, vDegree).grid;
            Interpolate(grid, vCount, uCount, vDegree, (i, j) => grid[i, j], (i, j, p) => grid[i, j] = p);
            Interpolate(grid, uCount, vCount, uDegree, (j, i) => grid[i, j], (j, i, p) => grid[i, j] = p);
            return new NurbsSurface(grid);
        }

        static void Interpolate(Point3d[,] grid, int count, int lines, int degree, Func<int, int, Point3d> get, Action<int, int, Point3d> set)
        {
            degree = Math.Min(degree, count - 1);
            var knots = Curve.InterpolationKnots(count, degree);
            for (int line = 0; line < lines; line++)
            {
                var row = Enumerable.Range(0, count).Select(k => get(line, k)).ToArray();
                var cps = Curve.Solve(row, knots, degree);
                for (int k = 0; k < count; k++) set(line, k, cps[k]);
            }
        }

        // Used only by Paths2, which no component uses: two compatible curves, such as two lines.
        public static NurbsSurface CreateRuledSurface(Curve curveA, Curve curveB)
        {
            if (curveA.cps.Length != curveB.cps.Length || curveA.degree != curveB.degree)
                throw new NotSupportedException("The Rhino stand-in rules only curves of one structure.");
            var grid = new Point3d[2, curveA.cps.Length];
            for (int j = 0; j < curveA.cps.Length; j++) { grid[0, j] = curveA.cps[j]; grid[1, j] = curveB.cps[j]; }
            return new NurbsSurface(grid);
        }

        public override string ToString()
        {
            int u = grid.GetLength(0) - 1, v = grid.GetLength(1) - 1;
            return "NurbsSurface " + (u + 1) + "x" + (v + 1) + " corners " +
                string.Join(" ", grid[0, 0], grid[0, v], grid[u, 0], grid[u, v]);
        }
    }
}

namespace Rhino.Geometry.Collections
{
    // Only as KnotExtensions needs it: an enumerable list of knot values.
    public class NurbsSurfaceKnotList : IEnumerable<double>
    {
        readonly List<double> knots = new List<double>();

        public IEnumerator<double> GetEnumerator() => knots.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
