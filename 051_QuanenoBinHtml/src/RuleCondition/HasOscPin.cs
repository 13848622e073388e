/*
 * Holds when any pin of the bin file has its IO mode set to signal output; pins are checked in
 * order and the search stops at the first match.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.RuleCondition
{
    internal class HasOscPin : AbstractRuleCondition
    {
        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            foreach (IPinWarp pin in binfile.GetPins())
            {
                if ((pin.GetOption(OptionItem.IO_MODE) as ITypeResult<PinIoModeType>).Value == PinIoModeType.IO_SIGNAL_OUTPUT)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
