/*
 * Generic check that a bin file option, read as a typed result of T, equals the expected value;
 * the target is ignored.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class OnBinfileOption<T> : IRuleCondition
    {
        private readonly OptionItem _option;
        private readonly T _result;

        public OnBinfileOption(OptionItem option, T result)
        {
            _option = option;
            _result = result;
        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            var result = binfile.GetOption(_option) as ITypeResult<T>;
            if (result == null)
            {
                return false;
            }

            // The match uses the value's Equals, so T's own equality rules decide it.
            if (result.Value.Equals(_result))
            {
                return true;
            }

            return false;
        }
    }
}
