/*
 * Assembles the XML modifiers for SPI chip reports: project info, options, voice, melody and
 * sentence sections. All of them share one OptionGetter built from the option and rule maps, and
 * GetModifiers returns them to the base reader in this listed order.
 */
using System.Collections.Generic;
using Quaneno.Bin.Html.Core.OptionReader.Spi;

namespace Quaneno.Bin.Html.Core.OptionReader
{
    class SpiReader : AbstractBinfileOptionReader
    {
        private readonly List<IXmlModifier> _modifiers = new List<IXmlModifier>();

        public SpiReader(IConfigImp config, XmlLoader.IcOption icop,  IOptionMap optionMap, IRuleMap ruleMap)
            : base(config, optionMap, ruleMap)
        {
            // One getter is shared so every modifier resolves DP entries against the same option
            // and rule maps.
            var opget = new OptionGetter(optionMap, ruleMap);
            // Sentences use NotShow, so SPI reports keep trigger rows but never get per-pin I/O,
            // POP, jump or matrix rows.
            _modifiers.AddRange(new IXmlModifier[]
                                    {
                                        new SpiProjectReader(config,opget),new SpiOptionReader(icop,opget),
                                        new SpiVoiceReader(icop,opget),new SpiMelodyReader(icop,opget),
                                        new SentenceReader(icop,opget,SentenceReader.IoRange.NotShow)
                                    });
        }

        protected override IList<IXmlModifier> GetModifiers()
        {
            return _modifiers;
        }
    }
}
