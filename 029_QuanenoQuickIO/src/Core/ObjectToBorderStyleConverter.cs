/*
 * Gives a WinForms BorderStyle for a bound value: FixedSingle when the value equals the converter
 * parameter, Fixed3D when it differs, and None when it is null or VerifyValue rejects it.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Quaneno.Quick_IO.Core
{
    internal class ObjectToBorderStyleConverter : IValueConverters<BorderStyle>
    {
        public ObjectToBorderStyleConverter() : base(BorderStyle.None)
        {

        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (VerifyValue(value) && value != null)
            {
                return value.Equals(parameter) ? BorderStyle.FixedSingle : BorderStyle.Fixed3D;
            }

            return DefaultValue;
        }
    }
}
