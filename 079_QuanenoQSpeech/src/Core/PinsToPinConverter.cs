/*
 * Looks up the second bound value as a key in the IDictionary bound first and returns that entry
 * as an IPin. A missing key, failed checks or exceptions give null.
 */
using System.Linq;
using System.Globalization;
using System;
using System.Collections;
namespace Quaneno.QSpeech.Core {
    class PinsToPinConverter : IMultiValueConverters {
        public PinsToPinConverter() : base(2,null) {
        }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            if (!VerifyValues(values) || !VerifyInterfaceTypes(values, typeof(System.Collections.IDictionary), new[] { 0 })) {
                return DefaultValue;
            }
            try {
                var dictionary = (IDictionary) values[0];
                if (!dictionary.Contains(values[1])) {
                    return DefaultValue;
                }
                // The cast to IPin throws for an entry of another type, and the catch then returns
                // null.
                return (IPin) dictionary[values[1]];
            }
            catch {
                return DefaultValue;
            }
        }
    }
}
