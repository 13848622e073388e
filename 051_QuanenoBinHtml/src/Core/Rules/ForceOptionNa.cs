/*
 * A ForceOptionText rule whose forced text is fixed to "N/A".
 */
using Quaneno.Bin.Html.Core.RuleCondition;

namespace Quaneno.Bin.Html.Core.Rules
{
    class ForceOptionNa : ForceOptionText
    {
        public ForceOptionNa(IRuleCondition cond) : base("N/A", cond)
        {
        }
    }
}
