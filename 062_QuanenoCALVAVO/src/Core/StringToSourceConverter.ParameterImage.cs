/*
 * Binding converter that builds a BitmapImage from the converter parameter rather than from the
 * bound value. A MenuItemType parameter is first turned into its icon resource name through
 * MenuItemWords, and a string parameter is used directly as the path. DecodePixelHeight and
 * DecodePixelWidth are dependency properties that are passed on to GuiUtil.StringToBitmapImage.
 */
namespace Quaneno.CALVAVO.Core
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Media.Imaging;

    using Quaneno.CALVAVO.Util;

    internal class StringToSourceConverter : IValueConverters<BitmapImage>
    {
        /// <inheritdoc />
        public StringToSourceConverter()
            : base(new BitmapImage())
        {
            DecodePixelHeight = default(int?);
            DecodePixelWidth = default(int?);
        }

        public int? DecodePixelHeight
        {
            get => (int?)GetValue(DecodePixelHeightProperty);
            set => SetValue(DecodePixelHeightProperty, value);
        }

        public int? DecodePixelWidth
        {
            get => (int?)GetValue(DecodePixelWidthProperty);
            set => SetValue(DecodePixelWidthProperty, value);
        }

        /// <inheritdoc />
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The bound value only gates the conversion; if VerifyValue rejects it, the
                // default image is returned.
                if (!VerifyValue(value))
                {
                    return DefaultValue!;
                }

                // Any enum parameter is cast to MenuItemType. A null parameter throws here and
                // ends in the catch, which yields the default.
                if (parameter.GetType().IsEnum)
                {
                    return GuiUtil.StringToBitmapImage(MenuItemWords.GetResourceIconName((MenuItemType)parameter!), DecodePixelHeight, DecodePixelWidth);
                }

                if (parameter is string filePath)
                {
                    return GuiUtil.StringToBitmapImage(filePath, DecodePixelHeight, DecodePixelWidth);
                }
            }
            catch
            {
                // ignored
            }

            // Reached when the parameter is neither an enum nor a string, or when loading the
            // image throws.
            return DefaultValue!;
        }

        public static DependencyProperty DecodePixelHeightProperty = DependencyProperty.Register(nameof(DecodePixelHeight), typeof(int?), typeof(StringToSourceConverter), new PropertyMetadata(null));

        public static DependencyProperty DecodePixelWidthProperty = DependencyProperty.Register(nameof(DecodePixelWidth), typeof(int?), typeof(StringToSourceConverter), new PropertyMetadata(null));
    }
}
