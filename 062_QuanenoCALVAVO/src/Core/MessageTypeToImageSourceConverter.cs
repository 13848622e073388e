/*
 * Maps a MessageSeverity value to a system icon image. The three images are created once, when the
 * type is first used, by converting the Information, Warning and Error system icons to WPF bitmap
 * sources, and all instances share them. Any other severity, and any invalid value, gives null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 訊息類型/影像源轉換器
    /// </summary>
    internal class MessageTypeToImageSourceConverter : IValueConverters<ImageSource>
    {
        /// <summary>
        /// 靜態圖標串接
        /// </summary>
        protected static readonly Dictionary<Quaneno.Core.MessageSeverity, ImageSource> COLLECTION =
        new Dictionary<Quaneno.Core.MessageSeverity, ImageSource>()
        {
            { Quaneno.Core.MessageSeverity.Verbose, GetImageSource(SystemIcons.Information) },
            { Quaneno.Core.MessageSeverity.Warning, GetImageSource(SystemIcons.Warning) },
            { Quaneno.Core.MessageSeverity.Error, GetImageSource(SystemIcons.Error) }
        };

        /// <summary>
        /// 訊息類型/影像源轉換器
        /// </summary>
        public MessageTypeToImageSourceConverter() : base(null)
        {
        }

        /// <summary>
        /// 訊息類型轉影像源
        /// </summary>
        /// <param name="value">訊息類型</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">語系</param>
        /// <returns>影像原</returns>
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Only a value whose runtime type is exactly MessageSeverity passes this check.
                // Other enums, boxed integers and null return the null default.
                if (!VerifyValue(value) || !value.GetType().IsEnum || value.GetType() != typeof(Quaneno.Core.MessageSeverity)) { return DefaultValue; }
                Quaneno.Core.MessageSeverity messageSeverity = (Quaneno.Core.MessageSeverity)value;
                return COLLECTION.ContainsKey(messageSeverity) ? COLLECTION[messageSeverity] : DefaultValue;
            }
            catch { return DefaultValue; }
        }

        /// <summary>
        /// 獲取影像串接
        /// </summary>
        /// <param name="icon">圖標</param>
        /// <returns>影像資源</returns>
        private static ImageSource GetImageSource(Icon icon)
        {
            // Builds the bitmap from the icon's native handle. The empty rectangle and empty size
            // options keep the icon's own dimensions.
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
