/*
 * Builds a level step whose single operand is made from the command's only expression; any other
 * count of expressions gives null.
 */
using System.Linq;

using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class RfcLevelCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var expressions = node.Expressions;
            if (expressions.Count() != 1)
            {
                return null;
            }

            var expr = expressions.First();

            return new StepSystemFunctionRfcLevel()
            {
                Operand = StepCreatorUtil.CreateOperand(expr),
            };
        }
    }
}
