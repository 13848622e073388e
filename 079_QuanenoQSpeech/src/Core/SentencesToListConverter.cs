/*
 * Turns an int sentence count into a dictionary from one-based numbers to their text. For example,
 * 3 gives 1→"1", 2→"2" and 3→"3". A count of zero or less still gives the single entry 1→"1".
 */
using System;
using System.Globalization;
using Quaneno.Util;

namespace Quaneno.QSpeech.Core
{
	internal class SentencesToListConverter : IValueConverters
	{

		/// <summary>初期化
		/// 
		/// </summary>
		public SentencesToListConverter() : base(new ObservableDictionary<int, string>()) { }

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
				// Non-int input returns the empty dictionary created in the constructor, not the
				// one-entry list.
				return DefaultValue;
			}

			var dictionary = new ObservableDictionary<int, string>();
			try
			{
				var sentenceCount = ((int)value);
				for (var i = 0; i < sentenceCount; i++)
				{
					dictionary.Add(i + 1, string.Format("{0}", i + 1));
				}
				//[Note] 一つもなければ、からリストになるので、最低でも[1]だけは存在するようにする(QAC対策)
				if (dictionary.Count == 0)
				{
					dictionary.Add(1, "1");
				}
				return dictionary;
			}
			catch
			{
				return DefaultValue;
			}
		}
	}
}
