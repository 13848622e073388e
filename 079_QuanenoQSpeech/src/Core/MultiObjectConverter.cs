/*
 * Returns the bound values copied into a new object array. The base length and default are not
 * used here, and a null values array makes ToArray throw.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Quaneno.QSpeech.Core
{
	internal class MultiObjectConverter : IMultiValueConverters
	{
		public MultiObjectConverter() : base(0, string.Empty) { }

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
			return values.ToArray();
		}
	}
}
