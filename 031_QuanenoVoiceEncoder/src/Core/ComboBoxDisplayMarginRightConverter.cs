/*
 * Computes a left margin that right-aligns the current value within a centred column of item
 * texts. It measures every item's display text with the combo box font to find the widest one. It
 * centres that column in the box's ActualWidth minus 8, then shifts right by the gap between the
 * widest text and the text of values[4].
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;



namespace Quaneno.VoiceEncoder.Core
{
	internal class ComboBoxDisplayMarginRightConverter : IMultiValueConverters
	{
		public ComboBoxDisplayMarginRightConverter()
			: base(6, new Thickness(0))
		{
		}

		public override object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				// values[3] must be a ComboBox, since its font, flow direction, foreground and DPI
				// drive every measurement.
				if (!VerifyValues(values) || (values[2].GetType() != typeof(double)) || !(values[3] is ComboBox)) return DefaultValue;

				var enumerable = values[0] as IEnumerable;
				var vl_ComboBox = (ComboBox)values[3];

				if (enumerable == null) return DefaultValue;

				var vl_maxWidth = 0.0;
				var vl_ComboBoxDisplayConverter = new ComboBoxDisplayConverter();
				foreach (var item in enumerable)
				{
					var vl_SelectFormattedText = new FormattedText(vl_ComboBoxDisplayConverter.Convert(new Object[] { item, values[1], values[5] }, targetType, parameter, culture) as string, culture, vl_ComboBox.FlowDirection, new Typeface(vl_ComboBox.FontFamily, vl_ComboBox.FontStyle, vl_ComboBox.FontWeight, vl_ComboBox.FontStretch), vl_ComboBox.FontSize, vl_ComboBox.Foreground, VisualTreeHelper.GetDpi(vl_ComboBox).PixelsPerDip);
					if (vl_SelectFormattedText.Width > vl_maxWidth)
					{
						vl_maxWidth = vl_SelectFormattedText.Width;
					}
				}
				var vl_MarginRightFormattedText = new FormattedText(vl_ComboBoxDisplayConverter.Convert(new Object[] { values[4], values[1], values[5] }, targetType, parameter, culture) as string, culture, vl_ComboBox.FlowDirection, new Typeface(vl_ComboBox.FontFamily, vl_ComboBox.FontStyle, vl_ComboBox.FontWeight, vl_ComboBox.FontStretch), vl_ComboBox.FontSize, vl_ComboBox.Foreground, VisualTreeHelper.GetDpi(vl_ComboBox).PixelsPerDip);
				// Example: ActualWidth 108, widest 40, current text 25: (108 - 8 - 40) / 2 + (40 -
				// 25) = 30 + 15 = 45. A negative total becomes a zero margin.
				return ((((vl_ComboBox.ActualWidth - 8.0) - vl_maxWidth) / 2.0 + (vl_maxWidth - vl_MarginRightFormattedText.Width)) >= 0.0) ? new Thickness(((vl_ComboBox.ActualWidth - 8.0) - vl_maxWidth) / 2.0 + (vl_maxWidth - vl_MarginRightFormattedText.Width), 0.0, 0.0, 0.0) : new Thickness(0, 0, 0, 0);
			}
			catch
			{
				return DefaultValue;
			}
		}
	}
}
