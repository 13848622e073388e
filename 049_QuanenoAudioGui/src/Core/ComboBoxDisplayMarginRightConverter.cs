/*
 * Computes a left margin that puts the right edge of the selected combo-box text where the right
 * edge of the widest item text would fall when centred. Items (0) are turned into text by
 * ComboBoxDisplayConverter through the display-member name (1). They are measured in the
 * ComboBox's (3) font, as is the current value (4).
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// Display Margin Right Converter
    /// </summary>
    internal class ComboBoxDisplayMarginRightConverter : IMultiValueConverters
    {
        #region Constructor

        public ComboBoxDisplayMarginRightConverter() : base(5, new Thickness()) { }

        #endregion

        #region Implementation of IMultiValueConverters

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // values[2] must be a boxed double, and values[3] may be any ComboBox subclass
                // because of the 'is' test. The width used below is comboBox.ActualWidth.
                if (!VerifyValues(values) || values[2].GetType() != typeof(double) || values[3] is not ComboBox)
                    return DefaultValue;

                IEnumerable collectionValue = values[0] as IEnumerable;
                ComboBox comboBox = (ComboBox)values[3];
                if (collectionValue == null)
                    return DefaultValue;

                double maxValueStringWidth = 0;
                ComboBoxDisplayConverter converter = new();
                foreach (object value in collectionValue)
                {
                    FormattedText formattedText = new(converter.Convert(new object[] { value, values[1] }, targetType, parameter, culture) as string,
                        culture, comboBox.FlowDirection, new Typeface(comboBox.FontFamily, comboBox.FontStyle, comboBox.FontWeight,
                        comboBox.FontStretch), comboBox.FontSize, comboBox.Foreground, VisualTreeHelper.GetDpi(comboBox).PixelsPerDip);

                    if (formattedText.Width > maxValueStringWidth)
                        maxValueStringWidth = formattedText.Width;
                }

                // A null display string for the current value is measured as an empty string, so
                // it gets the largest shift.
                FormattedText selectedStringWidth = new(converter.Convert(new object[] { values[4], values[1] }, targetType,
                    parameter, culture) as string ?? string.Empty, culture, comboBox.FlowDirection, new Typeface(comboBox.FontFamily,
                    comboBox.FontStyle, comboBox.FontWeight, comboBox.FontStretch), comboBox.FontSize, comboBox.Foreground,
                    VisualTreeHelper.GetDpi(comboBox).PixelsPerDip);
                // For example, with ActualWidth 120, widest text 50 and selected text 30: (120 − 8
                // − 50) / 2 = 31, plus 50 − 30 = 20, giving a left margin of 51. A negative total
                // becomes a zero margin.
                return (comboBox.ActualWidth - 8 - maxValueStringWidth) / 2 + (maxValueStringWidth - selectedStringWidth.Width) >= 0 ?
                    new Thickness((comboBox.ActualWidth - 8 - maxValueStringWidth) / 2 + (maxValueStringWidth -
                    selectedStringWidth.Width), 0, 0, 0) : new Thickness(0, 0, 0, 0);
            }
            catch
            {
                return DefaultValue;
            }
        }

        #endregion
    }
}
