/*
 * Builds a StepSpiRdid from one or two expressions. The first gives one operand or one per tuple
 * element; the optional second must hold SPI_MISO or SPI_MOSI and sets channel 0 or 1.
 */
using System.Linq;

using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class SpiRdIdCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var expressions = node.Expressions;

            if (expressions.Count() != 1 && expressions.Count() != 2)
            {
                return null;
            }

            var expr = expressions.First();

            var step = new StepSpiRdid()
            {
                Location = node.Location
            };

            // A first expression that is neither a tuple nor primitive leaves the step with no
            // operands but still returns it.
            if (expr is RegTupleExpression)
            {
                foreach (var p in (expr as RegTupleExpression).Expressions.OfType<PrimitiveExpression>())
                {
                    step.Add(StepCreatorUtil.CreateOperand(p));
                }
            }
            else if (expr is PrimitiveExpression)
            {
                step.Add(StepCreatorUtil.CreateOperand(expr as PrimitiveExpression));
            }

            // The channel value comes from the second expression, but its location comes from the
            // first.
            if (expressions.Count() == 2)
            {
                // First throws InvalidOperationException if the second expression holds no
                // reserved word. An unknown word returns null.
                var targetToken = expressions.Last().Descendant() 
                    .OfType<ReservedWordToken>().First();
                if (targetToken.Id == ReservedWordId.SPI_MISO)
                {
                    step.SpiChannel = new NumberModel(0, expressions.First().Location);
                }
                else if (targetToken.Id == ReservedWordId.SPI_MOSI)
                {
                    step.SpiChannel = new NumberModel(1, expressions.First().Location);
                }
                else
                {
                    return null;
                }
            }

            return step;
        }
    }
}
