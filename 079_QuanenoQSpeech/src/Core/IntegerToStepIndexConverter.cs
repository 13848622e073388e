/*
 * Shows an int step index padded to at least three digits, e.g. 7 as "007", while 1234 stays
 * "1234" because the format pads but never truncates. Null, unset or non-int values show "000".
 */
using System;
using System.Globalization;

namespace Quaneno.QSpeech.Core
{
	internal class IntegerToStepIndexConverter : IValueConverters
	{

		/// <summary>初期化
		/// 
		/// </summary>
		public IntegerToStepIndexConverter() : base("000") { }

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

			var stepIndex = (int)value;
			return string.Format("{0:000}", stepIndex);
		}
	}
}
