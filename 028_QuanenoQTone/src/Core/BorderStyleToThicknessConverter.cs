/*
 * Converts a Windows Forms BorderStyle into a WPF Thickness. A Boolean parameter picks which edge
 * pair carries the line. Other styles, other value types or a non-Thickness target give zero
 * thickness.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Forms;

namespace Quaneno.QTone.Core
{
    internal class BorderStyleToThicknessConverter : IValueConverters
    {
        public BorderStyleToThicknessConverter() : base(new Thickness(0d)) { }

        public override object Convert(Object value, Type targetType,
            Object parameter, System.Globalization.CultureInfo culture)
        {
            if (!VerifyValue(value)) return DefaultValue;

            if (value.GetType() != typeof(BorderStyle) || targetType != typeof(Thickness))
                return DefaultValue;

            switch ((BorderStyle)value)
            {
                case BorderStyle.FixedSingle:
                    // Thickness runs left, top, right, bottom, so true draws left and top and
                    // false draws right and bottom; Fixed3D swaps this. The parameter must be a
                    // boxed Boolean, and nothing here catches a failed cast.
                    return (bool)parameter ? new Thickness(1, 1, 0, 0) : new Thickness(0, 0, 1, 1);
                case BorderStyle.Fixed3D:
                    return (bool)parameter ? new Thickness(0, 0, 1, 1) : new Thickness(1, 1, 0, 0);
            }

            return DefaultValue;
        }
    }
}
