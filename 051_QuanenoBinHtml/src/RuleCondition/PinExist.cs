/*
 * Holds when the bin file lists at least one pin of the given pin type, regardless of which target
 * is being rendered.
 */
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.RuleCondition
{
    internal class PinExist : AbstractRuleCondition
    {
        private readonly PinType _pin;

        public PinExist(PinType pin)
        {
            _pin = pin;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            return binfile.GetPins().Where(p => p.GetPinType() == _pin).Any();
        }
    }
}
