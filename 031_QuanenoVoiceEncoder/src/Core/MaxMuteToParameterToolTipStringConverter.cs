/*
 * Builds a tooltip by inserting a maximum mute count into an XML element's text, which serves as
 * the format string.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Quaneno.VoiceEncoder.Core
{
	internal class MaxMuteToParameterToolTipStringConverter : IMultiValueConverters
	{
		public MaxMuteToParameterToolTipStringConverter()
			: base(2, String.Empty)
		{
		}

		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				if (!VerifyValues(values) || (values[1].GetType() != typeof(int)) || (values[0].GetType() != typeof(XmlElement))) return DefaultValue;

				var vl_maxMute = (int)values[1];
				// The number is grouped first in the current culture, so 12000 becomes "12,000"
				// under en-US before it fills {0}.
				return string.Format(((XmlElement)values[0]).InnerText, string.Format("{0:#,0}", vl_maxMute));
			}
			catch
			{
				return DefaultValue;
			}
		}
	}
}
