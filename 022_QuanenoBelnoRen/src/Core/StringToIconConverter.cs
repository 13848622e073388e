/*
 * Produces an Image element for a menu icon. The bound value is only checked for being set, and
 * the converter parameter, cast to MenuItemType, picks the resource name through
 * MenuItemWords.GetResourceIconName. The resource bytes are decoded into a BitmapImage and wrapped
 * in a new Image. Any failure along the way returns null.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Globalization;
using Quaneno.BelnoRen.Commands;
using System.Windows.Interop;
using System.IO;
using System.Windows.Resources;
using Quaneno.BelnoRen.Core.Properties;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// StringToIconConverter 字串>圖片來源轉換器
    /// </summary>
    class StringToIconConverter : IValueConverters
    {
        #region 建構子
        public StringToIconConverter() : base(null) { }

        #endregion
        #region 類別方法

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // 檢查
                if (!VerifyValue(value))
                {
                    return DefaultValue;
                }

                // 初始化
                byte[] byteArray = Properties.Resources.ResourceManager.GetObject(MenuItemWords.GetResourceIconName((MenuItemType)parameter)) as byte[];
                // 檢查
                if (byteArray != null)
                {
                    MemoryStream memoryStream = new MemoryStream(byteArray)
                    {
                        Position = 0
                    };
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = memoryStream;
                    bitmapImage.EndInit();

                    // Each call returns a new Image control rather than an ImageSource, so the
                    // binding target must accept an element.
                    return new Image()
                    {
                        Source = bitmapImage
                    };
                }
                else
                {
                    return DefaultValue;
                }
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion
    }
}
