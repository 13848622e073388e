/*
 * Base for rule conditions: subclasses implement True to test a target against a bin file, while
 * AND and OR wrap this condition in a new expression object on every read.
 */
using Quaneno.Bin.Html.RuleCondition.details;

namespace Quaneno.Bin.Html
{
    internal abstract class AbstractRuleCondition : IRuleCondition
    {
        public AndExpression AND
        {
            get { return new AndExpression(this); }
        }

        public abstract bool True(IGetOptionable target, IBinFileWrap binfile);
        public OrExpression OR
        {
            get { return new OrExpression(this); }
        }
    }
}
