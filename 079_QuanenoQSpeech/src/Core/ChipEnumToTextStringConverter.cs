/*
 * Builds a chip label from exactly two bindings: the first value turned into text, and a bool that
 * picks the prefix. For example, true with "X" gives "OTP: X" and false gives "IC: X". A wrong
 * count, an unset value or a non-bool second value yields an empty string.
 */
using Quaneno.QSpeech.Gui;
using System;
using System.Globalization;

namespace Quaneno.QSpeech.Core
{
	internal class ChipEnumToTextStringConverter : IMultiValueConverters
	{
		public ChipEnumToTextStringConverter() : base(2, string.Empty) { }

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
			if (!(VerifyValues(values) && values[1].GetType() == typeof(bool)))
			{
				return DefaultValue;
			}
			try
			{
				var text = System.Convert.ToString(values[0]);
				var prefix = ((bool)values[1]) ? "OTP" : "IC";

				return string.Format("{0}: {1}", prefix, text);
			}
			catch
			{
				return DefaultValue;
			}
		}
	}
}
