/*
 * Loads a menu icon bitmap through GuiFactory. The icon is picked by the MenuItemType passed as
 * the converter parameter; the bound value only has to be non-null and set. DecodePixelHeight and
 * DecodePixelWidth are dependency properties, so XAML can set or bind them, and they are passed
 * along with the icon name.
 */
using Quaneno.QSpeech.Factory;
using System;
using System.Globalization;
using System.Windows;

using Img = System.Windows.Media.Imaging;
using Quaneno.QSpeech.Gui;

namespace Quaneno.QSpeech.Core
{
	internal class StringToSourceConverter : IValueConverters
	{
		public static DependencyProperty DecodePixelHeightProperty = DependencyProperty.Register("DecodePixelHeight", typeof(int?), typeof(StringToSourceConverter), new PropertyMetadata(null));
		public static DependencyProperty DecodePixelWidthProperty = DependencyProperty.Register("DecodePixelWidth", typeof(int?), typeof(StringToSourceConverter), new PropertyMetadata(null));

		public int? DecodePixelHeight
		{
			get
			{
				return (int?)GetValue(DecodePixelHeightProperty);
			}
			set
			{
				SetValue(DecodePixelHeightProperty, value);
			}
		}

		public int? DecodePixelWidth
		{
			get
			{
				return (int?)GetValue(DecodePixelWidthProperty);
			}
			set
			{
				SetValue(DecodePixelWidthProperty, value);
			}
		}

		public StringToSourceConverter()
			: base(new Img.BitmapImage())
		{
			DecodePixelHeight = null;
			DecodePixelWidth = null;
		}

		public override object Convert(object value, Type targetType,
									   object parameter, CultureInfo culture)
		{
			// The parameter must be a MenuItemType, and the value's content is never read. Invalid
			// values return the single BitmapImage made in the constructor.
			return (VerifyValue(value)) ? GuiFactory.StringToBitmapImage(MenuItemWords.GetResourceIconName((MenuItemType)parameter), DecodePixelHeight, DecodePixelWidth) : DefaultValue;
		}
	}
}
