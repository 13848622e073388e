/*
 * Extends the range label from TriggerFunctionToRangeString. The first two bound values go to that
 * converter. Unless the switch type is NON, the pin type name is appended in parentheses.
 */
using System;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core {
    class NY4TriggerFunctionToRangeString : IMultiValueConverters {
        public NY4TriggerFunctionToRangeString()
            : base(4, string.Empty) {
        }
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            try {
                if (!VerifyValues(values)) {
                    return DefaultValue;
                }
                var voiceMode = (SwitchType) values[2];
                var pinType = (PinType) values[3];
                var binding = new TriggerFunctionToRangeString().Convert(new object[] {values[0], values[1]}, targetType, parameter, culture);
                // Example: an inner result of "OKY 3 Range" with a switch other than NON becomes
                // "OKY 3 Range (" plus the pin type name plus ")". A cast failure on either enum
                // yields the empty default.
                return voiceMode == SwitchType.NON ? binding : string.Format("{0} ({1})", binding, pinType);
            }
            catch {
                return DefaultValue;
            }
        }
    }
}
