/*
 * Multi-value converter that shortens a file path until its rendered width fits a given width. It
 * takes six bound values (path, available width, font family, font size, font weight,
 * file-name-only flag) and an optional prefix parameter. It measures candidates with FormattedText
 * at the main window's DPI and tries ever shorter forms in turn: the full text, then the path with
 * its middle directory characters replaced by an ellipsis, then the file name trimmed from the
 * end. A type mismatch or an exception yields the empty default.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Core
{
    internal class FilePathToStringConverter : IMultiValueConverters<string>
    {
        public FilePathToStringConverter() : base(6, string.Empty) { }
        public static DependencyProperty TypefaceProperty = DependencyProperty.Register("Typeface", typeof(Typeface) , typeof(FilePathToStringConverter), new PropertyMetadata(default(Typeface)));
        public Typeface Typeface
        {
            get
            {
                return (Typeface)GetValue(TypefaceProperty);
            }
            set
            {
                SetValue(TypefaceProperty, value);
            }
        }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Each value must have exactly the expected runtime type; a boxed int in the width
                // slot, for instance, fails the check and returns the default.
                if(!VerifyValues(values) || values[0].GetType() != typeof(string) || values[1].GetType() != typeof(double) || values[2].GetType() != typeof(FontFamily) || values[3].GetType() != typeof(double) || values[4].GetType() != typeof(FontWeight) || values[5].GetType() != typeof(bool))
                    return DefaultValue;
                var prefix = parameter as string ?? string.Empty;
                var filePath = (string)values[0];
                var fileNameWidth = (double)values[1];
                var fileNameFont = (FontFamily)values[2];
                var fileNameFontSize = (double)values[3];
                var fileNameFontWeight = (FontWeight)values[4];
                filePath = (bool)values[5] ? Path.GetFileName(filePath) : filePath;
                // When the Typeface dependency property is set it overrides the typeface built
                // from the bound family and weight.
                var typeface = Typeface ?? new Typeface(fileNameFont, FontStyles.Normal, fileNameFontWeight, FontStretches.Normal);
                var formattedText = new FormattedText(prefix + filePath, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, fileNameFontSize, new SolidColorBrush(Colors.Black), VisualTreeHelper.GetDpi(Application.Current.MainWindow).PixelsPerDip);
                // The 3-unit margin means that with a width of 200 the text must measure at most
                // 197.
                if(fileNameWidth >= formattedText.Width + 3)
                    return prefix + filePath + prefix;

                string fileName = Path.GetFileName(filePath);
                string root = Path.GetPathRoot(filePath);
                if(string.IsNullOrEmpty(fileName))
                    return DefaultValue;
                // Keeps only the directory part between root and file name; for C:\a\bc\f.txt the
                // root has length 3 and the file name length 5, so Substring(3, 5) gives a\bc\.
                filePath = filePath.Substring(root.Length, filePath.Length - fileName.Length - root.Length);
                while(filePath.Length > 0)
                {
                    // Each pass deletes the middle character and shows an ellipsis there: a\bc\
                    // drops index 2 to become a\c\, tried as C:\a\...c\f.txt; the ellipsis is not
                    // kept in filePath for the next pass.
                    int half = System.Convert.ToInt32(Math.Floor((double)filePath.Length / 2));
                    filePath = filePath.Remove(half, 1);
                    string path = prefix + root + filePath.Insert(half, "...") + fileName;
                    formattedText = new FormattedText(path, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, fileNameFontSize, new SolidColorBrush(Colors.Black), VisualTreeHelper.GetDpi(Application.Current.MainWindow).PixelsPerDip);
                    if(fileNameWidth >= formattedText.Width + 3)
                        return path;
                }
                // When even a fully elided directory is too wide, the file name alone is trimmed
                // from the end, down to two characters before the ellipsis, e.g. re... for
                // report.txt.
                filePath = fileName;
                while(filePath.Length > 2)
                {
                    filePath = filePath.Remove(filePath.Length - 1, 1);
                    string path = prefix + filePath + "...";
                    formattedText = new FormattedText(path, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, fileNameFontSize, new SolidColorBrush(Colors.Black), VisualTreeHelper.GetDpi(Application.Current.MainWindow).PixelsPerDip);
                    if(fileNameWidth >= formattedText.Width + 3)
                        return path;
                }
                // Used when nothing fits: returns root, ellipsis and full file name with the
                // prefix at both ends, whatever its width.
                return prefix + root + "..." + fileName + prefix;
            }
            catch
            {
                // Any exception during measuring or path handling returns the empty default.
                return DefaultValue;
            }
        }
    }
}
