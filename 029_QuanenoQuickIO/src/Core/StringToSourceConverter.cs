/*
 * Loads a BitmapImage through GuiFactory from a resource name carried in the ConverterParameter,
 * not from the bound value, which only has to be non-null and set. An enum parameter is cast to
 * MenuItemType and turned into an icon name by MenuItemWords, and a string parameter is used as
 * the name directly. DecodePixelHeight and DecodePixelWidth are dependency properties, so XAML can
 * set or bind them, and both are passed to GuiFactory. Any other parameter, or an exception,
 * yields the default, a new empty BitmapImage.
 */
using System.Windows;
using System;
using System.Windows.Media.Imaging;
using Quaneno.Quick_IO.Factory;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 字符串值转图片
    /// </summary>
    internal class StringToSourceConverter : IValueConverters<BitmapImage>
    {
        /// <summary>
        /// Bitmap高度值
        /// </summary>
        public int? DecodePixelHeight
        {
            // Reads from the dependency property store and casts the boxed value back to int?,
            // where null means no height was given.
            get { return (int?)GetValue(DecodePixelHeightProperty); }
            set { SetValue(DecodePixelHeightProperty, value); }
        }

        /// <summary>
        /// 绑定DecodePixelHeight参数属性值，该属性越高则图片显示越清晰
        /// </summary>
        public static DependencyProperty DecodePixelHeightProperty = DependencyProperty.Register("DecodePixelHeight", typeof(int?), typeof(StringToSourceConverter), new PropertyMetadata(null));

        /// <summary>
        /// Bitmap宽度值
        /// </summary>
        public int? DecodePixelWidth
        {
            get { return (int?)GetValue(DecodePixelWidthProperty); }
            set { SetValue(DecodePixelWidthProperty, value); }
        }

        /// <summary>
        /// 绑定DecodePixelWidth参数属性值，该属性越高则图片显示越清晰
        /// </summary>
        public static DependencyProperty DecodePixelWidthProperty = DependencyProperty.Register("DecodePixelWidth", typeof(int?), typeof(StringToSourceConverter), new PropertyMetadata(null));

        /// <summary>
        /// 创建 <see cref="StringToSourceConverter" /> 的新实例
        /// </summary>
        public StringToSourceConverter()
            : base(new())
        {
            // Both sizes start as null, matching the registered metadata default, so GuiFactory
            // receives null unless XAML supplies a value.
            DecodePixelHeight = null;
            DecodePixelWidth = null;
        }

        /// <summary>
        /// [IValueConverters] 获取转变后的值
        /// </summary>
        /// <param name="value">来源数据，String</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Tag转换的图标</returns>
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Without a parameter there is no resource name to load, so the bound value alone
                // never produces an image.
                if (!VerifyValue(value) || parameter == null)
                {
                    return DefaultValue;
                }

                //MenuItemType
                if (parameter.GetType().IsEnum)
                {
                    //核心(字符串转图标)
                    return GuiFactory.StringToBitmapImage(MenuItemWords.GetResourceIconName((MenuItemType)parameter), DecodePixelHeight, DecodePixelWidth);
                }
                else if (parameter is string str)
                {
                    //核心(字符串转图标)
                    return GuiFactory.StringToBitmapImage(str, DecodePixelHeight, DecodePixelWidth);
                }
                else
                {
                    // A parameter that is neither an enum nor a string, such as a boxed int, has
                    // no name to resolve.
                    return DefaultValue;
                }

            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
