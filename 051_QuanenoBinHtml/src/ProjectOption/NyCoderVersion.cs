/*
 * Shows the version string held in the coder setting; nothing is read from the binary file.
 */
namespace Quaneno.Bin.Html.ProjectOption
{
    internal class NyCoderVersion : AbstractProjectOption
    {
        public NyCoderVersion(ConfigData config)
            : base(config)
        {
        }

        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            return config.NYCoderSetting.NyCoderVersion;
        }
    }
}
