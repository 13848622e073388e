/*
 * Reads the option from the target row instead of the bin file and compares its typed value of T
 * with the expected value by Equals.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class OnPinTable<T> : IRuleCondition
    {
        private readonly OptionItem _option;
        private readonly T _result;

        public OnPinTable(OptionItem option, T result)
        {
            _option = option;
            _result = result;
        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            // This is null when the target lacks the option or holds a result of another type, and
            // the condition is then false.
            var result = target.GetOption(_option) as ITypeResult<T>;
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
