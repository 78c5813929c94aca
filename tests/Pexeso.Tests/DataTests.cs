/*
 * Checks that the app's stored data reads back as written: card and set XML through
 * SetUtils.LoadSetData, a set exported to a zip and imported into another folder, a hand-built zip
 * whose entries the import must filter and flatten, and player settings read by a new Settings
 * object. The import tests write into folders under FileUtils.GetOrCreateSetsFolder(), and the
 * settings test changes and saves the shared Settings.Current.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Zip;
using Xamarin.Forms;
using Xunit;

namespace Pexeso.Tests
{
    public class DataTests
    {
        [Fact]
        public async Task CardAndSetInfoXmlIsReadBackBySetUtils()
        {
            var set = TestStorage.NewSet("data-xml");
            var card = new CardInfo { Text = "Hello", TextColor = Color.Red, Background = Color.Blue };
            FileUtils.SaveXml(FileUtils.GetSetFilePath(set, "hello.xml"), card.SaveToXml(""));
            var info = new SetInfo { Name = "My set", Author = "Me" };
            info.Settings.Border = 3;
            FileUtils.SaveXml(FileUtils.GetSetFilePath(set, "_info.xml"), info.SaveToXml(""));

            // hello.xml is the only card file written, so CardsForGame[0] is expected to be built
            // from it.
            var sd = await SetUtils.LoadSetData(set, LoadSetDataReason.Game, 2);
            // Border is read back as a double, so the int 3 set above must compare as 3d.
            Assert.Equal(("My set", "Me", 3d), (sd.Name, sd.DetailInfo.Author, sd.DetailInfo.Settings.Border));
            var data = sd.GameInfo.CardsForGame[0].DataFile.Data;
            Assert.Equal(("Hello", Color.Red, Color.Blue), (data.Text.Value, data.TextColor, data.Background));
        }

        [Fact]
        public async Task ExportedSetImportsWithSameFiles()
        {
            var set = TestStorage.NewSet("data-export", ("a.xml", "<card><text>A</text></card>"), ("b.png", "png"));
            var zip = new MemoryStream();
            await ExportUtils.ExportSetZip(zip, set);

            var target = Path.Combine(FileUtils.GetOrCreateSetsFolder(), "data-imported");
            Directory.CreateDirectory(target);
            var imported = await ExportUtils.ImportSetZip(new MemoryStream(zip.ToArray()), target);

            // Both a.xml and b.png count toward TotalCardsCount, and Folder is the target's last
            // path part.
            Assert.Equal(("data-imported", 2), (imported.Folder, imported.TotalCardsCount));
            Assert.Equal("png", File.ReadAllText(Path.Combine(target, "b.png")));
        }

        [Fact]
        public async Task ImportFlattensFoldersAndSkipsEntriesOutsideFolderAndNonCardFiles()
        {
            var zip = new MemoryStream();
            // IsStreamOwner false keeps the MemoryStream open when the using block disposes the
            // zip writer, which finishes the archive before zip.ToArray reads it.
            using (var z = new ZipOutputStream(zip) { IsStreamOwner = false })
                foreach (var name in new[] { "../escaped.png", "notes.txt", "ok.png", "sub/inner.png" })
                {
                    z.PutNextEntry(new ZipEntry(name));
                    z.Write(new byte[] { 1 }, 0, 1);
                }
            var target = Path.Combine(FileUtils.GetOrCreateSetsFolder(), "data-unsafe");
            Directory.CreateDirectory(target);

            await ExportUtils.ImportSetZip(new MemoryStream(zip.ToArray()), target);

            // "../escaped.png" is outside the folder and notes.txt is not a card file, so both are
            // skipped; "sub/inner.png" lands flat as inner.png.
            Assert.Equal(new[] { "inner.png", "ok.png" }, Directory.GetFiles(target).Select(Path.GetFileName).OrderBy(n => n));
            // escaped.png would land in the sets folder, the parent of target, if the "../" entry
            // were followed.
            Assert.False(File.Exists(Path.Combine(FileUtils.GetOrCreateSetsFolder(), "escaped.png")));
        }

        [Fact]
        public void SettingsAndPlayersAreReadBackByNewInstance()
        {
            var s = Settings.Current;
            s.OtacetKartyZpetPoKliknuti = true;
            s.CasMeziTahyPocitace = 2.5;
            // The new player's Index is one above the highest existing one, so it cannot clash
            // with a saved player.
            s.Hraci.Add(new PlayerSettings(s.Hraci.Max(h => h.Index) + 1) { Name = "Robo", IsComputer = true, Memory = 0.8, Avatar = CardFileInfo.Parse("~Pexeso.Images.Avatars.avatar03.png") });
            s.SavePlayersSetting();

            // A new instance reads the stored values, so the checks cover persistence rather than
            // the in-memory Settings.Current.
            var read = new Settings();
            Assert.True(read.OtacetKartyZpetPoKliknuti);
            Assert.Equal(2.5, read.CasMeziTahyPocitace);
            var robo = read.Hraci.Last();
            Assert.Equal(("Robo", true, 0.8, "~Pexeso.Images.Avatars.avatar03.png"), (robo.Name, robo.IsComputer, robo.Memory, robo.Avatar.Path));
            Assert.Equal(s.Hraci.Count, read.Hraci.Count);
        }
    }
}
