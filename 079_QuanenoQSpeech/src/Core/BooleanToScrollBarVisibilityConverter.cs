/*
 * Maps a bound bool to a scroll bar visibility: true gives Auto and false gives Hidden. A null,
 * unset or non-bool value falls back to the Hidden default passed to the base class, so it also
 * hides the bar.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace Quaneno.QSpeech.Core
{
	internal class BooleanToScrollBarVisibilityConverter : IValueConverters
	{
		public BooleanToScrollBarVisibilityConverter()
			: base(ScrollBarVisibility.Hidden)
		{
		}

		/// <summary>コンバートして返す
		/// 
		/// </summary>
		/// <param name="value">コンバートする値</param>
		/// <param name="targetType">返す型</param>
		/// <param name="parameter">パラメータ</param>
		/// <param name="culture">国</param>
		/// <returns>コンバートした値</returns>
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(VerifyValue(value) && value.GetType() == typeof (bool)))
			{
				return DefaultValue;
			}
			return (bool)value ? ScrollBarVisibility.Auto : ScrollBarVisibility.Hidden;
		}
	}
}
