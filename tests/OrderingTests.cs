using System.Collections.Generic;
using System.Linq;
using Ordering;
using Rhino.Geometry;
using Xunit;

namespace GrasshopperProjects.Tests
{
    public class OrderingTests
    {
        static Curve Segment(double x0, double y0, double x1, double y1) =>
            new PolylineCurve(new[] { new Point3d(x0, y0, 0), new Point3d(x1, y1, 0) });

        [Fact]
        public void GraphRoutesThroughShortMovesAtTheirRealCost()
        {
            var curves = new List<Curve> { Segment(0, 0, 0, 5), Segment(0.5, 5, 0.5, 0) };
            var outputs = new Graph().Solve(curves, null, new List<int> { 1, 2 });

            Assert.Equal(new[] { 0, 1, 2, 3 }, Helpers.Items<int>(outputs[1]));
            Assert.Equal(new[] { 50 }, Helpers.Items<int>(outputs[4]));
        }
    }
}
