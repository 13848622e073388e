/*
 * Draws a dashed yellow vertical marker at the start of the current selection, mapping its sample
 * address into the horizontal ruler's window. Every Convert builds a new canvas and polyline, and
 * nothing is cached between calls. values[0] is only type-checked, while the sample array's length
 * decides whether the marker is visible. Bad input or an exception gives DefaultValue.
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
    internal class GenerateSynthesizeCursorFocusContent : AbstractCanvasContent
    {
        protected Linear_RulerProperties RulerProperties { get; }
        protected Size Size { get; private set; }
        protected short[] SampleDatas { get; private set; }
        protected Selected Selected { get; private set; }
        public GenerateSynthesizeCursorFocusContent(Linear_RulerProperties rulerProperties) : base(5, new QuanenoCanvas())
        {
            RulerProperties = rulerProperties;
            DefaultValue.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[0].GetType() != typeof(int)
                                          || values[1].GetType() != typeof(Selected)
                                          || values[2].GetType() != typeof(Size)
                                          || values[3].GetType() != typeof(short[]))
                    return DefaultValue;
                Selected = (Selected)values[1];
                Size = (Size)values[2];
                SampleDatas = (short[])values[3];
                if (Size == Size.Empty)
                    return DefaultValue;
                QuanenoCanvas temCanvas = new QuanenoCanvas();
                temCanvas.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
                int min = RulerProperties.Minimum;
                int tempStartIdx = Selected.StartAddress - min;
                // min is added and then subtracted again, so maxLength is just
                // RulerProperties.Range.
                int maxLength = RulerProperties.Range + min - min;
                // Example: StartAddress 1500, Minimum 1000, Range 2000 and width 400 give 500 /
                // 2000 * 400 - 1 = 99.
                double positionX = (((double)tempStartIdx / (double)maxLength) * Size.Width) - 1;
                // The position is clamped into 1 to Width - 1. A start beyond the window's end is
                // drawn at the right edge, while one before the window is placed at 1 but hidden
                // below because tempStartIdx is negative.
                if (positionX < 1)
                    positionX = 1;
                if (positionX > Size.Width - 1)
                    positionX = Size.Width - 1;
                Polyline polyline = new Polyline();
                // The stroke is transparent when the start precedes the window or there are no
                // samples.
                polyline.SetValue(Shape.StrokeProperty, positionX > Size.Width || tempStartIdx < 0 || SampleDatas.Length == 0?
                                                                                                        Brushes.Transparent : Brushes.Yellow);
                polyline.SetValue(Shape.StrokeThicknessProperty, 1d);
                polyline.SetValue(Shape.StrokeMiterLimitProperty, 1d);
                polyline.SetValue(Shape.StrokeDashArrayProperty, new DoubleCollection(new double[] { 4, 4 }));
                polyline.SetValue(Shape.StrokeDashOffsetProperty, 0d);
                polyline.SetValue(Polyline.PointsProperty, new PointCollection { new Point(0, 0), new Point(0, Size.Height) });
                polyline.SetValue(Canvas.TopProperty, 0d);
                polyline.SetValue(Canvas.LeftProperty, positionX);
                polyline.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                temCanvas.Children.Add(polyline);
                return temCanvas;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
