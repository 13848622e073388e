/*
 * Turns the first primitive expression of a debounce command into a step whose Time is in
 * microseconds, returning null when that token is neither a time nor a number.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators {
    internal class DebounceTimeCreator : ICommandStepCreator {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node) {
            var param = node.Parameter;
            var step = new StepSystemFunctionDebounceTime();
            // First throws InvalidOperationException when the parameter holds no primitive
            // expression.
            var first = param.Expressions.OfType<PrimitiveExpression>().First().InnerToken;
            int time = -1;
            // Time tokens supply microseconds directly; a bare float or integer counts as seconds,
            // so 0.5 becomes 500000 and 2 becomes 2000000.
            if(first is ITimeToken) {
                time = (int)((first as ITimeToken).TimeInUs);
            }else if(first is FloatNumberToken) {
                time = (int)((first as FloatNumberToken).ValueNumber * 1000000);
            } else if(first is NumberToken) {
                time = (first as NumberToken).Value * 1000 * 1000;
            }else {
                return null;
            }
            step.Time = time;
            return step;
        }
    }
}
