/*
 * Checks whether a bound value equals the Key of a DictionaryEntry passed as the converter
 * parameter. On the way back it yields that key when the target becomes true.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Data;

namespace Quaneno.QSpeech.Core
{
	internal class IDictionaryToBooleanConverter : IValueConverters
	{
		public IDictionaryToBooleanConverter() : base(false) { }

		public override object Convert(object value, Type targetType,
									   object parameter, CultureInfo culture)
		{
			if (!VerifyValue(value))
			{
				return DefaultValue;
			}

			var dictionaryEntry = (DictionaryEntry) parameter;
			try
			{
				return Equals(dictionaryEntry.Key, value);
			}
			catch
			{
				return DefaultValue;
			}
		}

		public override object ConvertBack(object value, Type targetType,
			object parameter, CultureInfo culture)
		{
			try
			{
				var dictionaryEntry = (DictionaryEntry)parameter;
				// Binding.DoNothing, returned on false or on a failed cast, leaves the source
				// untouched.
				return ((bool)value) ? dictionaryEntry.Key : Binding.DoNothing;
			}
			catch
			{
				return Binding.DoNothing;
			}
		}
	}
}
