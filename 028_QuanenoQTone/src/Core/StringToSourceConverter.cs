/*
 * Loads an icon for a MenuItemType named by the converter parameter, given as either the enum
 * value or its name; the bound value only needs to be present. MenuItemWords supplies the resource
 * name, and GuiFactory loads the image at the optional decode height and width.
 */
using Quaneno.QTone.Factory;
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Quaneno.QTone.Core
{
    internal class StringToSourceConverter : IValueConverters
    {
        public int? DecodePixelHeight { get { return (int?)GetValue(DecodePixelHeightProperty); } set { SetValue(DecodePixelHeightProperty, value); } }
        /// <summary>
        /// Dependency properties, so the decode sizes can be set or bound in XAML; the constructor
        /// sets both to null.
        /// </summary>
        public static DependencyProperty DecodePixelHeightProperty = DependencyProperty.Register("DecodePixelHeight", typeof(int?), typeof(StringToSourceConverter), new PropertyMetadata(null));

        public int? DecodePixelWidth { get { return (int?)GetValue(DecodePixelWidthProperty); } set { SetValue(DecodePixelWidthProperty, value); } }
        public static DependencyProperty DecodePixelWidthProperty = DependencyProperty.Register("DecodePixelWidth", typeof(int?), typeof(StringToSourceConverter), new PropertyMetadata(null));

        /// <summary>
        /// The fallback is one empty BitmapImage per converter instance, returned for null or unset
        /// input.
        /// </summary>
        public StringToSourceConverter() : base(new BitmapImage()) { DecodePixelHeight = null; DecodePixelWidth = null; }

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!VerifyValue(value)) return DefaultValue;

            // A parameter that is neither a MenuItemType nor its name throws, because nothing catches it here.
            string parameterText = parameter as string;
            MenuItemType itemType = parameterText != null ? (MenuItemType)Enum.Parse(typeof(MenuItemType), parameterText) : (MenuItemType)parameter;
            return GuiFactory.StringToBitmapImage(MenuItemWords.GetResourceIconName(itemType), DecodePixelHeight, DecodePixelWidth);
        }
    }
}
