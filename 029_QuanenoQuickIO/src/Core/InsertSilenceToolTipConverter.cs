/*
 * Builds the insert-silence tooltip from an option-type enum, an integer range and two XML
 * elements that give unit labels. With the Time option it appends the first label to the default
 * "1 ~ 10,000" text. Otherwise it shows ten times the range with the second label. Any mismatch or
 * exception returns the default.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 插入靜音 ToolTip 轉換器
    /// </summary>
    internal class InsertSilenceToolTipConverter : IMultiValueConverters<String>
    {
        public InsertSilenceToolTipConverter() : base(4, "1 ~ 10,000")
        {
        }

        #region override function
        public override Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            try
            {
                if (VerifyValues(values) is false || values[0].GetType().IsEnum is false || values[1].GetType() != typeof(Int32) || values[2].GetType() != typeof(XmlElement) || values[3].GetType() != typeof(XmlElement))
                {
                    return DefaultValue;
                }
                var viewType = (BeelineOptionType)values[0];
                var range = (Int32)values[1];
                var msValue = ((XmlElement)values[2]).InnerText;
                var qioValue = ((XmlElement)values[3]).InnerText;
                if (viewType == BeelineOptionType.Time)
                {
                    return DefaultValue + " " + msValue;
                }
                // Example: a range of 250 gives 2500, shown in the current culture as "1 ~ 2,500"
                // followed by the second element's text.
                return String.Format("1 ~ {0:N0} {1}", System.Convert.ToInt32(Math.Round(10d * range, MidpointRounding.AwayFromZero)), qioValue);
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion override function
    }
}
