// Stand-in for the Xamarin.Essentials library (platform init, app data folder, version
// tracking), written from Pexeso's callers. It runs off a phone: the app data folder is the
// Android stand-in's files folder under the storage root (environment variable
// PEXESO_STORAGE), and the version comes from the app's assembly.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// Called from MainActivity.OnCreate. Takes the activity and bundle as plain objects,
        /// as this library cannot reference the Android types; there is nothing to set up.
        /// </summary>
        public static void Init(object activity, object bundle)
        {
        }
    }

    public static class FileSystem
    {
        /// <summary>&lt;storage root&gt;/files, read anew on every get.</summary>
        public static string AppDataDirectory
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("PEXESO_STORAGE");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Path.GetTempPath(), "pexeso-storage");
                return Path.Combine(root, "files");
            }
        }
    }

    public static class VersionTracking
    {
        private static Version version;

        /// <summary>Records the version of the assembly that calls it (the app).</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Track()
        {
            version = Assembly.GetCallingAssembly().GetName().Version;
        }

        private static Version Version =>
            version ?? Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0, 0, 0);

        /// <summary>"Major.Minor.Build" of the tracked assembly.</summary>
        public static string CurrentVersion => Version.ToString(3);

        /// <summary>The revision of the tracked assembly.</summary>
        public static string CurrentBuild => Math.Max(Version.Revision, 0).ToString();
    }
}
