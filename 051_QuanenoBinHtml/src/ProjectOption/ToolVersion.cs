/*
 * Shows the tool name through the message lookup followed by the tool version. For tool names with
 * one fixed prefix, it also renames this field to a compiler-version label before returning.
 */
namespace Quaneno.Bin.Html.ProjectOption
{
    internal class ToolVersion: AbstractProjectOption
    {
        public ToolVersion(ConfigData config) : base(config)
        {
        }

        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            if (binfile.ToolName.StartsWith("DALSAFEN_TELTENIX"))
            {
                SetName("C-Compiler Version");
            }
           return MessageFactory.GetText(binfile.ToolName) + " " + binfile.ToolVersion;

        }
    }
}
