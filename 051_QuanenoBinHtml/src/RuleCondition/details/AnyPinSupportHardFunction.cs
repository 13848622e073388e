/*
 * Holds when any pin of the mask body for the bin file's chip supports a given hardware function.
 * The body is looked up by chip name; if it is not an IMicronMaskRom the result is false. The
 * first call's answer is cached and reused on all later calls.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.Bin.Html.RuleCondition.details
{
    internal class AnyPinSupportHardFunction : AbstractRuleCondition
    {
        private readonly MicronPinFunction hwFunction;
        private bool? cacheValue;

        public AnyPinSupportHardFunction(MicronPinFunction hw_func)
        {
            hwFunction = hw_func;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            if(!cacheValue.HasValue)
            {
                cacheValue = EvalImpl(binfile);
            }

            return cacheValue.Value;
        }

        private bool EvalImpl(IBinFileWrap binfile)
        {
            IMicronMaskRom mask = MaskRomManager.GetBody(binfile.GetChip().ChipName) as IMicronMaskRom;
            if(mask == null)
            {
                return false;
            }

            foreach(MicronPin pin in mask.Pins)
            {
                if(pin.Supports(hwFunction))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
