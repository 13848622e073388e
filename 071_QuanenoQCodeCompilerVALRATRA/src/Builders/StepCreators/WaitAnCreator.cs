/*
 * Builds a StepWaitAN whose channel is the value of the first primitive expression in the
 * command's parameter.
 */
using System.Linq;

using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

using Model = Quaneno.QCode.Compiler.VALRATRA.Model.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class WaitAnCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var expression = node.Parameter.Expressions
                .OfType<PrimitiveExpression>()
                .First();

            // The as cast yields null for a non-number token, which makes channel.Value below
            // throw NullReferenceException. With no primitive expression, First throws instead.
            var channel = expression.InnerToken as INumberToken;

            return new Model.Steps.StepWaitAN()
            {
                Channel = new Operand(channel.Value)
                {
                    Location = channel.Location
                }
            };
        }
    }
}
