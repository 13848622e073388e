/*
 * Turns an array of spectrum magnitudes into a yellow polyline on a clipped canvas. Each bin is
 * spread evenly from 0 to half the sample rate, then placed on a linear or log horizontal scale
 * chosen by the bool input. Its magnitude is mapped downward from the vertical ruler's
 * DisplayValue. Inputs are checked before the try, and all drawing runs inside it.
 */
namespace Quaneno.Audio.Gui.Core;
using Quaneno.Gui;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using QuanenoCanvas = Quaneno.Quick_IO.Gui.QuanenoCanvas;

/// <summary>
/// Takes the graphical drawing and puts a Polyline <see cref="UserControl"/> on it.
/// </summary>
/// <remarks>
/// Internally takes in the values:<br/>
///   [0] : <see cref="double"/>[]<br/>
///   [1] : <see cref="Size"/> of the area in which to display.<br/>
///   [2] : <see cref="bool"/> to check if the type is Lin/Log.<br/>
///   [3] : <see cref="int"/> sample rate.
/// </remarks>
internal class GenerateSynthesizeFrequencyAnalysisPolylineContent : AbstractCanvasContent {

    protected double[] Collection { get; private set; }

    protected Size Size { get; private set; }

    protected bool LinearView { get; private set; }

    /// <summary>
    /// Set on each call to whichever of the two horizontal rulers matches the LinearView input.
    /// </summary>
    protected NonLinear_RulerProperties HRulerProperties { get; private set; }

    protected NonLinear_RulerProperties HRulerLinearProperties { get; }

    protected NonLinear_RulerProperties HRulerLogProperties { get; }

    protected Linear_RulerProperties VRulerProperties { get; }

    protected int SampleRate { get; private set; }

    public GenerateSynthesizeFrequencyAnalysisPolylineContent(NonLinear_RulerProperties hRulerLinearProperties, NonLinear_RulerProperties hRulerLogProperties, Linear_RulerProperties vRulerProperties) :
        base(5, new QuanenoCanvas()) => (HRulerLinearProperties, HRulerLogProperties, VRulerProperties) = (hRulerLinearProperties, hRulerLogProperties, vRulerProperties);

    public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
        if(!VerifyValues(values) || values[0].GetType() != typeof(double[]) || values[1].GetType() != typeof(Size)
            || values[2].GetType() != typeof(bool) || values[3].GetType() != typeof(int))
            return DefaultValue;
        Collection = (double[])values[0];
        Size = (Size)values[1];
        LinearView = (bool)values[2];
        SampleRate = (int)values[3];
        HRulerProperties = LinearView ? HRulerLinearProperties : HRulerLogProperties;
        // Nothing is drawn unless the area is wider than the horizontal total offset and taller
        // than the vertical one.
        if(Size.IsEmpty ||
           Math.Round(HRulerProperties.TotalOffset - Size.Width, 4) >= 0 ||
           Math.Round(VRulerProperties.TotalOffset - Size.Height, 4) >= 0)
            return DefaultValue;
        try {
            QuanenoCanvas canvas = new();
            // The clip rectangle spans the plot area inside both rulers' offsets, so points
            // outside it are cut off.
            canvas.SetValue(Canvas.ClipProperty, new RectangleGeometry(new Rect(
                new Point(HRulerProperties.StartOffset, VRulerProperties.EndOffset),
                new Point(Size.Width - HRulerProperties.EndOffset, Size.Height - VRulerProperties.StartOffset))));
            PointCollection points = [];
            for(int i = 0; i < Collection.Length; i++) {
                // Bin i maps to frequency i/(n-1) of Nyquist (SampleRate/2), e.g. 1025 bins at
                // 48000 gives 23.4375 Hz per bin.
                double X = (double)i / (Collection.Length - 1) * (SampleRate / 2.0);
                // In log view, each bin below Minimum drops the oldest point and adds one pinned
                // at StartOffset. Because bins rise, at most one such point remains, at the left
                // edge.
                if(!LinearView) {
                    if(X < HRulerProperties.Minimum) {
                        if(points.Count != 0)
                            points.RemoveAt(0);
                        X = HRulerProperties.StartOffset;
                    }
                    else {
                        // The width is divided by the log span between Maximum/10 and Minimum/10
                        // and multiplied by log10(X / 10). For example, with Minimum 10 and
                        // Maximum 20000, a 1000 Hz bin sits 2 / 3.301, about 0.606 of the way
                        // across.
                        X = HRulerProperties.StartOffset + ((Size.Width - HRulerProperties.TotalOffset) / (Math.Log10(HRulerProperties.Maximum / 10.0) - Math.Log10(HRulerProperties.Minimum / 10.0))) * Math.Log10(X / 10.0);
                    }
                }
                else {
                    // Linear view: bins below Minimum are skipped.
                    if(X < HRulerProperties.Minimum)
                        continue;
                    // Linear placement between Minimum and Maximum, so a frequency halfway between
                    // them lands at mid-width.
                    X = HRulerProperties.StartOffset + ((Size.Width - HRulerProperties.TotalOffset) / (HRulerProperties.Maximum - (double)HRulerProperties.Minimum)) * (X - (double)HRulerProperties.Minimum);
                }
                // The final bin is forced to the right edge whatever its computed x.
                if(i == Collection.Length - 1)
                    X = Size.Width - HRulerProperties.EndOffset;
                // A magnitude equal to DisplayValue sits at the top edge, EndOffset, and each unit
                // below it moves the point down by the height over the ruler Range. For example,
                // 400 pixels over a Range of 100 gives 4 pixels per unit.
                double Y = VRulerProperties.EndOffset + ((Size.Height - VRulerProperties.TotalOffset) / VRulerProperties.Range) * (VRulerProperties.DisplayValue - Collection[i]);
                points.Add(new Point(X, Y));
            }
            Polyline polyline = new();
            polyline.SetValue(Shape.StrokeProperty, Brushes.Yellow);
            polyline.SetValue(Shape.StrokeThicknessProperty, 1.0);
            polyline.SetValue(Shape.StrokeMiterLimitProperty, 1.0);
            polyline.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            polyline.SetValue(System.Windows.Shapes.Polyline.PointsProperty, points);
            _ = canvas.Children.Add(polyline);
            return canvas;
        }
        catch { return DefaultValue; }
    }
}
