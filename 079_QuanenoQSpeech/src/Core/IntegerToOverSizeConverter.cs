/*
 * Shows a size as text unless it exceeds a limit. It takes a value, a size, a limit and a radix.
 * When the size is greater than the limit it prints "--" followed by Unit; otherwise it hands the
 * value and radix to IntegerToSizeConverter, using the same Unit.
 */
using System;
using System.Globalization;

namespace Quaneno.QSpeech.Core
{
	internal class IntegerToOverSizeConverter : IMultiValueConverters
	{
		/// <summary>単位
		/// 
		/// </summary>
		public string Unit { get; set; }

		/// <summary>初期化
		/// 
		/// </summary>
		public IntegerToOverSizeConverter()
			: base(4, string.Empty)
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
			// The int and radix casts throw on other types, and the catch turns that into the
			// empty default.
			try
			{
				if (!VerifyValues(values))
				{
					return DefaultValue;
				}
				var value = (int)values[0];
				var size = (int)values[1];
				var rom = (int)values[2];

				if (!values[3].GetType().IsEnum)
					return DefaultValue;
				var radix = (RadixType)values[3];

				object overSizeText;
				var sizeConverter = new IntegerToSizeConverter { Unit = Unit };
				// For example, size 5000 with limit 4096 gives "--" plus Unit, while a size equal
				// to the limit still formats the value.
				if (size > rom)
					overSizeText = string.Format("--{0}", Unit);
				else
					overSizeText = sizeConverter.Convert(new object[] { value, radix }, targetType, parameter, culture);

				return overSizeText;
			}
			catch
			{
				return DefaultValue;
			}
		}
	}
}
