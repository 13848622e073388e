/*
 * Computes a left margin that centres the widest item text inside a combo box. Each item is turned
 * into text by ComboBoxDisplayConverter and measured with the box's font and DPI, and the largest
 * width is kept. The margin is half of the width left after subtracting 8 and that maximum. When
 * the list holds minus-signed entries but no plus-signed ones, and the current value (values[4])
 * is unsigned, one minus sign's width is added so unsigned numbers line up with the signed ones.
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
	internal class ComboBoxDisplayMarginConverter : IMultiValueConverters
	{
		private Regex NegativeRegex = new Regex("^[-]{1}(.*)$");
		private Regex PositiveRegex = new Regex("^[+]{1}(.*)$");

		public ComboBoxDisplayMarginConverter()
			: base(6, new Thickness(0))
		{
		}

		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				// values[2] must be a boxed double width and values[3] the ComboBox itself;
				// anything else yields a zero margin.
				if (!VerifyValues(values) || (values[2].GetType() != typeof(double)) || (values[3].GetType() != typeof(ComboBox))) return DefaultValue;

				var vl_Collection = values[0] as IEnumerable;
				var vl_ActualWidth = (double)values[2];
				var vl_comboBox = values[3] as ComboBox;

				if ((vl_Collection == null) || (vl_comboBox == null)) return DefaultValue;

				var vl_maxWidth = 0.0;
				var vl_ComboBoxDisplayConverter = new ComboBoxDisplayConverter();
				var vl_IsNegative = false;
				var vl_IsPositive = false;

				foreach (var item in vl_Collection)
				{
					string vl_convertString = vl_ComboBoxDisplayConverter.Convert(new object[] { item, values[1], values[5] }, targetType, parameter, culture) as String;
					var vl_Width = GetFormattedText(vl_convertString, culture, vl_comboBox);

					vl_maxWidth = System.Math.Max(vl_maxWidth, vl_Width.Width);
					if ((!vl_IsNegative) && NegativeRegex.IsMatch(vl_convertString)) vl_IsNegative = true;
					if ((!vl_IsPositive) && PositiveRegex.IsMatch(vl_convertString)) vl_IsPositive = true;
				}
				var vl_extraThickness = ((vl_IsNegative && !vl_IsPositive) && !NegativeRegex.IsMatch(vl_ComboBoxDisplayConverter.Convert(new object[] { values[4], values[1], values[5] }, targetType, parameter, culture) as string)) ?
					GetFormattedText("-", culture, vl_comboBox).Width : 0.0;
				// Example: width 108, widest text 40: (108 - 8 - 40) / 2 = 30, plus the minus
				// width when it applies.
				return new Thickness(((vl_ActualWidth - 8.0) - vl_maxWidth) / 2.0 + vl_extraThickness, 0.0, 0.0, 0.0);
			}
			catch
			{
				return DefaultValue;
			}
		}

		protected static FormattedText GetFormattedText(string value, CultureInfo culture, ComboBox comboBox)
		{
			var vl_Typeface = new Typeface(comboBox.FontFamily, comboBox.FontStyle, comboBox.FontWeight, comboBox.FontStretch);
			var vl_Width = new FormattedText(value, culture, comboBox.FlowDirection, vl_Typeface, comboBox.FontSize, comboBox.Foreground, VisualTreeHelper.GetDpi(comboBox).PixelsPerDip);
			return vl_Width;
		}
	}
}
