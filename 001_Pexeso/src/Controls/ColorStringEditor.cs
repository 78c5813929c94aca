/*
 * Content view that carries a ColorString in Value; the constructor only creates the stack layout
 * container.
 */
using Xamarin.Forms;

namespace Pexeso.Controls
{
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
