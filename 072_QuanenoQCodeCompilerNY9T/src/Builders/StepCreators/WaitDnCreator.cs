/*
 * Creates a WaitDN system-function step. It reads the thread number directly from the first
 * primitive expression of the command instead of going through NumberArgCreator.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.Util;


namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    class WaitDnCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            // First() throws if there is no primitive expression. A token that is not a number
            // fails the explicit cast with InvalidCastException.
            var numToken = (INumberToken)node.Parameter.Expressions.OfType<PrimitiveExpression>().First().InnerToken;
            var result = new StepSystemFunctionWaitDN();
            result.Thread = NY9TOperandConverter.Convert(new Operand(numToken.Value){ Location = numToken.Location});
            return result;
        }
    }
}
