/*
 * Builds a short-delay step from the first primitive expression of the command node itself rather
 * than its Parameter. It accepts a time token, a float or an integer.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    internal class SDelayCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var step = new StepSystemFunctionSDelay();
            var token = node.Expressions.OfType<PrimitiveExpression>().First().InnerToken;
            if (token is ITimeToken)
            {
                // A time token supplies its microsecond value, truncated to int.
                step.Time = (int)((ITimeToken)token).TimeInUs;
            }
            else if (token is FloatNumberToken)
            {
                // A float is multiplied by 1000 and truncated, so 1.25 becomes 1250. An integer 3
                // becomes 3000.
                step.Time = (int)(((FloatNumberToken)token).ValueNumber * 1000);
            }
            else if (token is NumberToken)
            {
                step.Time = ((NumberToken)token).Value * 1000;
            }
            // Any other token type still returns the step, with Time left unassigned.
            return step;
        }
    }
}
