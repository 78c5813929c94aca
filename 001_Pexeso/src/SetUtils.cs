/*
 * Builds a playable card set from the files in a set folder. File paths are parsed into
 * CardFileInfo records and filtered to the current language. The underscore-named special files
 * (info, theme, back, defaults, sounds) are then split off, and the remaining files are grouped by
 * base name into pair codes. Each pair code resolves an image, audio and data file per variant: a
 * localized file first, then a language-neutral one, then a default. LoadSetData drives this path,
 * and order matters: culture filtering precedes ExtractSpecials, which must run before grouping so
 * special files never become cards.
 */
using Pexeso;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

using Xamarin.Essentials;
using Xamarin.Forms;

using Application = Xamarin.Forms.Application;

namespace Pexeso
{
    /// <summary>
    /// Stateless static helpers; random choices come from AiUtils, so repeated calls may pick
    /// different files and cards.
    /// </summary>
    public class SetUtils
    {
        /// <summary>
        /// Parses every path with CardFileInfo.Parse and drops files whose type was not recognized
        /// (Unknow). With the default empty cultureCode, nothing is filtered by language, which
        /// LoadSetData relies on to keep every language for set editing.
        /// </summary>
        public static List<CardFileInfo> PrepareFileNames(List<string> filesInSet, string cultureCode = "")
        {
            var filesInSetPrepared = filesInSet.Select(f =>
            {
                return CardFileInfo.Parse(f);
            }).Where(f => f.FileType != CardFileType.Unknow).ToList();

            if (!string.IsNullOrEmpty(cultureCode))
            {
                filesInSetPrepared = RemoveFilesWithBadCulture(filesInSetPrepared, cultureCode);
            }

            return filesInSetPrepared;
        }

        public static List<CardFileInfo> RemoveFilesWithBadCulture(List<CardFileInfo> files, string cultureCode)
        {
            if (string.IsNullOrEmpty(cultureCode))
            {
                return files;
            }

            // Keeps untagged files and files whose culture code equals cultureCode exactly. With
            // "cs", files tagged "cs" or untagged stay and "en" files go. The comparison is
            // case-sensitive, which is why LoadSetData lowercases its code.
            return files.Where(f => string.IsNullOrEmpty(f.FileNameCultureCode) || f.FileNameCultureCode == cultureCode).ToList();
        }

        /// <summary>
        /// Picks the special files out of the list and, through the ref parameter, replaces the
        /// caller's list with the files that remain. info, theme and both back parts are chosen by
        /// GetRightLocalization, so each is null when the set lacks a matching file.
        /// </summary>
        public static void ExtractSpecials(ref List<CardFileInfo> files, string cultureCode, out CardFileInfo info, out CardFiles back, out CardFileInfo theme, out Dictionary<string, CardFiles> defaults, out List<CardFileInfoAudio> audios)
        {
            info = GetRightLocalization(files, cultureCode, "_info", CardFileType.Data);
            theme = GetRightLocalization(files, cultureCode, "_theme", CardFileType.Image);
            back = new CardFiles()
            {
                ImageFile = GetRightLocalization(files, cultureCode, "_back", CardFileType.Image),
                DataFile = GetRightLocalization(files, cultureCode, "_back", CardFileType.Data),
            };

            if (files.Any(f => f.FileNameBase == "_default"))
            {
                // Default files are grouped by their additional part, and a missing additional
                // part becomes key "". The generic default therefore sits under "", and each
                // variant falls back to the "" group per file type. If there is no "" group,
                // Get("") yields null, which GetRightLocalization tolerates by returning null.
                var deffiles = files.Where(f => f.FileNameBase == "_default").ToList().GroupBy(f => f.FileNameAddational).ToDictionary(g => g.Key ?? "", g => g.ToList());
                defaults = new Dictionary<string, CardFiles>();
                foreach (var fa in deffiles.Keys)
                {
                    defaults[fa] = new CardFiles()
                    {
                        ImageFile = PrepareCardFiles(deffiles[fa], deffiles.Get(""), "_default", CardFileType.Image, cultureCode),
                        AudioFile = PrepareCardFiles(deffiles[fa], deffiles.Get(""), "_default", CardFileType.Audio, cultureCode),
                        DataFile = PrepareCardFiles(deffiles[fa], deffiles.Get(""), "_default", CardFileType.Data, cultureCode),
                    };
                }
            }
            else
            {
                // Null means the set has no default files; every later use goes through
                // null-conditional access.
                defaults = null;
            }

            // Collects the sound-related specials by base name only, whatever their file type.
            // LoadGameData later chooses among them by additional part.
            audios = files.Where(f => f.FileNameBase == "_pair" || f.FileNameBase == "_end" || f.FileNameBase == "_turn-card").Select(f => new CardFileInfoAudio() { FileInfo = f }).ToList();

            // Removal happens last because the specials above were selected from the full list.
            files = files.Where(f => !CardFileInfo.SpecialFileNameBases.Contains(f.FileNameBase)).ToList();
        }

