/*
 * Formats a maximum value behind a localized title read from the //MaxValueTitle node of a bound
 * XmlDataProvider. The integer is shown in decimal with group separators when the radix is Dec,
 * otherwise in hexadecimal with an "H" suffix. Failed checks or exceptions give an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Quaneno.QSpeech.Factory;

namespace Quaneno.QSpeech.Core {
    class IntegerToSectionMaxMuteConverter : IMultiValueConverters {
        public IntegerToSectionMaxMuteConverter() : base(4, string.Empty) {
        }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            if (!VerifyValues(values) || !VerifyEnumTypes(values, new[] { 1 }) || !VerifyTypes(values, typeof(int), new[] { 0 }) || !VerifyTypes(values, typeof(XmlDataProvider), new[] { 2 })) {
                return DefaultValue;
            }
            var sourceMax = (int) values[0];
            var radixType = (RadixType) values[1];
            var xmlDataProvider = (XmlDataProvider) values[2];
            try {
                // Example: 4096 in Dec gives the title plus "4,096"; in any other radix it gives
                // the title plus "1000H". No format provider is passed, so group separators follow
                // the current culture.
                return string.Format(radixType == RadixType.Dec ? GuiFactory.GetXmlDataProviderString(xmlDataProvider, "//MaxValueTitle") + "{0:#,0}" : GuiFactory.GetXmlDataProviderString(xmlDataProvider, "//MaxValueTitle") + "{0:X}H", sourceMax);
            }
            catch {
                return DefaultValue;
            }
        }
    }
}
