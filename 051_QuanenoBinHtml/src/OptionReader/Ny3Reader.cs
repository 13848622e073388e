/*
 * Supplies a fixed, ordered list of QSpeech-based XML modifiers for this binary file type. The
 * list is built once in the constructor, and all the modifiers share one OptionGetter. The readers
 * cover the project, options, pins, mode, section ROM size, voices and sentences. Sentences use
 * the FollowSentence range.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Html.OptionReader.QSpeech;
using Quaneno.Bin.Html.OptionReader.QTone;
using Quaneno.Bin.Html.XmlLoader;
using Quaneno.Bin.Html.Xmls;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.OptionReader
{
    /// <summary>
    /// 情報ファイルXML から バイナリファイル3 から オプション情報を読み込む
    /// </summary>
    class Ny3Reader : AbstractBinfileOptionReader
    {
        /// <summary> Modifierリスト </summary>
        private readonly List<IXmlModifier> _modifiers = new List<IXmlModifier>();

        /// <summary>
        /// タグ名、表示するオプション
        /// </summary>
        public Ny3Reader(ConfigData config, IcOption icOption, IOptionMap optionMap, IRuleMap ruleMap)
            : base(config, optionMap, ruleMap)
        {
            // 共通処理
            OptionGetter f = new OptionGetter(optionMap, ruleMap);

            // The array order is the order the base class receives these modifiers in.
            _modifiers.AddRange(new IXmlModifier[] 
                {
                    new QSpeechReader(config, f),
                    new QSpeechOptionReader(icOption, f),
                    new QSpeechPinReader(icOption, f),
                    new QSpeechMode2Reader(icOption, f), // Mode2, PackType, RomSize
                    new SectionRomSizeReader(config, icOption, f),
                    new QSpeechVoiceReader(icOption, f),
                    new SentenceReader(icOption, f, SentenceReader.IoRange.FollowSentence),
                });
        }

        /// <summary>
        /// The binary file plays no part; every call returns the same list.
        /// </summary>
        protected override List<IXmlModifier> GetModifiers(IBinFileWrap binfile)
        {
            return _modifiers;
        }
    }
}
