// Stand-in for the Amporis.Xamarin.Forms.ColorPicker library's colour entry, written from
// Pexeso's callers (FormControl): a hex text entry bound both ways to the Color, and a preview
// button in that colour whose click raises PreviewButtonClicked. This stand-in has no picker
// dialog of its own; AllowPickerDialog and DialogTitle are only kept.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Amporis.Xamarin.Forms.ColorPicker
{
    public class PreviewButtonClickedEventArgs : EventArgs
    {
        private readonly ColorPickerEntry entry;

        public PreviewButtonClickedEventArgs(ColorPickerEntry entry)
        {
            this.entry = entry;
        }

        /// <summary>
        /// The entry's colour. A set is passed on to the entry, also one made later by an
        /// async handler.
        /// </summary>
        public Color Color
        {
            get { return entry.Color; }
            set { entry.Color = value; }
        }

        public bool Handled { get; set; }
    }

    public class ColorPickerEntry : ContentView
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(
            nameof(Color), typeof(Color), typeof(ColorPickerEntry), Color.Default, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((ColorPickerEntry)b).ShowColor((Color)n));

        public static readonly BindableProperty DialogTitleProperty = BindableProperty.Create(
            nameof(DialogTitle), typeof(string), typeof(ColorPickerEntry), string.Empty);

        public static readonly BindableProperty AllowPickerDialogProperty = BindableProperty.Create(
            nameof(AllowPickerDialog), typeof(bool), typeof(ColorPickerEntry), true);

        public event EventHandler<PreviewButtonClickedEventArgs> PreviewButtonClicked;

        private static readonly Regex HexColor = new Regex("^#?([0-9a-fA-F]{6}|[0-9a-fA-F]{8})$");

        private readonly Entry entry;
        private readonly Button button;

        public ColorPickerEntry()
        {
            entry = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
            entry.TextChanged += Entry_TextChanged;
            button = new Button { WidthRequest = 60 };
            button.Clicked += Button_Clicked;

            var layout = new StackLayout { Orientation = StackOrientation.Horizontal };
            layout.Children.Add(entry);
            layout.Children.Add(button);
            Content = layout;

            ShowColor(Color);
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public string DialogTitle
        {
            get { return (string)GetValue(DialogTitleProperty); }
            set { SetValue(DialogTitleProperty, value); }
        }

        public bool AllowPickerDialog
        {
            get { return (bool)GetValue(AllowPickerDialogProperty); }
            set { SetValue(AllowPickerDialogProperty, value); }
        }

        /// <summary>"#RRGGBB", or "#AARRGGBB" when not opaque; empty for Color.Default.</summary>
        private static string ToHex(Color color)
        {
            if (color == Color.Default)
                return string.Empty;
            int r = (int)Math.Round(color.R * 255), g = (int)Math.Round(color.G * 255), b = (int)Math.Round(color.B * 255);
            int a = (int)Math.Round(color.A * 255);
            return (a == 255) ? $"#{r:X2}{g:X2}{b:X2}" : $"#{a:X2}{r:X2}{g:X2}{b:X2}";
        }

        /// <summary>Parses "#RRGGBB" or "#AARRGGBB" (the "#" optional); false otherwise.</summary>
        private static bool TryParseHex(string text, out Color color)
        {
            color = Color.Default;
            var m = HexColor.Match(text?.Trim() ?? string.Empty);
            if (!m.Success)
                return false;
            var hex = m.Groups[1].Value;
            uint v = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            int a = (hex.Length == 8) ? (int)(v >> 24) : 255;
            color = Color.FromRgba((int)((v >> 16) & 0xFF), (int)((v >> 8) & 0xFF), (int)(v & 0xFF), a);
            return true;
        }

        private void ShowColor(Color color)
        {
            // The text is left alone while it already says this colour, so typing is not undone.
            if (!(TryParseHex(entry.Text, out var shown) && shown == color))
                entry.Text = ToHex(color);
            button.BackgroundColor = color;
        }

        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TryParseHex(e.NewTextValue, out var color) && color != Color)
                Color = color;
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            PreviewButtonClicked?.Invoke(this, new PreviewButtonClickedEventArgs(this));
        }
    }
}
