/*
 * Runs components that read and write fixed D:/ paths inside a WorkingFolder. It gives each run a
 * fresh temporary current directory with D:/Models/3Axis created. The shared collection turns off
 * parallel runs because the current directory belongs to the whole process. Afterwards the
 * exported simulation CSV, G-code and log files are read back from those paths and checked.
 */
using System.IO;
using System.Linq;
using Rhino.Geometry;
using Xunit;

namespace GrasshopperProjects.Tests
{
    /// <summary>
    /// Components that read and write D:// paths, each run in its own working folder.
    /// </summary>
    [Collection("WorkingFolder")]
    public class WorkingFolderTests
    {
        [Fact]
        public void PrismTubesItsLinesAndExportsGCodeAndSimulation()
        {
            using (new WorkingFolder())
            {
                // Numbers are expected with dots even under the comma-decimal culture, as the CSV
                // and G-code lines checked below show.
                var outputs = Helpers.InGermanCulture(() => new Prism().Solve(4.0, 6.0, 2.0, 0.5, 600.0, 1, true, true, "block"));

                var tubes = Helpers.Items<Brep>(outputs[0]);
                Assert.Equal(12, tubes.Length);
                Assert.Equal(new Point3d(-2, -2.5, -0.5), tubes[0].Rail.PointAtStart);
                Assert.Equal(new Point3d(2, -2.5, -0.5), tubes[0].Rail.PointAtEnd);
                var simulation = File.ReadAllLines("D:/blockPrism.csv");
                Assert.Equal(12, simulation.Count(l => l == "PpathEnd"));
                Assert.Equal("2.000,-1.500,-0.500,0,0,0.500", simulation[3]);
                var gcode = File.ReadAllLines("D:/block.gcode");
                Assert.Contains("G0 X-10.000 Y-10.000 Z10.500 F1500 ; Path 0", gcode);
                Assert.Contains("G1 X2.000 Y-1.500 Z0.000 A6.4968 ; Connect paths - Path 2", gcode);
                Assert.Equal("G0 X150 Y150 F1000 ; Retract tool ", gcode.Last());
            }
        }

        [Fact]
        public void ThreeAxisOrdersTheAccessibleCurvesIntoPrintPaths()
        {
            using (new WorkingFolder())
            {
                // Three curves separated by End lines, the middle one a single point; the test
                // expects two curves back.
                File.WriteAllText("D:/Models/3Axis/Column2Ppaths.csv", "0,0,0\r\n4,0,0\r\nEnd\r\n7,7,7\r\nEnd\r\n0,0,2\n4,0,2\nEnd\n");
                var outputs = Helpers.InGermanCulture(() => new Grasshopper2._3AxisAM().Solve(1));

                Assert.Equal(2, Helpers.Items<Curve>(outputs[0]).Length);
                Assert.Single(Helpers.Items<Brep>(outputs[2]));
                var rows = File.ReadAllLines("D:/Models/3Axis/OrderedPpaths.csv");
                // Rows 0 and 5 hold points written with three decimals, and the twelfth row closes
                // the path.
                Assert.Equal(12, rows.Length);
                Assert.Equal("4.000,0.000,0.400,0,0,0.400", rows[0]);
                Assert.Equal("2.000,0.000,0.400,0,0,0.400", rows[5]);
                Assert.Equal("PpathEnd", rows[11]);
                Assert.Contains("PathCount = 1", File.ReadAllText("D:/Models/3Axis/Log.txt"));
                Assert.StartsWith("22 curve points", File.ReadAllText("D:/Models/3Axis/Log-Accessibility.txt"));
            }
        }
    }
}
