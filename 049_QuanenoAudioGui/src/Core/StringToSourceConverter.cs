/*
 * Loads an icon bitmap from the assembly's resources for a menu item. The converter parameter,
 * cast to MenuItemType, picks the resource name through MenuItemWords.GetResourceIconName. The
 * bound value is only checked to be set and not null. The optional DecodePixelHeight and
 * DecodePixelWidth dependency properties set the decode size. An unset value returns a blank
 * BitmapImage; a missing resource returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media.Imaging;
using Quaneno.Audio.Gui.Properties;
using Quaneno.Util;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// StringToSourceConverter
    /// </summary>
    internal class StringToSourceConverter : IValueConverters
    {
        // DP - Height
        public static DependencyProperty DecodePixelHeightProperty = DependencyProperty.Register("DecodePixelHeight", typeof(int?), typeof(StringToSourceConverter), new PropertyMetadata(null));
        // DP - Width
        public static DependencyProperty DecodePixelWidthProperty = DependencyProperty.Register("DecodePixelWidth", typeof(int?), typeof(StringToSourceConverter), new PropertyMetadata(null));

        /// <summary>
        /// DecodePixelHeight
        /// </summary>
        public int? DecodePixelHeight
        {
            // Backed by a dependency property, so the decode size can be set or bound from markup.
            get { return (int?)GetValue(DecodePixelHeightProperty); }
            set { SetValue(DecodePixelHeightProperty, value); }
        }

        /// <summary>
        /// DecodePixelWidth
        /// </summary>
        public int? DecodePixelWidth
        {
            get { return (int?)GetValue(DecodePixelWidthProperty); }
            set { SetValue(DecodePixelWidthProperty, value); }
        }

        /// <summary>
        /// constructor
        /// </summary>
        public StringToSourceConverter() : base(new BitmapImage())
        {
            // Null means the image is decoded at its natural size in that dimension.
            DecodePixelHeight = null;
            DecodePixelWidth = null;
        }

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value)) return DefaultValue;

            // The parameter must be a boxed MenuItemType; the content of the bound value plays no
            // part in which image loads.
            return StringToBitmapImage(MenuItemWords.GetResourceIconName((MenuItemType)parameter), DecodePixelHeight, DecodePixelWidth);
        }

        /// <summary>
        /// 字串轉 BitmapImage
        /// </summary>
        /// <param name="data"></param>
        /// <param name="decodePixelHeight"></param>
        /// <param name="decodePixelWidth"></param>
        /// <returns>BitmapImage.</returns>
        static BitmapImage StringToBitmapImage(string data, int? decodePixelHeight = null, int? decodePixelWidth = null)
        {
            // ResourceManager.GetStream returns null when no resource has that name.
            var imgStream = Properties.Resources.ResourceManager.GetStream(data);

            if (imgStream == null) return null;

            BitmapImage bmi = new BitmapImage();

            // Decode size and stream take effect only if set between BeginInit and EndInit.
            bmi.BeginInit();
            bmi.StreamSource = imgStream;
            // If only one dimension is set, BitmapImage scales the other to keep the aspect ratio.
            if (decodePixelHeight.HasValue) bmi.DecodePixelHeight = decodePixelHeight.Value;
            if (decodePixelWidth.HasValue) bmi.DecodePixelWidth = decodePixelWidth.Value;
            bmi.EndInit();
            return bmi;
        }
    }
}
