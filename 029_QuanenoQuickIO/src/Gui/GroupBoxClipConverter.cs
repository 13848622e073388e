/*
 * Builds the clip outline for a group box from five bound values: width, height, header text
 * width, a Thickness whose Left gives the header's x offset, and the header text. With no text the
 * figure is the plain Width×Height rectangle. With text, the top edge detours around a strip 2
 * units deep, spanning Left to Left + TextWidth, which is left outside the figure. Values that
 * fail the checks, and any exception, give DefaultValue instead of a geometry.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Gui
{
    internal class GroupBoxClipConverter : Core.IMultiValueConverters<PathGeometry>
    {
        /// <summary>
        /// Each Convert call overwrites these, so they only ever hold the inputs of the most recent
        /// successful conversion.
        /// </summary>
        protected double Width { get; private set; }
        protected double Height { get; private set; }
        protected double TextWidth { get; private set; }
        protected double Left { get; private set; }
        protected string Text { get; private set; }

        public GroupBoxClipConverter() : base(5, new PathGeometry()) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The type tests are exact, so a boxed int in slots 0–2 fails the double test and
                // gives DefaultValue. A null element throws on GetType, and the catch below turns
                // that into DefaultValue as well.
                if (!VerifyValues(values)
                    || values[0].GetType() != typeof(double)
                    || values[1].GetType() != typeof(double)
                    || values[2].GetType() != typeof(double)
                    || values[3].GetType() != typeof(Thickness)
                    || values[4].GetType() != typeof(string)) return DefaultValue;
                Width = (double)values[0];
                Height = (double)values[1];
                TextWidth = (double)values[2];
                // Only the left part of the Thickness is used, as the x where the header strip
                // starts.
                Left = ((Thickness)values[3]).Left;
                Text = (string)values[4];
                var myPathGeometry = new PathGeometry();
                if (string.IsNullOrEmpty(Text))
                {
                    myPathGeometry.Figures.Add(new PathFigure
                    {
                        StartPoint = new Point(0, 0),
                        Segments = new PathSegmentCollection
                        {
                            new LineSegment { Point = new Point(0, Height) },
                            new LineSegment { Point = new Point(Width, Height) },
                            new LineSegment { Point = new Point(Width, 0) },
                            new LineSegment { Point = new Point(0, 0) }
                        }
                    });
                }
                else
                {
                    // Example: Width 200, Height 100, Left 8, TextWidth 40 traces
                    // (0,0)→(0,100)→(200,100)→(200,0)→(48,0)→(48,2)→(8,2)→(8,0)→(0,0). The band x
                    // 8..48, y 0..2 falls outside the figure.
                    myPathGeometry.Figures.Add(new PathFigure
                    {
                        StartPoint = new Point(0, 0),
                        Segments = new PathSegmentCollection
                        {
                            new LineSegment { Point = new Point(0, Height) },
                            new LineSegment { Point = new Point(Width, Height) },
                            new LineSegment { Point = new Point(Width, 0) },
                            new LineSegment { Point = new Point(Left + TextWidth, 0) },
                            new LineSegment { Point = new Point(Left + TextWidth, 2) },
                            new LineSegment { Point = new Point(Left, 2) },
                            new LineSegment { Point = new Point(Left, 0) },
                            new LineSegment { Point = new Point(0, 0) }
                        }
                    });
                }
                return myPathGeometry;
            }
            catch
            {
                // Any failure while reading or building falls back to the same value as rejected
                // input, so the binding never sees an exception.
                return DefaultValue;
            }
        }
    }
}
