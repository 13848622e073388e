/*
 * Builds a StepSpiRdSr from a command with one or two arguments. The first argument supplies the
 * operands, either each primitive member of a register tuple in order or one single primitive. An
 * optional second argument selects SPI channel 0 or 1, and null signals that the command was
 * rejected.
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
    class SpiRdSrCreator : ICommandStepCreator
    {
        #region ICommandStepCreator メンバ

        public IQCodeStep CreateStep(ReservedWordId keyword, Quaneno.QCode.Syntax.Steps.CommandStep node)
        {
            var expressions = node.Expressions;
            // One or two arguments only; any other count returns null.
            if ((expressions.Count() != 1) && (expressions.Count() != 2)) { return null; }
            var exp = expressions.First();
            var step = new StepSpiRdSr() { Location = node.Location };
            // Primitive tuple members are added one by one, and members of other kinds are
            // skipped. An argument of another kind adds nothing.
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
                // With two arguments, the first reserved word under the last expression decides
                // the channel. Any word other than SET_SPI0 or SET_SPI1 throws away the step and
                // returns null.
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