        /// <summary>
        /// Narrows to the requested type and base name before choosing a language. Unknow as the
        /// type, or an empty base name, acts as a wildcard.
        /// </summary>
        private static CardFileInfo GetRightLocalization(IEnumerable<CardFileInfo> files, string cultureCode, string fileNameBase, CardFileType fileType)
        {
            return GetRightLocalization(files?.Where(f => (fileType == CardFileType.Unknow || f.FileType == fileType) && (string.IsNullOrEmpty(fileNameBase) || f.FileNameBase == fileNameBase)), cultureCode);
        }

        /// <summary>
        /// Prefers a file tagged with exactly cultureCode, and otherwise takes a file without any
        /// culture code. Files tagged with another language are never returned. Ordering by random
        /// keys makes the choice random when several candidates match, such as two "cs" images of
        /// one card. Returns null for a null list or no match.
        /// </summary>
        private static CardFileInfo GetRightLocalization(IEnumerable<CardFileInfo> files, string cultureCode)
        {
            CardFileInfo fileInfo = files?.OrderBy(f => AiUtils.GetRnd()).FirstOrDefault(f => f.FileNameCultureCode == cultureCode);

            if (fileInfo == null)
            {
                return files?.OrderBy(f => AiUtils.GetRnd()).FirstOrDefault(f => !f.HasCultureCode);
            }
            else
            {
                return fileInfo;
            }
        }

        /// <summary>
        /// Maps each base name (the pair code) to its list of CardFiles variants. Every variant
        /// carries the pair code, so matching cards can be recognized later.
        /// </summary>
        public static Dictionary<string, List<CardFiles>> GroupCardImages(List<CardFileInfo> files, string cultureCode, Dictionary<string, CardFiles> defaults)
        {
            var dict = files.GroupBy(f => f.FileNameBase).ToDictionary(g => g.Key, g => g.ToList());
            var newDict = new Dictionary<string, List<CardFiles>>();

            foreach (var k in dict)
            {
                var list = new List<CardFiles>();

                IEnumerable<CardFileInfo> filesWithoutAdd;

                // When some files carry an additional part, one variant is built per distinct
                // non-empty additional part. Files without one do not form a variant; they serve
                // as a shared fallback for all variants, followed by the default for the same
                // additional part. For example, additional parts "1" and "2" plus one untagged
                // image give two variants that both use that image.
                if (k.Value.Any(f => f.HasAddational))
                {
                    filesWithoutAdd = k.Value.Where(f => !f.HasAddational);

                    // The "" key produced for untagged files is excluded here, so those files only
                    // act as fallback.
                    foreach (var fga in k.Value.GroupBy(f => f.FileNameAddational).ToDictionary(g => g.Key ?? "", g => g.ToList()).Where(f => !string.IsNullOrEmpty(f.Key)))
                    {
                        list.Add(new CardFiles()
                        {
                            PairCode = k.Key,
                            ImageFile = PrepareCardFiles(fga.Value, filesWithoutAdd, k.Key, CardFileType.Image, cultureCode, defaults?.Get(fga.Key)?.ImageFile?.FileInfo),
                            AudioFile = PrepareCardFiles(fga.Value, filesWithoutAdd, k.Key, CardFileType.Audio, cultureCode, defaults?.Get(fga.Key)?.AudioFile?.FileInfo),
                            DataFile = PrepareCardFiles(fga.Value, filesWithoutAdd, k.Key, CardFileType.Data, cultureCode, defaults?.Get(fga.Key)?.DataFile?.FileInfo),
                        });
                    }
                }
                else
                {
                    // With no additional parts, the whole group forms a single variant, and any
                    // missing type falls back to the generic default under "".
                    list.Add(new CardFiles()
                    {
                        PairCode = k.Key,
                        ImageFile = GetRightLocalization(k.Value, cultureCode, k.Key, CardFileType.Image) ?? defaults?.Get("")?.ImageFile,
                        AudioFile = GetRightLocalization(k.Value, cultureCode, k.Key, CardFileType.Audio) ?? defaults?.Get("")?.AudioFile,
                        DataFile = GetRightLocalization(k.Value, cultureCode, k.Key, CardFileType.Data) ?? defaults?.Get("")?.DataFile,
                    });
                }

                newDict.Add(k.Key, list);
            }

            return newDict;
        }

