/*
 * Computes a left margin that centres a ComboBox's displayed text, measuring each string with
 * FormattedText in the box's own typeface, size and DPI. Convert validates the eight bound values
 * and dispatches on the drop-down flag in values[4]. NonDropDownOpen centres the selected item's
 * text. IsDropDownOpen centres the widest item text, shifts the selected text to the right edge of
 * that width for Right alignment, and in some left-aligned cases adds one minus-sign width. Every
 * display string comes from ComboBoxDisplayConverter, given the item and values[1].
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace Quaneno.SpiEncoder.Core
{
    class ToolBarComboBoxDisplayMarginConverter : IMultiValueConverters
    {
        /// <summary>
        /// Left or Right Margin
        /// </summary>
        public HorizontalAlignment HorizontalAlignment { get; set; }

        /// <summary>
        /// Regular expression for negative number.
        /// </summary>
        private readonly Regex NegativeRegex = new Regex(@"^[-]{1}(.*)$");

        /// <summary>
        /// Regular expression for positive number.
        /// </summary>
        private readonly Regex PositiveRegex = new Regex(@"^[+]{1}(.*)$");

        public ToolBarComboBoxDisplayMarginConverter() : base(8, new Thickness(0))
        {
        }

        /// <summary>
        /// This function combined with the convert function can prevent the ComboBox content jerk.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Index 3 must be a ComboBox, index 4 a bool and index 2 a double. Any mismatch,
                // wrong count or unset value returns a zero margin.
                if (VerifyValues(values) == false || values[2].GetType() != typeof(double) || !(values[3] is ComboBox) || values[4].GetType() != typeof(bool))
                {
                    return DefaultValue;
                }
                var lists = values[0] as System.Collections.IEnumerable;
                var isDropDownOpen = (bool)values[4];
                var comboBox = (ComboBox)values[3];
                // A values[0] that is not enumerable also yields the zero margin.
                if (lists is null)
                {
                    return DefaultValue;
                }
                return isDropDownOpen == false ? NonDropDownOpen(comboBox, values, targetType, parameter, culture) : IsDropDownOpen(lists, comboBox, values, targetType, parameter, culture);
            }
            catch
            {
                return DefaultValue;
            }
        }

        /// <summary>
        /// IsDropDownOpen is false
        /// </summary>
        /// <param name="comboBox"></param>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        protected Thickness NonDropDownOpen(ComboBox comboBox, object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var converter = new ComboBoxDisplayConverter();
            var maxWidth = 0d;
            var current = GetFormattedText(converter.Convert(new[] { comboBox.SelectedItem, values[1] }, targetType, parameter, culture) as string, culture, comboBox);
            maxWidth = System.Math.Max(maxWidth, current.Width);
            // Example: an ActualWidth of 120 and a text width of 40 give (120 - 21 - 40) / 2 =
            // 29.5. Text wider than ActualWidth minus 21 gives a negative left value, which is
            // clamped to 0.
            var left = (comboBox.ActualWidth - 21 - maxWidth) / 2;
            return new Thickness(left >= 0 ? left : 0, 0, 0, 0);
        }

        /// <summary>
        /// IsDropDownOpen is true
        /// </summary>
        /// <param name="lists"></param>
        /// <param name="comboBox"></param>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        protected Thickness IsDropDownOpen(System.Collections.IEnumerable lists, ComboBox comboBox, object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var converter = new ComboBoxDisplayConverter();
            // While the drop-down is open, the selected value is read from values[7] rather than
            // from comboBox.SelectedItem.
            var isSelectedNegative = converter.Convert(new[] { values[7], values[1] }, targetType, parameter, culture) as string;
            var SelectedData = GetFormattedText(isSelectedNegative, culture, comboBox);
            var maxWidth = 0d;
            var isMaxWidthNegative = false;
            var IsMaxWidthPositive = false;
            // Measures every item to find the widest text and notes whether any text starts with
            // '-' or with '+'. A null display text throws here, and Convert's catch then returns
            // the zero margin.
            foreach (var data in lists)
            {
                    var itemToString = converter.Convert(new[] { data, values[1] }, targetType, parameter, culture) as string;
                    var GetItemToStringData = GetFormattedText(itemToString, culture, comboBox);
                    maxWidth = System.Math.Max(maxWidth, GetItemToStringData.Width);
                    if (isMaxWidthNegative == false && NegativeRegex.IsMatch(itemToString))
                    {
                        isMaxWidthNegative = true;
                    }
                    if (IsMaxWidthPositive == false && PositiveRegex.IsMatch(itemToString))
                    {
                        IsMaxWidthPositive = true;
                    }
            }
            // Adds one '-' width only when alignment is not Right, some item is negative, no item
            // is positive and the selected text does not start with '-'. This moves a non-negative
            // selection right by that width.
            var distanceN = HorizontalAlignment != HorizontalAlignment.Right && isMaxWidthNegative && IsMaxWidthPositive == false && !NegativeRegex.IsMatch(isSelectedNegative) ? GetFormattedText("-", culture, comboBox).Width : 0;
            // Example with Right alignment: an ActualWidth of 120, a widest text of 50 and a
            // selected text of 30 give (120 - 8 - 50) / 2 + (50 - 30) = 31 + 20 = 51. For other
            // alignments the second term is 0.
            distanceN += (comboBox.ActualWidth - 8d - maxWidth) / 2 + (HorizontalAlignment == HorizontalAlignment.Right ? maxWidth - SelectedData.Width : 0);
            return new Thickness(distanceN >= 0 ? distanceN : 0, 0, 0, 0);
        }

        /// <summary>
        /// Create the display string formatted text
        /// </summary>
        /// <param name="value">display</param>
        /// <param name="culture"></param>
        /// <param name="comboBox">owner visual</param>
        /// <returns></returns>
        protected static FormattedText GetFormattedText(string value, System.Globalization.CultureInfo culture, ComboBox comboBox)
        => new FormattedText(value, culture, comboBox.FlowDirection, new Typeface(comboBox.FontFamily, comboBox.FontStyle, comboBox.FontWeight, comboBox.FontStretch), comboBox.FontSize, comboBox.Foreground, VisualTreeHelper.GetDpi(comboBox).PixelsPerDip);

    }
}
