/*
 * Looks up elements named by the string parameter in the XmlDataProvider's Document. The inner
 * text of the first match is used as a composite format string, with "1" and "48000" filling its
 * placeholders. No match, wrong input, or an exception returns an empty string.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// SampleRateToToolTipStringConverter
    /// </summary>
    internal class SampleRateToToolTipStringConverter : IValueConverters
    {
        /// <summary>
        /// constructor
        /// </summary>
        public SampleRateToToolTipStringConverter() : base(string.Empty)
        {
        }

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value) || value?.GetType() != typeof(XmlDataProvider) || parameter?.GetType() != typeof(string)) return DefaultValue;

                var xmlDataProvider = (XmlDataProvider)value;

                var tagName = (string)parameter;

                // The loop returns on the first element, so later matches are never used.
                foreach (XmlElement item in xmlDataProvider.Document.GetElementsByTagName(tagName).OfType<XmlElement>())
                {
                    // "{0}" becomes "1" and "{1}" becomes "48000". A placeholder index of 2 or
                    // more throws FormatException, which is caught and returns the empty string.
                    return string.Format(item.InnerText, "1", "48000");
                }

                return DefaultValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
