/*
 * Builds, once in the constructor, the ordered list of XML modifiers for this binary file type.
 * All the modifiers share one OptionGetter built from the option map and the rule map. A project
 * reader always comes first, and section and sentence readers always come last. In between, the
 * config decides the option source: when custom option data is present, a CustomOptionReader fed
 * by NYCoderOptionTableCreator replaces the standard option and pin readers.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Html.OptionReader.NorriTec;
using Quaneno.Bin.Html.OptionReader.QSpeech;
using Quaneno.Bin.Html.XmlLoader;
using Quaneno.Bin.Html.Xmls;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Html.OptionReader
{
    /// <summary>
    /// 情報ファイルXML から バイナリファイル1用のオプション情報を読み込む
    /// </summary>
    class Ny1Reader : AbstractBinfileOptionReader
    {
        /// <summary>
        /// Filled only in the constructor and handed out unchanged by GetModifiers, so the order of
        /// the Add calls is the order the base class receives.
        /// </summary>
        private readonly List<IXmlModifier> _modifiers = new List<IXmlModifier>();

        /// <summary>
        /// タグ名、表示するオプション
        /// </summary>
        public Ny1Reader(ConfigData config, IcOption icOption, IOptionMap optionMap, IRuleMap ruleMap)
            : base(config, optionMap, ruleMap)
        {
            // 共通処理
            OptionGetter f = new OptionGetter(optionMap, ruleMap);

            _modifiers.Add(new NorriTecProjectReader(config, f));

            // A missing setting or an empty list both fall through to the standard option and pin
            // readers.
            if (config.NYCoderSetting?.CustomOptionDatas != null && config.NYCoderSetting.CustomOptionDatas.Any())
            {
                // Auto生成したオプションテーブルを使用

                var creator = new List<ICustomOptionTableCreator>();
                creator.Add(new NYCoderOptionTableCreator(config.NYCoderSetting.CustomOptionDatas, config));

                _modifiers.Add(new CustomOptionReader(creator));
            }
            else
            {
                _modifiers.Add(new NorriTecOptionReader(icOption, f));
                _modifiers.Add(new QSpeechPinReader(icOption, f));
            }

            // Section
            _modifiers.Add(new NorriTecSectionReader(icOption, f));

            // Sentence and Pause

            _modifiers.Add(new SentenceReader(icOption, f, SentenceReader.IoRange.FollowSentence));
        }

        /// <summary>
        /// The binary file is not consulted; every file gets the same list.
        /// </summary>
        protected override List<IXmlModifier> GetModifiers(IBinFileWrap binfile)
        {
            return _modifiers;
        }
    }
}
