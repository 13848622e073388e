/*
 * Produces a mismatch warning only for CMS79-family chips in OTP builds whose coder setting names
 * a target OTP. When that OTP id's name differs from the source chip name, it returns a sentence
 * naming both. Every other case yields an empty string, which the project reader treats as no
 * warning.
 */
namespace Quaneno.Bin.Html.ProjectOption
{
    internal class IcWarningField : AbstractProjectOption
    {
        public IcWarningField(ConfigData config) : base(config)
        {
        }

        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            if (binfile.GetChip().ChipFamily == Quaneno.Core.ChipFamily.CMS79
                && config.BuildType == BuildType.Otp
                && config.NYCoderSetting != null
                && config.NYCoderSetting.OtpId != null)
            {
                var targetOtpId = config.NYCoderSetting.OtpId.Value;
                string targetIc = targetOtpId.ToString();

                string srcIc = binfile.GetChip().ChipName;

                if (targetIc != srcIc)
                {
                    return
                        "Target IC (" + targetIc + ") and Source IC (" + srcIc +
                        ") do not match. Please check Rom size / IO / PWM-IO before proceeding to place the order.";
                }
            }

            return "";
        }
    }
}
