/*
 * Builds a WPF Canvas for a segmented ruler strip from four bound values: two counts, the strip
 * size and a starting pin number. Convert first draws white vertical separators between segments.
 * It then measures every label StartPin + i to find one font size that fits all segments, and
 * places the labels centred at that size. It finishes with a white top and left edge and a black
 * bottom and right edge. A type mismatch, an empty size or any exception yields the shared
 * DefaultValue canvas instead.
 */
using Quaneno.Quick_IO.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Multi-value converter with four input slots; the base receives that length and a
    /// QuanenoCanvas that is returned whenever input is rejected.
    /// </summary>
    internal class GenerateAnimatorComSegVerticalRulerContent : IMultiValueConverters<Canvas>
    {
        /// <summary>
        /// These hold the inputs of the latest Convert call and are overwritten on every call.
        /// </summary>
        protected int CommonCount { get; private set; }
        protected int SegmentCount { get; private set; }
        protected Size Size { get; private set; }
        protected int StartPin { get; private set; }

        public GenerateAnimatorComSegVerticalRulerContent() : base(length:4, defaultValue:new QuanenoCanvas()) { }

        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Types are compared exactly with GetType, so the slots must hold int, int, Size
                // and int in that order; a null slot throws from GetType and ends in the catch.
                if (VerifyValues(values) && values[0].GetType() == typeof(int) && values[1].GetType() == typeof(int) && values[2].GetType() == typeof(Size) && values[3].GetType() == typeof(int))
                {
                    CommonCount = (int)values[0];
                    SegmentCount = (int)values[1];
                    Size = (Size)values[2];
                    StartPin = (int)values[3];

                    // Only Size.Empty is caught here; a 0 by 0 size passes and produces segments
                    // of zero width.
                    if (Size.IsEmpty)
                    {
                        return DefaultValue;
                    }

                    var canvas = new QuanenoCanvas();

                    // This is plain double division. With SegmentCount 0 it is infinity, nothing
                    // is drawn, and levels.Min() later throws on the empty list, so DefaultValue
                    // is returned. For example, a width of 160 with 8 segments gives 20 per
                    // segment.
                    double segWidth = Size.Width / SegmentCount;

                    // Starting at 1 draws only the SegmentCount - 1 inner boundaries, because the
                    // outer edges come from topPath and rightPath. The points run from y 1 to
                    // Height - 1 to meet those border lines.
                    for (int i = 1; i < SegmentCount; i++)
                    {
                        Polyline seperator = new Polyline()
                        {
                            Stroke = Brushes.White,
                            StrokeThickness = 1,
                            Points = new PointCollection()
                            {
                                new Point(i * segWidth, 1),
                                new Point(i * segWidth, Size.Height - 1),
                            },
                        };
                        seperator.SetValue(Canvas.TopProperty, 0.0);
                        seperator.SetValue(Canvas.LeftProperty, 0.0);
                        seperator.SnapsToDevicePixels = false;

                        canvas.Children.Add(seperator);
                    }

                    var levels = new List<double>();

                    // This first pass only measures: the largest fitting size of each label is
                    // collected so one shared size can be chosen.
                    for (int i = 0; i < SegmentCount; i++)
                    {
                        string txt = string.Format("{0}", StartPin + i);
                        double fontSize = 12;

                        var tmpT = new FormattedText(
                            txt,
                            System.Globalization.CultureInfo.CurrentUICulture,
                            FlowDirection.LeftToRight,
                            Settings.FontTypeface,
                            fontSize,
                            Brushes.Black,
                            VisualTreeHelper.GetDpi(canvas).PixelsPerDip);

                        // Shrinks in 0.1 steps from 12 until the text plus 2 units of margin fits
                        // in a segment; the floor test stops it near 2 even if the label still
                        // does not fit.
                        while (segWidth < tmpT.Width + 2 && fontSize >= 2)
                        {
                            fontSize -= 0.1;

                            tmpT = new FormattedText(
                                txt,
                                System.Globalization.CultureInfo.CurrentUICulture,
                                FlowDirection.LeftToRight,
                                Settings.FontTypeface,
                                fontSize,
                                Brushes.Black,
                                VisualTreeHelper.GetDpi(canvas).PixelsPerDip);
                        }

                        levels.Add(fontSize);
                    }

                    // The smallest fitting size is used for every label so all numbers render at
                    // one size; the widest label decides it.
                    double level = levels.Min();

                    for (int i = 0; i < SegmentCount; i++)
                    {
                        var tb = new TextBlock()
                        {
                            Text = string.Format("{0}", StartPin + i),
                            FontFamily = Settings.FontFamily
                        };

                        // Re-measures at the shared size to get the width and height used for
                        // centring below.
                        var txt = new FormattedText(
                            tb.Text,
                            System.Globalization.CultureInfo.CurrentUICulture,
                            FlowDirection.LeftToRight,
                            Settings.FontTypeface,
                            level,
                            Brushes.Black,
                            VisualTreeHelper.GetDpi(tb).PixelsPerDip);

                        tb.FontSize = level;

                        // Centres the label in its segment: with segWidth 20, i 3 and a measured
                        // width of 12, Left is 60 + 4 = 64. Top centres it vertically the same
                        // way.
                        tb.SetValue(Canvas.LeftProperty, i * segWidth + (segWidth - txt.Width) / 2);
                        tb.SetValue(Canvas.TopProperty, (Size.Height - txt.Height) / 2);

                        canvas.Children.Add(tb);
                    }

                    // Added after the separators and labels so the border draws above them; the
                    // points run right to left along y 1, then down the left side at x 0.
                    Polyline topPath = new Polyline()
                    {
                        Stroke = Brushes.White,
                        StrokeThickness = 1,
                        Points = new PointCollection()
                        {
                            new Point(Size.Width, 1),
                            new Point(0, 1),
                            new Point(0, Size.Height - 1),
                        },
                    };
                    topPath.SetValue(Canvas.TopProperty, 0.0);
                    topPath.SetValue(Canvas.LeftProperty, 0.0);
                    topPath.SnapsToDevicePixels = false;

                    canvas.Children.Add(topPath);

                    // Black bottom edge at Height - 1 and right edge at x Width, paired with the
                    // white top and left edges.
                    Polyline rightPath = new Polyline()
                    {
                        Stroke = Brushes.Black,
                        StrokeThickness = 1,
                        Points = new PointCollection()
                        {
                            new Point(0, Size.Height - 1),
                            new Point(Size.Width, Size.Height - 1),
                            new Point(Size.Width, 0),
                        },
                    };
                    rightPath.SetValue(Canvas.TopProperty, 0.0);
                    rightPath.SetValue(Canvas.LeftProperty, 0.0);
                    rightPath.SnapsToDevicePixels = false;

                    canvas.Children.Add(rightPath);

                    return canvas;
                }
                return DefaultValue;
            }
            catch
            {
                // Any exception, including Min on an empty list when SegmentCount is 0, returns
                // the fallback instead of reaching the binding.
                return DefaultValue;
            }
        }
    }
}
