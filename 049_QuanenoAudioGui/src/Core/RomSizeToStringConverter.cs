/*
 * Formats a long size as text. A non-default Radix gives hexadecimal with an "H" suffix, and the
 * default gives decimal with group separators. A string converter parameter is appended as a
 * trailing symbol. A size of 0, wrong input, or an exception returns an empty string.
 */
using System;
using System.Globalization;
using Quaneno.Tools;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// RomSizeToStringConverter
    /// </summary>
    internal class RomSizeToStringConverter : IMultiValueConverters
    {
        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        public RomSizeToStringConverter() : base(2, string.Empty)
        {
        }

        #endregion

        #region 实现方法

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!this.VerifyValues(values) || values[0]?.GetType() != typeof(long) || !values[1].GetType().IsEnum)
            {
                return this.DefaultValue;
            }

            try
            {
                var symbol = string.Empty;

                // A parameter that is not a string is ignored, and no symbol is appended.
                if (parameter != null && parameter.GetType() == typeof(string))
                {
                    symbol = parameter as string;
                }

                var size = (long)values[0];

                var radix = (Radix)values[1];

                object result;

                // Zero is shown as blank text rather than "0".
                if (size != 0)
                {
                    // Example: 4096 with symbol "B" gives "1000HB" in hex and "4,096B" in decimal.
                    // No format provider is passed, so the group separator follows the current
                    // culture.
                    result = radix != default(Radix) ? string.Format("{0:X}H{1}", size, symbol) : string.Format("{0:#,0}{1}", size, symbol);
                }
                else
                {
                    result = this.DefaultValue;
                }

                return result;
            }
            catch
            {
                return this.DefaultValue;
            }
        }

        #endregion
    }
}
