/*
 * Sets up the Ny45 QSpeech report. It follows the Ny3 setup except that MicronProjectReader fills
 * the project section and MicronQSpeechMode2Reader handles the mode settings. Options, pins,
 * section ROM size, voices and FollowSentence sentences use the QSpeech and shared readers, all
 * run in list order.
 */
using System.Collections.Generic;
using Quaneno.Bin.Html.Core.OptionReader.Nyasm;
using Quaneno.Bin.Html.Core.OptionReader.QSpeech;
using Quaneno.Bin.Html.Core.OptionReader.QTone;
using Quaneno.Bin.Html.Core.XmlLoader;

namespace Quaneno.Bin.Html.Core.OptionReader
{
    internal class Ny45QSpeechReader : AbstractBinfileOptionReader
    {
        readonly List<IXmlModifier> _modifiers = new List<IXmlModifier>();

        public Ny45QSpeechReader(IConfigImp config, IcOption icOption, IOptionMap optionMap, IRuleMap ruleMap) : base(
            config, optionMap, ruleMap)
        {
            var opget = new OptionGetter(optionMap, ruleMap);
            _modifiers.AddRange(new IXmlModifier[]
            {
                new MicronProjectReader(config, opget),
                new QSpeechOptionReader(icOption, opget),
                new QSpeechPinReader(icOption, opget), 
                new MicronQSpeechMode2Reader(icOption, opget),
                new SectionRomSizeReader(config, icOption, opget),
                new QSpeechVoiceReader(icOption, opget),
                new SentenceReader(
                icOption, 
                opget,
                SentenceReader.IoRange.FollowSentence)
            });

        }

        /// <summary>
        /// Returns the constructor-built list of seven modifiers, which the base class runs in
        /// order against one document.
        /// </summary>
        protected override IList<IXmlModifier> GetModifiers()
        {
            return _modifiers;
        }
    }
}
