/*
 * Combines several rule conditions with logical OR, testing them in order and returning true at
 * the first that holds; with no conditions it returns false.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.RuleCondition
{
    internal class CondOr : AbstractRuleCondition
    {
        private readonly IRuleCondition[] _conds;

        public CondOr(params IRuleCondition[] conds)
        {
            _conds = conds;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            foreach(IRuleCondition cond in _conds)
            {
                if(cond.True(target, binfile))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
