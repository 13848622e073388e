/*
 * Draws gray full-height vertical grid lines at each value listed in the non-linear ruler's
 * ValueScales, spacing them linearly from Minimum over Range. A new canvas is built on every
 * Convert. After layout, the canvas is passed to CanvasToImage on each layout update until that
 * returns true, and then its LayoutUpdated handlers are removed. Bad input or an exception gives
 * DefaultValue.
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
    internal class GenerateSynthesizeFFTLinearHLineContent : AbstractCanvasContent
    {
        protected NonLinear_RulerProperties RulerProperties { get; }
        protected Size Size { get; private set; }
        public GenerateSynthesizeFFTLinearHLineContent(NonLinear_RulerProperties rulerProperties) :base(2, new QuanenoCanvas())
        {
            RulerProperties = rulerProperties;
            DefaultValue.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
        }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[0].GetType() != typeof(Size))
                    return DefaultValue;
                Size = (Size)values[0];
                // Rejects an empty size, a height that rounds to zero or less, or offsets that
                // leave no width for the plot.
                if (Size.IsEmpty || Math.Round(Size.Height, 4, MidpointRounding.AwayFromZero) <= 0
                    || Math.Round(RulerProperties.TotalOffset - Size.Width, 4, MidpointRounding.AwayFromZero) >= 0)
                    return DefaultValue;
                QuanenoCanvas canvas = new QuanenoCanvas();
                double temRange = Size.Width - RulerProperties.EndOffset;
                // incremental is pixels per ruler unit; for example, width 420, TotalOffset 20 and
                // Range 100 give 4, so a value 25 above Minimum lands at 100 plus StartOffset.
                double incremental = (Size.Width - RulerProperties.TotalOffset) / RulerProperties.Range;
                foreach(int item in RulerProperties.ValueScales.Value)
                {
                    double positionX = incremental * (item - RulerProperties.Minimum) + RulerProperties.StartOffset;
                    // This lower bound rounds to a whole number, so a position less than half a
                    // pixel left of StartOffset still passes; the upper bound rounds to four
                    // decimals.
                    if (Math.Round(positionX - RulerProperties.StartOffset, MidpointRounding.AwayFromZero) >= 0)
                        if (Math.Round(temRange - positionX, 4, MidpointRounding.AwayFromZero) >= 0)
                        {
                            Line line = new Line();
                            line.SetValue(Shape.StrokeProperty, Brushes.Gray);
                            line.SetValue(Shape.StrokeThicknessProperty, 1d);
                            line.SetValue(Line.Y1Property, 0d);
                            line.SetValue(Line.Y2Property, Size.Height);
                            line.SetValue(Line.X1Property, positionX);
                            line.SetValue(Line.X2Property, positionX);
                            line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                            canvas.Children.Add(line);
                        }
                }
                canvas.LayoutUpdated += delegate (object sender, EventArgs args)
                {
                    if (CanvasToImage(canvas))
                        canvas.RemoveAllLayoutUpdatedEvents();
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
