/*
 * Builds a mode tab header from a switch type, a pin type and a Boolean parameter. A false
 * parameter gives 1st Mode with GND, and true gives 2nd Mode with VDD. The pin part is added only
 * when the switch type is not Normal.
 */
using Quaneno.Bin.Core.Options;
using System;
using System.Globalization;

namespace Quaneno.QTone.Core
{
    // <MultiBinding Converter="{converter:ModeSwitchToModeStringConverter}"
    // ConverterParameter="{Binding RelativeSource={RelativeSource AncestorType={x:Type TabItem}},Path=IsSelected}">
    // <Binding Path="OptionSet.ModeSwitchType"/><Binding Path="Type"/>
    // </MultiBinding>
    internal class ModeSwitchToModeStringConverter : IMultiValueConverters
    {
        public ModeSwitchToModeStringConverter() : base(2, string.Empty) { }

        public override Object Convert(Object[] values, Type targetType,
            Object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values)) return DefaultValue;

                SwitchType modeSwitch = (SwitchType)values[0];
                PinType key = (PinType)values[1];
                // The parameter is inverted, and Convert.ToBoolean reads null as false, so a
                // missing parameter selects 1st Mode. Example: a pin X, a non-Normal switch and a
                // false parameter give 1st Mode (X to GND).
                Boolean isSelected = !System.Convert.ToBoolean(parameter);

                string modeName = isSelected ? "1st Mode" : "2nd Mode";
                string modeState = isSelected ? "GND" : "VDD";

                return modeSwitch != SwitchType.Normal ? $"{modeName} ({key} to {modeState})" : $"{modeName}";
            }
            catch { return DefaultValue; }
        }
    }
}
