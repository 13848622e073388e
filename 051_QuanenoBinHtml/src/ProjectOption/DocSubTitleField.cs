/*
 * Always yields an empty string as both display and raw text.
 */
using Quaneno.Tools;

namespace Quaneno.Bin.Html.ProjectOption
{
    internal class DocSubTitleField : AbstractProjectOption
    {
        public DocSubTitleField(ConfigData config) : base(config)
        {
        }

        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            return string.Empty;
        }
    }
}
