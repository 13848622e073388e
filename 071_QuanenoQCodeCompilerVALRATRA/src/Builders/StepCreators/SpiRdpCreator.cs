/*
 * Builds a StepSpiRdp from at most two expressions in one of two forms. If the first expression
 * holds a reserved word, it alone gives the channel. Otherwise it gives the operands, and an
 * optional second expression gives the channel.
 */
using System.Linq;

using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class SpiRdpCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var expressions = node.Expressions;

            if(expressions.Count() > 2)
            {
                return null;
            }

            var step = new StepSpiRdp()
            {
                Location = node.Location
            };

            // With no expressions, First throws InvalidOperationException here.
            var firstExpr = expressions.First();

            var token = expressions.FirstOrDefault().Descendant()
                .OfType<ReservedWordToken>().FirstOrDefault();

            // A reserved word in the first expression selects the channel-only form, which allows
            // no further expression.
            if (token != null)
            {
                if(expressions.Count() > 1)
                {
                    return null;
                }

                var id = token.Id;

                // A reserved word other than SPI_MISO or SPI_MOSI leaves SpiChannel unset, and the
                // step is still returned.
                if (id == ReservedWordId.SPI_MISO)
                {
                    step.SpiChannel = new NumberModel(0, expressions.First().Location);
                }
                else if (id == ReservedWordId.SPI_MOSI)
                {
                    step.SpiChannel = new NumberModel(1, expressions.First().Location);
                }
            }
            else
            {

                // Tuple elements become operands in source order; non-primitive elements are
                // dropped.
                if (firstExpr is RegTupleExpression)
                {
                    foreach (var p in (firstExpr as RegTupleExpression).Expressions.OfType<PrimitiveExpression>())
                    {
                        step.Add(StepCreatorUtil.CreateOperand(p));
                    }
                }
                else if (firstExpr is PrimitiveExpression)
                {
                    step.Add(StepCreatorUtil.CreateOperand(firstExpr as PrimitiveExpression));
                }

                // The channel value comes from the second expression and its location from the
                // first. A missing reserved word throws, and an unknown one returns null.
                if (expressions.Count() == 2)
                {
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
            }

            return step;
        }
    }
}
