/*
 * Inverts one wrapped condition, passing the same target and bin file through.
 */
namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class CondNot : IRuleCondition
    {
        private readonly IRuleCondition _cond;

        public CondNot(IRuleCondition cond)
        {
            _cond = cond;
        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            return !_cond.True(target, binfile);
        }
    }
}
