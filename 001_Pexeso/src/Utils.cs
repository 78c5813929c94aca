using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xamarin.Forms;

namespace Pexeso
{
    /// <summary>
    /// Small helpers shared by the pages and dialogs, including the fluent layout extensions
    /// (SetLayoutOption, AddChild, AddRow, AddColumn, SetGridCoords) used to build views in code.
    /// </summary>
    public static class Utils
    {
        static Random rnd = new Random();

        const string RandomChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        #region Texts

        /// <summary>
        /// Adds a word-wrapping label with the given text to the end of the parent's children and
        /// returns it; padX and padY pad the text on the sides and above and below.
        /// </summary>
        public static Label AddLabel(Layout<View> parent, string text, double padX = 0, double padY = 0)
        {
            var lbl = new Label
            {
                Text = text,
                TextColor = Settings.ColorText,
                LineBreakMode = LineBreakMode.WordWrap,
                Padding = new Thickness(padX, padY)
            };
            parent?.Children.Add(lbl);
            return lbl;
        }

        /// <summary>
        /// Joins the items with the separator; addSpace puts a space after each separator, so
        /// ("a", "b") gives "a, b" with the defaults and "a;b" with (false, ";").
        /// </summary>
        public static string ArrayToCommaText<T>(IEnumerable<T> items, bool addSpace = true, string separator = ",")
        {
            if (items == null)
            {
                return string.Empty;
            }

            return string.Join(addSpace ? separator + " " : separator, items.Select(i => i?.ToString() ?? ""));
        }

        /// <summary>
        /// string.Format that never throws: a null format gives "", and a format that does not
        /// match its arguments gives the format followed by the arguments.
        /// </summary>
        public static string FormatStr(string format, params object[] args)
        {
            if (format == null)
            {
                return string.Empty;
            }

            try
            {
                return string.Format(format, args);
            }
            catch (FormatException)
            {
                return format + " " + ArrayToCommaText(args ?? new object[0]);
            }
        }

