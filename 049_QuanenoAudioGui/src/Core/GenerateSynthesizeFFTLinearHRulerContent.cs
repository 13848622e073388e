/*
 * Draws a horizontal frequency ruler. Each ruler value inside the drawable width gets a long white
 * tick and a centred label, and the gap between neighbouring values gets five short ticks when
 * they are at least 10 pixels apart. Labels that would overlap the previous label are left out.
 * Values map linearly from the ruler's Minimum to pixels between StartOffset and the width minus
 * EndOffset.
 */
namespace Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Gui;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using QuanenoCanvas = Quaneno.Quick_IO.Gui.QuanenoCanvas;

/// <summary>
/// Takes the graphical drawing and puts a linear H-Ruler <see cref="UserControl"/> on it.<br/>
/// <br/>
/// MultiValueConverter that takes 1<br/>
///   [0] = the actual <see cref="Size"/> in <see cref="Pixel"/> of the graphical area.
///   
/// </summary>
internal class GenerateSynthesizeFFTLinearHRulerContent : AbstractCanvasContent {

    protected NonLinear_RulerProperties RulerProperties { get; }

    protected Size Size { get; private set; }

    public GenerateSynthesizeFFTLinearHRulerContent(NonLinear_RulerProperties rulerProperties) : base(2, new QuanenoCanvas()) {
        RulerProperties = rulerProperties;
        (DefaultValue as DependencyObject)?.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
    }

    public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
        try {
            if(!VerifyValues(values)) return DefaultValue;
            if(values[0].GetType() != typeof(Size)) return DefaultValue;
            Size = (Size)values[0];
            // Nothing is drawn unless the width exceeds the total offset and the height is
            // positive.
            if(Size.IsEmpty ||
               Math.Round(Size.Height, 4) <= 0 ||
               Math.Round(RulerProperties.TotalOffset - Size.Width, 4) >= 0)
                return DefaultValue;
            QuanenoCanvas canvas = new();
            canvas.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
            canvas.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            double Max = Size.Width - RulerProperties.EndOffset;
            // Pixels per ruler unit, shared by major and minor tick placement.
            double Range = (Size.Width - RulerProperties.TotalOffset) / RulerProperties.Range;
            // canvasLast is the leftmost x at which a new label may start, and rulerLast is the
            // previous ruler value, used for minor tick spacing.
            double canvasLast = double.MinValue;
            int rulerLast = int.MinValue;
            foreach(int rulerThumb in RulerProperties.ValueScales.Value) {
                double canvasThumb = (Range * (rulerThumb - RulerProperties.Minimum)) + RulerProperties.StartOffset;
                if(Math.Round(canvasThumb - RulerProperties.StartOffset, 4) >= 0 &&
                   Math.Round(Max - canvasThumb, 4) >= 0) {
                    Line lineMajor = new();
                    lineMajor.SetValue(Shape.StrokeProperty, Brushes.White);
                    lineMajor.SetValue(Shape.StrokeThicknessProperty, 1.0);
                    lineMajor.SetValue(Line.Y1Property, 0.0);
                    lineMajor.SetValue(Line.Y2Property, RulerProperties.MajorScaleLength);
                    lineMajor.SetValue(Line.X1Property, canvasThumb);
                    lineMajor.SetValue(Line.X2Property, canvasThumb);
                    lineMajor.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                    _ = canvas.Children.Add(lineMajor);
                    // The Minimum value is labelled "(Hz)" instead of its number, marking the unit
                    // at the left end.
                    TextBlock text = new() { Text = rulerThumb == RulerProperties.Minimum ? "(Hz)" : rulerThumb.ToString(CultureInfo.InvariantCulture), Foreground = new SolidColorBrush(Colors.White) };
                    // FormattedText only measures the label's width in the base's font, so the
                    // label can be centred on its tick.
                    FormattedText formattedText = new(text.Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, FontTypeface, FontSize, Brushes.White, VisualTreeHelper.GetDpi(text).PixelsPerDip);
                    double top = canvasThumb - (formattedText.Width / 2);
                    text.SetValue(Canvas.LeftProperty, top);
                    text.SetValue(Canvas.TopProperty, RulerProperties.MajorScaleLength + 1);
                    // A label is added only if it starts at or right of canvasLast, which then
                    // moves to its right edge plus 2 pixels. For example, a 30-pixel label centred
                    // at 100 starts at 85 and sets canvasLast to 117, so a next label starting at
                    // 110 is dropped.
                    if(top >= canvasLast) {
                        _ = canvas.Children.Add(text);
                        canvasLast = top + formattedText.Width + 2;
                    }
                }
                if(rulerThumb != RulerProperties.Minimum) {
                    // Skips minor ticks when the previous value is less than 10 pixels away. The
                    // continue also bypasses the rulerLast update, so the next gap is measured
                    // from the last value that was not skipped.
                    if(Range * (rulerThumb - RulerProperties.Minimum) -
                       (Range * (rulerLast - RulerProperties.Minimum)) < 10) continue;
                    // Takes an integer fifth of the gap. For example, from 1000 to 2000 the minor
                    // ticks fall at 1200, 1400, 1600, 1800 and 2000, and the last one shares the
                    // major tick's position.
                    int diff = (rulerThumb - rulerLast) / 5;
                    int rulerSmall = rulerLast + diff;
                    for(int i = 0; i < 5; i++) {
                        canvasThumb = RulerProperties.StartOffset + (Range * (rulerSmall + (i * diff) - RulerProperties.Minimum));
                        if(Math.Round(canvasThumb - RulerProperties.StartOffset, 4) >= 0 &&
                           Math.Round(Max - canvasThumb, 4) >= 0) {
                            Line lineMinor = new();
                            lineMinor.SetValue(Shape.StrokeProperty, Brushes.White);
                            lineMinor.SetValue(Shape.StrokeThicknessProperty, 1.0);
                            lineMinor.SetValue(Line.Y1Property, 0.0);
                            lineMinor.SetValue(Line.Y2Property, RulerProperties.MinorScaleLength);
                            lineMinor.SetValue(Line.X1Property, canvasThumb);
                            lineMinor.SetValue(Line.X2Property, canvasThumb);
                            lineMinor.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                            _ = canvas.Children.Add(lineMinor);
                        }
                    }
                }
                rulerLast = rulerThumb;
            }
            return canvas;
        }
        catch {
            return DefaultValue;
        }
    }
}
