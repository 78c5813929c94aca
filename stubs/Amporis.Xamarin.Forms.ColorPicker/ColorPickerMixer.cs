// Stand-in for the Amporis.Xamarin.Forms.ColorPicker library's colour mixer, written from
// Pexeso's callers (ColorDialog): red, green and blue sliders that compose the bindable Color,
// with a preview box. The alpha of the colour is kept as it is.
using System;
using Xamarin.Forms;

namespace Amporis.Xamarin.Forms.ColorPicker
{
    public class ColorPickerMixer : ContentView
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(
            nameof(Color), typeof(Color), typeof(ColorPickerMixer), Color.Default, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((ColorPickerMixer)b).ShowColor((Color)n));

        private readonly Slider sliderR;
        private readonly Slider sliderG;
        private readonly Slider sliderB;
        private readonly BoxView preview;
        private bool showing;

        public ColorPickerMixer()
        {
            sliderR = NewSlider();
            sliderG = NewSlider();
            sliderB = NewSlider();
            preview = new BoxView { HeightRequest = 40, HorizontalOptions = LayoutOptions.Fill };

            var layout = new StackLayout { Orientation = StackOrientation.Vertical };
            layout.Children.Add(preview);
            layout.Children.Add(Row("R", sliderR));
            layout.Children.Add(Row("G", sliderG));
            layout.Children.Add(Row("B", sliderB));
            Content = layout;

            ShowColor(Color);
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        private Slider NewSlider()
        {
            var slider = new Slider(0, 255, 0) { HorizontalOptions = LayoutOptions.FillAndExpand };
            slider.ValueChanged += Slider_ValueChanged;
            return slider;
        }

        private static View Row(string name, Slider slider)
        {
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            row.Children.Add(new Label { Text = name, WidthRequest = 20, VerticalOptions = LayoutOptions.Center });
            row.Children.Add(slider);
            return row;
        }

        private void ShowColor(Color color)
        {
            showing = true;
            try
            {
                // Color.Default (all components -1) shows as black sliders.
                sliderR.Value = Math.Max(0, Math.Round(color.R * 255));
                sliderG.Value = Math.Max(0, Math.Round(color.G * 255));
                sliderB.Value = Math.Max(0, Math.Round(color.B * 255));
                preview.Color = color;
            }
            finally
            {
                showing = false;
            }
        }

        private void Slider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (showing)
                return;
            var alpha = (Color.A >= 0) ? Color.A : 1;
            Color = Color.FromRgba(sliderR.Value / 255, sliderG.Value / 255, sliderB.Value / 255, alpha);
        }
    }
}
