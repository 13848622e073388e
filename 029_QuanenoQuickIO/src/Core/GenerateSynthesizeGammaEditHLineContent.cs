/*
 * Draws evenly spaced vertical gray grid lines for a linear axis onto a new canvas whenever
 * Convert gets a valid Size. One line is drawn for each value from Minimum to Maximum in
 * Incremental steps, at a position proportional to its distance from Minimum. A LayoutUpdated hook
 * calls CanvasToImage and detaches itself once that succeeds.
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
    internal class GenerateSynthesizeGammaEditHLineContent : AbstractCanvasContent
    {
        #region Properties

        /// <summary>
        /// Supplies Minimum, Maximum, Incremental, Range and the left and right offsets.
        /// </summary>
        protected Linear_RulerProperties RulerProperties { get; }
        /// <summary>
        /// Overwritten on every call before validation.
        /// </summary>
        protected Size Size { get; private set; }

        #endregion

        public GenerateSynthesizeGammaEditHLineContent(Linear_RulerProperties rulerProperties)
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
                // Example: Width 520, TotalOffset 20 and Range 250 give 2 px per unit, so value
                // 100 above Minimum 0 sits at StartOffset + 200.
                var per = (Size.Width - RulerProperties.TotalOffset) / RulerProperties.Range;

                // Incremental must be positive for this loop to end; Maximum is drawn only when
                // the steps land on it exactly.
                for (int value = RulerProperties.Minimum;
                     value <= RulerProperties.Maximum;
                     value += RulerProperties.Incremental)
                {
                    var p = per * (value - RulerProperties.Minimum) + RulerProperties.StartOffset;

                    // Inclusive range check with 4-place tolerance keeps lines on the very first
                    // and last positions.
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

                // After CanvasToImage reports success, all LayoutUpdated handlers are removed, so
                // the work runs no more than once per successful pass.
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
