/*
 * Combines several rule conditions with logical AND, testing them in the order given and stopping
 * at the first that fails; an empty list yields true.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.RuleCondition
{
    internal class CondAnd : AbstractRuleCondition
    {
        private readonly IRuleCondition[] _conds;

        public CondAnd(params IRuleCondition[] conds)
        {
            _conds = conds;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            foreach(IRuleCondition cond in _conds)
            {
                if(!cond.True(target, binfile))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
