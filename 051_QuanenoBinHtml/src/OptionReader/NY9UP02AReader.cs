/*
 * Chooses this reader's modifier list each time XML is built: the project header first, then one
 * of three branches. When the coder setting carries custom option data, a custom table is built
 * from those entries followed by force-appended options. Otherwise, the speech tool format gets
 * the speech option reader plus an IR protocol reader, and any other case gets the option,
 * pin-option and tone-patch readers. A fresh option getter over the shared maps is made per call.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Html.OptionReader.Nyasm;
using Quaneno.Bin.Html.OptionReader.QSpeech;

namespace Quaneno.Bin.Html.OptionReader
{
    internal class NY9UP02AReader : AbstractBinfileOptionReader
    {
        private readonly ConfigData config;
        private readonly Quaneno.Bin.Html.XmlLoader.IcOption icOption;
        private readonly IOptionMap optionMap;
        private readonly IRuleMap ruleMap;


        public NY9UP02AReader(ConfigData config, XmlLoader.IcOption icOption, IOptionMap optionMap, IRuleMap ruleMap) : base(
            config, optionMap,
            ruleMap)
        {
            this.ruleMap = ruleMap;
            this.optionMap = optionMap;
            this.icOption = icOption;
            this.config = config;
        }

        protected override List<IXmlModifier> GetModifiers(IBinFileWrap binfile)
        {
            List<IXmlModifier> modifiers = new List<IXmlModifier>();
            
            OptionGetter opget = new OptionGetter(optionMap, ruleMap);

         
            
            modifiers.Add(new MicronProjectReader(config, opget));

            // The null-conditional covers a missing coder setting; the custom branch takes
            // priority over the tool-format check.
            if (config.NYCoderSetting?.CustomOptionDatas!=null && config.NYCoderSetting.CustomOptionDatas.Any())
            {
                var tableCreators = new List<ICustomOptionTableCreator>();
                tableCreators.Add(new NYCoderOptionTableCreator(config.NYCoderSetting.CustomOptionDatas, config));
                // Creator order sets row order, so custom entries are numbered before the
                // force-appended ones.
                tableCreators.Add(new ForceAppendOptionTableCreator(opget));
                modifiers.Add(new CustomOptionReader(tableCreators));
            }
            else if (config.SpecifyToolFormat == Quaneno.Tools.ToolId.QSPEECH)
            {
                modifiers.Add(new QSpeechOptionReader(icOption, opget));
                modifiers.Add(new NY9UP02A_IR_Protocol_Reader());
            }
            else
            {
                modifiers.Add(new MicronOptionReader(icOption,opget));
                modifiers.Add(new MicronPinOptionReader(icOption,opget));
                modifiers.Add(new TonePatchTableReader(icOption, opget));
            }

            return modifiers;
        }
    }
}
