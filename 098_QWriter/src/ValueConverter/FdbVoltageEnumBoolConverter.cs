/*
 * Returns true when the bound FdbVoltageEnum equals the enum passed as parameter. A null parameter
 * counts as None and a null value as default(FdbVoltageEnum).
 */
using Quaneno.QWriter.Core;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Q_Writer.ValueConverter
{
    public class FdbVoltageEnumBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            FdbVoltageEnum parameterEnum = FdbVoltageEnum.None;
            FdbVoltageEnum argumentEnum = default(FdbVoltageEnum);
            if (parameter != null)
            {
                parameterEnum = (FdbVoltageEnum)parameter;
            }
            if (value != null)
            {
                argumentEnum = (FdbVoltageEnum)value;
            }
            return (argumentEnum == parameterEnum);
        }

        /// <summary>
        /// The incoming value is ignored; a non-null parameter is returned unboxed as
        /// FdbVoltageEnum.
        /// </summary>
        public object ConvertBack(object value,Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter != null)
            {
                return (FdbVoltageEnum)parameter;
            }
            return new ArgumentException("Not FdbVoltageEnum");
        }
    }
}
