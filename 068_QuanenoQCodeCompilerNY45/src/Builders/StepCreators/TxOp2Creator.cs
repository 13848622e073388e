/*
 * Builds an IR transmit step from the operands a primitive operand visitor gathers across the
 * whole parameter. It accepts exactly two and returns null for any other count.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    internal class TxOp2Creator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var visitor = new PrimitiveOperandVisitor();
            node.Parameter.Accept(visitor);
            if(visitor.Operands.Count == 2)
            {
                // The step takes the command node's location before the operands are added.
                var step = new StepIrTxOps(){Location = node.Location};
                step.Add(visitor.Operands);
                return step;    
            }
            return null;
        }
    }
}
