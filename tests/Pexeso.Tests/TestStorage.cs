using System;
using System.IO;
using System.Runtime.CompilerServices;
using Pexeso;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Pexeso.Tests
{
    /// <summary>
    /// Points the stand-ins' storage root at a fresh folder for this test run, and writes sets.
    /// </summary>
    static class TestStorage
    {
        [ModuleInitializer]
        internal static void Init()
        {
            Environment.SetEnvironmentVariable("PEXESO_STORAGE", Path.Combine(Path.GetTempPath(), "pexeso-tests-" + Guid.NewGuid().ToString("N")));
        }

        /// <summary>
        /// Creates a set folder with the given files (name, text) and returns its folder name.
        /// </summary>
        public static string NewSet(string name, params (string file, string text)[] files)
        {
            var folder = Path.Combine(FileUtils.GetOrCreateSetsFolder(), name);
            Directory.CreateDirectory(folder);
            foreach (var (file, text) in files)
                File.WriteAllText(Path.Combine(folder, file), text);
            return name;
        }
    }
}
