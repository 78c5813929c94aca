/*
 * Tabbed page for app settings and the player list. The constructor colors the tab bar,
 * initializes the settings control and binds the player list to Settings.Current.Hraci, so adding
 * a player means adding to that collection. SwitchToPage chooses the tab: OnAppearing reads it,
 * and CurrentPageChanged keeps it in step with the shown tab. Both the on-screen back button and
 * the hardware back key save player settings and then pop to the root page.
 */
using Pexeso.Controls;
using Plugin.Media;
using System;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Pexeso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : TabbedPage
    {
        #region Properties

        /// <summary>
        /// Case is ignored: "players" opens the players tab and any other value opens the settings
        /// tab.
        /// </summary>
        public string SwitchToPage { get; set; } = "settings";

        #endregion

        #region Constructors

        public SettingsPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            BarBackgroundColor = Settings.ColorHigh;
            BarTextColor = Color.White;

            usrSettings.Initialize();

            lsvPlayers.ItemsSource = Settings.Current.Hraci;
        }

        #endregion

        #region Overrides

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Read here, because the caller's initializer sets SwitchToPage after the constructor.
            switch (SwitchToPage.ToLower())
            {
                case "players": CurrentPage = pagPlayers; break;
                default: CurrentPage = pagSettings; break;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the key, so leaving always goes through the save step in
            // btnBack_Clicked.
            btnBack_Clicked(this, EventArgs.Empty);

            return true;
        }

        #endregion

        #region Events

        private async void btnBack_Clicked(object sender, EventArgs e)
        {
            // Saving comes before navigation so changes are written before the page is left.
            Settings.Current.SavePlayersSetting();

            await Navigation.PopToRootAsync();
        }

        private void btnAddPlayer_Clicked(object sender, EventArgs e)
        {
            // The new index is one more than the highest, e.g. indexes 1, 2, 4 give 5; Max throws
            // InvalidOperationException when the list is empty.
            PlayerSettings nova = new PlayerSettings(Settings.Current.Hraci.Max(p => p.Index) + 1);
            // Resource paths get a "~" prefix to match how Avatar.Path is compared; once every
            // avatar is taken, FirstOrDefault passes null to Parse.
            nova.Avatar = CardFileInfo.Parse(FileUtils.GetResFilesInFolder("Pexeso.Images.Avatars")
                // jen složky avatar
                .Select(f => "~" + f)
                // bez avatarů které jsou u jiných hráčů
                .Where(f => !Settings.Current.Hraci.Select(h => h.Avatar.Path).Contains(f))
                // náhodné pořadí
                .OrderBy(f => AiUtils.GetRnd())
                // náhodný avatar
                .FirstOrDefault());

            Settings.Current.Hraci.Add(nova);

            lsvPlayers.ScrollTo(nova, ScrollToPosition.End, true);
        }

        private void lsvPlayers_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection stops rows staying highlighted; a sender that is not a
            // ListView causes an exception that the empty catch absorbs.
            try
            {
                (sender as ListView).SelectedItem = null;
            }
            catch (Exception)
            { }
        }

        private void TabbedPage_CurrentPageChanged(object sender, EventArgs e)
        {
            // Keeps SwitchToPage matching the shown tab, so the next OnAppearing reopens that tab.
            if (CurrentPage == pagSettings)
                this.SwitchToPage = "settings";
            else if (CurrentPage == pagPlayers)
                this.SwitchToPage = "players";
        }

        private async void PlayerSettingsControl_AvatarClicked(object sender, EventArgs e)
        {
            // The player comes from the tapped view's binding context; any other sender or context
            // returns early.
            PlayerSettings player = (sender as View).BindingContext as PlayerSettings;
            if (player == null) return;

            var newAvatar = await ModalSelectAvatarDialog.Show(string.Format(AppResources.Msg_SelectAvatar_Title, player.Name), player.Avatar);
            // A null result from the dialog leaves the current avatar unchanged.
            if (newAvatar != null)
                player.Avatar = newAvatar;
        }

        #endregion
    }
}
