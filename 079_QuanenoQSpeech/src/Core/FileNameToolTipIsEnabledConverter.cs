/*
 * Enables a tooltip only when the bound value is a non-empty string. Null, unset, non-string and
 * empty values all give false, which is also the base default.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Quaneno.QSpeech.Core
{
	internal class FileNameToolTipIsEnabledConverter : IValueConverters
	{
		public FileNameToolTipIsEnabledConverter() : base(false) { }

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
			return !(!VerifyValue(value) || value.GetType() != typeof(string)) && !string.IsNullOrEmpty((string)value);
		}
	}
}
