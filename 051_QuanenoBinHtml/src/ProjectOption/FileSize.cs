/*
 * Shows the file size string exposed by the binary file wrapper, unchanged.
 */
namespace Quaneno.Bin.Html.ProjectOption
{
    internal class FileSize : AbstractProjectOption
    {
        public FileSize(ConfigData config) : base(config)
        {
        }

        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            return binfile.FileSize;
        }
    }
}
