/*
 * Shows the pre-game dialog for a card set: the set's theme image beside the title, a picker for
 * how many cards to deal, and the list of configured players, with buttons to play or to edit the
 * players. Show builds the dialog through Initialize, awaits it, and turns the outcome into a
 * ResultData. The result is EditPlayers when the edit button closed the dialog, Play with the
 * chosen card count on a true result, and Cancel otherwise. A played count is written back to
 * Settings.Current.PocetKaret, so SetPoctyKaret preselects it next time.
 */
using SuaveControls.DynamicWrapLayout;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Pexeso
{
    public class GameStartDialog : Dialog
    {
        #region Result type
        public enum ResultType
        {
            Play = 0,
            Cancel = 1,
            EditPlayers = 2
        }
        #endregion //Result type

        #region Dialog
        private SetData setData;
        private Picker pckPocetKaret;
        /// <summary>
        /// Set by the edit button before it closes the dialog. Show checks it first, so it
        /// overrides whatever ShowDialog returned.
        /// </summary>
        private bool closedByEditButton;

        public GameStartDialog() { }

        #region Dialog.Show
        public static async Task<ResultData> Show(Layout<View> parent, SetData set)
        {
            GameStartDialog dlg = new GameStartDialog()
            {
                Parent = parent,
                Title = set.Name,
                Ok = AppResources.GameStartDialog_Play,
                OkIcon = "icon_play_black.png",
                setData = set
            };
            await dlg.Initialize();

            var res = await dlg.ShowDialog(parent); //blokuje vlakno GUI, kym dialog nema vysledok

            if (dlg.closedByEditButton) //tlacidlo editacie hracov
                return new ResultData() { Result = ResultType.EditPlayers };

            if (res) //OK
            {
                // Falls back to 24 when the picker or its selection is missing, for example when
                // no count fits the set.
                var cardsCount = dlg.pckPocetKaret?.SelectedItem as int? ?? 24;
                Settings.Current.PocetKaret = cardsCount;
                return new ResultData() { Result = ResultType.Play, CardsCount = cardsCount };
            }
            else
                return new ResultData() { Result = ResultType.Cancel };
        }
        #endregion Dialog.Show
        #endregion

        #region Build content
        protected override async Task<View> BuildContent()
        {
            StackLayout slg = new StackLayout() { Orientation = StackOrientation.Vertical };

            //Title
            var title = stlTitle.Children;
            int index = 0;
            // Inserted at position 0 so the theme image sits before the existing title in the
            // title row.
            title.Insert(index, Utils.SetImageSource(
                new Image()
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 10, 0),
                    HeightRequest = 64,
                    WidthRequest = 64
                },
                setData.ThemeImageFileName, setData.Folder
            ));
            lblTitle.FontAttributes = FontAttributes.Bold;

            //pocet kariet
            StackLayout slg2 = new StackLayout() { Orientation = StackOrientation.Horizontal };
            slg.Children.Add(slg2);

            var lblCardsCount = new Label() { Text = AppResources.GameStartDialog_CardsCount, VerticalOptions = LayoutOptions.CenterAndExpand };
            slg2.Children.Add(lblCardsCount);

            pckPocetKaret = new Picker() { MinimumWidthRequest = 100, VerticalOptions = LayoutOptions.CenterAndExpand, Margin = new Thickness(10, 0, 0, 0) };
            SetPoctyKaret();
            slg2.Children.Add(pckPocetKaret);

            //hraci
            StackLayout slg3 = new StackLayout() { Orientation = StackOrientation.Horizontal };
            slg.Children.Add(slg3);

            var lblPlayersTitle = new Label()
            {
                Text = string.Format(AppResources.GameStartDialog_PlayersTitle, Settings.Current.Hraci?.Count ?? 0),
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            slg3.Children.Add(lblPlayersTitle);


            InsertButton(1, AppResources.GameStartDialog_EditPlayers, "icon_edit_black.png", btnEditPlayers_Clicked);

            Grid grd = PlayersGrid();
            slg.Children.Add(grd);

            return slg;
        }

        /// <summary>
        /// The edit button sets no result itself; it only raises the flag that Show reads after the
        /// dialog closes.
        /// </summary>
        private void btnEditPlayers_Clicked(object sender, EventArgs e)
        {
            closedByEditButton = true;
            CloseDialog();
        }

        private Grid PlayersGrid()
        {
            Grid grd = new Grid();
            grd.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
            grd.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });

            ObservableCollection<PlayerSettings> players = Settings.Current.Hraci;
            // With no players the OK button is disabled, so Play cannot be chosen, and the grid
            // stays empty.
            if (players == null || players.Count == 0)
                 { btnOk.IsEnabled = false; }
            else
            {
                foreach(var item in players)
                {
                    grd.RowDefinitions.Add(new RowDefinition());
                    int r = grd.RowDefinitions.Count - 1;
                    grd.AddChild(new Image() { Source = FileUtils.GetImage(item.Avatar.Path), HeightRequest = 64, WidthRequest = 64, Margin = new Thickness(0, 5, 10, 5) }, r, 0, 1, 1);
                    string hrac = item.Name;
                    if (item.IsComputer)
                        hrac = string.Format(AppResources.GameStartDialog_ComputerName, item.Name, item.Memory*100);
                    grd.AddChild(new Label() { Text = hrac, VerticalOptions = LayoutOptions.Center }, r, 1, 1, 1);
                    
                }
            }
            return grd;
        }
        /// <summary>
        /// Offers only the counts in Settings.PoctyKaret that are at most twice the set's card
        /// total, so a set of 15 cards allows counts up to 30. A stored count that is unset,
        /// non-positive or odd is replaced by 24. If the resulting count is not offered, the
        /// largest allowed count is selected. With no allowed counts nothing is selected, and Show
        /// then uses 24.
        /// </summary>
        private void SetPoctyKaret()
        {
            int maxCards = setData.TotalCardsCount;
            int? prevValue = Settings.Current.PocetKaret;
            var polohy = Settings.PoctyKaret.Where(p => p <= maxCards * 2).ToArray();
            pckPocetKaret.ItemsSource = polohy;

            if (!prevValue.HasValue || prevValue <= 0 || prevValue % 2 != 0)
                prevValue = 24;

            if (polohy.Contains(prevValue.Value))
                pckPocetKaret.SelectedItem = prevValue.Value;
            else
            {
                if (polohy.Length > 0)
                    pckPocetKaret.SelectedItem = polohy.Max();
            }            
        }
        #endregion //Build content

        #region Class - Result data
        public class ResultData
        {
            public ResultType Result { get; set; }
            /// <summary>
            /// Defaults to the same 24 that Show falls back to, so results built without a count
            /// still carry 24.
            /// </summary>
            public int CardsCount { get; set; } = 24;
        }
        #endregion //Class - Result data        
    }    
}
