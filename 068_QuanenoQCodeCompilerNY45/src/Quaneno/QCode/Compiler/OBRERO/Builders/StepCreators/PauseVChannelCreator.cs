/*
 * Builds a pause step whose channel is the command's first primitive argument, read as a number
 * token.
 */
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    class PauseVChannelCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(Quaneno.QCode.Syntax.ReservedWordId keyword, CommandStep node)
        {
            // First throws when there is no primitive argument, and the cast throws when its token
            // is not a number.
            var chno = (INumberToken)node.Parameter.Expressions.OfType<PrimitiveExpression>().First().InnerToken;
            return new StepSystemFunctionPauseVn()
            {
                Channel = new Operand(chno.Value) { Location = chno.Location }
            };
        }
    }
}
