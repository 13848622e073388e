/*
 * Collects sections for an edit list from two bound ObservableCollection<NY3Section> values into a
 * dictionary keyed by Label. First come dialogue sections that have a path or a non-zero mute and
 * are not encoding. Then come background sections with a non-zero mute. A value of another type
 * adds nothing and is not rejected.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Quaneno.Util;

namespace Quaneno.QSpeech.Core
{
	internal class SectionsEditToListConverter : IMultiValueConverters
	{
		/// <summary>
		/// This fallback dictionary is created once per converter and returned on every failed
		/// check.
		/// </summary>
		public SectionsEditToListConverter()
			: base(2, new ObservableDictionary<string, NY3Section>())
		{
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
			var collection = new ObservableDictionary<string, NY3Section>();

			var dialogueSections = values[0] as ObservableCollection<NY3Section>;
			if (dialogueSections != null)
			{
				//[Note] セクションのパスが設定されているか、又はミュート状態ならDictionaryに追加
				foreach (var section in dialogueSections.Where(section => (!string.IsNullOrEmpty(section.Path.Value) || section.Mute.Value != 0) && !section.IsEncodeing))
				{
					// Add throws on a duplicate label and nothing here catches it, so labels must
					// be unique across both collections.
					collection.Add(section.Label, section);
				}
			}

			var bgmSection = values[1] as ObservableCollection<NY3Section>;
			if (bgmSection != null)
			{
				foreach (var section in bgmSection.Where(section => section.Mute.Value != 0))
				{
					collection.Add(section.Label, section);
				}
			}
			return collection;
		}

	}
}
