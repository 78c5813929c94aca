/*
 * Shows a card set's details in an overlay dialog: its theme image, description, author, license,
 * link and file, pair and card counts. Detail info is loaded on the first show. Show returns one
 * of three results: PlaySet when Ok (labelled Play) is chosen, EditSet when the extra edit button
 * closes the dialog, and Close otherwise. Sets other than internal ones get that edit button.
 */
using Pexeso.API;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Pexeso
{
    public class SetDetailDialog : Dialog
    {
        static public async Task<ResultType> Show(Layout<View> parent, SetData set)
        {
            // DetailInfo may still be null after loading, so BuildContent reads it through
            // null-conditionals.
            if (set.DetailInfo == null)
                set.LoadDetailInfo();

            var dlg = new SetDetailDialog { Parent = parent, Title = set.Name, Ok = AppResources.GameStartDialog_Play, setData = set, OkIcon = "icon_play_black.png", Cancel = AppResources.Msg_Btn_Close };
            await dlg.Initialize();

            if (await dlg.ShowDialog(parent))
                return ResultType.PlaySet;
            else
                return dlg.resultType;
        }

        /// <summary>
        /// Close comes first, so an unset resultType reads as Close.
        /// </summary>
        public enum ResultType { Close, PlaySet, EditSet }
        SetData setData;
        /// <summary>
        /// Stays Close unless the edit button sets it before closing.
        /// </summary>
        ResultType resultType;


        protected override async Task<View> BuildContent()
        {
            var main = new StackLayout { Orientation = StackOrientation.Vertical, Padding = 0 };

            // A 64x64 theme image goes before the title text in the title row.
            stlTitle.Children.Insert(0, new Image { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 0, 10, 0), HeightRequest = 64, WidthRequest = 64 }.SetImageSource(setData.ThemeImageFileName, setData.Folder));

            lblTitle.FontAttributes = FontAttributes.Bold;

            if (!string.IsNullOrEmpty(setData.DetailInfo?.Description))
                Utils.AddLabel(main, setData.DetailInfo.Description, padY: 10);

            if (!string.IsNullOrEmpty(setData.DetailInfo?.Author))
                Utils.AddLabel(main, string.Format(AppResources.SetDetailDialog_Author, setData.DetailInfo.Author), padY: 10);

            if (!string.IsNullOrEmpty(setData.DetailInfo?.License))
                Utils.AddLabel(main, string.Format(AppResources.SetDetailDialog_License, setData.DetailInfo.License), padY: 10);

            if (!string.IsNullOrEmpty(setData.DetailInfo?.Url))
            {
                var lb = Utils.AddLabel(main, setData.DetailInfo.Url, padY: 10);
                // Only a URL beginning with "http" is made blue and tappable, and a tap opens it
                // in the browser.
                if (setData.DetailInfo.Url.StartsWith("http"))
                {
                    lb.TextColor = Color.Blue;
                    var tgr = new TapGestureRecognizer();
                    tgr.Tapped += (s, e) =>
                    {
                        Device.OpenUri(new Uri(setData.DetailInfo.Url));
                    };
                    lb.GestureRecognizers.Add(tgr);
                }
            }

            // Cards are twice the pairs, so 12 pairs are shown as 24 cards.
            Utils.AddLabel(main, string.Format(AppResources.SetDetailDialog_Counts,
                Utils.GetStringForNumber(setData.AllFilesInSetCount, AppResources.SetDetailDialog_Counts_Files, true),
                Utils.GetStringForNumber(setData.TotalCardsCount, AppResources.SetDetailDialog_Counts_Pairs, true),
                Utils.GetStringForNumber(setData.TotalCardsCount * 2, AppResources.SetDetailDialog_Counts_Cards, true)), padY: 10);

            if (!setData.IsInternalSet)
            {
                // EditSet is stored before CloseDialog, so Show can return it when ShowDialog does
                // not report Ok.
                InsertButton(1, AppResources.SetDetailDialog_EditSet, "icon_edit_black.png", (s, e) => { resultType = ResultType.EditSet; CloseDialog(); });
            }

            return main;
        }
    }
}
