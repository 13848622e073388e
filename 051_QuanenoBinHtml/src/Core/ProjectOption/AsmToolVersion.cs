/*
 * Shows the bin file's assembler version option, trimmed of surrounding whitespace and passed
 * through MessageFactory.GetText for the displayed text.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.ProjectOption
{
    internal class AsmToolVersion : AbstractProjectOption
    {
        public AsmToolVersion(IConfigImp config) : base(config)
        {
        }

        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            return MessageFactory.GetText(binfile.GetOption(OptionItem.AsmVersion).GetText().Trim());
        }
    }
}
