/*
 * Returns an XML element's inner text, which is the concatenated text of all its descendants. A
 * null, any other type or an exception gives an empty string.
 */
using System;
using System.Dynamic;
using System.Globalization;
using System.Windows.Controls;
using System.Xml;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 選項元素轉換器
    /// </summary>
    internal class XmlElementToStringConverter : IValueConverters<String>
    {
        public XmlElementToStringConverter() : base(String.Empty)
        {
        }

        #region override function
        public override Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            try
            {
                // The type check is exact, so only a value whose runtime type is XmlElement itself
                // is read.
                if (VerifyValue(value) is false || value is null || value.GetType() != typeof(XmlElement))
                {
                    return DefaultValue;
                }
                return (value as XmlElement).InnerText;
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion override function
    }
}
