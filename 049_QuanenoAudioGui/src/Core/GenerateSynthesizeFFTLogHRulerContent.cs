/*
 * Draws a horizontal logarithmic frequency ruler on a new canvas each time the bound Size arrives.
 * Every value in RulerProperties.ValueScales gets a major tick and a label, and minor ticks fill
 * the gap back to the previous value at a step chosen from that previous value. A frequency f is
 * placed at log10(f/10)/log10(Maximum/10) of the width left after the start and end offsets,
 * shifted by StartOffset. Bad input, a size too small for the offsets, or any exception returns
 * the transparent default canvas.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Serialization;
using QuanenoCanvas = Quaneno.Quick_IO.Gui.QuanenoCanvas;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// GenerateSynthesizeFFTLogHRulerContent
    /// </summary>
    internal class GenerateSynthesizeFFTLogHRulerContent : AbstractCanvasContent
    {
        // 非線形ルーラ情報
        protected NonLinear_RulerProperties RulerProperties { get; }
        // サイズ
        protected Size Size { get; private set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="rulerProperties"></param>
        public GenerateSynthesizeFFTLogHRulerContent(NonLinear_RulerProperties rulerProperties) : base(2, new QuanenoCanvas())
        {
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

                // Rounding to 4 decimals absorbs floating-point noise; the width must exceed
                // TotalOffset, or contentWidth would be zero or negative.
                if (Size.IsEmpty || Math.Round(Size.Height, 4) <= 0d || Math.Round(RulerProperties.TotalOffset - Size.Width, 4) >= 0d) return DefaultValue;

                QuanenoCanvas content = new QuanenoCanvas();
                content.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
                content.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);

                // Right edge of the drawable band; ticks beyond it, or left of StartOffset, are
                // skipped.
                double lastPoint = Size.Width - RulerProperties.EndOffset;
                double contentWidth = Size.Width - RulerProperties.TotalOffset;

                // Holds the previous scale value so that the minor ticks of each step can start
                // from it.
                int lastValue = int.MinValue;

                // Right edge of the last label drawn; it starts at double.MinValue so the first
                // label is always shown.
                double now_DispNumPoint = double.MinValue;

                foreach (int value in RulerProperties.ValueScales.Value)
                {
                    // Example: Maximum 20000 and value 1000 give log10(100)/log10(2000) = 2/3.301,
                    // about 0.606 of contentWidth; a value of 10 lands exactly on StartOffset.
                    double scaleH = Math.Log10(value / 10d) / Math.Log10(RulerProperties.Maximum / 10d) * contentWidth + RulerProperties.StartOffset;

                    if (Math.Round(scaleH - RulerProperties.StartOffset, 4) >= 0d && Math.Round(lastPoint - scaleH, 4) >= 0d)
                    {
                        Line line = new Line();
                        line.SetValue(Shape.StrokeProperty, Brushes.White);
                        line.SetValue(Shape.StrokeThicknessProperty, 1d);
                        line.SetValue(Line.Y1Property, 0d);
                        line.SetValue(Line.Y2Property, RulerProperties.MajorScaleLength);
                        line.SetValue(Line.X1Property, scaleH);
                        line.SetValue(Line.X2Property, scaleH);
                        line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                        content.Children.Add(line);

                        // Minimum is labelled "(Hz)", values under 1000 are printed as is, and
                        // larger ones in thousands with "k", e.g. 2500 becomes "2.5k".
                        TextBlock textBlock = new TextBlock
                        {
                            Text = value != RulerProperties.Minimum ? value < 1000 ? (value.ToString(CultureInfo.InvariantCulture)) : (value / 1000d).ToString(CultureInfo.InvariantCulture) + "k" : "(Hz)",
                            Foreground = new SolidColorBrush(Colors.White)
                        };

                        // The text is measured so that the label can be centred on its tick.
                        FormattedText formattedText = new FormattedText(textBlock.Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                            FontTypeface, FontSize, Brushes.White, VisualTreeHelper.GetDpi(textBlock).PixelsPerDip);

                        double offsetH = scaleH - formattedText.Width / 2;

                        textBlock.SetValue(Canvas.LeftProperty, offsetH);
                        textBlock.SetValue(Canvas.TopProperty, RulerProperties.MajorScaleLength + 1);

                        // 表記が重なる場合を防ぐ
                        if (offsetH > now_DispNumPoint)
                        {
                            content.Children.Add(textBlock);

                            // The next label must start more than 2 px past this one's right edge,
                            // or it is left out.
                            now_DispNumPoint = offsetH + 2 + formattedText.Width;
                        }
                    }

                    // Minor ticks run from lastValue up to, but not including, value, stepping
                    // 2000 from 4000 up, 1000 from 1000, 100 from 100, and 10 from 20. Example:
                    // lastValue 100 and value 1000 give ticks at 200, 300, …, 900.
                    if (value != RulerProperties.Minimum)
                    {
                        int d = int.MaxValue;

                        if (lastValue >= 4000) d = 2000;
                        else if (lastValue >= 1000) d = 1000;
                        else if (lastValue >= 100) d = 100;
                        else if (lastValue >= 20) d = 10;


                        double num = lastValue + d;

                        while (num < value)
                        {
                            scaleH = Math.Log10(num / 10d) / Math.Log10(RulerProperties.Maximum / 10d) * contentWidth + RulerProperties.StartOffset;

                            if (Math.Round(scaleH - RulerProperties.StartOffset, 4) >= 0d && Math.Round(lastPoint - scaleH, 4) >= 0d)
                            {
                                Line line = new Line();
                                line.SetValue(Shape.StrokeProperty, Brushes.White);
                                line.SetValue(Shape.StrokeThicknessProperty, 1d);
                                line.SetValue(Line.Y1Property, 0d);
                                line.SetValue(Line.Y2Property, RulerProperties.MinorScaleLength);
                                line.SetValue(Line.X1Property, scaleH);
                                line.SetValue(Line.X2Property, scaleH);
                                line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                                content.Children.Add(line);
                            }

                            num += d;
                        }
                    }

                    // Remember this value as the start of the next gap.
                    lastValue = value;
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
