/*
 * Wraps the bitmap produced by StringToSourceConverter in an Image whose style drops opacity to
 * 0.5 while the image is disabled. A new Image and Style are made on every call, and when the base
 * conversion yields no bitmap the result is null.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 字串轉圖標轉換器
    /// </summary>
    internal class StringToIconConverter : StringToSourceConverter
    {
        /// <summary>
        /// 字串轉圖標轉換
        /// </summary>
        /// <param name="value">影像檔名稱</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">語系</param>
        /// <returns>圖標</returns>
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The base returns null on any failure, so this cast holds for both outcomes.
            System.Windows.Media.Imaging.BitmapImage bitmapImage = (System.Windows.Media.Imaging.BitmapImage)base.Convert(value, targetType, parameter, culture);
            if (bitmapImage != null)
            {
                Style style = new Style(typeof(Image));
                Trigger trigger = new Trigger() { Property = Image.IsEnabledProperty, Value = false };
                trigger.Setters.Add(new Setter(Image.OpacityProperty, 0.5));
                style.Triggers.Add(trigger);
                return new Image() { Style = style, Source = bitmapImage };
            }
            return null;
        }
    }
}
