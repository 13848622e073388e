/*
 * Builds, once in the constructor, the ordered list of XML modifiers for this binary file type,
 * with a Micron project reader always first. When the config holds any custom option data, a
 * single CustomOptionReader is added. It is given two table creators: one for the configured
 * entries and one for the forced items. Otherwise the Micron option and pin readers are added,
 * followed by the tone patch table reader. No section or sentence readers are added on either
 * path.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Html.OptionReader.Nyasm;
using Quaneno.Bin.Html.XmlLoader;
using Quaneno.Bin.Html.Xmls;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Html.OptionReader
{
    /// <summary>
    /// 情報ファイルXML から バイナリファイル3 から オプション情報を読み込む
    /// </summary>
    class Ny45Reader : AbstractBinfileOptionReader
    {
        /// <summary> Modifierリスト </summary>
        private readonly List<IXmlModifier> _modifiers = new List<IXmlModifier>();

        /// <summary>
        /// タグ名、表示するオプション
        /// </summary>
        public Ny45Reader(ConfigData config, IcOption icOption, IOptionMap optionMap, IRuleMap ruleMap)
            : base(config, optionMap, ruleMap)
        {
            // 共通処理
            OptionGetter f = new OptionGetter(optionMap, ruleMap);

            _modifiers.Add(new MicronProjectReader(config, f));

            // A null setting or an empty list both take the standard reader path.
            if (config.NYCoderSetting?.CustomOptionDatas != null && config.NYCoderSetting.CustomOptionDatas.Any())
            {
                // Auto生成したオプションテーブルを使用

                var creator = new List<ICustomOptionTableCreator>();

                // The creators are listed in this order: configured entries first, then the four
                // forced items read from the binary file.
                creator.Add(new NYCoderOptionTableCreator(config.NYCoderSetting.CustomOptionDatas, config));
                creator.Add(new ForceAppendOptionTableCreator(f));

                _modifiers.Add(new CustomOptionReader(creator));
            }
            else
            {
                // The tone patch table is only produced on this path, not on the custom option
                // path.
                _modifiers.Add(new MicronOptionReader(icOption, f));
                _modifiers.Add(new MicronPinOptionReader(icOption, f));

                _modifiers.Add(new TonePatchTableReader(icOption, f));
            }
        }

        /// <summary>
        /// The binary file is ignored; the list is the same for every call.
        /// </summary>
        protected override List<IXmlModifier> GetModifiers(IBinFileWrap binfile)
        {
            return _modifiers;
        }
    }
}
