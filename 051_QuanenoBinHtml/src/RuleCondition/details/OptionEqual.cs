/*
 * Compares an option of the target being rendered, not of the bin file, with an expected value of
 * type T. A missing option or one not exposing ITypeResult<T> gives false; otherwise the value's
 * Equals decides.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.RuleCondition.details
{
    internal class OptionEqual<T> : AbstractRuleCondition
    {
        private readonly OptionItem _option;
        private readonly T _result;

        public OptionEqual(OptionItem option, T result)
        {
            _option = option;
            _result = result;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            ITypeResult<T> result = target.GetOption(_option) as ITypeResult<T>;
            if (result == null)
            {
                return false;
            }

            if (result.Value.Equals(_result))
            {
                return true;
            }
            return false;
        }
    }
}
