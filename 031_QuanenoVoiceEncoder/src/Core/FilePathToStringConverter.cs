/*
 * Fits a file path into a given width, measuring each candidate with FormattedText at size 12 in
 * the Typeface property or a default built from Settings.FontFamily. The full path is tried first.
 * Next, characters are removed one at a time from the middle of the directory part, with "..." in
 * the gap. Then the file name alone is cut from its end. The last fallback, root plus "..." plus
 * file name, is returned without measuring and may still be too wide.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;
using Quaneno.VoiceEncoder;

namespace Quaneno.VoiceEncoder.Core
{
    internal class FilePathToStringConverter : IMultiValueConverters
    {
        /// <summary>
        /// A dependency property so XAML can bind the font. Null selects the default typeface built
        /// in Convert.
        /// </summary>
        public static DependencyProperty TypefaceProperty = DependencyProperty.Register("Typeface", typeof(Typeface), typeof(FilePathToStringConverter), new PropertyMetadata(null));
        public Typeface Typeface
        {
            get { return (Typeface)GetValue(TypefaceProperty); }
            set { SetValue(TypefaceProperty, value); }
        }

        public FilePathToStringConverter()
            : base(2, string.Empty)
        {
            Typeface = null;
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values)) return DefaultValue;

                var filePath = values[0] as string;
                // values[1] must be a boxed double. Unboxing any other type throws, and the catch
                // returns the empty string.
                var width = (double)values[1];

                if (filePath == null) return DefaultValue;
                
                var typeface = Typeface ?? new Typeface(Settings.FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);

                // The measured text carries the same leading space as the result. Every width
                // check keeps a 3-unit margin, and pixels per dip come from the main form's DPI.
                var ft = new FormattedText(" " + filePath, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, 12, new SolidColorBrush(Colors.Black), VisualTreeHelper.GetDpi(Gui.FormSingleton.MainForm).PixelsPerDip);

                if (width >= ft.Width + 3) return " " + filePath + " ";

                var fileName = Path.GetFileName(filePath);
                var rootPath = Path.GetPathRoot(filePath);

                // A path ending in a separator has an empty file name and yields the empty string.
                if (string.IsNullOrEmpty(fileName)) return DefaultValue;

                // Keeps only the directory part between root and file name. For
                // "C:\Music\Voices\a.wav", root "C:\" (3) and file "a.wav" (5) leave Substring(3,
                // 21-5-3=13), which is "Music\Voices\".
                filePath = filePath.Substring(rootPath.Length, filePath.Length - fileName.Length - rootPath.Length);

                while (filePath.Length > 0)
                {
                    // The middle index is floor(length/2). For "Music\Voices\" (13), index 6 drops
                    // "V" and gives " C:\Music\...oices\a.wav". filePath keeps the text without
                    // the dots, so each pass removes one more middle character. The last try is "
                    // C:\...a.wav".
                    var index = System.Convert.ToInt32(Math.Floor(filePath.Length / 2d));
                    filePath = filePath.Remove(index, 1);
                    var tempFilePath = " " + rootPath + filePath.Insert(index, "...") + fileName;

                    ft = new FormattedText(tempFilePath, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, 12, new SolidColorBrush(Colors.Black), VisualTreeHelper.GetDpi(Gui.FormSingleton.MainForm).PixelsPerDip);
                    if (width >= ft.Width + 3) return tempFilePath;
                }

                // This stage drops the root and directory and shortens only the file name.
                filePath = fileName;

                // The loop stops at two characters. "a.wav" tries " a.wa...", " a.w..." and "
                // a....", in that order.
                while (filePath.Length > 2)
                {
                    filePath = filePath.Remove(filePath.Length - 1, 1);
                    var tempFileName = " " + filePath + "...";


                    ft = new FormattedText(tempFileName, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, 12, new SolidColorBrush(Colors.Black), VisualTreeHelper.GetDpi(Gui.FormSingleton.MainForm).PixelsPerDip);
                    if (width >= ft.Width + 3) return tempFileName;
                }


                return " " + rootPath + "..." + fileName + " ";
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
