/*
 * Builds a duty step from the first expression of the command. A percent literal becomes Percent,
 * another number literal becomes Duty, and a register or a tuple of registers becomes duty
 * operands.
 */
using System.Linq;

using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class PwmDutyCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var step = new StepSystemFunctionPwmDuty();

            var expressions = node.Expressions.ToList();

            // Only expressions[0] is read, and an empty list throws ArgumentOutOfRangeException.
            // An expression that is neither primitive nor a tuple returns the step with no duty
            // set.
            if (expressions[0] is PrimitiveExpression)
            {
                var innerToken = (expressions[0] as PrimitiveExpression).InnerToken;
                // The percent test comes first, so a percent literal always goes to Percent.
                if (innerToken is PercentNumberToken)
                {

                    step.Percent = new Operand((innerToken as PercentNumberToken).Value)
                    {
                        Location = innerToken.Location
                    };

                }
                else if (innerToken is INumberToken)
                {

                    step.Duty = new Operand((innerToken as INumberToken).Value)
                    {
                        Location = innerToken.Location
                    };

                }
                else
                {

                    step.AddDutyOperand(Utility.ConvertToOperand(expressions[0] as PrimitiveExpression));

                }
            }
            else if (expressions[0] is RegTupleExpression)
            {
                // Non-primitive elements are dropped and the rest are passed in reverse order, so
                // (R1,R2) adds R2 and then R1.
                step.AddDutyOperands(
                    (expressions[0] as RegTupleExpression).Expressions.OfType<PrimitiveExpression>()
                    .Reverse()
                    .Select(o => Utility.ConvertToOperand(o))
                    );
            }

            return step;
        }
    }
}
