/*
 * Shows a scrollable, wrapping grid of card images and lets the user select, add, rename and
 * delete them. LoadGallery gathers CardFileInfo entries from a set folder and from a resource
 * path, then builds one FrameOnOff per entry holding an Image and, optionally, a file-name Label.
 * Every frame, stack, image and label keeps its CardFileInfo under the "file" resource key, and
 * that key is how taps and lookups find the item again. Selection lives in the SelectedImage
 * bindable property, whose change callback lights the matching frame and raises
 * SelectedImageChanged with the old and new paths. Adding, deleting and renaming change files in
 * Folder, then call ReloadGallery, which rebuilds everything from the arguments saved by the last
 * load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace Pexeso
{
    public class GalleryControl : Grid
    {
        private ScrollView scrlMain;
        private FlexLayout wrapLayout;
        /// <summary>
        /// Size requested by the last LoadGallery call, stored before capping, so a reload re-caps
        /// it against the page size at that moment.
        /// </summary>
        private int wantedSize;
        /// <summary>
        /// Non-empty path parts from the last load, kept together with resourcesPath so
        /// ReloadGallery can repeat the same load.
        /// </summary>
        private string[] appPath;
        private string resourcesPath;
        /// <summary>
        /// Set only when the last load had path parts; while it is empty, a failed delete reports
        /// an error instead of recording the file for later removal.
        /// </summary>
        private string filesForDeleteAppSettingsKey;

        #region properties

        /// <summary>
        /// Defaults to null, meaning no selection; every change goes through
        /// OnSelectedImageChanged.
        /// </summary>
        public static readonly BindableProperty SelectedImageProperty
   = BindableProperty.Create("SelectedImage", typeof(CardFileInfo), typeof(GalleryControl), null, BindingMode.OneWay,
       propertyChanged: OnSelectedImageChanged);

        private static void OnSelectedImageChanged(BindableObject bindable, object oldValue, object newValue)
        {
            GalleryControl ctrl = bindable as GalleryControl;
            CardFileInfo sm = newValue as CardFileInfo;
            // A null new value leaves fr null, so the loop below switches every frame off. Frames
            // are matched by FileNameWithExt, not by object, so the first frame with that name is
            // the one lit.
            FrameOnOff fr = sm == null ? null : ctrl.GetFrameOfSelectedImage(sm);
            ctrl.wrapLayout.Children.Where((c) => c is FrameOnOff).ToList().
                ForEach((o) => { (o as FrameOnOff).IsOn = o == fr; });

            // Subscribers get paths rather than CardFileInfo objects, with null standing for "no
            // selection" on either side.
            ctrl.SelectedImageChanged?.Invoke(ctrl, (oldValue as CardFileInfo)?.Path, (newValue as CardFileInfo)?.Path);
        }

        public CardFileInfo SelectedImage
        {
            get
            {
                return (CardFileInfo)GetValue(SelectedImageProperty);
            }
            set
            {
                SetValue(SelectedImageProperty, value);
            }
        }

        public delegate void SelectedImageChangedDelegate(object sender, string oldItem, string newItem);

        public event SelectedImageChangedDelegate SelectedImageChanged;

        /// <summary>
        /// Both flags are read while LoadGallery builds the items, so changing them affects only
        /// the next load. EnableSelecting also gates tap selection.
        /// </summary>
        public bool ShowFileNames { get; set; }
        public bool EnableSelecting { get; set; }
        #endregion snipet  BindableProperty   Xamarin.Forms
        private FrameOnOff GetFrameOfSelectedImage(CardFileInfo image)
        {
            return GetFrameOfSelectedImage(image.FileNameWithExt);
        }
        /// <summary>
        /// Linear search over the frames, comparing the name with extension stored in each frame's
        /// "file" resource; returns null when no frame matches.
        /// </summary>
        private FrameOnOff GetFrameOfSelectedImage(string imageFileName)
        {
            foreach (FrameOnOff nextFram in wrapLayout.Children.Where((c) => c is FrameOnOff))
            {
                nextFram.Resources.TryGetValue("file", out var file);
                if ((file as CardFileInfo).FileNameWithExt == imageFileName)
                {
                    return nextFram;
                }
            }
            return null;
        }
        public bool ContainsFile(string fileName)
        {
            return (GetFrameOfSelectedImage(fileName) != null);
        }
        /// <summary>
        /// Relies on the layout LoadGallery builds: a frame whose Content is a StackLayout with the
        /// Image as its first Image child.
        /// </summary>
        private Image GetSelectedImage(string imageFileName)
        {
            var f = GetFrameOfSelectedImage(imageFileName);
            if (f != null)
            {
                if (f.Content is StackLayout stk)
                {
                    return stk.Children.FirstOrDefault((c) => c is Image) as Image;
                }
            }
            return null;
        }

        /// <summary>
        /// When no frame has this name yet, for example just after a rename and before the reload,
        /// the name is parked in preselectedImageFileName and applied by the next LoadGallery.
        /// </summary>
        public void SetSelectedImageByFileName(string fileName)
        {
            if (fileName == SelectedImage?.FileNameWithExt)
            {
                return;
            }
            var f = GetFrameOfSelectedImage(fileName);
            if (f == null)
            {
                preselectedImageFileName = fileName;
                return;
            }
            f.Resources.TryGetValue("file", out var file);

            SelectedImage = file as CardFileInfo;
        }

        public bool AllowUnselect { get; set; } = true;

        /// <summary>
        /// Consumed by LoadGallery: cleared when a card matches it and again at the end of every
        /// non-empty load, so it survives at most one rebuild.
        /// </summary>
        private string preselectedImageFileName = "";

        public Color ItemNormalBackground { get; set; } = Color.Transparent;

        public Color ItemSpecialBackground { get; set; } = Settings.ColorCard;

        public Color ItemSelectedBackground { get; set; } = Settings.ColorHigh;

        public Color TextColor { get; set; } = Settings.ColorText;

        public GalleryControl()
        {
            BackgroundColor = Settings.ColorPage;
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Fill;
            scrlMain = new ScrollView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
            Children.Add(scrlMain);

            wrapLayout = new FlexLayout
            {
                Wrap = FlexWrap.Wrap,
                JustifyContent = FlexJustify.Start,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };

            scrlMain.Content = wrapLayout;
        }

        /// <summary>
        /// Resets each frame's off colour and bolds the label of any card whose base name is in
        /// CardFileInfo.SpecialFileNameBases. Frames built without labels are only recoloured.
        /// </summary>
        private void HighlightBack()
        {
            foreach (FrameOnOff nextFram in wrapLayout.Children.Where((c) => c is FrameOnOff))
            {
                nextFram.Resources.TryGetValue("file", out var file);
                var nameBase = Path.GetFileNameWithoutExtension((file as CardFileInfo).FileName);
                nextFram.OffColor = ItemNormalBackground;

                var lb = (nextFram.Content as Layout<View>).Children.FirstOrDefault((c) => c is Label) as Label;
                if (lb != null)
                {
                    bool isSpeciall = CardFileInfo.SpecialFileNameBases.Contains(nameBase);
                    lb.FontAttributes = (isSpeciall) ? FontAttributes.Bold : FontAttributes.None;
                }
            }
        }

        /// <summary>
        /// Does nothing if the platform can't pick photos. A non-empty wantedFileName that already
        /// exists in Folder is refused with an alert before the picker opens.
        /// </summary>
        public async Task DoAddImage(string wantedFileName = "")
        {
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                return;
            }

            if (!String.IsNullOrEmpty(wantedFileName) && File.Exists(Path.Combine(Folder, wantedFileName)))
            {
                await Utils.GetParentPage(this).DisplayAlert(
                    AppResources.Msg_AddImage_Title,
                    string.Format(AppResources.Msg_AddImage_FileExists, wantedFileName),
                    AppResources.Msg_Btn_Ok);
                return;
            }

            using (var foto = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions()))
            {
                if (foto == null) return;

                using (ProgressSplash.Show(this))
                {
                    if (String.IsNullOrEmpty(wantedFileName))
                    {
                        // Without a wanted name, the picked photo's own file name is used.
                        wantedFileName = Path.GetFileName(foto.Path);
                    }
                    // Dots are stripped from the base name only, so "my.cat.jpg" becomes "mycat"
                    // plus ".jpg", giving "mycat.jpg".
                    var newName = FileUtils.RemoveInvalidFileNameChars(Path.GetFileNameWithoutExtension(wantedFileName)).Replace(".", "");
                    var ext = Path.GetExtension(wantedFileName);
                    var newFileName = $"{newName}{ext}";
                    // Keeps adding a random three-character suffix until the name is free: if
                    // "mycat.jpg" exists, it tries something like "mycat-abc.jpg" and checks
                    // again.
                    while (File.Exists(Path.Combine(Folder, newFileName)))
                    {
                        newFileName = $"{newName}-{Utils.GetRandomString(3)}{ext}";
                    }

                    using (var f = File.Create(Path.Combine(Folder, newFileName)))
                    {
                        using (var stream = foto.GetStream())
                        {
                            // The picked image is passed through MediaUtils.CropAndResize with
                            // Settings.Current.VelikostObrazku before being written, so the stored
                            // file is the processed image and not the original.
                            using (var squereStream = MediaUtils.CropAndResize(stream, Settings.Current.VelikostObrazku))
                            {
                                await squereStream.CopyToAsync(f);
                                await squereStream.FlushAsync();
                            }
                        }
                    }
                }

            }

            // Reloads after the splash and all streams are disposed, so the new file is fully
            // written before it is listed.
            await ReloadGallery();
        }

        public string Folder { get; private set; }

        public async Task<bool> ReloadGallery()
        {
            return await LoadGallery(wantedSize, resourcesPath, appPath);
        }

        /// <param name="appPath">
        /// 0: "Sets", "Base"
        /// 1: "Decks", "chosen-deck-name"
        /// 2: "Packs", "nazev-packu6"         
        ///  - nebo     soubory setu v .pst 
        /// or folder name with files          
        /// </param>
        public async Task<bool> LoadGallery(int wantedSize, string resourcesPath, params string[] appPath)
        {
            // The uncapped value is stored first; the cap below changes only the local parameter.
            this.wantedSize = wantedSize;
            var maxSize = (int)Math.Min(Application.Current.MainPage.Width, Application.Current.MainPage.Height);
            // Caps item width at roughly a third of the page's shorter side. For a 400 × 800 page,
            // maxSize is 400 and the cap is 400 / 3.25 ≈ 123, so a request of 150 becomes 123.
            if (wantedSize > (maxSize / 3.25))
            {
                wantedSize = (int)(maxSize / 3.25);
            }

            wrapLayout.Children.Clear();

            var cards = await LoadFiles(resourcesPath, appPath);
            // An empty result leaves the gallery empty and skips the clearing of
            // preselectedImageFileName at the end.
            if (cards.Count == 0)
            {
                return true;
            }
            // One pair of recognizers is shared by all frames; the handlers tell items apart
            // through the sender's "file" resource.
            var tapRec = new TapGestureRecognizer();
            tapRec.Tapped += Item_Tapped;
            var tapRec2 = new TapGestureRecognizer()
            {
                NumberOfTapsRequired = 2
            };
            tapRec2.Tapped += Item_DoubleTapped;

            UniversalConverter decConverter = new UniversalConverter();
            decConverter.OnConvert += (v) =>
            {
                return (double?)v - 12;
            };

            BoolToColorConverter tbValToColorConverter = new BoolToColorConverter()
            {
                TrueColor = Color.White,
                FalseColor = Settings.ColorText
            };

            for (int i = 0; i < cards.Count; i++)
            {
                var fram = new FrameOnOff
                {
                    WidthRequest = wantedSize,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    OffColor = ItemNormalBackground,
                    OnColor = ItemSelectedBackground,
                    Padding = 4d
                };
                if (EnableSelecting)
                {
                    // An item starts selected if it matches the current selection by path, or a
                    // name parked by SetSelectedImageByFileName.
                    if ((SelectedImage != null && cards[i].Path == SelectedImage.Path)
                        || (!string.IsNullOrEmpty(preselectedImageFileName)
                            && cards[i].FileNameWithExt == preselectedImageFileName)
                        )
                    {
                        // IsOn is set directly because the frame is not yet in wrapLayout, so the
                        // property-changed callback triggered below can't find it and only
                        // switches off frames added earlier.
                        fram.IsOn = true;
                        preselectedImageFileName = "";
                        if (SelectedImage?.Path != cards[i].Path)
                        {
                            SelectedImage = cards[i];
                        }
                    }
                }

                // This resource is what GetFrameOfSelectedImage, HighlightBack and the tap
                // handlers read; a frame without it would break those casts.
                fram.Resources = new ResourceDictionary()
                {
                             { "file", cards[i] }
                };

                fram.GestureRecognizers.Add(tapRec);
                fram.GestureRecognizers.Add(tapRec2);

                wrapLayout.Children.Add(fram);
                var stkInner = new StackLayout()
                {
                    Resources = new ResourceDictionary()
                        {
                            { "file", cards[i] }
                        }
                };
                fram.Content = stkInner;

                var img = new Image
                {
                    Resources = new ResourceDictionary()
                    {
                        { "file", cards[i] }
                    },

                    Source = FileUtils.GetImage(cards[i].FileIconPath),
                    Margin = new Thickness(2),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Aspect = Aspect.AspectFit
                };

                // The binding source is stkInner (see BindingContext below), so the image height
                // follows the stack's width and the picture area stays square.
                img.SetBinding(HeightRequestProperty,
                    new Binding
                    {
                        Path = nameof(fram.Width),
                    }
                );

                img.BindingContext = stkInner;
                stkInner.Children.Add(img);
                if (ShowFileNames)
                {
                    var lbl = new Label()
                    {
                        Resources = new ResourceDictionary()
                        {
                            { "file", cards[i] }
                        },

                        Text = cards[i].FileNameWithExt,
                        Margin = new Thickness(2),
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.End

                    };
                    // The label turns white while its frame is on and uses Settings.ColorText
                    // while it is off.
                    lbl.SetBinding(Label.TextColorProperty,
                        new Binding
                        {
                            Source = fram,
                            Mode = BindingMode.OneWay,
                            Path = nameof(FrameOnOff.IsOn),
                            Converter = tbValToColorConverter
                        });
                    stkInner.Children.Add(lbl);
                }
            }

            preselectedImageFileName = "";
            HighlightBack();
            return true;
        }

        /// <summary>
        /// Returns set files first, then resource files. It also saves the cleaned arguments for
        /// ReloadGallery, so it must run inside every load.
        /// </summary>
        private async Task<List<CardFileInfo>> LoadFiles(string resourcesPath, string[] appPath)
        {
            var files = new List<CardFileInfo>();


            appPath = appPath?.Where((p) => !String.IsNullOrEmpty(p))?.ToArray();
            this.appPath = appPath;
            this.resourcesPath = resourcesPath;
            //first in, last one filled with set files of deck or packs
            if (appPath != null && appPath.Length > 0)
            {
                filesForDeleteAppSettingsKey = AppSettings.GetFilesForDeleteAppSettingsKey(appPath);
                if (Folder == null)
                {
                    // Folder is resolved only while it is still null; later loads with different
                    // path parts keep the first folder.
                    Folder = FileUtils.GetFolder(appPath);
                }

                if (Folder != null)
                {
                    // The last path part is treated as the set name for the pending-delete cleanup
                    // and for LoadSetData.
                    var onlySetName = appPath.LastOrDefault();

                    FileUtils.TryDeleteSetFilesForDelete(onlySetName);

                    var sd = await SetUtils.LoadSetData(onlySetName, LoadSetDataReason.SetEdit);

                    // The list is copied before sd.Update() runs, so the gallery shows the files
                    // as loaded.
                    var allFilesInSet = sd.AllFilesInSet.ToList();
                    sd.Update();

                    foreach (CardFileInfo nextFile in allFilesInSet)
                    {
                        files.Add(nextFile);
                    }

                }
            }

            if (!String.IsNullOrEmpty(resourcesPath))
            {
                var resFiles = FileUtils.GetResFilesInFolder(resourcesPath);
                foreach (string nextFile in resFiles)
                {
                    // Resource entries get a leading "~" before parsing; rename strips that
                    // character so user files can't take the same prefix.
                    files.Add(CardFileInfo.Parse($"~{nextFile}"));
                }
            }
            return files;

        }
        private void Item_Tapped(object sender, EventArgs e)
        {
            if (EnableSelecting)
            {
                (sender as FrameOnOff).Resources.TryGetValue("file", out var file);
                var item = file as CardFileInfo;

                // Compared by path: tapping the selected item again unselects it only when
                // AllowUnselect is set.
                if (SelectedImage == item)
                {
                    if (AllowUnselect)
                    {
                        SelectedImage = null;
                    }
                }
                else
                {
                    this.SelectedImage = item;
                }
            }
        }

        public delegate void OnItemDoubleClickedDelegate(GalleryControl gallery, CardFileInfo item);

        public event OnItemDoubleClickedDelegate OnItemDoubleClicked;

        /// <summary>
        /// With no subscriber the method returns at once, so a double tap then changes no
        /// selection.
        /// </summary>
        private void Item_DoubleTapped(object sender, EventArgs e)
        {
            if (OnItemDoubleClicked == null)
            {
                return;
            }
            (sender as FrameOnOff).Resources.TryGetValue("file", out var file);
            var item = file as CardFileInfo;

            if (EnableSelecting && SelectedImage != item)
            {
                SelectedImage = item;
            }

            OnItemDoubleClicked(this, item);
        }

        /// <summary>
        /// Only non-internal items can be deleted, and only after the user confirms. The frame is
        /// removed from view first and the file is deleted after a short delay; SelectedImage is
        /// cleared only if every step succeeds.
        /// </summary>
        public async Task DoDeleteSelectedItem()
        {
            if (SelectedImage == null)
            {
                return;
            }
            var pg = Utils.GetParentPage(this);
            if (SelectedImage.IsInternal)
            {
                await pg.DisplayAlert(
                    AppResources.Msg_DeleteItem_Title,
                    AppResources.Msg_DeleteItem_Message_Internal,
                    AppResources.Msg_Btn_Ok
                    );
                return;
            }

            var del = await pg.DisplayAlert(
                AppResources.Msg_DeleteItem_Title,
                string.Format(AppResources.Msg_DeleteItem_Message_Question, Path.GetFileNameWithoutExtension(SelectedImage.FileNameWithExt)),
                AppResources.Msg_Btn_Yes,
                AppResources.Msg_Btn_No);

            if (del)
            {
                using (ProgressSplash.Show(this))
                {
                    var fn = Path.Combine(Folder, SelectedImage.FileNameWithExt);
                    try
                    {
                        var img = GetSelectedImage(this.SelectedImage.FileNameWithExt);
                        img.Resources.Clear();
                        img.Source = null;
                        wrapLayout.Children.Remove(GetFrameOfSelectedImage(SelectedImage));
                        await Task.Delay(100);
                        File.Delete(fn);

                        this.SelectedImage = null;
                    }
                    catch (Exception ex)
                    {
                        // Without a pending-delete key, the error is shown and the method returns
                        // without reloading. With a key, the file name is appended to a
                        // ';'-separated list in AppSettings and the gallery is reloaded.
                        if (string.IsNullOrEmpty(filesForDeleteAppSettingsKey))
                        {
                            await pg.DisplayAlert(
                                            AppResources.Msg_DeleteImage_Title,
                                            AppResources.Msg_DeleteImage_Message_Error + Environment.NewLine + ex.Message,
                                            AppResources.Msg_Btn_Ok
                                            );

                            return;
                        }
                        AppSettings.AddToList(filesForDeleteAppSettingsKey, Path.GetFileName(fn), ';');
                    }
                    await ReloadGallery();
                }
            }
        }


        /// <summary>
        /// Refuses internal items, asks for a new base name, keeps the current extension, moves the
        /// file within Folder, then reselects it by its new name after the reload.
        /// </summary>
        public async void DoRenameSelectedItem()
        {
            if (SelectedImage == null)
            {
                return;
            }
            var pg = Utils.GetParentPage(this);
            if (SelectedImage.IsInternal)
            {
                await pg.DisplayAlert(
                    AppResources.Msg_DeleteImage_Title,
                    AppResources.Msg_DeleteImage_Message_Internal,
                    AppResources.Msg_Btn_Ok
                    );
                return;
            }

            var filNm = Path.GetFileNameWithoutExtension(SelectedImage.FileName);
            var grdMain = (pg as ContentPage).Content as Grid;
            var res = await InputDialog.Show(grdMain
                , AppResources.Msg_RenameImage_Title
                , AppResources.Msg_RenameImage_Message
                , filNm
                , SelectedImage.FileExt
                );
            res = res.TrimStart('~');
            res = FileUtils.RemoveInvalidFileNameChars(res);
            // Cancelling or entering only "~", blanks or characters a file name can't hold leaves
            // the file unchanged.
            if (String.IsNullOrEmpty(res))
            {
                return;
            }

            // The user edits only the base name; the extension always comes from
            // SelectedImage.FileExt, so "dog" with extension "png" becomes "dog.png".
            res = res + "." + SelectedImage.FileExt;

            using (ProgressSplash.Show(grdMain))
            {
                try
                {
                    // File.Move throws if the target name already exists, which lands in the catch
                    // below and leaves the file and selection unchanged.
                    File.Move(Path.Combine(Folder, SelectedImage.FileNameWithExt), Path.Combine(Folder, res));
                    // Clearing first means the equality shortcut in SetSelectedImageByFileName
                    // can't return early. Since no frame has the new name yet, the name is parked
                    // and ReloadGallery selects it.
                    this.SelectedImage = null;
                    SetSelectedImageByFileName(res);
                }
                catch (Exception ex)
                {
                    await pg.DisplayAlert(
                                AppResources.Msg_RenameImage_Title,
                                AppResources.Msg_RenameImage_Message_Error + Environment.NewLine + ex.Message,
                                AppResources.Msg_Btn_Ok
                                );
                }

                await ReloadGallery();
            }
        }
    }
}
