/*
 * Turns a Windows Forms BorderStyle into a WPF Thickness that is one unit wide on either the
 * top-left or the bottom-right edges. The bool converter parameter picks which pair, and the two
 * framed styles pick opposite pairs.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Forms;

namespace Quaneno.QSpeech.Core
{
	internal class BorderStyleToThicknessConverter : IValueConverters
	{
		public BorderStyleToThicknessConverter()
			: base(new Thickness(0))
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
			// Any enum passes this check and is then read as a BorderStyle; None and any other
			// value end at the zero-thickness default.
			if (!VerifyValue(value) || !value.GetType().IsEnum)
			{
				return DefaultValue;
			}
			switch ((BorderStyle)value)
			{
				case BorderStyle.FixedSingle:
					// The parameter must be a bool here, e.g. FixedSingle with true gives 1,1,0,0
					// (left and top) and with false gives 0,0,1,1; Fixed3D swaps the two.
					return ((bool)parameter) ? new Thickness(1, 1, 0, 0) : new Thickness(0, 0, 1, 1);
				case BorderStyle.Fixed3D:
					return ((bool)parameter) ? new Thickness(0, 0, 1, 1) : new Thickness(1, 1, 0, 0);
			}
			return DefaultValue;
		}
	}

}
