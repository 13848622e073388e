/*
 * Shows the assembler version reported by the binary file, trimmed and passed through the message
 * lookup; when the file reports none, the text is a red Unknown HTML span.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.ProjectOption
{
    internal class AsmToolVersion : AbstractProjectOption
    {
        public AsmToolVersion(ConfigData config) : base(config)
        {
        }

        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            var result = binfile.GetOption(OptionItem.AsmVersion);
            if (result == null) return "<span style='color:red;'>Unknown</span>";

            return MessageFactory.GetText(result.GetText().Trim());
        }
    }
}
