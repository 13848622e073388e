/*
 * Formats an int in decimal or hex as picked by a RadixType value and appends Unit; the other size
 * converters delegate to it. Invalid input and any other radix return "0H", which carries no Unit.
 */
using System;
using System.Globalization;

namespace Quaneno.QSpeech.Core
{
	internal class IntegerToSizeConverter : IMultiValueConverters
	{
		/// <summary>単位
		/// 
		/// </summary>
		public string Unit { get; set; }

		/// <summary>初期化
		/// 
		/// </summary>
		public IntegerToSizeConverter()
			: base(2, "0H")
		{
			Unit = string.Empty;
		}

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

			if (!VerifyValues(values))
			{
				return DefaultValue;
			}

			if (!values[1].GetType().IsEnum)
				return DefaultValue;
			var radix = (RadixType)values[1];
			var val = (int)values[0];

			// For example, 4096 gives "4,096" plus Unit in Dec and "1000H" plus Unit in Hex.
			if (radix == RadixType.Dec)
				return string.Format("{0:#,0}{1}", val, Unit);
			if (radix == RadixType.Hex)
				return string.Format("{0:X}H{1}", val, Unit);

			return DefaultValue;
		}
	}
}
