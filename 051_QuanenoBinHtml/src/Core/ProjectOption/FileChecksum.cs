/*
 * Shows the checksum option read from the binary. When the binary has none, it returns a single
 * space, which is not empty text.
 */
using Quaneno.Bin.Core;
using BI = Quaneno.Bin.Core.OptionItem;

namespace Quaneno.Bin.Html.Core.ProjectOption
{
    internal class FileChecksum : AbstractProjectOption
    {
        public FileChecksum(IConfigImp config) : base(config)
        {
        }

        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            IResult rt = binfile.GetOption(BI.FileChecksum);
            if (rt == null)
            {
                return " ";
            }

            return rt.GetText();
        }
    }
}
