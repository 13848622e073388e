/*
 * Builds a Rect from two doubles, a width in values[0] and a height in values[1], with the
 * converter parameter choosing where it is placed.
 */
using Quaneno.Quick_IO.Gui;
using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.Quick_IO.Core
{
    internal class RectConvertor : IMultiValueConverters<Rect>
    {
        public RectConvertor() : base(2, new Rect()) { }
        
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values))
            {
                return DefaultValue;
            }

            try
            {
                // A parameter within Settings.TOLERANCE of 1 gives a rect from the origin that
                // covers the full width and height.
                if (Math.Abs(System.Convert.ToDouble(parameter) - 1.0) < Settings.TOLERANCE)
                {
                    return new Rect(0, 0, (double)values[0], (double)values[1]);
                }
                else
                {
                    // Any other parameter is the left edge; the rect is centred vertically on y 0
                    // and its right edge ends at the width plus 1. Values 200 and 50 with
                    // parameter 10 give Rect(10, -25, 191, 50). A null parameter converts to 0.
                    // Non-double values or a negative width throw, and the default is returned.
                    return new Rect(System.Convert.ToDouble(parameter), -((double)values[1] / 2), (double)values[0] - System.Convert.ToDouble(parameter) + 1, (double)values[1]);
                }
            }
            catch (Exception)
            {
                return DefaultValue;
            }
        }
    }
}
