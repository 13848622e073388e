/*
 * Maps a WinForms BorderStyle value to a WPF Thickness, with a boolean converter parameter
 * choosing which pair of edges gets a width of 1. FixedSingle and Fixed3D give opposite edge pairs
 * for the same parameter. None, unknown styles and invalid input give an all-zero Thickness.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.Quick_IO.Core
{
    internal class BorderStyleToThicknessConverter : IValueConverters<Thickness>
    {

        public BorderStyleToThicknessConverter() : base(new Thickness())
        {
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Input that is null or is not a BorderStyle, and a missing parameter, fall back to
            // the zero Thickness given to the base constructor.
            if(!VerifyValue(value) || value is null || parameter is null || value.GetType() != typeof(System.Windows.Forms.BorderStyle))
            {
                return DefaultValue;
            }
            switch ((System.Windows.Forms.BorderStyle)value)
            {
                case System.Windows.Forms.BorderStyle.None:
                    break;
                case System.Windows.Forms.BorderStyle.FixedSingle:
                    // FixedSingle with parameter true gives left and top 1 (1,1,0,0). With false
                    // it gives right and bottom 1 (0,0,1,1). Fixed3D swaps these two results.
                    return (bool)parameter ? new Thickness(1, 1, 0, 0) : new Thickness(0, 0, 1, 1);
                case System.Windows.Forms.BorderStyle.Fixed3D:
                    return (bool)parameter ? new Thickness(0, 0, 1, 1) : new Thickness(1, 1, 0, 0);
                default:
                    break;
            }
            return DefaultValue;
        }
    }
}
