/*
 * Loads the icon for the MenuItemType given as binding parameter through
 * GuiFactory.StringToBitmapImage. The bound value only has to pass VerifyValue; its content is
 * never used. Optional decode height and width are dependency properties, so XAML can set or bind
 * them.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Quaneno.VoiceEncoder.Core
{
    internal class StringToSourceConverter : IValueConverters
    {
        public StringToSourceConverter()
            : base(new BitmapImage())
        {
            // Both decode sizes start as null and are passed to GuiFactory exactly as stored.
            DecodePixelHeight = null;
            DecodePixelWidth = null;
        }

        public static DependencyProperty DecodePixelHeightProperty = DependencyProperty.Register("DecodePixelHeight", typeof(int?), typeof(StringToSourceConverter), new PropertyMetadata(null));
        public int? DecodePixelHeight
        {
            get { return (int?)GetValue(DecodePixelHeightProperty); }
            set { SetValue(DecodePixelHeightProperty, value); }
        }

        public static DependencyProperty DecodePixelWidthProperty = DependencyProperty.Register("DecodePixelWidth", typeof(int?), typeof(StringToSourceConverter), new PropertyMetadata(null));
        public int? DecodePixelWidth
        {
            get { return (int?)GetValue(DecodePixelWidthProperty); }
            set { SetValue(DecodePixelWidthProperty, value); }
        }


        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            #region 先驗證來源值
            if (!VerifyValue(value)) return DefaultValue;
            #endregion

            // The parameter must be a boxed MenuItemType. The unbox has no try around it.
            return Quaneno.VoiceEncoder.GuiFactory.StringToBitmapImage(MenuItemWords.GetResourceIconName((MenuItemType)parameter), DecodePixelHeight, DecodePixelWidth);
        }
    }
}
