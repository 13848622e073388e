/*
 * Picks a background brush for a pin from its IOPinUsedType, using a static table that covers only
 * the GPIO and key-matrix input and output kinds. Null input and every other pin kind give null,
 * which leaves the bound property with no brush. Converting back throws.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using SC = Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.View.IO.Converter
{
    class IoToBrushConverter : IValueConverter

    {
        static readonly Dictionary<SC::IOPinUsedType, Brush> _dict = new()
        {
            { SC::IOPinUsedType.GpioInput, Brushes.Lavender },
            { SC::IOPinUsedType.GpioOutput, Brushes.PaleGoldenrod },

            { SC::IOPinUsedType.KeyMatrixInput, Brushes.LavenderBlush },
            { SC::IOPinUsedType.KeyMatrixOutput, Brushes.Ivory },
        };

        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Checked before the cast, because unboxing null to the enum would throw.
            if (value == null)
            {
                return null;
            }

            var v = (SC::IOPinUsedType)value;

            if (_dict.ContainsKey(v))
            {
                return _dict[v];
            }

            // Touch, default and PWM pins end up here and get no brush.
            return null;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
