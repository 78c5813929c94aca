/*
 * A round "+" button: a 60 by 60 size with corner radius 30 makes it a circle, anchored
 * bottom-right with a margin of 15 and coloured with Settings.ColorHigh.
 */
using Xamarin.Forms;

namespace Pexeso
{
    /// <summary>
    /// Kulaté tlačítko "+" v pravém dolním rohu mřížky.
    /// </summary>
    public class ButtonNew : Button
    {
        public ButtonNew()
        {
            Text = "+";
            FontSize = 32;
            WidthRequest = HeightRequest = 60;
            CornerRadius = 30;
            Margin = new Thickness(15);
            HorizontalOptions = LayoutOptions.End;
            VerticalOptions = LayoutOptions.End;
            BackgroundColor = Settings.ColorHigh;
            TextColor = Color.White;
        }
    }
}
