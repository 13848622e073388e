/*
 * Holds when the target is a pin whose pin type matches that of the final pin the bin file lists;
 * any target that is not a pin yields false.
 */
using System.Linq;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.RuleCondition
{
    internal class IsLastPin : IRuleCondition
    {
        public bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            IPinWarp pinTarget = target as IPinWarp;
            if (pinTarget == null)
            {
                return false;
            }
            var pins = binfile.GetPins();
            if (pinTarget.GetPinType() == pins.Last().GetPinType())
            {
                return true;
            }
            return false;
        }
    }
}
