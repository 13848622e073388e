/*
 * Builds its modifier list once, in the constructor, and returns that same list instance from
 * every GetModifiers call, ignoring the binary file argument. The list is the project header
 * followed either by a custom option table, when the coder setting has custom option data, or by
 * the option reader and an IR protocol reader.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Html.OptionReader.Nyasm;
using Quaneno.Bin.Html.OptionReader.QSpeech;

namespace Quaneno.Bin.Html.OptionReader
{
    internal class NY9US01Reader : AbstractBinfileOptionReader
    {
        /// <summary>
        /// The same modifier objects, and the option getter they share, are reused for every
        /// document this reader builds.
        /// </summary>
        private readonly List<IXmlModifier> _modifiers = new List<IXmlModifier>();

        public NY9US01Reader(ConfigData config, XmlLoader.IcOption icOption, IOptionMap optionMap, IRuleMap ruleMap)
            : base(config, optionMap, ruleMap)
        {
            OptionGetter opget = new OptionGetter(optionMap, ruleMap);

            _modifiers.Add(new MicronProjectReader(config, opget));
            if (config.NYCoderSetting?.CustomOptionDatas!=null && config.NYCoderSetting.CustomOptionDatas.Any())
            {
                var tableCreators = new List<ICustomOptionTableCreator>();
                tableCreators.Add(new NYCoderOptionTableCreator(config.NYCoderSetting.CustomOptionDatas, config));
                tableCreators.Add(new ForceAppendOptionTableCreator(opget));
                _modifiers.Add(new CustomOptionReader(tableCreators));
            }
            else
            {
                _modifiers.Add(new MicronOptionReader(icOption, opget));
                _modifiers.Add(new NY9US01A_IR_Protocol_Reader());
                
            }
        }


        protected override List<IXmlModifier> GetModifiers(IBinFileWrap binfile)
        {
            return _modifiers;
        }
    }
}
