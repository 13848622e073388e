/*
 * Draws the vertical grid lines for a logarithmic FFT frequency axis onto a new canvas each time
 * Convert gets a valid Size. Each scale value is placed by log10(value / 10) relative to
 * log10(Maximum / 10), so 10 lands on StartOffset and Maximum lands at StartOffset plus the usable
 * width. Decade values and Maximum use a gray line and the others a dark gray line. Between
 * consecutive scale values, extra dark lines are filled in at a step that depends on the lower
 * value. A LayoutUpdated hook calls CanvasToImage and detaches itself once that reports success.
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
    internal class GenerateSynthesizeFFTLogrHLineContent : AbstractCanvasContent
    {
        #region Properties

        /// <summary>
        /// Supplies the offsets, Maximum, Minimum and the scale values used for the log mapping.
        /// </summary>
        protected NonLinear_RulerProperties RulerProperties { get; }
        /// <summary>
        /// Overwritten on every call before validation, so it can hold a rejected size.
        /// </summary>
        protected Size Size { get; private set; }

        #endregion

        public GenerateSynthesizeFFTLogrHLineContent(NonLinear_RulerProperties rulerProperties)
            : base(2, new QuanenoCanvas())
        {
            RulerProperties = rulerProperties;
            DefaultValue.SetValue(System.Windows.Controls.Panel.BackgroundProperty, Brushes.Transparent);
        }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[0].GetType() != typeof(Size))
                {
                    return DefaultValue;
                }
                Size = (Size)values[0];
                // Rounding to 4 places treats a near-zero height as zero. The width must exceed
                // TotalOffset so the usable width is positive.
                if (Size.IsEmpty || Math.Round(Size.Height, 4, MidpointRounding.AwayFromZero) <= 0 ||
                    Math.Round(RulerProperties.TotalOffset - Size.Width, 4, MidpointRounding.AwayFromZero) >= 0)
                {
                    return DefaultValue;
                }
                var canvas = new QuanenoCanvas();

                var endPos = Size.Width - RulerProperties.EndOffset;
                // Unlike the linear rulers, this is the whole usable width in pixels, not pixels
                // per unit, because the log ratio below is already a 0 to 1 fraction.
                var per = Size.Width - RulerProperties.TotalOffset;

                int Lastvalue = int.MinValue;
                foreach (int value in RulerProperties.ValueScales.Value)
                {
                    // Example: Maximum 20000 and value 1000 give log10(100) / log10(2000) = 2 /
                    // 3.301, about 0.606 of the width. Values below 10 give a negative log, fall
                    // left of StartOffset and fail the range check.
                    var p = Math.Log10(value / 10.0) / Math.Log10(RulerProperties.Maximum / 10.0) * per + RulerProperties.StartOffset;

                    if (Math.Round(p - RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0 &&
                        Math.Round(endPos - p, 4, MidpointRounding.AwayFromZero) >= 0)
                    {
                        var line = new Line();
                        // Values 0, 10, 100, 1000, 10000 and Maximum get the lighter gray stroke;
                        // every other scale value gets the dark stroke.
                        line.SetValue(Shape.StrokeProperty,
                            value is 0 or 10 or 100 or 1000 or 10000 || value == RulerProperties.Maximum ?
                            Brushes.Gray : new SolidColorBrush(GuiFactory.StringToColor("#FF353535")));
                        line.SetValue(Shape.StrokeThicknessProperty, 1.0);
                        line.SetValue(Line.Y1Property, 0.0);
                        // Grid lines span the full height rather than a tick length.
                        line.SetValue(Line.Y2Property, Size.Height);
                        line.SetValue(Line.X1Property, p);
                        line.SetValue(Line.X2Property, p);
                        line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                        canvas.Children.Add(line);
                    }

                    if (value != RulerProperties.Minimum)
                    {
                        // The fill step grows with the lower value: 10 from 20, 100 from 100, 1000
                        // from 1000 and 2000 from 4000.
                        int subScaleLineDivNum = int.MaxValue;
                        if (Lastvalue >= 4000)
                        {
                            subScaleLineDivNum = 2000;
                        }
                        else if (Lastvalue >= 1000)
                        {
                            subScaleLineDivNum = 1000;
                        }
                        else if (Lastvalue >= 100)
                        {
                            subScaleLineDivNum = 100;
                        }
                        else if (Lastvalue >= 20)
                        {
                            subScaleLineDivNum = 10;
                        }

                        // For example, Lastvalue 100 and value 1000 give extra lines at 200, 300
                        // and on through 900. The loop stops before reaching value itself.
                        double subScaleLineStepValue = Lastvalue + subScaleLineDivNum;
                        while (subScaleLineStepValue < value)
                        {
                            p = Math.Log10(subScaleLineStepValue / 10.0) / Math.Log10(RulerProperties.Maximum / 10.0) * per + RulerProperties.StartOffset;

                            if (Math.Round(p - RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0 &&
                                Math.Round(endPos - p, 4, MidpointRounding.AwayFromZero) >= 0)
                            {
                                var line = new Line();
                                line.SetValue(Shape.StrokeProperty, new SolidColorBrush(GuiFactory.StringToColor("#FF353535")));
                                line.SetValue(Shape.StrokeThicknessProperty, 1.0);
                                line.SetValue(Line.Y1Property, 0.0);
                                line.SetValue(Line.Y2Property, Size.Height);
                                line.SetValue(Line.X1Property, p);
                                line.SetValue(Line.X2Property, p);
                                line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                                canvas.Children.Add(line);
                            }

                            subScaleLineStepValue += subScaleLineDivNum;
                        }
                    }

                    // Remembered as the lower bound for the next interval's fill lines.
                    Lastvalue = value;
                }

                // Once CanvasToImage returns true, every LayoutUpdated handler is removed, so the
                // work is not repeated on later layout passes.
                canvas.LayoutUpdated += (sender, args) =>
                {
                    if (CanvasToImage(canvas))
                    {
                        canvas.RemoveAllLayoutUpdatedEvents();
                    }
                };

                return canvas;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
