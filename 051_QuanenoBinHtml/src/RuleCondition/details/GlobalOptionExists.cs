/*
 * Holds when the bin file itself, not the target being rendered, reports any result for the given
 * option item.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.RuleCondition.details
{
    internal class GlobalOptionExists : AbstractRuleCondition
    {
        private readonly OptionItem _option;

        public GlobalOptionExists(OptionItem option)
        {
            _option = option;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            return binfile.GetOption(_option)!=null;
        }
    }
}
