/*
 * Pairs a piece of text with a Xamarin.Forms color as a plain settable data holder.
 */
using Xamarin.Forms;

namespace Pexeso.Classes.DataObjects.Form
{
    public class ColorString
    {
        public string Text { get; set; }

        public Color Color { get; set; }
    }
}
