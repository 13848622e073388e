/*
 * Builds a condition expression whose completed condition is the negation of the condition it
 * receives.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.RuleCondition
{
    internal class NotExpression : ConditionExpression
    {
        protected override AbstractRuleCondition GetCondition(IRuleCondition condition)
        {
            return new CondNot(condition);
        }
    }
}
