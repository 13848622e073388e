using System;
using System.Globalization;
using System.Windows.Data;
namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// SecurityValueConverter
    /// </summary>
    /// <seealso cref="IValueConverter" />
    internal class SecurityValueConverter : IValueConverter
    {
        /// <summary>
        /// Gets the temporary object.
        /// </summary>
        /// <value>The temporary object.</value>
        protected object TempObject { get; private set; }

        /// <summary>
        /// Converts this instance.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>System.Object.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Remembers the last value sent to the view so ConvertBack can restore it.
            TempObject = value;
            return value;
        }

        /// <summary>
        /// Converts this instance.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>System.Object.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // When an enum target receives null, the last forward value is returned instead. Any
            // other case passes straight through.
            if (!targetType.IsEnum || value != null)
            {
                return value;
            }

            return TempObject;
        }
    }
}
