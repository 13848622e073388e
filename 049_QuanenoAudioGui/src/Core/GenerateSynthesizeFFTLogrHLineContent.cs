/*
 * Draws vertical grid lines for a logarithmic frequency axis. Each ruler value becomes a
 * full-height line, gray at decade values and at Maximum and darker otherwise, and the gap after
 * each value is filled with darker lines at a step chosen by the size of the previous value.
 * Positions are log10 of the value over 10, scaled so that Maximum reaches the right edge. As with
 * the linear grid, the canvas is returned at once and CanvasToImage is retried on layout until it
 * succeeds.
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
/// Takes the graphical drawing and puts a logr H-Line <see cref="UserControl"/> on it.<br/>
/// <br/>
/// MultiValueConverter that takes 1<br/>
///   [0] = the actual <see cref="Size"/> in <see cref="Pixel"/> of the graphical area.
///   
/// </summary>
internal class GenerateSynthesizeFFTLogrHLineContent : AbstractCanvasContent {

    protected NonLinear_RulerProperties RulerProperties { get; }

    protected Size Size { get; private set; }

    public GenerateSynthesizeFFTLogrHLineContent(NonLinear_RulerProperties rulerProperties) : base(2, new QuanenoCanvas()) {
        RulerProperties = rulerProperties;
        (DefaultValue as DependencyObject)?.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
    }

    public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
        QuanenoCanvas canvas;
        try {
            if(!VerifyValues(values)) return DefaultValue;
            if(values[0].GetType() != typeof(Size)) return DefaultValue;
            Size = (Size)values[0];
            if(Size.IsEmpty ||
               Math.Round(Size.Height, 4) <= 0 ||
               Math.Round(RulerProperties.TotalOffset - Size.Width, 4) >= 0)
                return DefaultValue;
            canvas = new();
            double Max = Size.Width - RulerProperties.EndOffset;
            // Unlike the linear grid, Range here is the whole drawable width in pixels, not pixels
            // per unit.
            double Range = Size.Width - RulerProperties.TotalOffset;
            int rulerLast = int.MinValue;
            foreach(int rulerThumb in RulerProperties.ValueScales.Value) {
                // With Maximum 20000 the divisor is log10(2000), about 3.301, so 1000 gives 2 /
                // 3.301, about 0.606 of the width, and 10 gives 0, which is the start offset.
                double CompressedRulerThumb = (Math.Log10(rulerThumb / 10.0) / Math.Log10(RulerProperties.Maximum / 10.0) * Range) + RulerProperties.StartOffset;
                if(Math.Round(CompressedRulerThumb - RulerProperties.StartOffset, 4) >= 0 &&
                   Math.Round(Max - CompressedRulerThumb, 4) >= 0) {
                    Line line = new();
                    // Values 0, 10, 100, 1000 and 10000 and the Maximum get Gray, and any other
                    // value gets the darker brush.
                    line.SetValue(Shape.StrokeProperty, rulerThumb switch {
                        0 or 10 or 100 or 1000 or 10000 => Brushes.Gray,
                        _ => rulerThumb == RulerProperties.Maximum ? Brushes.Gray : new SolidColorBrush(DependencyFactory.StringToColor("#FF353535")),
                    });
                    line.SetValue(Shape.StrokeThicknessProperty, 1.0);
                    line.SetValue(Line.Y1Property, 0.0);
                    line.SetValue(Line.Y2Property, Size.Height);
                    line.SetValue(Line.X1Property, CompressedRulerThumb);
                    line.SetValue(Line.X2Property, CompressedRulerThumb);
                    line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                    _ = canvas.Children.Add(line);
                }
                // The Minimum value opens the axis, so no filler lines are drawn before it.
                if(rulerThumb != RulerProperties.Minimum) {
                    int smallBlockDifference = int.MaxValue;
                    // The step grows with magnitude: 2000 from 4000 up, 1000 from 1000, 100 from
                    // 100, and 10 from 20. For example, filler lines between 100 and 1000 land at
                    // 200, 300, and so on up to 900.
                    if(rulerLast >= 4000) {
                        smallBlockDifference = 2000;
                    }
                    else if(rulerLast >= 1000) {
                        smallBlockDifference = 1000;
                    }
                    else if(rulerLast >= 100) {
                        smallBlockDifference = 100;
                    }
                    else if(rulerLast >= 20) {
                        smallBlockDifference = 10;
                    }
                    // Filler lines start one step after the previous value and stop before the
                    // current one, so they never sit on its own line.
                    double rulerSmall = rulerLast + smallBlockDifference;
                    while(rulerSmall < rulerThumb) {
                        CompressedRulerThumb = (Math.Log10(rulerSmall / 10.0) / Math.Log10(RulerProperties.Maximum / 10.0) * Range) + RulerProperties.StartOffset;
                        if(Math.Round(CompressedRulerThumb - RulerProperties.StartOffset, 4) >= 0 &&
                           Math.Round(Max - CompressedRulerThumb, 4) >= 0) {
                            Line line = new();
                            line.SetValue(Shape.StrokeProperty, new SolidColorBrush(DependencyFactory.StringToColor("#FF353535")));
                            line.SetValue(Shape.StrokeThicknessProperty, 1.0);
                            line.SetValue(Line.Y1Property, 0.0);
                            line.SetValue(Line.Y2Property, Size.Height);
                            line.SetValue(Line.X1Property, CompressedRulerThumb);
                            line.SetValue(Line.X2Property, CompressedRulerThumb);
                            line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                            _ = canvas.Children.Add(line);
                        }
                        rulerSmall += smallBlockDifference;
                    }
                }
                // rulerLast keeps the previous value for the next step choice.
                rulerLast = rulerThumb;
            }
            canvas.LayoutUpdated += new EventHandler((object? sender, EventArgs args) => { if(CanvasToImage(canvas)) canvas.RemoveAllLayoutUpdatedEvents(); });
            return canvas;
        }
        catch {
            return DefaultValue;
        }
    }
}
