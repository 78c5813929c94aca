// Stand-in for the SuaveControls.DynamicWrapLayout library (its wrapping items layout),
// written from Pexeso's callers. It hands the items on to Xamarin.Forms' own BindableLayout
// on a FlexLayout that wraps its children into rows.
using System.Collections;
using Xamarin.Forms;

namespace SuaveControls.DynamicWrapLayout
{
    public class DynamicWrapLayout : FlexLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(DynamicWrapLayout), null,
            propertyChanged: (b, o, n) => BindableLayout.SetItemsSource(b, (IEnumerable)n));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            nameof(ItemTemplate), typeof(DataTemplate), typeof(DynamicWrapLayout), null,
            propertyChanged: (b, o, n) => BindableLayout.SetItemTemplate(b, (DataTemplate)n));

        public DynamicWrapLayout()
        {
            Direction = FlexDirection.Row;
            Wrap = FlexWrap.Wrap;
            AlignItems = FlexAlignItems.Start;
            AlignContent = FlexAlignContent.Start;
            JustifyContent = FlexJustify.Start;
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }
    }
}
