/*
 * Shows the bin file's CheckSum property as the field text, and the raw text is the same string.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.ProjectOption
{
    internal class Checksum : AbstractProjectOption
    {
        public Checksum(IConfigImp config) : base(config)
        {
        }

        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            return binfile.CheckSum;
        }
    }
}
