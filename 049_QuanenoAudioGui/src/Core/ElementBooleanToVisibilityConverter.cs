using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// ElementBooleanToVisibilityConverter
    /// </summary>
    internal class ElementBooleanToVisibilityConverter : IMultiValueConverters
    {
        /// <summary>
        /// Gets or sets a value indicating whether [only show].
        /// </summary>
        public bool OnlyShow { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is reversed.
        /// </summary>
        public bool IsReversed { get; set; }

        /// <summary>
        /// constructor
        /// </summary>
        public ElementBooleanToVisibilityConverter() : base(2, Visibility.Collapsed)
        {
        }

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Both values must be actual bools, otherwise the result is Collapsed.
            if (!VerifyValues(values) || values[0].GetType() != typeof(bool) || values[1].GetType() != typeof(bool)) return DefaultValue;

            var isElement1 = (bool)values[0];
            var isElement2 = (bool)values[1];

            // Normally the element shows only when both flags are true.
            var result = isElement2 && isElement1;

            if (IsReversed)
            {
                // When reversed, OnlyShow negates the AND result. Without OnlyShow, the element
                // shows only when the second flag is true and the first is false.
                result = OnlyShow ? !result : (isElement2 && !isElement1);
            }

            // The standard converter maps true to Visible and false to Collapsed.
            return new System.Windows.Controls.BooleanToVisibilityConverter().Convert(result, targetType, parameter, culture);
        }
    }
}
