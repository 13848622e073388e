using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.QSpeech.Core
{
	/// <summary>
	/// Shows a zero-based sentence order as one-based: 0 gives 1. ConvertBack subtracts one again.
	/// </summary>
	internal class SentenceOrderIncConverter : IValueConverters
	{

		/// <summary>初期化
		/// 
		/// </summary>
		public SentenceOrderIncConverter() : base(0) { }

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
			if (!(VerifyValue(value) && value.GetType() == typeof(int)))
			{
				return DefaultValue;
			}

			try
			{
				// int.MaxValue wraps to int.MinValue because the code runs unchecked.
				return ((int)value) + 1;
			}
			catch
			{
				return DefaultValue;
			}
		}

		/// <summary>コンバートして元に戻す
		/// 
		/// </summary>
		/// <param name="value">コンバートする値</param>
		/// <param name="targetType">返す型</param>
		/// <param name="parameter">パラメータ</param>
		/// <param name="culture">国</param>
		/// <returns>コンバートした値</returns>
		public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				// A non-int value from the target falls back to 0, not to -1.
				return ((int)value) - 1;
			}
			catch
			{
				return 0;
			}
		}
	}
}
