/*
 * Shows one image card file enlarged in the dialog frame, with its file name below it and a close
 * button in the title row. Show returns at once, without opening a dialog, for a null or non-image
 * file. BuildContent rearranges the base dialog's parts. It moves the cancel button into the title
 * row, moves that row under the image in a new grid, and sets the grid as MainFrame's content. The
 * Grid it returns is empty.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Pexeso
{
    public class ImageDialog : Dialog
    {
        #region Dialog
        private CardFileInfo imageFile;
        public ImageDialog() { }

        public static async Task Show(Layout<View> parent, CardFileInfo imageFile)
        {
            if (imageFile == null || imageFile.FileType != CardFileType.Image)
                return;

            ImageDialog dlg = new ImageDialog()
            {
                Parent = parent,
                Title = imageFile.FileNameWithExt,
                Ok = "",
                Cancel = AppResources.Msg_Btn_Close,
                imageFile = imageFile
            };
            await dlg.Initialize();

            await dlg.ShowDialog(parent); //blokuje vlakno GUI, kym dialog nema vysledok
        }
        #endregion

        #region Build content
        protected override async Task<View> BuildContent()
        {
            MainFrame.Margin = new Thickness(20, 15);
            MainFrame.HorizontalOptions = LayoutOptions.FillAndExpand;
            MainFrame.VerticalOptions = LayoutOptions.FillAndExpand;
            // Taken out of its usual place so it can be added to the end of stlTitle, aligned to
            // the right.
            RemoveButton(btnCancel);
            btnCancel.HorizontalOptions = LayoutOptions.EndAndExpand;
            btnCancel.VerticalOptions = LayoutOptions.Center;
            stlTitle.HorizontalOptions = LayoutOptions.FillAndExpand;
            stlTitle.Children.Add(btnCancel);

            Grid grd = new Grid();
            grd.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            grd.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });

            //obrazok
            var imgto = new Image()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = FileUtils.GetImage(imageFile.Path),
                Aspect = Aspect.AspectFit
            };
            TapGestureRecognizer tgrto = new TapGestureRecognizer();
            // Tapping the image also closes the dialog.
            tgrto.Tapped += (s, e) => { CloseDialog(); };
            imgto.GestureRecognizers.Add(tgrto);
            grd.AddChild(imgto, 0, 0, 1, 1);

            //title
            MainConteiner.Children.Remove(stlTitle);
            // Scales the title font to 0.8 of its size, so 20 becomes 16.
            lblTitle.FontSize = lblTitle.FontSize / 1.5 * 1.2;
            stlTitle.Margin = new Thickness(0, 10, 0, 0);
            grd.AddChild(stlTitle, 1, 0, 1, 1);

            MainFrame.Content = grd;

            return new Grid();
        }
        #endregion //Build content
    }
}
