/*
 * Labels a sync status: a true bool reads "Invert", while false, a non-bool, or a value
 * VerifyValue rejects reads the default "Normal".
 */
using System;
using System.Globalization;

namespace Quaneno.Quick_IO.Core
{
    internal class SyncStatusToStringConverter : IValueConverters<string>
    {
        public SyncStatusToStringConverter() : base("Normal")
        {

        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value) || value == null || value.GetType() != typeof(bool))
                {
                    return DefaultValue;
                }

                return (bool)value ? "Invert" : DefaultValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