        /// <summary>
        /// Returns length random characters from upper-case letters A-Z and digits.
        /// </summary>
        public static string GetRandomString(int length)
        {
            var sb = new StringBuilder();
            lock (rnd)
            {
                for (int i = 0; i < length; i++)
                {
                    sb.Append(RandomChars[rnd.Next(RandomChars.Length)]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Picks the word form for a count from "form for 1|form for 2-4|form for 0 and 5+"
        /// (Czech style), e.g. "pár|páry|párů": 1 pár, 3 páry, 5 párů. Missing forms fall back to
        /// the last one given; withNumber puts the number and a space before the word.
        /// </summary>
        public static string GetStringForNumber(int number, string forms, bool withNumber)
        {
            var words = (forms ?? "").Split('|');
            var n = Math.Abs(number);
            int index;
            if (n == 1)
            {
                index = 0;
            }
            else if (n >= 2 && n <= 4)
            {
                index = 1;
            }
            else
            {
                index = 2;
            }

            var word = words[Math.Min(index, words.Length - 1)].Trim();

            return withNumber ? $"{number} {word}" : word;
        }

        #endregion

        #region Values

        /// <summary>
        /// Runs the action on every item.
        /// </summary>
        public static void ForEach<T>(IEnumerable<T> items, Action<T> action)
        {
            if (items == null)
            {
                return;
            }

            foreach (var item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// Returns the value stored under the key, or defaultValue when the dictionary is null,
        /// the key is null or the key is missing.
        /// </summary>
        public static TValue Get<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue))
        {
            if (dictionary == null || key == null)
            {
                return defaultValue;
            }

            return dictionary.TryGetValue(key, out TValue value) ? value : defaultValue;
        }

        /// <summary>
        /// Returns a new array with the item put at the index, e.g. (["a", "b"], 0, "x") gives
        /// ["x", "a", "b"].
        /// </summary>
        public static T[] Insert<T>(T[] array, int index, T item)
        {
            var list = new List<T>(array ?? new T[0]);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), item);
            return list.ToArray();
        }

        /// <summary>
        /// Clamps the value to min..max, e.g. (200, 50, 150) gives 150.
        /// </summary>
        public static double Limits(double value, double min, double max)
        {
            if (value < min)
            {
                return min;
            }

            if (value > max)
            {
                return max;
            }

            return value;
        }

        #endregion

        #region XML

        /// <summary>
        /// Returns the attribute's value, even an empty one, or defaultValue when the element is
        /// null or has no such attribute.
        /// </summary>
        public static string GetAtt(XElement element, string attributeName, string defaultValue)
        {
            return element?.Attribute(attributeName)?.Value ?? defaultValue;
        }

        /// <summary>
        /// Finds the child element with the name for the culture: the one whose "lang" (or
        /// xml:lang) attribute is the culture code, else one without a language, else the first of
        /// that name. Returns null when there is no such child.
        /// </summary>
        internal static XElement FindSubElement(XElement xml, string name, string cultureCode)
        {
            if (xml == null || string.IsNullOrEmpty(name))
            {
                return null;
            }

            var elements = xml.Elements().Where(e => string.Equals(e.Name.LocalName, name, StringComparison.OrdinalIgnoreCase)).ToList();

            if (!string.IsNullOrEmpty(cultureCode))
            {
                var inCulture = elements.FirstOrDefault(e => string.Equals(GetLang(e), cultureCode, StringComparison.OrdinalIgnoreCase));
                if (inCulture != null)
                {
                    return inCulture;
                }
            }

            return elements.FirstOrDefault(e => string.IsNullOrEmpty(GetLang(e))) ?? elements.FirstOrDefault();
        }

        /// <summary>
        /// Like FindSubElement, but a missing child gives a new empty element of that name (not
        /// attached to xml), so callers can read Value and attributes without null checks. Only a
        /// null xml gives null.
        /// </summary>
        public static XElement GetSubElement(XElement xml, string name, string cultureCode)
        {
            if (xml == null)
            {
                return null;
            }

            return FindSubElement(xml, name, cultureCode) ?? new XElement(name);
        }

        static string GetLang(XElement element)
        {
            return (element.Attribute("lang") ?? element.Attribute(XNamespace.Xml + "lang"))?.Value;
        }

        #endregion

        #region Colors

        /// <summary>
        /// A colour that reads well on the background: white on a dark one, the app's text colour
        /// on a light or unset one.
        /// </summary>
        public static Color TextColor(Color background)
        {
            if (background.IsNullOrEmpty())
            {
                return Settings.ColorText;
            }

            // Perceived brightness, 0 for black and 1 for white.
            var brightness = 0.299 * background.R + 0.587 * background.G + 0.114 * background.B;
            return brightness < 0.5 ? Color.White : Settings.ColorText;
        }

        public static SKColor ToSKColor(Color color)
        {
            return new SKColor(ToByte(color.R), ToByte(color.G), ToByte(color.B), ToByte(color.A));
        }

        static byte ToByte(double value)
        {
            return (byte)Math.Round(Limits(value, 0, 1) * 255);
        }

        /// <summary>
        /// True for a colour that was never set (Color.Default or default(Color)).
        /// </summary>
        public static bool IsNullOrEmpty(this Color color)
        {
            return color.IsDefault;
        }

        #endregion

        #region Views

        /// <summary>
        /// Walks up the parents to the page holding the element; null when it is not on a page.
        /// </summary>
        public static Page GetParentPage(this Element element)
        {
            var e = element;
            while (e != null && !(e is Page))
            {
                e = e.Parent;
            }
            return e as Page;
        }

        /// <summary>
        /// Shows a set file in the image: an internal "~" resource path is used as it is, any
        /// other name is looked up in the set's folder. An empty name leaves the source unchanged.
        /// </summary>
        public static Image SetImageSource(this Image image, string fileName, string setFolder)
        {
            if (image == null || string.IsNullOrEmpty(fileName))
            {
                return image;
            }

            image.Source = GetImageSource(fileName, setFolder);
            return image;
        }

        /// <summary>
        /// A "~" resource or a full path is loaded as it is, any other name from the set's folder.
        /// </summary>
        public static ImageSource GetImageSource(string fileName, string setFolder)
        {
            if (fileName.StartsWith("~") || Path.IsPathRooted(fileName) || string.IsNullOrEmpty(setFolder))
            {
                return FileUtils.GetImage(fileName);
            }
            return FileUtils.GetImage(FileUtils.GetSetFilePath(setFolder, fileName));
        }

        /// <summary>
        /// Sets the layout options (a null one is left unchanged) and the margin: margin sets all
        /// four sides, then left, top, right and bottom override single sides. With all of them
        /// null the margin is left unchanged. Returns the view for chaining.
        /// </summary>
        public static T SetLayoutOption<T>(this T view, LO? horizontal, LO? vertical, double? margin = null, double? left = null, double? top = null, double? right = null, double? bottom = null) where T : View
        {
            if (horizontal.HasValue)
            {
                view.HorizontalOptions = ToLayoutOptions(horizontal.Value);
            }

            if (vertical.HasValue)
            {
                view.VerticalOptions = ToLayoutOptions(vertical.Value);
            }

            if (margin.HasValue || left.HasValue || top.HasValue || right.HasValue || bottom.HasValue)
            {
                var m = margin.HasValue ? new Thickness(margin.Value) : view.Margin;
                view.Margin = new Thickness(left ?? m.Left, top ?? m.Top, right ?? m.Right, bottom ?? m.Bottom);
            }

            return view;
        }

        public static LayoutOptions ToLayoutOptions(LO option)
        {
            switch (option)
            {
                case LO.S: return LayoutOptions.Start;
                case LO.C: return LayoutOptions.Center;
                case LO.E: return LayoutOptions.End;
                case LO.SE: return LayoutOptions.StartAndExpand;
                case LO.CE: return LayoutOptions.CenterAndExpand;
                case LO.EE: return LayoutOptions.EndAndExpand;
                case LO.FE: return LayoutOptions.FillAndExpand;
                default: return LayoutOptions.Fill;
            }
        }

        /// <summary>
        /// Puts the child into the grid at the row and column and returns the child.
        /// </summary>
        public static T AddChild<T>(this Grid grid, T child, int row, int column, int rowSpan = 1, int columnSpan = 1) where T : View
        {
            child.SetGridCoords(row, column, rowSpan, columnSpan);
            grid.Children.Add(child);
            return child;
        }

        /// <summary>
        /// Appends a row of the given height (e.g. Auto, or Star with value 1) and returns the grid.
        /// </summary>
        public static Grid AddRow(this Grid grid, GridUnitType type, double value = 1)
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(value, type) });
            return grid;
        }

        /// <summary>
        /// Appends a column of the given width and returns the grid.
        /// </summary>
        public static Grid AddColumn(this Grid grid, GridUnitType type, double value = 1)
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(value, type) });
            return grid;
        }

        /// <summary>
        /// Sets the element's row, column and spans in its grid and returns the element.
        /// </summary>
        public static T SetGridCoords<T>(this T view, int row, int column, int rowSpan = 1, int columnSpan = 1) where T : BindableObject
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, column);
            Grid.SetRowSpan(view, Math.Max(1, rowSpan));
            Grid.SetColumnSpan(view, Math.Max(1, columnSpan));
            return view;
        }

        #endregion
    }
}
