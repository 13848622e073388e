/*
 * Colours a tone entry red when slot 0 says it is linked and the tone name in slot 1 differs from
 * the default tone file in slot 2. Otherwise, or when the three slots are not a bool and two
 * strings, it returns black.
 */
using System;
using System.Globalization;
using System.Windows.Media;

namespace Quaneno.SpiEncoder.Core {
	internal class ToneFileToForegroundConverter : IMultiValueConverters {
		public ToneFileToForegroundConverter() : base(3, Brushes.Black) { }

		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
			if (!VerifyValues(values)
				|| values[0].GetType() != typeof(bool)
				|| values[1].GetType() != typeof(string)
				|| values[2].GetType() != typeof(string)
			) {
				return DefaultValue;
			}
			try {
				bool isLinked = (bool)values[0];
				string? tone = values[1] as string;
				string? defaultToneFile = values[2] as string;
				return isLinked && tone != defaultToneFile ? Brushes.Red : DefaultValue;
			} catch {
				return DefaultValue;
			}
		}
	}
}
