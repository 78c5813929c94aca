/*
 * Drives the app through Android as a user would, to check sharing. It covers exporting a set to a
 * .oms zip in the public Documents folder and offering it to a share chooser, and importing it
 * back through the system picker or an "open with" launch. It also checks the About link and the
 * sounds of a game. Storage, settings and the picker's record are shared, so several tests reset
 * the saved set list and recorded intents first, and the sound test restores the settings it
 * changes.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using ICSharpCode.SharpZipLib.Zip;
using Pexeso.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Pexeso.Tests
{
    public class ShareTests
    {
        /// <summary>
        /// Looks up the app's own text for a resource key, so assertions follow the language the
        /// app shows.
        /// </summary>
        static string T(string key) => Ui.Text(key);

        /// <summary>
        /// Creating the folder first keeps exports and the files the tests place there from failing
        /// where it doesn't exist yet.
        /// </summary>
        static string Documents => Directory.CreateDirectory(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDocuments).AbsolutePath).FullName;

        /// <summary>
        /// The menu reacts to the ListView's selected item, set on the main loop; the item is found
        /// by its name, not its shown text.
        /// </summary>
        static void Menu(MainPage page, string item)
            => Ui.Run(() => Ui.Get<ListView>(page).SelectedItem = Ui.Find<MainMenu>(page).ItemByName(item));

        /// <summary>
        /// Sorted file names, so two folders, or a folder and a zip, compare as plain sequences.
        /// </summary>
        static string[] Files(string folder) => Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n).ToArray();

        /// <summary>A PCM WAV (8 kHz, 8 bit, mono) of the given length.</summary>
        static byte[] Wav(int ms)
        {
            // 8000 one-byte samples a second make 8 bytes per millisecond, so Wav(2000) holds
            // 16000 zero bytes and its RIFF size field is 36 + 16000.
            var data = ms * 8;
            var w = new BinaryWriter(new MemoryStream());
            w.Write("RIFF".ToCharArray()); w.Write(36 + data); w.Write("WAVEfmt ".ToCharArray());
            // The fmt chunk: size 16, PCM format 1, one channel, 8000 Hz, 8000 bytes a second,
            // block align 1, 8 bits per sample.
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
            w.Write("data".ToCharArray()); w.Write(data); w.Write(new byte[data]);
            return ((MemoryStream)w.BaseStream).ToArray();
        }

        static void ExpectNoPrompt(MainPage page)
        {
            // Pumping for half a second gives a late prompt or alert time to appear before the
            // check.
            MainLoop.PumpFor(TimeSpan.FromSeconds(0.5));
            Assert.Null(Ui.Find<InputDialog>(page));
            Assert.Equal(0, PendingAlerts.Count);
        }

        [Fact]
        public void ExportSharesOmsThatImportsUnderNewName()
        {
            var set = TestStorage.NewSet("share-deck", ("a.png", "A"), ("b.png", "B"), ("_info.xml", "<info><name>Deck</name></info>"));
            SetData.Clear();
            // Clearing the recorded intents makes the later Single checks count only this test's
            // shares.
            SystemPicker.Clear();
            var page = Ui.Start();
            Ui.SelectSet(page, set);
            Ui.Tap(Ui.Run(() => page.FindByName<Grid>("grdDetail")));
            Ui.Press(Ui.Get<SetDetailDialog>(page), "SetDetailDialog_EditSet");
            var editor = Ui.WaitForPage<SetDetailPage>();

            Ui.Toolbar(editor, T("SetDetailPage_btnExportSet"));
            var oms = Path.Combine(Documents, "share-deck.oms");
            // Accepting the success alert is what opens the share chooser; the second export below
            // declines it.
            Assert.Equal(string.Format(T("Msg_Export_Success"), set, oms), Ui.Alert(true, T("Msg_Export_Title")).Message);
            Ui.WaitFor(() => SystemPicker.ImplicitIntents.Count > 0);
            var chooser = Assert.Single(SystemPicker.ImplicitIntents);
            // The chooser wraps an ACTION_SEND whose stream is the .oms file just written.
            var send = (Intent)chooser.GetParcelableExtra(Intent.ExtraIntent);
            Assert.Equal((Intent.ActionChooser, Intent.ActionSend), (chooser.Action, send.Action));
            Assert.Equal(oms, ((Android.Net.Uri)send.GetParcelableExtra(Intent.ExtraStream)).Path);
            // The archive holds exactly the set folder's files, _info.xml included.
            using (var zip = new ZipFile(oms))
                Assert.Equal(Files(FileUtils.GetSetPath(set)), zip.Cast<ZipEntry>().Select(e => e.Name).OrderBy(n => n));

            // A second export takes the next free name; No shares nothing.
            Ui.Toolbar(editor, T("SetDetailPage_btnExportSet"));
            // share-deck.oms already exists, so this export gets the "-2" name.
            Assert.Equal(string.Format(T("Msg_Export_Success"), set, Path.Combine(Documents, "share-deck-2.oms")), Ui.Alert(false).Message);
            Activity.PressBack();
            Ui.WaitForPage<MainPage>();

            Menu(page, "importSet");
            Ui.WaitFor(() => SystemPicker.HasPending);
            Assert.Contains("application/x-oms", ((Intent)SystemPicker.Pending[0].Intent.GetParcelableExtra(Intent.ExtraIntent)).GetStringArrayExtra(Intent.ExtraMimeTypes));
            SystemPicker.Answer(oms);
            // The name prompt suggests the picked file's name without its extension.
            Assert.Equal("share-deck", Ui.Run(() => Ui.Get<Entry>(Ui.Get<InputDialog>(page)).Text));
            // Confirming the suggested name fails because share-deck already exists; the prompt
            // stays open with a message naming it.
            Ui.Prompt(page, null);
            var exists = string.Format(T("Msg_ImportSet_EnterName_Exists"), "share-deck");
            Ui.Get<Label>(Ui.Get<InputDialog>(page), l => l.Text == exists);
            Ui.Prompt(page, "share-copy");
            // The success message shows the name from _info.xml, not the folder name.
            Assert.Equal(string.Format(T("Msg_ImportSet_Success"), "Deck"), Ui.Alert(true, T("Msg_ImportSet_Title")).Message);
            // Both the selection and a tile for the new set must be present before the files are
            // compared.
            Ui.WaitFor(() => Ui.Sets(page).SelectedSet?.Folder == "share-copy" && Ui.Get<FlexLayout>(page).Children.Any(c => (c.BindingContext as SetData)?.Folder == "share-copy"));
            var copy = FileUtils.GetSetPath("share-copy");
            Assert.Equal(Files(FileUtils.GetSetPath(set)), Files(copy));
            Assert.Equal("B", File.ReadAllText(Path.Combine(copy, "b.png")));
            // Still one shared intent: declining the second export's alert shared nothing.
            Assert.Single(SystemPicker.ImplicitIntents);
        }

        [Fact]
        public void ImportCancelDoesNothingAndUnreadableOrNonZipFileShowsErrorLeavingNoFolder()
        {
            var page = Ui.Start();
            Menu(page, "importSet");
            Ui.WaitFor(() => SystemPicker.HasPending);
            // Cancelling the picker must bring neither a name prompt nor an alert.
            SystemPicker.Cancel();
            ExpectNoPrompt(page);

            // The picked file is gone before the app opens it.
            var gone = Path.Combine(Documents, "share-gone.oms");
            File.WriteAllText(gone, "");
            Menu(page, "importSet");
            Ui.WaitFor(() => SystemPicker.HasPending);
            // Answering and deleting within one main-loop run means the app cannot open the file
            // in between.
            Ui.Run(() => { SystemPicker.Answer(gone); File.Delete(gone); });
            Assert.StartsWith(T("Msg_ImportSet_Error"), Ui.Alert(true, T("Msg_ImportSet_Title")).Message);
            ExpectNoPrompt(page);

            var bad = Path.Combine(Documents, "share-bad.oms");
            File.WriteAllText(bad, "not a zip");
            Menu(page, "importSet");
            Ui.WaitFor(() => SystemPicker.HasPending);
            SystemPicker.Answer(bad);
            // A file that is not a zip still gets the name prompt; the error appears only after
            // the name is confirmed.
            Ui.Prompt(page, null);
            Assert.StartsWith(T("Msg_ImportSet_Error"), Ui.Alert(true, T("Msg_ImportSet_Title")).Message);
            // No folder named after the failed import may remain, so this polls until it is
            // absent.
            Ui.WaitFor(() => !Directory.Exists(Path.Combine(FileUtils.GetOrCreateSetsFolder(), "share-bad")));
            ExpectNoPrompt(page);
        }

        [Fact]
        public async Task OpenWithImportsTheFileOnceOnAppearing()
        {
            var set = TestStorage.NewSet("share-src", ("x.png", "X"), ("y.png", "Y"));
            // The space in the file name carries into the imported set's name and folder.
            var oms = Path.Combine(Documents, "share opened.oms");
            // Builds the .oms archive directly, without going through the UI.
            using (var file = File.Create(oms))
                await ExportUtils.ExportSetZip(file, set);

            // As on a first start: no saved list of sets yet.
            SetData.Clear();
            // Passing the path launches with ACTION_VIEW of that file, as "open with" does; the
            // import prompt comes up before the list selects anything.
            var page = Ui.Start(oms);
            Ui.Prompt(page, null);
            // With no _info.xml, the set's name is the file's name.
            Assert.Equal(string.Format(T("Msg_ImportSet_Success"), "share opened"), Ui.Alert(true).Message);
            Ui.WaitFor(() => Ui.Sets(page).SelectedSet?.Folder == "share opened");
            Assert.Equal(new[] { "x.png", "y.png" }, Files(FileUtils.GetSetPath("share opened")));

            // Leaving for Settings and coming back makes MainPage appear again, and the file must
            // not be imported a second time.
            Menu(page, "settings");
            Ui.WaitForPage<SettingsPage>();
            Activity.PressBack();
            Ui.WaitForPage<MainPage>();
            ExpectNoPrompt(page);
        }

        [Fact]
        public void AboutShowsVersionAndOpensSite()
        {
            var page = Ui.Start();
            // Counted first, since earlier tests may already have opened URIs.
            var opened = Forms.OpenedUris.Count;
            Menu(page, "about");
            // The version is shown with three parts, for example 1.2.3.
            Assert.Equal(string.Format(T("Msg_About_Messgae"), typeof(App).Assembly.GetName().Version.ToString(3)), Ui.Alert(true, T("Msg_About_Title")).Message);
            // Accepting must open nothing; the pause gives a wrongly opened URI time to be
            // recorded.
            MainLoop.PumpFor(TimeSpan.FromSeconds(0.1));
            Assert.Equal(opened, Forms.OpenedUris.Count);
            Menu(page, "about");
            // The cancel button carries the site's name, and answering with it opens the site as
            // an http URI.
            Assert.Equal("www.cardgame.example", Ui.Alert(false).Cancel);
            Ui.WaitFor(() => Forms.OpenedUris.Count > opened);
            Assert.Equal("http://www.cardgame.example/", Forms.OpenedUris.Last().ToString());
        }

        [Fact]
        public void CardPairTurnAndEndSoundsPlayAndWavLengthPacesTheGame()
        {
            // Cards a~1 (with a 2 s sound) and a~2 make one pair, b the other.
            var set = TestStorage.NewSet("share-sound", ("a~1.png", ""), ("a~2.png", ""), ("b.png", ""));
            File.WriteAllBytes(FileUtils.GetSetFilePath(set, "a~1.wav"), Wav(2000));
            File.WriteAllBytes(FileUtils.GetSetFilePath(set, "_pair~yes.wav"), Wav(50));
            File.WriteAllBytes(FileUtils.GetSetFilePath(set, "_pair~no.wav"), Wav(50));
            SetData.Clear();
            var s = Settings.Current;
            // Settings.Current and its players list are shared across tests, so these five values
            // and the players are saved here and put back in finally.
            var saved = (s.PrehravatInterniZvuky, s.UkazatKartyNaZacatku, s.OtacetKartyZpetPoKliknuti, s.CasAutomatickehoOtoceniZpetNaRub, s.AutomatickyZacitNovouHru);
            var players = s.Hraci.ToList();
            var output = Console.Out;
            var log = new StringWriter();
            try
            {
                (s.PrehravatInterniZvuky, s.UkazatKartyNaZacatku, s.OtacetKartyZpetPoKliknuti, s.CasAutomatickehoOtoceniZpetNaRub, s.AutomatickyZacitNovouHru) = (true, false, false, 0.1, false);
                // With one player every turn is the same player's; the avatar comes from the
                // built-in resources through the "~" prefix.
                Ui.Run(() => { s.Hraci.Clear(); s.Hraci.Add(new PlayerSettings(1) { Name = "Solo", Avatar = CardFileInfo.Parse("~" + FileUtils.CardAvatarPath("avatar01.png")) }); });
                var page = Ui.Start();
                Ui.SelectSet(page, set);
                Ui.Tap(Ui.Run(() => page.FindByName<Image>("imgPlay")));
                var start = Ui.Get<GameStartDialog>(page);
                // Four cards: the a pair and the b pair.
                Ui.Run(() => Ui.Get<Picker>(start).SelectedItem = 4);
                Ui.Press(start, "GameStartDialog_Play");
                var game = Ui.WaitForPage<GamePage>();
                var cover = Ui.Run(() => game.FindByName<Grid>("grdCover"));
                Ui.WaitFor(() => game.FindByName<Grid>("grdCards").Children.Count == 4 && !cover.IsVisible);
                var cards = Ui.Run(() => game.FindByName<Grid>("grdCards").Children.OfType<CardControl>().ToList());
                // Only a~1 has a sound file, so loud is a~1, quiet is its partner a~2, and b holds
                // the two b cards.
                var loud = cards.Single(c => c.CardInfo.AudioFile != null);
                var quiet = cards.Single(c => c.PairCode == loud.PairCode && c != loud);
                var b = cards.Where(c => c.PairCode != loud.PairCode).ToList();
                // Capture starts after dealing; the writer is wrapped so writes from any thread
                // are serialized.
                Console.SetOut(TextWriter.Synchronized(log));

                // A b card with a~2 is a miss: _pair~no plays and both cards turn back.
                Flip(b[0]);
                Flip(quiet);
                Ui.WaitFor(() => !quiet.Turned && !b[0].Turned);
                // Opening a~1 plays its 2 s sound, and the cover shows while the game waits on it.
                Flip(loud);
                Ui.WaitFor(() => cover.IsVisible);
                var watch = System.Diagnostics.Stopwatch.StartNew();
                Ui.WaitFor(() => !cover.IsVisible);
                // The 2 s WAV holds the game clearly longer than the 1 s taken for an unknown length.
                Assert.True(watch.Elapsed.TotalSeconds >= 1.6, watch.Elapsed.ToString());
                // a~2 completes the a pair, then the two b cards finish the game, so the pair
                // sound plays twice and the end sound follows.
                foreach (var c in b.Prepend(quiet))
                    Flip(c);
                Ui.Get<GameOverDialog>(game);
            }
            finally
            {
                // Done in finally so a failed assertion cannot leave the console or settings
                // changed for later tests.
                Console.SetOut(output);
                (s.PrehravatInterniZvuky, s.UkazatKartyNaZacatku, s.OtacetKartyZpetPoKliknuti, s.CasAutomatickehoOtoceniZpetNaRub, s.AutomatickyZacitNovouHru) = saved;
                Ui.Run(() => { s.Hraci.Clear(); players.ForEach(s.Hraci.Add); });
            }
            // "MediaPlayer: play " is 18 characters; the path runs from there to " (", and only
            // its file name is kept.
            var played = log.ToString().Split('\n').Where(l => l.StartsWith("MediaPlayer: play ")).Select(l => Path.GetFileName(l.Substring(18, l.IndexOf(" (") - 18))).ToList();
            Assert.Equal(new[] { "_pair~no.wav", "a~1.wav", "_pair~yes.wav", "Pexeso.Audio.audio_end_human.mp3" },
                played.Where(p => !p.EndsWith("audio_turn_card.mp3")).Distinct());
            Assert.Contains("Pexeso.Audio.audio_turn_card.mp3", played);
        }

        /// <summary>Taps the card (again while a previous tap is still handled) until it shows its face.</summary>
        static void Flip(CardControl card)
            => Ui.WaitFor(() => { if (!card.Turned) Ui.Tap((View)card.Content); return card.Turned; });

        [Fact]
        public async Task ExportTakesNextFreeNameInDocuments()
        {
            var platforms = new Platforms();
            // The stream is disposed at once, and the file it leaves makes the next call pick
            // another name.
            async Task<string> Export() { (await platforms.GetFileForExport("share-name")).Dispose(); return Path.GetFileName(platforms.PickedFileName); }
            Assert.Equal("share-name.oms", await Export());
            Assert.Equal("share-name-2.oms", await Export());
            File.WriteAllText(Path.Combine(Documents, "share-name-3.oms"), "");
            // A name taken by any file, not only by an export, is skipped: -3 exists, so -4
            // follows.
            Assert.Equal("share-name-4.oms", await Export());
            Assert.True(File.Exists(Path.Combine(Documents, "share-name-4.oms")));
        }
    }
}
