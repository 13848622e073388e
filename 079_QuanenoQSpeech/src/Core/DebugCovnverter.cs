/*
 * Passes values through unchanged in both directions, with a null default. A binding routed
 * through it sees exactly the value it would see without a converter.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.QSpeech.Core
{
	internal class DebugCovnverter : IValueConverters
	{
		public DebugCovnverter() : base(null) { }

		public override object Convert(object value, Type targetType,
									   object parameter, CultureInfo culture)
		{
			return value;
		}

		public override object ConvertBack(object value, Type targetType,
										   object parameter, CultureInfo culture)
		{
			return value;
		}
	}
}
