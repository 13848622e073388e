/*
 * When the rule condition holds, replaces a pin result's text with "N/A of " plus the description
 * of the target OTP id. For OTP builds the id comes from the config's coder setting. Otherwise it
 * comes from the bin file's chip, but only when that chip is not a mask chip.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Html.Rules.Ny3
{
    using static OptionItem;

    class Ny3P010NaPinRule : AbstractRule
    {
        private readonly ConfigData _config;
        private readonly IRuleCondition _cond;

        public Ny3P010NaPinRule(ConfigData config, IRuleCondition cond)
        {
            _config = config;
            _cond = cond;
        }

        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig, _config, _cond);
        }

        private class Field : OptionFieldAdapter
        {
            private readonly ConfigData _config;
            private readonly IRuleCondition _cond;

            public Field(IOptionField other, ConfigData config, IRuleCondition cond) : base(other)
            {
                _config = config;
                _cond = cond;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                // The original result is read before the condition check. It is returned as is
                // whenever the condition is false or no OTP id is found.
                var origResult = base.GetOption(target, binfile);
                if (!_cond.True(target, binfile))
                    return origResult;

                var id = GetTargetOtp(_config, binfile);
                // -1 cast to OtpId marks that no OTP id applies, as for a mask chip without an OTP
                // build setting.
                if (id == (OtpId)(-1)) return origResult;

                return new ChangeTextResult("N/A of " + id.GetDescription(), origResult);
            }

            private OtpId GetTargetOtp(ConfigData config, IBinFileWrap binfile)
            {
                // For OTP builds, an OtpId in the coder setting wins. Without one, the chip is
                // consulted as for other builds.
                if (config.BuildType == BuildType.Otp)
                {
                    if (config.NYCoderSetting != null && config.NYCoderSetting.OtpId.HasValue)
                    {
                        return config.NYCoderSetting.OtpId.Value;
                    }
                }

                var chip = binfile.GetChip();
                if (!chip.IsMaskChip)
                    return chip.OtpPN;

                return (OtpId)(-1);
            }
        }
    }
}
