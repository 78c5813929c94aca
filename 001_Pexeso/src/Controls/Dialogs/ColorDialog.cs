/*
 * Shows a modal color picker built on the Dialog base class and returns the chosen color.
 * BuildContent copies originalColor into a ColorPickerMixer, so that field must be set before the
 * content is built, which Show does through its object initializer.
 */
using Amporis.Xamarin.Forms.ColorPicker;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Pexeso.Controls.Dialogs
{
    public class ColorDialog : Dialog
    {
        private Color originalColor;
        private ColorPickerMixer colorEditor;

        public static async Task<Color> Show(Layout<View> parent, string title, Color defaultColor)
        {
            ColorDialog dlg = new ColorDialog() { Parent = parent, Title = title, originalColor = defaultColor };

            await dlg.Initialize();

            // A true result returns the mixer's current color; any other result gives back
            // defaultColor.
            if (await dlg.ShowDialog(parent))
                return dlg.colorEditor.Color;
            else
                return defaultColor;
        }

        protected override async Task<View> BuildContent()
        {
            colorEditor = new ColorPickerMixer();
            colorEditor.Color = originalColor;
            return colorEditor;
        }
    }
}
