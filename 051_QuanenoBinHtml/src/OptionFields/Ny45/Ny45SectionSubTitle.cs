/*
 * Leaves the ROM size unchanged and returns -1 instead of a section count. The maximum section
 * count option is optional and passed to the base.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields.Misc;

namespace Quaneno.Bin.Html.OptionFields.Ny45
{
    internal class Ny45SectionSubTitle : SectionSubTitleField
    {
        public Ny45SectionSubTitle(ConfigData config, OptionItem? maxSectionCount = null) : base(config, maxSectionCount)
        {
        }

        protected override int FixOtpRomSize(int otpRomSize, ConfigData config, IBinFileWrap binfile)
        {
            return otpRomSize;
        }

        protected override int GetSectionCount(IBinFileWrap binfile)
        {
            return -1;
        }
    }
}
