// Plain stand-in for Android.OS (Bundle, Build.VERSION, StrictMode, Environment), written from
// the Droid code's callers. The device storage is a folder: the storage root, read at each use
// from the environment variable PEXESO_STORAGE (default <temp>/pexeso-storage).
using System;
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public ICollection<string> KeySet() => values.Keys;

        public object Get(string key) => values.TryGetValue(key, out var value) ? value : null;

        public void Put(string key, object value) => values[key] = value;
    }

    public enum BuildVersionCodes
    {
        Q = 29
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>Android 10.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    public static class StrictMode
    {
        public sealed class VmPolicy
        {
            private VmPolicy()
            {
            }

            public sealed class Builder
            {
                public VmPolicy Build() => new VmPolicy();
            }
        }

        /// <summary>Nothing is checked here, so any policy will do.</summary>
        public static void SetVmPolicy(VmPolicy policy)
        {
        }
    }

    public static class Environment
    {
        public const string DirectoryDocuments = "Documents";

        /// <summary>
        /// The stand-in device's storage folder (not an Android API): PEXESO_STORAGE, else
        /// &lt;temp&gt;/pexeso-storage. Read at each use.
        /// </summary>
        public static string StorageRoot
        {
            get
            {
                var root = System.Environment.GetEnvironmentVariable("PEXESO_STORAGE");
                if (string.IsNullOrEmpty(root))
                    root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pexeso-storage");
                return System.IO.Path.GetFullPath(root);
            }
        }

        /// <summary>&lt;storage root&gt;/&lt;type&gt;, not created.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            return new Java.IO.File(System.IO.Path.Combine(StorageRoot, type));
        }
    }
}
