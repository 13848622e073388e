using System;
using System.Globalization;
using System.Windows.Data;
using Quaneno.QWriter.Core;


namespace Q_Writer.ValueConverter
{
    public class DeviceEnumBoolConverter : IValueConverter
    {
        /// <summary>
        /// A null parameter compares against DeviceEnum.Unknown and a null value against
        /// default(DeviceEnum). A non-enum parameter such as a plain XAML string throws
        /// InvalidCastException.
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
            return argumentEnum == parameterEnum;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new object[] { Binding.DoNothing, Binding.DoNothing };
        }
    }
}
