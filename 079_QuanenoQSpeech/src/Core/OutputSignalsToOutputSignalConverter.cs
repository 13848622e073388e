/*
 * Looks up the second bound value as a key in the first value, which must implement IDictionary,
 * and returns the stored entry. A missing key or failed checks return the null default.
 */
using System;
using System.Collections;
using System.Globalization;

namespace Quaneno.QSpeech.Core
{
	internal class OutputSignalsToOutputSignalConverter : IMultiValueConverters
	{
		/// <summary>初期化
		/// 
		/// </summary>
		public OutputSignalsToOutputSignalConverter() : base(2, null) { }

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
			if (!VerifyValues(values) || !VerifyInterfaceTypes(values, typeof(IDictionary), 0))
			{
				return DefaultValue;
			}
			try
			{
				var outputSignals = (IDictionary)values[0];
				// Any exception from Contains or the indexer is caught and also gives null.
				if (outputSignals.Contains(values[1]))
					return outputSignals[values[1]];
				return DefaultValue;
			}
			catch
			{
				return DefaultValue;
			}
		}
	}
}
