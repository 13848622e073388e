/*
 * Builds a StepSpiRead from a command with one or two arguments. The first argument yields the
 * operands, one per primitive member of a register tuple or a single primitive, added in source
 * order. An optional second argument picks SPI channel 0 or 1, and null marks a rejected command.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Interfaces;
using Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class SpiReadCreator : ICommandStepCreator
    {
        #region ICommandStepCreator メンバ

        public IQCodeStep CreateStep(ReservedWordId keyword, Quaneno.QCode.Syntax.Steps.CommandStep node)
        {
            var expressions = node.Expressions;
            // Only one or two arguments are accepted; otherwise null.
            if ((expressions.Count() != 1) && (expressions.Count() != 2)) { return null; }
            var exp = expressions.First();
            var step = new StepSpiRead() { Location = node.Location };
            // Non-primitive tuple members are skipped by OfType. A first argument that is neither
            // a tuple nor a primitive contributes no operand.
            if (exp is RegTupleExpression)
            {
                foreach (var operand in (exp as RegTupleExpression).Expressions.OfType<PrimitiveExpression>())
                {
                    step.Add(StepCreatorUtil.CreateOperand(operand));
                }
            }
            else if (exp is PrimitiveExpression)
            {
                step.Add(StepCreatorUtil.CreateOperand(exp as PrimitiveExpression));
            }
            if (expressions.Count() == 2)
            {
                // The first reserved-word token beneath the last argument sets the channel.
                // SET_SPI0 gives 0, SET_SPI1 gives 1, and anything else returns null instead of
                // the step.
                var word = expressions.Last().Descendant().OfType<ReservedWordToken>().First();
                if (word.Id == ReservedWordId.SET_SPI0) { step.SpiChannel = new NumberModel(0, expressions.First().Location); }
                else if (word.Id == ReservedWordId.SET_SPI1) { step.SpiChannel = new NumberModel(1, expressions.First().Location); }
                else { return null; }
            }
            return step;
        }

        #endregion
    }
}
