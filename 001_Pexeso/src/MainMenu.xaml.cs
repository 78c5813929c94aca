/*
 * Collapsible side menu: a list view of menu items inside a grid whose width animates between a
 * closed and an open width. Selecting an enabled item runs its Clicked action; opener items first
 * toggle the menu width and the IsOpen flag. The selection is cleared after every tap so the same
 * item can raise ItemSelected again. ItemByName looks items up by Name in whatever source is
 * bound.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using System.Collections;
using System.Collections.Generic;

using Plugin.Media.Abstractions;


namespace Pexeso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenu : ContentView
    {
	    public MainMenu()
        {
            InitializeComponent();
        }

        public IEnumerable ItemsSource
        {
            get { return lsvMenu.ItemsSource; }
            set { lsvMenu.ItemsSource = value; }
        }


        public double WidthRequestOpen
        {
            get { return lsvMenu.WidthRequest; }
            // MinimumWidthRequest is kept equal to WidthRequest, but the getter reads only
            // WidthRequest.
            set { lsvMenu.WidthRequest = lsvMenu.MinimumWidthRequest = value; }
        }

        
        double widthRequestClose = 50;
        public double WidthRequestClose
        {
            get { return widthRequestClose; }
            set
            {
                widthRequestClose = value;
                // While the menu is open, the new closed width is only stored and takes effect on
                // the next close.
                if (!IsOpen) grdMenu.WidthRequest = value;
            }
        }

        /// <summary>
        /// Starts false and is changed only by Opener_OnClick.
        /// </summary>
        public bool IsOpen { get; private set; }


        /// <summary>
        /// Resetting SelectedItem to null raises this event again with a null item, which the null
        /// check ignores. Disabled items are deselected too.
        /// </summary>
        private void lsvMenu_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MainMenuItem;
            if (item != null)
            {
                if (item.IsEnabled)
                {
                    if (item.IsOpener)
                    {
                        // The width toggle runs before the item's own Clicked, so that action
                        // already sees the new IsOpen value.
                        Opener_OnClick();
                    }
                    item.Clicked();
                }
                lsvMenu.SelectedItem = null;
            }
        }


        private void Opener_OnClick()
        {
            // Example: with closed width 50 and open width 200, opening animates the grid from its
            // current width to 200.
            var newWidth = IsOpen ? WidthRequestClose : WidthRequestOpen;

            var ani = new Animation(v => grdMenu.WidthRequest = v, grdMenu.WidthRequest, newWidth);
            // Runs once (the repeat callback returns false), ticking every 15 ms for 300 ms; the
            // finished callback pins the exact target width.
            ani.Commit(lsvMenu, "WidthResize", 15, 300, Easing.SinInOut, (v, c) => grdMenu.WidthRequest = newWidth, () => false);

            // Flipped at once rather than when the animation ends, so a second tap mid-animation
            // heads back toward the other width.
            IsOpen = !IsOpen;
        }

        public MainMenuItem ItemByName(string name)
        {
            // Returns the first MainMenuItem with a matching Name, skipping entries of other
            // types; null when there is no source or no match.
            if (ItemsSource == null) return null;
            foreach (var item in ItemsSource)
                if (item is MainMenuItem && ((MainMenuItem)item).Name == name) return item as MainMenuItem;
            return null;
        }
    }
}
