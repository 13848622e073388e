/*
 * Each converter here turns a Size passed as values[0] into a canvas of horizontal lines, ruler
 * ticks and labels placed along a vertical value scale. All of them share one mapping: factor is
 * the usable height (Size.Height - TotalOffset) divided by Range, and value i is drawn at y =
 * factor * Maximum + StartOffset - factor * i, so larger values sit higher. Anything whose y falls
 * above StartOffset or below Size.Height - EndOffset is skipped. Bad input, a too-small size or
 * any exception yields DefaultValue, a canvas whose background each constructor sets. Three of the
 * converters attach a LayoutUpdated handler that calls CanvasToImage, while the two scales with
 * labels on the right return their canvas as is.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Core;

/// <summary>
/// Draws one full-width, one-pixel line at every value from Minimum to Maximum, stepping by
/// Incremental, on a transparent canvas.
/// </summary>
[ExcludeFromCodeCoverage]
internal class GenerateSynthesizeFFTVLineContent : AbstractCanvasContent
{
    protected Linear_RulerProperties RulerProperties { get; }

    /// <summary>
    /// Convert overwrites this whenever values[0] is a Size, before the size is checked, so it can
    /// hold an empty or unusable size after a call that returned DefaultValue.
    /// </summary>
    protected Size Size { get; private set; }

    protected SolidColorBrush Brush { get; }

    public GenerateSynthesizeFFTVLineContent(Linear_RulerProperties rulerProperties, SolidColorBrush brush) : base(2, new QuanenoCanvas())
    {
        Brush = brush;
        RulerProperties = rulerProperties;
        // The fallback canvas is transparent, so a rejected conversion shows nothing rather than a
        // coloured block.
        DefaultValue.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
    }

    public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            // The type check is exact, so only a boxed Size is accepted, and it is checked before
            // the cast on the next line can throw.
            if (!VerifyValues(values) || values[0].GetType() != typeof(Size)) return DefaultValue;
            Size = (Size)values[0];
            // After this guard the width is positive and Size.Height exceeds TotalOffset, so the
            // usable height in factor is positive and y shrinks as i grows.
            if (Size.IsEmpty || Math.Round(Size.Width, 4, MidpointRounding.AwayFromZero) <= 0 || Math.Round(RulerProperties.TotalOffset - Size.Height, 4, MidpointRounding.AwayFromZero) >= 0) return DefaultValue;
            QuanenoCanvas canvas = new();

            // Example: Height 220, TotalOffset 20, StartOffset 10, EndOffset 10, Range 100,
            // Maximum 100 gives factor 2, maximum 210 and limit 210; i = 100 lands at y 10, i = 50
            // at 110 and i = 0 at 210.
            double factor = (Size.Height - RulerProperties.TotalOffset) / RulerProperties.Range;
            double maximum = factor * RulerProperties.Maximum + RulerProperties.StartOffset;
            double limit = Size.Height - RulerProperties.EndOffset;
            for (int i = RulerProperties.Minimum; i <= RulerProperties.Maximum; i += RulerProperties.Incremental)
            {
                double y = maximum - factor * i;
                // Rounding both distances to four decimals keeps a line that sits exactly on
                // StartOffset or on limit from being dropped by floating-point error, while
                // anything truly outside the band is skipped.
                if (Math.Round(y - RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) < 0 || Math.Round(limit - y, 4, MidpointRounding.AwayFromZero) < 0) continue;

                Line line = new();
                line.SetValue(Shape.StrokeProperty, Brush);
                line.SetValue(Shape.StrokeThicknessProperty, 1.0);
                line.SetValue(Line.Y1Property, y);
                line.SetValue(Line.Y2Property, y);
                line.SetValue(Line.X1Property, 0.0);
                line.SetValue(Line.X2Property, Size.Width);
                // Aliased edges keep a one-pixel line on a single pixel row instead of blending it
                // across two.
                line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                canvas.Children.Add(line);
            }

            // The handler runs on every layout pass until CanvasToImage returns true, and only
            // then are the LayoutUpdated handlers taken off.
            canvas.LayoutUpdated += (_, _) =>
            {
                if (CanvasToImage(canvas))
                    canvas.RemoveAllLayoutUpdatedEvents();
            };

            return canvas;
        }
        catch
        {
            return DefaultValue;
        }
    }
}

/// <summary>
/// Draws the same full-width lines as the linear grid, but only at the values listed in
/// ValueScales.Value. Each value is still placed with the linear factor, so uneven spacing comes
/// only from the values in that list. Listing order does not matter, and a repeated value draws a
/// second line on top of the first.
/// </summary>
[ExcludeFromCodeCoverage]
internal class GenerateSynthesizeFrequencyAnalysisVLineContent : AbstractCanvasContent
{
    protected NonLinear_RulerProperties RulerProperties { get; }

    protected Size Size { get; private set; }

    protected SolidColorBrush Brush { get; }

    public GenerateSynthesizeFrequencyAnalysisVLineContent(NonLinear_RulerProperties rulerProperties, SolidColorBrush brush) : base(2, new QuanenoCanvas())
    {
        Brush = brush;
        RulerProperties = rulerProperties;
        DefaultValue.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
    }

    public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            if (!VerifyValues(values) || values[0].GetType() != typeof(Size)) return DefaultValue;
            Size = (Size)values[0];
            if (Size.IsEmpty || Math.Round(Size.Width, 4, MidpointRounding.AwayFromZero) <= 0 || Math.Round(RulerProperties.TotalOffset - Size.Height, 4, MidpointRounding.AwayFromZero) >= 0) return DefaultValue;
            QuanenoCanvas canvas = new();

            //Starting and ending offset
            double factor = (Size.Height - RulerProperties.TotalOffset) / RulerProperties.Range;
            double maximum = factor * RulerProperties.Maximum + RulerProperties.StartOffset;
            double limit = Size.Height - RulerProperties.EndOffset;
            // Values are taken as given, so any value above Maximum or below the bottom of the
            // band is dropped by the bounds check, not by the loop.
            foreach (int i in RulerProperties.ValueScales.Value)
            {
                double y = maximum - factor * i;
                if (Math.Round(y - RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) < 0 || Math.Round(limit - y, 4, MidpointRounding.AwayFromZero) < 0) continue;

                Line line = new();
                line.SetValue(Shape.StrokeProperty, Brush);
                line.SetValue(Shape.StrokeThicknessProperty, 1.0);
                line.SetValue(Line.Y1Property, y);
                line.SetValue(Line.Y2Property, y);
                line.SetValue(Line.X1Property, 0.0);
                line.SetValue(Line.X2Property, Size.Width);
                line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                canvas.Children.Add(line);
            }

            canvas.LayoutUpdated += (_, _) =>
            {
                if (CanvasToImage(canvas))
                    canvas.RemoveAllLayoutUpdatedEvents();
            };

            return canvas;
        }
        catch
        {
            return DefaultValue;
        }
    }
}

/// <summary>
/// Builds a navy vertical ruler with a white axis along its right edge. It has a long tick and a
/// right-aligned "n%" label at each step, plus a short tick halfway between neighbouring steps.
/// </summary>
[ExcludeFromCodeCoverage]
internal class GenerateSynthesizeVRulerContent : AbstractCanvasContent
{
    protected Size Size { get; private set; }

    protected Linear_RulerProperties RulerProperties { get; }

    public GenerateSynthesizeVRulerContent(Linear_RulerProperties rulerProperties) : base(2, new QuanenoCanvas())
    {
        RulerProperties = rulerProperties;
        // The fallback uses the same navy background as a drawn ruler, so a failed conversion
        // still shows the ruler's colour.
        DefaultValue.SetValue(Panel.BackgroundProperty, Brushes.Navy);
    }

    public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            if (!VerifyValues(values) || values[0].GetType() != typeof(Size)) return DefaultValue;
            Size = (Size)values[0];
            if (Size.IsEmpty || Math.Round(Size.Width, 4, MidpointRounding.AwayFromZero) <= 0 || Math.Round(RulerProperties.TotalOffset - Size.Height, 4, MidpointRounding.AwayFromZero) >= 0) return DefaultValue;
            QuanenoCanvas canvas = new();
            canvas.SetValue(Panel.BackgroundProperty, Brushes.Navy);

            //Creating the Axis Ruler
            Polyline spline = new();
            spline.SetValue(Shape.StrokeProperty, Brushes.White);
            spline.SetValue(Shape.StrokeThicknessProperty, 1.0);
            spline.SetValue(Shape.StrokeMiterLimitProperty, 1.0);
            // The axis runs from the top to the full control height, ignoring the offsets, so it
            // spans the whole ruler and not just the value band.
            spline.SetValue(Polyline.PointsProperty, new PointCollection { new(0.0, 0.0), new(0.0, Size.Height) });
            spline.SetValue(Canvas.TopProperty, 0.0);
            // Placing the one-pixel axis at Width - 1 keeps it inside the right edge instead of
            // just past it.
            spline.SetValue(Canvas.LeftProperty, Size.Width - 1.0);
            spline.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            canvas.Children.Add(spline);

            // This text is only measured; its height, taken from the Maximum label, sets the
            // vertical centring of every label, so all labels share one offset.
            FormattedText check = new(RulerProperties.Maximum.ToString(CultureInfo.InvariantCulture) + '%', CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, Settings.FontTypeface, 12, Brushes.White, VisualTreeHelper.GetDpi(canvas).PixelsPerDip);

            //Starting and ending offset
            double factor = (Size.Height - RulerProperties.TotalOffset) / RulerProperties.Range;
            double maximum = factor * RulerProperties.Maximum + RulerProperties.StartOffset;
            double limit = Size.Height - RulerProperties.EndOffset;
            // The starting value is never used, because the first pass has i equal to Minimum and
            // skips the sub-tick block.
            int prevValue = int.MinValue;
            for (int i = RulerProperties.Minimum; i <= RulerProperties.Maximum; i += RulerProperties.Incremental)
            {
                double y = maximum - factor * i;
                if (Math.Round(y - RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0 && Math.Round(limit - y, 4, MidpointRounding.AwayFromZero) >= 0)
                {
                    //Adding axis scale
                    Polyline m_spline = new();
                    m_spline.SetValue(Shape.StrokeProperty, Brushes.White);
                    m_spline.SetValue(Shape.StrokeThicknessProperty, 1.0);
                    m_spline.SetValue(Shape.StrokeMiterLimitProperty, 1.0);
                    // Each tick is a ScaleLength-long polyline, moved into place with Canvas.Top
                    // and Canvas.Left rather than through its points.
                    m_spline.SetValue(Polyline.PointsProperty, new PointCollection { new(0.0, 0.0), new(RulerProperties.ScaleLength, 0.0) });
                    m_spline.SetValue(Canvas.TopProperty, y);
                    // The tick starts ScaleLength plus one pixel left of the right edge, so it
                    // ends where the axis line begins.
                    m_spline.SetValue(Canvas.LeftProperty, Size.Width - RulerProperties.ScaleLength - 1.0);
                    m_spline.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                    canvas.Children.Add(m_spline);

                    //Adding axis label
                    TextBlock main = new() { Text = i.ToString(CultureInfo.InvariantCulture) + '%', Foreground = new SolidColorBrush(Colors.White) };
                    // The same label text is measured here so its width is known before layout;
                    // the TextBlock itself has no measured width yet.
                    FormattedText mainFormattedText = new(i.ToString(CultureInfo.InvariantCulture) + '%', CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, Settings.FontTypeface, 12, Brushes.White, VisualTreeHelper.GetDpi(main).PixelsPerDip);
                    canvas.Children.Add(main);
                    // Right-aligns the label three pixels left of the tick: with Width 60,
                    // ScaleLength 8 and a text width of 20, Left is 60 - 8 - 3 - 20 = 29.
                    Canvas.SetLeft(main, Size.Width - RulerProperties.ScaleLength - 3 - mainFormattedText.Width);
                    // Subtracting half the text height centres the label on the tick, and the
                    // extra pixel nudges it down.
                    Canvas.SetTop(main, y - (check.Height / 2) + 1);
                }

                // The sub-tick has its own bounds check, so it can be drawn even when the major
                // tick at i was skipped, and the reverse.
                if (i != RulerProperties.Minimum)
                {
                    // Integer division truncates: with prevValue 0 and i 25 the sub-tick is at 0 +
                    // 12 = 12, not 12.5.
                    int subValue = prevValue + (i - prevValue) / 2;
                    y = maximum - factor * subValue;
                    if (Math.Round(y - RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0 && Math.Round(limit - y, 4, MidpointRounding.AwayFromZero) >= 0)
                    {
                        Polyline m_spline = new();
                        m_spline.SetValue(Shape.StrokeProperty, Brushes.White);
                        m_spline.SetValue(Shape.StrokeThicknessProperty, 1.0);
                        m_spline.SetValue(Shape.StrokeMiterLimitProperty, 1.0);
                        m_spline.SetValue(Polyline.PointsProperty, new PointCollection { new(0.0, 0.0), new(RulerProperties.SubScaleLength, 0.0) });
                        m_spline.SetValue(Canvas.TopProperty, y);
                        m_spline.SetValue(Canvas.LeftProperty, Size.Width - RulerProperties.SubScaleLength - 1.0);
                        m_spline.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                        canvas.Children.Add(m_spline);
                    }
                }

                prevValue = i;
            }

            canvas.LayoutUpdated += (_, _) =>
            {
                if (CanvasToImage(canvas))
                    canvas.RemoveAllLayoutUpdatedEvents();
            };

            return canvas;
        }
        catch
        {
            return DefaultValue;
        }
    }
}

/// <summary>
/// Builds a transparent ruler with ticks starting at the left edge and labels to their right. The
/// topmost step shows the unit in parentheses in place of its number, and five short ticks are
/// drawn between neighbouring steps.
/// </summary>
[ExcludeFromCodeCoverage]
internal class GenerateSynthesizeFFTVRulerContent : AbstractCanvasContent
{
    protected Size Size { get; private set; }

    protected Linear_RulerProperties RulerProperties { get; }

    protected string Unit { get; }

    public GenerateSynthesizeFFTVRulerContent(Linear_RulerProperties rulerProperties, string unit) : base(2, new QuanenoCanvas())
    {
        Unit = unit;
        RulerProperties = rulerProperties;
        DefaultValue.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
    }

    public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            if (!VerifyValues(values) || values[0].GetType() != typeof(Size)) return DefaultValue;
            Size = (Size)values[0];
            if (Size.IsEmpty || Math.Round(Size.Width, 4, MidpointRounding.AwayFromZero) <= 0 || Math.Round(RulerProperties.TotalOffset - Size.Height, 4, MidpointRounding.AwayFromZero) >= 0) return DefaultValue;
            QuanenoCanvas canvas = new();
            // With Aliased set on the canvas, the child lines use aliased edges too; each line
            // also sets it on itself.
            canvas.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
            canvas.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            // Only the height of this measured text is used, to centre labels on their ticks.
            FormattedText check = new(RulerProperties.Maximum.ToString(CultureInfo.InvariantCulture) ?? "", CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, Settings.FontTypeface, 12, Brushes.White, VisualTreeHelper.GetDpi(canvas).PixelsPerDip);

            //Starting and ending offset
            double factor = (Size.Height - RulerProperties.TotalOffset) / RulerProperties.Range;
            double maximum = factor * RulerProperties.Maximum + RulerProperties.StartOffset;
            double limit = Size.Height - RulerProperties.EndOffset;
            int prevValue = int.MinValue;
            for (int i = RulerProperties.Minimum; i <= RulerProperties.Maximum; i += RulerProperties.Incremental)
            {
                double y = maximum - factor * i;
                if (Math.Round(y - RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0 && Math.Round(limit - y, 4, MidpointRounding.AwayFromZero) >= 0)
                {
                    //Adding axis scale
                    Line hLine = new();
                    hLine.SetValue(Shape.StrokeProperty, Brushes.White);
                    hLine.SetValue(Shape.StrokeThicknessProperty, 1.0);
                    hLine.SetValue(Line.Y1Property, y);
                    hLine.SetValue(Line.Y2Property, y);
                    hLine.SetValue(Line.X1Property, 0.0);
                    hLine.SetValue(Line.X2Property, (double)RulerProperties.ScaleLength);
                    hLine.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                    canvas.Children.Add(hLine);

                    //Adding axis label
                    TextBlock main = new TextBlock();
                    // The label at exactly Maximum shows the unit, for example "(dB)" for unit
                    // "dB". If the loop never lands on Maximum, every label is a number.
                    main.Text = (i == RulerProperties.Maximum ? $"({Unit})" : i.ToString(CultureInfo.InvariantCulture)) ?? "";
                    main.Foreground = new SolidColorBrush(Colors.White);
                    canvas.Children.Add(main);
                    // Labels start three pixels to the right of the long tick's end.
                    Canvas.SetLeft(main, RulerProperties.ScaleLength + 3);
                    // Half the text height centres the label on the tick, and the extra two pixels
                    // lift it.
                    Canvas.SetTop(main, y - (check.Height / 2) - 2);
                }

                if (i != RulerProperties.Minimum)
                {
                    // The gap is split in whole numbers. With prevValue 0 and i 10, range is 2 and
                    // sub-ticks fall at 2, 4, 6, 8 and 10. With a gap of 12, range is still 2, so
                    // they stop at 10. With a gap under 5, range is 0 and all five sit on
                    // prevValue.
                    int range = (i - prevValue) / 5;
                    int subValue = prevValue + range;
                    // The fifth sub-tick lands on i when the gap is a multiple of five, so a short
                    // tick is drawn over the long tick at the same y.
                    for (int m = 0; m < 5; m++)
                    {
                        y = maximum - factor * (subValue + (m * range));
                        if (Math.Round(y - RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0 && Math.Round(limit - y, 4, MidpointRounding.AwayFromZero) >= 0)
                        {
                            Line hLine = new();
                            hLine.SetValue(Shape.StrokeProperty, Brushes.White);
                            hLine.SetValue(Shape.StrokeThicknessProperty, 1.0);
                            hLine.SetValue(Line.Y1Property, y);
                            hLine.SetValue(Line.Y2Property, y);
                            hLine.SetValue(Line.X1Property, 0.0);
                            hLine.SetValue(Line.X2Property, (double)RulerProperties.SubScaleLength);
                            hLine.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                            canvas.Children.Add(hLine);
                        }
                    }
                }

                prevValue = i;
            }

            // No LayoutUpdated handler is attached, so this canvas is handed back without calling
            // CanvasToImage.
            return canvas;
        }
        catch
        {
            return DefaultValue;
        }
    }
}

/// <summary>
/// Draws the same layout as the ruler with a unit label: left-anchored ticks, labels on the right
/// and five short ticks per step. Every label here is a plain number, including the one at Maximum.
/// </summary>
[ExcludeFromCodeCoverage]
internal class GenerateSynthesizeNonLinearVRulerContent : AbstractCanvasContent
{
    protected Size Size { get; private set; }

    protected Linear_RulerProperties RulerProperties { get; }

    public GenerateSynthesizeNonLinearVRulerContent(Linear_RulerProperties rulerProperties) : base(2, new QuanenoCanvas())
    {
        RulerProperties = rulerProperties;
        // A transparent fallback matches the transparent background set on a drawn canvas.
        DefaultValue.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
    }

    public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            if (!VerifyValues(values) || values[0].GetType() != typeof(Size)) return DefaultValue;
            Size = (Size)values[0];
            if (Size.IsEmpty || Math.Round(Size.Width, 4, MidpointRounding.AwayFromZero) <= 0 || Math.Round(RulerProperties.TotalOffset - Size.Height, 4, MidpointRounding.AwayFromZero) >= 0) return DefaultValue;
            QuanenoCanvas canvas = new();
            canvas.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
            canvas.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            // As in the other rulers, the Maximum text only supplies the height used to centre
            // each label.
            FormattedText check = new(RulerProperties.Maximum.ToString(CultureInfo.InvariantCulture) ?? "", CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, Settings.FontTypeface, 12, Brushes.White, VisualTreeHelper.GetDpi(canvas).PixelsPerDip);

            //Starting and ending offset
            double factor = (Size.Height - RulerProperties.TotalOffset) / RulerProperties.Range;
            double maximum = factor * RulerProperties.Maximum + RulerProperties.StartOffset;
            double limit = Size.Height - RulerProperties.EndOffset;
            int prevValue = int.MinValue;
            for (int i = RulerProperties.Minimum; i <= RulerProperties.Maximum; i += RulerProperties.Incremental)
            {
                double y = maximum - factor * i;
                if (Math.Round(y - RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0 && Math.Round(limit - y, 4, MidpointRounding.AwayFromZero) >= 0)
                {
                    //Adding axis scale
                    Line hLine = new();
                    hLine.SetValue(Shape.StrokeProperty, Brushes.White);
                    hLine.SetValue(Shape.StrokeThicknessProperty, 1.0);
                    hLine.SetValue(Line.Y1Property, y);
                    hLine.SetValue(Line.Y2Property, y);
                    hLine.SetValue(Line.X1Property, 0.0);
                    hLine.SetValue(Line.X2Property, (double)RulerProperties.ScaleLength);
                    hLine.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                    canvas.Children.Add(hLine);

                    //Adding axis label
                    TextBlock main = new() { Text = i.ToString(CultureInfo.InvariantCulture) ?? "", Foreground = new SolidColorBrush(Colors.White) };
                    canvas.Children.Add(main);
                    // Labels sit three pixels right of the long tick's end, and each is lifted by
                    // half the measured text height plus two pixels.
                    Canvas.SetLeft(main, RulerProperties.ScaleLength + 3);
                    Canvas.SetTop(main, y - (check.Height / 2) - 2);
                }

                if (i != RulerProperties.Minimum)
                {
                    // Whole-number division sets the sub-tick spacing: with prevValue 20 and i 45,
                    // range is 5 and the ticks fall at 25, 30, 35, 40 and 45.
                    int range = (i - prevValue) / 5;
                    int subValue = prevValue + range;
                    for (int m = 0; m < 5; m++)
                    {
                        // Each sub-tick is checked against the band on its own, so ticks past
                        // StartOffset or limit are skipped one by one.
                        y = maximum - factor * (subValue + (m * range));
                        if (Math.Round(y - RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0 && Math.Round(limit - y, 4, MidpointRounding.AwayFromZero) >= 0)
                        {
                            Line hLine = new();
                            hLine.SetValue(Shape.StrokeProperty, Brushes.White);
                            hLine.SetValue(Shape.StrokeThicknessProperty, 1.0);
                            hLine.SetValue(Line.Y1Property, y);
                            hLine.SetValue(Line.Y2Property, y);
                            hLine.SetValue(Line.X1Property, 0.0);
                            hLine.SetValue(Line.X2Property, (double)RulerProperties.SubScaleLength);
                            hLine.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                            canvas.Children.Add(hLine);
                        }
                    }
                }

                prevValue = i;
            }

            // The canvas goes straight back to the binding with no LayoutUpdated hook, just like
            // the ruler with a unit label.
            return canvas;
        }
        catch
        {
            return DefaultValue;
        }
    }
}
