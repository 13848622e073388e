/*
 * Turns a combo box item into its display text by reading a property named by the second bound
 * value. Any failure gives an empty string.
 */
using System;
using System.Globalization;



namespace Quaneno.VoiceEncoder.Core
{
	internal class ComboBoxDisplayConverter : IMultiValueConverters
	{
		public ComboBoxDisplayConverter()
			: base(3, string.Empty)
		{
		}

		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				if (!VerifyValues(values)) return DefaultValue;

				string vl_path = values[1] as String;
				// An empty path uses the item's own ToString; otherwise reflection reads the named
				// property, and a missing property throws into the catch.
				return string.IsNullOrEmpty(vl_path) ? values[0].ToString() : values[0].GetType().GetProperty(vl_path).GetValue(values[0], null).ToString();
			}
			catch
			{
				return DefaultValue;
			}
		}
	}
}
