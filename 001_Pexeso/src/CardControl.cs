/*
 * A card tile that shows one of two faces and reports taps through OnClick. Assigning State picks
 * the face: Rub shows RubImage, and Otocena or NalezenaOtocena shows CardInfo. Each face may also
 * have a data grid, built once on first use and stacked over the image, and the two grids take
 * turns being visible. A text image may be rendered on a background task while a data grid is
 * built, and it appears only when WaitForDraw is called. Opacity and the frame's IsOn flag follow
 * the state.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Pexeso
{
	public class CardControl : ContentView
	{
		/// <summary>
		/// Raised with this control as sender whenever the frame is tapped, whatever the state.
		/// </summary>
		public event EventHandler OnClick;
		private FrameOnOff frame;
		private Grid back;
		private Grid backDataColor;
		private Image image;
		private Label label;
		public CardState state;
		private Grid dataRub;
		private Grid dataLic;
		/// <summary>
		/// Set by BuildCardDataContent when a text image has to be rendered. A later build replaces
		/// it, and WaitForDraw applies it and clears it.
		/// </summary>
		private Task<DrawTaskResult> drawContentTask;

		/// <summary>
		/// Pairs a rendered text image with the Image that shows it and with the data object that
		/// caches it in TextImage.
		/// </summary>
		public class DrawTaskResult
		{
			public CardDataInfo Target;
			public Image Img;
			public ImageSource ImgSrc;
		}

		public CardControl(SetSettings settings)
		{
			VerticalOptions = LayoutOptions.Fill;
			HorizontalOptions = LayoutOptions.Fill;
			frame = new FrameOnOff();
			// The margin follows the control's own Height through cnvSizeToCardMargin, so it
			// scales with the card size.
			frame.SetBinding(View.MarginProperty, new Binding() { Source = this, Path = "Height", Mode = BindingMode.OneWay, Converter = cnvSizeToCardMargin });
			frame.OnColor = settings.BorderColor;
			frame.OffColor = settings.BorderColor;
			frame.Padding = 0;
			frame.VerticalOptions = LayoutOptions.Fill;
			frame.HorizontalOptions = LayoutOptions.Fill;
			var tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
			frame.GestureRecognizers.Add(tapGestureRecognizer);
			Content = frame;


			// back has no row or column definitions, so every child shares cell 0,0 and later
			// children draw on top. The order is backDataColor, image, label, then the data grids.
			back = new Grid() { Margin = settings.Border, Padding = 0, BackgroundColor = settings.Fill }.SetLayoutOption(LO.F, LO.F);
			frame.Content = back;

			/////cart data (maybe not visible color)
			backDataColor = back.AddChild(new Grid().SetLayoutOption(LO.F, LO.F), 0, 0);
			image = new Image();
			image.VerticalOptions = LayoutOptions.Fill;
			image.HorizontalOptions = LayoutOptions.Fill;
			image.Aspect = Aspect.AspectFit;
			back.Children.Add(image);
			label = new Label();
			// The label's margin and font size follow the frame's Height, not the control's.
			label.SetLayoutOption(LO.E, LO.E).SetBinding(View.MarginProperty, new Binding() { Source = frame, Path = "Height", Mode = BindingMode.OneWay, Converter = cnvSizeToLabelMargin });
			label.SetBinding(Label.FontSizeProperty, new Binding() { Source = frame, Path = "Height", Converter = cnvSizeToLabelTextSize, Mode = BindingMode.OneWay });
			back.Children.Add(label);

		}

		public string Text
		{
			get { return label.Text; }
			set { label.Text = value; }
		}

		#region events

		private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			OnClick?.Invoke(this, EventArgs.Empty);
		}

		#endregion

		#region CardFiles

		public CardFiles RubImage { get; set; }


		public int LastTurned { get; set; } = -1;

		public CardFiles CardInfo { get; set; }
		public CardFiles LicImage => CardInfo;

		/// <summary>
		/// Null when no CardInfo is assigned.
		/// </summary>
		public string PairCode =>(CardInfo == null ? null : CardInfo.PairCode);

		public bool Turned
		{
			get { return (State != CardState.Rub); }
		}


		#region visual events


		/// <summary>
		/// Every assignment redraws through SetState, even when the value is unchanged.
		/// </summary>
		public CardState State
		{
			get { return state; }
			set
			{
				state = value;
				SetState(state);
			}
		}

		/// <summary>
		/// Builds the data grid for a state ahead of time without showing it or changing State.
		/// States other than the three listed do nothing.
		/// </summary>
		public void PrepareState(CardState state)
		{
			switch (state)
			{
				case CardState.Rub:
					PrepareContent(RubImage, true);
					break;
				case CardState.Otocena:
				case CardState.NalezenaOtocena:
					PrepareContent(LicImage);
					break;
			}
		}

		/// <summary>
		/// Static converters, so every card shares the same instances.
		/// </summary>
		static SizeToMarginConverter cnvSizeToCardMargin = new SizeToMarginConverter() { Percent = 0.01 };

		static SizeToMarginConverter cnvSizeToLabelMargin = new SizeToMarginConverter() { Percent = 0.02 };
		static MultipleValueConverter cnvSizeToLabelTextSize = new MultipleValueConverter() { Multiplicator = 0.08 };

		private void SetState(CardState state)
		{
			switch (state)
			{
				case CardState.Rub:
					DrawCard(RubImage, true);
					break;
				case CardState.Otocena:
				case CardState.NalezenaOtocena:
					DrawCard(LicImage);
					break;
			}

			// A found card fades over 250 ms to ViditelnostNalezenychKaret, and any other state
			// goes back to 1. The animation starts only when the opacity actually differs.
			var opccity = (state == CardState.NalezenaOtocena ? Settings.Current.ViditelnostNalezenychKaret : 1);
			if (Opacity != opccity)
				this.FadeTo(opccity, 250);
			frame.IsOn = (state == CardState.Otocena);
		}

		/// <summary>
		/// Same result as SetState, except that no data grid is built (isRedraw) and the opacity is
		/// set at once with no fade.
		/// </summary>
		public void RedrawState()
		{
			switch (state)
			{
				case CardState.Rub:
					DrawCard(RubImage, true,true);
					break;
				case CardState.Otocena:
				case CardState.NalezenaOtocena:
					DrawCard(LicImage,false, true);
					break;
			}

			Opacity = (state == CardState.NalezenaOtocena ? Settings.Current.ViditelnostNalezenychKaret : 1);
			frame.IsOn = (state == CardState.Otocena);
		}

		/// <summary>
		/// card must not be null. The image is hidden when the face has none. The other face's grid
		/// is hidden first, then this face's grid is built if missing (unless redrawing) and shown.
		/// For example, the first turn from Rub hides dataRub, builds dataLic and shows it with its
		/// colour.
		/// </summary>
		private void DrawCard(CardFiles card, bool isRub = false, bool isRedraw = false)
		{
			image.IsVisible = (card.ImageFile?.Image != null);
			if (image.IsVisible)
				image.Source = card.ImageFile?.Image;

			if (isRub)
			{
				if (dataLic != null)
					SetDataContentVisibility(dataLic, false);
			}
			else
			{
				if (dataRub != null)
					SetDataContentVisibility(dataRub, false);
			}

			if (!(card.DataFile?.Data == null))
			{
				if (!isRedraw)
					PrepareContent(card, isRub);
			}

			if (isRub)
			{
				if (dataRub != null)
					SetDataContentVisibility(dataRub, true);
			}
			else
			{
				if (dataLic != null)
					SetDataContentVisibility(dataLic, true);
			}
		}

		/// <summary>
		/// Reads the colour that BuildCardDataContent stored under the "color" key in the grid's
		/// Resources.
		/// </summary>
		private void SetDataContentVisibility(Grid dataContent, bool visibility)
		{
			backDataColor.BackgroundColor = (visibility ? (Color)dataContent.Resources["color"] : Color.Transparent);
			dataContent.IsVisible = visibility;
		}

		/// <summary>
		/// Builds at most one grid per face. A later call for the same face keeps the existing
		/// grid, even when a different card is passed.
		/// </summary>
		private void PrepareContent(CardFiles card, bool isRub = false)
		{
			if (card.DataFile?.Data != null)
			{
				if (isRub)
				{
					if (dataRub == null)
					{
						dataRub = BuildCardDataContent(card.DataFile.Data);
						back.Children.Add(dataRub);
					}
				}
				else
				{
					if (dataLic == null)
					{
						dataLic = BuildCardDataContent(card.DataFile.Data);
						back.Children.Add(dataLic);
					}
				}
			}
		}

		/// <summary>
		/// Blocks the caller until the render finishes. It then sets the Image source and caches
		/// the result in the data's TextImage, so later builds skip rendering. The task is cleared
		/// in all cases.
		/// </summary>
		public void WaitForDraw()
		{
			if (drawContentTask != null)
			{
				if (!drawContentTask.IsCompleted)
					drawContentTask.Wait();

				if (drawContentTask.Result != null)
				{
					drawContentTask.Result.Target.TextImage = drawContentTask.Result.ImgSrc;
					drawContentTask.Result.Img.Source = drawContentTask.Result.ImgSrc;
				}
			}
			drawContentTask = null;
		}

		/// <summary>
		/// Returns a grid holding an optional text image and an optional label. A cached TextImage
		/// is reused; otherwise the text is rendered off-thread at size 512 in TextColor.
		/// </summary>
		Grid BuildCardDataContent(CardDataInfo data)
		{
			Grid cardDataContent = new Grid();
			cardDataContent.Resources.Add("color", data.Background);


			if (!string.IsNullOrEmpty(data.Text?.Value))
			{
				var imgText = new Image() { }.SetLayoutOption(LO.F, LO.F);
				cardDataContent.Children.Add(imgText);
				if (data.TextImage != null)
				{
					imgText.Source = data.TextImage;
				}
				else
				{
					drawContentTask = Task.Run(() =>
					{
						return new DrawTaskResult()
						{
							Img = imgText,
							Target = data,
							ImgSrc = MediaUtils.DrawTextCard(data.Text.Value, 512, null, 1f, data.TextColor)
						};

					});
				}
			}

			if (!string.IsNullOrEmpty(data.Label?.Value))
			{
				// The first letter of the "pos" attribute, defaulting to "bottom", picks the
				// placement. For example, "Top" gives 't' and the top, 'b' gives the bottom, and
				// any other letter centres the label.
				char pos = Utils.GetAtt(data.Label, "pos", "bottom").ToLower()[0];

				var lblText = new Label() { }
				.SetLayoutOption(LO.C, pos == 't' ? LO.S : (pos == 'b' ? LO.E : LO.C));

				lblText.VerticalTextAlignment = pos == 't' ? TextAlignment.Start : (pos == 'b' ? TextAlignment.End : TextAlignment.Center); ;
				lblText.HorizontalTextAlignment = TextAlignment.Center;
				lblText.TextColor = data.TextColor;

				lblText.SetBinding(View.MarginProperty, new Binding() { Source = frame, Path = "Height", Mode = BindingMode.OneWay, Converter = cnvSizeToLabelMargin });
				lblText.Text = data.Label.Value;
				lblText.LineBreakMode = LineBreakMode.WordWrap;
				lblText.SetBinding(Label.FontSizeProperty, new Binding() { Source = frame, Path = "Height", Converter = cnvSizeToLabelTextSize, Mode = BindingMode.OneWay });

				cardDataContent.Children.Add(lblText);
			}

			return cardDataContent;
		}


		#endregion

		/// <summary>
		/// ukaze dialog s dodatecnymi informaciami o karticiek napr. ze zemi na karte, kde sa nachadza mesto, kde je dane dielo...
		/// </summary>
		/// <returns></returns>
		public async Task ShowCardAddationalInfo()
		{
			// Shows something only after the face's data grid has been built and the data has an
			// Info value.
			if (dataLic != null)
			{
				var cdata = LicImage.DataFile?.Data;
				if (!string.IsNullOrEmpty(cdata?.Info?.Value))
				{
					// The title falls back from the "title" attribute to the Label value, then to
					// the Text value.
					var titulok = Utils.GetAtt(cdata.Info, "title", "");
					if (string.IsNullOrEmpty(titulok))
					{
						titulok = cdata.Label?.Value;
					}
					if (string.IsNullOrEmpty(titulok))
					{
						titulok = cdata.Text?.Value;
					}

					await this.GetParentPage().DisplayAlert(titulok, cdata.Info.Value, AppResources.Msg_Btn_Ok);
				}
			}
		}

		#endregion
	}
}
