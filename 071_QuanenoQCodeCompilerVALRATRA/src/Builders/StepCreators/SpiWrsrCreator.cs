/*
 * Builds a StepSpiWrSr from a command with one or two arguments. The first argument's primitive
 * values, taken from a register tuple in order or from a single primitive, become the operands. An
 * optional second argument selects SPI channel 0 or 1. Null means the command was rejected.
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
    class SpiWrsrCreator : ICommandStepCreator
    {
        #region ICommandStepCreator メンバ

        public IQCodeStep CreateStep(ReservedWordId keyword, Quaneno.QCode.Syntax.Steps.CommandStep node)
        {
            var expressions = node.Expressions;
            // Exactly one or two arguments; anything else returns null.
            if ((expressions.Count() != 1) && (expressions.Count() != 2)) { return null; }
            var exp = expressions.First();
            var step = new StepSpiWrSr() { Location = node.Location };
            // Each primitive member of a tuple is added as its own operand, and non-primitive
            // members are dropped. An argument of another kind adds none.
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
                // With a second argument, the first reserved-word token inside it decides the
                // channel. SET_SPI0 gives 0 and SET_SPI1 gives 1; other words return null.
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
