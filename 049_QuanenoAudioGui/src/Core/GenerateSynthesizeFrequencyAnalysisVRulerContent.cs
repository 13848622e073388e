/*
 * Draws a vertical linear ruler for the bound Size. It puts major ticks with value labels at each
 * Incremental step and minor ticks halfway between, plus a "(Unit)" caption beside the top of the
 * band. Values and positions follow the same count-down and pixels-per-unit mapping as
 * GenerateSynthesizeFrequencyAnalysisVLineContent. Any label whose box overlaps the caption's box
 * is left out. Bad input, a height too small for the offsets, or an exception returns the
 * transparent default canvas.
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
    /// GenerateSynthesizeFrequencyAnalysisVRulerContent
    /// </summary>
    internal class GenerateSynthesizeFrequencyAnalysisVRulerContent : AbstractCanvasContent
    {
        // サイズ
        protected Size Size { get; private set; }
        // ルーラ情報
        protected Linear_RulerProperties RulerProperties { get; }
        // 単位
        protected string Unit { get; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="rulerProperties"></param>
        /// <param name="unit"></param>
        public GenerateSynthesizeFrequencyAnalysisVRulerContent(Linear_RulerProperties rulerProperties, string unit) : base(2, new QuanenoCanvas())
        {
            Unit = unit;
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

                // The height must exceed TotalOffset, or the pixels-per-unit scale would be zero
                // or negative.
                if (Size.IsEmpty || Math.Round(Size.Width, 4) <= 0d || Math.Round(RulerProperties.TotalOffset - Size.Height, 4) >= 0d) return DefaultValue;

                QuanenoCanvas content = new QuanenoCanvas();
                content.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
                content.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);

                // 変数
                FormattedText topText = new FormattedText(RulerProperties.Maximum.ToString(CultureInfo.InvariantCulture), CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                    FontTypeface, FontSize, Brushes.White, VisualTreeHelper.GetDpi(content).PixelsPerDip);

                double val = (Size.Height - RulerProperties.TotalOffset) / RulerProperties.Range,
                    lastPoint = Size.Height - RulerProperties.EndOffset;

                // Rounds DisplayValue up to a multiple of Incremental. Example: 45 with step 10
                // starts the count at 50.
                int displayPoint = (int)(RulerProperties.DisplayValue / RulerProperties.Incremental) + (RulerProperties.DisplayValue % RulerProperties.Incremental == 0 ? 0 : 1),
                    displayValue = displayPoint * RulerProperties.Incremental;

                // The caption is measured so its box can be used in the overlap test for the
                // labels.
                FormattedText unitText = new FormattedText("(" + Unit + ")", CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                    FontTypeface, FontSize, Brushes.White, VisualTreeHelper.GetDpi(content).PixelsPerDip);

                double unitOffsetH = RulerProperties.MajorScaleLength + 3;
                double unitOffsetH2 = unitOffsetH + unitText.Width;
                // The caption is centred on StartOffset using the height of Maximum's text, less 2
                // px. Labels use the same rule, so a label on the top tick lands exactly on the
                // caption.
                double unitOffsetV = RulerProperties.StartOffset - topText.Height / 2 - 2;
                double unitOffsetV2 = unitOffsetV + unitText.Height;

                TextBlock textBlock = new TextBlock
                {
                    Text = "(" + Unit + ")",
                    Foreground = new SolidColorBrush(Colors.White)
                };

                // The caption is added before any label, so it is always shown and the labels are
                // the ones that give way.
                content.Children.Add(textBlock);

                Canvas.SetLeft(textBlock, unitOffsetH);
                Canvas.SetTop(textBlock, unitOffsetV);

                for (int value = displayValue; value >= displayValue - (RulerProperties.Range + RulerProperties.Incremental * 2); value -= RulerProperties.Incremental)
                {
                    #region メモリ

                    // Example: DisplayValue 45, value 40 and 2 px per unit put this tick 10 px
                    // below StartOffset.
                    var scaleV = (RulerProperties.DisplayValue - value) * val + RulerProperties.StartOffset;

                    if (Math.Round(scaleV - RulerProperties.StartOffset, 4) >= 0d && Math.Round(lastPoint - scaleV, 4) >= 0d)
                    {
                        Line line = new Line();
                        line.SetValue(Shape.StrokeProperty, Brushes.White);
                        line.SetValue(Shape.StrokeThicknessProperty, 1d);
                        line.SetValue(Line.Y1Property, scaleV);
                        line.SetValue(Line.Y2Property, scaleV);
                        line.SetValue(Line.X1Property, 0d);
                        line.SetValue(Line.X2Property, RulerProperties.MajorScaleLength);
                        line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                        content.Children.Add(line);

                        FormattedText labelText = new FormattedText(value.ToString(CultureInfo.InvariantCulture), CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                            FontTypeface, FontSize, Brushes.White, VisualTreeHelper.GetDpi(content).PixelsPerDip);

                        double labelOffsetH = RulerProperties.MajorScaleLength + 3;
                        double labelOffsetH2 = labelOffsetH + labelText.Width;
                        // The label is centred on its tick using the height of Maximum's text
                        // rather than its own, so labels and caption line up the same way.
                        double labelOffsetV = scaleV - topText.Height / 2 - 2;
                        double labelOffsetV2 = labelOffsetV + labelText.Height;

                        // A label is drawn unless one of its horizontal edges and one of its
                        // vertical edges both fall inside the caption's box. Labels and caption
                        // share the same left offset, so in practice the vertical test decides.
                        // The label on the tick at StartOffset is therefore always dropped.
                        if (!(labelOffsetH >= unitOffsetH && labelOffsetH <= unitOffsetH2 || labelOffsetH2 >= unitOffsetH && labelOffsetH2 <= unitOffsetH2)
                            || !(labelOffsetV >= unitOffsetV && labelOffsetV <= unitOffsetV2 || labelOffsetV2 >= unitOffsetV && labelOffsetV2 <= unitOffsetV2))
                        {
                            // Reusing the variable does not take the caption off the canvas,
                            // because the caption was already added as a child.
                            textBlock = new TextBlock
                            {
                                Text = value.ToString(CultureInfo.InvariantCulture),
                                Foreground = new SolidColorBrush(Colors.White)
                            };

                            content.Children.Add(textBlock);

                            Canvas.SetLeft(textBlock, labelOffsetH);
                            Canvas.SetTop(textBlock, labelOffsetV);
                        }
                    }

                    // The minor tick sits half a step above the major value. Example: value 40
                    // with step 10 places it at 45.
                    scaleV = (RulerProperties.DisplayValue - (value + RulerProperties.Incremental / 2d)) * val + RulerProperties.StartOffset;

                    if (Math.Round(scaleV - RulerProperties.StartOffset, 4) >= 0d && Math.Round(lastPoint - scaleV, 4) >= 0d)
                    {
                        Line line = new Line();
                        line.SetValue(Shape.StrokeProperty, Brushes.White);
                        line.SetValue(Shape.StrokeThicknessProperty, 1d);
                        line.SetValue(Line.Y1Property, scaleV);
                        line.SetValue(Line.Y2Property, scaleV);
                        line.SetValue(Line.X1Property, 0d);
                        line.SetValue(Line.X2Property, RulerProperties.MinorScaleLength);
                        line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                        content.Children.Add(line);
                    }

                    #endregion
                }

                return content;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