        /// <summary>
        /// Three-level fallback: the variant's own files, then the shared files without an
        /// additional part, then defFile (null when omitted).
        /// </summary>
        private static CardFileInfo PrepareCardFiles(IEnumerable<CardFileInfo> filesWithRightAdd, IEnumerable<CardFileInfo> filesWithoutAdd, string fileNameBase, CardFileType fileType, string cultureCode, CardFileInfo defFile = null)
        {
            return GetRightLocalization(filesWithRightAdd, cultureCode, fileNameBase, fileType) ?? GetRightLocalization(filesWithoutAdd, cultureCode, fileNameBase, fileType) ?? defFile;
        }

        /// <summary>
        /// Picks countOfCards / countInPair random pair codes (integer division, so 15 cards in
        /// pairs of 2 gives 7 codes) and adds exactly countInPair variants for each. A code with
        /// more variants gets a random subset. A code with fewer repeats randomly chosen existing
        /// variants, so one variant yields two references to the same CardFiles object. With fewer
        /// codes than requested, the result is shorter than countOfCards.
        /// </summary>
        public static List<CardFiles> MixCards(Dictionary<string, List<CardFiles>> cards, int countOfCards, int countInPair)
        {
            var pres = new List<CardFiles>();

            foreach (var c in cards.Keys.OrderBy(c => AiUtils.GetRnd()).Take(countOfCards / countInPair).ToList())
            {
                var list = new List<CardFiles>(cards[c]);

                if (list.Count > countInPair)
                {
                    list = list.OrderBy(x => AiUtils.GetRnd()).Take(countInPair).ToList();
                }
                else
                {
                    while (list.Count < countInPair)
                    {
                        list.Add(list.ElementAt(AiUtils.Rnd.Next(list.Count)));
                    }

                    list = list.OrderBy(x => AiUtils.GetRnd()).ToList();
                }

                foreach (var c1 in list)
                {
                    pres.Add(c1);
                }
            }

            // Shuffles the board. Take never trims, since at most (countOfCards / countInPair) *
            // countInPair cards were added.
            return pres.OrderBy(c => AiUtils.GetRnd()).Take(countOfCards).ToList();
        }

