/*
 * Keeps app values as strings in Xamarin.Essentials Preferences. A list is stored as one string
 * joined by a separator, and LoadList splits it back while dropping empty parts. AddToList is a
 * load, add-if-absent, save round trip. Keys for files waiting to be deleted are built by joining
 * path parts under "FilesForDelete/".
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

namespace Pexeso
{
    /// <summary>
    /// Hodnoty aplikace v Preferences; seznamy jsou texty oddělené středníkem (odložená mazání
    /// sad a souborů).
    /// </summary>
    public static class AppSettings
    {
        public static string Get(string key) => Preferences.Get(key, "");

        /// <summary>
        /// Takes the value before the key, which is the reverse of the argument order of
        /// Preferences.Set.
        /// </summary>
        public static void Set(string value, string key) => Preferences.Set(key, value);

        public static List<string> LoadList(string key, char separator = ';')
        {
            // A missing key reads as empty and yields an empty list, and "a;;b;" yields just a and
            // b.
            return Get(key).Split(separator).Where(s => !string.IsNullOrEmpty(s)).ToList();
        }

        public static void SaveList(string key, List<string> list, char separator = ';')
        {
            Set(string.Join(separator.ToString(), list), key);
        }

        public static void AddToList(string key, string value, char separator)
        {
            var list = LoadList(key, separator);
            // A value already in the list is not added again, but the list is written back either
            // way.
            if (!list.Contains(value))
                list.Add(value);
            SaveList(key, list, separator);
        }

        /// <summary>
        /// Klíč seznamu souborů čekajících na smazání ve složce, např. "FilesForDelete/sets/rok".
        /// </summary>
        public static string GetFilesForDeleteAppSettingsKey(params string[] path)
        {
            return "FilesForDelete/" + string.Join("/", path);
        }

        public static List<string> GetListOfFilesForDelete(string appSettingsKey) => LoadList(appSettingsKey);

        public static List<string> GetListOfFilesForDelete(string folder, string setName) => GetListOfFilesForDelete(GetFilesForDeleteAppSettingsKey(folder, setName));
    }
}
