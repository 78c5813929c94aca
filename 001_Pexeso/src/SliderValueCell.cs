/*
 * Pairs a caption and a slider in a table cell, exposing a bindable Value in the range
 * Minimum..Maximum. Dragging the slider sets Value through SldSlider_ValueChanged, and
 * OnValueChanged then moves the slider and refreshes the value label. Minimum, Maximum, Precision,
 * Multiplicator and Units are plain properties, so changing them does not refresh anything until
 * Value changes again.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Pexeso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SliderValueCell : ViewCell
    {
        /// <summary>
        /// TwoWay by default, so a bound source is updated when the user drags the slider.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
               BindableProperty.Create(propertyName: "Value", returnType: typeof(double), declaringType: typeof(SliderValueCell), defaultValue:(double)0,
                    defaultBindingMode: BindingMode.TwoWay,
                    propertyChanged: OnValueChanged);

        public double Minimum { get; set; } = 0;

        public double Maximum { get; set; } = 1;

        public string Caption
        {
            get => lblCaption.Text;
            set => lblCaption.Text = value;
        }

        public int Precision { get; set; } = 1;

        public double Multiplicator { get; set; } = 1;

        public string Units { get; set; } = "s";

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set
            {
                if (Value != value)
                    SetValue(ValueProperty, value);
            }
        }

        private static void OnValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (oldValue == newValue)
                return;

            SliderValueCell ctrl = (SliderValueCell)bindable;

            // Maps Value onto the slider's own 0..sldSlider.Maximum scale as a whole step; with
            // range 0..10 and a slider Maximum of 100, a Value of 2.5 gives 25. Maximum must
            // differ from Minimum.
            double value = Math.Round((Convert.ToDouble(newValue) - ctrl.Minimum) / (ctrl.Maximum - ctrl.Minimum) * ctrl.sldSlider.Maximum);
            if (ctrl.sldSlider.Value != value)
                ctrl.sldSlider.Value = value;

            // Multiplicator only scales the shown number: Value 0.5, Multiplicator 1000 and Units
            // "ms" show "500 ms"; empty Units adds no space.
            ctrl.lblValue.Text = ((double)newValue * ctrl.Multiplicator).ToString() + (string.IsNullOrEmpty(ctrl.Units) ? "" : " " + ctrl.Units);
        }

        public bool Enabled
        {
            get => (bool)GetValue(EnabledProperty);
            set => SetValue(EnabledProperty, value);
        }

        public static readonly BindableProperty EnabledProperty =
               BindableProperty.Create(propertyName: "Enabled", returnType: typeof(bool), declaringType: typeof(SliderValueCell), defaultValue: true,
                    defaultBindingMode: BindingMode.OneWay,
                    propertyChanged: OnEnabledChanged);

        private static void OnEnabledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as SliderValueCell).sldSlider.IsEnabled = (bool)newValue;
        }

        public SliderValueCell()
        {
            InitializeComponent();
        }

        private void SldSlider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Reverses the mapping in OnValueChanged, rounded to Precision decimals: thumb at 37
            // of 100 with range 0..10 gives 3.7. The slider-equality check there stops this from
            // feeding back.
            Value = Math.Round(Convert.ToDouble(e.NewValue) / sldSlider.Maximum * (Maximum - Minimum) + (Minimum), Precision);
        }
    }
}
