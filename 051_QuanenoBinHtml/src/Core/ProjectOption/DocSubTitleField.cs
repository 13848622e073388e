/*
 * Supplies an empty subtitle for every document; the inherited GetRawText returns the same empty
 * string.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.ProjectOption
{
    internal class DocSubTitleField : AbstractProjectOption
    {
        public DocSubTitleField(IConfigImp config) : base(config)
        {
        }

        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            return string.Empty;
        }
    }
}
