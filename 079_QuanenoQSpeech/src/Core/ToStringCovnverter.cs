/*
 * Formats any value that passes the base check as a string, and returns an empty string otherwise.
 */
using System;
using System.Globalization;

namespace Quaneno.QSpeech.Core {
    class ToStringCovnverter : IValueConverters {
        public ToStringCovnverter() : base(string.Empty) {
        }
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (VerifyValue(value)) {
                // No format provider is passed, so numbers use the current thread culture, not the
                // culture argument.
                return string.Format("{0}", value);
            }
            return DefaultValue;
        }
    }
}
