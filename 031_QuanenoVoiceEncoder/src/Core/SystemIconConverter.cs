/*
 * Converts a System.Drawing icon into a WPF BitmapSource through its native handle. Anything that
 * is not an Icon, or fails to convert, yields null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

using Quaneno.Audio.Gui.Core;



namespace Quaneno.VoiceEncoder.Core
{
	[ValueConversion(typeof(System.Drawing.SystemIcons), typeof(BitmapSource))]
	internal class SystemIconConverter : IValueConverters
	{
		public SystemIconConverter()
			: base(null)
		{
		}

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!VerifyValue(value) || (value.GetType() != typeof(System.Drawing.Icon))) return DefaultValue;
			try
			{
				// Int32Rect.Empty takes the whole icon, and empty size options keep its own size.
				return Imaging.CreateBitmapSourceFromHIcon(((System.Drawing.Icon)value).Handle, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
			}
			catch
			{
				return DefaultValue;
			}
		}
	}
}
