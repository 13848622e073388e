/*
 * Sets up the Ny45 report with only three Micron modifiers (project, options and pins) over one
 * OptionGetter. No section, voice or sentence readers are registered in this setup.
 */
using System.Collections.Generic;
using Quaneno.Bin.Html.Core.OptionReader.Nyasm;
using Quaneno.Bin.Html.Core.OptionReader.QSpeech;
using Quaneno.Bin.Html.Core.XmlLoader;

namespace Quaneno.Bin.Html.Core.OptionReader
{
    internal class Ny45Reader : AbstractBinfileOptionReader
    {
        readonly List<IXmlModifier> _modifiers = new List<IXmlModifier>();

        public Ny45Reader(IConfigImp config, IcOption icOption, IOptionMap optionMap, IRuleMap ruleMap) : base(
            config, optionMap, ruleMap)
        {
            var opget = new OptionGetter(optionMap, ruleMap);
            _modifiers.AddRange(new IXmlModifier[]
            {
                new MicronProjectReader(config, opget),
                new MicronOptionReader(icOption, opget),
                new MicronPinOptionReader(icOption, opget), 
            });

        }

        /// <summary>
        /// Returns the three modifiers in the order they were registered.
        /// </summary>
        protected override IList<IXmlModifier> GetModifiers()
        {
            return _modifiers;
        }
    }
}
