/*
 * Runs the start screen: SetsList shows the card sets, a detail panel slides open for the selected
 * set, and the handlers lead to the game, settings, about box and set editing. Sets are added by
 * importing a zip, picked by the user or handed over through OpenImportedFile before the page
 * appears, or by creating an empty set folder. Both paths rebuild SetsList and select the new
 * folder. DefaultSet keeps the selected folder across navigation so OnAppearing can reselect it
 * once on return.
 */
namespace Pexeso
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
			// The null-conditional call skips sharing setup when no IPlatforms implementation is
			// registered.
			DependencyService.Get<IPlatforms>()?.PrepareSharing();
		}

		public string DefaultSet { get; set; }
		public string OmsImportedFileName { get; set; }
		public OpenImportedFileDelegate OpenImportedFile { get; set; }

		/// <summary>
		/// A pending imported file is handled first. If that import produced a folder, ImportSet
		/// has already rebuilt and selected the list, so the rest is skipped.
		/// </summary>
		protected override async void OnAppearing() {
			base.OnAppearing();
			if (OpenImportedFile != null) {
				var folder = "";
				using (var stream = await OpenImportedFile()) {
					folder = await ImportSet(OmsImportedFileName, stream);
				}
				// Cleared so a later appearance does not import the same file again.
				OpenImportedFile = null;
				if (!string.IsNullOrEmpty(folder))
					return;
			}
			SetsList.Initialize();
			// DefaultSet is emptied after use, so the saved selection is applied only on the first
			// appearance after navigating back.
			if (!string.IsNullOrEmpty(DefaultSet)) {
				SetsList.SelectSetByFolder(DefaultSet);
				DefaultSet = string.Empty;
			}
		}

        void mmiSettings_OnClick(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new SettingsPage());
            }
            catch (Exception ex)
            {
                DisplayAlert("ERROR", ex.Message, "");
            }
        }

        private async void mmiAbout_OnClick(object sender, EventArgs e)
        {
            var msg = AppResources.Msg_About_Messgae;
            var version = VersionTracking.CurrentVersion;
            // A two-part version gets the build appended, for example "1.2" with build 15 becomes
            // "1.2.15".
            if (version.Count(c => c == '.') == 1)
                version += "." + VersionTracking.CurrentBuild;
            msg = string.Format(msg, version);
            var site = await DisplayAlert(AppResources.Msg_About_Title, msg, AppResources.Msg_Btn_Ok, "www.cardgame.example");
            // DisplayAlert returns false when the cancel button, here the site label, is pressed,
            // so only that choice opens the page.
            if (!site)
                Device.OpenUri(new Uri("http://www.cardgame.example"));
        }

        private async void mmiImportSet_OnClick(object sender, EventArgs e) {
            var pla = DependencyService.Get<IPlatforms>();
			try {
				// A null stream is allowed here; ImportSet returns an empty string for it.
				using (var stream = await pla.GetFileForImport(true)) {
					await ImportSet(pla.PickedFileName, stream);
				}
			}
			catch (Exception ex) {
				await DisplayAlert(AppResources.Msg_ImportSet_Title, AppResources.Msg_ImportSet_Error + Environment.NewLine + ex.Message, AppResources.Msg_Btn_Ok);
			}
		}

		/// <summary>
		/// Returns the new set's folder on success, or an empty string for a null stream, a
		/// cancelled name prompt or a failed import.
		/// </summary>
		private async Task<string> ImportSet(string fileName, System.IO.Stream stream) {
			if (stream == null)
				return string.Empty;
			bool ok = false;
			SetData set = null;
			string folder = null;
			try {
				using (ProgressSplash.Show(grdMain)) {
					folder = await FileUtils.CreateSetFolder(
						System.IO.Path.GetFileNameWithoutExtension(fileName),
						grdMain,
						AppResources.Msg_ImportSet_Title,
						AppResources.Msg_ImportSet_EnterName,
						AppResources.Msg_ImportSet_EnterName_Exists);
					if (string.IsNullOrEmpty(folder))
						return string.Empty;
					set = await ExportUtils.ImportSetZip(stream, folder);
					set.Update();
					ok = true;
				}
			}
			catch (Exception ex) {
				await DisplayAlert(AppResources.Msg_ImportSet_Title, AppResources.Msg_ImportSet_Error + Environment.NewLine + ex.Message, AppResources.Msg_Btn_Ok);
				// Removes the partly filled folder so a failed import leaves no half-made set
				// behind.
				if (!string.IsNullOrEmpty(folder) && System.IO.Directory.Exists(folder))
					System.IO.Directory.Delete(folder, true);
				return string.Empty;
			}
			if (ok) {
				SetsList.Initialize();
				SetsList.SelectSetByFolder(set.Folder);
				await DisplayAlert(AppResources.Msg_ImportSet_Title,
					string.Format(AppResources.Msg_ImportSet_Success, set.Name),
					AppResources.Msg_Btn_Ok);
			}
			return set?.Folder;
		}

		private async void btnPlay_Tapped(object sender, EventArgs e) {
			if (SetsList.SelectedSet != null) {
				// The message gets double the count, so a set with 1 card reports 2.
				if (SetsList.SelectedSet.TotalCardsCount < 2) {
					await DisplayAlert(AppResources.Msg_FewCards_Title, 
						string.Format(AppResources.Msg_FewCards_Message,
							SetsList.SelectedSet.Name, SetsList.SelectedSet.TotalCardsCount * 2),
						AppResources.Msg_Btn_Ok);
					return;
				}
				// Remembered so OnAppearing reselects this set when the user comes back.
				DefaultSet = SetsList.SelectedSet?.Folder;
				var startResult = await GameStartDialog.Show(grdMain, SetsList.SelectedSet);
				if (startResult.Result == GameStartDialog.ResultType.Play) {
					await Navigation.PushAsync(new GamePage() { Set = SetsList.SelectedSet, CardsCount = startResult.CardsCount });
				}
				else if (startResult.Result == GameStartDialog.ResultType.EditPlayers) {
					await Navigation.PushAsync(new SettingsPage() { SwitchToPage = "players" });
				}
			}
		}

		private async void SetsList_SelectedSetChanged(object sender, SetData oldItem, SetData newItem) {
			if (newItem != null) {
				grdDetail.BindingContext = null;
				try {
					// If loading the details throws, the cached set data is cleared and the list
					// is rebuilt instead of showing the set.
					newItem.LoadDetailInfo();
				}
				catch {
					SetData.Clear();
					SetsList.Initialize();
					return;
				}
				grdDetail.BindingContext = newItem;
				if (! scrDetail.IsVisible) {
					// Starting at height 1 lets the panel grow from almost nothing instead of
					// jumping open.
					scrDetail.HeightRequest = 1;
					scrDetail.IsVisible = true;
				}
				// This short pause comes before grdDetail.Height is read, after the new binding
				// context was set.
				await Task.Delay(5);
				scrDetail.AbortAnimation("HeightTo");
				// The target height is grdDetail.Height passed through Utils.Limits with 50 and
				// 150. A true result ends the handler, skipping the second adjustment and the
				// blink.
				if (await scrDetail.HeightTo(Utils.Limits(grdDetail.Height, 50, 150), 250))
					return;
				if (scrDetail.Height != grdDetail.Height) {
					if (await scrDetail.HeightTo(Utils.Limits(grdDetail.Height, 50, 150), 50))
						return;
				}
			}
			else if (newItem == null) {
				scrDetail.AbortAnimation("HeightTo");
				if (await scrDetail.HeightTo(1, 250))
					return;
				scrDetail.IsVisible = false;
				grdDetail.BindingContext = null;
			}
			// The icon blinks only when the selection changed to a different, non-null set.
			if (newItem != null && oldItem != newItem)
				BlinkPlayIcon();
		}

		async void BlinkPlayIcon() {
			imgPlay.AbortAnimation("ScaleTo");
			// Each ScaleTo returns true when cancelled, so a new blink that aborts this one stops
			// the whole chain.
			if (!await imgPlay.ScaleTo(0.7, 300))
				if (!await imgPlay.ScaleTo(1.1, 400))
					if (!await imgPlay.ScaleTo(0.7, 400))
						if (!await imgPlay.ScaleTo(1.1, 400))
							if (!await imgPlay.ScaleTo(0.7, 400))
								await imgPlay.ScaleTo(1, 300);
		}

		private async void btnAddNew_OnClick(object sender, EventArgs e) {
			var buttons = new System.Collections.Generic.List<string> { AppResources.MainPage_AddSet_CreateNew, AppResources.MainPage_AddSet_ImportFromFile };
			var result = await DisplayActionSheet(AppResources.MainPage_AddSet_Title, AppResources.MainPage_AddSet_Cancel, null, buttons.ToArray());
			// The sheet returns the tapped label, so cancel or dismissal matches neither button.
			if (result == buttons[0])
				mmiAddSet_OnClick(this, EventArgs.Empty);
			else if (result == buttons[1])
				mmiImportSet_OnClick(this, EventArgs.Empty);
		}

		async void mmiAddSet_OnClick(object sender, EventArgs e) {
            var folder = await FileUtils.CreateSetFolder(
					AppResources.SettingsPage_pagSettings_DefaultNewSetName, 
					grdMain,
					AppResources.Msg_NewSet_Title,
					AppResources.Msg_NewSet_Message,
					AppResources.Msg_NewSet_Message_Exists
			);
			if (folder != null) {
				// The value is passed through FileUtils.GetFolderName before it becomes the
				// SetData key and the selection target.
				folder = FileUtils.GetFolderName(folder);
				var set = new SetData(folder);
				set.Update();
				SetsList.Initialize();
				SetsList.SelectSetByFolder(folder);
				// Opens the detail dialog for the newly selected empty set.
				btnSetDetail_Tapped(null, EventArgs.Empty);
			}
		}

		async void GotoSetDetail() {
			if (SetsList.SelectedSet != null) {
				// Internal sets cannot be edited, so only an alert is shown.
				if (SetsList.SelectedSet.IsInternalSet) {
					await DisplayAlert(
						string.Format(AppResources.Msg_EditSet_Title, SetsList.SelectedSet.Name),
						AppResources.Msg_EditSet_InternalNo,
						AppResources.Msg_Btn_Ok);
					return;
				}
				DefaultSet = SetsList.SelectedSet?.Folder;
				var pag = new SetDetailPage() { ParentFolder = "sets", SetName = SetsList.SelectedSet.Folder, SetFullName = SetsList.SelectedSet.Name };
				// Initialize runs while the progress splash covers grdMain.
				using (ProgressSplash.Show(grdMain))
					pag.Initialize();
				await Navigation.PushAsync(pag);
			}
		}

		void btnSetDetail_Tapped(object sender, EventArgs e) {
			SetDetail_Tapped(null, EventArgs.Empty);
		}

		void SetsList_OnSetDoubleTap(object sender, SetData set) {
			SetDetail_Tapped(null, EventArgs.Empty);
		}

		async void SetDetail_Tapped(object sender, EventArgs e) {
			var result = SetDetailDialog.ResultType.Close;
			try {
				result = await SetDetailDialog.Show(grdMain, SetsList.SelectedSet);
			}
			catch {
				SetData.Clear();
				SetsList.Initialize();
				return;
			}
			switch (result) {
				case SetDetailDialog.ResultType.PlaySet:
					btnPlay_Tapped(null, EventArgs.Empty);
					break;
				case SetDetailDialog.ResultType.EditSet:
					GotoSetDetail();
					break;
			}
		}
	}
}
