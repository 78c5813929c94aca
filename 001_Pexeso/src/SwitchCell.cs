/*
 * Pairs a caption and a switch in a table cell, exposing a bindable IsToggled and an Enabled flag.
 * Flipping the switch writes IsToggled through SwtSwitcher_Toggled. OnIsToggledChanged then pushes
 * the value back to the switch, which already holds it, so a bound source and the switch stay in
 * step. Enabled only flows one way, from the binding into the switch.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Pexeso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SwitchCell : ViewCell
    {
        /// <summary>
        /// TwoWay by default so a bound source learns of the user's toggle.
        /// </summary>
        public static readonly BindableProperty IsToggledProperty =
               BindableProperty.Create(propertyName: "IsToggled", returnType: typeof(bool), declaringType: typeof(SwitchCell), defaultValue:false,
                    defaultBindingMode: BindingMode.TwoWay,
                    propertyChanged: OnIsToggledChanged);

        public string Caption
        {
            get => lblCaption.Text;
            set => lblCaption.Text = value;
        }

        public bool IsToggled
        {
            get => (bool)GetValue(IsToggledProperty);
            set
            {
                // Skipping equal values avoids a redundant SetValue when the switch echoes the
                // bound state back.
                if (IsToggled != value)
                    SetValue(IsToggledProperty, value);
            }
        }

        private static void OnIsToggledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as SwitchCell).swtSwitcher.IsToggled = (bool)newValue;
        }

        public bool Enabled
        {
            get => (bool)GetValue(EnabledProperty);
            set => SetValue(EnabledProperty, value);
        }

        public static readonly BindableProperty EnabledProperty =
               BindableProperty.Create(propertyName: "Enabled", returnType: typeof(bool), declaringType: typeof(SwitchCell), defaultValue: true,
                    defaultBindingMode: BindingMode.OneWay,
                    propertyChanged: OnEnabledChanged);

        private static void OnEnabledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as SwitchCell).swtSwitcher.IsEnabled = (bool)newValue;
        }

        public SwitchCell()
        {
            InitializeComponent();
        }

        private void SwtSwitcher_Toggled(object sender, ToggledEventArgs e)
        {
            // Forwards the user's toggle into the bindable property so bindings see it.
            IsToggled = e.Value;
        }
    }
}
