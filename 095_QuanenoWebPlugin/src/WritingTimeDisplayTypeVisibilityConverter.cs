/*
 * A converter that shows an element only when the bound WritingTimeDisplayType equals the one
 * passed as ConverterParameter. One converter can serve several panels, each bound to the same
 * value with a different parameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.Web.Plugin
{
    internal class WritingTimeDisplayTypeVisibilityConverter : IValueConverter
    {
        #region Methods
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value counts as AskWritingTimes. A null parameter counts as DownloadedResult,
            // so with neither one set the element is collapsed.
            WritingTimeDisplayType writingTimeDisplayType = WritingTimeDisplayType.AskWritingTimes;
            WritingTimeDisplayType writingTimeDisplayType2 = WritingTimeDisplayType.DownloadedResult;
            if (parameter != null)
            {
                // An unboxing cast: the parameter must be an actual enum value, for example
                // supplied with x:Static. A plain string from XAML throws InvalidCastException.
                writingTimeDisplayType2 = (WritingTimeDisplayType)parameter;
            }
            if (value != null)
            {
                writingTimeDisplayType = (WritingTimeDisplayType)value;
            }
            return writingTimeDisplayType == writingTimeDisplayType2 ? Visibility.Visible : Visibility.Collapsed;
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; a two-way binding that writes back gets NotSupportedException.
            throw new NotSupportedException();
        }
        #endregion
    }
}
