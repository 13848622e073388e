/*
 * Decides whether output targets an OTP part: true when the config's build type is Otp, otherwise
 * true only when the bin file's chip is not a mask chip.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.Bin.Html.RuleCondition.details
{
    internal class TargetOtp : AbstractRuleCondition
    {
        private readonly ConfigData _config;

        public TargetOtp(ConfigData config)
        {
            _config = config;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            if (_config.BuildType == BuildType.Otp)
            {
                return true;
            }
            if (!binfile.GetChip().IsMaskChip)
            {
                return true;
            }
            return false;
        }
    }
}
