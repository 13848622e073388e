/*
 * Builds a StepSpiGetAddr from a command with two or three arguments. The first argument becomes
 * the index operands and the second the target operands; each may be a register tuple or a single
 * primitive. An optional third argument sets the SPI channel. A null result means the command
 * shape is rejected.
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
    class SpiGetAddrCreator : ICommandStepCreator
    {
        #region ICommandStepCreator メンバ

        public IQCodeStep CreateStep(ReservedWordId keyword, Quaneno.QCode.Syntax.Steps.CommandStep node)
        {
            var expressions = node.Expressions;
            // Any argument count other than two or three rejects the command with null before any
            // step is built.
            if ((expressions.Count() != 2) && (expressions.Count() != 3)) { return null; }
            var exp1 = expressions.First();
            var step = new StepSpiGetAddr() { Location = node.Location };
            // A register tuple adds its primitive members as index operands in source order, and
            // OfType drops any member that is not primitive. An argument that is neither a tuple
            // nor a primitive adds no index, but the step is still returned.
            if (exp1 is RegTupleExpression)
            {
                var tupleExp = exp1 as RegTupleExpression;
                step.AddIndex(tupleExp.Expressions.OfType<PrimitiveExpression>().Select(o => StepCreatorUtil.CreateOperand(o)).ToArray());
            }
            else if (exp1 is PrimitiveExpression)
            {
                step.AddIndex(StepCreatorUtil.CreateOperand(exp1 as PrimitiveExpression));
            }
            // ElementAt(1) is always in range here because the count check guarantees at least two
            // arguments.
            var exp2 = expressions.ElementAt(1);
            if (exp2 is RegTupleExpression)
            {
                var tupleExp = exp2 as RegTupleExpression;
                step.AddTarget(tupleExp.Expressions.OfType<PrimitiveExpression>().Select(o => StepCreatorUtil.CreateOperand(o)).ToArray());
            }
            else if (exp2 is PrimitiveExpression)
            {
                step.AddTarget(StepCreatorUtil.CreateOperand(exp2 as PrimitiveExpression));
            }
            if (expressions.Count() == 3)
            {
                // The first reserved-word token found under the last argument picks the channel:
                // SET_SPI0 gives 0 and SET_SPI1 gives 1. Any other word discards the built step
                // and returns null. With only two arguments, SpiChannel is left unset.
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
