/*
 * Draws vertical gray grid lines across a canvas at each ruler value, spaced linearly between the
 * ruler's offsets for the current area size. The canvas is returned at once, and a LayoutUpdated
 * handler keeps calling CanvasToImage until it returns true. Inputs that fail the checks or throw
 * yield the transparent default canvas.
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
/// Takes the graphical drawing and puts a linear H-Line <see cref="UserControl"/> on it.<br/>
/// <br/>
/// MultiValueConverter that takes 1<br/>
///   [0] = the actual <see cref="Size"/> in <see cref="Pixel"/> of the graphical area.
///   
/// </summary>
internal class GenerateSynthesizeFFTLinearHLineContent : AbstractCanvasContent {

    protected NonLinear_RulerProperties RulerProperties { get; }

    /// <summary>
    /// Holds the last accepted size between calls.
    /// </summary>
    protected Size Size { get; private set; }

    public GenerateSynthesizeFFTLinearHLineContent(NonLinear_RulerProperties rulerProperties) : base(2, new QuanenoCanvas()) {
        RulerProperties = rulerProperties;
        (DefaultValue as DependencyObject)?.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
    }

    public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
        QuanenoCanvas canvas;
        try {
            if(!VerifyValues(values)) return DefaultValue;
            if(values[0].GetType() != typeof(Size)) return DefaultValue;
            Size = (Size)values[0];
            // Rejects an empty size, a height that rounds to zero or below, or a width not larger
            // than the ruler's total offset, since no drawable width would remain.
            if(Size.IsEmpty ||
               Math.Round(Size.Height, 4) <= 0 ||
               Math.Round(RulerProperties.TotalOffset - Size.Width, 4) >= 0)
                return DefaultValue;
            canvas = new();
            double Max = Size.Width - RulerProperties.EndOffset;
            // Pixels per ruler unit. For example, a width of 1000, a TotalOffset of 100 and a
            // ruler Range of 20000 give 0.045, so value 10000 with Minimum 0 and StartOffset 50
            // lands at x 500.
            double Range = (Size.Width - RulerProperties.TotalOffset) / RulerProperties.Range;
            foreach(int HLine in RulerProperties.ValueScales.Value) {
                double HLineThumb = (Range * (HLine - RulerProperties.Minimum)) + RulerProperties.StartOffset;
                // Lines left of the start offset or right of the end offset are skipped.
                if(Math.Round(HLineThumb - RulerProperties.StartOffset) < 0 ||
                   Math.Round(Max - HLineThumb, 4) < 0)
                    continue;
                Line line = new();
                line.SetValue(Shape.StrokeProperty, Brushes.Gray);
                line.SetValue(Shape.StrokeThicknessProperty, 1.0);
                line.SetValue(Line.Y1Property, 0.0);
                line.SetValue(Line.Y2Property, Size.Height);
                line.SetValue(Line.X1Property, HLineThumb);
                line.SetValue(Line.X2Property, HLineThumb);
                line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                _ = canvas.Children.Add(line);
            }
            // Runs on every layout pass until CanvasToImage returns true, then calls
            // RemoveAllLayoutUpdatedEvents on the canvas.
            canvas.LayoutUpdated += new EventHandler((object? sender, EventArgs args) => { if(CanvasToImage(canvas)) canvas.RemoveAllLayoutUpdatedEvents(); });
            return canvas;
        }
        catch {
            return DefaultValue;
        }
    }
}
