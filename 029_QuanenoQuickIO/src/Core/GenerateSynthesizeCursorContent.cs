/*
 * Supplies a canvas holding a single red vertical cursor line at a given x position. The first
 * successful Convert creates the canvas and its polyline and keeps them. Later calls only move and
 * recolour that same line and return the same canvas instance. Bad input or an exception gives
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
    internal class GenerateSynthesizeCursorContent : AbstractCanvasContent
    {
        protected Size Size { get; private set; }
        protected short[] SampleDatas { get; private set; }
        protected double X { get; private set; }
        protected QuanenoCanvas TempCanvas { get; private set; }
        protected Polyline TempPolyline { get; private set; }
        public GenerateSynthesizeCursorContent() : base(3, new QuanenoCanvas())
        {
            // The transparent background keeps the fallback canvas from painting anything.
            DefaultValue.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
        }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[0].GetType() != typeof(Size)
                                          || values[1].GetType() != typeof(short[])
                                          || values[2].GetType() != typeof(double))
                    return DefaultValue;
                Size = (Size)values[0];
                SampleDatas = (short[])values[1];
                X = (double)values[2];
                if (Size.IsEmpty)
                    return DefaultValue;
                // first is true only until TempCanvas exists; the polyline is configured before it
                // is added, and it is added exactly once.
                bool first = TempCanvas == null;
                if (first) 
                {
                    TempCanvas = new QuanenoCanvas();
                    TempPolyline = new Polyline();
                    TempPolyline.SetValue(Shape.StrokeThicknessProperty, 1d);
                    TempPolyline.SetValue(Shape.StrokeMiterLimitProperty, 1d);
                    TempPolyline.SetValue(Canvas.TopProperty, 0d);
                    TempPolyline.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                }
                UpdatePolyline(TempPolyline, X, Size, SampleDatas.Length);
                if (first)
                    TempCanvas.Children.Add(TempPolyline);
                return TempCanvas;
            }
            catch
            {
                return DefaultValue;
            }
        }
        private static void UpdatePolyline(DependencyObject polyline, double x, Size size, int sampleDatasLength)
        {
            // When x passes the width or there are no samples, the line is made transparent rather
            // than removed; a negative x is still drawn red.
            polyline.SetValue(Shape.StrokeProperty, x > size.Width || sampleDatasLength == 0 ? Brushes.Transparent : Brushes.Red);
            polyline.SetValue(Canvas.LeftProperty, x);
            // Points are relative to Canvas.Left, so the line runs from 0 to the full height at x.
            polyline.SetValue(Polyline.PointsProperty, new PointCollection { new Point(0, 0), new Point(0, size.Height) });
        }
    }
}
