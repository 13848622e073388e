/*
 * Holds two converters that derive right-aligned styles from a bound Style: one for
 * DataGridColumnHeader that sets HorizontalContentAlignment, and one for TextBlock that sets
 * HorizontalAlignment. Each returns a new Style based on the input and does not change the input
 * itself. Anything else returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// RomSizeTextBlockColumnHeaderStyleeConverter
    /// </summary>
    internal class RomSizeTextBlockColumnHeaderStyleeConverter : IValueConverters
    {
        /// <summary>
        /// constructor
        /// </summary>
        public RomSizeTextBlockColumnHeaderStyleeConverter() : base(null)
        {
        }

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The test is exact type equality, so an instance of a class derived from Style
                // returns null.
                if (!VerifyValue(value) || value?.GetType() != typeof(Style))
                {
                    return DefaultValue;
                }

                var oldStyle = value as Style;

                // Only a style whose TargetType is exactly DataGridColumnHeader is accepted. This
                // keeps it compatible as BasedOn for the new style, which targets that same type.
                if (oldStyle == null || oldStyle.TargetType != typeof(DataGridColumnHeader))
                {
                    return DefaultValue;
                }

                // A new Style is built on each call. Settings from the base style still apply
                // unless this setter overrides them.
                var style = new System.Windows.Style(typeof(DataGridColumnHeader))
                {
                    BasedOn = oldStyle,
                    Setters = { new Setter(DataGridColumnHeader.HorizontalContentAlignmentProperty, HorizontalAlignment.Right) }
                };

                return style;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }

    /// <summary>
    /// RomSizeTextBlockStyleConverter
    /// </summary>
    internal class RomSizeTextBlockStyleConverter : IValueConverters
    {
        /// <summary>
        /// constructor
        /// </summary>
        public RomSizeTextBlockStyleConverter() : base(null)
        {
        }

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value) || value?.GetType() != typeof(Style))
                {
                    return DefaultValue;
                }

                var oldStyle = value as Style;

                // Only a style whose TargetType is exactly TextBlock is accepted, matching the
                // type of the new style built below.
                if (oldStyle == null || oldStyle.TargetType != typeof(TextBlock))
                {
                    return DefaultValue;
                }

                // HorizontalAlignment right-aligns the TextBlock inside its cell; it does not set
                // the text alignment within the block.
                var style = new System.Windows.Style(typeof(TextBlock))
                {
                    BasedOn = oldStyle,
                    Setters = { new Setter(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Right) }
                };

                return style;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
