/*
 * Loads an image by name from the application-wide ApplicationResource object and returns it as a
 * frozen BitmapImage decoded from an in-memory stream. Any failure, including a non-string value
 * or a resource lookup that throws, returns null.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 字串轉資源路徑轉換器
    /// </summary>
    internal class StringToSourceConverter : IValueConverters<BitmapImage>
    {
        /// <summary>
        /// 字串轉資源路徑轉換器
        /// </summary>
        public StringToSourceConverter() : base(null)
        {
            
        }

        /// <summary>
        /// 字串轉資源路徑
        /// </summary>
        /// <param name="value">影像檔名稱</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">語系</param>
        /// <returns>返回影像</returns>
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value) || value.GetType() != typeof(string)) { return DefaultValue; }
                // FindResource throws when the key is absent, and the catch turns that into null.
                // The null check covers a resource of another type.
                ApplicationResource applicationResource = Application.Current.FindResource($"ApplicationResource") as ApplicationResource;
                if (applicationResource == null) { return DefaultValue; }
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = BitmapCacheOption.OnDemand;                
                bitmapImage.CreateOptions = BitmapCreateOptions.DelayCreation;
                // The image name is passed to GetValue, and the returned data becomes the image's
                // stream.
                bitmapImage.StreamSource =  new MemoryStream(applicationResource.GetValue((string)value));
                bitmapImage.EndInit();
                // Freezing makes the bitmap read-only, so it can be shared and used from other
                // threads.
                bitmapImage.Freeze();
                return bitmapImage;
            }
            catch { return DefaultValue; }
        }
    }
}
