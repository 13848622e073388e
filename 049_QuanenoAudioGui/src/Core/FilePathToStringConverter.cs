/*
 * Shortens a file path so that it fits a column width in a given font. Inputs are the path (0),
 * the column width (1), the font family (2), the font size (3) and a Visual (4) that supplies the
 * DPI. The text is measured with FormattedText and tried in stages. It first tries the whole path,
 * then shortens the directory part around its middle. Next it cuts the file name from the end, and
 * finally falls back to root + "..." + file name.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// Wrapping String to File Path
    /// </summary>
    internal class FilePathToStringConverter : IMultiValueConverters
    {
        #region Constructor

        public FilePathToStringConverter() : base(5, string.Empty)
        {
            Typeface = null;
        }

        #endregion

        #region Property

        /// <summary>
        /// When set, this typeface replaces the one built from the font family in values[2].
        /// </summary>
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
        /// <summary>
        /// Registered with a null default, so Convert falls back to a normal-style typeface.
        /// </summary>
        public static DependencyProperty TypefaceProperty = DependencyProperty.Register("Typeface", typeof(Typeface), typeof(FilePathToStringConverter), new PropertyMetadata(null));

        #endregion

        #region Implementation of IValueConverters

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[0].GetType() != typeof(string) || values[1].GetType() != typeof(double) ||
                    values[2].GetType() != typeof(FontFamily) || values[3].GetType() != typeof(double) || values[4] is not Visual)
                    return DefaultValue;

                string path = (string)values[0];
                double columnWidth = (double)values[1];
                FontFamily fontFamily = (FontFamily)values[2];
                double fontSize = (double)values[3];
                double pixelsPerDip = VisualTreeHelper.GetDpi((Visual)values[4]).PixelsPerDip;

                Typeface typeface = Typeface ?? new Typeface(fontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);

                // The brush does not affect the width; the text is measured with CurrentUICulture
                // rather than the culture argument.
                FormattedText formattedText = new FormattedText(" " + path, CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight, typeface, fontSize, new SolidColorBrush(Colors.Black), pixelsPerDip);

                // The + 3 keeps a small gap: text fits only when the column is at least 3 units
                // wider than the measured text.
                if (columnWidth >= formattedText.Width + 3)
                    return " " + path + " ";

                string filename = System.IO.Path.GetFileName(path);
                string root = System.IO.Path.GetPathRoot(path);

                // A path that ends in a separator has no file name and gives DefaultValue.
                if (string.IsNullOrEmpty(filename))
                    return DefaultValue;

                // Keeps only the directory part between the root and the file name. For example,
                // "C:\music\live\take.wav" keeps "music\live\".
                path = path.Substring(root.Length, path.Length - filename.Length - root.Length);
                while (path.Length > 0)
                {
                    // Each pass removes the middle character and inserts "..." there. For
                    // "music\live\" (length 11) the index is 5, which gives "
                    // C:\music...live\take.wav"; the next pass gives " C:\music...ive\take.wav".
                    int removeLength = System.Convert.ToInt32(Math.Floor(path.Length / 2.0));
                    path = path.Remove(removeLength, 1);

                    string displayPath = " " + root + path.Insert(removeLength, "...") + filename;

                    formattedText = new FormattedText(displayPath, CultureInfo.CurrentUICulture,
                        FlowDirection.LeftToRight, typeface, fontSize, new SolidColorBrush(Colors.Black), pixelsPerDip);

                    if (columnWidth >= formattedText.Width + 3)
                        return displayPath;
                }

                path = filename;
                // If no shortened directory fits, root and directory are dropped, and the file
                // name loses one trailing character per pass down to two characters, for example "
                // ta...".
                while (path.Length > 2)
                {
                    path = path.Remove(path.Length - 1, 1);

                    string displayFilename = " " + path + "...";

                    formattedText = new FormattedText(displayFilename, CultureInfo.CurrentUICulture,
                        FlowDirection.LeftToRight, typeface, fontSize, new SolidColorBrush(Colors.Black), pixelsPerDip);

                    if (columnWidth >= formattedText.Width + 3)
                        return displayFilename;
                }

                // Last fallback when even two characters plus "..." do not fit; the result may be
                // wider than the column.
                return " " + root + "..." + filename + " ";
            }
            catch
            {
                return DefaultValue;
            }
        }

        #endregion
    }
}
