/*
 * Holds when the target being rendered has no result for the given option; the bin file is
 * ignored.
 */
using Quaneno.Bin.Core;
namespace Quaneno.Bin.Html.RuleCondition.details
{
    internal class OptionIsNull : AbstractRuleCondition
    {
        private OptionItem _option;

        public OptionIsNull(OptionItem option)
        {
            _option = option;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            return target.GetOption(_option)==null;
        }
    }
}
