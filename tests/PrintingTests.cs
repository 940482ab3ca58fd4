/*
 * Runs the printing components through their Solve methods on small inputs and reads their outputs
 * by position. Input path files are written into fresh temporary folders; exported G-code is read
 * back and checked. In the CSV files each row is a point and a line starting with PpathEnd closes
 * a path, with blank lines allowed between paths. Several runs use a comma-decimal culture, yet
 * the files use dots, and dotted output is still expected.
 */
using System;
using System.IO;
using System.Linq;
using Grasshopper.Kernel.Data;
using GrasshopperProjects.Printing;
using Rhino.Geometry;
using Xunit;

namespace GrasshopperProjects.Tests
{
    public class PrintingTests
    {
        static string WriteFile(string name, string text)
        {
            var file = Path.Combine(Helpers.TempFolder(), name);
            File.WriteAllText(file, text);
            return file;
        }

        static Curve Polyline(params double[] xy) =>
            new PolylineCurve(Enumerable.Range(0, xy.Length / 2).Select(i => new Point3d(xy[2 * i], xy[2 * i + 1], 0)));

        [Fact]
        public void SimulationReadsPathsRadiiAndOneRotationPerPoint()
        {
            // Six point rows, the last one after the final PpathEnd, so it joins no polyline yet
            // still counts among the six points and six rotations.
            var file = WriteFile("path.csv", "0,0,0,0,0,0.5\r\n1,0,0,0,0,0.5\r\n2,0,0,1.5707963267948966,0,0.6\r\nPpathEnd\r\n\r\n" +
                                             "0,1,1,0,0,0.7\r\n1,1,1,0,3.141592653589793,0.8\r\nPpathEnd\r\n5,5,5,0,0,1\r\n");
            var outputs = Helpers.InGermanCulture(() => new GrasshopperProjectsComponent().Solve(file));

            Assert.Equal(new[] { 3, 2 }, Helpers.Items<Polyline>(outputs[0]).Select(p => p.Count));
            // 0.6 and 0.8 are both the last and the largest sixth-column value of their paths, so
            // this check does not tell those rules apart.
            Assert.Equal(new[] { 0.6, 0.8 }, Helpers.Items<double>(outputs[1]));
            Assert.Equal(6, outputs[2]);
            var phis = Helpers.Items<Transform>(outputs[3]);
            var thetas = Helpers.Items<Transform>(outputs[4]);
            Assert.Equal(6, phis.Length);
            var y = new Point3d(0, 1, 0);
            // The third row has π/2 in its fourth column, which turns the Y axis onto Z.
            y.Transform(phis[2]);
            Assert.Equal(1, y.Z, 9);
            var x = new Point3d(1, 0, 0);
            // The fifth row, the second of the second path, has π in its fifth column, which turns
            // the X axis to -X.
            x.Transform(thetas[4]);
            Assert.Equal(-1, x.X, 9);
        }

        [Fact]
        public void BaseModelBuildsThePlateWithTwoCylindersAndRepeatsItForOtherIndices()
        {
            var component = new BaseModel();
            var plate = (Brep)component.Solve(3)[0];

            Assert.Equal("Union of 3 [-50,-50,-10 .. 200,50,100]", plate.ToString());
            Assert.Same(plate, component.Solve(9)[0]);
        }

        [Fact]
        public void AllPathsPipesEachRebuiltPathInItsOwnBranch()
        {
            var paths = new[] { Polyline(0, 0, 1, 0, 2, 1), Polyline(0, 2, 3, 2) };
            // One radius per path; the test expects six control points on each rebuilt curve, the
            // value of the last argument.
            var outputs = new AllPaths().Solve(paths, 5, new[] { 0.5, 0.25 }, 6);

            var tree = (IGH_DataTree)outputs[0];
            Assert.Equal(new[] { "{0}", "{1}" }, tree.Paths.Select(p => p.ToString()));
            var pipe = (Brep)tree.Branch(tree.Paths[1])[0];
            Assert.Equal(0.25, pipe.Radii.Single());
            var curves = Helpers.Items<Curve>(outputs[1]);
            Assert.Equal(6, curves[0].ToNurbsCurve().Points.Count);
            Assert.Equal(new Point3d(2, 1, 0), curves[0].PointAtEnd);
            Assert.Same(curves[1], pipe.Rail);
        }

        [Fact]
        public void CurrentPathTubesThePrintedPartOfThePathHoldingTheIndex()
        {
            var paths = new[] { Polyline(0, 0, 1, 0, 2, 1, 3, 1), Polyline(0, 2, 3, 2, 4, 2) };
            // Points are counted across paths: path 0 holds indices 0 to 3 and path 1 holds 4 to
            // 6. So index 5 is the second point of path 1 and the tube runs from (0,2) to (3,2),
            // while index 3 ends the tube at the last point of path 0.
            var outputs = new CurrentPath().Solve(paths, 5, new[] { 0.5, 0.25 });

            var tube = (Brep)outputs[0];
            Assert.Equal(new Point3d(0, 2, 0), tube.Rail.PointAtStart);
            Assert.Equal(new Point3d(3, 2, 0), tube.Rail.PointAtEnd);
            Assert.Equal(0.25, tube.Radii.Single());
            Assert.Equal(1, outputs[1]);

            var first = (Brep)new CurrentPath().Solve(paths, 3, new[] { 0.5, 0.25 })[0];
            Assert.Equal(new Point3d(3, 1, 0), first.Rail.PointAtEnd);
        }

