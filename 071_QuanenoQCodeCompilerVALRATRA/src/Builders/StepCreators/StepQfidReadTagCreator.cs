/*
 * Builds a read-tag step whose operands come from the command's first expression: one operand per
 * primitive element of a tuple, or one operand for a single primitive.
 */
using System.Linq;

using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class StepQfidReadTagCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var step = new StepSystemFunctionQfidReadTagId();

            // Only the first expression is read, and an empty list throws
            // InvalidOperationException.
            IExpression expression = node.Expressions.ToList().First();

            if (expression is RegTupleExpression)
            {
                foreach (var p in (expression as RegTupleExpression).Expressions.OfType<PrimitiveExpression>())
                {
                    step.Add(StepCreatorUtil.CreateOperand(p));
                }
            }
            else if (expression is PrimitiveExpression)
            {
                var expressionRegister = expression as PrimitiveExpression;
                step.Add(StepCreatorUtil.CreateOperand(expressionRegister));
            }
            else
            {
                // Any other expression type gives no step.
                return null;
            }

            return step;
        }
    }
}
