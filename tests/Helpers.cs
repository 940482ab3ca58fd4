using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace GrasshopperProjects.Tests
{
    static class Helpers
    {
        public static string TempFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static T[] Items<T>(object output) => ((IEnumerable)output).Cast<T>().ToArray();

        /// <summary>
        /// Runs under a culture whose decimal separator is a comma.
        /// </summary>
        public static T InGermanCulture<T>(Func<T> run)
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try { return run(); }
            finally { CultureInfo.CurrentCulture = culture; }
        }
    }

    /// <summary>
    /// Runs in a new temporary folder holding D:/Models/3Axis, for the components that use D:// paths.
    /// </summary>
    class WorkingFolder : IDisposable
    {
        readonly string previous = Environment.CurrentDirectory;

        public WorkingFolder()
        {
            Environment.CurrentDirectory = Helpers.TempFolder();
            Directory.CreateDirectory("D:/Models/3Axis");
        }

        public void Dispose() => Environment.CurrentDirectory = previous;
    }

    [CollectionDefinition("WorkingFolder", DisableParallelization = true)]
    public class WorkingFolderCollection { }
}
