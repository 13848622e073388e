/*
 * Turns a string column title into a toolbar header by appending a colon, so "Name" becomes
 * "Name:"; non-string values give an empty string.
 */
using System;
using System.Globalization;



namespace Quaneno.VoiceEncoder.Core
{
	internal class SentenceColumnTitleToToolBarHeaderConverter : IValueConverters
	{
		public SentenceColumnTitleToToolBarHeaderConverter()
			: base(String.Empty)
		{
		}

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				if (!VerifyValue(value) || (value == null) || (value.GetType() != typeof(string))) return DefaultValue;

				return string.Format("{0}:", value);
			}
			catch
			{
				return DefaultValue;
			}
		}
	}
}
