using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Types;
using Ordering;
using Rhino.Geometry;
using Xunit;

namespace GrasshopperProjects.Tests
{
    public class OrderingTests
    {
        /// <summary>
        /// Cost the tests expect for a blocked move, which Dijkstra only takes on its fallback
        /// pass.
        /// </summary>
        const int million = 1000000;

        static Curve Segment(double x0, double y0, double x1, double y1) =>
            new PolylineCurve(new[] { new Point3d(x0, y0, 0), new Point3d(x1, y1, 0) });

        [Fact]
        public void GraphOrdersCurveEndsOverItsTrials()
        {
            var curves = new List<Curve> { Segment(0, 0, 0, 5), Segment(2, 0.3, 2, 5.3), Segment(4, 0.1, 4, 5.1) };
            var outputs = new Graph().Solve(curves, 3);

            var order = Helpers.Items<int>(outputs[1]);
            // Integer division maps both ends of a curve to its index, so the first two entries
            // must be the two ends of one curve.
            Assert.Equal(order[0] / 2, order[1] / 2);
            Assert.Equal(order.Length, Helpers.Items<GH_Colour>(outputs[6]).Length);
            Assert.Equal(18, Helpers.Items<Line>(outputs[2]).Length);
            Assert.Equal(3, Helpers.Items<int>(outputs[4]).Length);
            Assert.Equal(0, Helpers.Items<int>(outputs[5]).Length % 2);
            Assert.All(Helpers.Items<Curve>(outputs[0]), c => Assert.Equal(1, c.Domain.Max));
        }

        [Fact]
        public void GraphRoutesThroughShortMovesAtTheirRealCost()
        {
            var curves = new List<Curve> { Segment(0, 0, 0, 5), Segment(0.5, 5, 0.5, 0) };
            var outputs = new Graph().Solve(curves, null, new List<int> { 1, 2 });

            // Start of curve 0, its end at (0,5), the start of curve 1 at (0.5,5), then its end:
            // the short hop across the top is used.
            Assert.Equal(new[] { 0, 1, 2, 3 }, Helpers.Items<int>(outputs[1]));
            Assert.Equal(new[] { 50 }, Helpers.Items<int>(outputs[4]));
        }

        [Fact]
        public void PathsBlockAMoveThatCrossesAnotherCurve()
        {
            var curves = new List<Curve> { Segment(0, 0, 0, 4), Segment(4, 0, 4, 4), Segment(2, -10, 2, 10) };
            var paths = new Paths(curves, true);

            // The move from the end of curve 0 at (0,4) to the start of curve 1 at (4,0) crosses
            // curve 2 at x=2. So both directions cost million and the stored line is the default
            // one.
            Assert.Equal(million, paths.GetDistance[1, 2]);
            Assert.Equal(million, paths.GetDistance[2, 1]);
            Assert.Equal(new Line(), paths.GetLines[1, 2]);
            Assert.Equal(1, paths.GetDistance[0, 1]);
            Assert.Equal(1019, paths.GetDistance[4, 0]);
            Assert.Equal(new Line(curves[0].PointAtStart, curves[2].PointAtStart), paths.GetLines[4, 0]);
        }

        [Fact]
        public void PathsBlockARemainingMoveThatCrossesATravelMove()
        {
            var curves = new List<Curve> { Segment(0, 0, 0, 4), Segment(2, 4, 2, 0), Segment(1, 6, 3, 6), Segment(1, 2, 3, 2) };
            var paths = new Paths(curves, true);
            Assert.Equal(400, paths.GetDistance[4, 6]);

            paths.ExcludeLines(new List<int> { 0, 1, 2, 3 });
            // Index 4 is the start of curve 2 at (1,6) and 6 the start of curve 3 at (1,2). With
            // the ends of curves 0 and 1 excluded, this move crosses y=4 between their top ends at
            // (0,4) and (2,4). The parallel move at x=3, from 5 to 7, stays clear.
            Assert.Equal(million, paths.GetDistance[4, 6]);
            Assert.Equal(400, paths.GetDistance[5, 7]);
            paths.ResetChanges();
            Assert.Equal(400, paths.GetDistance[4, 6]);

            paths.ExcludeLines(new List<int> { 0, 1 });
            paths.ExcludeLines(new List<int> { 0, 1, 3, 4 });
            paths.BackUp();
            Assert.Equal(paths.AllDistance[0, 2], paths.GetDistance[0, 2]);
        }

        [Fact]
        public void DijkstraTakesTheCheapestRouteAndMillionCostsOnlyOnTheFallbackPass()
        {
            var distances = new int[3, 3];
            distances[0, 1] = 5;
            distances[1, 2] = 5;
            distances[0, 2] = 20;
            var dijkstra = new Ordering.Dijkstra(3, distances);
            Assert.Equal(new[] { 0, 1, 2 }, dijkstra.FindShortestPath(0, 2));
            Assert.Equal(10, dijkstra.GetDistance);

            distances = new int[3, 3];
            distances[0, 1] = million;
            // Without the third argument a million-cost edge is not taken, so no path exists;
            // passing true allows it and reports its cost.
            Assert.Empty(new Ordering.Dijkstra(3, distances).FindShortestPath(0, 1));
            dijkstra = new Ordering.Dijkstra(3, distances, true);
            Assert.Equal(new[] { 0, 1 }, dijkstra.FindShortestPath(0, 1));
            Assert.Equal(million, dijkstra.GetDistance);
        }
    }
}
