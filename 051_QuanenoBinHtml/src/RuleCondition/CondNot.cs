/*
 * Inverts a single wrapped rule condition, passing the same target and bin file through to it and
 * negating its answer.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.RuleCondition
{
    internal class CondNot : AbstractRuleCondition
    {
        private readonly IRuleCondition _cond;

        public CondNot(IRuleCondition cond)
        {
            _cond = cond;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            return !_cond.True(target, binfile);
        }
    }
}
