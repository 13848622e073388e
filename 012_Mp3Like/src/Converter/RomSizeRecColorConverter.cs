/*
 * Turns a numeric ratio into a vertical gradient fill: red above 1.0, green at 1.0 or below, and
 * transparent for null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Mp3Like.Converter
{
    public class RomSizeRecColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value == null)
            {
                return Brushes.Transparent;
            }

            // The value must be a boxed double, since unboxing an int or another type throws; 1.2
            // gives red, and exactly 1.0 stays green.
            if((double)value > 1.0)
            {
                return GetLinearGradientBrush("#FDFF4F4F", "#FDFF0000", 0.4, 1.0);
            }

            return GetLinearGradientBrush("#FF6DFB6D", "#FF35F435", 0.4, 1.0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Builds a top-to-bottom gradient in relative coordinates; the first stop at 0.4 makes the
        /// top 40% solid start colour, which then blends into the end colour at the bottom.
        /// </summary>
        private LinearGradientBrush GetLinearGradientBrush(string start, string end, double startOffset, double endOffset)
        {
            SolidColorBrush sb1 = new BrushConverter().ConvertFromString(start) as SolidColorBrush;
            SolidColorBrush sb2 = new BrushConverter().ConvertFromString(end) as SolidColorBrush;

            LinearGradientBrush lgb = new LinearGradientBrush();
            lgb.StartPoint = new Point(0, 0);
            lgb.EndPoint = new Point(0, 1);

            // If either colour doesn't convert to a SolidColorBrush, the brush is returned with no
            // stops, because stops are added only after both exist.
            if (sb1 == null)
            {
                return lgb;
            }

            GradientStop gs1 = new GradientStop();
            gs1.Color = sb1.Color;
            gs1.Offset = startOffset;

            if (sb2 == null)
            {
                return lgb;
            }

            GradientStop gs2 = new GradientStop();
            gs2.Color = sb2.Color;
            gs2.Offset = endOffset;

            lgb.GradientStops.Add(gs1);
            lgb.GradientStops.Add(gs2);

            return lgb;
        }
    }
}
