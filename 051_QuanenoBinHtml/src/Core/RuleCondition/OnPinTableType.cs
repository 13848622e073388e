/*
 * True when the target is a pin wrapper with the given pin type. Targets that are not pins give
 * false, and the bin file is never consulted.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class OnPinTableType : IRuleCondition
    {
        private readonly PinType _pin;

        public OnPinTableType(PinType pin)
        {
            _pin = pin;
        }
        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            var pinTableItem = target as IPinWarp;
            if(pinTableItem == null) { return false;}

            if(pinTableItem.GetPinType() == _pin)
            {
                return true;
            }

            return false;
        }
    }
}
