/*
 * Computes a left margin that centres combo-box text inside a data-grid column. Inputs are the
 * items (0), a display-member name (1), the column width (2), the ComboBox (3) and the current
 * value (4). Every item is turned into text by ComboBoxDisplayConverter and measured in the
 * ComboBox's font. The widest width then sets the margin. A sign rule adds the width of "-" in one
 * case.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// Position Display Margin Converter
    /// </summary>
    internal class ComboBoxDisplayMarginConverter : IMultiValueConverters
    {
        #region Constructor

        public ComboBoxDisplayMarginConverter() : base(5, new Thickness()) { }

        #endregion

        #region Implementation of IMultiValueConverters
        /// <summary>
        /// These match text whose first character is '-' or '+', respectively.
        /// </summary>
        private readonly Regex NegativeRegex = new(@"^[-]{1}(.*)$");
        private readonly Regex PositiveRegex = new(@"^[+]{1}(.*)$");

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // values[2] must be a boxed double and values[3] exactly a ComboBox; anything else
                // gives the default Thickness.
                if (!VerifyValues(values) || values[2].GetType() != typeof(double) || values[3].GetType() != typeof(ComboBox))
                    return DefaultValue;

                IEnumerable collectionValue = values[0] as IEnumerable;
                double dataGridColumnRealWidth = (double)values[2];
                ComboBox comboBox = values[3] as ComboBox;
                if (collectionValue == null || comboBox == null)
                    return DefaultValue;

                double maxValueStringWidth = 0;
                ComboBoxDisplayConverter converter = new();
                bool hasNegativeValue = false;
                bool hasPositiveValue = false;
                foreach (object value in collectionValue)
                {
                    // A null display string makes the FormattedText constructor and Regex.IsMatch
                    // throw. The catch then returns DefaultValue.
                    string valueString = converter.Convert(new object[] { value, values[1] }, targetType, parameter, culture) as string;

                    FormattedText formattedText = GetFormattedText(valueString, culture, comboBox);
                    maxValueStringWidth = Math.Max(maxValueStringWidth, formattedText.Width);

                    if (!hasNegativeValue && NegativeRegex.IsMatch(valueString))
                        hasNegativeValue = true;
                    if (!hasPositiveValue && PositiveRegex.IsMatch(valueString))
                        hasPositiveValue = true;
                }

                // The extra shift is applied only when some items start with "-", none start with
                // "+", and the current value does not start with "-". The width of "-" is then
                // added, so the unsigned text lines up with the digits of the signed items.
                double negtiveMarginLeft = hasNegativeValue && !hasPositiveValue &&
                    !NegativeRegex.IsMatch(converter.Convert(new object[] { values[4], values[1] }, targetType, parameter, culture) as string) ?
                    GetFormattedText("-", culture, comboBox).Width : 0;

                // For example, with a column 100 wide and the widest text 40 wide, (100 − 8 − 40)
                // / 2 = 26, plus the minus width if the sign rule applied. The result is negative
                // if the text is wider than the column minus 8.
                return new Thickness((dataGridColumnRealWidth - 8 - maxValueStringWidth) / 2 + negtiveMarginLeft, 0, 0, 0);
            }
            catch
            {
                return DefaultValue;
            }
        }

        protected static FormattedText GetFormattedText(string value, CultureInfo culture, ComboBox comboBox)
        {
            return new FormattedText(value, culture, comboBox.FlowDirection, new Typeface(comboBox.FontFamily,
                comboBox.FontStyle, comboBox.FontWeight, comboBox.FontStretch), comboBox.FontSize, comboBox.Foreground,
                VisualTreeHelper.GetDpi(comboBox).PixelsPerDip);
        }

        #endregion
    }
}
