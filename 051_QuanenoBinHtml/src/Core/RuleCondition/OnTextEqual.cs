/*
 * True when the target's option, rendered as text, exactly equals the given string.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class OnTextEqual : IRuleCondition
    {
        private readonly OptionItem _option;
        private readonly string _before;

        public OnTextEqual(OptionItem option, string before)
        {
            _option = option;
            _before = before;
        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            IResult result = target.GetOption(_option);
            if (result == null)
            {
                return false;
            }
            // The comparison is an ordinal, case-sensitive string ==. A missing option gives false
            // even when the expected text is null.
            if (result.GetText() == _before)
            {
                return true;
            }
            return false;
        }
    }
}
