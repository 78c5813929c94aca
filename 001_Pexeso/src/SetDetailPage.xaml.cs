/*
 * Shows the files of one card set in a gallery control (usrGallery) and lets the user add, rename,
 * delete, view, play or edit them, and export or delete the whole set. SetName, SetFullName and
 * ParentFolder must be set before Initialize is called, because Initialize loads the gallery from
 * the folder [ParentFolder, SetName] and sets the title. The toolbar has two fixed menu items for
 * the set. The per-file buttons are swapped in and out whenever the gallery selection changes.
 * Whenever the set's "_info" file is edited or deleted, the set data is reloaded and the page
 * title is refreshed from it.
 */
namespace Pexeso
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetDetailPage : ContentPage
    {
        /// <summary>
        /// Used as the set's folder name, as the key for SetData and set loading, and as the name
        /// passed to export.
        /// </summary>
        public string SetName { get; set; }
        public string SetFullName { get; set; }
        /// <summary>
        /// Besides building the gallery path, the value "sets" decides whether a failed set delete
        /// is deferred or reported.
        /// </summary>
        public string ParentFolder { get; set; } = "sets";

        /// <summary>
        /// These items are created once and kept in fields so the selection handler can add and
        /// remove the very same instances.
        /// </summary>
        ToolbarItem tbiRenameFile;
        ToolbarItem tbiDeleteFile;
        ToolbarItem tbiShowImage;
        ToolbarItem tbiPlaySound;
        ToolbarItem tbiEditXml;

        /// <summary>
        /// Passes straight through to the gallery control; the page keeps no copy of the value.
        /// </summary>
        public bool ShowFileNames { get => usrGallery.ShowFileNames; set => usrGallery.ShowFileNames = value; }

        public SetDetailPage()
        {
            InitializeComponent();
            // The per-file items are built here but not added; they appear only after the gallery
            // reports a selection. Their actions call the click handlers with null sender and
            // args, which none of those handlers read.
            tbiDeleteFile = new ToolbarItem(AppResources.SetDetailPage_btnDeleteFile, "icon_delete_white.png", () => mmiDeleteItem_Clicked(null, null), ToolbarItemOrder.Primary, 1);
            tbiRenameFile = new ToolbarItem(AppResources.SetDetailPage_btnRenameFile, "icon_rename_white.png", () => mmiRenameItem_Clicked(null, null), ToolbarItemOrder.Primary, 2);
            // The image, sound and XML items share priority 3 and the same handler. At most one of
            // them is shown at a time, chosen by the selected file's type.
            tbiShowImage = new ToolbarItem(AppResources.SetDetailPage_btnShowImage, "icon_image_white.png", () => mmiDoItemAction_Clicked(null, null), ToolbarItemOrder.Primary, 3);
            tbiPlaySound = new ToolbarItem(AppResources.SetDetailPage_btnAudioPlay, "icon_sound_white.png", () => mmiDoItemAction_Clicked(null, null), ToolbarItemOrder.Primary, 3);
            tbiEditXml = new ToolbarItem(AppResources.SetDetailPage_btnXmlEdit, "icon_edit_white.png", () => mmiDoItemAction_Clicked(null, null), ToolbarItemOrder.Primary, 3);
            // Export and delete of the set go in the secondary menu and stay there for the page's
            // lifetime.
            ToolbarItems.Add(new ToolbarItem(AppResources.SetDetailPage_btnExportSet, "icon_export_white.png", () => btnExportSet_Clicked(null, null), ToolbarItemOrder.Secondary, 4));
            ToolbarItems.Add(new ToolbarItem(AppResources.SetDetailPage_btnDeleteSet, "icon_delete_white.png", () => btnDeleteSet_Clicked(null, null), ToolbarItemOrder.Secondary, 5));
        }

        private void Ok_Clicked()
        {
            btnClose_Clicked(this, EventArgs.Empty);
        }

        /// <summary>
        /// Because this method is async void, a caller cannot await it and the title appears only
        /// after the gallery has loaded. Thumbnails use a third of the VelikostObrazku setting, so
        /// a setting of 300 gives 100.
        /// </summary>
        public async void Initialize()
        {
            await usrGallery.LoadGallery(Settings.Current.VelikostObrazku / 3, "", new string[] { ParentFolder, SetName });
            Title = SetFullName;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Returning true stops the default back handling, so the page is popped only through
        /// btnClose_Clicked.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            btnClose_Clicked(null, EventArgs.Empty);
            return true;
        }

        async void btnClose_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PopAsync();
        }

        async void btnExportSet_Clicked(object sender, System.EventArgs e)
        {
            // ok stays false when the picker returns no stream (the user cancelled). In that case
            // the method ends silently.
            bool ok = false;
            var pla = DependencyService.Get<IPlatforms>();
            try
            {
                // The splash and the export stream are disposed before any alert is shown. An
                // exception while picking, writing or closing shows the error and returns without
                // offering to share.
                using (ProgressSplash.Show(grdMain))
                using (Stream stream = await pla.GetFileForExport(SetName))
                {
                    if (stream != null)
                    {
                        await ExportUtils.ExportSetZip(stream, SetName);
                        ok = true;
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert(AppResources.Msg_Export_Title, AppResources.Msg_Export_Error + Environment.NewLine + ex.Message, AppResources.Msg_Btn_Ok);
                return;
            }
            if (ok)
            {
                // On success the user is asked whether to share the exported file, found through
                // the platform's PickedFileName.
                if (await DisplayAlert(AppResources.Msg_Export_Title, Utils.FormatStr(AppResources.Msg_Export_Success, SetName, pla.PickedFileName), AppResources.Msg_Btn_Yes, AppResources.Msg_Btn_No))
                {
                    try
                    {
                        pla.ShareFile(AppResources.MsgShareSet_Title, pla.PickedFileName);
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert(AppResources.Msg_Share_Title, AppResources.Msg_Share_Error + Environment.NewLine + ex.Message, AppResources.Msg_Btn_Ok);
                    }
                }
            }
        }

        async void btnDeleteSet_Clicked(object sender, System.EventArgs e)
        {
            // An empty folder path means the gallery has no folder, so nothing is deleted and the
            // page stays open.
            var fldPath = usrGallery.Folder;
            if (string.IsNullOrEmpty(fldPath))
                return;
            var fldInf = new DirectoryInfo(fldPath);
            if (await DisplayAlert(AppResources.Msg_DeleteSet_Title, string.Format(AppResources.Msg_DeleteSet_Question, fldInf.Name), AppResources.Msg_Btn_Yes, AppResources.Msg_Btn_No))
            {
                using (ProgressSplash.Show(grdMain))
                {
                    try
                    {
                        // Set data is removed before the folder so that a failed folder delete can
                        // still be retried from the deferred list. The folder goes with its files.
                        SetData.Delete(SetName);
                        fldInf.Delete(true);
                    }
                    catch (Exception ex)
                    {
                        // For sets under "sets", a failed delete silently appends the set name to
                        // the ';'-separated "SetsForDelete" setting. For any other parent folder
                        // the error is shown. Either way the page is popped afterwards.
                        if (ParentFolder == "sets")
                        {
                            // odlozime mazani
                            AppSettings.AddToList("SetsForDelete", SetName, ';');
                        }
                        else
                            await DisplayAlert(AppResources.Msg_DeleteSet_Title, AppResources.Msg_DeleteSet_Error + Environment.NewLine + ex.Message, AppResources.Msg_Btn_Ok);
                    }
                }
                await Navigation.PopAsync();
            }
        }

        async void mmiAddItem_Clicked(object sender, EventArgs e)
        {
            // The info-file option is appended only when the gallery has no info file, so a fourth
            // button exists only then. This is why the last branch checks the count. Cancel, or
            // dismissing the sheet, matches none of the buttons and does nothing.
            List<string> buttons = new List<string>() { AppResources.SetDetailPage_Additem_Image, AppResources.SetDetailPage_Additem_File, AppResources.SetDetailPage_Additem_XmlCard };
            if (!usrGallery.ContainsFile(CardFileInfo.InfoFileName))
                buttons.Add(AppResources.SetDetailPage_Additem_XmlInfo);
            string action = await DisplayActionSheet(AppResources.SetDetailPage_Additem_Title, AppResources.SetDetailPage_Additem_Cancel, null, buttons.ToArray());
            if (action == buttons[0])
            {
                // Image
                await usrGallery.DoAddImage("");
            }
            else if (action == buttons[1])
            {
                // Image from file
                using (ProgressSplash.Show(grdMain))
                {
                    // newFilePath stays empty when the picker is cancelled or an exception occurs.
                    var newFilePath = "";
                    var pla = DependencyService.Get<IPlatforms>();
                    try
                    {
                        using (Stream stream = await pla.GetFileForImport(false))
                            if (stream != null)
                            {
                                // The file is stored in the set folder under the picked file's
                                // name only, with its directory part stripped.
                                newFilePath = await FileUtils.SaveFile(FileUtils.GetSetFilePath(SetName, Path.GetFileName(pla.PickedFileName)), stream);
                            }
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert(AppResources.Msg_Error_Title, ex.Message, AppResources.Msg_Btn_Ok);
                    }
                    // An empty path means nothing was picked or saved, or reading it failed. In that case
                    // the gallery is not reloaded and the selection is left unchanged.
                    if (!string.IsNullOrEmpty(newFilePath))
                    {
                        await usrGallery.ReloadGallery();
                        usrGallery.SetSelectedImageByFileName(Path.GetFileName(newFilePath));
                    }
                }
            }
            else if (action == buttons[2])
            {
                // The dialog suggests a random five-character lowercase name and shows ".xml" as
                // the suffix. The extension is appended here, so an input of "abc" targets
                // "abc.xml".
                var fname = await InputDialog.Show(grdMain, AppResources.SetDetailPage_Additem_AddNewXmlCard_Title, AppResources.SetDetailPage_Additem_AddNewXmlCard_Header, Utils.GetRandomString(5).ToLower(), ".xml");
                if (!string.IsNullOrEmpty(fname))
                {
                    // An existing name is refused with an alert. Otherwise a CardFileInfo is
                    // parsed for the new path and opened in the editor.
                    if (FileUtils.FileInSetExists(SetName, fname + ".xml"))
                        await DisplayAlert(AppResources.SetDetailPage_Additem_AddNewXmlCard_Title, string.Format(AppResources.SetDetailPage_Additem_AddNewXmlCard_FileExists, fname + ".xml"), AppResources.Msg_Btn_Ok);
                    else
                        EditXml(CardFileInfo.Parse(FileUtils.GetSetFilePath(SetName, fname + ".xml")));
                }
            }
            else if (buttons.Count > 3 && action == buttons[3])
            {
                // The info file always uses the fixed CardFileInfo.InfoFileName inside the set
                // folder.
                EditXml(CardFileInfo.Parse(FileUtils.GetSetFilePath(SetName, CardFileInfo.InfoFileName)));
            }
        }

        void mmiRenameItem_Clicked(object sender, EventArgs e)
        {
            usrGallery.DoRenameSelectedItem();
        }

        async void mmiDeleteItem_Clicked(object sender, EventArgs e)
        {
            // The selection is captured before deleting, since deletion can change what the
            // gallery reports as selected.
            var file = usrGallery.SelectedImage;
            await usrGallery.DoDeleteSelectedItem();
            // The "_info" name is compared case-insensitively. After that file is removed, the
            // title comes from the reloaded set's Name, which can differ from SetFullName.
            if (file != null && file.FileNameBase.ToLower() == "_info")
            {
                var set = await SetUtils.LoadSetData(SetName, LoadSetDataReason.SetsList);
                set.Update();
                Title = set.Name;
            }
        }

        /// <summary>
        /// All five per-file items are removed first, so no selection leaves none of them. A
        /// selection adds rename and delete plus at most one action item. An Unknow file gets only
        /// rename and delete.
        /// </summary>
        private void usrGallery_SelectedImageChanged(object sender, string oldItem, string newItem)
        {
            ToolbarItems.Remove(tbiRenameFile);
            ToolbarItems.Remove(tbiDeleteFile);
            ToolbarItems.Remove(tbiShowImage);
            ToolbarItems.Remove(tbiPlaySound);
            ToolbarItems.Remove(tbiEditXml);
            if (usrGallery.SelectedImage != null)
            {
                ToolbarItems.Add(tbiRenameFile);
                ToolbarItems.Add(tbiDeleteFile);
                switch (usrGallery.SelectedImage.FileType)
                {
                    case CardFileType.Image:
                        ToolbarItems.Add(tbiShowImage);
                        ToolbarItems.Remove(tbiPlaySound);
                        ToolbarItems.Remove(tbiEditXml);
                        break;
                    case CardFileType.Data:
                        ToolbarItems.Remove(tbiShowImage);
                        ToolbarItems.Remove(tbiPlaySound);
                        ToolbarItems.Add(tbiEditXml);
                        break;
                    case CardFileType.Audio:
                        ToolbarItems.Remove(tbiShowImage);
                        ToolbarItems.Add(tbiPlaySound);
                        ToolbarItems.Remove(tbiEditXml);
                        break;
                    case CardFileType.Unknow:
                        ToolbarItems.Remove(tbiShowImage);
                        ToolbarItems.Remove(tbiPlaySound);
                        ToolbarItems.Remove(tbiEditXml);
                        break;
                }
            }
        }

        /// <summary>
        /// A null file returns at once. The gallery is reloaded only when the modal form returns
        /// true.
        /// </summary>
        async void EditXml(CardFileInfo file)
        {
            if (file == null)
                return;
            if (await ModalFormDialog.Show(file))
            {
                using (ProgressSplash.Show(grdMain))
                {
                    // Editing the set's "_info" file can change the set's name, so the set data is
                    // reloaded and the title updated before the gallery reload.
                    if (file.FileNameBase.ToLower() == "_info")
                    {
                        var set = await SetUtils.LoadSetData(SetName, LoadSetDataReason.SetsList);
                        set.Update();
                        Title = set.Name;
                    }
                    await usrGallery.ReloadGallery();
                }
            }
        }

        private void usrGallery_OnItemDoubleClicked(GalleryControl gallery, CardFileInfo item)
        {
            DoActionForItem(item);
        }

        /// <summary>
        /// Shared by double-click and the toolbar action button. Images open in a viewer, data
        /// files in the XML editor and audio is played; unknown types do nothing.
        /// </summary>
        async void DoActionForItem(CardFileInfo item)
        {
            if (item == null)
                return;
            switch (item.FileType)
            {
                case CardFileType.Image:
                    await ModalImageDialog.Show(item);
                    break;
                case CardFileType.Data:
                    EditXml(item);
                    break;
                case CardFileType.Audio:
                    // The sound is played through MediaUtils.PlaySound, which gets the card file
                    // directly.
                    await MediaUtils.PlaySound(item);
                    break;
                case CardFileType.Unknow:
                    break;
            }
        }

        void mmiDoItemAction_Clicked(object sender, EventArgs e)
        {
            DoActionForItem(usrGallery.SelectedImage);
        }
    }
}