        [Fact]
        public void GCodeMixesAtEachChannelChange()
        {
            // Four paths on channels 1, 2, 2 and 3, with three, two, two and two points, so nine
            // G1 moves in all.
            var file = WriteFile("paths.csv", "0,0,0\n10,0,0\n10,10,0\nPpathEnd ChannelID=1;\n0,0,1\n5,0,1\nPpathEnd ChannelID=2;\n" +
                                              "0,0,2\n5,5,2\nPpathEnd ChannelID=2;\n1,1,3\n2,2,3\nPpathEnd ChannelID=3;\n");
            // Without the trailing arguments, no .gcode file is written next to the CSV.
            new GCodePlugin().Solve(file, 500, 2000, 2.0);
            Assert.False(File.Exists(Path.ChangeExtension(file, ".gcode")));
            var outputs = Helpers.InGermanCulture(() => new GCodePlugin().Solve(file, 500, 2000, 2.0, "", true));

            var gcode = File.ReadAllLines(Path.ChangeExtension(file, ".gcode"));
            // A channel header appears only when the channel changes, so the two consecutive
            // channel 2 paths share one.
            Assert.Equal(new[] { 1, 2, 3 }, gcode.Where(l => l.StartsWith(";----------- ChanelID")).Select(l => int.Parse(l.Split(' ')[3])));
            Assert.Equal(3, gcode.Count(l => l == "M164 S0"));
            Assert.Equal(new[] { "M163 S0 P0.5", "M163 S1 P0.5", "M163 S2 P0" }, gcode.SkipWhile(l => l != ";----------- ChanelID = 2 -----------").Skip(1).Take(3));
            Assert.Contains("G1 X0.000 Y0.000 Z0.400 F2000.000; Path 0.000", gcode);
            Assert.Contains("G1 X10.000 Y10.000 Z0.400 E16.718 F500.000", gcode);
            Assert.Equal(9, gcode.Count(l => l.StartsWith("G1 X")));
            Assert.Equal(new[] { 1, 2, 2, 3 }, Helpers.Items<int>(outputs[1]));
            Assert.Equal(4, Helpers.Items<Curve>(outputs[0]).Length);
        }

        [Fact]
        public void GCodeWithoutAPathFileDoesNotRun()
        {
            var error = Assert.Throws<InvalidOperationException>(() => new GCodePlugin().Solve());
            Assert.Contains("Path", error.Message);
        }

        [Fact]
        public void ThreeAxisGCodeConnectsNearPathsAndRetractsBetweenFarOnes()
        {
            // The second path starts at (3,0.2), 0.2 from the end of the first. The last path has
            // one row with 1 in its sixth column.
            var file = WriteFile("ordered.csv", "0,0,0,0,0,0.5\r\n1,0,0,0,0,0.5\r\n2,0,0,0,0,0.5\r\n3,0,0,0,0,0.5\r\nPpathEnd\r\n\r\n" +
                                                "3,0.2,0,0,0,0.5\n3,1,0,0,0,0.5\n3,2,0,0,0,0.5\n3,3,0,0,0,0.5\nPpathEnd\n" +
                                                "9,9,0,0,0,0.5\n9,8,0,0,0,0.5\nPpathEnd\n" +
                                                "20,0,0,0,0,0.5\n20,9,0,0,0,0.5\n21,9,0,0,0,1\n21,0,0,0,0,0.5\nPpathEnd\n");
            var export = Path.Combine(Path.GetDirectoryName(file), "out.gcode");
            var outputs = Helpers.InGermanCulture(() =>
                new Grasshopper2._3AxisGCode().Solve(file, 600, 300, 1500, 0.8, 5.0, export, true, 0.5, 1.0, 2.0));

            // Four paths give three curves, which fits the first two being joined, as the Connect
            // paths line below shows. The third tube's radii still peak at 0.8, the value passed
            // after 1500, and its last radius parameter sits at the rail's end.
            Assert.Equal(3, Helpers.Items<Curve>(outputs[0]).Length);
            var tube = Helpers.Items<Brep>(outputs[1])[2];
            Assert.Equal(0.8, tube.Radii.Max(), 9);
            Assert.Equal(tube.Rail.Domain.Max, tube.RadiiParameters.Last());
            var gcode = File.ReadAllLines(export);
            Assert.Contains("G1 X3.000 Y0.200 Z0.400 ; Connect paths - Path 2", gcode);
            Assert.Equal(3, gcode.Count(l => l.EndsWith("; A- Step Retract and Back Path 2")));
            Assert.Equal("G1 X20.000 Y9.000 Z0.400 A17.5715 F600", gcode.First(l => l.StartsWith("G1 X20.000")));
            Assert.Equal("G0 X150 Y150 F1000 ; Retract tool ", gcode.Last());
        }
    }
}
