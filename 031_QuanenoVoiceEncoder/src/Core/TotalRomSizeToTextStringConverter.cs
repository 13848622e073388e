/*
 * Formats a total ROM size with a unit suffix: 12345 with "words" gives ": 12,345 (words)". An
 * empty unit omits the parentheses, and a null unit gives the default text.
 */
using System;
using System.Globalization;



namespace Quaneno.VoiceEncoder.Core
{
	internal class TotalRomSizeToTextStringConverter : IMultiValueConverters
	{
		public TotalRomSizeToTextStringConverter()
			: base(2, "Total ROM Size: 0 (words)")
		{
		}

		public override Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
		{
			if (!VerifyValues(values)) return DefaultValue;
			try
			{
				// values[0] must be a boxed long; an int fails to unbox and returns the default
				// text.
				var vl_value = (long)values[0];
				var vl_Unit = values[1] as string;
				return (vl_Unit == null) ? DefaultValue : string.Format(": {0:#,0}{1}", vl_value, (String.IsNullOrEmpty(vl_Unit) ? String.Empty : String.Format(" ({0})", vl_Unit)));
			}
			catch
			{
				return DefaultValue;
			}
		}
	}
}
