/*
 * Plain data for one main-menu entry. Its properties raise no change notifications, so later
 * changes do not reach bindings. Opacity halves for disabled items. Clicked raises Click only when
 * a handler is attached.
 */
using System;
using Xamarin.Forms;

namespace Pexeso
{
    /// <summary>
    /// Položka hlavního menu; Clicked() vyvolá Click.
    /// </summary>
    public class MainMenuItem
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public ImageSource Icon { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsOpener { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public double Opacity => IsEnabled ? 1 : 0.5;

        public event EventHandler Click;

        public void Clicked()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }
}
