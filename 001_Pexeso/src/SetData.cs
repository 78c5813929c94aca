using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Pexeso
{
    /// <summary>
    /// Sada karet: položka seznamu sad i načtená sada. Seznam sad ze složek se ukládá do
    /// souboru sets.xml, aby se při startu nemusely číst všechny sady.
    /// </summary>
    public class SetData : INotifyPropertyChanged
    {
        public SetData(string folder)
        {
            Folder = folder;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Folder { get; }

        string name;
        /// <summary>
        /// Jméno z _info.xml, jinak název složky.
        /// </summary>
        public string Name
        {
            get => name ?? (string.IsNullOrEmpty(DetailInfo?.Name) ? Folder.TrimStart('~') : DetailInfo.Name);
            set => name = value;
        }

        public bool IsInternalSet { get; set; }
        public int TotalCardsCount { get; set; }
        public int AllFilesInSetCount { get; set; }
        public List<CardFileInfo> AllFilesInSet { get; set; }
        public string ThemeImageFileName { get; set; }
        public SetDetailInfo DetailInfo { get; set; }
        public SetGameInfo GameInfo { get; set; }

        bool selected;
        public bool Selected
        {
            get => selected;
            set { selected = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Selected))); }
        }

        /// <summary>
        /// The set's theme image, else the default card back.
        /// </summary>
        public ImageSource Picture => Utils.GetImageSource(string.IsNullOrEmpty(ThemeImageFileName) ? "~" + FileUtils.CardsDefaultBack : ThemeImageFileName, Folder);

        public string Counts => Utils.GetStringForNumber(TotalCardsCount, AppResources.SetsList_PairsOfCardsCount, true);

        /// <summary>
        /// Throws when the set's folder is gone.
        /// </summary>
        public void LoadDetailInfo()
        {
            DetailInfo = SetUtils.GetSetDetailInfo(Folder);
            name = null;
        }

        #region Seznam sad

        static string ListFilePath => Path.Combine(FileSystem.AppDataDirectory, "sets.xml");

        /// <summary>
        /// Null when no list has been saved yet.
        /// </summary>
        public static List<SetData> Load()
        {
            if (!File.Exists(ListFilePath))
                return null;
            return XElement.Load(ListFilePath).Elements("set").Select(x => new SetData((string)x.Attribute("folder"))
            {
                Name = (string)x.Attribute("name"),
                TotalCardsCount = (int)x.Attribute("cards"),
                AllFilesInSetCount = (int)x.Attribute("files"),
                ThemeImageFileName = (string)x.Attribute("theme"),
            }).ToList();
        }

        public static void Save(List<SetData> list)
        {
            Directory.CreateDirectory(FileSystem.AppDataDirectory);
            FileUtils.SaveXml(ListFilePath, new XElement("sets", list.Where(s => !s.IsInternalSet).Select(s => new XElement("set",
                new XAttribute("folder", s.Folder),
                new XAttribute("name", s.Name),
                new XAttribute("cards", s.TotalCardsCount),
                new XAttribute("files", s.AllFilesInSetCount),
                new XAttribute("theme", s.ThemeImageFileName ?? "")))));
        }

        /// <summary>
        /// Writes this set into the saved list, replacing the entry of the same folder. Without a
        /// saved list nothing is written: the next load reads all folders anyway.
        /// </summary>
        public void Update()
        {
            var list = Load();
            if (list == null || IsInternalSet)
                return;
            list.RemoveAll(s => s.Folder == Folder);
            list.Add(this);
            Save(list);
        }

        public static void Delete(string folder)
        {
            var list = Load();
            if (list == null)
                return;
            list.RemoveAll(s => s.Folder == folder);
            Save(list);
        }

        /// <summary>
        /// Forgets the saved list, so the next load reads the folders again.
        /// </summary>
        public static void Clear()
        {
            if (File.Exists(ListFilePath))
                File.Delete(ListFilePath);
        }

        #endregion
    }

    public class SetDetailInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Author { get; set; }
        public string License { get; set; }
        public string Url { get; set; }
        public SetSettings Settings { get; set; }
    }
}
