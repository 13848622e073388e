/*
 * True only for non-OTP builds whose config is not an ICoderConfig, when the bin file's chip is a
 * mask chip with the given mask part number.
 */
using Quaneno.Core;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class TargetMaskId : IRuleCondition
    {
        private readonly IConfig _config;
        private readonly MaskRomId _id;

        public TargetMaskId(IConfig config, MaskRomId id)
        {
            _config = config;
            _id = id;
        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            if (_config.BuildType == BuildType.Otp)
            {
                return false;
            }
            // Any coder config gives false here, so coder builds never match by mask id.
            var coderConfig = _config as ICoderConfig;
            if (coderConfig != null)
            {
                return false;
            }
            var chip = binfile.GetChip();
            if (chip.IsMaskChip && chip.MaskPN == _id)
            {
                return true;
            }

            return false;
        }
    }
}
