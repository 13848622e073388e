/*
 * Formats a millisecond count as text. Values below 1000 stay in milliseconds, and larger ones
 * switch to seconds with three decimals.
 */
using System;
using System.Globalization;
using Quaneno.Globalization;
using Quaneno.Util;

namespace Quaneno.VoiceEncoder.Core
{
    internal class MuteLengthToTextStringConverter : IValueConverters
    {
        #region 建構函式

        public MuteLengthToTextStringConverter()
            : base("0 ms")
        { }

        #endregion

        #region 轉換函式

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            #region 先驗證來源值

            if (!VerifyValue(value)) return DefaultValue;

            #endregion

            try
            {
                var temp = (int)value;

                // 250 gives "250 ms", 999 gives "999 ms" and 1500 gives "1.500 s". Negative counts
                // also stay in ms. The decimal separator follows the current culture, and a
                // non-int value throws into "0 ms".
                return (temp < 1000) ? string.Format("{0} ms", temp) : string.Format("{0:0.000} s", temp / 1000.0);
            }
            catch
            {
                return DefaultValue;
            }
        }

        #endregion
    }
}