        /// <summary>
        /// Loads images and card data onto the given CardFiles objects in place, so repeated
        /// references to one object share what is loaded. Then assembles sounds, back and cards
        /// into a SetGameInfo.
        /// </summary>
        public static async Task<SetGameInfo> LoadGameData(List<CardFiles> cards, CardFiles back, string cultureCode, List<CardFileInfoAudio> audios, Dictionary<string, CardFiles> defaults)
        {
            var sgi = new SetGameInfo();

            // Cards sharing an image path are grouped so each image is loaded once through
            // FileUtils.GetImage and assigned to all of them.
            var imgsd = cards.Where(f => f.ImageFile != null).GroupBy(f => f.ImageFile.FileInfo.Path).ToDictionary(g => g.Key, g => g.ToList());

            foreach (var p in imgsd.Keys)
            {
                var fImg = FileUtils.GetImage(p);

                foreach (var c in imgsd[p])
                {
                    c.ImageFile.Image = fImg;
                }
            }

            // A set with neither back image nor back data gets a built-in back image. Paths
            // starting with "~" are handled as internal resources throughout this class.
            if (back.ImageFile == null && back.DataFile == null)
            {
                back.ImageFile = CardFileInfo.Parse("~Pexeso.Images.back.png");
            }

            if (back.ImageFile != null)
            {
                back.ImageFile.Image = FileUtils.GetImage(back.ImageFile.FileInfo.Path);
            }

            // Default data is loaded before card data because MergeCardsData below reads it.
            if (defaults != null)
            {
                foreach (var c in defaults.Where(d => d.Value.DataFile != null))
                {
                    c.Value.DataFile.Data = await LoadXmlCard(c.Value?.DataFile?.FileInfo?.Path, cultureCode);
                }
            }

            // Groups cards by data path so each XML file is parsed once. Cards without a data file
            // fall under key "", for which LoadXmlCard returns null, so they are skipped. Cards in
            // one group receive the same CardDataInfo instance.
            var xmldd = cards.GroupBy(f => f.DataFile?.FileInfo?.Path).ToDictionary(g => g.Key ?? "", g => g.ToList());

            foreach (var xmlKey in xmldd.Keys)
            {
                var data = await LoadXmlCard(xmlKey, cultureCode);

                if (data != null)
                {
                    foreach (var c in xmldd[xmlKey])
                    {
                        // The default is chosen by the card's additional part, falling back to the
                        // generic "" default when that one has no data.
                        c.DataFile.Data = MergeCardsData(data, defaults?.Get(c.DataFile.FileInfo.FileNameAddational ?? "")?.DataFile?.Data ?? defaults?.Get("")?.DataFile?.Data);
                    }
                }
            }

            if (back.DataFile != null && back.DataFile.FileInfo != null)
            {
                back.DataFile.Data = await LoadXmlCard(back.DataFile.FileInfo.Path, cultureCode);
            }

            // Back text, if any, is drawn into an image by MediaUtils.DrawTextCard using the
            // back's text color.
            if (!string.IsNullOrEmpty(back.DataFile?.Data?.Text?.Value))
            {
                back.DataFile.Data.TextImage = MediaUtils.DrawTextCard(back.DataFile.Data.Text.Value, 512, null, 1, back.DataFile?.Data?.TextColor);
            }

            // When Settings.Current.PrehravatInterniZvuky is set, built-in sounds fill every slot
            // the set leaves empty; otherwise those slots stay null.
            var prehravatInterniZvuky = Settings.Current.PrehravatInterniZvuky;
            // For each slot, a file with the matching additional part ("yes"/"no",
            // "human"/"computer"/"both") wins over the set's generic _pair or _end file without an
            // additional part.
            var defPair = audios.FirstOrDefault(f => f.FileInfo.FileNameBase == "_pair" && !f.FileInfo.HasAddational);

            sgi.PairYes = audios.FirstOrDefault(f => f.FileInfo.FileNameBase == "_pair" && f.FileInfo.FileNameAddational == "yes") ?? defPair;

            if (prehravatInterniZvuky && sgi.PairYes == null)
            {
                sgi.PairYes = CardFileInfo.Parse("~audio_pair_yes.mp3");
            }

            sgi.PairNo= audios.FirstOrDefault(f => f.FileInfo.FileNameBase == "_pair" && f.FileInfo.FileNameAddational == "no") ?? defPair;

            if (prehravatInterniZvuky && sgi.PairNo == null)
            {
                sgi.PairNo = CardFileInfo.Parse("~audio_pair_no.mp3");
            }

            var defEnd = audios.FirstOrDefault(f => f.FileInfo.FileNameBase == "_end" && !f.FileInfo.HasAddational);

            sgi.EndHuman = audios.FirstOrDefault(f => f.FileInfo.FileNameBase == "_end" && f.FileInfo.FileNameAddational == "human") ?? defEnd;

            if (prehravatInterniZvuky && sgi.EndHuman == null)
            {
                sgi.EndHuman = CardFileInfo.Parse("~audio_end_human.mp3");
            }

            sgi.EndComputer = audios.FirstOrDefault(f => f.FileInfo.FileNameBase == "_end" && f.FileInfo.FileNameAddational == "computer") ?? defEnd;

            if (prehravatInterniZvuky && sgi.EndComputer == null)
            {
                sgi.EndComputer = CardFileInfo.Parse("~audio_end_computer.mp3");
            }

            sgi.EndBoth = audios.FirstOrDefault(f => f.FileInfo.FileNameBase == "_end" && f.FileInfo.FileNameAddational == "both") ?? defEnd;

            if (prehravatInterniZvuky && sgi.EndBoth == null)
            {
                sgi.EndBoth = CardFileInfo.Parse("~audio_end_both.mp3");
            }

            // The turn sound has no generic fallback; the first _turn-card file is used whatever
            // its additional part.
            sgi.TurnCard = audios.FirstOrDefault(f => f.FileInfo.FileNameBase == "_turn-card");

            if (prehravatInterniZvuky && sgi.TurnCard == null)
            {
                sgi.TurnCard = CardFileInfo.Parse("~audio_turn_card.mp3");
            }

            sgi.Back = back;
            sgi.CardsForGame = cards;

            return sgi;
        }

