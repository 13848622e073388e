/*
 * Section subtitle variant for NY4/NY5. It passes the OTP ROM size through unchanged, forwards the
 * given maximum-section-count option to the base, and reports the section count as -1.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny45
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Html.Core.OptionFields.Misc;

    internal class Ny45SectionSubTitle : SectionSubTitleField
    {
        public Ny45SectionSubTitle(IConfig config, OptionItem maxSectionCount)
            : base(config, maxSectionCount)
        {
        }

        protected override int FixOtpRomSize(int otpRomSize, IConfig config, IBinFileWarp binfile)
        {
            return otpRomSize;
        }

        protected override int GetSectionCount(IBinFileWarp binfile)
        {
            return -1;
        }
    }
}
