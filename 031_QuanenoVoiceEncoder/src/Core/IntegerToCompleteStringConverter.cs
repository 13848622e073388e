/*
 * Formats a completion percentage into a localized message. The format string is the
 * "//FileComplete" text from the application's XmlLanguageDataProvider resource.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using Quaneno.Audio.Gui.Core;



namespace Quaneno.VoiceEncoder.Core
{
	internal class IntegerToCompleteStringConverter : IValueConverters
	{
		public IntegerToCompleteStringConverter()
			: base(string.Empty)
		{
		}

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!VerifyValue(value)) return DefaultValue;
			try
			{
				// Only a boxed double is formatted; an int or any other type yields the empty
				// default.
				if (value is double)
				{
					var vl_percent = (double)value;
					return string.Format(GuiFactory.GetXmlDataProviderString((XmlDataProvider)System.Windows.Application.Current.Resources["XmlLanguageDataProvider"],"//FileComplete"), vl_percent);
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
