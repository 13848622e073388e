/*
 * Holds when the first bin file pin of the given type lacks the given option. If the file has no
 * pin of that type the result is false, so an absent pin does not count as a missing option.
 */
using System.Linq;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.RuleCondition
{
    internal class PinOptionIsNull : AbstractRuleCondition
    {
        private readonly Core.Options.PinType _pin;
        private readonly OptionItem option;

        public PinOptionIsNull(Core.Options.PinType pin, OptionItem option)
        {
            this.option = option;
            _pin = pin;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            var pinInfos = binfile.GetPins().Where(p => p.GetPinType() == _pin);
            if (!pinInfos.Any())
            {
                return false;
            }
            var o = pinInfos.First();
            return  o.GetOption(option) == null;
        }
    }
}
