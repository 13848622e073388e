/*
 * Shows the tool name, passed through MessageFactory, followed by a space and the binary's tool
 * version string.
 */
namespace Quaneno.Bin.Html.Core.ProjectOption
{
    internal class ToolVersion : AbstractProjectOption
    {
        public ToolVersion(IConfigImp config) : base(config)
        {
        }

        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            return MessageFactory.GetText(binfile.ToolName) + " " + binfile.ToolVersion;
        }
    }

}
