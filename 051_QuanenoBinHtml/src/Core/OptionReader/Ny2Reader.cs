/*
 * Sets up the Ny2 report from nine modifiers that share one OptionGetter and run in list order:
 * project, options, pins, mode, section ROM size, melodies, voices, and sentences read with the
 * FollowSentence range. QToneSectionReorder comes last and is built from the config alone.
 */
using System.Collections.Generic;
using Quaneno.Bin.Html.Core.OptionReader.QTone;
using Quaneno.Bin.Html.Core.XmlLoader;

namespace Quaneno.Bin.Html.Core.OptionReader
{
    internal class Ny2Reader : AbstractBinfileOptionReader
    {
        readonly List<IXmlModifier> _modifiers = new List<IXmlModifier>();

        public Ny2Reader(IConfigImp config, IcOption icOption, IOptionMap optionMap, IRuleMap ruleMap) : base(
            config, optionMap, ruleMap)
        {
            var opget = new OptionGetter(optionMap, ruleMap);
            _modifiers.AddRange(new IXmlModifier[]
            {
                new QToneProjectReader(config, opget),
                new QToneOptionReader(icOption, opget), 
                new QSpeech.QSpeechPinReader(icOption, opget), 
                new QSpeech.QSpeechMode2Reader(icOption, opget),
                new SectionRomSizeReader(config, icOption, opget),
                new QToneMelodyReader(icOption, opget),
                new QSpeech.QSpeechVoiceReader(icOption, opget),
                new SentenceReader(
                    icOption, 
                    opget,
                    SentenceReader.IoRange.FollowSentence
                    ),
                new QToneSectionReorder(config)

            
            });
        }

        /// <summary>
        /// Returns the list the constructor built. Its order is the order in which the modifiers
        /// touch the document, so the reorder step runs after every reader.
        /// </summary>
        protected override IList<IXmlModifier> GetModifiers()
        {
            return _modifiers;
        }
    }
}
