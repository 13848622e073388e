/*
 * Matches an OTP id from one of two sources. During OTP builds it uses a coder config's OtpId. For
 * configs that are not coder configs it uses the OTP part number of a non-mask chip.
 */
using Quaneno.Core;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class TargetOtpId : IRuleCondition
    {
        private readonly IConfig _config;
        private readonly OtpId _otpid;

        public TargetOtpId(IConfig config, OtpId otpid)
        {
            _config = config;
            _otpid = otpid;
        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            var coderConfig = _config as ICoderConfig;
            if (_config.BuildType == BuildType.Otp && coderConfig != null)
            {
                if (coderConfig.OtpId == _otpid)
                {
                    return true;
                }
            }
            // A coder config that did not match above returns false without consulting the chip.
            if (coderConfig != null)
            {
                return false;
            }

            var chip = binfile.GetChip();
            if (chip.IsMaskChip == false && chip.OtpPN == _otpid)
            {
                return true;
            }

            return false;
        }
    }
}
