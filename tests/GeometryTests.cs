/*
 * Runs Grasshopper components directly through Solve with plain arguments, then reads its outputs
 * by index, unpacks lists with Helpers.Items and compares them with hand-worked numbers. Both
 * theories build each of the two PHCurves components through Activator.CreateInstance, so both
 * must keep the same argument order and output slots. Some checks compare geometry through its
 * ToString text, so they rely on those formats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using TransfiniteSurfaces;
using Xunit;

namespace GrasshopperProjects.Tests
{
    public class GeometryTests
    {
        [Fact]
        public void PCAGivesThePointsAlongTheirTwoMainAxes()
        {
            var points = new[] { new Point3d(3, 0, 5), new Point3d(-3, 0, 5), new Point3d(0, 1, 5), new Point3d(0, -1, 5) };
            // Absolute values are compared because a principal axis may point either way. Z is 0
            // because the centroid (0,0,5) drops out and all the points lie in one plane.
            var result = Helpers.Items<Point3d>(new PCA().Solve(points)[0]);

            Assert.Equal(new[] { 3.0, 3, 0, 0 }, result.Select(p => Math.Round(Math.Abs(p.X), 9)));
            Assert.Equal(new[] { 0.0, 0, 1, 1 }, result.Select(p => Math.Round(Math.Abs(p.Y), 9)));
            Assert.All(result, p => Assert.Equal(0, p.Z));
        }

        [Theory]
        [InlineData(typeof(PHCurves))]
        [InlineData(typeof(Grasshopper2.PHCurves))]
        public void PHCurveLegsHaveTheMiddleOneAsTheGeometricMean(Type component)
        {
            var outputs = ((GH_Component)Activator.CreateInstance(component)).Solve(1.0, 2.0, 0.0, 1.0);

            // L0 = 1/3 and L2 = 5/3 give sqrt(5/9) ≈ 0.745, which prints as 0.75, the same as L1.
            Assert.Equal(new[] { "L0 = 0.33 \n", "L1 = 0.75 \n", "L2 = 1.67 \n", "0.75 = 0.75 \n" }, Helpers.Items<string>(outputs[2]));
            var cubic = (Curve)outputs[0];
            Assert.Equal(0, cubic.PointAtEnd.DistanceTo(new Point3d(2, 5.0 / 3, 0)), 9);
            var hodograph = Helpers.Items<Line>(outputs[3]);
            Assert.Equal(21, hodograph.Length);
            Assert.Equal(new Point3d(1, 0, 0), hodograph[0].To);
        }

        [Theory]
        [InlineData(typeof(PHCurves))]
        [InlineData(typeof(Grasshopper2.PHCurves))]
        public void PHCurvesOnNearlyParallelOrEqualInputSetNoOutput(Type component)
        {
            var ph = (GH_Component)Activator.CreateInstance(component);

            // A last argument of 0.001 counts as nearly parallel, and 1, 1.05, 1, 1 as equal
            // input, so every output slot must be null.
            Assert.All(ph.Solve(1.0, 2.0, 0.0, 0.001), Assert.Null);
            Assert.All(ph.Solve(1.0, 1.05, 1.0, 1.0), Assert.Null);
        }

        [Fact]
        public void PpmReaderMakesOnePointPerRGBTriple()
        {
            var lines = new List<string> { "255 0 0 0 255 0 ", " 10  20 30 40" };
            // The numbers run on across line breaks and extra spaces, so the second line completes
            // the third triple, and the lone 40 left over makes no point.
            var points = Helpers.Items<Point3d>(new ppmReader().Solve(lines)[0]);

            Assert.Equal(new[] { new Point3d(255, 0, 0), new Point3d(0, 255, 0), new Point3d(10, 20, 30) }, points);
        }

        [Fact]
        public void TransfiniteSurfaceMeetsItsBoundaryCurves()
        {
            // With all curve inputs null, a surface is still built. Its printed corners, grid
            // [0,0], [0,v], [u,0] and [u,v], must equal the ends of the first two curves in output
            // 1, in that order.
            var outputs = new Transfinite2().Solve(null, null, null, null, 4);
            var surface = Helpers.Items<NurbsSurface>(outputs[0]).Single();
            var curves = Helpers.Items<Curve>(outputs[1]);

            var corners = string.Join(" ", curves[0].PointAtStart, curves[0].PointAtEnd, curves[1].PointAtStart, curves[1].PointAtEnd);
            Assert.Equal("NurbsSurface 5x5 corners " + corners, surface.ToString());
            Assert.Equal(25, Helpers.Items<Point3d>(outputs[4]).Length);
            // Index 12 is the middle of the 25 points, the centre of a 5 by 5 grid.
            Assert.Equal(new Point3d(5, 2.75, 0.5625), Helpers.Items<Point3d>(outputs[2])[12]);
        }

        [Fact]
        public void LissajousSamplesTheCurveLiftedAboveTheGround()
        {
            var outputs = new Grasshopper2.Lissajous().Solve(1, 2, 3, 0.0, Math.PI / 2, 0.0, 0.5);

            var points = Helpers.Items<Point3d>(outputs[2]);
            Assert.Equal(629, points.Length);
            // Y is compared to 9 places because it only comes near zero in floating point.
            Assert.Equal(1, points[0].X);
            Assert.Equal(0, points[0].Y, 9);
            Assert.Equal(2.5, points[0].Z);
            Assert.Empty(Helpers.Items<Brep>(outputs[0]));
            Assert.Empty(Helpers.Items<string>(outputs[1]));
        }

        [Fact]
        public void T0BuildsFourPatchesSharingTheirEdges()
        {
            var outputs = new Grasshopper2.T0().Solve();

            // Skip(3) drops the type name, the size and the word corners, leaving four corner
            // points. Patch 0's last two corners must equal patch 1's first two, so the two
            // patches share an edge.
            var corners = Helpers.Items<NurbsSurface>(outputs[0]).Select(s => s.ToString().Split(' ').Skip(3).ToArray()).ToArray();
            Assert.Equal(4, corners.Length);
            Assert.Equal(corners[0].Skip(2), corners[1].Take(2));
            Assert.Equal(21, Helpers.Items<Line>(outputs[1]).Length);
            Assert.Equal(84, Helpers.Items<Line>(outputs[2]).Length);
        }
    }
}
