using Xamarin.Forms;
using Image = Xamarin.Forms.Image; using Label = Xamarin.Forms.Label;
using ContentView = Xamarin.Forms.ContentView;
using StackLayout = Xamarin.Forms.StackLayout;

namespace Pexeso.Controls
{
    /// <summary>
    /// Holds a ColorString value. The layout is created but not yet assigned as Content.
    /// </summary>
    public class ColorStringEditor : ContentView
    {
        private StackLayout MainContainer;
        private Entry Editor;

        public Classes.DataObjects.Form.ColorString Value { get; set; }

        public ColorStringEditor()
        {
            MainContainer = new StackLayout();
        }
    }
}
