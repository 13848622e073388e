/*
 * Turns an IOPinUsedType value into a display label for WPF bindings, using one table shared by
 * every instance. Values missing from the table show as a dash, and converting back throws.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using SC = Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.View.IO.Converter
{
    class IOPinUsedConverter : IValueConverter
    {
        /// <summary>
        /// Static, so it is built once, on first use of the type, and then reused by all
        /// converters.
        /// </summary>
        static Dictionary<SC::IOPinUsedType, string> _dict { get; } = new()
        {

                { SC::IOPinUsedType.Touch, "Touch-Key" },
                { SC::IOPinUsedType.DefaultIO, "Normal-IO" },
                { SC::IOPinUsedType.PWMIO, "PWM-IO" },

                { SC::IOPinUsedType.GpioInput, "Input" },
                { SC::IOPinUsedType.GpioOutput, "Output" },
                { SC::IOPinUsedType.KeyMatrixInput, "Matrix Input" },
                { SC::IOPinUsedType.KeyMatrixOutput, "Matrix Output" },
        };


        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing cast: null or another boxed type throws rather than giving the dash.
            var v = (Core.IOPinUsedType)value;

            if (_dict.ContainsKey(v))
            {
                return _dict[v];
            }

            return "-";
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
