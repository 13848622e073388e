/*
 * Shows the file name from config when it is set, and falls back to the binary's own file name
 * when the config value is null or empty.
 */
namespace Quaneno.Bin.Html.Core.ProjectOption
{
    internal class Filename : AbstractProjectOption
    {
        public Filename(IConfigImp config) : base(config)
        {
        }

        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            return string.IsNullOrEmpty(config.FileName) ? binfile.FileName : config.FileName;
        }
    }
}
