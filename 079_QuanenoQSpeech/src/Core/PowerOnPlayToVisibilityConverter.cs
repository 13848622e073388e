/*
 * Shows an element only when the switch type is not NON and the bound power-on status equals the
 * StepTableType given as the converter parameter. Every other case, including failed checks,
 * yields Hidden.
 */
using System;
using System.Globalization;
using System.Windows;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core {
    class PowerOnPlayToVisibilityConverter : IMultiValueConverters {
        public PowerOnPlayToVisibilityConverter() : base(2, Visibility.Hidden) {
        }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            try {
                // A null or non-enum parameter returns Hidden before any cast is attempted.
                if (!VerifyValues(values)||!VerifyEnumTypes(values,new[] {0,1}) || parameter == null || !parameter.GetType().IsEnum) {
                    return DefaultValue;
                }
                if (parameter == null) {
                    return DefaultValue;
                }
                var naySwitch = (SwitchType)values[0];
                var powerOnStatus = (StepTableType) values[1];
                var parameterValue = (StepTableType) parameter;
                // Example: switch NON hides the element regardless of status. Otherwise a status
                // equal to the parameter shows it, and any other status hides it.
                return naySwitch== SwitchType.NON ? Visibility.Hidden : (powerOnStatus== parameterValue ? Visibility.Visible:Visibility.Hidden);
            }
            catch {
                return DefaultValue;
            }
        }
    }
}
