/*
 * Formats a bandwidth held as a long by dividing it by 1000 and showing one decimal, for example
 * 48000 → "48.0". Zero or a value that is not a long gives DefaultValue.
 */
using System;
using System.Globalization;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// Bandwidth to Double String Converter
    /// </summary>
    internal class BandwidthToDoubleStringConverter : IValueConverters
    {
        #region Constructor

        public BandwidthToDoubleStringConverter() : base(string.Empty) { }

        #endregion

        #region Implementation of IValueConverters

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed long passes; a boxed int of the same number fails this check.
            if (!VerifyValue(value) || value?.GetType() != typeof(long))
                return DefaultValue;

            try
            {
                long longValue = (long)value;

                // string.Format uses the current culture, not the culture argument, for the
                // decimal separator. For example, 12345 → 12.345 → "12.3".
                return longValue == 0 ? DefaultValue : string.Format("{0:0.0}", longValue / 1000D);
            }
            catch
            {
                return DefaultValue;
            }
        }

        #endregion
    }
}
