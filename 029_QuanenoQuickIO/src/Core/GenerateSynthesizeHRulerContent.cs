/*
 * Builds the horizontal ruler above a sample waveform on a navy canvas. It draws a baseline at the
 * bottom, a caption naming the view type at the left, and short ticks with labels for the inner
 * scale values. Labels read either the raw sample index or that index converted to whole
 * milliseconds, depending on ViewType. Labels are collected first and placed on the canvas only
 * after the loop, so in time view a label with the same millisecond value can be swapped for a
 * closer one. Labels that would cover the caption or an earlier label are dropped. A LayoutUpdated
 * hook calls CanvasToImage and detaches itself once that succeeds.
 */
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Quaneno.Quick_IO.Core
{
    internal class GenerateSynthesizeHRulerContent : AbstractCanvasContent
    {
        #region Properties

        /// <summary>
        /// Supplies Minimum, Maximum, Incremental, Range, offsets and the tick length.
        /// </summary>
        protected Linear_RulerProperties RulerProperties { get; }
        protected Size Size { get; private set; }
        protected ViewType ViewType { get; private set; }
        /// <summary>
        /// Only its length is checked here, as a gate for drawing; the sample values are not read.
        /// </summary>
        protected short[] SampleDatas { get; private set; }
        /// <summary>
        /// Divisor for the millisecond labels, so it is rejected when zero.
        /// </summary>
        protected int SampleRate { get; private set; }

        #endregion

        public GenerateSynthesizeHRulerContent(Linear_RulerProperties rulerProperties)
            : base(6, new QuanenoCanvas())
        {
            RulerProperties = rulerProperties;
            // A rejected call still shows the navy ruler background.
            DefaultValue.SetValue(System.Windows.Controls.Panel.BackgroundProperty, Brushes.Navy);
        }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Indexes 0, 2, 3 and 4 must have exactly these types; indexes 1 and 5 are not
                // inspected here.
                if (!VerifyValues(values) || values[0].GetType() != typeof(Size) ||
                    values[2].GetType() != typeof(ViewType) || values[3].GetType() != typeof(short[]) || values[4].GetType() != typeof(int))
                {
                    return DefaultValue;
                }
                Size = (Size)values[0];
                ViewType = (ViewType)values[2];
                SampleDatas = (short[])values[3];
                SampleRate = (int)values[4];
                if (Size.IsEmpty || SampleDatas.Length == 0 || SampleRate == 0)
                {
                    return DefaultValue;
                }

                var canvas = new QuanenoCanvas();
                canvas.SetValue(System.Windows.Controls.Panel.BackgroundProperty, Brushes.Navy);

                var polyline = new Polyline();
                polyline.SetValue(Shape.StrokeProperty, Brushes.White);
                polyline.SetValue(Shape.StrokeThicknessProperty, 1.0);
                polyline.SetValue(Shape.StrokeMiterLimitProperty, 1.0);
                polyline.SetValue(Polyline.PointsProperty, new PointCollection(new Point[]
                {
                    new Point(0, 0),
                    new Point(Size.Width,0),
                }));
                // The baseline is a two-point polyline shifted down to the bottom edge by
                // Canvas.Top.
                polyline.SetValue(Canvas.TopProperty, (double)Size.Height);
                polyline.SetValue(Canvas.LeftProperty, (double)0);
                polyline.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                canvas.Children.Add(polyline);

                var testTextBlock = new TextBlock
                {
                    Text = GuiFactory.GetText(ViewType),
                    Foreground = new SolidColorBrush(Colors.White)
                };
                var captionText = new FormattedText(
                    testTextBlock.Text,
                    CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    Settings.FontTypeface,
                    12.0,
                    Brushes.White,
                    VisualTreeHelper.GetDpi(testTextBlock).PixelsPerDip);
                // Text bottoms sit 3 px above the tick tops; the caption and every label subtract
                // their own height from this value.
                var top = Size.Height - RulerProperties.ScaleLength - 3.0;
                testTextBlock.SetValue(Canvas.LeftProperty, 1.0);
                testTextBlock.SetValue(Canvas.TopProperty, top - captionText.Height);
                canvas.Children.Add(testTextBlock);

                var endPos = Size.Width - RulerProperties.EndOffset;
                var per = (Size.Width - RulerProperties.TotalOffset) / RulerProperties.Range;
                var actTop = Size.Height - RulerProperties.ScaleLength;
                // Right edge of the caption; any label starting left of it is skipped so it cannot
                // cover the caption.
                var startPos = 1.0 + captionText.Width;
                var textBlocks = new List<TextBlock>();
                // LastCeilValue and LastDRatio keep the rounded and raw milliseconds of the last
                // kept time label, with -1 meaning none yet.
                int LastCeilValue = -1;
                double LastDRatio = -1;
                // Right edge of the last kept label plus a 2 px gap.
                double rangeEndPos = 0;
                for (int value = RulerProperties.Minimum;
                     value <= RulerProperties.Maximum;
                     value += RulerProperties.Incremental)
                {
                    // The end values get no tick or label.
                    if (value == RulerProperties.Minimum || value == RulerProperties.Maximum)
                    {
                        continue;
                    }

                    var p = per * (value - RulerProperties.Minimum) + RulerProperties.StartOffset;

                    if (Math.Round(p - RulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0 &&
                        Math.Round(endPos - p, 4, MidpointRounding.AwayFromZero) >= 0)
                    {
                        var line = new Polyline();
                        line.SetValue(Shape.StrokeProperty, Brushes.White);
                        line.SetValue(Shape.StrokeThicknessProperty, 1.0);
                        line.SetValue(Shape.StrokeMiterLimitProperty, 1.0);
                        line.SetValue(Polyline.PointsProperty, new PointCollection(new Point[]
                        {
                            new Point(0, 0),
                            new Point(0, Size.Height),
                        }));
                        // Each tick starts ScaleLength above the bottom and is drawn Size.Height
                        // long from there.
                        line.SetValue(Canvas.TopProperty, actTop);
                        line.SetValue(Canvas.LeftProperty, p);
                        line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                        canvas.Children.Add(line);

                        // Example: value 24 at SampleRate 48000 is 0.5 ms, which rounds away from
                        // zero to 1; value 72 is 1.5 ms and becomes 2.
                        var valueTime = (double)value / (double)SampleRate * 1000.0;

                        var curValue = (ViewType == ViewType.Time) ? (int)(Math.Round(valueTime, MidpointRounding.AwayFromZero)) : (int)value;

                        var textBlock = new TextBlock
                        {
                            Text = curValue.ToString(CultureInfo.InvariantCulture) ?? "",
                            Foreground = new SolidColorBrush(Colors.White)
                        };
                        var formatText = new FormattedText(
                            textBlock.Text,
                            CultureInfo.CurrentUICulture,
                            FlowDirection.LeftToRight,
                            Settings.FontTypeface,
                            12.0,
                            Brushes.White,
                            VisualTreeHelper.GetDpi(textBlock).PixelsPerDip);

                        var left = p - formatText.Width / 2.0;
                        // A label that would run past the right edge is pulled back so it ends
                        // exactly at Size.Width.
                        if (left + formatText.Width > Size.Width)
                        {
                            left = Size.Width - formatText.Width;
                        }

                        // Skipped labels still keep their tick, since the tick was already added.
                        if (left < startPos || left < rangeEndPos)
                        {
                            continue;
                        }

                        textBlock.SetValue(Canvas.LeftProperty, left);
                        textBlock.SetValue(Canvas.TopProperty, top - formatText.Height);
                        // A label whose left edge equals startPos passes the skip test above but
                        // is still not kept.
                        if (left > startPos)
                        {
                            if (ViewType == ViewType.Sample)
                            {
                                textBlocks.Add(textBlock);
                                rangeEndPos = left + formatText.Width + 2.0;
                            }
                            else
                            {
                                // When two kept positions round to the same millisecond, the one
                                // whose raw time is nearer that integer wins. For example, 0.833
                                // and 1.042 ms both show 1, and 1.042 replaces the earlier label
                                // because 0.042 is less than 0.167.
                                if (LastCeilValue != -1 && LastCeilValue == curValue)
                                {
                                    if (Math.Abs(LastDRatio - LastCeilValue) > Math.Abs(valueTime - LastCeilValue))
                                    {
                                        textBlocks.RemoveAt(textBlocks.Count - 1);
                                        textBlocks.Add(textBlock);
                                        rangeEndPos = left + formatText.Width + 2.0;
                                    }
                                }
                                else
                                {
                                    textBlocks.Add(textBlock);
                                    rangeEndPos = left + formatText.Width + 2.0;
                                }
                                // Updated for every time label that reaches this point, whether or
                                // not it replaced the previous one.
                                LastCeilValue = curValue;
                                LastDRatio = valueTime;
                            }
                        }
                    }
                }

                // Added only now so that a replaced label never reaches the canvas.
                foreach (var textBlock in textBlocks)
                {
                    canvas.Children.Add(textBlock);
                }

                // Once CanvasToImage returns true, all LayoutUpdated handlers are removed so the
                // work is not repeated.
                canvas.LayoutUpdated += (sender, args) =>
                {
                    if (CanvasToImage(canvas))
                    {
                        canvas.RemoveAllLayoutUpdatedEvents();
                    }
                };

                return canvas;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
