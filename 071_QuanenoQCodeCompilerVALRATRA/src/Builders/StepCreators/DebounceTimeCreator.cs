/*
 * Converts the first primitive parameter into a debounce time in microseconds and wraps it in one
 * of three step types chosen by the keyword. An unsupported token kind or keyword gives null
 * instead of a step.
 */
using System.Linq;

using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class DebounceTimeCreator : ICommandStepCreator
    {
        #region ICommandStepCreator Members

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            // First() throws if the parameter holds no primitive expression at all.
            IElement element = node.Parameter.Expressions.OfType<PrimitiveExpression>().First().InnerToken;

            // Plain numbers are read as seconds and scaled by 1,000,000, e.g. 2 gives 2000000.
            // Time tokens supply microseconds directly, and the result is truncated to int.
            int value = -1;

            if (element is ITimeToken)
            {
                value = (int)(element as ITimeToken).TimeInUs;
            }
            else if (element is FloatNumberToken)
            {
                value = (int)((element as FloatNumberToken).ValueNumber * (1000000));
            }
            else if (element is NumberToken)
            {
                value = (int)((element as NumberToken).Value * (1000000));
            }
            else
                return null;

            // The keyword only picks the step type; all three receive the same value.
            switch (keyword)
            {
                case ReservedWordId.DEBOUNCE_TIME:
                    return new StepSystemFunctionDebounceTime { TimeInUs = value };
                case ReservedWordId.DIRECT_DEBOUNCE_TIME:
                    return new StepSystemFunctionDirectDebounceTime { TimeInUs = value };
                case ReservedWordId.MATRIX_DEBOUNCE_TIME:
                    return new StepSystemFunctionMatrixDebounceTime { TimeInUs = value };
                default:
                    return null;
            }
        }

        #endregion
    }
}
