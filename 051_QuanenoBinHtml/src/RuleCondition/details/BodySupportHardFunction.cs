/*
 * Asks the mask body found by the bin file chip's name whether it supports the given hardware
 * function, on every call without caching.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.Bin.Html.RuleCondition.details
{
    internal class BodySupportHardFunction : AbstractRuleCondition
    {
        private readonly HardwareFunction _hw_func;

        public BodySupportHardFunction(HardwareFunction hw_func)
        {
            _hw_func = hw_func;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            return MaskRomManager.GetBody(binfile.GetChip().ChipName).Supports(_hw_func);
        }
    }
}
