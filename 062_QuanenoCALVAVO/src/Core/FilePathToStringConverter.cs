/*
 * Shortens a file path to fit a bound width, measuring each candidate with FormattedText in the
 * given font at the element's DPI. If the whole path fits, it is returned unchanged. Otherwise the
 * middle of the directory part is cut, then the end of the file name, before a fixed
 * root-plus-file-name form is returned. A set Typeface overrides the bound font family.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 檔案路徑/字串轉換器    
    /// </summary>
    internal class FilePathToStringConverter : IMultiValueConverters<string>
    {
        /// <summary>
        /// 字型依附屬性
        /// </summary>
        public static DependencyProperty TypefaceProperty = DependencyProperty.Register("Typeface", typeof(Typeface), typeof(FilePathToStringConverter), new PropertyMetadata(null));
        /// <summary>
        /// 獲取或設定字型
        /// </summary>
        public Typeface Typeface
        {
            get { return (Typeface)GetValue(TypefaceProperty); }
            set { SetValue(TypefaceProperty, value); }
        }

        /// <summary>
        /// 檔案路徑/字串轉換器
        /// </summary>
        public FilePathToStringConverter() : base(5, string.Empty)
        {
            Typeface = null;
        }

        /// <summary>
        /// 顯示文件路徑
        /// </summary>
        /// <param name="values">值陣列(文件路徑、顯示寬度、字型、字型大小、視覺元素單位)</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">語系</param>
        /// <returns>顯示</returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {                
                // All five bound values must be present with these exact runtime types; any
                // mismatch yields an empty string.
                if (!VerifyValues(values) || values[0].GetType() != typeof(string) || values[1].GetType() != typeof(double) || values[2].GetType() != typeof(FontFamily) || values[3].GetType() != typeof(double) || !(values[4] is FrameworkElement))
                {
                    return DefaultValue;
                }
                string filePath = (string)values[0];
                // Twenty units are reserved, and every fit test also needs three spare. With a
                // bound width of 200, the text must measure at most 177.
                double width = (double)values[1] - 20;
                FontFamily fontFamily = (FontFamily)values[2];
                double fontSize = (double)values[3];
                FrameworkElement element = values[4] as FrameworkElement;
                Typeface typeface = Typeface ?? new Typeface(
                fontFamily,
                FontStyles.Normal,
                FontWeights.Normal,
                FontStretches.Normal);
                FormattedText text = new FormattedText(
                    " " + filePath,
                    CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    typeface,
                    fontSize,
                    new SolidColorBrush(Colors.Black),
                    VisualTreeHelper.GetDpi(element).PixelsPerDip);

                if (width >= text.Width + 3) { return filePath; }
                string fileName = Path.GetFileName(filePath);
                string directoryPath = Path.GetPathRoot(filePath);
                // A path ending in a separator has no file name, so it yields an empty string.
                if (string.IsNullOrEmpty(fileName)) { return DefaultValue; }
                // Keeps only the directory text between the root and the file name. For
                // C:\a\bc\file.txt the root is C:\ and this part is a\bc\.
                filePath = filePath.Substring(directoryPath.Length, (filePath.Length - fileName.Length) - directoryPath.Length);
                while (filePath.Length > 0)
                {
                    // Each pass drops the middle character for good and shows "..." at that index.
                    // Here a\bc\ loses b at index 2 and is tried as C:\a\...c\file.txt.
                    int removeIndex = System.Convert.ToInt32(Math.Floor(filePath.Length / 2.0));
                    filePath = filePath.Remove(removeIndex, 1);
                    string value = directoryPath + filePath.Insert(removeIndex, "...") + fileName;
                    text = new FormattedText(
                    value,
                    CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    typeface,
                    fontSize,
                    new SolidColorBrush(Colors.Black),
                    VisualTreeHelper.GetDpi(element).PixelsPerDip);
                    if (width >= text.Width + 3) { return value; }
                }
                filePath = fileName;
                // Once the directory part is used up, the root is dropped and the file name is cut
                // from its end down to two characters. For example, file.txt is tried as
                // file.tx... and so on through fi....
                while (filePath.Length > 2)
                {
                    filePath = filePath.Remove(filePath.Length - 1, 1);
                    string value = filePath + "...";
                    text = new FormattedText(
                    value,
                    CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    typeface,
                    fontSize,
                    new SolidColorBrush(Colors.Black),
                    VisualTreeHelper.GetDpi(element).PixelsPerDip);
                    if(width >= text.Width + 3) { return value; }
                }
                // This is reached only when no candidate fits, and the result is returned without
                // being measured.
                return directoryPath + "..." + fileName;
            } 
            catch { return DefaultValue; }
        }
    }
}
