/*
 * Derives a TextBlock style that keeps the base style and aligns text to the left. The input must
 * be a Style whose TargetType is exactly TextBlock; any other value gives DefaultValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// Wrapping Basedon TextBlock's Style to FileNameStyle: Horizontal Alignment Left
    /// </summary>
    internal class FileNameTextBlockStyleConverter : IValueConverters
    {
        #region Constructor

        public FileNameTextBlockStyleConverter() : base(null) { }

        #endregion

        #region Implementation of IValueConverters

        /// <summary>
        /// Convert to Style
        /// </summary>
        /// <returns>DefaultValue: Exception, Others: Save Style Success</returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Only an exact Style instance passes; a null value fails the null-conditional
                // type test.
                if (!VerifyValue(value) || value?.GetType() != typeof(Style))
                    return DefaultValue;

                Style dataGridCellStyle = value as Style;
                if (dataGridCellStyle == null || dataGridCellStyle.TargetType != typeof(TextBlock))
                    return DefaultValue;

                // A new Style is built on each call, so the base style itself is never changed.
                return new Style(typeof(TextBlock))
                {
                    BasedOn = dataGridCellStyle,
                    Setters =
                    {
                        new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left),
                    }
                };
            }
            catch
            {
                return DefaultValue;
            }
        }

        #endregion
    }
}
