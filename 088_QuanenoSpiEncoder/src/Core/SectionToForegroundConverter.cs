/*
 * Colours section text red when the bound value is true. Otherwise it returns the converter
 * parameter if one is set, or else the element font brush. A non-bool value makes the cast throw,
 * so the default brush is used.
 */
using System;
using System.Globalization;
using System.Windows.Media;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core {
	internal class SectionToForegroundConverter : IValueConverters {
		public SectionToForegroundConverter() : base(Settings.ElementFontBrush) { }

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			if (!VerifyValue(value)) { return DefaultValue; }
			try {
				if (value != null && (bool)value) { return Brushes.Red; }

				if (parameter != null && parameter.GetType() != typeof(Brushes)) { return parameter; }

				return DefaultValue;
			} catch {
				return DefaultValue;
			}
		}
	}
}