        /// <summary>
        /// Fills an empty Background or TextColor from the default and keeps values already set. It
        /// modifies cardData itself and returns it. If either argument is null, cardData is
        /// returned unchanged.
        /// </summary>
        private static CardDataInfo MergeCardsData(CardDataInfo cardData, CardDataInfo defaultData)
        {
            if (cardData == null || defaultData == null)
            {
                return cardData;
            }

            if (cardData.Background.IsNullOrEmpty())
            {
                cardData.Background = defaultData.Background;
            }

            if (cardData.TextColor.IsNullOrEmpty())
            {
                cardData.TextColor = defaultData.TextColor;
            }

            return cardData;
        }

        /// <summary>
        /// Returns null for an empty path or a non-internal path missing on disk; "~" paths skip
        /// the disk check and open through FileUtils.GetFileStream. The root's background and
        /// textColor attributes are read with Color.FromHex, and textColor defaults to black. Any
        /// exception, including XML parse errors, is rethrown as a localized message that names
        /// only the file.
        /// </summary>
        private async static Task<CardDataInfo> LoadXmlCard(string filePath, string cultureCode)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return null;
            }

            if (!filePath.StartsWith("~") && !System.IO.File.Exists(filePath))
            {
                return null;
            }

            try
            {
                XElement xml;
                CardDataInfo cardData;
                using (var stream = FileUtils.GetFileStream(filePath))
                {
                    xml = XElement.Load(stream);
                }

                cardData = new CardDataInfo();

                if (xml.Attribute("background") != null)
                {
                    cardData.Background = Color.FromHex(xml.Attribute("background").Value);
                }

                if (xml.Attribute("textColor") != null)
                {
                    cardData.TextColor = Color.FromHex(xml.Attribute("textColor").Value);
                }
                else
                {
                    cardData.TextColor = Xamarin.Forms.Color.Black;
                }

                cardData.Text = Utils.GetSubElement(xml, "text", cultureCode);
                cardData.Label = Utils.GetSubElement(xml, "label", cultureCode);
                cardData.Info = Utils.GetSubElement(xml, "info", cultureCode);
                cardData.Speech = Utils.GetSubElement(xml, "speech", cultureCode);

                // Every other root attribute is copied onto the text, label, info and speech
                // elements unless they define it already, so the root works as shared attribute
                // defaults.
                if (xml.HasAttributes)
                {
                    foreach (var a in xml.Attributes())
                    {
                        if (a.Name != "background" && a.Name != "textColor")
                        {
                            if (cardData.Text.Attribute(a.Name) == null)
                            {
                                cardData.Text.SetAttributeValue(a.Name, a.Value);
                            }

                            if (cardData.Label.Attribute(a.Name) == null)
                            {
                                cardData.Label.SetAttributeValue(a.Name, a.Value);
                            }

                            if (cardData.Info.Attribute(a.Name) == null)
                            {
                                cardData.Info.SetAttributeValue(a.Name, a.Value);
                            }

                            if (cardData.Speech.Attribute(a.Name) == null)
                            {
                                cardData.Speech.SetAttributeValue(a.Name, a.Value);
                            }
                        }
                    }
                }

                return cardData;
            }
            catch (Exception)
            {
                throw new Exception(String.Format(AppResources.Exception_XmlLoad, System.IO.Path.GetFileName(filePath)));
            }
        }

        /// <summary>
        /// Always returns a SetDetailInfo with non-null Settings. An empty path, or
        /// FileUtils.LoadXml returning null, gives the empty default. Otherwise the localized name,
        /// description, author, license and URL are read, and Settings is replaced by
        /// SetSettings.FromXml. Failures are rethrown like in LoadXmlCard.
        /// </summary>
        private static SetDetailInfo LoadXmlInfo(string filePath, string cultureCode)
        {
            var sdi = new SetDetailInfo();

            sdi.Settings = new SetSettings();

            if (string.IsNullOrEmpty(filePath))
            {
                return sdi;
            }

            try
            {
                XElement xml = FileUtils.LoadXml(filePath);

                if (xml == null)
                {
                    return sdi;
                }

                sdi.Name = Utils.GetSubElement(xml, "name", cultureCode)?.Value;
                sdi.Description = Utils.GetSubElement(xml, "desc", cultureCode)?.Value;
                sdi.Author = Utils.GetSubElement(xml, "author", cultureCode)?.Value;
                sdi.License = Utils.GetSubElement(xml, "license", cultureCode)?.Value;
                sdi.Url = Utils.GetSubElement(xml, "url", cultureCode)?.Value;

                sdi.Settings = SetSettings.FromXml(Utils.GetSubElement(xml, "settings", cultureCode));

                return sdi;
            }
            catch (Exception)
            {
                throw new Exception(String.Format(AppResources.Exception_XmlLoad, System.IO.Path.GetFileName(filePath)));
            }
        }

        /// <summary>
        /// The language is the current culture's two-letter ISO code in lowercase, e.g. "cs".
        /// AllFilesInSetCount counts raw files, including unrecognized ones.
        /// </summary>
        public static async Task<SetData> LoadSetData(string setFolderName, LoadSetDataReason reason, int countOfCardsForGame = 0)
        {
            var cultureCode = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower();
            var sd = new SetData(setFolderName);
            sd.IsInternalSet = setFolderName.StartsWith("~");

            var files = FileUtils.GetFilesInSet(setFolderName);
            var filesPrepared = PrepareFileNames(files);

            sd.AllFilesInSetCount = files.Count;

            if (reason == LoadSetDataReason.SetEdit)
            {
                // For editing, the parsed list is kept before language filtering, so files in
                // every language are visible.
                sd.AllFilesInSet = filesPrepared;
            }

            filesPrepared = RemoveFilesWithBadCulture(filesPrepared, cultureCode);

            ExtractSpecials(ref filesPrepared, cultureCode, out CardFileInfo info, out CardFiles back, out CardFileInfo theme, out Dictionary<string, CardFiles> defaults, out List<CardFileInfoAudio> audios);

            // Counts distinct base names left after removing specials, which is the number of pair
            // codes.
            sd.TotalCardsCount = filesPrepared.Select(f => f.FileNameBase).Distinct().Count();
            sd.ThemeImageFileName = GetSetThemeFile(filesPrepared, theme, back);

            sd.DetailInfo = LoadXmlInfo(info?.Path, cultureCode);

            if (reason == LoadSetDataReason.Game)
            {
                // Game data is built only for a game, always with pairs of two cards.
                sd.GameInfo = await LoadGameData(MixCards(GroupCardImages(filesPrepared, cultureCode, defaults), countOfCardsForGame, 2), back, cultureCode, audios, defaults);
            }

            return sd;
        }

        /// <summary>
        /// Reads just the set's _info.xml instead of scanning every file in the set.
        /// </summary>
        public static SetDetailInfo GetSetDetailInfo(string setFolder)
        {
            var cultureCode = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower();

            return LoadXmlInfo(FileUtils.GetFileInSet(setFolder, "_info.xml", true)?.Path, cultureCode);
        }

        /// <summary>
        /// Chooses the set's theme picture in order: the theme file, then the back image unless it
        /// is internal, then a random card image. Internal files return their full path, others
        /// only their file name with extension, and no image gives an empty string.
        /// </summary>
        private static string GetSetThemeFile(List<CardFileInfo> files, CardFileInfo theme, CardFiles back)
        {
            CardFileInfo fn;
            if (theme != null)
            {
                fn = theme;
            }
            else if (back != null && back.ImageFile?.FileInfo?.IsInternal == false)
            {
                fn = back.ImageFile.FileInfo;
            }
            else
            {
                fn = files.Where(f => f.FileType == CardFileType.Image).OrderBy(f => AiUtils.GetRnd()).FirstOrDefault();
            }

            if (fn == null)
            {
                return string.Empty;
            }

            if (fn.IsInternal)
            {
                return fn.Path;
            }

            return fn.FileNameWithExt;
        }
    }
}
