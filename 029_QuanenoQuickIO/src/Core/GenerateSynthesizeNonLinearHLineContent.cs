/*
 * Draws vertical gray grid lines on a linear axis onto a new canvas whenever Convert gets a valid
 * Size. Values step from Minimum by Incremental. When a step reaches or passes Maximum, the value
 * is clamped so the last line sits exactly on Maximum. A regular line closer than 20 px to that
 * final line is dropped to avoid crowding. A LayoutUpdated hook calls CanvasToImage and detaches
 * itself once that succeeds.
 */
using Quaneno.Quick_IO.Gui;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Quaneno.Quick_IO.Core
{
    internal class GenerateSynthesizeNonLinearHLineContent : AbstractCanvasContent
    {
        #region Properties

        /// <summary>
        /// Supplies Minimum, Maximum, Incremental, Range and offsets.
        /// </summary>
        protected Linear_RulerProperties RulerProperties { get; }

        /// <summary>
        /// Overwritten on every call before validation.
        /// </summary>
        protected Size Size { get; private set; }

        #endregion

        public GenerateSynthesizeNonLinearHLineContent(Linear_RulerProperties rulerProperties)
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
                // TotalOffset so per below is positive.
                if (Size.IsEmpty || Math.Round(Size.Height, 4, MidpointRounding.AwayFromZero) <= 0 ||
                    Math.Round(RulerProperties.TotalOffset - Size.Width, 4, MidpointRounding.AwayFromZero) >= 0)
                {
                    return DefaultValue;
                }

                var canvas = new QuanenoCanvas();

                var endPos = Size.Width - RulerProperties.EndOffset;
                var per = (Size.Width - RulerProperties.TotalOffset) / RulerProperties.Range;

                // Stays true until the Maximum line has been handled. It allows one extra pass
                // after a step overshoots Maximum.
                bool bTrue = true;
                for (int value = RulerProperties.Minimum;
                     value <= RulerProperties.Maximum || (value > RulerProperties.Maximum && bTrue);
                     value += RulerProperties.Incremental)
                {
                    // Clamps the loop variable itself. After this pass, value plus Incremental
                    // exceeds Maximum while the flag is false, so the loop ends.
                    if (value >= RulerProperties.Maximum)
                    {
                        bTrue = false;
                        value = RulerProperties.Maximum;
                    }

                    // Positions are rounded to 5 places so the 20 px comparison below is not
                    // thrown off by tiny floating differences.
                    var p = Math.Round(per * (value - RulerProperties.Minimum) + RulerProperties.StartOffset, 5, MidpointRounding.AwayFromZero);

                    // Example: Minimum 0, Maximum 100, Incremental 30 and per 1. The line at 90
                    // would sit 10 px from the line at 100, so it is skipped. At per 5 the gap is
                    // 50 px and the line is kept.
                    if (bTrue && value + RulerProperties.Incremental > RulerProperties.Maximum &&
                        Math.Abs(Math.Round(per * (RulerProperties.Maximum - RulerProperties.Minimum) + RulerProperties.StartOffset, 5, MidpointRounding.AwayFromZero) - p) < 20)
                    {
                        continue;
                    }

                    // Inclusive range check with 4-place tolerance keeps lines on the first and
                    // last positions.
                    if (Math.Round(p - RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0 &&
                        Math.Round(endPos - p, 4, MidpointRounding.AwayFromZero) >= 0)
                    {
                        var line = new Line();
                        line.SetValue(Shape.StrokeProperty, Brushes.Gray);
                        line.SetValue(Shape.StrokeThicknessProperty, 1.0);
                        line.SetValue(Line.Y1Property, 0.0);
                        line.SetValue(Line.Y2Property, Size.Height);
                        line.SetValue(Line.X1Property, p);
                        line.SetValue(Line.X2Property, p);
                        line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);

                        canvas.Children.Add(line);
                    }
                }

                // After CanvasToImage reports success, all LayoutUpdated handlers are removed so
                // it is not called again on later layouts.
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
