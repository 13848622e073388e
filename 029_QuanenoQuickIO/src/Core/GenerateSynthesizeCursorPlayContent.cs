/*
 * Positions a red vertical play cursor in the horizontal ruler's window from a play time and a
 * sample rate. The canvas and polyline are created on the first successful Convert and reused, so
 * each later call only moves and recolours the same line. values[4] is not type-checked. Bad input
 * or an exception gives DefaultValue.
 */
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Gui;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
namespace Quaneno.Quick_IO.Core
{
    internal class GenerateSynthesizeCursorPlayContent : AbstractCanvasContent
    {
        protected Linear_RulerProperties RulerProperties { get; }
        protected Size Size { get; private set; }
        protected short[] SampleDatas { get; private set; }
        protected long PlayTime { get; private set; }
        protected int SampleRate { get; private set; }
        protected QuanenoCanvas TempCanvas { get; private set; }
        protected Polyline TempPolyline { get; private set; }
        public GenerateSynthesizeCursorPlayContent(Linear_RulerProperties rulerProperties) : base(5, new QuanenoCanvas())
        {
            RulerProperties = rulerProperties;
            DefaultValue.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[0].GetType() != typeof(long)
                                          || values[1].GetType() != typeof(int)
                                          || values[2].GetType() != typeof(Size)
                                          || values[3].GetType() != typeof(short[]))
                    return DefaultValue;
                PlayTime = (long)values[0];
                SampleRate = (int)values[1];
                Size = (Size)values[2];
                SampleDatas = (short[])values[3];
                if (Size == Size.Empty)
                    return DefaultValue;
                int min = RulerProperties.Minimum;
                // PlayTime is divided by 1000 before being multiplied by SampleRate, so it is
                // treated as thousandths of a second, and the result is a sample index relative to
                // the window start. Example: 1500 at 48000 gives sample 72000, or 2000 with
                // Minimum 70000.
                double tempStartIdx = (((double)PlayTime / 1000) * (double)SampleRate) - min;
                int maxLength = RulerProperties.Range + min - min;
                // This value is not clamped; with Range 8000 and width 400, the example maps to
                // 2000 / 8000 * 400 - 1 = 99.
                double positionX = ((tempStartIdx / (double)maxLength) * Size.Width) - 1;
                bool first = TempCanvas == null;
                if (first) 
                {
                    TempCanvas = new QuanenoCanvas();
                    TempCanvas.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
                    TempPolyline = new Polyline();
                    TempPolyline.SetValue(Shape.StrokeThicknessProperty, 1d);
                    TempPolyline.SetValue(Canvas.TopProperty, 0d);
                    TempPolyline.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                }
                UpdatePolyline(TempPolyline, positionX, tempStartIdx, Size, SampleDatas.Length);
                if (first)
                    TempCanvas.Children.Add(TempPolyline);
                return TempCanvas;
            }
            catch
            {
                return DefaultValue;
            }
        }
        private static void UpdatePolyline(DependencyObject polyline, double positionX, double index, Size size,int sampleDatasLength)
        {
            // Out-of-range positions are hidden rather than clamped: the line goes transparent
            // when positionX leaves 1 to Width - 1, when the index is negative or when there are
            // no samples.
            polyline.SetValue(Shape.StrokeProperty, positionX > size.Width || index < 0 || sampleDatasLength == 0 || positionX < 1 || positionX > size.Width - 1 ?
                                                                                                                        Brushes.Transparent : Brushes.Red);

            polyline.SetValue(Polyline.PointsProperty, new PointCollection { new Point(0, 0), new Point(0, size.Height) });
            // Canvas.Left is still set for hidden lines, so a transparent line can sit outside the
            // canvas bounds.
            polyline.SetValue(Canvas.LeftProperty, positionX);
        }
    }
}
