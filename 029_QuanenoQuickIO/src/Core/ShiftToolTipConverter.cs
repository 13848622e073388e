/*
 * Builds the shift tooltip from a view-type enum, an integer range and two XML elements that give
 * unit labels. In time view it appends the first label to the default "-1,000 ~ 1,000" text.
 * Otherwise it shows a range symmetric around zero with the second label. Any mismatch or
 * exception returns the default.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 位移 ToolTip 轉換器
    /// </summary>
    internal class ShiftToolTipConverter : IMultiValueConverters<String>
    {
        public ShiftToolTipConverter() : base(4, "-1,000 ~ 1,000")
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
                var viewType = (ViewType)values[0];
                var range = (Int32)values[1];
                var msValue = ((XmlElement)values[2]).InnerText;
                var qioValue = ((XmlElement)values[3]).InnerText;
                if (viewType == ViewType.Time)
                {
                    return DefaultValue + " " + msValue;
                }
                // Unlike the other tooltips, the range is not scaled: 250 gives "-250 ~ 250"
                // followed by the second element's text.
                return String.Format("{0:N0} ~ {1:N0} {2}", -range, range, qioValue);
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion override function
    }
}
