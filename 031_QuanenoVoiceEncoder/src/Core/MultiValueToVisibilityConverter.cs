/*
 * Combines a Visibility with a flag: the result is Visible only when the first value is Visible
 * and the second is true, otherwise Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;



namespace Quaneno.VoiceEncoder.Core
{
	internal class MultiValueToVisibilityConverter : IMultiValueConverters
	{
		public MultiValueToVisibilityConverter()
			: base(2, Visibility.Collapsed)
		{
		}

		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				if (!VerifyValues(values) || !values[0].GetType().IsEnum) return DefaultValue;

				var vl_Visibility = (Visibility)values[0];
				// A non-boolean second value throws, and the catch returns Collapsed.
				var vl_Enable = (bool)values[1];
				return ((vl_Visibility == Visibility.Visible) && vl_Enable) ? Visibility.Visible : DefaultValue;
			}
			catch
			{
				return DefaultValue;
			}
		}
	}
}
