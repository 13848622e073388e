/*
 * Lets radio buttons bind to an enum: a button is checked when the bound value equals its
 * ConverterParameter. Checking returns the parameter. Unchecking returns Normal for SinkType,
 * Input for MicronPinType, or null for anything else.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsVALRATRA.ViewModel
{
    public class Ny7IoEnumToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object resultValue = null;
            if (parameter is SinkType)
            {
                resultValue = SinkType.Normal;
            }

            if (parameter is MicronPinType)
            {
                resultValue = MicronPinType.Input;
            }

            var curValue = value.Equals(true);
            return !curValue ? resultValue : parameter;
        }
    }
}
