/*
 * Computes the left margin for a toolbar combo box's text, with separate rules for the closed and
 * open drop-down states chosen by values[4]. When closed, only the selected item's text is centred
 * in ActualWidth minus 21. When open, every list item is measured to find the widest text, which
 * is centred in ActualWidth minus 8. Right alignment then shifts by the gap between that width and
 * the values[7] text, while other alignments may add a minus sign's width. Both paths clamp
 * negative margins to zero.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;



namespace Quaneno.VoiceEncoder.Core
{
	internal class ToolBarComboBoxDisplayMarginConverter : IMultiValueConverters
	{
		/// <summary>
		/// Read only by IsDropDownOpen; Right right-aligns the values[7] text within the
		/// widest-item column.
		/// </summary>
		public HorizontalAlignment HorizontalAlignment { get; set; }

		private Regex NegativeRegex = new Regex("^[-]{1}(.*)$");
		private Regex PositiveRegex = new Regex("^[+]{1}(.*)$");

		public ToolBarComboBoxDisplayMarginConverter()
			: base(9, new Thickness(0))
		{
		}

		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				// values[3] must be the ComboBox and values[4] the open flag; any other type gives
				// a zero margin.
				if (!VerifyValues(values) || (values[2].GetType() != typeof(double)) || !(values[3] is ComboBox) || values[4].GetType() != typeof(bool)) return DefaultValue;

				var vl_Collection = values[0] as IEnumerable;
				var vl_IsOpen = (bool)values[4];
				var vl_comboBox = (ComboBox)values[3];

				if (vl_Collection == null) return DefaultValue;

				return !vl_IsOpen ? NonDropDownOpen(vl_comboBox, values, targetType, parameter, culture) : IsDropDownOpen(vl_Collection, vl_comboBox, values, targetType, parameter, culture);
			}
			catch
			{
				return DefaultValue;
			}
		}

		protected Thickness NonDropDownOpen(ComboBox comboBox, object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			const double ExtraParam = 21.0;

			var vl_ComboBoxDisplayConverter = new ComboBoxDisplayConverter();
			// Uses the box's SelectedItem, not values[7], and passes values[8] as the display
			// converter's third value.
			var vl_SelectText = vl_ComboBoxDisplayConverter.Convert(new Object[] { comboBox.SelectedItem, values[1], values[8] }, targetType, parameter, culture) as string;

			var vl_maxWidth = 0.0;
			var vl_Width = GetFormattedText(vl_SelectText, culture, comboBox);
			vl_maxWidth = System.Math.Max(vl_maxWidth, vl_Width.Width);

			// Example: ActualWidth 120, text width 40: (120 - 21 - 40) / 2 = 29.5.
			var vl_Marge = ((comboBox.ActualWidth - ExtraParam) - vl_maxWidth) / 2.0;
			return new Thickness((vl_Marge >= 0.0) ? vl_Marge : 0.0, 0.0, 0.0, 0.0);
		}

		protected Thickness IsDropDownOpen(IEnumerable lists, ComboBox comboBox, object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			const double ExtraParam = 8.0;

			var vl_ComboBoxDisplayConverter = new ComboBoxDisplayConverter();
			string vl_SelectText = vl_ComboBoxDisplayConverter.Convert(new Object[] { values[7], values[1], values[8] }, targetType, parameter, culture) as string;
			var vl_SelectTextWidth = GetFormattedText(vl_SelectText, culture, comboBox);

			var vl_maxWidth = 0.0;
			var vl_IsNegative = false;
			var vl_IsPositive = false;
			foreach (var list in lists)
			{
				string vl_convertString = vl_ComboBoxDisplayConverter.Convert(new object[] { list, values[1], values[8] }, targetType, parameter, culture) as string;
				var vl_Width = GetFormattedText(vl_convertString, culture, comboBox);

				vl_maxWidth = System.Math.Max(vl_maxWidth, vl_Width.Width);
				if (!vl_IsNegative && NegativeRegex.IsMatch(vl_convertString)) vl_IsNegative = true;
				if (!vl_IsPositive && PositiveRegex.IsMatch(vl_convertString)) vl_IsPositive = true;
			}
			// The minus offset applies only for non-Right alignment, when the list holds
			// minus-signed but no plus-signed entries and the values[7] text is unsigned, so its
			// digits line up with the signed entries.
			var vl_extraThickness = ((HorizontalAlignment != HorizontalAlignment.Right) && vl_IsNegative && !vl_IsPositive && !NegativeRegex.IsMatch(vl_SelectText)) ? GetFormattedText("-", culture, comboBox).Width : 0.0;

			// Example with Right alignment: ActualWidth 108, widest 40, values[7] text 25: (108 -
			// 8 - 40) / 2 + (40 - 25) = 45.
			var vl_Marge = ((comboBox.ActualWidth - ExtraParam) - vl_maxWidth) / 2.0 + ((HorizontalAlignment == HorizontalAlignment.Right) ? (vl_maxWidth - vl_SelectTextWidth.Width) : 0.0) + vl_extraThickness;
			return new Thickness((vl_Marge >= 0.0) ? vl_Marge : 0.0, 0.0, 0.0, 0.0);
		}

		/// <summary>
		/// Measures text with the box's font, flow direction, size, foreground and monitor DPI,
		/// matching how the box draws it.
		/// </summary>
		protected static FormattedText GetFormattedText(string value, CultureInfo culture, ComboBox comboBox)
		{
			var vl_Typeface = new Typeface(comboBox.FontFamily, comboBox.FontStyle, comboBox.FontWeight, comboBox.FontStretch);
			var vl_Width = new FormattedText(value, culture, comboBox.FlowDirection, vl_Typeface, comboBox.FontSize, comboBox.Foreground, VisualTreeHelper.GetDpi(comboBox).PixelsPerDip);
			return vl_Width;
		}
	}
}
