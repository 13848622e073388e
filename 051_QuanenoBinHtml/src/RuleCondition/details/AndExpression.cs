/*
 * Completes a condition expression by joining the condition held at construction with the one
 * received, both required to hold.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.RuleCondition.details
{
    internal class AndExpression : ConditionExpression
    {
        private AbstractRuleCondition me;

        public AndExpression(AbstractRuleCondition me)
        {
            this.me = me;
        }

        protected override AbstractRuleCondition GetCondition(IRuleCondition condition)
        {
            return new CondAnd(me, condition);
        }
    }
}
