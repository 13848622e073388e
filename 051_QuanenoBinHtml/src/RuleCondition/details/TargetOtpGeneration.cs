/*
 * Rule condition that is true when the target OTP's generation is among the given ones. OTP builds
 * with a chosen OTP id use that part, and any other case with a coder setting is false. Without a
 * coder setting, mask chips are false and OTP chips use their own OTP part.
 */
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Bin.Html.RuleCondition.details
{
    internal class TargetOtpGeneration : AbstractRuleCondition
    {
        private readonly ConfigData _config;
        private readonly ChipGeneration[] generation;

        public TargetOtpGeneration(ConfigData config, params ChipGeneration[] generation)
        {
            _config = config;
            this.generation = generation;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            Otp otp;

            if (_config.BuildType == BuildType.Otp
                && _config.NYCoderSetting != null
                && _config.NYCoderSetting.OtpId.HasValue)
            {
                otp = OtpManager.GetBody(_config.NYCoderSetting.OtpId.Value);
                return generation.Contains(otp.Generation);
            }

            if (_config.NYCoderSetting != null) return false;

            var chip = binfile.GetChip();
            if (chip.IsMaskChip) return false;

            otp = OtpManager.GetBody(chip.OtpPN);
            return generation.Contains(otp.Generation);
        }
    }
}
