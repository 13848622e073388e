/*
 * Wraps the bitmap from StringToSourceConverter in a WPF Image whose style halves its opacity
 * while the image is disabled. When the base result is null, this returns null too.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Img = System.Windows.Media.Imaging;

namespace Quaneno.QSpeech.Core
{
	internal class StringToIconConverter : StringToSourceConverter
	{

		public override object Convert(object value, Type targetType,
									   object parameter, CultureInfo culture)
		{
			var bitmapImageMain = (Img.BitmapImage)base.Convert(value, targetType, parameter, culture);

			if (bitmapImageMain != null)
			{
				var style = new Style(typeof(Image));

				// Each call builds a new Image, since one Image element can sit in only one visual
				// parent.
				var trigger = new Trigger { Property = UIElement.IsEnabledProperty, Value = false };
				trigger.Setters.Add(new Setter(Control.OpacityProperty, 0.5));
				style.Triggers.Add(trigger);

				return new Image { Style = style, Source = bitmapImageMain };
			}
			return null;
		}
	}
}
