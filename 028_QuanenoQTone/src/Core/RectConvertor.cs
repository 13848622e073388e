/*
 * Builds a Rect from a bound width and height and a numeric parameter X. An X of -1, compared
 * within Settings.TOLERANCE, gives the full rectangle at the origin. Any other X starts the
 * rectangle at X, centres it vertically on zero and makes it width minus X plus one wide.
 */
using Quaneno.QTone.Gui;
using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.QTone.Core
{
    internal class RectConvertor : IMultiValueConverters
    {
        public RectConvertor() : base(2, new Rect(0, 0, 0, 0)) { }

        public override Object Convert(Object[] values, Type targetType,
            Object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values)) return DefaultValue;

            try
            {
                if (Math.Abs(System.Convert.ToDouble(parameter) + 1d) < Settings.TOLERANCE)
                {
                    return new Rect(0, 0, (double)values[0], (double)values[1]);
                }

                // Example: width 100, height 20 and X 30 give Rect(30, -10, 71, 20). A negative
                // width makes Rect throw, and the catch returns the empty rectangle.
                Rect rect = new Rect(System.Convert.ToDouble(parameter), -(double)values[1] / 2d,
                    (double)values[0] - System.Convert.ToDouble(parameter) + 1d, (double)values[1]);
                return rect;
            }
            catch { return DefaultValue; }
        }
    }
}
