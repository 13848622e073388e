/*
 * Builds a vertical gradient brush from two byte inputs used as hue and saturation: black at the
 * bottom, that colour at a luminosity of 120 in the middle, and white at the top. On invalid input
 * or any exception it returns DefaultValue.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Util;
using System;
using System.Windows;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Gui
{
    internal class GenerateSynthesizeColorPickerLuminosityBorder : IMultiValueConverters<SolidColorBrush>
    {
        protected HSLColor HSLColor { get; private set; }
        public GenerateSynthesizeColorPickerLuminosityBorder() : base(2, Brushes.White)
        {
        }

        public override object Convert(object[] values, Type targetType, object parameter, global::System.Globalization.CultureInfo culture)
        {
            try
            {
                // Both values must be boxed bytes exactly; a boxed int fails this check.
                if (!VerifyValues(values) || values[0].GetType() != typeof(byte) || values[1].GetType() != typeof(byte)) return DefaultValue;
                HSLColor = new HSLColor((byte)values[0], (byte)values[1], 120);
                // Hue is divided by 239, and saturation and luminosity by 240, before the RGB
                // conversion. The resulting colour becomes the middle stop at offset 0.5.
                var convert = GuiCalculateUtil.HSLToRGB(HSLColor.Hue.Value / 239d, HSLColor.Saturation.Value / 240d, HSLColor.Luminosity.Value / 240d);
                var Brush = new LinearGradientBrush() { StartPoint = new Point(0, 1), EndPoint = new Point(0, 0) };
                Brush.GradientStops.Add(new GradientStop(Color.FromScRgb(1, 0, 0, 0), 0));
                Brush.GradientStops.Add(new GradientStop(convert, 0.5));
                Brush.GradientStops.Add(new GradientStop(Color.FromScRgb(1, 1, 1, 1), 1));
                return Brush;
            }
            catch (Exception)
            {
                return DefaultValue;
            }
        }
    }
}
