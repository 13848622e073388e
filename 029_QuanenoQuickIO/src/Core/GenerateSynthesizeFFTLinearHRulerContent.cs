/*
 * Builds a linear frequency ruler for an FFT view: a fresh canvas of white ticks and labels each
 * time Convert gets a new size. The first bound value must be a Size, and any unusable input
 * returns the transparent DefaultValue canvas instead. Each scale value from RulerProperties maps
 * linearly between StartOffset and Width minus EndOffset and gets a long tick and a centred label,
 * unless that label would overlap the previous one. Where the gap back to the previous value is at
 * least 10 px, five short sub-ticks are drawn. Unlike the grid-line converters beside it, the
 * canvas is returned without a LayoutUpdated hook.
 */
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Quaneno.Quick_IO.Core
{
    internal class GenerateSynthesizeFFTLinearHRulerContent : AbstractCanvasContent
    {
        #region Properties

        /// <summary>
        /// Supplies the offsets, Minimum, Range, tick lengths and the scale values. It is read on
        /// every Convert call and never replaced.
        /// </summary>
        protected NonLinear_RulerProperties RulerProperties { get; }
        /// <summary>
        /// Overwritten on every call before the size checks run, so it can hold a size that was
        /// then rejected.
        /// </summary>
        protected Size Size { get; private set; }

        #endregion

        public GenerateSynthesizeFFTLinearHRulerContent(NonLinear_RulerProperties rulerProperties)
            : base(2, new QuanenoCanvas())
        {
            RulerProperties = rulerProperties;
            // DefaultValue is the canvas given to the base constructor; making it transparent
            // means a rejected call draws nothing.
            DefaultValue.SetValue(System.Windows.Controls.Panel.BackgroundProperty, Brushes.Transparent);
        }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The type test is exact, so a derived or boxed-differently value is rejected
                // rather than cast.
                if (!VerifyValues(values) || values[0].GetType() != typeof(Size))
                {
                    return DefaultValue;
                }

                Size = (Size)values[0];
                // Rounding to 4 places treats a near-zero height as zero. The width must exceed
                // TotalOffset, otherwise per below would be zero or negative.
                if (Size.IsEmpty || Math.Round(Size.Height, 4, MidpointRounding.AwayFromZero) <= 0 ||
                    Math.Round(RulerProperties.TotalOffset - Size.Width, 4, MidpointRounding.AwayFromZero) >= 0)
                {
                    return DefaultValue;
                }

                var canvas = new QuanenoCanvas();
                canvas.SetValue(System.Windows.Controls.Panel.BackgroundProperty, Brushes.Transparent);
                // Aliased edges keep the 1 px ticks on whole pixels instead of blurring across
                // two.
                canvas.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);

                var endPos = Size.Width - RulerProperties.EndOffset;
                // Pixels per unit, for example Width 600, TotalOffset 40 and Range 20000 give
                // 0.028. Value 10000 with Minimum 0 and StartOffset 20 then lands at p = 300.
                var per = (Size.Width - RulerProperties.TotalOffset) / RulerProperties.Range;

                // Right edge of the last placed label plus a 2 px gap. MinValue lets the first
                // label always be placed.
                var lastPos = Double.MinValue;
                int Lastvalue = int.MinValue;
                foreach (int value in RulerProperties.ValueScales.Value)
                {
                    var p = per * (value - RulerProperties.Minimum) + RulerProperties.StartOffset;

                    // Inclusive range check with 4-place tolerance, so a tick exactly on
                    // StartOffset or endPos is still drawn.
                    if (Math.Round(p - RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0 &&
                        Math.Round(endPos - p, 4, MidpointRounding.AwayFromZero) >= 0)
                    {
                        var line = new Line();
                        line.SetValue(Shape.StrokeProperty, Brushes.White);
                        line.SetValue(Shape.StrokeThicknessProperty, 1.0);
                        line.SetValue(Line.Y1Property, 0.0);
                        line.SetValue(Line.Y2Property, RulerProperties.ScaleLength);
                        line.SetValue(Line.X1Property, p);
                        line.SetValue(Line.X2Property, p);
                        line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                        canvas.Children.Add(line);

                        // The Minimum position shows the unit "(Hz)" instead of its number.
                        var textBlock = new TextBlock
                        {
                            Text = (value != RulerProperties.Minimum) ? (value.ToString(CultureInfo.InvariantCulture) ?? "") : "(Hz)",
                            Foreground = new SolidColorBrush(Colors.White)
                        };
                        // The label is measured with Settings.FontTypeface at size 12 only to get
                        // its width for centring.
                        var formatText = new FormattedText(
                            textBlock.Text,
                            CultureInfo.CurrentUICulture,
                            FlowDirection.LeftToRight,
                            Settings.FontTypeface,
                            12.0,
                            Brushes.White,
                            VisualTreeHelper.GetDpi(textBlock).PixelsPerDip);
                        var left = p - formatText.Width / 2.0;
                        textBlock.SetValue(Canvas.LeftProperty, left);
                        textBlock.SetValue(Canvas.TopProperty, RulerProperties.ScaleLength + 1.0);

                        // Skips a label whose left edge falls inside the previous label. lastPos
                        // advances only when a label is actually added.
                        if (!(left < lastPos))
                        {
                            canvas.Children.Add(textBlock);
                            lastPos = left + formatText.Width + 2.0;
                        }
                    }

                    if (value != RulerProperties.Minimum)
                    {
                        // Pixel distance between this value and Lastvalue; for example 100 to 200
                        // at per 0.1 gives 10 px, just enough for sub-ticks.
                        var variationValue = (per * (value - RulerProperties.Minimum) - per * (Lastvalue - RulerProperties.Minimum));

                        if (variationValue < 10.0)
                        {
                            // This continue also bypasses the Lastvalue update below. The next
                            // interval is therefore measured from the same earlier value and
                            // widens until it reaches 10 px.
                            continue;
                        }

                        const int subScaleLineDiv = 5;
                        // Integer division: 100 to 200 gives a step of 20 and sub-ticks at 120,
                        // 140, 160, 180 and 200. The last one coincides with the long tick.
                        var subScaleLineIncValue = (value - Lastvalue) / subScaleLineDiv;
                        var subScaleLineStepValue = Lastvalue + subScaleLineIncValue;
                        for (int dc = 0; dc < subScaleLineDiv; dc++)
                        {
                            p = RulerProperties.StartOffset + per * (subScaleLineStepValue + dc * subScaleLineIncValue - RulerProperties.Minimum);

                            if (Math.Round(p - RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0 &&
                                Math.Round(endPos - p, 4, MidpointRounding.AwayFromZero) >= 0)
                            {
                                var line = new Line();
                                line.SetValue(Shape.StrokeProperty, Brushes.White);
                                line.SetValue(Shape.StrokeThicknessProperty, 1.0);
                                line.SetValue(Line.Y1Property, 0.0);
                                line.SetValue(Line.Y2Property, RulerProperties.SubScaleLength);
                                line.SetValue(Line.X1Property, p);
                                line.SetValue(Line.X2Property, p);
                                line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                                canvas.Children.Add(line);
                            }
                        }
                    }

                    // Only reached when sub-ticks were considered or the value is Minimum.
                    Lastvalue = value;
                }

                return canvas;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
