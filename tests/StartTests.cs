using System;
using System.Linq;
using Grasshopper.Kernel;
using Xunit;

namespace GrasshopperProjects.Tests
{
    public class StartTests
    {
        [Fact]
        public void PluginNamesItselfAndListsItsComponents()
        {
            var info = new GrasshopperProjectsInfo();
            var components = typeof(GrasshopperProjectsInfo).Assembly.GetTypes()
                .Where(t => typeof(GH_Component).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (GH_Component)Activator.CreateInstance(t)).ToList();

            Assert.Equal("GrasshopperProjects", info.Name);
            Assert.Equal(new Guid("817d5c38-09ef-4718-9851-d8510816e311"), info.Id);
            Assert.Equal(
                new[] { "3AxisAM", "3AxisGCode", "5AxisAMSim", "AllPaths", "BaseModel", "CurrentPath", "Extruder", "GCodePlugin", "Graph",
                        "Lissajous", "PCA", "PHCurves", "PHCurves", "Prism", "T0", "Transfinite surfaces", "TweenCurves", "ppmReader" },
                components.Select(c => c.Name).OrderBy(n => n, StringComparer.Ordinal));
            Assert.Empty(components.Single(c => c.Name == "Extruder").Solve());
            Assert.Empty(components.Single(c => c.Name == "TweenCurves").Solve());
        }
    }
}
