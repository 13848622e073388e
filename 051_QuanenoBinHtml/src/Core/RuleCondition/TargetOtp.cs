/*
 * True when the build type is OTP or when the bin file's chip is not a mask chip; only a non-OTP
 * build on a mask chip gives false.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class TargetOtp : IRuleCondition
    {
        private readonly IConfig _config;

        public TargetOtp(IConfig config)
        {
            _config = config;
        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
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
