/*
 * Holds when the OTP being targeted is one of the expected ids, taking the id from the config's
 * coder setting when there is one and from the chip otherwise.
 */
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.Bin.Html.RuleCondition.details
{
    internal class TargetOtpId : AbstractRuleCondition
    {
        private readonly ConfigData _config;
        private readonly OtpId[] _expected;

        public TargetOtpId(ConfigData config, params OtpId[] expected)
        {
            _config = config;
            _expected = expected;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            if (_config.BuildType == BuildType.Otp)
            {
                if (_config.NYCoderSetting != null && _config.NYCoderSetting.OtpId.HasValue && _expected.Contains(_config.NYCoderSetting.OtpId.Value))
                {
                    return true;
                }
            }
            // Once a coder setting exists its id alone decides, so the chip's own OTP part id is
            // checked only without one, and a mask chip then never matches.
            if (_config.NYCoderSetting != null)
            {
                return false;
            }
            Chip c = binfile.GetChip();
            if (!c.IsMaskChip && _expected.Contains(c.OtpPN))
            {
                return true;
            }
            return false;
        }
    }
}
