/*
 * Sets up the Ny3Bb report. The first six modifiers match the Ny3 setup; sentences are then read
 * with the OnlyLastSentence range instead of FollowSentence, and Ny3BbAddMute is the final step.
 * All of them run in list order over one OptionGetter.
 */
using System.Collections.Generic;
using Quaneno.Bin.Html.Core.OptionReader.QSpeech;
using Quaneno.Bin.Html.Core.OptionReader.QTone;
using Quaneno.Bin.Html.Core.XmlLoader;

namespace Quaneno.Bin.Html.Core.OptionReader
{
    internal class Ny3BbReader : AbstractBinfileOptionReader
    {
        readonly List<IXmlModifier> _modifiers = new List<IXmlModifier>();

        public Ny3BbReader(IConfigImp config, IcOption icOption, IOptionMap optionMap, IRuleMap ruleMap) : base(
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
                SentenceReader.IoRange.OnlyLastSentence),
             new Ny3BbAddMute(config,icOption,opget)
            });

        }

        /// <summary>
        /// Returns the list the constructor built, so Ny3BbAddMute always runs after
        /// SentenceReader.
        /// </summary>
        protected override IList<IXmlModifier> GetModifiers()
        {
            return _modifiers;
        }
    }
}
