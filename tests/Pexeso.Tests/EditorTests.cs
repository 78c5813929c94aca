/*
 * Drives the set detail dialog, the new-set prompt, the set editor page, generated forms, set info
 * XML and deferred deletion through the running app. Each UI test creates its set on disk with
 * TestStorage, starts the app with Start and acts through the Ui helpers: Tap, Click, Press,
 * Prompt, Alert and Toolbar. It then polls with WaitFor and reads controls inside Run. The private
 * helpers find gallery frames by file name, check which toolbar items show, locate form fields by
 * their label and build a test photo. Files that the pickers hand in are written to the folder
 * named by PEXESO_STORAGE.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Amporis.Xamarin.Forms.ColorPicker;
using Android.App;
using Pexeso.Controls.Dialogs;
using Plugin.Media;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;
using static Pexeso.Tests.Ui;

namespace Pexeso.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// Expected texts are looked up by resource key, so the asserts match whatever language the
        /// app shows.
        /// </summary>
        static string T(string key) => Text(key);

        /// <summary>
        /// Called with only the set, the result is checked with Directory.Exists as the set's own
        /// folder.
        /// </summary>
        static string SetPath(string set, string file = "") => FileUtils.GetSetFilePath(set, file);

        /// <summary>
        /// Path.Combine throws on a null first argument, so these tests need PEXESO_STORAGE set.
        /// </summary>
        static string Input(string name) => Path.Combine(System.Environment.GetEnvironmentVariable("PEXESO_STORAGE"), name);

        /// <summary>The dialog once open: a click during its opening animation is ignored.</summary>
        static D Shown<D>(Element root) where D : Dialog
        {
            var dlg = Get<D>(root);
            // The private field is read by reflection, and the wait ends once it holds a value.
            var waiting = typeof(Dialog).GetField("buttonClicked", BindingFlags.NonPublic | BindingFlags.Instance);
            WaitFor(() => waiting.GetValue(dlg) != null);
            return dlg;
        }

        /// <summary>
        /// The gallery's first child is a ScrollView around a FlexLayout with one FrameOnOff per
        /// file, each carrying its CardFileInfo under the "file" resource; ToDictionary throws if
        /// two frames show the same file name.
        /// </summary>
        static Dictionary<string, FrameOnOff> Frames(GalleryControl g) => Run(() => ((FlexLayout)((ScrollView)g.Children[0]).Content)
            .Children.OfType<FrameOnOff>().ToDictionary(f => ((CardFileInfo)f.Resources["file"]).FileNameWithExt));

        /// <summary>
        /// The keys come from a fresh read each call and have no set order, so callers sort them or
        /// use Contains.
        /// </summary>
        static ICollection<string> Names(GalleryControl g) => Frames(g).Keys;

        /// <summary>
        /// Throws KeyNotFoundException when the gallery shows no frame for that file.
        /// </summary>
        static void Pick(GalleryControl g, string file) => Tap(Frames(g)[file]);

        /// <summary>
        /// True only when an item with the first key's text is present and none with the second
        /// key's text is.
        /// </summary>
        static bool Tools(Page p, string on, string off)
            => Run(() => p.ToolbarItems.Any(t => t.Text == T(on)) && !p.ToolbarItems.Any(t => t.Text == T(off)));

        /// <summary>
        /// The form places each field as a Label followed by its editing control, so the field is
        /// the child right after the first label whose text matches the key.
        /// </summary>
        static View Field(Page page, string key)
        {
            var c = Get<FormControl>(page).Children;
            return Run(() => c[c.IndexOf(c.OfType<Label>().First(l => l.Text == T(key))) + 1]);
        }

        /// <summary>
        /// Returns null once the folder is no longer among the main page's set tiles, which is how
        /// the tests confirm that a set has gone.
        /// </summary>
        static SetData Listed(MainPage page, string folder)
            => Run(() => Get<SuaveControls.DynamicWrapLayout.DynamicWrapLayout>(page).Children.Select(c => (SetData)c.BindingContext).FirstOrDefault(s => s.Folder == folder));

        // 40x20 JPEG, stripes green, red, blue, green; EXIF orientation 6 (turn right).
        static string Photo()
        {
            // The photo is rewritten on each call, so each test gets the same picture.
            var path = Input("photo.jpg");
            using (var bmp = new SKBitmap(40, 20))
            {
                // Each colour fills ten columns: x / 10 gives 0 to 3, so x = 25 falls in index 2
                // and is blue.
                var colors = new[] { SKColors.Lime, SKColors.Red, SKColors.Blue, SKColors.Lime };
                for (int x = 0; x < 40; x++)
                    for (int y = 0; y < 20; y++)
                        bmp.SetPixel(x, y, colors[x / 10]);
                var jpg = bmp.Encode(SKEncodedImageFormat.Jpeg, 100).ToArray();
                var exif = new byte[] { 0xFF, 0xE1, 0, 34, 69, 120, 105, 102, 0, 0, 73, 73, 42, 0, 8, 0, 0, 0, 1, 0, 0x12, 1, 3, 0, 1, 0, 0, 0, 6, 0, 0, 0, 0, 0, 0, 0 };
                // The extra segment goes right after the first two bytes of the encoded file, the
                // JPEG start-of-image marker, so it comes before the encoder's own segments.
                File.WriteAllBytes(path, jpg.Take(2).Concat(exif).Concat(jpg.Skip(2)).ToArray());
            }
            return path;
        }

        [Fact]
        public void SetDetailShowsInfoPlaysAndEditsOwnSetsOnly()
        {
            // The expected summary counts all three files but makes pairs only from the two
            // images.
            var set = TestStorage.NewSet("edit-detail", ("a.png", ""), ("b.png", ""), ("_info.xml",
                "<info><name>Detail set</name><desc>About it</desc><author>Ann</author><license>CC0</license><url>http://example.org/s</url></info>"));
            SetData.Clear();
            var page = Start();

            SelectSet(page, set);
            var detail = Run(() => page.FindByName<Grid>("grdDetail"));
            // Tapping before the pane is bound to the new set could open the details of the set
            // shown before.
            WaitFor(() => page.FindByName<ScrollView>("scrDetail").IsVisible && (detail.BindingContext as SetData)?.Folder == set);

            Tap(detail);
            var dlg = Shown<SetDetailDialog>(page);
            // Each text must be found as a label in the dialog.
            foreach (var text in new[] { "About it", "Author: Ann", "Licence: CC0", "http://example.org/s", "3 files, 2 pairs, 4 cards" })
                Get<Label>(dlg, l => l.Text == text);
            Click(dlg, T("GameStartDialog_Play"));
            Press(Get<GameStartDialog>(page), "Msg_Btn_Cancel");
            // The start dialog must be gone before the next tap, or that tap could reach it
            // instead of the set list.
            WaitFor(() => Find<GameStartDialog>(page) == null);

            // A double tap (count 2) on the set's tile opens the detail dialog without going
            // through the detail pane; only the tile grid has gesture recognizers.
            Tap(Get<Grid>(Sets(page), g => (g.BindingContext as SetData)?.Folder == set && g.GestureRecognizers.Count > 0), 2);
            Press(Get<SetDetailDialog>(page), "SetDetailDialog_EditSet");
            var editor = WaitForPage<SetDetailPage>();
            // The editor title comes from the name in _info.xml, not from the folder.
            WaitFor(() => editor.Title == "Detail set");
            // A list with no double-tap handler only selects.
            var lone = Run(() => { var l = new SetsList(); new Grid().Children.Add(l); l.Initialize(); return l; });
            Tap(Get<Grid>(lone, g => (g.BindingContext as SetData)?.Folder == set && g.GestureRecognizers.Count > 0), 2);
            WaitFor(() => lone.SelectedSet?.Folder == set);
            // Back from the editor returns to the main page, which the built-in set check below
            // uses.
            Activity.PressBack();
            WaitForPage<MainPage>();

            // A built-in set offers no Edit (the only way to its editor).
            SelectSet(page, "~Colors");
            Tap(detail);
            dlg = Shown<SetDetailDialog>(page);
            // The shown name differs from the "~Colors" folder, so this label proves that the
            // dialog is for the built-in set.
            Get<Label>(dlg, l => l.Text == "Colours");
            // Find returns null when nothing matches, where Get would not.
            Assert.Null(Find<Button>(dlg, b => b.Text == T("SetDetailDialog_EditSet")));
        }

        [Fact]
        public void NewSetAsksForFreeNameThenOpensEditor()
        {
            // An existing folder lets the prompt's name-taken message be checked.
            TestStorage.NewSet("edit-exists");
            var page = Start();
            // The list is kept to prove that the empty and cancelled prompts below add nothing.
            var before = FileUtils.GetSetsList();

            Click(Get<ButtonNew>(page));
            Sheet(T("MainPage_AddSet_CreateNew"));
            // The name is trimmed and stripped of "~" and "/" before the check: " ~edit-ex/ists "
            // becomes "edit-exists", which is taken, so the dialog stays open with the message.
            Prompt(page, " ~edit-ex/ists ");
            Get<Label>(Get<InputDialog>(page), l => l.Text == string.Format(T("Msg_NewSet_Message_Exists"), "edit-exists"));
            Prompt(page, "");

            var menu = Get<MainMenu>(page);
            // Selecting the menu row is a second way to start the prompt; Clicked below is a
            // third.
            Run(() => Find<ListView>(menu).SelectedItem = menu.ItemByName("addSet"));
            Prompt(page, "edit-cancelled", ok: false);
            // Neither the empty name nor the cancelled prompt created a set.
            Assert.Equal(before, FileUtils.GetSetsList());

            Run(() => menu.ItemByName("addSet").Clicked());
            Prompt(page, "edit-new");
            // The folder exists as soon as the prompt is accepted, before the editor is opened.
            Assert.True(Directory.Exists(SetPath("edit-new")));
            WaitFor(() => Sets(page).SelectedSet?.Folder == "edit-new");
            // The new set is selected and its detail dialog opens by itself, so no tap is needed.
            Press(Get<SetDetailDialog>(page), "SetDetailDialog_EditSet");
            var editor = WaitForPage<SetDetailPage>();
            // With no _info.xml, the title falls back to the folder name.
            WaitFor(() => editor.Title == "edit-new");
            Activity.PressBack();
            WaitForPage<MainPage>();
            Assert.NotNull(Listed(page, "edit-new"));
        }

        [Fact]
        public async Task SetEditorAddsEditsRenamesDeletesFilesAndSet()
        {
            // notes.txt is in the folder, but the gallery waits for only the two images, so the
            // text file is not shown.
            var set = TestStorage.NewSet("edit-editor", ("a.png", ""), ("b.png", ""), ("notes.txt", ""));
            File.WriteAllText(Input("ding.wav"), "");
            SetData.Clear();
            var page = Start();
            SelectSet(page, set);
            Tap(Run(() => page.FindByName<Grid>("grdDetail")));
            Press(Get<SetDetailDialog>(page), "SetDetailDialog_EditSet");
            var editor = WaitForPage<SetDetailPage>();
            var gallery = Get<GalleryControl>(editor);
            // The frames are built asynchronously; the count must settle before the names are
            // compared.
            WaitFor(() => Frames(gallery).Count == 2);
            Assert.Equal(new[] { "a.png", "b.png" }, Names(gallery).OrderBy(n => n));

            // Add image: the photo is cut to its middle square, turned per EXIF and saved as JPEG.
            Click(Get<ButtonNew>(editor));
            Sheet(T("SetDetailPage_Additem_Image"));
            // The media plugin stub holds the pick until AnswerPick gives it a path.
            WaitFor(() => CrossMedia.Current.IsPickPending);
            CrossMedia.Current.AnswerPick(Photo());
            WaitFor(() => Names(gallery).Contains("photo.jpg"));
            using (var saved = SKBitmap.Decode(SetPath(set, "photo.jpg")))
            {
                // The middle square of a 40 x 20 picture spans x 10 to 29, half red and half blue;
                // turned to the right, the red half lands on top and the blue half at the bottom.
                Assert.Equal((20, 20), (saved.Width, saved.Height));
                var (top, bottom) = (saved.GetPixel(10, 4), saved.GetPixel(10, 15));
                // Loose bounds allow for JPEG colour error; the message shows both pixels on
                // failure.
                Assert.True(top.Red > 200 && top.Blue < 60 && bottom.Blue > 200 && bottom.Red < 60, $"{top} {bottom}");
            }

            // Add file: the system picker's file is copied in and selected; a sound can be played.
            Click(Get<ButtonNew>(editor));
            Sheet(T("SetDetailPage_Additem_File"));
            WaitFor(() => SystemPicker.HasPending);
            SystemPicker.Answer(Input("ding.wav"));
            WaitFor(() => gallery.SelectedImage?.FileNameWithExt == "ding.wav");
            // A sound file shows the play button and hides the show-image button.
            Assert.True(Tools(editor, "SetDetailPage_btnAudioPlay", "SetDetailPage_btnShowImage"));
            Toolbar(editor, T("SetDetailPage_btnAudioPlay"));
            // The player is a private static field of MediaUtils, read by reflection; its path
            // must be the copy inside the set, not the input file.
            var player = typeof(MediaUtils).GetField("audioPlayer", BindingFlags.NonPublic | BindingFlags.Static);
            WaitFor(() => (player.GetValue(null) as Droid.AudioPlayer)?.Path == SetPath(set, "ding.wav"));
            // A picked file that is gone before it is read shows the error and adds nothing.
            var gone = Input("gone.png");
            File.WriteAllText(gone, "");
            Click(Get<ButtonNew>(editor));
            Sheet(T("SetDetailPage_Additem_File"));
            WaitFor(() => SystemPicker.HasPending);
            // Answering and deleting in one UI-thread run removes the file before the app gets to
            // read it.
            Run(() => { SystemPicker.Answer(gone); File.Delete(gone); });
            // Alert(true, ...) accepts the error alert and returns it, and its message must not be
            // empty.
            Assert.NotEmpty(Alert(true, T("Msg_Error_Title")).Message);
            Assert.DoesNotContain("gone.png", Names(gallery));

            // Add an XML text card with its text colour from the colour dialog.
            Click(Get<ButtonNew>(editor));
            Sheet(T("SetDetailPage_Additem_XmlCard"));
            // The prompt asks for the card's name; the form dialog follows.
            Prompt(editor, "card1");
            var form = WaitForPage<ModalFormDialog>();
            Run(() => ((Editor)Field(form, "CardInfo_Text")).Text = "Hello");
            var colour = (ColorPickerEntry)Field(form, "CardInfo_TextColor");
            Click(Get<Button>(colour));
            // The colour dialog is waited on until it is open, or the OK click below would be
            // ignored.
            var picker = Shown<ColorDialog>(form);
            Run(() => Find<ColorPickerMixer>(picker).Color = Color.Red);
            Click(picker, T("Msg_Btn_Ok"));
            // Both the entry's new colour and the closed dialog are waited for, since they change
            // on the UI thread.
            WaitFor(() => colour.Color == Color.Red && Find<ColorDialog>(form) == null);
            Toolbar(form, T("Msg_FormDialog_Save"));
            WaitFor(() => Current == editor && Names(gallery).Contains("card1.xml"));
            // Loading the set as for a game reads the card back from the saved XML, not from the
            // form.
            var game = await SetUtils.LoadSetData(set, LoadSetDataReason.Game, 100);
            var card = game.GameInfo.CardsForGame.First(c => c.DataFile?.FileInfo?.FileName == "card1").DataFile.Data;
            Assert.Equal(("Hello", Color.Red), (card.Text.Value, card.TextColor));

            // Add set info: its name becomes the set's name; nested settings are saved with it.
            Click(Get<ButtonNew>(editor));
            Sheet(T("SetDetailPage_Additem_XmlInfo"));
            form = WaitForPage<ModalFormDialog>();
            Run(() => ((Entry)Field(form, "SetInfo_Name")).Text = "Edited set");
            // The Settings button opens a nested form on top of the info form.
            Click(form, T("SetInfo_Settings"));
            WaitFor(() => Current != form);
            var nested = WaitForPage<ModalFormDialog>();
            Run(() => ((Entry)Field(nested, "SetSettings_Border")).Text = "4");
            Toolbar(nested, T("Msg_Btn_Ok"));
            WaitFor(() => Current == form);
            Toolbar(form, T("Msg_FormDialog_Save"));
            WaitFor(() => editor.Title == "Edited set" && Names(gallery).Contains("_info.xml"));
            // The border value is read back from the saved file.
            Assert.Equal(4, SetUtils.GetSetDetailInfo(set).Settings.Border);
            // SetData.Load gives the stored set name, which now comes from the info file.
            Assert.Equal("Edited set", SetData.Load().Single(s => s.Folder == set).Name);

            // Tool buttons follow the selected file's type; the change names both files.
            Pick(gallery, "card1.xml");
            WaitFor(() => Tools(editor, "SetDetailPage_btnXmlEdit", "SetDetailPage_btnShowImage"));
            (string, string) changed = default;
            // The handler gets the full paths of the previous and the new selection.
            Run(() => gallery.SelectedImageChanged += (s, o, n) => changed = (o, n));
            Pick(gallery, "a.png");
            WaitFor(() => Tools(editor, "SetDetailPage_btnShowImage", "SetDetailPage_btnXmlEdit"));
            // Old and new are full paths in the set folder, not bare names.
            Assert.Equal((SetPath(set, "card1.xml"), SetPath(set, "a.png")), changed);
            Toolbar(editor, T("SetDetailPage_btnShowImage"));
            // The image viewer is closed through its toolbar before the editor is used again.
            Toolbar(WaitForPage<ModalImageDialog>(), T("Msg_Btn_Close"));
            WaitFor(() => Current == editor);

            // Rename keeps the extension and cleans the name; delete asks first.
            Toolbar(editor, T("SetDetailPage_btnRenameFile"));
            // " / " cleans to an empty name, so this rename changes nothing; the check below
            // proves that no ".png" was made.
            Prompt(editor, " / ");
            Toolbar(editor, T("SetDetailPage_btnRenameFile"));
            // The slash is removed and the extension kept: "re/named" gives "renamed.png".
            Prompt(editor, "re/named");
            WaitFor(() => gallery.SelectedImage?.FileNameWithExt == "renamed.png");
            Assert.False(File.Exists(SetPath(set, "a.png")) || File.Exists(SetPath(set, ".png")));
            Toolbar(editor, T("SetDetailPage_btnDeleteFile"));
            Alert(true, T("Msg_DeleteItem_Title"));
            // Deleting after confirmation removes the file from both the gallery and the disk.
            WaitFor(() => !Names(gallery).Contains("renamed.png") && !File.Exists(SetPath(set, "renamed.png")));
            Pick(gallery, "_info.xml");
            Toolbar(editor, T("SetDetailPage_btnDeleteFile"));
            Alert(true, T("Msg_DeleteItem_Title"));
            WaitFor(() => !Names(gallery).Contains("_info.xml"));
            // With _info.xml gone, both the title and the stored name fall back to the folder
            // name.
            WaitFor(() => editor.Title == set && SetData.Load().Single(s => s.Folder == set).Name == set);

            Toolbar(editor, T("SetDetailPage_btnDeleteSet"));
            Alert(true, T("Msg_DeleteSet_Title"));
            WaitForPage<MainPage>();
            // The deleted set leaves the main page's list and its folder is removed.
            WaitFor(() => Listed(page, set) == null);
            Assert.False(Directory.Exists(SetPath(set)));
        }

        /// <summary>
        /// A data object with one plain string property and no attributes.
        /// </summary>
        class Note : DataObjectBase
        {
            public string Text { get; set; }
        }

        [Fact]
        public void FormEditsStringWithoutAttributeInEntry()
        {
            // Controls can be created only after Forms is initialized, so the app is started if no
            // earlier test did it.
            if (!Xamarin.Forms.Forms.IsInitialized)
                Start();
            var form = Run(() => { var f = new FormControl(); f.GenerateLayout(new Note()); return f; });
            // The generated layout gives the unattributed string property exactly one Entry.
            Assert.Single(form.Children.OfType<Entry>());
        }

        [Fact]
        public void EditedInfoKeepsOtherLanguagesAndGivesSetNameAndSettings()
        {
            var set = TestStorage.NewSet("edit-info", ("a.png", ""), ("_info.xml",
                "<info><name lang=\"xx\">Jiné</name><name>Old</name><settings border=\"2\" fill=\"#00FF00\" /></info>"));
            var path = SetPath(set, "_info.xml");
            var info = new SetInfo();
            info.LoadFromXml(FileUtils.LoadXml(path));
            info.Name = "New";
            info.Settings.BorderColor = Color.Blue;
            FileUtils.SaveXml(path, info.SaveToXml(""));

            var sd = new SetData(set);
            sd.LoadDetailInfo();
            var st = sd.DetailInfo.Settings;
            // The border of 2 is kept; "#00FF00" reads back as Color.Lime, which has the same
            // value, and the border colour is the one just set.
            Assert.Equal(("New", 2d, Color.Lime, Color.Blue), (sd.Name, st.Border, st.Fill, st.BorderColor));
            // Both name elements remain, with the tagged one first.
            Assert.Equal(new[] { "Jiné", "New" }, FileUtils.LoadXml(path).Elements("name").Select(e => e.Value));

            File.Delete(path);
            sd.LoadDetailInfo();
            // With no info file, the name falls back to the folder and the border to 1.
            Assert.Equal((set, 1d), (sd.Name, sd.DetailInfo.Settings.Border));
        }

        [Fact]
        public void DeferredDeletesHideFilesAndSetsUntilTheyAreGone()
        {
            var set = TestStorage.NewSet("edit-deferred", ("a.png", ""), ("b.png", ""));
            // Each set has its own settings key for files waiting to be deleted.
            var key = AppSettings.GetFilesForDeleteAppSettingsKey(FileUtils.SetsFolderName, set);
            AppSettings.AddToList(key, "a.png", ';');
            // An entry for a file that does not exist checks that such names are also cleared.
            AppSettings.AddToList(key, "gone.png", ';');
            // Files listed for deletion are already hidden from the set's images.
            Assert.Equal(new[] { "b.png" }, FileUtils.LoadImagesInSet(set).Select(Path.GetFileName));

            FileUtils.TryDeleteSetFilesForDelete(set);
            Assert.False(File.Exists(SetPath(set, "a.png")));
            // The list is emptied, including the entry for a file that was never there.
            Assert.Empty(AppSettings.GetListOfFilesForDelete(key));

            var dead = TestStorage.NewSet("edit-deferred-set", ("c.png", ""));
            AppSettings.AddToList("SetsForDelete", dead, ';');
            // The only call between listing the set and the checks below is GetSetsList, so it is
            // what deletes the folder and drops the entry.
            Assert.DoesNotContain(dead, FileUtils.GetSetsList());
            Assert.False(Directory.Exists(SetPath(dead)));
            Assert.DoesNotContain(dead, AppSettings.LoadList("SetsForDelete"));
        }
    }
}
