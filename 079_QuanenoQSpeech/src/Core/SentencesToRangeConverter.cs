/*
 * Shows an int as its text, so 12 gives "12" and -3 gives "-3". Null, unset or non-int values show
 * "0".
 */
using System;
using System.Globalization;

namespace Quaneno.QSpeech.Core
{
	internal class SentencesToRangeConverter : IValueConverters
	{
		/// <summary>初期化
		/// 
		/// </summary>
		public SentencesToRangeConverter() : base("0") { }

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
				var v = (int)value;
				return string.Format("{0}", v);
			}
			catch
			{
				return DefaultValue;
			}
		}
	}
}
