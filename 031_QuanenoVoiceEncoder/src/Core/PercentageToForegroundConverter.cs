/*
 * Picks a text brush from an enum state. It gives gray when disabled or hidden, red when the state
 * matches the parameter, and black otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

using Quaneno.Audio.Gui.Core;



namespace Quaneno.VoiceEncoder.Core
{
	internal class PercentageToForegroundConverter : IMultiValueConverters
	{
		public PercentageToForegroundConverter()
			: base(3, Brushes.Black)
		{
		}

		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				if (!VerifyValues(values) || !values[0].GetType().IsEnum || (values[1].GetType() != typeof(bool)) || (values[2].GetType() != typeof(bool))) return DefaultValue;

				var vl_Events = parameter as Array;
				var vl_Enabled = (bool)values[1];
				var vl_Visibility = (bool)values[2];

				if (!vl_Enabled || !vl_Visibility) return SystemColors.GrayTextBrush;

				// The parameter may be one enum value or an array of them; a null parameter throws
				// and falls back to black.
				if (vl_Events == null)
				{
					return (parameter.GetType().IsEnum && values[0].Equals(parameter)) ? Brushes.Red : DefaultValue;
				}

				foreach (var enumEvent in vl_Events)
				{
					// A non-enum element ends the search with black, even if a later element would
					// match.
					if (!enumEvent.GetType().IsEnum) return DefaultValue;

					if (values[0].Equals(enumEvent))
					{
						return Brushes.Red;
					}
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
