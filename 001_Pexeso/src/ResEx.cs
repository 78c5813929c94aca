using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Pexeso
{
    /// <summary>
    /// Přeložený text z AppResources: {tra:ResEx Text=Klic}. Neznámý klíč vrací sám sebe.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class ResEx : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider) => GetText(Text);

        public static string GetText(string key)
        {
            if (string.IsNullOrEmpty(key))
                return string.Empty;
            return AppResources.ResourceManager.GetString(key, AppResources.Culture) ?? key;
        }
    }
}
