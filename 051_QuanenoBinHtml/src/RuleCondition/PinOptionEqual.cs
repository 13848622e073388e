/*
 * Checks whether an option of one particular pin equals an expected value, independent of the
 * current target. Only the first bin file pin of the given type is examined; no such pin, a
 * missing option, or an option not exposing ITypeResult<T> all give false.
 */
using System.Linq;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.RuleCondition
{
    internal class PinOptionEqual<T> : AbstractRuleCondition
    {
        private readonly Core.Options.PinType _pin;
        private readonly T expected;
        private readonly OptionItem option;

        public PinOptionEqual(Core.Options.PinType pin, OptionItem option, T expected)
        {
            this.option = option;
            _pin = pin;
            this.expected = expected;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            var pinInfos = binfile.GetPins().Where(p => p.GetPinType() == _pin);
            if (!pinInfos.Any())
            {
                return false;
            }
            var o = pinInfos.First();
            ITypeResult<T> result = o.GetOption(option) as ITypeResult<T>;
            if(result != null && expected.Equals(result.Value))
            {
                return true;
            }
            return false;
        }
    }
}
