/*
 * Draws the navy vertical grid lines of a linear horizontal ruler, one at each Incremental step
 * strictly between Minimum and Maximum. Each Convert builds a new canvas. A layout handler passes
 * that canvas to CanvasToImage until it succeeds and then detaches its LayoutUpdated handlers. Bad
 * input or an exception gives DefaultValue, whose background is white.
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
    internal class GenerateSynthesizeHLineContent : AbstractCanvasContent
    {
        /// <summary>
        /// Virtual, so a subclass can change the line colour.
        /// </summary>
        protected virtual Brush Brush { get; } = Brushes.Navy;
        protected Linear_RulerProperties RulerProperties { get; }
        protected Size Size { get; private set; }
        public GenerateSynthesizeHLineContent(Linear_RulerProperties rulerProperties):base(2, new QuanenoCanvas())
        {
            RulerProperties = rulerProperties;
            DefaultValue.SetValue(Panel.BackgroundProperty, Brushes.White);
        }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[0].GetType() != typeof(Size))
                    return DefaultValue;
                Size = (Size)values[0];
                if (Size.IsEmpty || Math.Round(Size.Height, 4, MidpointRounding.AwayFromZero) <= 0
                    || Math.Round(RulerProperties.TotalOffset - Size.Width, 4, MidpointRounding.AwayFromZero) >= 0)
                    return DefaultValue;
                QuanenoCanvas canvas = new QuanenoCanvas();
                int min = RulerProperties.Minimum;
                // temRange is the right edge of the plot area; lines that would fall beyond it are
                // skipped.
                double temRange = Size.Width - RulerProperties.EndOffset;
                double incremental = (Size.Width - RulerProperties.TotalOffset) / RulerProperties.Range;
                // Both end values are skipped, so Minimum 0, Maximum 1000 and Incremental 250 give
                // lines only at 250, 500 and 750.
                for (int i = RulerProperties.Minimum; i <= RulerProperties.Maximum; i += RulerProperties.Incremental)
                    if (i != RulerProperties.Minimum && i != RulerProperties.Maximum)
                    {
                        // positionX is pixels per unit times the distance from Minimum, shifted
                        // right by StartOffset.
                        double positionX = incremental * (i - min) + RulerProperties.StartOffset;
                        if (Math.Round(positionX - RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0)
                            if (Math.Round(temRange - positionX, 4, MidpointRounding.AwayFromZero) >= 0)
                            {
                                Polyline line = new Polyline();
                                line.SetValue(Shape.StrokeProperty, Brush);
                                line.SetValue(Shape.StrokeThicknessProperty, 1d);
                                line.SetValue(Shape.StrokeMiterLimitProperty, 1d);
                                line.SetValue(Polyline.PointsProperty, new PointCollection { new Point(0, 0), new Point(0, Size.Height) });
                                line.SetValue(Canvas.TopProperty, 0d);
                                // Each line is a two-point polyline from 0 to the full height,
                                // placed horizontally by Canvas.Left.
                                line.SetValue(Canvas.LeftProperty, positionX);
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
