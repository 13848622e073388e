/*
 * Shows the text for a key looked up in a bound dictionary, and maps shown text back to its key.
 * Convert takes the key and an IDictionary and stores the dictionary in a field. It returns the
 * entry's IOptionBase Text, or the entry formatted as a string. ConvertBack searches that stored
 * dictionary for the first entry whose text matches. Until a Convert call has reached the
 * assignment, ConvertBack returns null.
 */
using System;
using System.Collections;
using System.Globalization;

namespace Quaneno.QSpeech.Core
{
	internal class EnumTypeToTextStringConverter : IMultiValueConverters
	{
		/// <summary>
		/// Written by Convert and read by ConvertBack, so one instance used by several bindings
		/// holds whichever dictionary it converted last.
		/// </summary>
		private IDictionary IDictionaryList;

		/// <summary>初期化
		/// 
		/// </summary>
		public EnumTypeToTextStringConverter() : base(2, null) { }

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
			if (!VerifyValues(values) || !VerifyInterfaceTypes(values, typeof(IDictionary), 1))
			{
				return DefaultValue;
			}

			try
			{
				IDictionaryList = (IDictionary)values[1];
				if (IDictionaryList == null || !IDictionaryList.Contains(values[0]))
				{
					return DefaultValue;
				}

				var optionBase = IDictionaryList[values[0]] as IOptionBase;
				return optionBase == null ? string.Format("{0}", IDictionaryList[values[0]]) : optionBase.Text;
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
		/// <param name="targetTypes">返す型</param>
		/// <param name="parameter">パラメータ</param>
		/// <param name="culture">国</param>
		/// <returns>コンバートした値</returns>
		public override object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			var shownText = (string)value;

			if (IDictionaryList == null || shownText == null)
				return null;
			try
			{
				foreach (DictionaryEntry pair in IDictionaryList)
				{
					var ioptionBase = pair.Value as IOptionBase;
					// Entries are compared by the same text Convert produces, so when two entries
					// show equal text the first key found wins. The result pairs that key with the
					// dictionary, matching the two bound sources.
					if ((ioptionBase == null ? string.Format("{0}", pair.Value) == shownText : ioptionBase.Text == shownText))
						return new[] { pair.Key, IDictionaryList };
				}
			}
			catch
			{
				return null;
			}
			return null;
		}
	}
}
