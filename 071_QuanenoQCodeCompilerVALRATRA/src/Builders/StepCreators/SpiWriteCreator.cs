/*
 * Builds a StepSpiWrite from a command with one or two arguments. The operands come from the first
 * argument, either every primitive member of a register tuple in order or one primitive. An
 * optional second argument sets SPI channel 0 or 1, and null reports a rejected command.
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
    class SpiWriteCreator : ICommandStepCreator
    {
        #region ICommandStepCreator メンバ

        public IQCodeStep CreateStep(ReservedWordId keyword, Quaneno.QCode.Syntax.Steps.CommandStep node)
        {
            var expressions = node.Expressions;
            // Rejects, with null, any count other than one or two arguments.
            if ((expressions.Count() != 1) && (expressions.Count() != 2)) { return null; }
            var exp = expressions.First();
            var step = new StepSpiWrite() { Location = node.Location };
            // Only primitive tuple members are added. Any other argument kind yields a step with
            // no operands.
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
                // The first reserved word under the last argument maps SET_SPI0 to channel 0 and
                // SET_SPI1 to channel 1. Any other word returns null and drops the step.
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
