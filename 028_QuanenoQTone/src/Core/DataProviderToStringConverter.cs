/*
 * Returns the inner text of a bound XmlElement. Anything else, empty text or an exception gives an
 * empty string.
 */
using System;
using System.Xml;

namespace Quaneno.QTone.Core
{
    internal class DataProviderToStringConverter : IValueConverters
    {
        public DataProviderToStringConverter() : base(string.Empty) { }

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // The exact type test also rejects types derived from XmlElement.
                if (!VerifyValue(value) || value.GetType() != typeof(XmlElement)) return DefaultValue;

                XmlElement element = (XmlElement)value;
                return string.IsNullOrEmpty(element.InnerText) ? DefaultValue : element.InnerText;
            }
            catch { return DefaultValue; }
        }
    }
}
