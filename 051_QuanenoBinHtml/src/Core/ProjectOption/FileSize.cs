/*
 * Shows the binary's FileSize string unchanged as the option text.
 */
namespace Quaneno.Bin.Html.Core.ProjectOption
{
    internal class FileSize : AbstractProjectOption
    {
        public FileSize(IConfigImp config) : base(config)
        {
        }

        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            return binfile.FileSize;
        }
    }
}
