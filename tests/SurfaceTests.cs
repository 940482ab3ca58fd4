using System.Linq;
using Rhino.Geometry;
using TransfiniteSurfaces;
using Xunit;

namespace GrasshopperProjects.Tests
{
    public class SurfaceTests
    {
        [Fact]
        public void TransfiniteSurfaceMeetsItsBoundaryCurves()
        {
            var outputs = new Transfinite2().Solve(null, null, null, null, 4);
            var surface = Helpers.Items<NurbsSurface>(outputs[0]).Single();
            var curves = Helpers.Items<Curve>(outputs[1]);

            var corners = string.Join(" ", curves[0].PointAtStart, curves[0].PointAtEnd, curves[1].PointAtStart, curves[1].PointAtEnd);
            Assert.Equal("NurbsSurface 5x5 corners " + corners, surface.ToString());
        }
    }
}
