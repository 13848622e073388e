/*
 * Draws cue markers over a waveform area from three inputs: an array of cue points, the area size
 * and a show flag. Each cue inside the ruler's visible range gets a dashed vertical line and a
 * white label. Positions map to pixels through the shared ruler properties, which are read on
 * every call. The first drawing creates a canvas kept in a property. Later calls reuse that
 * canvas's children by index and return the same canvas. A hidden flag, an empty size, a mismatch
 * or an exception returns a separate transparent canvas.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using Quaneno.Audio;
using Quaneno.Audio.Wave;
using Quaneno.Audio.Wave.WaveCue;
using Quaneno.Quick_IO.Gui;
using Quaneno.Tools;

namespace Quaneno.Quick_IO.Core
{
    internal class GenerateSynthesizeCueContent : AbstractCanvasContent
    {
        protected Linear_RulerProperties RulerProperties { get; }

        #region 參數
        protected Size Size { get; private set; }
        protected QuanenoCanvas QuanenoCanvas { get; private set; }
        protected WaveCuePoint[] CuePoints { get; private set; }
        protected Boolean DisplayCue { get; private set; }
        #endregion 參數

        /// <summary>
        /// The canvas given to the base class is only the fallback and is distinct from the drawing
        /// canvas built on the first successful call.
        /// </summary>
        public GenerateSynthesizeCueContent(Linear_RulerProperties rulerProperties) : base(4, new QuanenoCanvas())
        {
            RulerProperties = rulerProperties;
            DefaultValue.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
        }

        #region override function
        public override Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            try
            {
                if (VerifyValues(values) is false || (values[0]?.GetType() is null || values[0].GetType() != typeof(WaveCuePoint[]) || values[1].GetType() != typeof(Size) || values[2].GetType() != typeof(Boolean)))
                {
                    return DefaultValue;
                }
                CuePoints = (WaveCuePoint[])values[0];
                Size = (Size)values[1];
                DisplayCue = (Boolean)values[2];
                if (CuePoints is null || Size == Size.Empty || DisplayCue is false)
                {
                    return DefaultValue;
                }
                // Null cue points and positions outside Minimum..Maximum are dropped before any
                // pixel math.
                var points = CuePoints.Where(cuePoint => cuePoint != null && cuePoint.Position >= RulerProperties.Minimum && cuePoint.Position <= RulerProperties.Maximum).ToList();
                var minumArg = RulerProperties.Minimum;
                var endArg = Size.Width - RulerProperties.EndOffset;
                // This is pixels per position unit. Example: width 1000, TotalOffset 40 and Range
                // 480 give (1000 − 40) / 480 = 2.
                var offsetArg = (Size.Width - RulerProperties.TotalOffset) / RulerProperties.Range;
                // The end point is 7.5 pixels expressed as a fraction of the area height, and
                // Repeat tiles the stops. On a full-height line, the red half and the blue half
                // each span about 3.75 pixels.
                var backgroundFill = new LinearGradientBrush() { StartPoint = new Point(0, 0), EndPoint = new Point(0, 7.5 / Size.Height), SpreadMethod = GradientSpreadMethod.Repeat };
                backgroundFill.GradientStops.Add(new GradientStop() { Color = Colors.Red, Offset = 0 });
                backgroundFill.GradientStops.Add(new GradientStop() { Color = Colors.Red, Offset = 0.5 });
                backgroundFill.GradientStops.Add(new GradientStop() { Color = Colors.Blue, Offset = 0.5 });
                backgroundFill.GradientStops.Add(new GradientStop() { Color = Colors.Blue, Offset = 1 });
                // Elements are added in line-then-label pairs, so lines and labels have equal
                // counts in matching order.
                var elements = new List<IElement>();
                foreach (WaveCuePoint point in points)
                {
                    // Continuing the example with StartOffset 20 and Minimum 100, a cue at 150
                    // lands at x = 2 × 50 + 20 = 120.
                    var x = offsetArg * (point.Position - minumArg) + RulerProperties.StartOffset;
                    // Rounding both margins to four decimals lets a cue exactly on an edge pass
                    // despite floating-point error. Cues left of StartOffset or right of width
                    // minus EndOffset are skipped.
                    if (Math.Round(x - RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0 &&
                        Math.Round(endArg - x, 4, MidpointRounding.AwayFromZero) >= 0)
                    {
                        elements.Add(new PolylineElement() { Points = new PointCollection() { new Point(x, 0), new Point(x, Size.Height) } });
                        elements.Add(new TextBlockElement() { Text = point.Label, X = x + 1 });
                    }
                }
                if (QuanenoCanvas is null)
                {
                    QuanenoCanvas = new QuanenoCanvas();
                    QuanenoCanvas.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
                    foreach (IElement element in elements)
                    {
                        QuanenoCanvas.Children.Add(element.GenerateFrameworkElement(element.IsPolyline ? backgroundFill : Brushes.White));
                    }
                }
                else
                {
                    // Existing children are matched by order within each type, so the i-th new
                    // line reuses the i-th Polyline on the canvas.
                    var lines = elements.OfType<PolylineElement>().ToList();
                    var texts = elements.OfType<TextBlockElement>().ToList();
                    var oldLines = QuanenoCanvas.Children.OfType<Polyline>().ToList();
                    var oldTexts = QuanenoCanvas.Children.OfType<TextBlock>().ToList();
                    // Surplus lines are collapsed rather than removed, so the canvas's child count
                    // never shrinks.
                    if (oldLines.Count > lines.Count)
                    {
                        for (Int32 i = lines.Count; i < oldLines.Count; i++)
                        {
                            oldLines[i].SetValue(UIElement.VisibilityProperty, Visibility.Collapsed);
                        }
                    }
                    if (oldTexts.Count > texts.Count)
                    {
                        for (Int32 i = texts.Count; i < oldTexts.Count; i++)
                        {
                            oldTexts[i].SetValue(UIElement.VisibilityProperty, Visibility.Collapsed);
                        }
                    }
                    var oldLineCount = oldLines.Count;
                    for (Int32 i = 0; i < lines.Count; i++)
                    {
                        // Once existing lines run out, each further line is created and appended,
                        // and the counter follows the canvas's growing length.
                        if (oldLineCount <= i)
                        {
                            var polyline = lines[i].GenerateFrameworkElement(backgroundFill);
                            QuanenoCanvas.Children.Add(polyline);
                            oldLineCount++;
                        }
                        else
                        {
                            lines[i].UpdateFrameworkElement(oldLines[i], backgroundFill);
                        }
                    }
                    var oldTextCount = oldTexts.Count;
                    for (Int32 i = 0; i < texts.Count; i++)
                    {
                        if (oldTextCount <= i)
                        {
                            var textblock = texts[i].GenerateFrameworkElement(Brushes.White);
                            QuanenoCanvas.Children.Add(textblock);
                            oldTextCount++;
                        }
                        else
                        {
                            texts[i].UpdateFrameworkElement(oldTexts[i], Brushes.White);
                        }
                    }
                }
                return QuanenoCanvas;
            }
            catch
            {
            }
            // Exceptions are swallowed and fall through to the fallback canvas.
            return DefaultValue;
        }
        #endregion override function
    }
}
