using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// QuanenoBooleanToVisibilityConverter
    /// </summary>
    internal class QuanenoBooleanToVisibilityConverter : IValueConverters
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is reversed.
        /// </summary>
        /// <value><c>true</c> if this instance is reversed; otherwise, <c>false</c>.</value>
        public bool IsReversed { get; set; }

        /// <summary>
        /// QuanenoBooleanToVisibilityConverter
        /// </summary>
        public QuanenoBooleanToVisibilityConverter() : base(Visibility.Collapsed)
        {
        }

        /// <summary>
        /// 轉換通用至值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than a real bool, including null, gives Collapsed.
            if (!VerifyValue(value) || value?.GetType() != typeof(bool))
            {
                return DefaultValue;
            }

            var boolValue = (bool)value;

            if (IsReversed)
            {
                boolValue = !boolValue;
            }

            // The standard converter maps true to Visible and false to Collapsed.
            return new System.Windows.Controls.BooleanToVisibilityConverter().Convert(boolValue, targetType, parameter, culture);
        }
    }
}
