/*
 * Keeps a single-line label's text filling its allocated box. Each time the view is sized, and
 * whenever auto-sizing is switched on, it measures the text inside the box minus margins. It then
 * sets the view's Scale to the smaller of the width and height ratios, so the text grows or
 * shrinks evenly until one side fits.
 */
using System;
using Xamarin.Forms;

namespace Pexeso
{
    public class FillLabel : Label
    {
        public FillLabel()
        {
            // NoWrap is set here because FillText only rescales in this mode.
            LineBreakMode = LineBreakMode.NoWrap;
        }

        private bool autoSizeFont = true;
        public bool AutoSizeFont
        {
            get { return autoSizeFont; }
            set { 
                // Switching this on rescales at once from the current Width and Height. Switching
                // it off keeps the last Scale.
                autoSizeFont = value;
                if (autoSizeFont)
                    FillText();
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (AutoSizeFont)
                FillText(width, height);
        }

        public void FillText()
        {
            FillText(Width, Height);
        }

        public void FillText(double width, double height)
        {
            double availableWidth = width - Margin.HorizontalThickness;
            double availableHeight = height - Margin.VerticalThickness;

            // Before the first layout Width and Height are not positive, so nothing is measured
            // then.
            if (availableWidth <= 0 || availableHeight <= 0)
                return;

            SizeRequest getSize = Measure(availableWidth, availableHeight);

            if (LineBreakMode == LineBreakMode.NoWrap)
            {
                if (getSize.Request.Width <= 0 || getSize.Request.Height <= 0)
                    return;

                // Example: a 200x50 box and text measuring 100x40 give min(2, 1.25) = 1.25, so the
                // height limits the scale.
                var scale = Math.Min(availableWidth / getSize.Request.Width, availableHeight / getSize.Request.Height);
                if (scale <= 0)
                    return;

                Scale = scale;
            }
        }
    }
}
