/*
 * Shows the end-of-game summary: a message with the set name, the card, pair, turn and round
 * counts and the play time, then a table of players ranked by score, plus a restart button. Show
 * fills the fields and calls Initialize. If the setting is on, it starts a countdown that presses
 * restart by itself, then awaits the dialog. The restart button and the countdown both set _result
 * to Replay and close the dialog. Show returns Close on a true dialog result; otherwise it returns
 * _result, which stays Cancel unless replay was chosen.
 */
using SuaveControls.DynamicWrapLayout;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Pexeso
{
    public class GameOverDialog : Dialog
    {
        #region Result type
        public enum ResultType
        {
            Replay = 0,
            Close = 1,
            Cancel = 2
        }
        #endregion //Result type

        #region Dialog
        private SetData setData;
        private List<Player> playersData;
        private int tahu;
        private int kol;
        private int karet;
        private TimeSpan cas;
        private Button btnRestartGame;
        /// <summary>
        /// Stays Cancel unless the restart button or the countdown sets Replay, and Show returns it
        /// only when ShowDialog yields false.
        /// </summary>
        private ResultType _result = ResultType.Cancel;
        /// <summary>
        /// Set by Show once ShowDialog returns, so a countdown that is still running stops at its
        /// next one-second check instead of pressing restart.
        /// </summary>
        private bool dialogClosed;

        public GameOverDialog() { }

        #region Dialog.Show
        public static async Task<ResultType> Show(Layout<View> parent, List<Player> players, SetData set, int pocetKaret, int pocetTahu, int pocetKol, TimeSpan casHry)
        {
            GameOverDialog dlg = new GameOverDialog()
            {
                Parent = parent,
                Title = AppResources.Msg_GameOver_Title,
                playersData = players,
                setData = set,
                karet = pocetKaret,
                tahu = pocetTahu,
                kol = pocetKol,
                cas = casHry
            };
            // Must come before CountDownRestart, which writes to btnRestartGame, and that field is
            // assigned only in BuildContent.
            await dlg.Initialize();

            if(Settings.Current.AutomatickyZacitNovouHru)
                dlg.CountDownRestart();

            var res = await dlg.ShowDialog(parent); //blokuje vlakno GUI, kym dialog nema vysledok
            dlg.dialogClosed = true;

            // A true result wins over _result, so the outcome is Close even if Replay had been
            // set; otherwise Cancel or Replay comes from the field.
            if (res)
                return ResultType.Close;
            else
                return dlg._result;
        }
        #endregion Dialog.Show
        #endregion

        #region Build content
        protected override async Task<View> BuildContent()
        {
            //uvodny text
            StackLayout slg = new StackLayout() { Orientation = StackOrientation.Vertical };
            {
                Label lbl = new Label();
                // Pairs are the card count halved with integer division, so 24 cards give 12. The
                // time prints as hours, minutes and seconds, so 65 seconds shows as 00:01:05.
                lbl.Text = string.Format(AppResources.Msg_GameOver_Message, setData.Name, karet, Utils.GetStringForNumber(karet / 2, AppResources.Msg_GameOver_Message_Pairs, true), playersData.Count, tahu, Utils.GetStringForNumber(kol, AppResources.Msg_GameOver_Message_Rounds, true), cas.ToString("hh\\:mm\\:ss"));
                lbl.Margin = new Thickness(0, 0, 0, 10);
                lbl.LineBreakMode = LineBreakMode.WordWrap;
                slg.Children.Add(lbl);
            }

            //hraci
            Grid grd = PlayersGrid();
            grd.Margin = new Thickness(0, 0, 0, 10);
            slg.Children.Add(grd);

            //scroll
            ScrollView sv = new ScrollView();
            sv.HorizontalOptions = LayoutOptions.FillAndExpand;
            sv.VerticalOptions = LayoutOptions.FillAndExpand;
            sv.Content = slg;

            // Kept in a field so the countdown can rewrite its text.
            btnRestartGame = InsertButton(1, AppResources.GameOverDialog_RestartGame, "icon_play_black.png", BtnRestartGame_Clicked);

            return sv;
        }

        /// <summary>
        /// Counts 9 down to 1, waiting one second after each label update, then shows 0 and presses
        /// restart, about nine seconds in all. Show does not await it, so it runs alongside the
        /// open dialog.
        /// </summary>
        private async void CountDownRestart()
        {
            for (int i = 9; i >= 1; i--)
            {
                btnRestartGame.Text = string.Format(AppResources.GameOverDialog_RestartGameAuto, i);
                await Task.Delay(1000);
                if (dialogClosed) return; // dialog bol zatvoreny inym sposobom
            }
            btnRestartGame.Text = string.Format(AppResources.GameOverDialog_RestartGameAuto, 0);
            BtnRestartGame_Clicked(null, EventArgs.Empty);
        }

        private void BtnRestartGame_Clicked(object sender, EventArgs e)
        {
            _result = ResultType.Replay;
            CloseDialog();
        }

        private Grid PlayersGrid()
        {
            Grid grd = new Grid() { HorizontalOptions = LayoutOptions.Fill, Padding = 0 };
            grd.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
            grd.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
            grd.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
            grd.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
            grd.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });

            //headre
            grd.AddChild(new Label() { Text = AppResources.Msg_GameOver_Table_Order, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center, Margin = new Thickness() }, 0, 0, 1, 2);
            grd.AddChild(new Label() { Text = AppResources.Msg_GameOver_Table_Player, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center, Margin = new Thickness() }, 0, 2, 1, 1);
            grd.AddChild(new Label() { Text = AppResources.Msg_GameOver_Table_Score, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(), HorizontalOptions = LayoutOptions.End }, 0, 3, 1, 1);

            // Highest score comes first, and ties keep the order of the players' settings Index,
            // so equal scores always list the same way.
            List<Player> playersOrdered = (from p in playersData orderby p.Score descending, p.Settings.Index ascending select p).ToList();
            // Every player holding this top score is drawn in bold, so all players tied for first
            // are highlighted.
            int maxScore = (from p in playersData select p.Score).Max();
            int order = 0;
            // Starts at -1 so the first row sets its order, as long as no score is -1.
            int lastScore = -1;

            if (playersOrdered == null || playersOrdered.Count == 0)
            { btnOk.IsEnabled = false; }
            else
            {
                foreach (Player item in playersOrdered)
                {
                    // Each player adds a row below header row 0, so r is 1 for the first player.
                    grd.RowDefinitions.Add(new RowDefinition());
                    int r = grd.RowDefinitions.Count - 1;

                    Color c = Settings.ColorText;
                    FontAttributes fa = item.Score == maxScore ? FontAttributes.Bold : FontAttributes.None;
                    // Order is the place of the first player with this score, so scores 10, 8, 8, 5
                    // rank 1, 2, 2, 4.
                    if (lastScore != item.Score)
                    { order = playersOrdered.IndexOf(item) + 1; lastScore = item.Score; }
                    string ord = order.ToString();
                    // Counts the players sharing this score. For scores 10, 8, 8, 5, both 8s get
                    // order 2 and cnt 2, so each reads 2-3, while 10 and 5 show 1 and 4.
                    int cnt = (from p in playersOrdered where p.Score == item.Score select p).Count();
                    if (cnt > 1)
                        ord += "-" + (order + cnt - 1).ToString();
                    grd.AddChild(new Label() { Text = ord, TextColor = c, FontAttributes = fa, VerticalOptions = LayoutOptions.Center }, r, 0, 1, 1);
                    grd.AddChild(new Image() { Source = FileUtils.GetImage(item.Settings.Avatar.Path), HeightRequest = 64, WidthRequest = 64, Margin = new Thickness(10, 5) }, r, 1, 1, 1);
                    string hrac = item.Settings.Name;
                    if (item.Settings.IsComputer)
                        hrac = string.Format(AppResources.GameStartDialog_ComputerName, item.Settings.Name, item.Settings.Memory * 100);
                    grd.AddChild(new Label() { Text = hrac, TextColor = c, FontAttributes = fa, VerticalOptions = LayoutOptions.Center }, r, 2, 1, 1);
                    grd.AddChild(new Label() { Text = item.Score.ToString(), TextColor = c, FontAttributes = fa, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand, Margin = new Thickness(10, 0, 0, 0) }, r, 3, 1, 1);
                }
            }
            return grd;
        }
        #endregion //Build content
    }
}
