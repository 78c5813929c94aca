// Stand-in for Xamarin.Essentials' Preferences: key/value settings kept in one XML file
// beside the app's files folder (Android's shared_prefs), read once for each storage root.
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object sync = new object();
        static string loadedPath;
        static XElement loaded;

        static string FilePath => Path.Combine(Path.GetDirectoryName(FileSystem.AppDataDirectory), "shared_prefs", "preferences.xml");

        static XElement Load()
        {
            if (loadedPath != FilePath)
            {
                loadedPath = FilePath;
                loaded = File.Exists(loadedPath) ? XElement.Load(loadedPath) : new XElement("map");
            }
            return loaded;
        }

        static string GetRaw(string key)
        {
            lock (sync)
                return Load().Elements("item").FirstOrDefault(e => (string)e.Attribute("key") == key)?.Value;
        }

        static void SetRaw(string key, string value)
        {
            lock (sync)
            {
                var xml = Load();
                xml.Elements("item").Where(e => (string)e.Attribute("key") == key).Remove();
                xml.Add(new XElement("item", new XAttribute("key", key), value));
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                xml.Save(FilePath);
            }
        }

        public static string Get(string key, string defaultValue) => GetRaw(key) ?? defaultValue;

        public static bool Get(string key, bool defaultValue) => bool.TryParse(GetRaw(key), out var v) ? v : defaultValue;

        public static int Get(string key, int defaultValue) => int.TryParse(GetRaw(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

        public static double Get(string key, double defaultValue) => double.TryParse(GetRaw(key), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

        /// <summary>
        /// A null value is written here as an empty item, so a later Get gives an empty string
        /// rather than the default; Xamarin.Essentials instead removes the key when the value is
        /// null.
        /// </summary>
        public static void Set(string key, string value) => SetRaw(key, value);

        public static void Set(string key, bool value) => SetRaw(key, value.ToString());

        public static void Set(string key, int value) => SetRaw(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, double value) => SetRaw(key, value.ToString("R", CultureInfo.InvariantCulture));
    }
}
