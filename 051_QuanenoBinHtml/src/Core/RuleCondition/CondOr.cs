/*
 * Combines conditions with logical OR and returns at the first true one, so later conditions are
 * not called; an empty list yields false.
 */
namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class CondOr : IRuleCondition
    {
        private readonly IRuleCondition[] _conds;

        public CondOr(params IRuleCondition[] conds)
        {
            _conds = conds;
        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            foreach (var cond in _conds)
            {
                if (cond.True(target, binfile))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
