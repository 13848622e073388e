/*
 * Sets up the Ny1 report. The constructor builds one OptionGetter over the maps the base
 * constructor has already initialized and registers five modifiers that GetXml runs in list order:
 * the project section, options, pins, sections, and finally sentences read with the FollowSentence
 * range.
 */
using System.Collections.Generic;
using Quaneno.Bin.Html.Core.OptionReader.NorriTec;
using Quaneno.Bin.Html.Core.XmlLoader;

namespace Quaneno.Bin.Html.Core.OptionReader
{
    internal class Ny1Reader : AbstractBinfileOptionReader
    {
        readonly List<IXmlModifier> _modifiers = new List<IXmlModifier>();

        public Ny1Reader(IConfigImp config, IcOption icOption, IOptionMap optionMap, IRuleMap ruleMap) : base(
            config, optionMap, ruleMap)
        {
            var opget = new OptionGetter(optionMap, ruleMap);
            _modifiers.AddRange(new IXmlModifier[]
            {
                new NorriTecProjectReader(config, opget),
                new NorriTecOptionReader(icOption, opget),
                new QSpeech.QSpeechPinReader(icOption, opget), 
                new NorriTecSectionReader(icOption, opget),
                new SentenceReader(   
                    icOption, 
                    opget, 
                    SentenceReader.IoRange.FollowSentence
                    )
            });
        }

        /// <summary>
        /// Returns the same stored list on every call, and GetXml iterates it directly.
        /// </summary>
        protected override IList<IXmlModifier> GetModifiers()
        {
            return _modifiers;
        }

    }
}
