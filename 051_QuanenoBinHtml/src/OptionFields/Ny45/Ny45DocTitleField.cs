/*
 * Chooses the title's tool-name prefix. A fixed prefix is used only when the configured tool
 * format is Qspeech and the document is not the internal confirm table, and otherwise there is no
 * prefix.
 */
using Quaneno.Bin.Core;
using Quaneno.Tools;
using System;

namespace Quaneno.Bin.Html.OptionFields.Ny45
{
    internal class Ny45DocTitleField : ProjectOption.DocTitleField
    {
        private readonly ConfigData _config;

        public Ny45DocTitleField(ConfigData config) : base(config)
        {
            _config = config;
        }

        protected override string GetToolName()
        {
            if (_config.SpecifyToolFormat == ToolId.Qspeech && _config.DocType != DocType.InternalConfirmTable)
                return "Q-Speech -- ";

            return String.Empty;
        }
    }
}
