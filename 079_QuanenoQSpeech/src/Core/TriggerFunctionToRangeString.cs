/*
 * Builds a "<title> <value> Range" label by looking up the first bound value in the IDictionary
 * bound second. The converter parameter supplies the title and "OKY" is used when it is null or
 * empty. A missing key, a non-dictionary or failed checks give an empty string.
 */
using System;
using System.Collections;
using System.Globalization;

namespace Quaneno.QSpeech.Core {
    class TriggerFunctionToRangeString : IMultiValueConverters {
        public TriggerFunctionToRangeString()
            : base(2, string.Empty) {
        }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            try {
                if (!VerifyValues(values)) {
                    return DefaultValue;
                }
                var key = values[0];
                var dictionary = values[1] as IDictionary;
                if (dictionary == null) {
                    return DefaultValue;
                }
                var title = parameter == null ? null : string.Format("{0}", parameter);
                // Example: key 2 mapped to "K3" with no parameter gives "OKY K3 Range", and
                // parameter "IO" gives "IO K3 Range".
                return dictionary.Contains(key) ? string.Format("{0} {1} Range", string.IsNullOrEmpty(title) ? "OKY" : title, dictionary[key]) : string.Empty;
            }
            catch {
                return DefaultValue;
            }
        }
    }
}
