/*
 * A modal overlay for a Grid page: a dimmed full-size layer holding a framed box with a title,
 * scrollable content and a row of buttons. A subclass sets Title, Ok and Cancel, awaits
 * Initialize, which builds the layout and calls BuildContent, and then awaits ShowDialog.
 * ShowDialog animates the box in, waits on a TaskCompletionSource that a button or CloseDialog
 * completes, animates out and removes itself. It returns true only when the result text equals Ok.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Pexeso.AppResources;

namespace Pexeso
{
	public abstract class Dialog : Grid
	{
		protected Label lblTitle;
		protected Button btnOk;
		protected Button btnCancel;
		protected StackLayout stlTitle;
		StackLayout stlButtons;
		/// <summary>
		/// Replaced on every show, so close requests before the first show are ignored.
		/// </summary>
		TaskCompletionSource<string> buttonClicked;

		protected abstract Task<View> BuildContent();

		protected async Task<bool> ShowDialog(Layout<View> parent)
		{
			// Subclasses set Parent before Initialize so BuildContent can read it. It is cleared
			// here before the dialog is added to parent.Children.
			Parent = null;
			MinimumWidthRequest = parent.Width;
			// Spanning every row and column lets the overlay cover the whole parent grid.
			if (parent is Grid grd)
			{
				if (grd.RowDefinitions.Count > 1)
					Grid.SetRowSpan(this, grd.RowDefinitions.Count);

				if (grd.ColumnDefinitions.Count > 1)
					Grid.SetColumnSpan(this, grd.ColumnDefinitions.Count);
			}

			uint animLength = 400;
			Opacity = 0;
			MainFrame.Scale = 0.75;
			parent.Children.Add(this);
			this.FadeTo(1, animLength, Easing.SinOut);
			// The fade and the scale run together, and only the scale is awaited.
			await MainFrame.ScaleTo(1, animLength, Easing.SinOut);

			var result = await WaitForClick();
			this.FadeTo(0, animLength, Easing.SinIn);
			await MainFrame.ScaleTo(.75, animLength, Easing.SinIn);
			parent.Children.Remove(this);

			// Compares by text, so Cancel, and CloseDialog's empty string, both give false.
			return (result == Ok);
		}

		protected virtual void OnShow()
		{ }

		protected Layout<View> MainConteiner { get; set; }
		protected Frame MainFrame { get; set; }

		public string Ok { get; set; } = Msg_Btn_Ok;
		public string Cancel { get; set; } = Msg_Btn_Cancel;

		/// <summary>
		/// Icon for OK button
		/// </summary>
		public string OkIcon { get; set; } = "icon_ok_black.png";
		/// <summary>
		/// Icon for Cancel button
		/// </summary>
		public string CancelIcon { get; set; } = "icon_cancel_black.png";
		public string Title { get; set; }

		/// <summary>
		/// Clears the existing children, so calling it again rebuilds the dialog. Title, Ok and
		/// Cancel are read now, so set them before calling.
		/// </summary>
		protected async Task Initialize()
		{
			Padding = 0;
			Children.Clear();
			HorizontalOptions = LayoutOptions.Fill;
			VerticalOptions = LayoutOptions.Fill;
			BackgroundColor = Color.FromHex("#40000000");

			MainFrame = new Frame()
			{
				BackgroundColor = Settings.ColorPage,
				Padding = new Thickness(0),
				HasShadow = true,
			}.SetLayoutOption(LO.C, LO.C);
			Children.Add(MainFrame);

			MainConteiner = new StackLayout() { Orientation = StackOrientation.Vertical, Spacing = 0, Padding = new Thickness(0) };
			MainFrame.Content = MainConteiner;

			stlTitle = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 0
			}.SetLayoutOption(LO.F, null, null, 15, 15, 15, 10);
			MainConteiner.Children.Add(stlTitle);

			lblTitle = new Label().SetLayoutOption(null, LO.C);
			lblTitle.FontSize *= 1.5;
			lblTitle.Text = Title;
			lblTitle.TextColor = Settings.ColorText;
			stlTitle.Children.Add(lblTitle);


			stlButtons = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 0
			}.SetLayoutOption(LO.E, null, null, 15, 0, 15, 0);

			// An empty caption leaves that button out. Because each button is inserted at the
			// front, Cancel ends up left of Ok.
			if (!string.IsNullOrEmpty(Ok))
				AddButton(Ok, OkIcon, Btn_Clicked);
			if (!string.IsNullOrEmpty(Cancel))
				AddButton(Cancel, CancelIcon, Btn_Clicked);

			var scrl = new ScrollView();
			var scrlStl = new StackLayout().SetLayoutOption(LO.F, LO.SE, null, 15, 0, 15, 10);
			// The buttons already exist here, so BuildContent may add more with AddButton or
			// InsertButton.
			scrlStl.Children.Add(await BuildContent());
			scrl.Content = scrlStl;

			MainConteiner.Children.Add(scrl);
			MainConteiner.Children.Add(stlButtons);

		}

		/// <summary>
		/// Inserts at index 0, so the most recently added button is leftmost.
		/// </summary>
		protected Button AddButton(string caption, string icon, EventHandler click = null)
		{
			Button btn = new Button();
			if (click != null)
				btn.Clicked += click;

			btn.Text = caption;
			if (!string.IsNullOrEmpty(icon))
				btn.Image = icon;
			btn.TextColor = Settings.ColorHigh;

			btn.Margin = 0;
			btn.BackgroundColor = Color.Transparent;
			stlButtons.Children.Insert(0, btn);
			return btn;
		}

		/// <summary>
		/// index counts from the end. With [Cancel, Ok], index 0 puts the new button after Ok, and
		/// index 1 puts it between them.
		/// </summary>
		protected Button InsertButton(int index, string caption, string icon, EventHandler click = null)
		{
			var btn = AddButton(caption, icon, click);
			stlButtons.Children.Remove(btn);
			stlButtons.Children.Insert(stlButtons.Children.Count - index, btn);
			return btn;
		}

		protected void RemoveButton(Button btn)
		{
			stlButtons.Children.Remove(btn);
		}

		async Task<string> WaitForClick()
		{
			buttonClicked = new TaskCompletionSource<string>();
			return await buttonClicked.Task;
		}

		/// <summary>
		/// The clicked button's Text becomes the result. TrySetResult ignores any click after the
		/// first.
		/// </summary>
		void Btn_Clicked(object sender, EventArgs e)
		{
			if (buttonClicked != null)
				buttonClicked.TrySetResult(((Button)sender).Text);
		}

		protected void CloseDialogOk()
		{
			if (buttonClicked != null)
				buttonClicked.TrySetResult(Ok);
		}

		protected void CloseDialog()
		{
			if (buttonClicked != null)
				buttonClicked.TrySetResult("");
		}

	}
}
