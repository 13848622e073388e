/*
 * Builds a Rect from a bound width and height. With a parameter of 1 (within TOLERANCE) it covers
 * the full size from the origin. Otherwise it starts at x = parameter, is centred vertically on y
 * = 0, and is parameter - 1 narrower than the width.
 */
using System.Globalization;
using System.Windows;
using System.Linq;

namespace Quaneno.QSpeech.Core {
    class RectConvertor : IMultiValueConverters {
        public RectConvertor() : base(2, new Rect(0, 0, 0, 0)) { }
        public override object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture) {
            if (!VerifyValues(values) || values.Any(value => value.GetType() != typeof(double))) {
                return DefaultValue;
            }
            try {
                if (System.Math.Abs(System.Convert.ToDouble(parameter) - 1.0) < Quaneno.QSpeech.Gui.Settings.TOLERANCE) {
                    return new Rect(0, 0, (double) values[0], (double) values[1]);
                }
                // Example: width 100, height 20 and parameter 10 give Rect(10, -10, 91, 20). A
                // null parameter converts to 0, giving Rect(0, -10, 101, 20). A width that comes
                // out negative makes Rect throw, and the catch returns the empty rect.
                return new Rect(System.Convert.ToDouble(parameter), -((double) values[1]/2),
                    (double) values[0] - System.Convert.ToDouble(parameter) + 1, (double) values[1]);
            }
            catch (System.Exception) {
                return DefaultValue;
            }
        }
    }
}
