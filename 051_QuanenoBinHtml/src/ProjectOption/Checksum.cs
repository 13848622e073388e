/*
 * Shows the checksum string the binary file wrapper exposes, unchanged, as both display and raw
 * text.
 */
namespace Quaneno.Bin.Html.ProjectOption
{
    internal class Checksum : AbstractProjectOption
    {
        public Checksum(ConfigData config) : base(config)
        {

        }

        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            return binfile.CheckSum;
        }
    }
}
