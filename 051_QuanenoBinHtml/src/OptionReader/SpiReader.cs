/*
 * Assembles the XML modifiers for SPI bin files, all sharing one option getter built from the
 * option and rule maps. Each modifier appends its section to the document root, so the order of
 * this list is the section order in the report.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionReader.Spi;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.OptionReader
{
    class SpiReader : AbstractBinfileOptionReader
    {
        private readonly List<IXmlModifier> _modifiers = new List<IXmlModifier>();
        public SpiReader(ConfigData config, XmlLoader.IcOption icop, IOptionMap optionMap, IRuleMap ruleMap) : base(config, optionMap, ruleMap)
        {
            IOptionGetter optionGetter = new OptionGetter(optionMap, ruleMap);

            // Sentences come last and use NotShow, so their tables never receive the extra IO
            // rows.
            _modifiers.AddRange(new IXmlModifier[] {
                new SpiProjectReader(config, optionGetter),
                new SpiOptionReader(icop, optionGetter),
                new SpiSectionTitleReader(icop),
                new SpiVoiceReader(icop, optionGetter),
                new SpiMelodyReader(icop, optionGetter),
                new SpiVioReader(icop, optionGetter),
                new SpiResourceCvrReader(icop, optionGetter),
                new SpiResourceLedStringReader(icop, optionGetter),
                new SpiResourceReader(icop, optionGetter),
                new SentenceReader(icop, optionGetter, SentenceReader.IoRange.NotShow)
            });
        }
        protected override List<IXmlModifier> GetModifiers(IBinFileWrap binfile)
        {
            return this._modifiers;
        }
    }
}
