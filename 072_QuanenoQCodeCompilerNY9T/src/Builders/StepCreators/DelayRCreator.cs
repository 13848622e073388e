/*
 * Builds a register-delay step from up to three register operands. A RegTupleVisitor collects the
 * operands from the command parameter, and each one is converted with NY9TOperandConverter into
 * the matching slot. Any operand the call does not supply leaves its slot unset. A fourth operand
 * makes the whole command yield no step.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Operand = Quaneno.QCode.Compiler.Operand;


namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    class DelayRCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var visitor = new RegTupleVisitor();
            node.Parameter.Accept(visitor);
            var step = new StepSystemFunctionDelayRegister();
            // Each check adds one slot, so two operands fill Op1 and Op2 and leave Op3 unset.
            if (visitor.Operands.Count >= 1)
            {
                step.Op1 = NY9TOperandConverter.Convert(visitor.Operands[0]);
            }

            if (visitor.Operands.Count >= 2)
            {
                step.Op2 = NY9TOperandConverter.Convert(visitor.Operands[1]);
            }

            if (visitor.Operands.Count >= 3)
            {
                step.Op3 = NY9TOperandConverter.Convert(visitor.Operands[2]);
            }

            // Four or more operands return null rather than a step. The first three have already
            // been converted at this point, but that work is dropped.
            if (visitor.Operands.Count >= 4)
            {
                return null;
            }
            return step;
        }
    }
}
