/*
 * Builds a read-index step from up to two expressions. Operands gathered from the first expression
 * are stored in reverse order. An optional index is chosen by a reserved word found in the second:
 * LSB maps to 1 and MSB to 2, and any other word returns null instead of a step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler;


namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class SpiReadIndexCreator : ICommandStepCreator
    {
        #region ICommandStepCreator Members

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            List<IExpression> exps = node.Expressions.ToList();

            StepSystemFunctionSpiReadIndex step = new StepSystemFunctionSpiReadIndex();

            // ^ spi: op
            PrimitiveOperandVisitor vis = new PrimitiveOperandVisitor();
            exps[0].Accept(vis);
            List<Operand> ops = vis.Operands;
            // ops is the same list as vis.Operands, so AddOperands receives the reversed order,
            // e.g. walked a, b becomes b, a.
            ops.Reverse();
            step.AddOperands(vis.Operands);

            // ^ spi: op, index
            if (exps.Count >= 2)
            {
                // Takes the first reserved word anywhere under the second expression. If there is
                // none, First() throws.
                var opId = exps[1].Descendant().OfType<ReservedWordToken>().First().Id;
                if (opId == ReservedWordId.LSB)
                {
                    // The location is the reserved word's own position, not that of the whole
                    // second expression.
                    step.SpiIndex = new Operand(1)
                    {
                        Location = exps[1].Descendant().OfType<ReservedWordToken>().First().Location 
                    };
                }
                else if (opId == ReservedWordId.MSB)
                {
                    step.SpiIndex = new Operand(2)
                    {
                        Location = exps[1].Descendant().OfType<ReservedWordToken>().First().Location 
                    };
                }
                else
                    return null;
            }

            return step;
        }

        #endregion
    }
}
