/*
 * Makes a tooltip Visible only when the bound value is a boxed int equal to 0x1000 (4,096) or
 * 0x10000 (65,536). Every other value, including one of another type, gives Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core {
	internal class SectionAlignmentToToolTipVisibilityConverter : IValueConverters {
		public SectionAlignmentToToolTipVisibilityConverter() : base(Visibility.Collapsed) { }

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			if (!VerifyValue(value) || value?.GetType() != typeof(int)) { return DefaultValue; }
			try {
				switch ((int)value) {
					case 0x1000:
					case 0x10000: return Visibility.Visible;
					default: return DefaultValue;
				}
			} catch {
				return DefaultValue;
			}
		}
	}
}
