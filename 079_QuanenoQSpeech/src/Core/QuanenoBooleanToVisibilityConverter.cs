/*
 * Converts a bool to Visibility through WPF's BooleanToVisibilityConverter, so true shows the
 * element and false collapses it. IsReversed flips the input first. Null or unset values give
 * Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QSpeech.Core
{
	internal class QuanenoBooleanToVisibilityConverter : IValueConverters
	{
		public bool IsReversed { get; set; }

		/// <summary>初期化
		/// 
		/// </summary>
		public QuanenoBooleanToVisibilityConverter() : base(Visibility.Collapsed)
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
			if (!VerifyValue(value))
			{
				return DefaultValue;
			}
			// The value must be a bool: only null and unset are screened out before this cast.
			var isVisibility = (bool)value;
			if (IsReversed)
			{
				isVisibility = !isVisibility;
			}

			// With IsReversed set, false becomes Visible and true Collapsed.
			return new BooleanToVisibilityConverter().Convert(isVisibility, targetType, parameter, culture);
		}
	}
}
