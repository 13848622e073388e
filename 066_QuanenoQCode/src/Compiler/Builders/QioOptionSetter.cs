using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Options;

namespace Quaneno.QCode.Compiler.Builders
{
	/// <summary>QIO オプションの設定
	/// </summary>
	internal class QioOptionSetter: IQCodeOptionSetter
	{
		/// <summary>オプションのマッピング
		/// </summary>
		/// <param name="mapping"></param>
		public QioOptionSetter(Dictionary<OptionId, QioOptionItem> mapping)
		{
			this.mapping = mapping;
		}

		/// <summary>値の設定
		/// </summary>
		/// <param name="ec">エラーコレクション</param>
		/// <param name="nameLoc">オプション名の位置</param>
		/// <param name="valLoc">値の位置</param>
		/// <param name="stmtLocation">設定文全体の位置</param>
		/// <param name="key">キー</param>
		/// <param name="value">値</param>
		public void SetValue(IErrorCollect ec, ITextLocation nameLoc, ITextLocation valLoc, ITextLocation stmtLocation, string key, string value)
		{
			const SectionId availableSection = SectionId.QIO;
			OptionIdManager m = new OptionIdManager();

			// オプションIDの整合 (セクション間に重複はなし)
			var optId = m.FindOptionId(key, availableSection);
			if (optId == OptionId.None)
			{
				ec.Add(valLoc, QCodeErrorId.CONFIG_UNKNOWN_OPTION, key);
				return;
			}
			// A found id is checked again against QIO, so options that belong to other sections
			// are reported as unknown.
			if (m.GetAvailableSection(optId) != availableSection)
			{
				ec.Add(nameLoc, QCodeErrorId.CONFIG_UNKNOWN_OPTION, key);
				return;
			}

			// 値のセットアップ
			var converter = Activator.CreateInstance(m.GetConverterType(optId)) as IOptionValueConverter;
			if (converter == null)
			{
				ec.Add(nameLoc, QCodeErrorId.UNKNOWN, "option converter error.");
				return;
			}
			object optValue;
			// On a failed conversion the converter reports the error itself and nothing is stored.
			if (converter.TryConvertFrom(value, valLoc, ec, out optValue))
			{
				// A repeated option is reported as an error and the first setting is kept.
				if (this.mapping.ContainsKey(optId))
				{
					ec.Add(stmtLocation, QCodeErrorId.REDEFINED_OPTION, key);
					return;
				}
				this.mapping.Add(optId, new QioOptionItem { Value = optValue, Location = valLoc });
			}
		}
		private Dictionary<OptionId, QioOptionItem> mapping;
	}
}
