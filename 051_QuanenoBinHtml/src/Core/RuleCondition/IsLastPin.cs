/*
 * True when the target is a pin whose type matches the type of the last pin in the bin file's pin
 * list; targets that are not pins give false.
 */
using System.Linq;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class IsLastPin : IRuleCondition
    {
        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            var pinTableItem = target as IPinWarp;
            if (pinTableItem == null) { return false; }

            var pins = binfile.GetPins();
            // Last() requires the bin file to list at least one pin.
            if (pinTableItem.GetPinType() == pins.Last().GetPinType())
            {
                return true;
            }

            return false;
        }
    }
}
