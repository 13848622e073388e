/*
 * Builds an SDelay step whose Time is set from the first primitive expression of the command. Time
 * tokens give their microsecond value directly, while plain and float numbers are scaled by 1000.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;


namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    class SDelayCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var step = new StepSystemFunctionSDelay();
            // First() throws InvalidOperationException if the command has no primitive expression.
            var token = node.Expressions.OfType<PrimitiveExpression>().First().InnerToken;
            // The time token is checked first. Examples: float 1.5 gives 1500, truncated by the
            // cast to int, and number 2 gives 2000. Any other token leaves Time at its default.
            if (token is ITimeToken)
            {
                step.Time = (int) (((ITimeToken) token).TimeInUs);
            }
            else if (token is FloatNumberToken)
                step.Time = (int)(((FloatNumberToken)token).ValueNumber * 1000);
            else if (token is NumberToken)
                step.Time = ((NumberToken)token).Value * 1000;
            return step;
        }
    }
}
