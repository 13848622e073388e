/*
 * Turns the first primitive parameter of a debounce command into a time in microseconds. It
 * accepts a time token, a float or an integer in seconds, and returns null for any other token.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    internal class DebounceTimeCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var step = new StepSystemFunctionDEBOUNCETIME();
            // First() throws when the parameter holds no primitive expression.
            var token = node.Parameter.Expressions.OfType<PrimitiveExpression>().First().InnerToken;
            if (token is ITimeToken)
            {
                step.TimeInUs = (int)((ITimeToken)token).TimeInUs ;
            }
            else if (token is FloatNumberToken)
            {
                var seconds = ((FloatNumberToken)token).ValueNumber;
                // Float seconds are scaled by a million and truncated toward zero, so 0.0025
                // becomes 2500.
                step.TimeInUs = (int)(seconds * 1000000);
            }
            else if (token is NumberToken)
            {
                var seconds = ((NumberToken)token).Value;
                // A whole number of seconds scales exactly, so 2 becomes 2000000.
                step.TimeInUs = seconds * 1000000;
            }
            else
            {
                return null;
            }
            return step;
        }
    }
}
