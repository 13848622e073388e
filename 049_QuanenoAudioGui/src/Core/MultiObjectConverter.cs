using System;
using System.Globalization;
using System.Linq;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// MultiObjectConverter
    /// </summary>
    internal class MultiObjectConverter : IMultiValueConverters
    {
        /// <summary>
        /// constructor
        /// </summary>
        public MultiObjectConverter() : base(0, string.Empty)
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
            // No validation is done, so the bound values come back as a new array for a command
            // parameter; a null values array throws.
            return values.ToArray();
        }
    }
}
