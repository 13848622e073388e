/*
 * Draws full-width horizontal grid lines at each Incremental step of a linear ruler for the bound
 * Size. Values count down from the smallest multiple of Incremental at or above DisplayValue, and
 * each value is placed at a fixed pixels-per-unit scale measured down from StartOffset. After each
 * layout pass the canvas goes to CanvasToImage, and once that returns true
 * RemoveAllLayoutUpdatedEvents is called. Bad input, a height too small for the offsets, or an
 * exception returns the transparent default canvas.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using QuanenoCanvas = Quaneno.Quick_IO.Gui.QuanenoCanvas;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// GenerateSynthesizeFrequencyAnalysisVLineContent
    /// </summary>
    internal class GenerateSynthesizeFrequencyAnalysisVLineContent : AbstractCanvasContent
    {
        // サイズ
        protected Size Size { get; private set; }
        // ルーラ情報
        protected Linear_RulerProperties RulerProperties { get; }
        // 基本Brush
        protected SolidColorBrush Brush { get; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="rulerProperties"></param>
        /// <param name="brush"></param>
        public GenerateSynthesizeFrequencyAnalysisVLineContent(Linear_RulerProperties rulerProperties, SolidColorBrush brush) : base(2, new QuanenoCanvas())
        {
            Brush = brush;
            RulerProperties = rulerProperties;
            (DefaultValue as DependencyObject)?.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
        }

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[0].GetType() != typeof(Size)) return DefaultValue;

                Size = (Size)values[0];

                // The height must exceed TotalOffset, or the pixels-per-unit scale below would be
                // zero or negative.
                if (Size.IsEmpty || Math.Round(Size.Width, 4) <= 0d || Math.Round(RulerProperties.TotalOffset - Size.Height, 4) >= 0d) return DefaultValue;

                QuanenoCanvas result = new QuanenoCanvas();

                // Pixels per unit. Example: height 220, TotalOffset 20 and Range 100 give 2 px per
                // unit.
                double val = (Size.Height - RulerProperties.TotalOffset) / RulerProperties.Range,
                    lastPoint = Size.Height - RulerProperties.EndOffset;

                // Rounds DisplayValue up to a multiple of Incremental. Example: 45 with step 10
                // gives 4 + 1 = 5, so the loop starts at 50.
                int displayPoint = (int)(RulerProperties.DisplayValue / RulerProperties.Incremental) + (RulerProperties.DisplayValue % RulerProperties.Incremental == 0 ? 0 : 1),
                    displayValue = displayPoint * RulerProperties.Incremental;

                // The loop runs Range plus two steps below the start so the whole band is covered
                // whatever DisplayValue is. Out-of-band values are filtered below. Example: start
                // 50, Range 100, step 10 gives 50 down to -70.
                for (int value = displayValue; value >= displayValue - (RulerProperties.Range + RulerProperties.Incremental * 2); value -= RulerProperties.Incremental)
                {
                    // Example: DisplayValue 45, value 50 and 2 px per unit give StartOffset - 10,
                    // which is above the band and skipped.
                    var scaleV = (RulerProperties.DisplayValue - value) * val + RulerProperties.StartOffset;

                    if (Math.Round(scaleV - RulerProperties.StartOffset, 4) >= 0d && Math.Round(lastPoint - scaleV, 4) >= 0d)
                    {
                        Line line = new Line();
                        line.SetValue(Shape.StrokeProperty, Brush);
                        line.SetValue(Shape.StrokeThicknessProperty, 1d);
                        line.SetValue(Line.Y1Property, scaleV);
                        line.SetValue(Line.Y2Property, scaleV);
                        line.SetValue(Line.X1Property, 0d);
                        line.SetValue(Line.X2Property, Size.Width);
                        line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                        result.Children.Add(line);
                    }
                }

                // LayoutUpdated can fire many times, so the handler retries CanvasToImage on each
                // pass and only calls RemoveAllLayoutUpdatedEvents once that succeeds.
                result.LayoutUpdated += (object sender, EventArgs args) =>
                {
                    if (CanvasToImage(result))
                    {
                        result.RemoveAllLayoutUpdatedEvents();
                    }
                };

                return result;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
