using Quaneno.QSpeech.Gui;
using System;
using System.Globalization;

namespace Quaneno.QSpeech.Core
{
	/// <summary>
	/// values[0] is the ROM size and values[1] the size, the opposite of the order used in the
	/// other size converters.
	/// </summary>
	internal class OverRomSizeToColorConverter : IMultiValueConverters
	{
		public OverRomSizeToColorConverter() : base(2, Settings.TitleFontBrush) { }

		/// <summary>コンバートして返す
		/// 
		/// </summary>
		/// <param name="values">コンバートする値</param>
		/// <param name="targetType">返す型</param>
		/// <param name="parameter">パラメータ</param>
		/// <param name="culture">国</param>
		/// <returns>コンバートした値</returns>
		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				// A parameter that is not a SolidColorBrush throws here; the catch then returns
				// TitleFontBrush.
				var defaultBrush = (System.Windows.Media.SolidColorBrush)parameter ?? Settings.TitleFontBrush;
				if (!VerifyValues(values))
				{
					return defaultBrush;
				}

				var size = (int)values[1];
				var rom = (int)values[0];
				// The error brush appears when the size is strictly greater than the ROM value.
				return (size > rom) ? Settings.ErrorBrush : defaultBrush;
			}
			catch
			{
				return DefaultValue;
			}
		}
	}
}
