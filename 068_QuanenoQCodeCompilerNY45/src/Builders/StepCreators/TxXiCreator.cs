/*
 * Builds an IR transmit step from operands found in the first parameter expression only. It
 * accepts one to four operands and returns null for zero or more than four.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    internal class TxXiCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            // First() throws if the parameter has no expression, and later expressions are never
            // visited.
            var exp = node.Parameter.Expressions.First();
            var visitor = new PrimitiveOperandVisitor();
            exp.Accept(visitor);
            if(visitor.Operands.Count >= 1 && visitor.Operands.Count <= 4)
            {
                var step = new StepIrTxOps(){Location = node.Location};
                step.Add(visitor.Operands);
                return step;
            }
            return null;
        }
    }
}
