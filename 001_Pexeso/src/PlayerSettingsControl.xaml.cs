/*
 * Shows a player's settings, removes that player after the user confirms on the enclosing page,
 * and forwards avatar taps to its owner through events.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Pexeso
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PlayerSettingsControl : ContentView
	{
		public PlayerSettingsControl()
		{
			InitializeComponent();
		}

		//
		// Údálosti
		//
		public event EventHandler RefreshNeeded;
		async void btnRemovePlayer_Clicked(object sender, EventArgs e)
		{
			if (Settings.Current.Hraci.Count <= 1)
				// v nastavení musí zůstat alespoň 1 hráč
				return;

			// The player is taken from the tapped view's BindingContext; anything that is not a
			// PlayerSettings ends the handler.
			PlayerSettings ps = ((View)sender).BindingContext as PlayerSettings;
			if (ps == null)
				return;

			var result = await Utils.GetParentPage(this).DisplayAlert(AppResources.Msg_RemovePlayer_Title, String.Format(AppResources.Msg_RemovePlayer_Message, ps.Name), AppResources.Msg_Btn_Yes, AppResources.Msg_Btn_No);
			if (result)
			{
				Settings.Current.Hraci.Remove(ps);
				// Raised only after the removal so the host can rebuild its player list.
				RefreshNeeded?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler AvatarClicked;
		private void BtnAvatar_Clicked(object sender, EventArgs e)
		{
			AvatarClicked(this, EventArgs.Empty);
		}
	}
}
