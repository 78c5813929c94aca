/*
 * Value converters for XAML bindings, most of them tuned by properties set in XAML such as ranges,
 * percentages or a multiplier. Converters used only one way throw NotSupportedException from
 * ConvertBack. Numeric inputs go through System.Convert, so a value that is not a number throws,
 * while null becomes zero.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Pexeso
{
    public class BoolToColorConverter : IValueConverter
    {
        public Color TrueColor { get; set; }
        public Color FalseColor { get; set; }

        /// <summary>
        /// Anything but a true bool, null included, gives FalseColor.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool b && b ? TrueColor : FalseColor;

        /// <summary>
        /// Only a colour equal to TrueColor converts back to true.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value is Color c && c == TrueColor;
    }

    public class NegationConverter : IValueConverter
    {
        /// <summary>
        /// Null or a non-bool value gives true, and since negation is its own inverse, ConvertBack
        /// reuses the same method.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Convert(value, targetType, parameter, culture);
    }

    /// <summary>
    /// Počet karet jako text, např. "24 karet".
    /// </summary>
    public class CardsCountConverter : IValueConverter
    {
        /// <summary>
        /// System.Convert.ToInt32 turns a null value into 0 cards.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Utils.GetStringForNumber(System.Convert.ToInt32(value), AppResources.SetDetailDialog_Counts_Cards, true);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Hodnota z rozsahu Minimum..Maximum na procenta 0..100 (pro Slider) a zpět, zaokrouhleno
    /// na Precision desetinných míst.
    /// </summary>
    public class PercentToRangeConverter : IValueConverter
    {
        public double Minimum { get; set; }
        /// <summary>
        /// With the default range 0..1, a value of 0.25 shows as 25. With Minimum 0.5 and Maximum
        /// 5, a value of 2 gives (2 - 0.5) / 4.5 * 100 = 33.3, and a slider at 50 converts back to
        /// 0.5 + 0.5 * 4.5 = 2.75 before rounding.
        /// </summary>
        public double Maximum { get; set; } = 1;
        /// <summary>
        /// The default of 0 rounds back to whole numbers. Math.Round uses banker's rounding, so 2.5
        /// gives 2.
        /// </summary>
        public int Precision { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (System.Convert.ToDouble(value) - Minimum) / (Maximum - Minimum) * 100;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Math.Round(Minimum + System.Convert.ToDouble(value) / 100 * (Maximum - Minimum), Precision);
    }

    public class PickerConverter : IValueConverter
    {
        public bool ItemsIsInteger { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value;

        /// <summary>
        /// Turns the picked item back into an int for integer properties, so "8" becomes 8. Null
        /// passes through unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => ItemsIsInteger && value != null ? System.Convert.ToInt32(value) : value;
    }

    /// <summary>
    /// Paměť 0..1 jako procenta.
    /// </summary>
    public class MemoryConverter : IValueConverter
    {
        /// <summary>
        /// For example, 0.456 shows as "46 %".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => string.Format("{0:0} %", System.Convert.ToDouble(value) * 100);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// CardFileInfo nebo cesta k souboru (i "~" zdroj) na ImageSource.
    /// </summary>
    public class FileNameToImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// A CardFileInfo is used by its Path. Any other value is used only if it is a string,
        /// otherwise null is passed on.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => FileUtils.GetImage((value as CardFileInfo)?.Path ?? value as string);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Okraj jako Percent z velikosti.
    /// </summary>
    public class SizeToMarginConverter : IValueConverter
    {
        public double Percent { get; set; }

        /// <summary>
        /// A negative size, as before layout, is clamped to 0. A size of 200 with Percent 0.05
        /// gives a uniform margin of 10.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => new Thickness(Math.Max(0, System.Convert.ToDouble(value)) * Percent);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class MultipleValueConverter : IValueConverter
    {
        public double Multiplicator { get; set; } = 1;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // For example, 40 with Multiplicator 0.5 gives 20, while 0 or -1 gives 1.
            var result = System.Convert.ToDouble(value) * Multiplicator;
            // A font size must stay positive even before the source has a size.
            return result > 0 ? result : 1d;
        }

        /// <summary>
        /// Divides back by Multiplicator, but it cannot undo the clamp to 1 applied by Convert.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => System.Convert.ToDouble(value) / Multiplicator;
    }

    /// <summary>
    /// Číslo na text a zpět na TargetType; neplatný text dá DefaultValue.
    /// </summary>
    public class NumberToStrConverter : IValueConverter
    {
        public double DefaultValue { get; set; }
        public Type TargetType { get; set; } = typeof(double);

        /// <summary>
        /// Formats with the binding culture, so 1.5 shows as "1,5" under a Czech culture.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => System.Convert.ToString(value, culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Text such as "abc" or an empty field gives DefaultValue.
            if (!double.TryParse(value as string, NumberStyles.Float, culture, out double d))
                d = DefaultValue;
            // With TargetType int, a parsed 2.6 becomes 3 and 2.5 becomes 2, because ChangeType
            // rounds to the nearest even number.
            return System.Convert.ChangeType(d, TargetType, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Percent z velikosti, omezeno na Minimum..Maximum.
    /// </summary>
    public class PercentFromConverter : IValueConverter
    {
        public double Percent { get; set; } = 1;
        public double Minimum { get; set; }
        public double Maximum { get; set; } = double.MaxValue;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Utils.Limits(System.Convert.ToDouble(value) * Percent, Minimum, Maximum);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Převod zadaný funkcí OnConvert.
    /// </summary>
    public class UniversalConverter : IValueConverter
    {
        public event Func<object, object> OnConvert;

        /// <summary>
        /// With no handler the value passes through unchanged. With several handlers, only the last
        /// handler's result is returned.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => OnConvert != null ? OnConvert(value) : value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
