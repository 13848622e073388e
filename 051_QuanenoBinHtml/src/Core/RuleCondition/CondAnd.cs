/*
 * Combines conditions with logical AND and stops at the first false one; an empty list yields
 * true.
 */
namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class CondAnd : IRuleCondition
    {
        private readonly IRuleCondition[] _conds;

        public CondAnd(params IRuleCondition[] conds)
        {
            _conds = conds;
        }
        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            foreach (var cond in _conds)
            {
                // Once a condition fails, the conditions after it are never called.
                if (cond.True(target, binfile) == false)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
