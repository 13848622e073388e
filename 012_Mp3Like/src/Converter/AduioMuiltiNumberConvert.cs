/*
 * Multi-binding converter that shows an AudioFileModel's 1-based position (values[0]) in its
 * ObservableCollection (values[1]); ConvertBack is unsupported.
 */
using System;
using System.Windows.Data;
using Mp3Like.Model.Audio;
using System.Collections.ObjectModel;

namespace Mp3Like.Converter
{
    public class AduioMuiltiNumberConvert : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var node = values[0] as AudioFileModel;
            var list = values[1] as ObservableCollection<AudioFileModel>;
            // An item that is not in the list gives -1 + 1, shown as "0"; a null list leaves index
            // null, which formats as empty text.
            int? index = list?.IndexOf(node) + 1;
            return string.Format("{0}", index);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
