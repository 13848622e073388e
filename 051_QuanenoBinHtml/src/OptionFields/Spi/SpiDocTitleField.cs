/*
 * Picks the SPI document title: the two voice list document types keep the base title, and every
 * other type gets "SPI Flash Check List". The tool name is replaced with empty text.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields;
using System.Collections.Generic;


namespace Quaneno.Bin.Html.OptionFields.Spi
{
    class SpiDocTitleField : ProjectOption.DocTitleField
    {
        private readonly ConfigData _config;

        public SpiDocTitleField(ConfigData config) : base(config)
        {
            _config = config;
        }

        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            // Switches on the stored config's DocType rather than the config argument.
            switch (_config.DocType)
            {
                case DocType.SpiVoiceListProject:
                case DocType.SpiVoiceListSubmit:
                    return base.GetText(config, binfile);
                default:
                    return "SPI Flash Check List";
            }
        }

        protected override string GetToolName()
        {
            return string.Empty;
        }
    }
}
