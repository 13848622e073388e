/*
 * Compares a file-level option, read from the bin file rather than the target, with an expected
 * value of type T. A missing option, or one not exposing ITypeResult<T>, gives false; otherwise
 * the value's Equals decides.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.RuleCondition.details
{
    internal class GlobalOptionEqual<T> : AbstractRuleCondition
    {
        private readonly OptionItem _option;
        private readonly T _result;

        public GlobalOptionEqual(OptionItem option, T result)
        {
            _option = option;
            _result = result;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            ITypeResult<T> result = binfile.GetOption(_option) as ITypeResult<T>;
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
