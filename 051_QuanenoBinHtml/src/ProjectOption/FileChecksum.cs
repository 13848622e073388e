/*
 * Shows the file checksum option from the binary file, or a single space when the file reports
 * none, so the row is still kept.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.ProjectOption
{
    internal class FileChecksum : AbstractProjectOption
    {
        public FileChecksum(ConfigData config) : base(config)
        {
        }

        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            IResult result = binfile.GetOption(OptionItem.FileChecksum);
            if (result == null) return " ";

            return result.GetText();
        }
    }
}
