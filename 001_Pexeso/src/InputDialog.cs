/*
 * Asks the user for one line of text under a header, optionally with a fixed suffix label beside a
 * narrower entry. Show builds the dialog, fills in the header and default text, and awaits it. It
 * returns the entry text on a true result and an empty string otherwise, so cancelling and
 * confirming an empty entry give the same value. Completing the entry confirms the dialog, and
 * OnShow moves the focus into the entry.
 */
using SkiaSharp;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Pexeso
{
    public class InputDialog : Dialog
    {
        #region Dialog
        private Label lblHeader;
        private Entry edtEditor;
        private string ext = "";

        public InputDialog() { }

        #region Dialog.Show
        public static async Task<string> Show(Layout<View> parent, string title, string header, string defaultText, string ext = "")
        {
            InputDialog dlg = new InputDialog()
            {
                Parent = parent,
                Title = title,
                ext = ext
            };
            await dlg.Initialize();

            // lblHeader and edtEditor are assigned only in BuildContent, so these lines rely on
            // Initialize having built the content.
            dlg.lblHeader.Text = header;
            dlg.edtEditor.Text = defaultText;

            var res = await dlg.ShowDialog(parent); //blokuje vlakno GUI, kym dialog nema vysledok

            if (res)
                return dlg.edtEditor.Text;
            else
                return string.Empty;
        }

        protected override void OnShow()
        {
            base.OnShow();
            edtEditor.Focus();
        }
        #endregion Dialog.Show
        #endregion

        #region Build content
        protected override async Task<View> BuildContent()
        {
            StackLayout slg = new StackLayout() { Orientation = StackOrientation.Vertical };

            lblHeader = new Label()
            {
                Margin = new Thickness(0, 0, 0, 2)
            };
            slg.Children.Add(lblHeader);

            edtEditor = new Entry();
            // Completing the entry, for example with the Enter key, closes the dialog through
            // CloseDialogOk, so Show returns the typed text.
            edtEditor.Completed += (s, e) => { CloseDialogOk(); };            
            if (string.IsNullOrEmpty(ext))
            {
                edtEditor.Margin = new Thickness(0, 0, 0, 10);
                slg.Children.Add(edtEditor);
            }
            else
            {
                // With a suffix, the entry is fixed at 160 wide and the suffix label sits in a
                // second auto-sized column next to it.
                edtEditor.WidthRequest = 160;
                Grid grd = new Grid() { Margin = new Thickness(0, 0, 0, 10) };
                grd.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
                grd.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
                grd.AddChild(edtEditor, 0, 0, 1, 1).SetLayoutOption(LO.S, LO.C);
                grd.AddChild(new Label() { Text = ext, Margin = new Thickness(5, 0, 0, 0) }, 0, 1, 1, 1).SetLayoutOption(LO.S, LO.C);
                slg.Children.Add(grd);
            }

            return slg;
        }
        #endregion //Build content
    }
}
