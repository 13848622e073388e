/*
 * Converts between an integer frequency in hertz and a kilohertz string with three decimals, in
 * both binding directions.
 */
namespace Quaneno.Audio.Gui.Core;
using Quaneno.Core;
using Quaneno.Gui;
using System;
using System.Globalization;

/// <summary>
/// <see cref="IValueConverter"/> that takes <see cref="int"/> and returns <see cref="string"/>.<br/>
/// from <see cref="int"/> (Hz) to <see cref="string"/> (Kilo Hz).<br/>
/// and reverse.
/// </summary>
internal class FrequencyToStringConverter : IValueConverters {

    public FrequencyToStringConverter() : base(string.Empty) {

    }

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
        try {
            if(!VerifyValue(value)) return DefaultValue;
            if(value?.GetType() != typeof(int)) return DefaultValue;
            int value1 = (int)value;
            // Divides by 1000 as a double and formats with N3 in the current culture, so 1500
            // becomes "1.500".
            return string.Format("{0:N3}", (double)value1 / 1000);
        }
        catch {
            return DefaultValue;
        }
    }

    public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
        try {
            if(!VerifyValue(value)) return 1;
            if(value?.GetType() != typeof(string)) return 1;
            // A parse failure or a negative value gives 1. Otherwise the kilohertz value is
            // multiplied by 1000 and rounded to int, so "2.5" gives 2500.
            return StringUtils.TryParseDouble((string)value, out double value1, 1024) && value1 >= 0 ? System.Convert.ToInt32(Math.Round(value1 * 1000, 0)) : 1;
        }
        catch {
            return 1;
        }
    }
}
