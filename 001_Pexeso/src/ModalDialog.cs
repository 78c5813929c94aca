/*
 * Base for full-screen modal pages. ShowDialog wraps the page in a styled NavigationPage with
 * Cancel and Ok toolbar items and puts the subclass's BuildContent view into a Grid. It pushes the
 * page modally and awaits a completion source that a toolbar item or the back button completes.
 * Then it pops the page and returns true only for "ok". Setting Ok or Cancel to an empty string
 * before ShowDialog hides that button.
 */
using Pexeso.API;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Pexeso
{
    public abstract class ModalDialog : ContentPage
    {
        protected string Ok { get; set; } = AppResources.Msg_Btn_Ok;
        protected string Cancel { get; set; } = AppResources.Msg_Btn_Cancel;

        /// <summary>
        /// Created anew in WaitForClick. The null-conditional calls make any click before that do
        /// nothing.
        /// </summary>
        private TaskCompletionSource<string> buttonClicked;

        abstract protected Task<View> BuildContent();

        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }


        private void Ok_Clicked()
        {
            // TrySetResult ignores every click after the first one.
            buttonClicked?.TrySetResult("ok");
        }

        private void Cancel_Clicked()
        {
            buttonClicked?.TrySetResult("cancel");
        }

        protected override bool OnBackButtonPressed()
        {
            buttonClicked?.TrySetResult("cancel");
            // Returning true stops the default back navigation, and ShowDialog pops the page
            // itself.
            return true;
        }

        private async Task<string> WaitForClick()
        {
            buttonClicked = new TaskCompletionSource<string>();
            return await buttonClicked.Task;
        }

        public async Task<bool> ShowDialog()
        {
            // Content must be this Grid before BuildContent runs, because subclasses cast it.
            Content = new Grid();
            BackgroundColor = Settings.ColorPage;

            if (!string.IsNullOrEmpty(Cancel))
            {
                ToolbarItems.Add(new ToolbarItem(Cancel, "icon_cancel_white.png", Cancel_Clicked, ToolbarItemOrder.Primary));
            }

            if (!string.IsNullOrEmpty(Ok))
            {
                // Priority 1 places Ok after Cancel.
                ToolbarItems.Add(new ToolbarItem(Ok, "icon_ok_white.png", Ok_Clicked, ToolbarItemOrder.Primary, 1));
            }

            var newPage = new NavigationPage(this)
            {
                BarBackgroundColor = Settings.ColorHigh,
                BarTextColor = Color.White,
            };
            NavigationPage.SetHasNavigationBar(this, true);

            ((Grid)Content).Children.Add(await BuildContent());
            await Application.Current.MainPage.Navigation.PushModalAsync(newPage);

            // The page stays open here until a button or Back completes the source.
            var result = await WaitForClick();

            await Navigation.PopModalAsync();

            return result == "ok";
        }
    }
}
