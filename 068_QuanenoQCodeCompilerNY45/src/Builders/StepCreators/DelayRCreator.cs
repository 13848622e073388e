/*
 * Builds a register-based delay step from up to three operands gathered by a register tuple
 * visitor. It returns null when four or more operands are found.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    internal class DelayRCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var visitor = new RegTupleVisitor();
            node.Parameter.Accept(visitor);
            var step = new StepSystemFunctionDelayRegister();
            // With fewer than three operands, the remaining slots are left unset.
            if(visitor.Operands.Count >= 1)
            {
                step.Op1 = visitor.Operands[0];
            }
            if (visitor.Operands.Count >= 2)
            {
                step.Op2 = visitor.Operands[1];
            }
            if(visitor.Operands.Count >= 3)
            {
                step.Op3 = visitor.Operands[2];
            }
            // This check comes after the assignments, so at four or more operands the filled step
            // is discarded and the caller receives null.
            if(visitor.Operands.Count >=4)
            {
                return null;
            }
            return step;
        }
    }
}
