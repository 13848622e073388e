/*
 * Sets up the Ny3 report. Seven modifiers share one OptionGetter built over the maps the base
 * constructor has already initialized, and GetXml runs them in list order: project reader,
 * options, pins, mode, section ROM size, voices, and sentences read with the FollowSentence range.
 */
using System.Collections.Generic;
using Quaneno.Bin.Html.Core.OptionReader.QSpeech;
using Quaneno.Bin.Html.Core.OptionReader.QTone;
using Quaneno.Bin.Html.Core.XmlLoader;

namespace Quaneno.Bin.Html.Core.OptionReader
{
    internal class Ny3Reader : AbstractBinfileOptionReader
    {
        readonly List<IXmlModifier> _modifiers = new List<IXmlModifier>();

        public Ny3Reader(IConfigImp config, IcOption icOption, IOptionMap optionMap, IRuleMap ruleMap) : base(
            config, optionMap, ruleMap)
        {
            var opget = new OptionGetter(optionMap, ruleMap);
            _modifiers.AddRange(new IXmlModifier[]
            {
                new QSpeechReader(config, opget),
                new QSpeechOptionReader(icOption, opget),
                new QSpeechPinReader(icOption, opget), 
                new QSpeechMode2Reader(icOption, opget),
                new SectionRomSizeReader(config, icOption, opget),
                new QSpeechVoiceReader(icOption, opget),
                new SentenceReader(
                icOption, 
                opget,
                SentenceReader.IoRange.FollowSentence)
            });

        }

        /// <summary>
        /// Returns the stored list itself rather than a copy, so each call yields the same order.
        /// </summary>
        protected override IList<IXmlModifier> GetModifiers()
        {
            return _modifiers;
        }
    }
}
