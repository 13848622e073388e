/*
 * Turns a Windows Forms BorderStyle into a WPF Thickness that draws a one-unit line on one pair of
 * edges. A boolean binding parameter picks which pair.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Forms;

namespace Quaneno.VoiceEncoder.Core
{
    internal class BorderStyleToThicknessConverter : IValueConverters
    {
        public BorderStyleToThicknessConverter()
            : base(new Thickness(0, 0, 0, 0))
        { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value)) return DefaultValue;

            // Thickness arguments are left, top, right, bottom. FixedSingle with a true parameter
            // draws left and top, and false draws right and bottom. Fixed3D swaps the two. None
            // falls through to the zero default. The parameter must be a boxed bool, and the cast
            // has no try around it.
            switch ((BorderStyle)value)
            {
                case BorderStyle.FixedSingle:
                    return ((bool)parameter) ? new Thickness(1, 1, 0, 0) : new Thickness(0, 0, 1, 1);
                case BorderStyle.Fixed3D:
                    return ((bool)parameter) ? new Thickness(0, 0, 1, 1) : new Thickness(1, 1, 0, 0);
            }
            return DefaultValue;
        }
    }
}
