using System;
using System.Globalization;
using System.Windows.Data;
using Quaneno.QWriter.Core;


namespace Q_Writer.ValueConverter
{
    public class DeviceEnumBoolInverseConverter : IValueConverter
    {
        /// <summary>
        /// The negation of DeviceEnumBoolConverter: a null parameter means Unknown and a null value
        /// means default(DeviceEnum). A string parameter throws InvalidCastException on unboxing.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DeviceEnum parameterEnum = DeviceEnum.Unknown;
            DeviceEnum argumentEnum = default(DeviceEnum);
            if (parameter != null)
            {
                parameterEnum = (DeviceEnum)parameter;
            }
            if (value != null)
            {
                argumentEnum = (DeviceEnum)value;
            }
            return !(argumentEnum == parameterEnum);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new object[] { Binding.DoNothing, Binding.DoNothing };
        }
    }
}
