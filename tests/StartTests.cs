/*
 * Loads Example.exe from the test output folder and runs its entry point with no arguments while
 * capturing the console. Checks the printed plugin line and the tab-separated component list.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace GrasshopperProjects.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartPrintsThePluginAndListsItsComponents()
        {
            var start = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Example.exe"));
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                Assert.Equal(0, start.EntryPoint.Invoke(null, new object[] { new string[0] }));
            }
            finally
            {
                // Restored in finally so a throwing entry point does not leave later tests writing
                // into the captured writer.
                Console.SetOut(console);
            }

            var lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal("GrasshopperProjects 817d5c38-09ef-4718-9851-d8510816e311", lines[0]);
            // Ordinal order puts digits before capitals and capitals before lowercase, so T0
            // precedes Transfinite surfaces and ppmReader comes last; PHCurves appears twice.
            Assert.Equal(
                new[] { "3AxisAM", "3AxisGCode", "5AxisAMSim", "AllPaths", "BaseModel", "CurrentPath", "Extruder", "GCodePlugin", "Graph",
                        "Lissajous", "PCA", "PHCurves", "PHCurves", "Prism", "T0", "Transfinite surfaces", "TweenCurves", "ppmReader" },
                lines.Skip(1).Select(l => l.Split('\t')[0]).OrderBy(n => n, StringComparer.Ordinal));
            Assert.Contains("PHCurves\tPHCurves\tCategory\tGrasshopper2.PHCurves", lines);
        }
    }
}
