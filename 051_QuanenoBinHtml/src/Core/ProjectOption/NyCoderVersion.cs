/*
 * Shows the coder version from config. It works only with an ICoderConfig, since the cast throws
 * for any other config type.
 */
namespace Quaneno.Bin.Html.Core.ProjectOption
{
    internal class NyCoderVersion : AbstractProjectOption
    {
        public NyCoderVersion(IConfigImp config) : base(config)
        {
        }

        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            return ((ICoderConfig) config).NyCoderVersion;
        }
    }


}
