/*
 * Makes a tooltip Visible when the bound value is a non-empty string. Empty strings, null and
 * values of any other type give Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.SpiEncoder.Core {
	internal class SectionToToolTipVisibilityConverter : IValueConverters {
		public SectionToToolTipVisibilityConverter() : base(Visibility.Collapsed) { }

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			if (!VerifyValue(value)) { return DefaultValue; }
			try {
				return !string.IsNullOrEmpty(value as string) ? Visibility.Visible : DefaultValue;
			} catch {
				return DefaultValue;
			}
		}
	}
}
