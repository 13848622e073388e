/*
 * Wraps the bitmap produced by the base StringToSourceConverter in a new Image control whose style
 * halves the opacity while the image is disabled. A string or menu-item parameter thus becomes an
 * icon element ready to place in the layout.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 字符串值转图片
    /// </summary>
    internal class StringToIconConverter : StringToSourceConverter
    {
        /// <summary>
        /// [StringToSourceConverter]获取转变后的值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The base result is cast directly. While DefaultValue keeps its constructed
            // BitmapImage, the base failure paths still produce a wrapped empty image and not
            // null.
            var image = (BitmapImage)base.Convert(value, targetType, parameter, culture);

            if (image != null)
            {
                Image controler = new()
                {
                    Style = new Style(typeof(Image))
                    {
                        Triggers =
                        {
                        //不可用时半透明
                        new Trigger()
                        {
                            Property = Image.IsEnabledProperty,
                            Value = false,
                            Setters =
                            {
                                new Setter(Image.OpacityProperty,0.5),
                            }
                        },
                        }
                    },
                    Source = image,
                };
                return controler;
            }
            // A null result from the base is passed on as null instead of as an empty Image.
            return null;
        }
    }
}
