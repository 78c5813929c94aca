/*
 * Shows its content on a background that switches between OnColor and OffColor according to IsOn.
 * All three bindable properties share one change callback that recomputes the background, so a
 * change to the state or to either colour redraws at once. IsOn binds two-way by default, so a
 * bound source follows the toggle.
 */
using Xamarin.Forms;

namespace Pexeso
{
    public class FrameOnOff : ContentView
    {
        public FrameOnOff()
        {
            Padding = 0;
        }

        public static readonly BindableProperty IsOnProperty =
              BindableProperty.Create(
                  propertyName: "IsOn",
                  returnType: typeof(bool),
                  declaringType: typeof(FrameOnOff),
                  defaultValue: default(bool),
                  defaultBindingMode: BindingMode.TwoWay,
                  propertyChanged: OnSomethingChanged);

        public bool IsOn
        {
            get { return (bool)GetValue(IsOnProperty); }
            set { SetValue(IsOnProperty, value); }
        }

        public static readonly BindableProperty OnColorProperty =
              BindableProperty.Create(
                  propertyName: "OnColor",
                  returnType: typeof(Color),
                  declaringType: typeof(FrameOnOff),
                  defaultValue: Settings.ColorHigh,
                  defaultBindingMode: BindingMode.TwoWay,
                  propertyChanged: OnSomethingChanged);

        /// <summary>
        /// The callback is static, so it casts the bindable back to the view before redrawing.
        /// </summary>
        static private void OnSomethingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((FrameOnOff)bindable).RedrawBackground();
        }

        void RedrawBackground()
        {
            // This runs only from the change callback, so the background is updated only when one
            // of the three properties changes.
            BackgroundColor = IsOn ? OnColor : OffColor;
        }

        public Color OnColor
        {
            get { return (Color)GetValue(OnColorProperty); }
            set { SetValue(OnColorProperty, value); }
        }

        /// <summary>
        /// OffColor defaults to Transparent, so the off state shows whatever lies beneath.
        /// </summary>
        public static readonly BindableProperty OffColorProperty =
              BindableProperty.Create(
                  propertyName: "OffColor",
                  returnType: typeof(Color),
                  declaringType: typeof(FrameOnOff),
                  defaultValue: Color.Transparent,
                  defaultBindingMode: BindingMode.TwoWay,
                  propertyChanged: OnSomethingChanged);

        public Color OffColor
        {
            get { return (Color)GetValue(OffColorProperty); }
            set { SetValue(OffColorProperty, value); }
        }
    }
}
