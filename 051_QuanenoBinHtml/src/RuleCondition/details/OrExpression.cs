/*
 * Completes a condition expression by joining the condition held at construction with the one
 * received, so either one holding is enough.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.RuleCondition.details
{
    internal class OrExpression : ConditionExpression
    {
        private AbstractRuleCondition me;

        public OrExpression(AbstractRuleCondition me)
        {
            this.me = me;
        }

        protected override AbstractRuleCondition GetCondition(IRuleCondition condition)
        {
            return new CondOr(me, condition);
        }
    }
}
