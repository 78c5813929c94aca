/*
 * Finds card-set files in two places: images embedded as manifest resources in this assembly, and
 * per-set folders under the app data "sets" directory. A leading "~" marks an embedded item
 * throughout. Listing methods add it to resource names, and the readers strip it before asking the
 * assembly, while names without it go to the file system. Sets and files that AppSettings lists
 * for deletion are hidden from listings and are physically removed when GetSetsList or
 * TryDeleteSetFilesForDelete runs. Other helpers read and write XML and streams, clean
 * user-entered names, and create a new set folder after asking the user for a name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Pexeso
{
    public class FileUtils
    {
        /// <summary>
        /// Manifest resource names join folder parts with dots, so every embedded path here is
        /// built with "." instead of a path separator.
        /// </summary>
        public const string AssemblyName = "Pexeso";
        public const string InternalImagesRoot = "Pexeso.Images";

        public const string CardsDefaultBack = InternalImagesRoot + ".back.png";
        public const string XmlIcon = InternalImagesRoot + ".xml.png";
        public const string AudioIcon = InternalImagesRoot + ".audio.png"; 
        public const string FileIcon = InternalImagesRoot + ".file.png";
        public const string CardsSetsFolder = InternalImagesRoot + ".Sets";
        public const string AvatarsFolder = InternalImagesRoot + ".Avatars";
        public const string IconsFolder = InternalImagesRoot + ".Icons";
        public const string AudioFolder = AssemblyName + ".Audio";

        /// <summary>
        /// Subfolder of the app data directory that holds user card sets, one directory per set.
        /// </summary>
        public const string SetsFolderName = "sets";
        public const string ExportsFolderName = "exports";

        /// <summary>
        /// For example, "rok" gives "Pexeso.Images.Sets.rok", the dotted prefix shared by every
        /// resource of that embedded set.
        /// </summary>
        public static string CardSetFolder(string setName) { return CardsSetsFolder + "." + setName; }
        public static string CardAvatarPath(string avatarFileName) { return AvatarsFolder + "." + avatarFileName; }
        public static string GetAudioPath(string audioFileName) { return AudioFolder + "." + audioFileName; }

        #region Resources

        public static ImageSource LoadResImage(string filePath)
        {
            // Resources are always read from the assembly that contains FileUtils.
            Assembly assembly = typeof(FileUtils).GetTypeInfo().Assembly;
            return ImageSource.FromResource(filePath, assembly);
        }

        public static string[] GetResFilesInFolder(string folder)
        {
            Assembly assembly = typeof(FileUtils).GetTypeInfo().Assembly;
            string[] resFiles = assembly.GetManifestResourceNames();

            // The appended "." stops a folder from matching a sibling whose name merely starts the
            // same way, so "X.a" does not pick up "X.ab.png". The full resource names are
            // returned, prefix included.
            string[] imageFiles = resFiles.Where(r => r.StartsWith(folder + ".")).ToArray();
            return imageFiles;
        }

        #endregion

        public static List<string> LoadResImageNames(string cardsSetName)
        {
            // Embedded set names come from GetSetsListInternal with a "~" prefix, which is removed
            // before building the resource folder.
            cardsSetName = cardsSetName.TrimStart(new char[] { '~' });

            string[] imageFiles = GetResFilesInFolder(CardSetFolder(cardsSetName));
            return imageFiles.ToList();
        }

        public static string GetSetPath(string setName)
        {
            return Path.Combine(FileSystem.AppDataDirectory, SetsFolderName, setName);
        }

        public static string GetSetFilePath(string setName, string fileName)
        {
            return Path.Combine(FileSystem.AppDataDirectory, SetsFolderName, setName, fileName);
        }

        public static bool FileInSetExists(string setName, string fileName)
        {
            return File.Exists(GetSetFilePath(setName, fileName));            
        }

        /// <summary>
        /// Returns full paths of the set folder's files, leaving out every file whose name is in
        /// the set's delete list in AppSettings.
        /// </summary>
        public static List<string> LoadImagesInSet(string cardsSetName)
        {
            var dirPath = GetSetPath(cardsSetName);
            if (String.IsNullOrEmpty(dirPath))
                return null;

            List<string> files = Directory.GetFiles(dirPath).ToList();

            var fileNames = AppSettings.GetListOfFilesForDelete(SetsFolderName, cardsSetName);

            if (fileNames.Count > 0)
            {
                files = files.Where(f => !fileNames.Contains(Path.GetFileName(f))).ToList();
            }
            return files;
        }

        /// <summary>
        /// For "~" sets, each resource name gets "~" back so that GetImage and GetFileStream later
        /// read it from the assembly. Other sets give plain disk paths.
        /// </summary>
        public static List<string> GetFilesInSet(string cardsSetName)
        {
            if (cardsSetName.StartsWith("~"))
                return LoadResImageNames(cardsSetName).Select(s => "~" + s).ToList();
            return LoadImagesInSet(cardsSetName);
        }

        /// <summary>
        /// Vrátí celou cestu k souboru, který se nachází v určení podsložce množiny karet (adresáři).
        /// </summary>
        public static CardFileInfo GetFileInSet(string setFolderName, string fileName, bool errorWhenFolderNotFound)
        {
            string s;
            // For "~rok" and "a.png", the lookup name is "Pexeso.Images.Sets.rok.a.png", and the
            // parsed result carries the "~" prefix. An unknown resource falls through to null,
            // because errorWhenFolderNotFound only applies to disk sets.
            if (setFolderName.StartsWith("~"))   //Pexeso resource
            {
                s = CardSetFolder(setFolderName.TrimStart(new char[] { '~' })) + "." + fileName;
                if(typeof(FileUtils).GetTypeInfo().Assembly.GetManifestResourceNames().Any(r => r == s))
                    return CardFileInfo.Parse("~" + CardSetFolder(setFolderName.TrimStart(new char[] { '~' })) + "." + fileName);
            }
                
            else if (!Directory.Exists(GetSetPath(setFolderName)))
            {
                // Only a missing disk folder can throw. A missing file inside an existing folder
                // returns null at the end.
                if (errorWhenFolderNotFound)
                {
                    throw new Exception("Folder '" + setFolderName + "' not found");
                }
                else
                    return null;
            }
            else
            {
                s = GetSetFilePath(setFolderName, fileName);
                if (File.Exists(s))
                    return CardFileInfo.Parse(s);
            }
            return null;
        }

        public static string GetFolder(params string[] path)
        {
            return Path.Combine(Utils.Insert(path, 0, FileSystem.AppDataDirectory));
        }

        public static string GetFolderName(string directoryPath)
        {
            DirectoryInfo parentFolder = new DirectoryInfo(directoryPath);
            // DirectoryInfo.Name is the last segment of the given path and needs no disk access.
            return parentFolder?.Name;
        }

        /// <summary>
        /// Lists the set folder names on disk and, along the way, deletes every folder named in the
        /// "SetsForDelete" list. A deleted folder is removed from that list, and a folder whose
        /// deletion fails stays listed for a later call. Neither kind appears in the result. When
        /// asked, embedded "~" sets are appended after the disk sets.
        /// </summary>
        public static List<string> GetSetsList(bool internalSetsToo = false)
        {
            var setList = new List<string>();
            var setsFolder = Path.Combine(FileSystem.AppDataDirectory, SetsFolderName);
            if (Directory.Exists(setsFolder))
            {
                string[] directories = Directory.GetDirectories(setsFolder);
                var list = AppSettings.LoadList("SetsForDelete");
                // Comparing with this count lets the list be written back only when at least one
                // folder was actually deleted.
                int oldCount = list.Count;

                foreach (string f in directories)
                {
                    DirectoryInfo dir = new DirectoryInfo(f);
                    if (list.Contains(dir.Name))
                    {
                        try
                        {
                            string name = dir.Name;
                            // When the folder still can't go (a file in use), the name stays in
                            // the list and is retried on a later call.
                            dir.Delete(true);
                            list.Remove(name);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                        setList.Add(dir.Name);
                }
                if (oldCount != list.Count)
                {
                    AppSettings.SaveList("SetsForDelete", list);
                }
            }
            if (internalSetsToo)
                setList.AddRange(GetSetsListInternal());
            return setList;
        }

        public static List<string> GetInternalFilesList(string root)
        {
            // Example: with root "Pexeso.Images.Sets", the resource "Pexeso.Images.Sets.rok.a.png"
            // loses the root and its dot to give "rok.a.png", is cut at its first dot to "rok",
            // and becomes "~rok". Distinct collapses the many files of one set into a single name.
            var list = GetResFilesInFolder(root) //"Pexeso.Images.Sets"
                .Select(x => x.Substring(root.Length + 1))   //"Pexeso.Images.Sets" = 18
                .Select(f => "~" + f.Substring(0, f.IndexOf('.')))  //rok.*, vyškov.*, ... -->  rok     //"naši kapitáni.*", --> naši kapitáni
                .Distinct()
                .OrderBy(x => x);
            return list.ToList();
        }

        public static List<string> GetSetsListInternal()
        {
            return GetInternalFilesList(CardsSetsFolder);
        }

        /// <summary>
        /// Null or empty names give null. "~" names load from the assembly, and anything else is
        /// treated as a file path.
        /// </summary>
        public static ImageSource GetImage(string fileName)
        {
            if (String.IsNullOrEmpty(fileName))
                return null;

            if (!fileName.StartsWith("~"))
                return ImageSource.FromFile(fileName);
            else
                return LoadResImage(fileName.TrimStart(new char[] { '~' }));
        }

        /// <summary>
        /// Returns null for an empty name or a missing disk file, and for an unknown resource name,
        /// which GetManifestResourceStream reports as null. The caller owns the returned stream.
        /// </summary>
        public static Stream GetFileStream(string filePath)
        {
            if (String.IsNullOrEmpty(filePath))
                return null;

            if (filePath.StartsWith("~"))
                return typeof(FileUtils).GetTypeInfo().Assembly.GetManifestResourceStream(filePath.TrimStart(new char[] { '~' }));
            if (!File.Exists(filePath))
                return null;

            return File.OpenRead(filePath);
        }

        public static XElement LoadXml(string filePath)
        {
            // The stream is disposed once parsing ends. A null stream means null is returned
            // without parsing.
            using (var fs = GetFileStream(filePath))
            {
                if (fs != null)
                    return XElement.Load(fs);
            }
            return null;
        }

        public static void SaveXml(string filePath, XElement xml)
        {
            // The old file is removed first, so the XML is written into a fresh file.
            if (File.Exists(filePath))
                File.Delete(filePath);
            using (var f = File.Create(filePath))
            {
                if (f != null)
                    xml.Save(f);
            }
        }

        public static async Task<string> SaveFile(string filePath, Stream sourceStream)
        {
            using (Stream stream = File.Create(filePath))
            {
                // Copies from the source stream's current position, so a caller passing a stream
                // it has already read must rewind it first. The given path is returned unchanged.
                if (stream != null)
                    await sourceStream.CopyToAsync(stream);
            }
            return filePath;
        }

        public static string CopyIcon(string fileName)
        {
            if (String.IsNullOrEmpty(fileName))
                return "";
            // Example: "a-b.png" becomes "icon_a_b.png". A null or empty name gives "".
            return "icon_" + fileName.Replace('-', '_');
        }

        public static string RemoveInvalidFileNameChars(string fileName)
        {
            // A leading "~" would make the name read as an embedded set elsewhere in this class.
            // ";" is the separator used when TryDeleteSetFilesForDelete saves its list.
            fileName = fileName.Trim().TrimStart(new char[] { '~' })
                .Replace("|", "").Replace(";", "");

            foreach (char c in Path.GetInvalidFileNameChars())
            {
                fileName = fileName.Replace(c.ToString(), "");
            }
            return fileName;
        }

        public static string RemoveInvalidPathNameChars(string fileName)
        {
            fileName = fileName.Trim().TrimStart(new char[] { '~' })
                .Replace("|", "").Replace(";", "");

            // Uses the invalid path characters rather than the invalid file-name characters, so
            // directory separators survive here.
            foreach (char c in Path.GetInvalidPathChars())
            {
                fileName = fileName.Replace(c.ToString(), "");
            }
            return fileName;
        }

        public static string GetOrCreateSetsFolder()
        {
            string setsFolder = Path.Combine(FileSystem.AppDataDirectory, SetsFolderName);
            if (!Directory.Exists(setsFolder))
            {
                Directory.CreateDirectory(setsFolder);
            }

            return setsFolder;
        }

        /// <summary>
        /// Asks for a name, cleans it, and keeps asking while a folder of that name exists. The
        /// re-prompt uses dialogTextIfExists with the taken name as {0}. A name that is empty after
        /// cleaning ends the call with null, and so does any exception. On success it returns the
        /// full path of the newly created folder.
        /// </summary>
        public static async Task<string> CreateSetFolder(string defaultSetName, Xamarin.Forms.Layout<View> parentForDialog, string dialogHeader, string dialogText, string dialogTextIfExists)
        {
            try
            {
                var setsFolder = GetOrCreateSetsFolder();

                string setName = await InputDialog.Show(parentForDialog, dialogHeader, dialogText, defaultSetName);
                setName = FileUtils.RemoveInvalidFileNameChars(setName);

                if (String.IsNullOrEmpty(setName))
                    return null;

                string folder = Path.Combine(setsFolder, setName);

                // Each new answer is checked again, so the loop ends only on a free name or an
                // empty one.
                while (Directory.Exists(Path.Combine(setsFolder, setName)))
                {
                    setName = await InputDialog.Show(parentForDialog, dialogHeader, string.Format(dialogTextIfExists, setName), setName);
                    setName = FileUtils.RemoveInvalidFileNameChars(setName);

                    if (String.IsNullOrEmpty(setName))
                        return null;
                    folder = Path.Combine(setsFolder, setName);
                }
                Directory.CreateDirectory(folder);

                return folder;
            }
            catch
            {
                return null;
            }
        }


        public static void TryDeleteSetFilesForDelete(string setName)
        {
            string appSettingsKey = AppSettings.GetFilesForDeleteAppSettingsKey(FileUtils.SetsFolderName, setName);
            var filesForDelete = AppSettings.GetListOfFilesForDelete(appSettingsKey);
            int origCount = filesForDelete?.Count ?? 0;
            if (origCount == 0)
                return;
            var path = GetSetPath(setName);
            if (path == null)
                return;

            string[] files = Directory.GetFiles(path);

            var fls = files.Where(f => filesForDelete.Contains(Path.GetFileName(f))).ToList();
            // Names of files no longer on disk are dropped first, so the saved list keeps only
            // files that are still present.
            filesForDelete.RemoveAll(d => !fls.Any(f => Path.GetFileName(f) == d));

            foreach (string f in fls)
            {
                try
                {
                    File.Delete(f);
                    // A name leaves the list only after its delete succeeds, so a file that could
                    // not be deleted is retried on a later call.
                    filesForDelete.Remove(Path.GetFileName(f));
                }
                catch
                {
                }
            }
            // Saved as a ";"-joined string under the same key, and only when something changed.
            if (origCount != filesForDelete.Count)
            {

                AppSettings.Set(Utils.ArrayToCommaText(filesForDelete, false, ";"), appSettingsKey);
            }
        }

        /// <summary>
        /// Loads set data one set at a time, awaiting each, for disk sets only, since GetSetsList
        /// is called without internal sets. The call also purges folders queued in "SetsForDelete".
        /// </summary>
        public static async Task<List<SetData>> LoadSetsListItemsFromFolders()
        {
            var items = new List<SetData>();
            var setList = GetSetsList();

            foreach (var setName in setList)
            {
                var setData = await SetUtils.LoadSetData(setName, LoadSetDataReason.SetsList, 0);
                items.Add(setData);
            }
            return items;
        }

    }
}
