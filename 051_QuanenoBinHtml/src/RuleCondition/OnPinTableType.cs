/*
 * Holds when the target being rendered is a pin of the pin type given at construction; any target
 * that is not a pin yields false, whatever pins the bin file holds.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.RuleCondition
{
    internal class OnPinTableType : AbstractRuleCondition
    {
        private readonly Core.Options.PinType _pin;

        public OnPinTableType(Core.Options.PinType pin)
        {
            _pin = pin;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            IPinWarp pinTarget = target as IPinWarp;
            if (pinTarget == null)
            {
                return false;
            }

            if (pinTarget.GetPinType() == _pin)
            {
                return true;
            }
            return false;
        }
    }
}
